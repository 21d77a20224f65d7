/*
 * Reacts to EnemyManager's capture event. When the piece passed second is a rook, it keeps the
 * first piece and starts the base CO_Trigger coroutine with 0.3 seconds. Trigger then adds
 * m_MoneyToEarn coins.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitTheRoooook : BaseGambit
    {
        /// <summary>
        /// Coins added per trigger, and also the amount shown by the money animation.
        /// </summary>
        [SerializeField] private int m_MoneyToEarn = 1;

        private BasePieceBehaviour m_Piece;

        #region UNITY API
        
        private void Start()
        {
            EnemyManager.Instance.OnCapture += TriggerEffect;
        }

        private void OnDestroy()
        {
            if (EnemyManager.Instance)
                EnemyManager.Instance.OnCapture -= TriggerEffect;
        }
        #endregion

        private void TriggerEffect(BasePieceBehaviour enemyPiece, BasePieceBehaviour playerPiece, TileBehaviour abstractTilePiece)
        {
            if (playerPiece.GetPieceType() != PieceType.ROOK) return;
            // Kept in a field because Trigger takes no arguments. A later capture replaces it.
            m_Piece = enemyPiece;
            StartCoroutine(CO_Trigger(0.3f));
        }

        public override void Trigger()
        {
            VisualEffect();
            // Only the visuals depend on the stored piece. The coins are added even when it is
            // gone.
            if (m_Piece)
            {
                m_Piece.VisualEffect.TheRoooookEffect();
                MoneyAnimationManager.Instance.SpawnMoney(m_Piece.transform, m_MoneyToEarn);
            }
            ChessDataManager.Instance.IncreaseCoin(m_MoneyToEarn);
        }
    }
}
