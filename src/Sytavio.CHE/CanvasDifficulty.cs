/*
 * Shows the difficulty picker and turns a chosen preset into a run. When enabled, it fades in a
 * backdrop, slides the container from a hidden anchor to a visible one, pops in the custom-mode
 * button, and translates its two labels. Go writes the chosen difficulty, sets the on/off flags
 * for every strain and bonus in StrainManager, and records a fixed strain level. It then starts
 * either a fresh run or a seeded one, depending on what Initialize stored beforehand. Custom
 * passes the same seed state to the strain screen instead.
 */
using System;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Sytavio.CHE{
    public class CanvasDifficulty : MonoBehaviour{
        [SerializeField] private TMP_Text m_Title;
        [SerializeField] private TMP_Text m_CustomMode;
        [SerializeField] private Image    m_Background;
        
        [SerializeField] private Transform m_Container;
        [SerializeField] private Transform m_HiddenPlace;
        [SerializeField] private Transform m_VisiblePlace;
        
        [SerializeField] private Transform m_CustomButton;
        
        /// <summary>
        /// Seed state set through Initialize; when it is never called, runs start unseeded and the
        /// seed stays 0.
        /// </summary>
        private uint m_Seed = 0;
        private bool m_Initialized = false;
        
        private void OnEnable(){
            Apparition();
            TranslateCanvas();
        }

        private void Apparition(){
            AudioManager.Play(AudioEvents.Swoosh, false, Random.Range(0.9f, 1.2f), null, 0, 0.2f);
        
            m_Background.DOKill();
            // The backdrop is forced to transparent black before fading to 0.5 alpha, so every
            // opening starts from the same state, even if a previous fade was interrupted.
            m_Background.color = new Color(0, 0, 0, 0);
            m_Background.DOFade(0.5f, 0.2f);
        
            m_Container.DOKill();
            m_CustomButton.DOKill();

            m_CustomButton.localScale = Vector3.zero;
            
            // The container snaps to the hidden anchor and the button to zero scale first, so the
            // entry animation always plays in full.
            m_Container.localPosition = m_HiddenPlace.localPosition;
            
            // The container moves after 0.2 s, and the custom button scales in after 0.7 s, once
            // the container has settled.
            m_Container.DOLocalMove(m_VisiblePlace.localPosition, 0.25f).SetDelay(0.2f).SetEase(Ease.OutBack);
            m_CustomButton.DOScale(Vector3.one,                   0.25f).SetDelay(0.7f).SetEase(Ease.OutBack);
            // The pop sound is passed 0.7, the same value as the custom button's scale delay.
            AudioManager.Play(AudioEvents.Pop, false, Random.Range(0.9f, 1.2f), null, 0, 0.7f);
        }
        
        private void TranslateCanvas() {
            var difficulty = LocalizationManager.Instance.GetTraduction()["difficulty"];
            
            m_Title.text = difficulty["title"];
            m_CustomMode.text = difficulty["custom"];
        }

        public void Close() {
            // It does not hide the canvas; it hands control to GameManager.StartRun.
            GameManager.Instance.StartRun();
        }

        public void Custom() {
            // The seed flag and value are forwarded so that a seeded run started from the custom
            // screen keeps the seed given to Initialize.
            InterfaceManager.Instance.InitializeStrainSeed(m_Initialized, m_Seed);
            GameManager.Instance.Strain();
        }

        /// <summary>
        /// It must be called before Go or Custom for either of them to use a seed.
        /// </summary>
        public void Initialize(bool initialize, uint seed) {
            m_Initialized = initialize;
            m_Seed = seed;
        }
        
        public void Go(DIFFICULTY difficulty) {
            // The difficulty is stored before the switch, so it is recorded even on the CUSTOM
            // path that only logs an error.
            DataManager.Instance.Data.CurrentDifficulty = difficulty;
            
            switch(difficulty) {
                // CUSTOM is not expected to reach Go; it logs an error, leaves the flags
                // untouched, and still starts a run below.
                case DIFFICULTY.CUSTOM: {
                    Debug.LogError("Can not happen");
                    break;
                }
                
                case DIFFICULTY.PAWN: {
                    // Each preset sets every flag up to ActivatedStrain.Count and
                    // ActivatedBonus.Count, so the Temporary lists must be at least that long.
                    // Indices named in a preset but beyond the count are simply never reached.
                    for(int i = 0; i < StrainManager.Instance.ActivatedStrain.Count;i++){
                        StrainManager.Instance.TemporaryStrain[i] = false;
                    }

                    for(int i = 0; i < StrainManager.Instance.ActivatedBonus.Count; i++){
                        StrainManager.Instance.TemporaryBonus[i] = false;
                    }
                    
                    DataManager.Instance.Data.CurrentStrain = 0;
                    break;
                }
                
                // This preset enables strains 4 to 7 and only bonus 0, and records strain level 4.
                case DIFFICULTY.ROOK: {
                    for (int i = 0; i < StrainManager.Instance.ActivatedStrain.Count; i++) {
                        if (i == 4 || i == 5 || i == 6 || i == 7) {
                            StrainManager.Instance.TemporaryStrain[i] = true;
                        }
                        else {
                            StrainManager.Instance.TemporaryStrain[i] = false;
                        }
                    }
                    
                    for (int i = 0; i < StrainManager.Instance.ActivatedBonus.Count; i++) {
                        if (i == 0) {
                            StrainManager.Instance.TemporaryBonus[i] = true;
                        }
                        else {
                            StrainManager.Instance.TemporaryBonus[i] = false;
                        }
                    }
                    
                    DataManager.Instance.Data.CurrentStrain = 4;

                    break;
                }
                
                case DIFFICULTY.KNIGHT: {
                    for(int i = 0; i < StrainManager.Instance.ActivatedStrain.Count;i++){
                        // With 14 strains, for example, this sets indices 0, 3–7, 11 and 12 to
                        // true and 1, 2, 8–10 and 13 to false.
                        if (i == 0 || (i >= 3 && i <= 7) || (i >= 11 && i <= 12)) {
                            StrainManager.Instance.TemporaryStrain[i] = true;
                        }
                        else{
                            StrainManager.Instance.TemporaryStrain[i] = false;
                        }
                    }

                    for (int i = 0; i < StrainManager.Instance.ActivatedBonus.Count; i++) {
                        if (i <= 1) {
                            StrainManager.Instance.TemporaryBonus[i] = true;
                        }
                        else {
                            StrainManager.Instance.TemporaryBonus[i] = false;
                        }
                    }
                    
                    // The recorded strain level is a fixed number per preset and is not computed
                    // from the flags set above.
                    DataManager.Instance.Data.CurrentStrain = 9;

                    break;
                }
                
                case DIFFICULTY.BISHOP: {
                    for (int i = 0; i < StrainManager.Instance.ActivatedStrain.Count; i++) {
                        // Strain 2 is the only one below 13 that stays off here.
                        if (i == 0 || i == 1 || (i >= 3 && i <= 12)) {
                            StrainManager.Instance.TemporaryStrain[i] = true;
                        }
                        else {
                            StrainManager.Instance.TemporaryStrain[i] = false;
                        }
                    }

                    for (int i = 0; i < StrainManager.Instance.ActivatedBonus.Count; i++) {
                        if (i == 0 || i == 1 || i == 2) {
                            StrainManager.Instance.TemporaryBonus[i] = true;
                        }
                        else {
                            StrainManager.Instance.TemporaryBonus[i] = false;
                        }
                    }
                    
                    DataManager.Instance.Data.CurrentStrain = 15;

                    break;
                }
                
                case DIFFICULTY.QUEEN: {
                    for (int i = 0; i < StrainManager.Instance.ActivatedStrain.Count; i++) {
                        // Strains 13 and 14 and anything from 18 upward stay off; all bonuses are
                        // enabled.
                        if ((i >= 0 && i <= 12) || (i >= 15 && i <= 17)) {
                            StrainManager.Instance.TemporaryStrain[i] = true;
                        }
                        else {
                            StrainManager.Instance.TemporaryStrain[i] = false;
                        }
                    }

                    for (int i = 0; i < StrainManager.Instance.ActivatedBonus.Count; i++) {
                        StrainManager.Instance.TemporaryBonus[i] = true;
                    }

                    DataManager.Instance.Data.CurrentStrain = 24;

                    break;
                }
                
                case DIFFICULTY.KING: {
                    // Every strain and every bonus is on, with the highest recorded level, 30.
                    for (int i = 0; i < StrainManager.Instance.ActivatedStrain.Count; i++) {
                        StrainManager.Instance.TemporaryStrain[i] = true;
                    }

                    for (int i = 0; i < StrainManager.Instance.ActivatedBonus.Count; i++) {
                        StrainManager.Instance.TemporaryBonus[i] = true;
                    }

                    DataManager.Instance.Data.CurrentStrain = 30;

                    break;
                }
                
                default: {
                    // Any value with no case above throws and does not start a run.
                    throw new ArgumentOutOfRangeException(nameof(difficulty), difficulty, null);
                }
            }

            // The choice depends only on the flag stored by Initialize, not on whether the seed is
            // 0.
            if (!m_Initialized) {
                GameManager.Instance.StartNewRun();
            }
            else {
                GameManager.Instance.StartNewSeededRun(m_Seed);
            }
        }
    }
}
