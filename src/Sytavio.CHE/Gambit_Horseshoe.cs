/*
 * Pays m_MoneyToEarn coins, 4 by default, 0.3 seconds after a piece captures a knight, or a
 * promoted piece while Pegasus is active. The horseshoe effect plays on the capturing piece along
 * with the gambit's own effect.
 */
using UnityEngine;
using Sytavio.Core;
using ChocDino.UIFX;
using DG.Tweening;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class Gambit_Horseshoe : BaseGambit
    {
        [SerializeField] private int m_MoneyToEarn = 4;
        BasePieceBehaviour m_Piece;

        void Start()
        {
            EnemyManager.Instance.OnCapture += Capture;
        }

        void OnDestroy()
        {
            if (EnemyManager.Instance != null)
            {
                EnemyManager.Instance.OnCapture -= Capture;
            }
        }

        void Capture(BasePieceBehaviour capturingPiece, BasePieceBehaviour capturedPiece, TileBehaviour _)
        {
            if (capturedPiece.GetPieceType() == PieceType.KNIGHT || (capturedPiece.Modifier.IsPromoted && GambitManager.Instance.PegasusActivated))
            {
                // Kept for Trigger; a second qualifying capture within the delay replaces it.
                m_Piece = capturingPiece;
                StartCoroutine(CO_Trigger(0.3f));
            }
        }

        public override void Trigger()
        {
            m_Piece.VisualEffect.HorseshoeEffect();
            MoneyAnimationManager.Instance.SpawnMoney(m_Piece.transform, m_MoneyToEarn);
            ChessDataManager.Instance.IncreaseCoin(m_MoneyToEarn);
            VisualEffect();
        }
    }
}
