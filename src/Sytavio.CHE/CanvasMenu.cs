/*
 * Runs the main menu's intro and its buttons. On Start it hides the title, the pieces and the
 * first button, picks a normal or a rare intro, and schedules a chain of tweens. When the title
 * highlight finishes fading, that chain calls DisplayElement, which slides in the buttons and side
 * containers and fills their texts from the localization data. A flag set at that moment lets a
 * later re-enable replay the slide-in at once, while disabling snaps every container back to its
 * hidden place. Button handlers play a pitched click and hand off to the game manager, and hover
 * on the quit button is passed on as events.
 */
using System;
using System.Collections;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using UnityEngine;
using URandom = UnityEngine.Random;

namespace Sytavio.CHE
{
    /// <summary>
    /// Script used for the main menu canvas.
    /// </summary>
    public class CanvasMenu : MonoBehaviour
    {
        #region SerializeFields
        
        /// <summary>
        /// Only the first element is ever animated, and Start, OnEnable, OnDisable and Apparition
        /// all index it, so the array needs at least one entry.
        /// </summary>
        [SerializeField]
        private Transform[] m_ButtonTransforms;
        
        [SerializeField]
        private TMP_Text m_Text_Play;
        [SerializeField]
        private TMP_Text m_Text_Settings;
        [SerializeField]
        private TMP_Text m_Text_Gambits;
        [SerializeField]
        private TMP_Text m_Text_Credits;
        [SerializeField]
        private TMP_Text m_Text_Quit;
        
        [SerializeField]
        private TMP_Text m_TXT_Report;
        
        [SerializeField]
        private TMP_Text m_TXT_MobilePromoHeader;
        
        [SerializeField]
        private TMP_Text m_TXT_MobilePromoDescription;

        [SerializeField]
        private Transform m_SecondaryButtonContainer;
        [SerializeField]
        private Transform m_SecondaryButtonDefaultPlace;
        [SerializeField]
        private Transform m_SecondaryButtonPlaceToReach;

        [SerializeField]
        private Transform m_WhiteChessPiece;
        [SerializeField]
        private Transform m_BlackChessPiece;
        [SerializeField]
        private Transform m_Demo;

        [SerializeField]
        private Transform m_GlowEffect;

        /// <summary>
        /// Its alpha is forced to zero when the intro starts and then tweened to m_StormColor, so
        /// the storm fades in together with the pieces.
        /// </summary>
        [SerializeField]
        private Material m_MaterialStorm;

        [SerializeField]
        private Color m_StormColor = Color.white;

        [SerializeField]
        private Sprite m_DefaultIcon;

        [SerializeField]
        private Sprite m_TrollIcon;

        [SerializeField]
        private Image m_HiddenIcon;
        
        [Header("DISCORD")]
        [SerializeField]
        private Transform m_DiscordContainer;
        [SerializeField]
        private Transform m_DiscordVisiblePlace;
         [SerializeField]
        private Transform m_DiscordHiddenPlace;

        [Header("REPORT A BUG")] 
        [SerializeField]
        private Transform m_ReportContainer;

        [SerializeField]
        private Transform m_ReportVisiblePlace;

        [SerializeField]
        private Transform m_ReportHiddenPlace;
        
        [Header("Mobile Promo")] 
        [SerializeField]
        private Transform m_MobilePromoContainer;

        [SerializeField]
        private Transform m_MobilePromo_VisiblePlace;
        
        [SerializeField]
        private Transform m_MobilePromo_HiddenPlace;

        [Header("APPARITION")]
        [SerializeField]
        private Transform m_PieceTitle;
        [SerializeField]
        private Transform m_PieceDefaultPlace;
        [SerializeField]
        private Transform m_PiecePlaceToReach;
        [SerializeField]
        private Transform m_TitleName;
        [SerializeField]
        private Image m_TitleHighlight;
        [SerializeField]
        private Transform m_PieceUpPosition;

        /// <summary>
        /// Each of these is rebuilt after every translation so layouts resize to fit the new text
        /// lengths.
        /// </summary>
        [SerializeField]
        protected AutoLayoutRebuilder[] m_Rebuilder;
        #endregion

        #region PrivateFields

        /// <summary>
        /// Set once the intro reveal has run. Before that, OnEnable only hides the first button and
        /// leaves the reveal to the intro chain.
        /// </summary>
        private bool m_CanDisplayElement = false;
        #endregion
        
        #region ButtonCall

