/*
 * Sets a flag and shows a halo whenever EnemyManager reports a capture on a black tile, writing
 * the flag to both ChessDataManager and DataManager's data. The flag and halo clear on a demon
 * skip from the enemy manager, when this gambit is sold, or on reaching shop, board placement,
 * loss or results.
 */
using DG.Tweening;
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_Demon : BaseGambit
    {
        private BasePieceBehaviour m_Piece = null;

        [SerializeField] private GameObject m_Halo;

        private void Start()
        {
            EnemyManager.Instance.OnCapture += Capture;
            EnemyManager.Instance.OnDemonSkip += DisableEffect;

            GameManager.Instance.onStateChanged += Reset;

            SellManager.Instance.OnSellGambit += ResetSave;

            // Restores the halo when the saved flag is already set at start.
            if (ChessDataManager.Instance.Demon_Used)
            {
                m_Halo.SetActive(true);
            }
        }

        private void OnDestroy()
        {
            if (EnemyManager.Instance)
            {
                EnemyManager.Instance.OnCapture -= Capture;
                EnemyManager.Instance.OnDemonSkip -= DisableEffect;
            }
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Reset;
            }
            if (SellManager.Instance) SellManager.Instance.OnSellGambit -= ResetSave;
        }

        private void DisableEffect()
        {
            ChessDataManager.Instance.Demon_Used = false;
            DataManager.Instance.Data.Demon_Used = false;
            m_Halo.SetActive(false);
        }

        private void Reset(State state)
        {
            // Returns from the pause or run-info screen are ignored, so they do not clear the
            // flag.
            if (GameManager.Instance.PreviousState == State.PAUSE) return;
            if (GameManager.Instance.PreviousState == State.RUN_INFO) return;

            if (state == State.SHOP || state == State.BOARD_PLACEMENT || state == State.LOSE || state == State.RESULT)
            {
                DisableEffect();
            }
        }

        private void ResetSave(GambitBehaviour gambit)
        {
            if (gambit == GetComponent<GambitBehaviour>())
            {
                DisableEffect();
            }
        }

        private void Capture(BasePieceBehaviour capturingPiece, BasePieceBehaviour capturedPiece, TileBehaviour tile)
        {
            // GetTileColor maps the tile's own color value, and only a black result counts.
            if (TileManager.Instance.GetTileColor(tile.TileColor) == TileColor.BLACK)
            {
                // The capturing piece reported by EnemyManager is the one that receives the demon
                // effect in Trigger.
                m_Piece = capturingPiece;
                StartCoroutine(CO_Trigger(0.3f));
            }
        }

        public override void Trigger()
        {
            ChessDataManager.Instance.Demon_Used = true;
            DataManager.Instance.Data.Demon_Used = true;
            m_Halo.SetActive(true);
            m_Piece.VisualEffect.DemonEffect();
            VisualEffect();
        }
    }
}
