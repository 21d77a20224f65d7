/*
 * Grants a one-time protection when a piece captures on a tile that lines up with a rook. On each
 * capture, Behave casts four 20-unit rays from the capture tile. If any ray hits a rook other than
 * the capturing piece, it records the capturer, sets the used flag both here and in
 * ChessDataManager, and calls Trigger 0.3 seconds later through the base coroutine. The saved flag
 * survives reloads, and Start shows the used marker from it. Entering board placement or the shop
 * clears the flag, and so does selling this gambit.
 */
using Sytavio.Core;
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Banner_Gambit : BaseGambit
    {
        /// <summary>
        /// Capturing piece saved by Behave, so the delayed Trigger knows which piece to protect.
        /// </summary>
        private BasePieceBehaviour m_Piece;
        private bool m_Used;
        [SerializeField] private Transform m_UsedTransform;

        private void Start()
        {
            SelectionManager.Instance.OnCapture += Behave;
            GameManager.Instance.onStateChanged += Reset;
            SellManager.Instance.OnSellGambit += ResetSave;

            m_Used = ChessDataManager.Instance.BannerGambit_Used;
            if (m_Used)
                m_UsedTransform.localScale = Vector3.one;
        }

        private void OnDestroy()
        {
            if(SelectionManager.Instance)
                SelectionManager.Instance.OnCapture -= Behave;
            if (GameManager.Instance)
                GameManager.Instance.onStateChanged -= Reset;
            if (SellManager.Instance)
                SellManager.Instance.OnSellGambit -= ResetSave;

        }

        /// <summary>
        /// Runs for every sold gambit, so it compares against this object's own GambitBehaviour and
        /// clears the saved flag only when this one was sold.
        /// </summary>
        private void ResetSave(GambitBehaviour gambit)
        {
            if(gambit == GetComponent<GambitBehaviour>())
                ChessDataManager.Instance.BannerGambit_Used = false;
        }

        private void Reset(State state)
        {
            if (state == State.BOARD_PLACEMENT || state == State.SHOP)
            {
                ChessDataManager.Instance.BannerGambit_Used = false;
                m_Used = false;
                m_UsedTransform.DOKill();
                m_UsedTransform.DOScale(Vector3.zero, 0.3f);
            }
        }

        private void Behave(BasePieceBehaviour piece, BasePieceBehaviour a, TileBehaviour tile)
        {
            if (m_Used)
                return;

            //-- RAYCAST FOR TOWER
            Vector3 startPos = tile.transform.position;
            // 256 is a layer mask; RaycastAll returns every collider along the ray on that layer,
            // not just the nearest one.
            RaycastHit2D[] towerUp = Physics2D.RaycastAll(startPos, Vector3.up, 20, 256);
            RaycastHit2D[] towerDown = Physics2D.RaycastAll(startPos, Vector3.down, 20, 256);
            RaycastHit2D[] towerLeft = Physics2D.RaycastAll(startPos, Vector3.left, 20, 256);
            RaycastHit2D[] towerRight = Physics2D.RaycastAll(startPos, Vector3.right, 20, 256);


            bool towerUpwards = AlignedToTower(towerUp, piece);
            bool towerDownwards = AlignedToTower(towerDown, piece);
            bool towerLeftwards = AlignedToTower(towerLeft, piece);
            bool towerRightwards = AlignedToTower(towerRight, piece);

            if ((towerUpwards || towerDownwards || towerLeftwards || towerRightwards))
            {
                m_Used = true;
                m_Piece = piece;
                ChessDataManager.Instance.BannerGambit_Used = true;
                StartCoroutine(CO_Trigger(0.3f));
            }
        }

        /// <summary>
        /// Returns true on the first hit that carries a rook, skipping hits without a piece and the
        /// capturing piece itself; pieces standing between the tile and the rook, and the rook's
        /// color, are not checked.
        /// </summary>
        private bool AlignedToTower(RaycastHit2D[] hit, BasePieceBehaviour capturingPiece)
        {
            foreach (RaycastHit2D piece in hit)
            {
                if (piece.transform != null)
                {
                    BasePieceBehaviour p = piece.transform.GetComponent<BasePieceBehaviour>();
                    if (p == null || p == capturingPiece)
                        continue;

                    if (p.GetPieceType() == PieceType.ROOK)
                        return true;
                }
            }

            return false;
        }

        public override void Trigger()
        {
            m_UsedTransform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            m_Piece.Modifier.Protect();
            VisualEffect();
            m_Piece.VisualEffect.BannerEffect();
        }
    }
}
