/*
 * Swaps a gambit's outline sprite between a default material and an outline material as the
 * pointer or gamepad cursor moves onto or off it. Each frame, Update picks the mouse path or the
 * gamepad path from the current control scheme. Both paths compute an over flag, compare it with
 * m_MouseOver, and call ShowOutline or HideOutline only when the flag changes. Selection events
 * from SelectionManager also put the default material back.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
	public class OutlineOnGambit : MonoBehaviour
	{
		#region Variables

		private GambitBehaviour m_Gambit;

		[SerializeField] private SpriteRenderer m_OutlineRenderer;
		[SerializeField] private Material m_DefaultMaterial;
		[SerializeField] private Material m_OutlineMaterial;

		/// <summary>
		/// Last hover result, shared by both input paths so the material is only reassigned when
		/// hovering changes.
		/// </summary>
		private bool m_MouseOver;

		#endregion
		// Start is called before the first frame update
		void Start()
		{
			m_Gambit = GetComponent<GambitBehaviour>();

			SelectionManager.Instance.OnSelect += HideOutline;
			SelectionManager.Instance.OnGambitSelection += HideOutline;
		}

		void OnDestroy()
		{
			if (SelectionManager.Instance)
			{
				SelectionManager.Instance.OnSelect -= HideOutline;
				SelectionManager.Instance.OnGambitSelection -= HideOutline;
			}
		}
		// Update is called once per frame
		private void Update()
		{
			if (ControlSchemeManager.CurrentControlScheme == EControlScheme.Gamepad)
			{
				HandleGamepad();
			}
			else
			{
				HandleMouse();
			}
		}

		private void HandleMouse()
		{
			Vector3 mousePos = SelectionManager.Instance.PointerPosition;
			// The ray starts at z = -2 and runs 20 units along +z, hitting only colliders on layer
			// 11. A hit counts only when that place currently holds this gambit.
			mousePos.z = -2; 
			RaycastHit2D hit = Physics2D.Raycast(mousePos, Vector3.forward, 20, 1 << 11);

			bool isOver = false;
			if (hit.transform != null)
			{
				GambitPlaceBehaviour gPlace = hit.transform.GetComponent<GambitPlaceBehaviour>();
				if (gPlace && gPlace.CurrentGambit == m_Gambit)
				{
					isOver = true;
				}
			}

			if(isOver == m_MouseOver)
			{
				return;
			}

			m_MouseOver = isOver;

			if (isOver)
			{
				ShowOutline();
			}
			else
			{
				HideOutline();
			}
		}

		private void HandleGamepad()
		{
			// Detection de si est survolé
			bool isOver = IsGamePadOver();

			if (isOver == m_MouseOver)
			{
				return;
			}

			m_MouseOver = isOver;

			if (isOver)
			{
				ShowOutline();
			}
			else
			{
				HideOutline();
			}
		}

		private bool IsGamePadOver()
		{
			if (ControlSchemeManager.CurrentControlScheme != EControlScheme.Gamepad)
			{
				return false;
			}

			Vector3 pos = GamePadSelectionManager.Instance.Position;
			pos.z = 0;

			Vector3 posSelf = transform.position;
			posSelf.z = 0;

			// Compares on the xy plane only, so the cursor must be within sqrt(0.5), about 0.71
			// units. An offset of (0.5, 0.5) gives exactly 0.5 and does not count as over.
			return (pos - posSelf).sqrMagnitude < 0.5f;
		}

		public void HideOutline(BasePieceBehaviour a)
		{
			m_OutlineRenderer.material = m_DefaultMaterial;
		}

		private void HideOutline()
		{
			HideOutline(null);
		}

		private void ShowOutline()
		{
			// A gambit that is already the selected one keeps the default material instead of
			// getting the outline.
			if (SelectionManager.Instance.CurrentGambit != null && m_Gambit.transform == SelectionManager.Instance.CurrentGambit)
			{
				m_OutlineRenderer.material = m_DefaultMaterial;
			}
			else
			{
				m_OutlineRenderer.material = m_OutlineMaterial;
			}
		}
	}
}
