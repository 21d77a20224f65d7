/*
 * Highlights a chess piece while it is hovered: its outline sprite takes a player or enemy outline
 * material, and the glitch sprites are raised in sorting order. With a mouse, Unity's OnMouseOver
 * and OnMouseExit messages drive this. With a gamepad, Update measures the cursor distance itself
 * and calls the same two methods when the hover state changes. Selecting a piece or switching
 * control scheme hides the outline, and UpdateMaterial lets other code replace the material used
 * when the piece is not hovered.
 */
using Rewired;
using Sytavio.CHE;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
	public class OutlineOnPiece : MonoBehaviour
	{
		#region Variables

		private BasePieceBehaviour m_Piece;

		[SerializeField] private SpriteRenderer m_OutlineRenderer;
		[SerializeField] private Material m_DefaultMaterial;
		[SerializeField] private Material m_OutlineMaterial;
		[SerializeField] private Material m_OutlineMaterialEnemy;

		[SerializeField] private SpriteRenderer m_GlitchRenderer;
		[SerializeField] private SpriteRenderer m_GlitchOutline;

		private bool m_MouseOver;

		#endregion

		// Start is called before the first frame update
		void Start()
		{
			m_Piece = GetComponent<BasePieceBehaviour>();

			SelectionManager.Instance.OnSelect += HideOutline;
		}

		void OnDestroy()
		{
			if (SelectionManager.Instance)
				SelectionManager.Instance.OnSelect -= HideOutline;
		}

		void OnEnable()
		{
			ControlSchemeManager.OnControlSchemeChanged += HandleControlSchemeChange;
		}

		void OnDisable()
		{
			ControlSchemeManager.OnControlSchemeChanged -= HandleControlSchemeChange;
		}

		/// <summary>
		/// Hides the outline and lowers the glitch sprites at once, so a hover left over from the
		/// previous scheme does not stay visible.
		/// </summary>
		protected virtual void HandleControlSchemeChange(EControlScheme controlScheme)
		{
			// Si souris on doit cacher lorsqu'on change de scheme
			OnMouseExit();
			// Pour gamepad, l'Update vérifie déjà la position par rapport au curseur...
		}

		// Update is called once per frame
		private void Update()
		{
			// Si gamepad uniquement, sinon mouse
			if (ControlSchemeManager.CurrentControlScheme == EControlScheme.Gamepad)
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
					OnMouseOver();
				}
				else
				{
					OnMouseExit();
				}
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

			return (pos - posSelf).sqrMagnitude < 0.5f;
		}

		#region Show

		/// <summary>
		/// Unity sends this every frame while the mouse is over this object's collider, so
		/// ShowOutline runs repeatedly in mouse mode.
		/// </summary>
		void OnMouseOver()
		{
			ShowOutline();
			HighlightGlitch();
		}

		void OnMouseExit()
		{
			HideOutline(null);
			UnhighlightGlitch();
		}

		public void HideOutline(BasePieceBehaviour a)
		{
			m_OutlineRenderer.material = m_DefaultMaterial;
		}

		private void UnhighlightGlitch()
		{
			// The glitch sprite sits one order above its outline. HighlightGlitch lifts the pair
			// to 201 and 200, keeping the same one-step gap.
			m_GlitchRenderer.sortingOrder = 18;
			m_GlitchOutline.sortingOrder = 17;
		}

		#endregion

		#region In game

		public void ShowOutline()
		{
			if (SelectionManager.Instance.CurrentPiece != null && m_Piece == SelectionManager.Instance.CurrentPiece)
				return;

			if (m_Piece.PieceColor == PieceColor.BLACK)
			{
				// For black pieces on a boss level with Geisha set, no enemy outline is applied
				// while the game state is BOARD_PLACEMENT, PAUSE or RUN_INFO.
				bool isGeiszha = ChessDataManager.Instance.IsBossLevel &&
								 BossManager.Instance.Geisha; // On est en mode boss & Geiszha en dernier boss

				bool isNotInGame = GameManager.Instance.CurrentState == State.BOARD_PLACEMENT ||
								   GameManager.Instance.CurrentState == State.PAUSE ||
								   GameManager.Instance.CurrentState == State.RUN_INFO;

				if (isGeiszha && isNotInGame)
					return;

				m_OutlineRenderer.material = m_OutlineMaterialEnemy;
			}
			else
				m_OutlineRenderer.material = m_OutlineMaterial;
		}

		void HighlightGlitch()
		{
			m_GlitchRenderer.sortingOrder = 201;
			m_GlitchOutline.sortingOrder = 200;
		}

		#endregion

		#region SummerStay

		/// <summary>
		/// While the piece is hovered, this only stores the new default; the next hide applies it.
		/// </summary>
		public void UpdateMaterial(Material mat)
		{
			m_DefaultMaterial = mat;

			// Déjà aligné, pas de soucis
			if (m_MouseOver)
				return;

			HideOutline(null);
		}

		#endregion
	}
}
