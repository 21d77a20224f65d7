/*
 * When a knight captures, or a promoted piece captures while GambitManager.PegasusActivated is
 * set, the gambit traps every black piece on the capturing piece's neighbouring tiles and fires
 * PieceManager.OnTrap for each. It then does nothing more until the next BOARD_PLACEMENT state.
 * The used state is kept both in m_Used and in ChessDataManager.Makibishi_Used, so Start can
 * restore it and show the used marker. Entering BOARD_PLACEMENT clears both and shrinks the
 * marker, while selling this gambit clears only the saved flag. The capturing piece is stored for
 * Trigger, and CO_Trigger is started with a 0.3 s delay.
 */
using UnityEngine;
using DG.Tweening;
using Sytavio.Core;
namespace Sytavio.CHE{
    public class Makibishi_Gambit : BaseGambit
    {
        private BasePieceBehaviour m_Piece;
        private bool m_Used;

        [SerializeField] private Transform m_UsedTransform;
        void Start()
        {
            SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += Behave;
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Reset;
            SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit += ResetSave;

            // Restores a use saved earlier and sets the marker to full scale at once rather than
            // tweening it.
            if(SingletonMonoBehaviour<ChessDataManager>.Instance.Makibishi_Used)
            {
                m_Used = true;
                m_UsedTransform.localScale = Vector3.one;
            }
        }

        void OnDestroy()
        { 
            if(SingletonMonoBehaviour<SelectionManager>.Instance)
            {
            SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= Behave;
            }

            if(SingletonMonoBehaviour<GameManager>.Instance)
            {
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Reset;
            }

            if(SingletonMonoBehaviour<SellManager>.Instance)
            {
                SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit -= ResetSave;
            }
        }

        void ResetSave(GambitBehaviour gambit)
        {
            // Only the sale of the GambitBehaviour on this same object clears the saved flag;
            // sales of other gambits are ignored.
            if (gambit != GetComponent<GambitBehaviour>())
            {
                return;
            }

            SingletonMonoBehaviour<ChessDataManager>.Instance.Makibishi_Used = false;
        }

        void Reset(State state)
        {
            if(state != State.BOARD_PLACEMENT)
            {
                return;
            }
            m_Used = false;
            SingletonMonoBehaviour<ChessDataManager>.Instance.Makibishi_Used = false;

            // Kills any running scale tween on the marker first, so a grow still in progress does
            // not fight the shrink.
            m_UsedTransform.DOKill();
            m_UsedTransform.DOScale(Vector3.zero, .3f);
        }

        void Behave(BasePieceBehaviour piece, BasePieceBehaviour _, TileBehaviour tile)
        {
            if (m_Used)
            {
                return;
            }

            bool isKnight = piece.GetPieceType() == PieceType.KNIGHT;
            // A promoted piece counts like a knight only while the Pegasus flag is on; for
            // example, a promoted pawn capturing with the flag off does nothing.
            bool isWinged= piece.Modifier.IsPromoted && SingletonMonoBehaviour<GambitManager>.Instance.PegasusActivated;
            if (!isKnight && !isWinged)
            {
                return;
            }

            SingletonMonoBehaviour<ChessDataManager>.Instance.Makibishi_Used = true;

            m_UsedTransform.DOKill();            
            m_UsedTransform.DOScale(Vector3.one, .3f);

            m_Used = true;

            m_Piece = piece;
            foreach(TileBehaviour t in piece.GetNeighbourTiles())
            {
                // Empty tiles and white pieces are skipped.
                if (t.Piece != null && t.Piece.PieceColor == PieceColor.BLACK)
                {
                    t.Piece.Modifier.Trap();
                    SingletonMonoBehaviour<PieceManager>.Instance.OnTrap?.Invoke(t.Piece);
                }
            }

            StartCoroutine(CO_Trigger(0.3f));
        }

        public override void Trigger()
        {
            VisualEffect();
            m_Piece.VisualEffect.MakibishiEffect();
        }
    }
}
