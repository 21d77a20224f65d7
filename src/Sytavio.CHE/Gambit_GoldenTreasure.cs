/*
 * When a golden piece is captured, rewards the capturing piece. After 0.2 seconds the gambit's
 * effect plays, then CO_Trigger is started with a further 0.1 seconds; Trigger shows the treasure
 * effect on the piece and spawns and adds m_CoinEarned coins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_GoldenTreasure : BaseGambit
    {
        [SerializeField] private int m_CoinEarned = 7;
        private BasePieceBehaviour m_Piece;
        // Start is called before the first frame update
        void Start()
        {
            EnemyManager.Instance.OnCapture += Behave;
        }

        void OnDestroy()
        {
            if (EnemyManager.Instance != null)
            {
                EnemyManager.Instance.OnCapture -= Behave;
            }
        }

        void Behave(BasePieceBehaviour huntingPiece, BasePieceBehaviour huntedPiece, TileBehaviour _)
        {

            if (!huntedPiece.Modifier.IsGolden)
            {
                return;
            }

            // Stored in a field for Trigger, so a second capture inside the delay replaces it
            // before the first reward is paid.
            m_Piece = huntingPiece;

            StartCoroutine(CO_Effect(0.2f));
        }

        IEnumerator CO_Effect(float delay)
        {
            yield return new WaitForSeconds(delay);
            VisualEffect();
            StartCoroutine(CO_Trigger(0.1f));
        }

        public override void Trigger()
        {
            m_Piece.GetComponent<PieceVisualEffect>().GoldenTreasureEffect();
            MoneyAnimationManager.Instance.SpawnMoney(m_Piece.transform, m_CoinEarned);
            ChessDataManager.Instance.IncreaseCoin(m_CoinEarned);
        }
    }
}
