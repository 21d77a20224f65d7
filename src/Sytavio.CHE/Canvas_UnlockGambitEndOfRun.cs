/*
 * Shows the gambits unlocked during the run one at a time each time the canvas is enabled.
 * OnEnable rebuilds one hint dot per gambit, starts staggered pop-in tweens and matching sounds,
 * then shows the gambit at index 0. The arrows, IncreaseIndex/DecreaseIndex and the gamepad
 * horizontal axis cycle that index with wrap-around. Each change finds the gambit by ID and
 * recolours the particles, god rays and fade image by its rarity. Close clears the unlocked list
 * and saves before hiding, so the next opening only sees gambits unlocked after that.
 */
using System;
using Sytavio.Audio;
using Sytavio.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE {
    public class Canvas_UnlockGambitEndOfRun : MonoBehaviour {
        [SerializeField] private Image m_Background;
        [SerializeField] private Transform m_Container;

        [SerializeField] private TMP_Text m_Header;
        [SerializeField] private TMP_Text m_GambitName;
        [SerializeField] private TMP_Text m_GambitDescription;
        [SerializeField] private TMP_Text m_GambitUnlockMethod;
        [SerializeField] private Image m_GambitIcon;
        /// <summary>
        /// Copy of the unlocked-list count taken in OnEnable; it bounds the cycling, so changes to
        /// the list while the canvas is open are not seen.
        /// </summary>
        [SerializeField] private int m_GambitUnlockedCount;

        /// <summary>
        /// Current position in CurrentGambitUnlocked and in m_Hints; reset to 0 on enable and kept
        /// within 0 to count-1 by the wrap logic.
        /// </summary>
        [SerializeField] private int m_GambitUnlockedIndex;

        [SerializeField] private Transform m_RightArrow;
        [SerializeField] private Transform m_LeftArrow;

        [SerializeField] private ParticleSystem m_PS;

        [SerializeField] private Image m_GodRays;
        /// <summary>
        /// Degrees per second around Z applied in Update; scaled by deltaTime so the spin speed
        /// does not depend on frame rate.
        /// </summary>
        [SerializeField] private int m_RotationSpeed = -15;

        [SerializeField] private Image m_FadeImage;

        [SerializeField] private Transform m_HintContainer;
        [SerializeField] private HintCircleBehaviour m_HintBehaviour;
        /// <summary>
        /// Holds one dot per gambit, rebuilt only when there are two or more; with fewer it is
        /// never indexed, because both index methods return early.
        /// </summary>
        [SerializeField] private HintCircleBehaviour[] m_Hints;

        [SerializeField] private Transform m_Close;

        /// <summary>
        /// Last axis value read, used to react only when the stick value changes.
        /// </summary>
        float _previousHorizontalInput;
        /// <summary>
        /// Set on the first non-zero push and cleared only when the stick returns to exactly 0, so
        /// holding the stick moves one step.
        /// </summary>
        bool _triggered = false;


        private void OnEnable() {
            // Removes the dots left from a previous opening before new ones are created.
            for (int i = m_HintContainer.childCount - 1; i >= 0; i--) {
                Destroy(m_HintContainer.GetChild(i).gameObject);
            }

            var _gambitNumber = DataManager.Instance.Data.CurrentGambitUnlocked.Count;

            // Zero or one gambit means there is nothing to browse, so the dot row is hidden.
            if (_gambitNumber <= 1) {
                m_HintContainer.gameObject.SetActive(false);
            }
            else {
                m_HintContainer.gameObject.SetActive(true);
                
                m_Hints = new HintCircleBehaviour[_gambitNumber];

                for (int i = 0; i < _gambitNumber; i++) {
                    m_Hints[i] = Instantiate(m_HintBehaviour, m_HintContainer);
                    m_Hints[i].Unselect(false);
                }
            }
            
            m_PS.Play();

            // Killing earlier tweens first stops a previous opening's animations from fighting the
            // ones started here.
            m_Close.DOKill();
            m_Close.localScale = Vector3.zero;

            m_Background.DOKill();


            m_Container.DOKill();
            m_Container.localScale = Vector3.zero;

            // Timeline: the background fades to 0.6 alpha over 0.25 s at once, the panel pops at
            // 0.5 s, the arrows at 1 s and the close button at 1.5 s.
            m_Background.DOFade(0.6f, 0.25f);
            m_Container.DOScale(Vector3.one, 0.25f).SetDelay(0.5f).SetEase(Ease.OutBack);
            m_Close.DOScale(Vector3.one, 0.25f).SetDelay(1.5f).SetEase(Ease.OutBack);

            // Sound delays match the panel pop at 0.5 s and the close-button pop at 1.5 s.
            Module.Audio.AudioManager.Play(AudioEvents.UnlockSparkles, delay: 0.5f);
            Module.Audio.AudioManager.Play(AudioEvents.Pop, delay: 0.5f);
            Module.Audio.AudioManager.Play(AudioEvents.Choir, delay: 0.5f);
            Module.Audio.AudioManager.Play(AudioEvents.Pop, delay: 1.5f, pitch: UnityEngine.Random.Range(1.1f, 1.4f));

            m_GambitUnlockedCount = _gambitNumber;
            m_GambitUnlockedIndex = 0;

            m_RightArrow.DOKill();
            m_LeftArrow.DOKill();

            // Both branches hide the arrows; only the multi-gambit branch pops them back in and
            // highlights the first dot.
            if (m_GambitUnlockedCount <= 1) {
                m_RightArrow.localScale = Vector3.zero;
                m_LeftArrow.localScale = Vector3.zero;
            }
            else {
                m_RightArrow.localScale = Vector3.zero;
                m_LeftArrow.localScale = Vector3.zero;
                m_RightArrow.DOScale(Vector3.one, 0.25f).SetDelay(1f).SetEase(Ease.OutBack);
                m_LeftArrow.DOScale(Vector3.one, 0.25f).SetDelay(1f).SetEase(Ease.OutBack);
                
                m_Hints[m_GambitUnlockedIndex].Select();
            }

            // Expects CurrentGambitUnlocked to hold at least one entry, since DisplayGambitInfos
            // reads the entry at the current index.
            Traduction();
        }

        private void Update() {
            m_GodRays.transform.Rotate(Vector3.forward * Time.deltaTime * m_RotationSpeed);

            CheckControllerInput();
        }

        private void Traduction() {
            // The table is indexed by section and then by key.
            var _traduction = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();
            m_Header.text = _traduction["gambit-unlock"]["unlocked"];

            DisplayGambitInfos();
        }

        private void DisplayGambitInfos() {
            SO_Gambit _SO_Gambit = null;

            // Linear search of the library for the entry whose ID equals the unlocked ID at the
            // current index; the first match wins.
            foreach (var t in SingletonMonoBehaviour<GambitLibrary>.Instance.GambitsInfo) {
                if (t.ID.Equals(DataManager.Instance.Data.CurrentGambitUnlocked[m_GambitUnlockedIndex])) {
                    _SO_Gambit = t;
                    break;
                }
            }

            // With no match, the previous name, icon and colours stay on screen and OnShowGambit
            // is not raised.
            if (_SO_Gambit == null) {
                return;
            }

            SingletonMonoBehaviour<InterfaceManager>.Instance.OnShowGambit?.Invoke(_SO_Gambit.Rarity);
            
            var _traduction = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();
            m_GambitName.text = _traduction["gambit"][_SO_Gambit.GambitName];

            m_GambitDescription.text = SingletonMonoBehaviour<LocalizationManager>.Instance.RewriteDescription(_traduction["gambit"][_SO_Gambit.GambitDescription]);
            // The copycat gambit replaces the localized description with text built by Library;
            // the localized assignment above still runs first.
            if (_SO_Gambit.GambitName.Equals("copycat_name")) {
                m_GambitDescription.text = SingletonMonoBehaviour<Library>.Instance.CopyCatDescription();
            }
            
            m_GambitUnlockMethod.text = SingletonMonoBehaviour<LocalizationManager>.Instance.RewriteDescription(_traduction["gambit-unlock-method"][_SO_Gambit.ID]);

            m_GambitIcon.DOKill();
            // The icon pops from 0.8 to full scale after 0.1 s each time the shown gambit changes.
            m_GambitIcon.transform.localScale = Vector3.one * 0.8f;
            m_GambitIcon.transform.DOScale(Vector3.one, 0.25f).SetDelay(0.1f).SetEase(Ease.OutBack);

            m_GambitIcon.sprite = _SO_Gambit.GambitVisual;

            var _color = SingletonMonoBehaviour<Library>.Instance.ColorPerRarity[_SO_Gambit.Rarity].MainColor;
            var _PSMain = m_PS.main;
            // With two colours, each particle starts at a random colour between white and the
            // rarity's main colour.
            _PSMain.startColor = new ParticleSystem.MinMaxGradient(Color.white, _color);

            _color = SingletonMonoBehaviour<Library>.Instance.ColorPerRarity[_SO_Gambit.Rarity].SecondaryColor;
            // The secondary colour at 0.2 alpha tints both the rays and the fade image.
            _color.a = 0.2f;

            m_GodRays.color = _color;
            m_FadeImage.color = _color;
        }

        /// <summary>
        /// Wraps forward: with 3 gambits, index 2 becomes 3, which resets to 0.
        /// </summary>
        public void IncreaseIndex() {
            if (m_GambitUnlockedCount <= 1) {
                return;
            }
            
            // The old dot is unselected before the index moves so that only one dot stays
            // highlighted.
            m_Hints[m_GambitUnlockedIndex].Unselect(false);
            Sytavio.Module.Audio.AudioManager.Play(AudioEvents.UI_ButtonCollection, pitch: UnityEngine.Random.Range(0.8f, 1.2f));
            
            m_GambitUnlockedIndex++;
            if (m_GambitUnlockedIndex >= m_GambitUnlockedCount) {
                m_GambitUnlockedIndex = 0;
            }
            
            m_Hints[m_GambitUnlockedIndex].Select();
            DisplayGambitInfos();
        }

        /// <summary>
        /// Wraps backward: with 3 gambits, index 0 becomes -1, which resets to 2.
        /// </summary>
        public void DecreaseIndex() {
            if (m_GambitUnlockedCount <= 1) {
                return;
            }
            
            m_Hints[m_GambitUnlockedIndex].Unselect(false);
            Sytavio.Module.Audio.AudioManager.Play(AudioEvents.UI_ButtonCollection, pitch: UnityEngine.Random.Range(0.8f, 1.2f));
            
            m_GambitUnlockedIndex--;
            if (m_GambitUnlockedIndex < 0) {
                m_GambitUnlockedIndex = m_GambitUnlockedCount - 1;
            }
            
            m_Hints[m_GambitUnlockedIndex].Select();
            DisplayGambitInfos();
        }

        public void Close() {
            // The list is cleared before the store, so the saved data no longer contains these
            // pending unlocks.
            DataManager.Instance.Data.CurrentGambitUnlocked.Clear();
            SaveSystem.Save.Store(DataManager.Instance.Data, "SAVE");
            Module.Audio.AudioManager.Play(AudioEvents.Cancel, pitch: UnityEngine.Random.Range(0.8f, 1.2f));
            SingletonMonoBehaviour<InterfaceManager>.Instance.OnHideGambit?.Invoke();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Gamepad only; mouse and keyboard use the arrow buttons wired to the public index
        /// methods.
        /// </summary>
        private void CheckControllerInput() {
            if (ControlSchemeManager.CurrentControlScheme != EControlScheme.Gamepad) {
                return;
            }
        
            var _player = Rewired.ReInput.players.GetPlayer(0);
            if (_player == null) {
                return;
            }

            var _horizontal = _player.GetAxis(6);
        
            // Si l'axe n'a pas changé depuis le dernier frame, ne rien faire.
            if (Mathf.Approximately(_horizontal, _previousHorizontalInput)) {
                return;
            }
        
            // Déclencher un événement seulement si l'input est nouveau et non deja triggered
            if (_horizontal != 0 && !_triggered) {
                _triggered = true;
                if (_horizontal > 0) {
                    IncreaseIndex();
                } else {
                    DecreaseIndex();
                }
            }
        
            // Mettre à jour l'input précédent à la valeur actuelle
            _previousHorizontalInput = _horizontal;
            
            // Réinitialiser le déclencheur si le joystick est neutre
            if (_horizontal == 0) {
                _triggered = false;
            }
        }
    }
}
