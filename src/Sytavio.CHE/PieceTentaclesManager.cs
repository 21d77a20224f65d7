/*
 * Shows every tentacle in m_Tentacles with a material picked from the mask color, where any color
 * other than BLACK uses the white material, and hides them all again on request.
 */
using Sytavio.CHE;
using UnityEngine;

namespace Sytavio.CHE
{
	public class PieceTentaclesManager : MonoBehaviour
	{
		[SerializeField] private PiecesTentacles[] m_Tentacles;

		[SerializeField] private Material m_BlackMaterial;
		[SerializeField] private Material m_WhiteMaterial;
		public void Show(MASK_COLOR color)
		{
			Material mat = null;

			if (color == MASK_COLOR.BLACK)
			{
				mat = m_BlackMaterial;
			}
			else
			{
				mat = m_WhiteMaterial;
			}

			foreach (PiecesTentacles t in m_Tentacles)
			{
				t.ChangeMaterial(mat);
				t.gameObject.SetActive(true);
				t.Show();
			}
		}

		public void Hide()
		{
			foreach (PiecesTentacles t in m_Tentacles)
			{
				t.Hide();
			}
		}
	}
}
