using UnityEngine;
using Sytavio.Core;
using System.Collections;
using DG.Tweening;
using Sytavio.Audio;
using Sytavio.Module.Audio;
using TMPro;

namespace Sytavio.CHE
{
    public class GambitAphrodite : BaseGambit
    {
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 4;
        private BasePieceBehaviour m_Piece;
        private PieceType m_PieceType = PieceType.KING;
        private Vector3 m_Position;

        private void Start()
        {
            SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += Behave;
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= Behave;
            }
        }

        private void Behave(BasePieceBehaviour huntingPiece, BasePieceBehaviour capturedPiece, TileBehaviour _)
        {
            bool popeActivation = (huntingPiece.GetPieceType() == PieceType.BISHOP && SingletonMonoBehaviour<GambitManager>.Instance.PopeEnable);
            if (huntingPiece.GetPieceType() == PieceType.QUEEN || popeActivation)
            {
                bool value = SingletonMonoBehaviour<ChanceManager>.Instance.ComputeChance(m_Numerator, m_Denumerator, "APHRODITE_CHANCE");
                if (value)
                {
                    m_Piece = huntingPiece;
                    m_PieceType = capturedPiece.GetPieceType();
                    m_Position = capturedPiece.transform.position;
                    StartCoroutine(CO_Effect(0.2f));
                }
                else
                {
                    m_Gambit.Nope();
                }
            }
        }

        private IEnumerator CO_Effect(float delay)
        {
            yield return new WaitForSeconds(delay);
            if (SingletonMonoBehaviour<StockManager>.Instance.GetPieceInStockCount() >= SingletonMonoBehaviour<StockManager>.Instance.GetMaxCount())
            {
                yield break;
            }
            VisualEffect();
            m_Piece.GetComponent<PieceVisualEffect>().AphroditeEffect();
            StartCoroutine(CO_Trigger(0.7f));
        }

        public override void Trigger()
        {
            SingletonMonoBehaviour<StockManager>.Instance.AddPiece(m_PieceType, m_Position);
        }
    }
}
