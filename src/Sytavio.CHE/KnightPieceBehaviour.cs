/*
 * Computes the tiles a knight-style piece can move to and the black-occupied tiles it reaches.
 * GetTilesAvailable checks each fixed jump marker on its own. Then, for non-black pieces with the
 * empress flag, it walks four extra lines with FillTilesList, where pieces can block.
 * GetOccupiedTiles uses only the jump markers. Both results live in reused lists cleared at the
 * start of each call.
 */
using UnityEngine;

namespace Sytavio.CHE
{
	using System.Collections.Generic;

    public class KnightPieceBehaviour : BasePieceBehaviour
	{
		#region variables

		[Header(header: "> Movement")]
		[SerializeField] protected Transform[] m_AvailablePlaces;
		[SerializeField] protected Transform[] m_EmpressPlaces_1;
		[SerializeField] protected Transform[] m_EmpressPlaces_2;
		[SerializeField] protected Transform[] m_EmpressPlaces_3;
		[SerializeField] protected Transform[] m_EmpressPlaces_4;

		private List<TileBehaviour> m_TilesAvailable = new List<TileBehaviour>();
		#endregion

		public override List<TileBehaviour> GetTilesAvailable()
		{
			m_TilesAvailable.Clear();
			var layerMask = 64;
			// Jump markers are independent, so no piece on a marker hides the markers after it;
			// fallen and stock tiles are simply skipped.
			foreach (var element in m_AvailablePlaces)
			{
				var raycastHit2D = Physics2D.Raycast(origin: element.position, direction: Vector3.forward, distance: 1, layerMask: layerMask);
				if (raycastHit2D.collider != null)
				{
					var tile = raycastHit2D.transform.GetComponent<TileBehaviour>();
					if (tile.HasFell && GambitManager.Instance.JumpGambit && PieceColor == PieceColor.WHITE) continue;
					if(tile.HasFell) continue;  // out of board
					if(tile.IsStock) continue;  // out of board
					// Added when empty or when holding an unprotected opposing piece, since &&
					// groups before ||.
					if (tile.Piece == null || tile.Piece.PieceColor == GetOppositeColor() && !tile.Piece.Modifier.IsProtected) m_TilesAvailable.Add(item: tile);
				}
			}
			// Empress lines apply to any color other than black, not only white.
			if (GambitManager.Instance.EmpressActivated && PieceColor != PieceColor.BLACK)
			{
				FillTilesList(line: m_EmpressPlaces_1);
				FillTilesList(line: m_EmpressPlaces_2);
				FillTilesList(line: m_EmpressPlaces_3);
				FillTilesList(line: m_EmpressPlaces_4);
			}
			return m_TilesAvailable;
		}
		
		public override List<TileBehaviour> GetOccupiedTiles()
		{
			m_OccupiedTiles.Clear();
			var layerMask = 64;
			// Lists every jump tile holding a black piece, ignoring fallen tiles, stock tiles and
			// tiles without a TileBehaviour.
			foreach (var element in m_AvailablePlaces)
			{
				var raycastHit2D = Physics2D.Raycast(origin: element.position, direction: Vector3.forward, distance: 1, layerMask: layerMask);
				if (raycastHit2D.collider != null)
				{
					var tile = raycastHit2D.transform.GetComponent<TileBehaviour>();
					if(tile == null) continue;
					if(tile.HasFell) continue;  // out of board
					if(tile.IsStock) continue;  // out of board
					if (tile.Piece != null)
					{
						if (tile.Piece.PieceColor == PieceColor.BLACK) m_OccupiedTiles.Add(item: tile);
					}
				}
			}
			return m_OccupiedTiles;
		}

		/// <summary>
		/// Walks one line outward. Empty tiles are added, and an unprotected opposing piece is
		/// added and ends the line. Stock tiles always end it, while fallen tiles and missed casts
		/// end it unless a white piece has the jump gambit.
		/// </summary>
		private void FillTilesList(Transform[] line)
		{
			var layerMask = 64;
			foreach (var element in line)
			{
				var raycastHit2D = Physics2D.Raycast(origin: element.position, direction: Vector3.forward, distance: 1, layerMask: layerMask);
				if (raycastHit2D.collider != null)
				{
					var tile = raycastHit2D.transform.GetComponent<TileBehaviour>();
					if (tile.HasFell && GambitManager.Instance.JumpGambit && PieceColor == PieceColor.WHITE) continue;
					if(tile.HasFell) return;  // out of board
					if(tile.IsStock) return;  // out of board
					if (tile.Piece == null) m_TilesAvailable.Add(item: tile);
					else
					{
						if (tile.Piece.PieceColor == GetOppositeColor() && !tile.Piece.Modifier.IsProtected)
						{
							m_TilesAvailable.Add(item: tile);
							return;
						}
						// Blocking pieces stop a white piece only when the ghost flag is off.
						// There is no boss or clock check here, and a piece that is not white
						// passes every blocker without adding it.
						if (GambitManager.Instance.GhostActivated == false && PieceColor == PieceColor.WHITE) return;  // ami
					} 
				}
				else
				{
					if (GambitManager.Instance.JumpGambit && PieceColor == PieceColor.WHITE) continue;
					return;  // out of board
				}
			}

		}
	}
}