        /// <summary>
        /// Start runs after the first OnEnable, so on that first enable m_CanDisplayElement is
        /// still false and OnEnable has only hidden the first button.
        /// </summary>
        private void Start()
        {
            CallData();
        }
        
        /// <summary>
        /// Called everytime the MonoBehaviour is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            // The handler is removed only if a localization instance still exists at teardown.
            if (SingletonMonoBehaviour<LocalizationManager>.Instance)
            {
                SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage -= TryToTranslate;
            }
        }

        /// <summary>
        /// Try to translate the text.
        /// </summary>
        private void TryToTranslate()
        {
            // A hidden menu skips the update. Once the intro has completed, OnEnable runs the
            // translation again when the menu is shown.
            if (!gameObject.activeSelf)
                return;
            
            Translation();
        }

        /// <summary>
        /// Play the intro animation of the menu.
        /// </summary>
        private void CallData()
        {
            // Storm alpha starts at zero so the later DOColor fades it in.
            Color l_StormColor = Color.white;
            l_StormColor.a = 0;
            
            m_MaterialStorm.SetColor("_Color", l_StormColor);
            
            Transform l_Transform = m_ButtonTransforms[0];

            l_Transform.DOKill();
            l_Transform.localScale = Vector3.zero;
            
            m_TitleName.localScale = Vector3.zero;

            m_WhiteChessPiece.localScale = Vector3.zero;
            m_BlackChessPiece.localScale = Vector3.zero;
            
            // All delays below are offsets from this one-second base. The title piece slides in
            // from 1s to 2s. The chess pieces, glow, storm and title pop in at 2s over 0.35s. The
            // highlight fades from 2.1s to 2.45s, and Ready fires at 2.45s, the same moment the
            // reveal starts.
            float l_DefaultTimeToWait = 1;
            
            // A float Range includes both ends, so a draw of 0.99 or more, about a 1% chance,
            // swaps in the rare intro sound and the alternate hidden icon.
            if (URandom.Range(0, 1f) >= 0.99f)
            {
                m_HiddenIcon.sprite = m_TrollIcon;
                AudioManager.Play(AudioEvents.Intro_Rare, false, null, null, 0f, 0.1f);
            }
            else
            {
                m_HiddenIcon.sprite = m_DefaultIcon;
                AudioManager.Play(AudioEvents.Intro, false, null, null, 0f, 0.1f);
            }
            

            // The piece is snapped to its default place before the tween, so the slide always
            // starts from the same point.
            m_PieceTitle.localPosition = m_PieceDefaultPlace.localPosition;
            m_PieceTitle.DOLocalMove(m_PiecePlaceToReach.localPosition, 1)
                .SetEase(Ease.OutBack)
                .SetDelay(l_DefaultTimeToWait);

            m_WhiteChessPiece.DOScale(Vector3.one, .35f).SetDelay(1 + l_DefaultTimeToWait);
            m_BlackChessPiece.DOScale(Vector3.one, .35f).SetDelay(1 + l_DefaultTimeToWait);
            m_GlowEffect.DOScale(Vector3.one * 1.5f, .35f).SetDelay(1 + l_DefaultTimeToWait);
            m_MaterialStorm.DOColor(m_StormColor, .35f).SetDelay(1 + l_DefaultTimeToWait);
            
            m_TitleName.DOScale(Vector3.one * 0.8f, 0).SetDelay(1 + l_DefaultTimeToWait);
            m_TitleName.DOScale(Vector3.one, .35f)
                .SetDelay(1 + l_DefaultTimeToWait)
                .SetEase(Ease.OutBack);

            // The demo badge only appears when the game manager reports a demo, half a second
            // after the pieces.
            if (SingletonMonoBehaviour<GameManager>.Instance.Demo)
            {
                m_Demo.DOScale(Vector3.one, .35f)
                    .SetDelay(1.5f + l_DefaultTimeToWait)
                    .SetEase(Ease.OutBack);
            }

            // The reveal is tied to this fade's completion rather than to a timer, so killing this
            // tween early would stop the menu buttons from ever appearing.
            m_TitleHighlight.DOFade(0, .35f).SetDelay(1.1f + l_DefaultTimeToWait).OnComplete(() =>
            {
                DisplayElement();
            });

            // 1.45 + 1 = 2.45s, which matches the end of the highlight fade (2.1s + 0.35s).
            StartCoroutine(CO_Ready(1.45f + l_DefaultTimeToWait));

            // OnDestroy removes this subscription.
            SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage += TryToTranslate;
        }

