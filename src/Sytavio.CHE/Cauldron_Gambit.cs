/*
 * Gambit that stores the kinds of pieces captured by a bishop and, once two are stored, puts a
 * piece of one of those kinds in the stock. Each capture goes from the OnCapture event into
 * Capture, which records the kind and starts CO_Trigger. Trigger shows the kind's sprite and saves
 * it in ChessDataManager.CauldronPieceCaptured, where -1 marks an empty slot, so Start can restore
 * a half-filled cauldron. Start also sets GambitManager's CauldronGambit flag, which OnDestroy
 * clears along with the event subscription.
 */
using Sytavio.Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class Cauldron_Gambit : BaseGambit
    {
        [SerializeField] private PieceType[] m_Types = new PieceType[2];
        [SerializeField] private Image[] m_Image;

        private int m_Index;

        private void Start()
        {
            GambitManager.Instance.CauldronGambit = true;
            SelectionManager.Instance.OnCapture += Capture;

            int indexSave = -1;
            // Slots are restored in order, stopping at the first -1. m_Index ends one past the
            // last restored slot, so the next capture fills the next slot.
            foreach (int save in ChessDataManager.Instance.CauldronPieceCaptured)
            {
                indexSave++;
                if (save == -1)
                {
                    break;
                }

                m_Types[indexSave] = (PieceType)save;
                m_Image[indexSave].sprite = Library.Instance.GetSprite(m_Types[m_Index]);
                m_Image[indexSave].DOFade(1, 0.1f);

                m_Index = indexSave + 1;
            }
        }

        private void OnDestroy()
        {
            if (GambitManager.Instance)
                GambitManager.Instance.CauldronGambit = false;
            if (SelectionManager.Instance)
                SelectionManager.Instance.OnCapture -= Capture;
        }

        private void Capture(BasePieceBehaviour capturingPiece, BasePieceBehaviour capturedPiece, TileBehaviour __)
        {
            if (capturingPiece.GetPieceType() == PieceType.BISHOP)
            {
                // A capture with every slot taken overwrites the last slot instead of running past
                // the array.
                if (m_Index >= m_Types.Length)
                {
                    m_Index = m_Types.Length - 1;
                }

                m_Types[m_Index] = capturedPiece.GetPieceType();
                StartCoroutine(CO_Trigger(0.3f));
            }
        }

        public override void Trigger()
        {
            VisualEffect();

            // For an enum, GetHashCode gives its underlying value, so the slot holds the same int
            // as a cast of the PieceType would.
            ChessDataManager.Instance.CauldronPieceCaptured[m_Index] = m_Types[m_Index].GetHashCode();
            m_Image[m_Index].sprite = Library.Instance.GetSprite(m_Types[m_Index]);
            m_Image[m_Index].DOFade(1, 0.1f);

            m_Index++;
            // The images fade and the saved slots go back to -1 before the stock is checked. With
            // a full stock the pair is therefore lost and the cauldron starts empty.
            if (m_Index >= 2)
            {
                foreach (Image img in m_Image)
                {
                    img.DOKill();
                    img.DOFade(0, 0.1f);
                }

                m_Index = 0;

                for (int i = 0; i < DataManager.Instance.Data.CauldronPieceCaptured.Length; i++)
                {
                    ChessDataManager.Instance.CauldronPieceCaptured[i] = -1;
                }

                if (!StockManager.Instance.RoomAvailable())
                    return;

                string occurrenceKey = "CAULDRON";
                // GetRandomOccurrence, under the key CAULDRON, picks which of the stored kinds is
                // made.
                PieceType type = m_Types[ChessDataManager.Instance.GetRandomOccurrence(occurrenceKey, 0, m_Types.Length)];

                StockManager.Instance.AddPiece(type, transform.position, false);
            }
        }
    }
}
