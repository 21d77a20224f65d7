/*
 * Computes which board tiles a bishop-style piece may move to, and which black-occupied tiles it
 * reaches, by sampling tiles at marker transforms along four diagonals plus optional extra lines.
 * GetTilesAvailable clears and refills one reused list. It walks each marker array in order
 * through FillTilesList, and adds the dragon-king line and the Pegasus lines only when the gambit
 * flags and piece color allow. GetOccupiedTiles walks the same four diagonals with a separate rule
 * that records black pieces. Both return fields that are cleared on the next call, so a caller's
 * earlier list changes under it.
 */
using Sytavio.CHE;
using UnityEngine;

namespace Sytavio.CHE
{
	using System.Collections.Generic;

    public class BishopPieceBehaviour : BasePieceBehaviour
	{
		#region variables

		[Header(header: "> Movement")]
		[SerializeField] protected Transform[] m_Diago_1;
		[SerializeField] protected Transform[] m_Diago_2;
		[SerializeField] protected Transform[] m_Diago_3;
		[SerializeField] protected Transform[] m_Diago_4;
		[SerializeField] protected Transform[] m_DragonKing;
		[SerializeField] protected Transform[] m_Pegasus_1;
		[SerializeField] protected Transform[] m_Pegasus_2;
		[SerializeField] protected Transform[] m_Pegasus_3;
		[SerializeField] protected Transform[] m_Pegasus_4;
		
		private List<TileBehaviour> m_TilesAvailable = new List<TileBehaviour>();
		#endregion

		public override List<TileBehaviour> GetTilesAvailable()
		{
			m_TilesAvailable.Clear();
			FillTilesList(diago: m_Diago_1);
			FillTilesList(diago: m_Diago_2);
			FillTilesList(diago: m_Diago_3);
			FillTilesList(diago: m_Diago_4);
			// The dragon-king markers count only for white pieces under that gambit, and they go
			// through MusketeerFill, where pieces do not block the line.
			if (GambitManager.Instance.KingDragonGambit && PieceColor == PieceColor.WHITE) MusketeerFill(diago: m_DragonKing);
			// Pegasus lines need a promoted white piece with both the Pegasus and Empress flags
			// set.
			if (GambitManager.Instance.PegasusActivated && PieceColor == PieceColor.WHITE && Modifier.IsPromoted && GambitManager.Instance.EmpressActivated)
			{
				FillTilesList(diago: m_Pegasus_1);
				FillTilesList(diago: m_Pegasus_2);
				FillTilesList(diago: m_Pegasus_3);
				FillTilesList(diago: m_Pegasus_4);
			}
			return m_TilesAvailable;
		}
		
		public override List<TileBehaviour> GetOccupiedTiles()
		{
			m_OccupiedTiles.Clear();
			FillTilesListOccupied(diago: m_Diago_1);
			FillTilesListOccupied(diago: m_Diago_2);
			FillTilesListOccupied(diago: m_Diago_3);
			FillTilesListOccupied(diago: m_Diago_4);
			return m_OccupiedTiles;
		}
		
		/// <summary>
		/// Walks one marker array outward and stops at the first blocker. Example: markers over
		/// [empty, empty, unprotected enemy, empty] add the first three tiles and return, so the
		/// fourth is never reached.
		/// </summary>
		private void FillTilesList(Transform[] diago)
		{
			// The fixed mask 64 limits which colliders the cast can hit.
			var layerMask = 64;
			foreach (var element in diago)
			{
				var raycastHit2D = Physics2D.Raycast(origin: element.position, direction: Vector3.forward, distance: 1, layerMask: layerMask);
				if (raycastHit2D.collider != null)
				{
					var tile = raycastHit2D.transform.GetComponent<TileBehaviour>();
					// White pieces with the jump gambit skip fallen tiles and keep walking; for
					// every other piece the next line ends the diagonal.
					if (tile.HasFell && GambitManager.Instance.JumpGambit && PieceColor == PieceColor.WHITE) continue;
					if(tile.HasFell) return;  // out of board
					if(tile.IsStock) return;  // out of board
					if (tile.Piece == null) m_TilesAvailable.Add(item: tile);
					else
					{
						// Capturing an unprotected opposing piece adds its tile and ends the line,
						// so a diagonal never extends beyond a capture.
						if (tile.Piece.PieceColor == GetOppositeColor()  && !tile.Piece.Modifier.IsProtected)
						{
							m_TilesAvailable.Add(item: tile);
							return;
						}
						// What remains is an own piece or a protected enemy. Black pieces, bosses
						// and clocks always block, and white pieces pass through only while the
						// ghost flag is set, without adding that tile.
						if (PieceColor == PieceColor.BLACK) return;  // ennemi
						if (tile.Piece.EnemyAbilityModifier.IsBoss || tile.Piece.EnemyAbilityModifier.IsClock) return;
						if (GambitManager.Instance.GhostActivated == false) return;  // ami
					}
				}
				else
				{
					// A missed cast is treated as a gap, and only white pieces with the jump
					// gambit continue past it.
					if (GambitManager.Instance.JumpGambit && PieceColor == PieceColor.WHITE) continue;
					return;  // out of board
				}
			}

		}
		
		/// <summary>
		/// Records the first black-piece tile on a diagonal and stops. Missed casts, tiles without
		/// a TileBehaviour and non-black pieces do not end the walk, while fallen or stock tiles
		/// do.
		/// </summary>
		private void FillTilesListOccupied(Transform[] diago)
		{
			var layerMask = 64;
			foreach (var element in diago)
			{
				var raycastHit2D = Physics2D.Raycast(origin: element.position, direction: Vector3.forward, distance: 1, layerMask: layerMask);
				if (raycastHit2D.collider != null)
				{
					var tile = raycastHit2D.transform.GetComponent<TileBehaviour>();
					if(tile == null) continue;
					if(tile.HasFell) return;  // out of board
					if(tile.IsStock) return;  // out of board
					if (tile.Piece != null)
					{
						if (tile.Piece.PieceColor == PieceColor.BLACK)
						{
							m_OccupiedTiles.Add(item: tile);
							return;
						}
					}
				}
			}

		}

		/// <summary>
		/// Each marker is checked on its own: missed casts and stock tiles are skipped, while empty
		/// tiles and tiles with unprotected opposing pieces are added. No piece hides the markers
		/// after it, and fallen tiles are not filtered.
		/// </summary>
		private void MusketeerFill(Transform[] diago)
		{
			var layerMask = 64;
			foreach (var element in diago)
			{
				var raycastHit2D = Physics2D.Raycast(origin: element.position, direction: Vector3.forward, distance: 1, layerMask: layerMask);
				if (raycastHit2D.collider == null) continue;

				var tile = raycastHit2D.transform.GetComponent<TileBehaviour>();
				if (tile.IsStock) continue;

				if (tile.Piece == null)
				{
					m_TilesAvailable.Add(item: tile);
					continue;
				}
				if (tile.Piece.PieceColor == GetOppositeColor() && !tile.Piece.Modifier.IsProtected) m_TilesAvailable.Add(item: tile);
			}
		}
	}
}
