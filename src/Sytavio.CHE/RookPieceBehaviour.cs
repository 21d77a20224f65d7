using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sytavio.CHE
{
	public class RookPieceBehaviour : BasePieceBehaviour
	{
		#region Variables

		[Header("> Movement")]
		[SerializeField] protected Transform[] m_Line_1;
		[SerializeField] protected Transform[] m_Line_2;
		[SerializeField] protected Transform[] m_Line_3;
		[SerializeField] protected Transform[] m_Line_4;

		/// <summary>
		/// Extra probe points used only for white pieces while the baron gambit is active. Each one
		/// is checked on its own, not as a ray.
		/// </summary>
		[SerializeField] protected Transform[] m_BaronTilesAvailable;

		private List<TileBehaviour> m_TilesAvailable = new();
		#endregion

		#region Methods

		public override List<TileBehaviour> GetTilesAvailable()
		{
			m_TilesAvailable.Clear();

			FillTilesList(m_Line_1);
			FillTilesList(m_Line_2);
			FillTilesList(m_Line_3);
			FillTilesList(m_Line_4);

			if (GambitManager.Instance.BaronActivated && PieceColor == PieceColor.WHITE)
			{
				const int _layerTile = 1 << 6;
				foreach (var transform in m_BaronTilesAvailable)
				{
					var hit = Physics2D.Raycast(transform.position, Vector3.forward, 1f, _layerTile);
					if (hit.collider != null)
					{
						// We get the TileBehaviour
						var tile = hit.transform.GetComponent<TileBehaviour>();

						if (tile.HasFell &&
							GambitManager.Instance.JumpGambit &&
							PieceColor == PieceColor.WHITE)
						{ continue; }

						// A fallen tile returns at once, so the remaining baron points are not
						// checked.
						if (tile.HasFell) { return m_TilesAvailable; }

						// Stock tiles are skipped here, whereas along lines they end the
						// direction.
						if (tile.IsStock) { continue; }

						if (tile.Piece == null)     // If there is no piece
						{
							m_TilesAvailable.Add(tile);
						}
						else if (tile.Piece.PieceColor == GetOppositeColor() &&
							!tile.Piece.Modifier.IsProtected)					// If there is a piece on this tile
						{
							m_TilesAvailable.Add(tile);
						}
					}
				}
			}

			return m_TilesAvailable;
		}

		public override List<TileBehaviour> GetOccupiedTiles()
		{
			m_OccupiedTiles.Clear();

			FillTilesListOccupied(m_Line_1);
			FillTilesListOccupied(m_Line_2);
			FillTilesListOccupied(m_Line_3);
			FillTilesListOccupied(m_Line_4);

			return m_OccupiedTiles;
		}

		// Go through transforms on lines, then check TileBehaviour to see if it's possible to move or attack on it
		private void FillTilesListOccupied(Transform[] line)
		{
			const int _layerTile = 1 << 6;

			foreach (var transform in line)
			{
				var hit = Physics2D.Raycast(transform.position, Vector3.forward, 1f, _layerTile);

				if (hit.collider != null)
				{
					// We get the TileBehaviour
					var tile = hit.transform.GetComponent<TileBehaviour>();
					if (tile != null)
					{
						if (tile.HasFell) { break; }

						if (tile.IsStock) { break; }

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

		public List<TileBehaviour> IsPinning_H()
		{
			List<TileBehaviour> ret = new List<TileBehaviour>();

			ret = EnemyPiecesOnLine(m_Line_1).Concat(EnemyPiecesOnLine(m_Line_2)).ToList();

			return ret;
		}

		public List<TileBehaviour> IsPinning_V()
		{
			List<TileBehaviour> ret = new List<TileBehaviour>();


			ret = EnemyPiecesOnLine(m_Line_3).Concat(EnemyPiecesOnLine(m_Line_4)).ToList();

			return ret;
		}

		private List<TileBehaviour> EnemyPiecesOnLine(Transform[] line)
		{
			List<TileBehaviour> ret = new List<TileBehaviour>();

			const int _layerTile = 1 << 6;
			
			foreach (var transform in line)
			{
				var hit = Physics2D.Raycast(transform.position, Vector3.forward, 1f, _layerTile);

				if (hit.collider != null)
				{
					// We get the TileBehaviour
					var tile = hit.transform.GetComponent<TileBehaviour>();

					if (tile.HasFell &&
						GambitManager.Instance.JumpGambit &&
						PieceColor == PieceColor.WHITE)
					{ continue; }
					
					// A fallen tile ends the scan unless the jump gambit applies to white.
					if (tile.HasFell) { return ret; }

					if (tile.IsStock) { continue; }

					// Unlike movement, pieces do not block here, so enemies behind other pieces
					// are also collected.
					if (tile.Piece == null) continue;

					if (tile.Piece.PieceColor == GetOppositeColor()
						&& !tile.Piece.Modifier.IsProtected) ret.Add(tile);

				}
				else
				{
					// A missing tile ends the scan even under the jump gambit.
					return ret;
				}
			}

			return ret;
		}

		// Go through transforms on lines, then check TileBehaviour to see if it's possible to move or attack on it
		private void FillTilesList(Transform[] line)
		{
			const int _layerTile = 1 << 6;

			foreach (var transform in line)
			{
				var hit = Physics2D.Raycast(transform.position, Vector3.forward, 1f, _layerTile);

				if (hit.collider != null)
				{
					// We get the TileBehaviour
					var tile = hit.transform.GetComponent<TileBehaviour>();

					if (tile.HasFell &&
						GambitManager.Instance.JumpGambit &&
						PieceColor == PieceColor.WHITE)
					{ continue; }

					if (tile.HasFell) { break; }

					if (tile.IsStock) { break; }

					if (tile.Piece == null)		// If there is no piece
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

						// Any piece that cannot be captured blocks black pieces.
						if (PieceColor == PieceColor.BLACK) break;

						// Boss and clock pieces block white pieces even when the ghost gambit is
						// on.
						if (tile.Piece.EnemyAbilityModifier.IsBoss
							|| tile.Piece.EnemyAbilityModifier.IsClock) { break; }

						if (!GambitManager.Instance.GhostActivated) { break; }
					}
				}
				else
				{
					if (GambitManager.Instance.JumpGambit &&
						PieceColor == PieceColor.WHITE)
						continue;

					break;
				}
			}
		}
		#endregion
	}
}
