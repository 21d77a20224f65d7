/*
 * Gathers every piece whose colour is not black, tweens them evenly onto a circle around a center
 * point, triggers each piece's glitch effect and spins the circle, then deals the pieces back onto
 * a random shuffle of the tiles they came from. Player input is switched off through
 * SelectionManager for the whole coroutine and switched back on only at its end, after which stock
 * counts are recomputed. If every remaining piece shares one type, the boss's same-piece event is
 * raised.
 */
using Sytavio.Core;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE 
{
	public class ComputerPowerGlitch : MonoBehaviour
	{
		[SerializeField] private float m_Radius = 3f;
		[SerializeField] private float m_MoveDuration = 1f;
		[SerializeField] private float m_RotationDuration = 2f;
		[SerializeField] private float m_RotationSpeed = 90f;
		[SerializeField] private Transform m_CenterPoint;

		[ContextMenu("Use Power")]
		public void UsePower()
		{
			// Input stays locked until the last step of the coroutine, so no move can change tiles
			// while they are being swapped.
			SelectionManager.Instance.CanMove = false;
			StartCoroutine(CO_RunEffect());
		}
		private IEnumerator CO_RunEffect()
		{
			yield return new WaitForSeconds(0.4f);
			List<BasePieceBehaviour> pieces = new();
			// Filled in step with pieces, so tiles[i] starts as the tile of pieces[i].
			List<TileBehaviour> tiles = new();
			List<Vector3> points = new();
			foreach (BasePieceBehaviour piece in FindObjectsOfType<BasePieceBehaviour>())
			{
				if(piece.PieceColor != PieceColor.BLACK)
				{
					pieces.Add(piece);
					tiles.Add(piece.CurrentTile);
				}
			}
			
			int count = pieces.Count;
			for (int i = 0; i < count; i++)
			{
				// Angles are spaced evenly around the circle. With 4 pieces, i = 1 gives angle
				// π/2, so that piece goes to center + (0, radius, 0). With no pieces the loop
				// never runs, so nothing is divided by zero.
				float angle = i * Mathf.PI * 2 / count;
				Vector3 direction = new(Mathf.Cos(angle), Mathf.Sin(angle), 0);

				Vector3 pos = m_CenterPoint.position + direction * m_Radius;
				points.Add(pos);
				pieces[i].transform.DOMove(pos, m_MoveDuration).SetEase(Ease.InOutSine);
			}

			// Waiting the full move duration plus a margin lets the tweens finish before the
			// rotation below moves the same transforms.
			yield return new WaitForSeconds(m_MoveDuration + 0.3f);

			foreach (BasePieceBehaviour piece in pieces)
			{
				if (piece != null)
				{
					piece.Modifier.GlitchEffect();
				}
			}
			float elapsed = 0f;
			// Each frame turns every piece around the center's z axis by speed × deltaTime
			// degrees. At 90 degrees per second over 2 seconds the circle turns about half a turn.
			while (elapsed < m_RotationDuration)
			{
				elapsed += Time.deltaTime;
				float rotationAmount = m_RotationSpeed * Time.deltaTime;

				for (int i = 0; i < count; ++i)
				{
					if (pieces[i] == null) continue;
					Transform pieceTransform = pieces[i].transform;
					Vector3 directionFromCenter = pieceTransform.position - m_CenterPoint.position;
					directionFromCenter = Quaternion.Euler(0, 0, rotationAmount) * directionFromCenter;
					pieceTransform.position = m_CenterPoint.position + directionFromCenter;
				}

				yield return null;
			}

			// Only the tile list is shuffled, then paired with pieces by index, so each piece
			// lands on one of the original tiles. Every tile is cleared first, so the tile paired
			// with a destroyed piece ends up empty.
			ShuffleList(tiles);
			bool samePiece = true;
			PieceType pieceType = PieceType.NONE;

			for (int i = 0; i < count; ++i)
			{
				BasePieceBehaviour piece = pieces[i];
				TileBehaviour tile = tiles[i];
				tile.Piece = null;
				if (piece == null) continue;
				// The type of the first surviving piece becomes the reference and any later
				// mismatch clears samePiece. If no piece survives, the type stays NONE and the
				// event below is skipped.
				if (pieceType == PieceType.NONE)
				{
					pieceType = pieces[i].GetPieceType();
				}
				if (pieceType != pieces[i].GetPieceType())
				{
					samePiece = false;
				}

				piece.transform.DOMove(tile.PlaceToPutPieces.position, m_MoveDuration).SetEase(Ease.InOutSine);
				piece.CurrentTile = tile;
				piece.transform.parent = tile.PlaceToPutPieces;
				// The piece and the tile are linked both ways, and InStock is copied from the new
				// tile, so stock state follows the tile.
				tile.Piece = piece;
				piece.InStock = tile.IsStock;
			}
			yield return new WaitForSeconds(m_MoveDuration);
			if(samePiece && pieceType != PieceType.NONE)
			{
				BossManager.Instance.OnComputerSamePiece?.Invoke();
			}

			SelectionManager.Instance.CanMove = true;
			// Runs after every piece has been reassigned, so the recount sees the new tiles.
			StockManager.Instance.RecomputePiecesInStock();
		}
		private void ShuffleList<T>(List<T> list)
		{
			// Fisher–Yates shuffle. Each position i swaps with a random index from i to Count − 1,
			// because the integer overload of Random.Range excludes its maximum.
			for (int i = 0; i < list.Count; i++)
			{
				int rnd = Random.Range(i, list.Count);
				(list[rnd], list[i]) = (list[i], list[rnd]);
			}
		}


	}
}
