/*
 * Shows the credits panel: it slides in and fades its backdrop up when enabled, fills every label
 * from the "credits" section of the current translation table, and shows one slide at a time. On
 * enable, the panel starts on slide 0 and keeps navigation locked until the slide-in tween ends.
 * Picking a slide shows it and leaves the other slides hidden. Close reverses the slide-in and
 * fade, and returns to the main menu once the slide-out tween completes. Tweens on the backdrop
 * and container are killed before each new one, so opening or closing quickly never leaves two
 * tweens driving the same transform or color.
 */
using System;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE{
    public class CanvasCredits : MonoBehaviour{

        [SerializeField] private TMP_Text    m_Title;
        [SerializeField] private Image       m_Background;
        
        [SerializeField] private TMP_Text    m_GameBy;
        [SerializeField] private TMP_Text    m_MusicBy;
        [SerializeField] private TMP_Text    m_SteamCapsule;
        [SerializeField] private TMP_Text    m_BossSFX;
        [SerializeField] private TMP_Text    m_Tamara;
        [SerializeField] private TMP_Text    m_SpecialThanks;
        [SerializeField] private TMP_Text    m_Localization;
        [SerializeField] private TMP_Text    m_Portage;
        [SerializeField] private TMP_Text    m_AssetsUsed;

        [SerializeField] private TMP_Text    m_ButtonText_Production;
        [SerializeField] private TMP_Text    m_ButtonText_Publisher;
        [SerializeField] private TMP_Text    m_ButtonText_Portage;
        [SerializeField] private TMP_Text    m_ButtonText_Localization;
        [SerializeField] private TMP_Text    m_ButtonText_Playtesters;
        [SerializeField] private TMP_Text    m_Benjamin_Text;
        [SerializeField] private TMP_Text    m_ButtonText_SpecialThanks;
        
        [SerializeField] private TMP_Text    m_ThanksDevs;
        [SerializeField] private TMP_Text    m_ThanksPlaytesters;
        [SerializeField] private TMP_Text    m_ThanksYou;
        
        [SerializeField] private Transform m_Container;
        [SerializeField] private Transform m_ContainerPlaceToReach;
        [SerializeField] private Transform m_ContainerDefaultPlace;
        
        /// <summary>
        /// Slides and their tab buttons are parallel arrays: slide i goes with button i, so
        /// m_ButtonSettings needs at least as many entries as m_Slides.
        /// </summary>
        [SerializeField] private GameObject[] m_Slides;
        [SerializeField] private ButtonSettings[] m_ButtonSettings;
        /// <summary>
        /// Index of the slide currently shown; it is overwritten by ChangeSlide, including the
        /// reset to 0 on every enable.
        /// </summary>
        [SerializeField] private int m_Index;

        [SerializeField] private GameObject[] m_GameObjectToHideOnDemo;
        
        [SerializeField] private NavigationLayer m_NavigationLayer;
        
        /// <summary>
        /// False until the first UpdateUI after an enable; it keeps the automatic ChangeSlide(0) in
        /// OnEnable from playing the tab click sound.
        /// </summary>
        private bool m_Initialize;
        
        private void OnEnable(){
            // Input stays blocked while the panel is still moving in; the slide-in tween's
            // completion callback turns it back on.
            m_NavigationLayer.Interactable = false;
            
            // In demo builds these objects are hidden, and in full builds they are shown, on every
            // enable.
            foreach(var gameObject in m_GameObjectToHideOnDemo){
                gameObject.SetActive(!GameManager.Instance.Demo);
            }
            
            // Reset here so that the ChangeSlide(0) below is treated as the silent first
            // selection.
            m_Initialize = false;
            m_Background.DOKill();
            m_Background.DOFade(0.7f, 0.3f);
            m_Container.DOKill();
            // Slides the container from wherever it is to the visible anchor over 0.65 s with an
            // overshoot ease; navigation is re-enabled only when this tween finishes.
            m_Container.DOLocalMove(m_ContainerPlaceToReach.localPosition, 0.65f).SetEase(Ease.OutBack).onComplete += () => { m_NavigationLayer.Interactable = true; };
            AudioManager.Play(AudioEvents.Swoosh, false, UnityEngine.Random.Range(0.8f, 1.1f));
            
            // Labels are set before the first slide is shown, so a language change is applied
            // every time the panel reopens.
            Traduction();
            ChangeSlide(0);
        }
        
        private void UpdateUI(){
            // Activates only the slide whose index equals m_Index and enables its button,
            // disabling the rest; an index outside the array leaves every slide hidden.
            for(int i = 0; i< m_Slides.Length;i++){
                if(i == m_Index){
                    m_Slides[i].SetActive(true);
                    m_ButtonSettings[i].Enable();
                }
                else{
                    m_Slides[i].SetActive(false);
                    m_ButtonSettings[i].Disable();
                }
            }

            // The click sound is played for user-driven slide changes only, not for the first
            // update after an enable.
            if(m_Initialize){
                AudioManager.Play(AudioEvents.UI_ButtonCollection);
            }

            m_Initialize = true;
        }

        /// <summary>
        /// Any int is accepted without a range check; see UpdateUI for what an out-of-range value
        /// does.
        /// </summary>
        public void ChangeSlide(int i){
            m_Index = i;
            UpdateUI();
        }

        private void Traduction() {
            // The translation is a nested lookup of section, then key; a missing key surfaces here
            // when the dictionary is indexed.
            var traduction = LocalizationManager.Instance.GetTraduction();
            var credits = traduction["credits"];
        
            m_Title.text                    = credits["header"];
            m_GameBy.text                   = credits["game-by"];
            m_MusicBy.text                  = credits["music-by"];
            m_Localization.text             = credits["localization"];
            m_SpecialThanks.text            = credits["special-thanks"];
            
            m_AssetsUsed.text               = credits["asset-used"];
            
            m_ButtonText_SpecialThanks.text = credits["special-thanks"];
            m_ButtonText_Production.text    = credits["production"];
            m_ButtonText_Publisher.text     = credits["publishing"];

            m_ThanksDevs.text               = credits["balatro"];
            m_ThanksPlaytesters.text        = credits["playtesters"];
            m_ThanksYou.text                = credits["you"];
            
            m_Portage.text                  = credits["portage-header"];
            m_ButtonText_Portage.text       = credits["portage"];
            
            m_ButtonText_Localization.text  = credits["localization-header"];
            
            m_Benjamin_Text.text            = credits["robin"];

            // This one label comes from the "playtester" section rather than "credits".
            m_ButtonText_Playtesters.text   = traduction["playtester"]["playtester"];
            
            m_SteamCapsule.text             = credits["steam-capsule"];
            
            m_BossSFX.text                  = credits["SFX"];
            m_Tamara.text                   = credits["morgan"];
        }
        
        public void Close() {
            // Input is locked at once so that nothing on the panel can be used while it slides
            // out.
            m_NavigationLayer.Interactable = false;
            
            m_Background.DOKill();
            m_Background.DOFade(0, 0.2f);
            AudioManager.Play(AudioEvents.Close);
            m_Container.DOKill();
            // The ease mirrors the entry; MainMenu runs only after this 0.65 s move completes, not
            // when Close is called.
            m_Container.DOLocalMove(m_ContainerDefaultPlace.localPosition, 0.65f).SetEase(Ease.InBack).OnComplete(MainMenu);
            AudioManager.Play(AudioEvents.Swoosh, false, UnityEngine.Random.Range(0.8f, 1.1f));
        }
    
        private void MainMenu() {
            GameManager.Instance.Menu();
        }
    }
}
