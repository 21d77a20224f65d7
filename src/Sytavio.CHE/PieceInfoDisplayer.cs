/*
 * Shows a piece's name label with a slide-and-fade animation, and hides it when the game leaves
 * the states where names apply. ShowPieceName is the public entry point: it checks the game state
 * and boss flags, sets the name from Library, then _ShowInfo runs the tweens. m_ShowInfo records
 * whether the label is up, so ShowPieceName and the state handler skip redundant work. The piece
 * found in Start supplies its colour, which picks the font, and its type, which picks the name.
 */
using Sytavio.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Sytavio.CHE
{
    public class PieceInfoDisplayer : MonoBehaviour
    {
        //Components
        private BasePieceBehaviour m_Piece;

        [SerializeField]
        private Transform m_Container = null;
        [SerializeField]
        private TMP_Text m_TextPieceName = null;
        [SerializeField]
        private CanvasGroup m_CanvasGroup = null;
        [SerializeField]
        private Transform m_StartPlace = null;
        [SerializeField]
        private Transform m_EndPlace = null;
        [SerializeField]
        private TMP_FontAsset m_FontAssetPlayer = null;
        [SerializeField]
        private TMP_FontAsset m_FontAssetEnemy = null;

        //Info
        private bool m_ShowInfo = false;

        // Start is called before the first frame update
        void Start()
        {
            m_Piece = GetComponentInParent<BasePieceBehaviour>();
            // Black pieces use the enemy font; every other colour uses the player font.
            if (m_Piece.PieceColor == PieceColor.BLACK)
            {
                m_TextPieceName.font = m_FontAssetEnemy;
            }
            else
            {
                m_TextPieceName.font = m_FontAssetPlayer;
            }
            Traduction();
            GameManager.Instance.onStateChanged += Behave;
        }

        private void OnDestroy()
        {
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }
        }

        private void Behave(State state)
        {
            // INGAME, BOARD_PLACEMENT and SHOP leave the label alone; any other state hides it if
            // it is showing.
            switch (state)
            {
                case State.INGAME:
                    break;
                case State.BOARD_PLACEMENT:
                    break;
                case State.SHOP:
                    break;
                default:
                    if (m_ShowInfo)
                    {
                        HideInfo();
                    }
                    break;
            }
        }

        private void Traduction()
        {
        }

        public void ShowPieceName()
        {
            if (m_ShowInfo) return;

            State state = GameManager.Instance.CurrentState;

            // These are the same three states that Behave keeps; in any other state the label is
            // not shown.
            if (state != State.INGAME && state != State.BOARD_PLACEMENT && state != State.SHOP)
                return;

            string pieceName = Library.Instance.GetPieceName(m_Piece.GetPieceType(false));
            bool isEditingBoard = GameManager.Instance.CurrentState == State.PAUSE;
            bool isRunInfo = GameManager.Instance.CurrentState == State.RUN_INFO;

            if (GameManager.Instance.CurrentState == State.BOARD_PLACEMENT || isEditingBoard || isRunInfo)
            {
                // During board placement, black pieces get no label while BossManager's Geisha is
                // set, and white pieces get none while Computer is set.
                if (BossManager.Instance.Geisha && m_Piece.PieceColor == PieceColor.BLACK)
                {
                    return;
                }
                if (BossManager.Instance.Computer && m_Piece.PieceColor == PieceColor.WHITE)
                {
                    return;
                }
            }

            m_TextPieceName.text = pieceName;
            _ShowInfo();
        }

        private void _ShowInfo()
        {
            // In the shop the label stays hidden until the tutorial flag is set.
            if (!ChessDataManager.Instance.TutorialDonePlaytest && GameManager.Instance.CurrentState == State.SHOP)
            {
                return;
            }
            m_ShowInfo = true;
            m_Container.DOKill();
            m_CanvasGroup.DOKill();
            // The container is snapped to the start place each time. After a 0.15 s delay it
            // slides to the end place over 0.25 s while the group fades to full opacity; the
            // DOKill calls first stop any running hide fade.
            m_Container.localPosition = m_StartPlace.localPosition;
            m_Container.DOLocalMove(m_EndPlace.localPosition, 0.25f).SetEase(Ease.OutExpo).SetDelay(0.15f);
            m_CanvasGroup.DOFade(1, 0.25f).SetDelay(0.15f);
        }

        public void HideInfo()
        {
            // Only the alpha fades out, over 0.2 s; the position stays put until the next show
            // snaps it back to the start place.
            m_ShowInfo = false;
            m_Container.DOKill();
            m_CanvasGroup.DOKill();
            m_CanvasGroup.DOFade(0, 0.2f);
        }
    }
}