        /// <summary>
        /// Start the idle movement and the music after a delay.
        /// </summary>
        private IEnumerator CO_Ready(float delay)
        {
            yield return new WaitForSeconds(delay);
            Ready();
        }

        /// <summary>
        /// Start the idle movement of the title piece and the music.
        /// </summary>
        private void Ready()
        {
            // The slide-in tween has finished by 2s. It is killed anyway so it cannot fight the
            // endless yoyo, which bobs the piece to m_PieceUpPosition's height and back, taking 8s
            // each way.
            m_PieceTitle.DOKill();
            m_PieceTitle.DOLocalMoveY(m_PieceUpPosition.localPosition.y, 8).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
            
            // Background music starts only here, after the intro sound.
            SingletonMonoBehaviour<BGM_Manager>.Instance.StartAudio();
        }

        private void Update()
        {
            // PingPong keeps each angle bounded, all about z. The white piece swings between 0 and
            // 10 degrees, the black piece between -10 and 10 at twice the speed, and the glow
            // between -5 and 5 at half speed.
            m_WhiteChessPiece.transform.rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.PingPong(Time.time, 10)));
            
            m_BlackChessPiece.transform.rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.PingPong(Time.time * 2.0f, 20) - 10));

            m_GlowEffect.transform.rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.PingPong(Time.time * 0.5f, 10) - 5));
        }

        /// <summary>
        /// Can display the element.
        /// </summary>
        private void DisplayElement()
        {
            // The flag is set before the coroutines start, so any later OnEnable replays the
            // reveal.
            m_CanDisplayElement = true;
            
            // The texts are filled slightly after the slide-in begins (0.12s against 0.01s).
            StartCoroutine(CO_Apparition(0.01f));
            StartCoroutine(CO_Translation(0.12f));
        }
        #endregion

        #region Apparition
        
        /// <summary>
        /// Do when the behaviour is enabled.
        /// </summary>
        private void OnEnable()
        {
            // Every enable hides the first button and stops its tween, so it never shows at full
            // size before the reveal plays.
            Transform l_Transform = m_ButtonTransforms[0];
            
            l_Transform.DOKill();
            l_Transform.localScale = Vector3.zero;
            
            if (!m_CanDisplayElement)
                return;
            
            // Once the intro has finished, re-enabling replays the reveal and reloads the texts
            // directly, without going through the intro chain.
            DisplayElement();
        }
        
        /// <summary>
        /// Do when the behaviour is disabled.
        /// </summary>
        private void OnDisable()
        {
            Transform l_Transform = m_ButtonTransforms[0];
            
            l_Transform.DOKill();
            l_Transform.localScale = Vector3.zero;
            
            //Reset the containers to their starting place.
            m_SecondaryButtonContainer.transform.localPosition = m_SecondaryButtonDefaultPlace.localPosition;
            // Tweens are killed after the snap, so a half-finished slide cannot move a container
            // away from its hidden place again.
            m_SecondaryButtonContainer.DOKill();
            
            m_DiscordContainer.transform.localPosition = m_DiscordHiddenPlace.localPosition;
            m_DiscordContainer.DOKill();
            
            m_ReportContainer.transform.localPosition = m_ReportHiddenPlace.localPosition;
            m_ReportContainer.DOKill();
            
            m_MobilePromoContainer.transform.localPosition = m_MobilePromo_HiddenPlace.localPosition;
            m_MobilePromoContainer.DOKill();
        }
        
        /// <summary>
        /// Set the text with its own data.
        /// </summary>
        private IEnumerator CO_Translation(float delay)
        {
            yield return new WaitForSeconds(delay);
            Translation();
        }
        
        /// <summary>
        /// Set the text with its own data.
        /// </summary>
        private void Translation()
        {
            // Each text field takes the value of its node directly.
            JSONNode l_Node = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();
            
            JSONNode l_MenuNode = l_Node["main-menu"];
            
            m_Text_Play.text = l_MenuNode["play"];
            m_Text_Gambits.text = l_MenuNode["collection"];
            m_Text_Credits.text = l_MenuNode["credits"];
            m_Text_Settings.text = l_MenuNode["settings"];
            m_Text_Quit.text = l_MenuNode["quit"];
            
            m_TXT_Report.text = l_Node["q-a"]["report"];

            // The same translation data is read again for the mobile promo section.
            JSONNode l_MobilePromoNode = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["mobile-promo"];
            
            m_TXT_MobilePromoHeader.text = l_MobilePromoNode["header"];
            m_TXT_MobilePromoDescription.text = l_MobilePromoNode["description"];

            // Rebuilding after all texts are set lets the containers fit the new strings.
            foreach (AutoLayoutRebuilder l_Rebuilder in m_Rebuilder)
            {
                l_Rebuilder.RebuildLayout();
            }
        }

        /// <summary>
        /// Display the buttons and side panels after a delay.
        /// </summary>
        private IEnumerator CO_Apparition(float delay)
        {
            yield return new WaitForSeconds(delay);
            Apparition();
        }

        /// <summary>
        /// Display the buttons and side panels.
        /// </summary>
        private void Apparition()
        {
            // Reveal timeline: the main button grows over 0.65s, the secondary buttons slide in at
            // 0.6s, the community container at 1.3s, the report container at 1.4s and the promo at
            // 1.8s, each ending with an OutBack overshoot.
            Transform l_Transform = m_ButtonTransforms[0];
            
            l_Transform.DOKill();
            l_Transform.localScale = Vector3.zero;
            l_Transform.DOScale(Vector3.one, .65f).SetEase(Ease.OutBack);
            
            // Each container is snapped to its hidden place and its tweens are killed before the
            // new slide, so repeated reveals always start from the same spot.
            m_SecondaryButtonContainer.transform.localPosition = m_SecondaryButtonDefaultPlace.localPosition;
            m_SecondaryButtonContainer.DOKill();
            m_SecondaryButtonContainer.DOLocalMove(m_SecondaryButtonPlaceToReach.localPosition, .65f).SetDelay(.6f).SetEase(Ease.OutBack);
            
            m_DiscordContainer.transform.localPosition = m_DiscordHiddenPlace.localPosition;
            m_DiscordContainer.DOKill();
            m_DiscordContainer.DOLocalMove(m_DiscordVisiblePlace.localPosition, .35f).SetDelay(1.3f).SetEase(Ease.OutBack);
            
            m_ReportContainer.transform.localPosition = m_ReportHiddenPlace.localPosition;
            m_ReportContainer.DOKill();
            m_ReportContainer.DOLocalMove(m_ReportVisiblePlace.localPosition, .35f).SetDelay(1.4f).SetEase(Ease.OutBack);
            
            // A saved ClosePromoMobile flag hides the promo container and ends the reveal. This
            // check comes last so the other containers still animate.
            if (DataManager.Instance.Data.ClosePromoMobile)
            {
                m_MobilePromoContainer.gameObject.SetActive(false);
                return;
            }
            
            m_MobilePromoContainer.transform.localPosition = m_MobilePromo_HiddenPlace.localPosition;
            m_MobilePromoContainer.DOKill();
            m_MobilePromoContainer.DOLocalMove(m_MobilePromo_VisiblePlace.localPosition, .35f).SetDelay(1.8f).SetEase(Ease.OutBack);
        }
        #endregion

        #region Buttons
        
        #region Main menu buttons

        /// <summary>
        /// Each main-menu handler plays the click sound first, then delegates to the game manager.
        /// </summary>
        public void StartRun()
        {
            SelectionSound();
            
            SingletonMonoBehaviour<GameManager>.Instance.StartRun();
        }

        public void Settings()
        {
            SelectionSound();
            
            SingletonMonoBehaviour<GameManager>.Instance.Settings();
        }

        public void Collection()
        {
            SelectionSound();
            
            SingletonMonoBehaviour<GameManager>.Instance.Collection();
        }
        
        public void Credits()
        {
            SelectionSound();
            
            SingletonMonoBehaviour<GameManager>.Instance.Credits();
        }

        public void Quit()
        {
            SelectionSound();
            
            // Application.Quit has no effect inside the Unity editor.
            Application.Quit();
        }
        
        private void SelectionSound()
        {
            // Pitch is drawn between 0.9 and 1.1 on every click so repeated presses don't sound
            // identical.
            AudioManager.Play(AudioEvents.BigButton, pitch: URandom.Range(0.9f, 1.1f));
        }
        #endregion

        #region Events
        /// <summary>
        /// MainTitlePieceBehaviour subscribes to this to flip the title piece while the quit button
        /// is hovered.
        /// </summary>
        public Action OnMouseEnterQuit;

        public Action OnMouseExitQuit;

        /// <summary>
        /// Bound to the quit button's hover. Nothing happens when no listener is attached.
        /// </summary>
        public void OnMouseEnterQuitButton()
        {
            OnMouseEnterQuit?.Invoke();
        }

        public void OnMouseExitQuitButton()
        {
            OnMouseExitQuit?.Invoke();
        }
        #endregion

        #endregion
    }
}
