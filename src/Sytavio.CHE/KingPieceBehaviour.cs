/*
 * Computes the tiles a king-style piece can move to and the black-occupied tiles around it.
 * GetTilesAvailable first adds Pegasus lines for a promoted white piece, walked with blocking
 * rules in FillPegasusLines, and then checks each single-step marker in m_AvailablePlaces on its
 * own. GetOccupiedTiles inspects the step markers only. Both methods clear and return a reused
 * list.
 */
using UnityEngine;

namespace Sytavio.CHE
{
	using System.Collections.Generic;

    public class KingPieceBehaviour : BasePieceBehaviour
	{
		#region variables

		[Header(header: "> Movement")]
		[SerializeField] protected Transform[] m_AvailablePlaces;
		[SerializeField] protected Transform[] m_PegasusPlaces_1;
		[SerializeField] protected Transform[] m_PegasusPlaces_2;
		[SerializeField] protected Transform[] m_PegasusPlaces_3;
		[SerializeField] protected Transform[] m_PegasusPlaces_4;

		private List<TileBehaviour> m_TilesAvailable = new List<TileBehaviour>();
		#endregion
		
		public override List<TileBehaviour> GetTilesAvailable()
		{
			m_TilesAvailable.Clear();
			// Pegasus lines are added only for a promoted white piece with the Pegasus flag set,
			// and they go in before the step markers.
			if (Modifier.IsPromoted && PieceColor == PieceColor.WHITE && GambitManager.Instance.PegasusActivated)
			{
				FillPegasusLines(diago: m_PegasusPlaces_1);
				FillPegasusLines(diago: m_PegasusPlaces_2);
				FillPegasusLines(diago: m_PegasusPlaces_3);
				FillPegasusLines(diago: m_PegasusPlaces_4);
			}
			var layerMask = 64;
			// Each step marker is independent: a fallen, stock or missing tile is skipped with
			// continue, so one bad square never hides the others.
			foreach (var element in m_AvailablePlaces)
			{
				var raycastHit2D = Physics2D.Raycast(origin: element.position, direction: Vector3.forward, distance: 1, layerMask: layerMask);
				if (raycastHit2D.collider != null)
				{
					var tile = raycastHit2D.transform.GetComponent<TileBehaviour>();
					if (tile.HasFell && GambitManager.Instance.JumpGambit && PieceColor == PieceColor.WHITE) continue;
					if(tile.HasFell) continue;  // out of board
					if(tile.IsStock) continue;  // out of board
					// && binds tighter than ||, so a tile is added when it is empty, or when it
					// holds an unprotected piece of the opposite color.
					if (tile.Piece == null || tile.Piece.PieceColor == GetOppositeColor() && !tile.Piece.Modifier.IsProtected) m_TilesAvailable.Add(item: tile);
				}
			}
			return m_TilesAvailable;
		}

		public override List<TileBehaviour> GetOccupiedTiles()
		{
			m_OccupiedTiles.Clear();
			var layerMask = 64;
			// Adds every step tile that holds a black piece, skipping stock tiles and tiles
			// without a TileBehaviour; fallen tiles are not filtered here.
			foreach (var element in m_AvailablePlaces)
			{
				var raycastHit2D = Physics2D.Raycast(origin: element.position, direction: Vector3.forward, distance: 1, layerMask: layerMask);
				if (raycastHit2D.collider != null)
				{
					var tile = raycastHit2D.transform.GetComponent<TileBehaviour>();
					if(tile == null) continue;
					if(tile.IsStock) continue;  // out of board
					if (tile.Piece != null)
					{
						if (tile.Piece.PieceColor == PieceColor.BLACK)
						{
							m_OccupiedTiles.Add(item: tile);
						}
					}
				}
			}
			return m_OccupiedTiles;
		}

		/// <summary>
		/// Walks one Pegasus line outward. Empty tiles are added and passed, and an unprotected
		/// opposing piece is added and ends the line. Any other piece ends it unless the king is
		/// white, the blocker is neither a boss nor a clock, and the ghost flag is set.
		/// </summary>
		private void FillPegasusLines(Transform[] diago)
		{
			var layerMask = 64;
			foreach (var element in diago)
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
						if (PieceColor == PieceColor.BLACK) return;  // ennemi
						if (tile.Piece.EnemyAbilityModifier.IsBoss || tile.Piece.EnemyAbilityModifier.IsClock) return;
						if (GambitManager.Instance.GhostActivated == false) return;  // ami
					} 
				}
				else
				{
					// A missed cast ends the line unless a white piece has the jump gambit.
					if (GambitManager.Instance.JumpGambit && PieceColor == PieceColor.WHITE) continue;
					return;  // out of board
				}
			}
		}
	}
}
