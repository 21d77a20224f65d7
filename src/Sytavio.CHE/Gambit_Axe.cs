/*
 * Pays m_CoinEarned coins, 2 by default, for each capture SelectionManager reports while
 * CrumbleManager is in crumble mode. It shows coin and axe effects on the capturing piece.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Axe : BaseGambit
    {
        [SerializeField] private int m_CoinEarned = 2;
        
        /// <summary>
        /// The piece from the latest capture, read later by Trigger. A capture arriving before
        /// Trigger runs replaces it.
        /// </summary>
        private BasePieceBehaviour m_Piece;

        private void Start()
        {
            SelectionManager.Instance.OnCapture += Behave;
        }
        
        private void OnDestroy()
        {
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnCapture -= Behave;
            }
        }
        
        private void Behave(BasePieceBehaviour piece, BasePieceBehaviour __, TileBehaviour tile)
        {
            if (!CrumbleManager.Instance.CrumbleMode)
                return;
            
            // The first event argument is stored as the piece the axe effect and coins appear on.
            m_Piece = piece;
            StartCoroutine(CO_Trigger(0.3f));
        }
        
        public override void Trigger()
        {
            VisualEffect();
            m_Piece.VisualEffect.AxeEffect();
            MoneyAnimationManager.Instance.SpawnMoney(m_Piece.transform, m_CoinEarned);
            ChessDataManager.Instance.IncreaseCoin(m_CoinEarned);
        }
    }
}
