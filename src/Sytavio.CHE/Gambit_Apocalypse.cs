/*
 * Every capture reported by EnemyManager or SelectionManager runs Trigger through the base
 * CO_Trigger with 0.3. Trigger always plays the effect and then adds a knight to the stock when
 * there is room.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Apocalypse : BaseGambit
    {
        private void Start()
        {
            EnemyManager.Instance.OnCapture += Capture;
            SelectionManager.Instance.OnCapture += Capture;
        }
        
        private void OnDestroy()
        {
            if (EnemyManager.Instance)
            {
                EnemyManager.Instance.OnCapture -= Capture;
            }
            
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnCapture -= Capture;
            }
        }

        private void Capture(BasePieceBehaviour _, BasePieceBehaviour __, TileBehaviour ___)
        {
            Behave();
        }

        private void Behave()
        {
            StartCoroutine(CO_Trigger(0.3f));
        }
        
        public override void Trigger()
        {
            VisualEffect();

            // The effect has already played even when the stock is full and no knight is added.
            if (!StockManager.Instance.RoomAvailable())
                return;
                
            StockManager.Instance.AddPiece(PieceType.KNIGHT, transform.position);
        }
    }
}
