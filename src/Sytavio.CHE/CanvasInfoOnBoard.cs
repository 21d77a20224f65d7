/*
 * Drives a sliding info panel that describes the enemy modifier of the piece BoardInfoManager
 * currently reports, and the current tile type. GameManager state changes, subscribed to in Start,
 * decide whether the panel may appear at all. Outside the listed states, the panel is hidden. Each
 * frame, Update compares the manager's piece and tile with cached copies and rebuilds only the
 * capsule whose source changed. It then slides the whole content between hidden and visible
 * anchors with one tracked tween. Each capsule fades and slides in on its own when its content is
 * refreshed, with text pulled from localization keys.
 */
using Sytavio.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class CanvasInfoOnBoard : MonoBehaviour
    {
        [SerializeField] private Transform m_Content;
        /// <summary>
        /// Only the localPosition of these anchors is read, and it is used as the target for
        /// m_Content's localPosition.
        /// </summary>
        [SerializeField] private Transform m_VisiblePlace, m_VisiblePlaceShop, m_HiddenPlace;
        
        [Header("INFO CAPSULE")]
        [Header(" > Enemy Modifier")]
        [SerializeField] private GameObject m_CapsuleEnemyModifier;
        [SerializeField] private Image m_IconEnemyModifier;
        [SerializeField] private TMP_Text m_NameEnemyModifier, m_DescriptionEnemyModifier;
        [SerializeField] private Sprite m_Sprite_Elite, m_Sprite_Invoker, m_Sprite_Magician, m_Sprite_Stasis, m_Sprite_Crumbler;
        
        [SerializeField] private CanvasGroup m_GroupEnemyModifier;
        [SerializeField] private Transform m_ContainerEnemyModifier;
        [SerializeField] private Transform m_DefaultPositionEnemyModifier, m_HiddenPositionEnemyModifier;
        
        [Header(" > Tile")]
        [SerializeField] private GameObject m_CapsuleTile;
        [SerializeField] private Image m_IconTile;
        [SerializeField] private TMP_Text m_NameTile, m_DescriptionTile;
        [SerializeField] private Sprite m_Sprite_Golden, m_Sprite_Hunter, m_Sprite_Protective, m_Sprite_Benediction, m_Sprite_Phantom, m_Sprite_Cursed;
        
        [SerializeField] private CanvasGroup m_GroupTile;
        [SerializeField] private Transform m_ContainerTile;
        [SerializeField] private Transform m_DefaultPositionTile, m_HiddenPositionTile;
        
        /// <summary>
        /// This is the single slide tween for m_Content, kept so that a new show or hide can kill
        /// the one in flight before starting.
        /// </summary>
        private Tween m_Tween;
        /// <summary>
        /// Behave sets m_CanShow from the game state. m_IsVisible records the last show or hide, so
        /// each is only started on a change. m_ShouldBeShown is recomputed from scratch every
        /// frame.
        /// </summary>
        private bool m_CanShow, m_IsVisible, m_ShouldBeShown;
        
        /// <summary>
        /// These are cached copies of what BoardInfoManager last reported. UpdateInfos compares
        /// against them, so capsule contents and their intro animation are rebuilt only when a
        /// value changes.
        /// </summary>
        private BasePieceBehaviour m_CurrentPiece;
        private TileType m_TileType;

        private void Start()
        {
            // Subscription happens in Start, so a state change raised before this point is missed,
            // and m_CanShow stays false until the next one.
            GameManager.Instance.onStateChanged += Behave;
        }

        private void Behave(State state)
        {
            switch (state)
            {
                case State.INGAME:
                case State.SHOP:
                case State.BOARD_PLACEMENT:
                case State.TILE_PLACEMENT:
                    m_CanShow = true;
                    break;
                // Any other state hides the panel at once, even mid-display, and stops Update from
                // showing it again.
                default:
                    HideInfo();
                    m_CanShow = false;
                    break;
            }
        }

        private void Update()
        {
            m_ShouldBeShown = false;

            if (!m_CanShow) return;
            
            // When nothing is reported, the caches are cleared. The next selection, even of the
            // same piece or tile, then counts as a change in UpdateInfos and replays its capsule
            // intro.
            if (BoardInfoManager.Instance.CurrentPiece == null && BoardInfoManager.Instance.CurrentTileType == TileType.NULL)
            {
                m_TileType = TileType.NULL;
                m_CurrentPiece = null;
                
                // If the panel is already hidden, this returns early so the hide tween is not
                // restarted every frame.
                if (!m_IsVisible) return;
                
                // The capsules switch off immediately, while the content only starts sliding out
                // after a 0.1 s delay.
                m_CapsuleTile.SetActive(false);
                m_CapsuleEnemyModifier.SetActive(false);
                HideInfo();
                return;
            }

            UpdateInfos();
            
            // A piece whose modifier state is NONE does not keep the panel open by itself; only a
            // tile can then.
            if (m_CurrentPiece != null && m_CurrentPiece.EnemyAbilityModifier.CurrentState != PieceState.NONE)
            {
                m_ShouldBeShown = true;
            }
            
            if (m_TileType != TileType.NULL)
            {
                m_ShouldBeShown = true;
            }
            else
            {
                // This runs every frame while no tile is reported, regardless of whether
                // UpdateUITile ran this frame.
                m_CapsuleTile.SetActive(false);
            }

            if (!m_ShouldBeShown)
            {
                if (!m_IsVisible) return;
                HideInfo();
                return;
            }

            // If the panel is already shown, the anchor chosen in ShowInfo is not recalculated. A
            // state switch between board and shop while visible therefore keeps the earlier
            // target.
            if (m_IsVisible)
                return;
            
            ShowInfo();
        }

        private void UpdateInfos()
        {
            var newTileType = BoardInfoManager.Instance.CurrentTileType;
            var newPiece = BoardInfoManager.Instance.CurrentPiece;

            // The two parts are refreshed independently. For example, moving from a GOLD tile to a
            // CURSED tile with the same piece rebuilds only the tile capsule.
            if (m_TileType != newTileType)
            {
                m_TileType = newTileType;
                UpdateUITile(newTileType);
            }

            if (newPiece != m_CurrentPiece)
            {
                m_CurrentPiece = newPiece;
                UpdateUIState(newPiece);
            }
        }

        /// <summary>
        /// The first matching flag wins, in the order boss, crumbler, magician, invoker, clock. A
        /// piece with several flags shows only the first one.
        /// </summary>
        private void UpdateUIState(BasePieceBehaviour piece)
        {
            string localizationName = "";
            string localizationDescription = "";

            // With no piece, or a modifier state of NONE, the capsule is hidden without any
            // animation.
            if (piece == null || piece.EnemyAbilityModifier.CurrentState == PieceState.NONE)
            {
                m_CapsuleEnemyModifier.SetActive(false);
                return;
            }
            
            if (piece.EnemyAbilityModifier.IsBoss)
            {
                localizationName = "elite-name";
                localizationDescription = "elite";
                m_IconEnemyModifier.sprite = m_Sprite_Elite;
            }
            else if (piece.EnemyAbilityModifier.IsCrumbler)
            {
                localizationName = "crumbler-name";
                localizationDescription = "crumbler";
                m_IconEnemyModifier.sprite = m_Sprite_Crumbler;
            }
            else if (piece.EnemyAbilityModifier.IsMagician)
            {
                localizationName = "magician-name";
                localizationDescription = "magician";
                m_IconEnemyModifier.sprite = m_Sprite_Magician;
            }
            else if (piece.EnemyAbilityModifier.IsInvoker)
            {
                localizationName = "invoker-name";
                localizationDescription = "invoker";
                m_IconEnemyModifier.sprite = m_Sprite_Invoker;
            }
            else if (piece.EnemyAbilityModifier.IsClock)
            {
                localizationName = "stasis-name";
                localizationDescription = "clock-boss";
                m_IconEnemyModifier.sprite = m_Sprite_Stasis;
            }

            // If no flag matched, the keys are never assigned and the capsule is deactivated, even
            // though the state is not NONE.
            var state = !localizationName.Equals("");
            
            m_CapsuleEnemyModifier.SetActive(state);

            if (!state)
                return;
            
            // Existing tweens are killed before alpha and position are reset, so a rapid
            // reselection restarts the intro from the beginning: a 0.2 s delay, then a 0.45 s fade
            // and slide.
            m_GroupEnemyModifier.DOKill();
            m_GroupEnemyModifier.alpha = 0;
            m_GroupEnemyModifier.DOFade(1, 0.45f).SetDelay(0.2f);

            m_ContainerEnemyModifier.DOKill();
            m_ContainerEnemyModifier.localPosition = m_HiddenPositionEnemyModifier.localPosition;
            m_ContainerEnemyModifier.DOLocalMove(m_DefaultPositionEnemyModifier.localPosition, 0.45f).SetDelay(0.2f);
            
            // Both texts come from the "ingame" section of the localization JSON and pass through
            // RewriteDescription before being displayed.
            var JSON = LocalizationManager.Instance.GetTraduction();
            m_NameEnemyModifier.text = LocalizationManager.Instance.RewriteDescription(JSON["ingame"][localizationName].Value);

            var textDescription = LocalizationManager.Instance.RewriteDescription(JSON["ingame"][localizationDescription].Value);
            // Line-break tags are removed outright here, whereas tile descriptions replace them
            // with a space.
            textDescription = textDescription.Replace("<br>", "");
            m_DescriptionEnemyModifier.text = textDescription;

            // For the clock modifier, every X character in the description becomes the current
            // counter. The text is only set when the piece changes, so a counter change on the
            // same selected piece is not shown.
            if (piece.EnemyAbilityModifier.IsClock)
            {
                m_DescriptionEnemyModifier.text = m_DescriptionEnemyModifier.text.Replace("X", piece.EnemyAbilityModifier.CurrentClockCounter.ToString());
            }
        }

        /// <summary>
        /// Unlike the modifier capsule, an unlisted tile type throws instead of hiding.
        /// </summary>
        private void UpdateUITile(TileType tileType)
        {
            string localizationItem = "";
            string localizationDescription = "";

            switch (tileType)
            {
                // NULL hides the capsule without touching the name, description or intro tween.
                case TileType.NULL:
                    m_CapsuleTile.SetActive(false);
                    return;
                
                case TileType.GOLD:
                    localizationItem = "gold";
                    localizationDescription = "gold-description";
                    m_IconTile.sprite = m_Sprite_Golden;
                    m_CapsuleTile.SetActive(true);
                    break;
                
                case TileType.BENEDICTION:
                    localizationItem = "benediction"; 
                    localizationDescription = "benediction-description";
                    m_IconTile.sprite = m_Sprite_Benediction;
                    m_CapsuleTile.SetActive(true);
                    break;
                
                case TileType.SHIELD:
                    localizationItem = "shield";
                    localizationDescription = "shield-description";
                    m_IconTile.sprite = m_Sprite_Protective;
                    m_CapsuleTile.SetActive(true);
                    break;
                
                case TileType.HUNTER:
                    localizationItem = "hunter";
                    localizationDescription = "hunter-description";
                    m_IconTile.sprite = m_Sprite_Hunter;
                    m_CapsuleTile.SetActive(true);
                    break;
                
                case TileType.PHANTOM:
                    localizationItem = "phantom";
                    localizationDescription = "phantom-description";
                    m_IconTile.sprite = m_Sprite_Phantom;
                    m_CapsuleTile.SetActive(true);
                    break;
                
                case TileType.CURSED:
                    localizationItem = "cursed";
                    localizationDescription = "cursed-description";
                    m_IconTile.sprite = m_Sprite_Cursed;
                    m_CapsuleTile.SetActive(true);
                    break;
                
                default: throw new System.ArgumentOutOfRangeException(nameof(tileType), tileType, null);
            }
            
            // This uses the same kill, reset and delayed 0.45 s intro as the modifier capsule.
            m_GroupTile.DOKill();
            m_GroupTile.alpha = 0;
            m_GroupTile.DOFade(1, 0.45f).SetDelay(0.2f);

            m_ContainerTile.DOKill();
            m_ContainerTile.localPosition = m_HiddenPositionTile.localPosition;
            m_ContainerTile.DOLocalMove(m_DefaultPositionTile.localPosition, 0.45f).SetDelay(0.2f);
            
            // Tile texts are read from the "tile" section, and the translation is fetched
            // separately for the name and the description.
            m_NameTile.text = LocalizationManager.Instance.RewriteDescription(LocalizationManager.Instance.GetTraduction()["tile"][localizationItem].Value);
            
            var text = LocalizationManager.Instance.RewriteDescription(LocalizationManager.Instance.GetTraduction()["tile"][localizationDescription].Value);
            text = text.Replace("<br>", " ");
            m_DescriptionTile.text = text;
        }

        /// <summary>
        /// The panel is marked visible before tweening, so Update does not call this again next
        /// frame. The previous slide is killed so that show and hide never run together.
        /// </summary>
        private void ShowInfo()
        {
            m_IsVisible = true;
            m_Tween?.Kill();
            var target = m_VisiblePlace;
            
            // In SHOP and TILE_PLACEMENT the panel uses a separate anchor. The OutBack ease
            // overshoots slightly before settling over 0.2 s.
            if(GameManager.Instance.CurrentState == State.SHOP || GameManager.Instance.CurrentState == State.TILE_PLACEMENT)
                target = m_VisiblePlaceShop;

            m_Tween = m_Content.DOLocalMove(target.localPosition, 0.2f).SetEase(Ease.OutBack);
        }
        private void HideInfo()
        {
            m_IsVisible = false;
            m_Tween?.Kill();
            // The hide waits 0.1 s before its 0.2 s slide. Behave also reaches this path when the
            // state leaves the allowed set.
            m_Tween = m_Content.DOLocalMove(m_HiddenPlace.localPosition, 0.2f).SetDelay(0.1f);
        }
    }
}
