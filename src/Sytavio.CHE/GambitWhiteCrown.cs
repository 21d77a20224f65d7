/*
 * When a queen, or a bishop while Pope is enabled, captures on a white tile, copies the type of a
 * random white stock piece into stock. This happens only if the stock has room and holds at least
 * one piece. Capture stores the capturing piece for the effect and starts the base CO_Trigger
 * coroutine with 0.3 seconds. Trigger plays the effects first and then rechecks the stock
 * conditions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitWhiteCrown : BaseGambit
    {
        private BasePieceBehaviour m_Piece;
        #region UNITY API
        
        private void Start()
        {
            SelectionManager.Instance.OnCapture += Capture;
        }

        private void OnDestroy()
        {
            if (SelectionManager.Instance)
                SelectionManager.Instance.OnCapture -= Capture;
        }
        #endregion
        
        private void Capture(BasePieceBehaviour capturingPiece, BasePieceBehaviour capturedPiece, TileBehaviour tile)
        {
            if (!StockManager.Instance.RoomAvailable())
                return;
	        
            // An empty stock has no type to copy from.
            if (StockManager.Instance.GetPieceInStockCount() == 0)
                return;

	        var isPope = capturingPiece.GetPieceType() == PieceType.BISHOP && GambitManager.Instance.PopeEnable;
            if ((capturingPiece.GetPieceType() == PieceType.QUEEN || isPope) && TileManager.Instance.GetTileColor(tile.TileColor) == TileColor.WHITE)
            {
                m_Piece = capturingPiece;
                StartCoroutine(CO_Trigger(0.3f));
            }
        }

        public override void Trigger()
        {
            m_Piece.VisualEffect.WhiteCrownEffect();
            VisualEffect();
            // Rechecked in case the stock changed after Capture. The effects above still play when
            // this returns early.
            if (!StockManager.Instance.RoomAvailable())
                return;
	        
            if (StockManager.Instance.IsEmpty())
                return;
            List<PieceType> instances = new List<PieceType>();
            // Scans every BasePieceBehaviour found in the scene and keeps the white ones flagged
            // InStock.
            foreach (var instance in FindObjectsOfType<BasePieceBehaviour>())
            {
                if (instance.PieceColor != PieceColor.WHITE)
                    continue;
                if (!instance.InStock)
                    continue;
                instances.Add(instance.GetPieceType());
            }
            // Duplicate types stay in the list, so each white stock piece gets one entry in the
            // draw.
            StockManager.Instance.AddPiece(instances[ChessDataManager.Instance.GetRandomOccurrence("WHITE_CROWN", 0, instances.Count)], transform.position);
        }
    }
}
