using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE
{
    /// <summary>
    /// Each direction array holds probe points ordered outward from the queen. A ray stops at the
    /// first blocking tile.
    /// </summary>
    public class QueenPieceBehaviour : BasePieceBehaviour
	{
		#region Variables

		[Header("> Movement")]
		[SerializeField] protected Transform[] m_Diago_1;
		[SerializeField] protected Transform[] m_Diago_2;
		[SerializeField] protected Transform[] m_Diago_3;
		[SerializeField] protected Transform[] m_Diago_4;

		[SerializeField] protected Transform[] m_Line_1;
		[SerializeField] protected Transform[] m_Line_2;
		[SerializeField] protected Transform[] m_Line_3;
		[SerializeField] protected Transform[] m_Line_4;

		/// <summary>
		/// The same list instance is cleared and returned on every call, so callers must copy it if
		/// they keep it past the next call.
		/// </summary>
		private List<TileBehaviour> m_TilesAvailable = new();

		#endregion

		#region Methods

		// Return the list of tiles the piece can interact with
		public override List<TileBehaviour> GetTilesAvailable()
		{
			m_TilesAvailable.Clear();

			FillTilesList(m_Diago_1);
			FillTilesList(m_Diago_2);
			FillTilesList(m_Diago_3);
			FillTilesList(m_Diago_4);

			FillTilesList(m_Line_1);
			FillTilesList(m_Line_2);
			FillTilesList(m_Line_3);
			FillTilesList(m_Line_4);

			return m_TilesAvailable;
		}

		public override List<TileBehaviour> GetOccupiedTiles()
		{
			m_OccupiedTiles.Clear();

			FillTilesListOccupied(m_Diago_1);
			FillTilesListOccupied(m_Diago_2);
			FillTilesListOccupied(m_Diago_3);
			FillTilesListOccupied(m_Diago_4);
			FillTilesListOccupied(m_Line_1);
			FillTilesListOccupied(m_Line_2);
			FillTilesListOccupied(m_Line_3);
			FillTilesListOccupied(m_Line_4);

			return m_OccupiedTiles;
		}

		// Go through transforms on lines, then check TileBehaviour to see if it's possible to move or attack on it
		private void FillTilesListOccupied(Transform[] diago)
		{
			// Mask for physics layer 6 only, the layer the tile colliders are probed on.
			const int _layerTile = 1 << 6;

			foreach (var line in diago)
			{
				// A unit ray along z from each probe point finds the tile underneath, if there is
				// one.
				var hit = Physics2D.Raycast(line.position, Vector3.forward, 1f, _layerTile);

				if (hit.collider != null)
				{
					// We get the TileBehaviour
					var tile = hit.transform.GetComponent<TileBehaviour>();
					if (tile != null)
					{
						if (tile.HasFell) { break; }

						if (tile.IsStock) { break; }

						// Only a black piece is recorded, and it ends the direction. Other pieces
						// are passed over without stopping the scan.
						if (tile.Piece != null)		// If there is a piece on this tile
						{
							// If this piece is black, it gets the opposite color of this one
							// So it's an enemy
							if (tile.Piece.PieceColor == PieceColor.BLACK)
							{
								m_OccupiedTiles.Add(tile);
								break;
							}
						}
					}
				}
			}
		}

		// Go through transforms on lines, then check TileBehaviour to see if it's possible to move or attack on it
		private void FillTilesList(Transform[] diago)
		{
			const int _layerTile = 1 << 6;

			foreach (var line in diago)
			{
				var hit = Physics2D.Raycast(line.position, Vector3.forward, 1f, _layerTile);

				if (hit.collider != null)
				{
					// We get the TileBehaviour
					var tile = hit.transform.GetComponent<TileBehaviour>();

					// With the jump gambit, white pieces skip fallen tiles instead of stopping
					// there.
					if (tile.HasFell &&
						GambitManager.Instance.JumpGambit &&
						PieceColor == PieceColor.WHITE)
					{ continue; }

					if (tile.HasFell) { break; }

					if (tile.IsStock) { break; }

					if (tile.Piece == null)     // If there is no piece
					{
						m_TilesAvailable.Add(tile);
					}
					else						// If there is a piece on this tile
					{
						// If this piece is black, it gets the opposite color of this one
						// So it's an enemy
						if (tile.Piece.PieceColor == GetOppositeColor()
							&& !tile.Piece.Modifier.IsProtected)
						{
							m_TilesAvailable.Add(tile);
							break;
						}
						else
						{
							// Any piece that cannot be captured blocks black pieces.
							if (PieceColor == PieceColor.BLACK) break;

							// Boss and clock pieces block white pieces even when the ghost gambit
							// is on.
							if (tile.Piece.EnemyAbilityModifier.IsBoss
							|| tile.Piece.EnemyAbilityModifier.IsClock) { break; }

							// Without the ghost gambit, any non-capturable piece ends the
							// direction.
							if (!GambitManager.Instance.GhostActivated) { break; }
						}
					}
				}
				else
				{
					// A probe point with no tile is skipped under the jump gambit for white.
					// Otherwise it ends the direction.
					if (GambitManager.Instance.JumpGambit &&
						PieceColor == PieceColor.WHITE)
					{ continue; }

					break;
				}
			}
		}
		#endregion
	}
}
