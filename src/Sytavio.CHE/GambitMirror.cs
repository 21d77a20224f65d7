/*
 * Listens for captures and, when the capturing piece's type matches the captured piece's type or
 * one of three enabled exceptions applies, rolls a one-in-two chance to add a copy of the
 * capturing piece to the stock. Behave records the capturing piece, its position and its type at
 * capture time. CO_Effect then waits 0.2 s, plays the gambit effect and schedules Trigger through
 * CO_Trigger 0.3 s later. Trigger reads only these stored fields, so it acts on the most recent
 * capture that passed every check.
 */
namespace Sytavio.CHE
{
    public class GambitMirror : BaseGambit
    {
        #region Variables
        private BasePieceBehaviour m_Piece = null;
        private UnityEngine.Vector3 m_Position = UnityEngine.Vector3.zero;
        private PieceType m_PieceType = PieceType.PAWN;
        #endregion

        #region Functions
        private void Start()
        {
            Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += Behave;
        }
        private void OnDestroy()
        {
            if (Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance)
                Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= Behave;
        }
        private void Behave(BasePieceBehaviour huntingPiece, BasePieceBehaviour capturedPiece, TileBehaviour a)
        {
            // Pope mode lets a bishop capturing a queen count as a match, anarchist mode lets any
            // capture of a king count, and pegasus mode lets any capture of a promoted knight
            // count.
            bool popeMode = Sytavio.Core.SingletonMonoBehaviour<GambitManager>.Instance.PopeEnable && huntingPiece.GetPieceType(false) == PieceType.BISHOP && capturedPiece.GetPieceType(false) == PieceType.QUEEN;
            bool anarchistMode = Sytavio.Core.SingletonMonoBehaviour<GambitManager>.Instance.AnarchistEnable && capturedPiece.GetPieceType(false) == PieceType.KING;
            bool pegasusMode = Sytavio.Core.SingletonMonoBehaviour<GambitManager>.Instance.PegasusActivated && capturedPiece.Modifier.IsPromoted && capturedPiece.GetPieceType(false) == PieceType.KNIGHT;
            // Example: a knight taking a knight passes this check, while a rook taking a pawn
            // returns here unless one of the three modes is true.
            if (huntingPiece.GetPieceType(false) != capturedPiece.GetPieceType(false) && !popeMode && !anarchistMode && !pegasusMode) return;
            // When the stock is already at or above its maximum, the method returns before the
            // chance roll, so Nope is not shown either.
            if (Sytavio.Core.SingletonMonoBehaviour<StockManager>.Instance.GetPieceInStockCount() >= Sytavio.Core.SingletonMonoBehaviour<StockManager>.Instance.GetMaxCount()) return;
            if (!Sytavio.Core.SingletonMonoBehaviour<ChanceManager>.Instance.ComputeChance(1, 2, "MIRROR_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }
            m_Piece = huntingPiece;
            m_Position = m_Piece.transform.position;
            m_PieceType = huntingPiece.GetPieceType(false);
            // The position is copied now, so the copy appears where the capturing piece stood at
            // capture time even if it moves during the delays.
            StartCoroutine(CO_Effect(0.2f));
        }
        private System.Collections.IEnumerator CO_Effect(float delay)
        {
            yield return new UnityEngine.WaitForSeconds(delay);
            VisualEffect();
            StartCoroutine(CO_Trigger(0.3f));
        }
        public override void Trigger()
        {
            if (m_Piece == null) return;
            m_Piece.GetComponent<PieceVisualEffect>().MirrorEffect();
            Sytavio.Core.SingletonMonoBehaviour<StockManager>.Instance.AddPiece(m_PieceType, m_Position, false, false, false, false);
        }
        #endregion
    }
}
