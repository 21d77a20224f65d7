/*
 * Pays coins whenever a piece is protected while crumble mode is on, with no chance roll. Behave
 * records the piece and starts the base delayed-trigger coroutine. Trigger spawns the coin
 * animation at that piece and adds m_CoinEarned (default 3) to the coin total.
 */
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Bunker : BaseGambit
    {
        [SerializeField] private int m_CoinEarned = 3;

        private BasePieceBehaviour m_Piece = null;

        private void Start()
        {
            PieceManager.Instance.OnProtectPiece += Behave;
        }

        private void OnDestroy()
        {
            if (PieceManager.Instance) PieceManager.Instance.OnProtectPiece -= Behave;
        }

        private void Behave(BasePieceBehaviour piece)
        {
            if (!CrumbleManager.Instance.CrumbleMode) return;

            m_Piece = piece;
            StartCoroutine(CO_Trigger(0.3f));
        }

        public override void Trigger()
        {
            VisualEffect();
            m_Piece.VisualEffect.BunkerEffect();
            MoneyAnimationManager.Instance.SpawnMoney(m_Piece.transform, m_CoinEarned);
            ChessDataManager.Instance.IncreaseCoin(m_CoinEarned);
        }
    }
}
