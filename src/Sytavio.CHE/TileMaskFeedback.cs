/*
 * Shows mask boss feedback on a single tile. During play with the mask boss, a colored piece on a
 * tile whose color matches the mask color gets tentacles, and the tile's sprite fades in. Behave
 * reacts to GameManager state changes: it activates the feature and shows feedback for the saved
 * mask color, or it hides everything on board placement, win or lose. ShowAndHide runs on each
 * player turn. It always clears the previous feedback, then, while the feature is active, shows it
 * again after 0.3 s using the boss's current mask color.
 */
using Sytavio.Core;
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class TileMaskFeedback : MonoBehaviour
    {

        [SerializeField] private TileBehaviour m_Tile = default;
        [SerializeField] private SpriteRenderer m_Renderer = default;



        private MaskBossBehaviour m_MaskBoss = default;
        
        /// <summary>
        /// Set by Behave when play starts with the mask boss and cleared on placement, win or lose;
        /// ShowAndHide only shows feedback again while it is true.
        /// </summary>
        private bool m_IsActive = false;


        /// <summary>
        /// The piece whose tentacles are currently shown, or null; HideFeedback uses it to hide
        /// them.
        /// </summary>
        private BasePieceBehaviour m_Piece = default;
        
        // Start is called before the first frame update
        void Start()
        {
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;
            SingletonMonoBehaviour<TurnManager>.Instance.OnPlayerTurn += ShowAndHide;
        }
        
        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Behave;
            }
            if (SingletonMonoBehaviour<TurnManager>.Instance)
            {
                SingletonMonoBehaviour<TurnManager>.Instance.OnPlayerTurn -= ShowAndHide;
            }
        }

        private void ShowAndHide()
        {
            // Without the mask boss, player turns do nothing here, not even hiding.
            if (!SingletonMonoBehaviour<BossManager>.Instance.Mask) return;
            if (m_MaskBoss == null)
            {
                // Looked up here if Behave has not already cached it.
                m_MaskBoss = FindObjectOfType<MaskBossBehaviour>();
            }
            HideFeedback();
            if (!m_IsActive) return;   // On check si la feature est active uniquement à partir d'ici car on veut ensuite masquer l'icone du masque peu importe l'état de la feature.

            
            // Il s'agit du callback appelé quand le joueur bouge sur une case, ils appellent ShowFeedback quand le mouvement est fini, avec un délai pour voir les pions pop.
            if (SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.INGAME && SingletonMonoBehaviour<BossManager>.Instance.Mask)
            {
                StartCoroutine(CO_ShowFeedback(m_MaskBoss.CurrentMaskColor));
            }
        }

        private System.Collections.IEnumerator CO_ShowFeedback(MASK_COLOR maskColor)
        {
            yield return new WaitForSeconds(0.3f); // La synchro à l'oeil.
            ShowFeedback(maskColor);
        }

        private void Behave(State state)
        {
            if (state == State.INGAME && SingletonMonoBehaviour<BossManager>.Instance.Mask)
            {
                // Once active, repeated INGAME changes are ignored, so the lookup and the first
                // show run once per activation.
                if (m_IsActive) return;
                m_IsActive = true;
                
                m_MaskBoss = FindObjectOfType<MaskBossBehaviour>();
                // The first show uses the mask color stored in DataManager data, not the boss's
                // current color, and has no delay.
                ShowFeedback(DataManager.Instance.Data.BossMaskColor);
            }
            else if(state is State.BOARD_PLACEMENT or State.WIN or State.LOSE)
            {
                HideFeedback();
                m_IsActive = false;
            }
        }

        private void ShowFeedback(MASK_COLOR maskColor)
        {
            // Empty tiles and pieces without a color get no feedback.
            if (m_Tile.Piece == null) return;
            if (m_Tile.Piece.PieceColor == PieceColor.NONE) return;
                
            // Example: a WHITE mask on a WHITE tile shows feedback; a WHITE mask on a BLACK tile
            // does not.
            var whiteFeat = maskColor == MASK_COLOR.WHITE && m_Tile.TileColor == TileColor.WHITE;
            var blackFeat = maskColor == MASK_COLOR.BLACK && m_Tile.TileColor == TileColor.BLACK;
                
            if (whiteFeat || blackFeat)
            {
                // Stored so the next HideFeedback can remove these tentacles even if the tile's
                // piece has changed.
                m_Piece = m_Tile.Piece;
                m_Piece.VisualEffect.Tentacles.Show(maskColor);
                // DOTween fades the sprite's alpha to 0.6 over 0.3 seconds.
                m_Renderer.DOFade(0.6f, 0.3f);
            }
        }
        
        private void HideFeedback()
        {
            if (m_Piece)
            {
                m_Piece.VisualEffect.Tentacles.Hide();
            }
            // Cleared so a later hide does not act on a piece that no longer shows tentacles.
            m_Piece = null; // Important
            
            // Kills running tweens first, so a fade-in still in progress cannot override the
            // fade-out.
            m_Renderer.DOKill();
            m_Renderer.DOFade(0f, 0.3f);
        }
    }
}
