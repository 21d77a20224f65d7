/*
 * Drives an end-of-run result screen. Initialize snaps every animated element to a hidden start
 * state and fills in the seed, info capsules and strain gauge. Appear then plays a timed sequence
 * of DOTween animations and delayed sounds from those start states, so Initialize has to run
 * first. The public handlers clear the board and route to the menu, a new run, or strain or
 * difficulty selection, reading run state from DataManager.Instance.Data.
 */
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Widgets;
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using Sytavio.Module.Audio;

namespace Sytavio.CHE
{
    public abstract class ResultCanvas : MonoBehaviour
    {
        [SerializeField] protected RectTransform m_Header;
        [SerializeField] protected TMP_Text m_HeaderText;
        [SerializeField] protected Transform m_HeaderPositionToAppear;
        [SerializeField] protected Transform m_HeaderPositionToReach;

        [Space(5f)]
        [SerializeField] protected RectTransform m_Container;
        [SerializeField] protected CanvasGroup m_Group;
        [SerializeField] protected Transform m_ButtonNewRun;
        [SerializeField] protected Transform m_ButtonMainMenu;
        [SerializeField] protected Transform m_ButtonStrains;

        [Space(5f)]
        [SerializeField] protected TMP_Text m_TXT_Seed;
        [SerializeField] protected InfoCapsule[] m_Capsules;
        [SerializeField] protected GameOverGambitDisplayer m_GameOverGambitDisplayer;
        [SerializeField] protected FloatingTextSpawner m_TextSpawner;

        [Space(5f)]
        [SerializeField]
        [Header("STRAINS")]
        protected TMP_Text m_TXT_StrainAmount;
        [SerializeField] protected UnityEngine.UI.Image m_StrainFilledAmount;
        [SerializeField] protected CanvasGroup m_GroupGauge;
        [SerializeField] protected CanvasGroup m_GroupStrains;
        [SerializeField] protected Transform m_StrainsTokenContainer;
        [SerializeField] protected Transform m_StrainsTokenContainerHiddenPlace;
        [SerializeField] protected Transform m_StrainsTokenContainerPlaceToReach;
        [SerializeField] protected Transform m_StrainsGaugeContainer;
        [SerializeField] protected Transform m_StrainsGaugeContainerHiddenPlace;
        [SerializeField] protected Transform m_StrainsGaugeContainerPlaceToReach;
        [SerializeField] protected Transform m_BonusTokenContainer;
        [SerializeField] protected Transform m_BonusTokenContainerHiddenPlace;
        [SerializeField] protected Transform m_BonusTokenContainerPlaceToReach;

        [SerializeField]
        [Header("BUTTONS")]
        protected TMP_Text m_TXT_NewRun;
        [SerializeField] protected TMP_Text m_TXT_MainMenu;
        [SerializeField] protected TMP_Text m_TXT_StrainSelection;

        [SerializeField]
        [Header("TEXT")]
        protected TMP_Text m_Seed;
        [SerializeField] protected TMP_Text m_Copy;

        /// <summary>
        /// Implemented by each subclass; this class never calls it, so the subclass decides when
        /// the localized texts are applied.
        /// </summary>
        protected abstract void Traduction();

        protected void Initialize()
        {
            m_TXT_Seed.text = DataManager.Instance.Data.Seed.ToString();

            // Tweens still running from an earlier Appear are killed first, so they cannot keep
            // writing over the reset values below.
            DOTween.Kill(m_Header);
            DOTween.Kill(m_Header.transform);
            // A zero-duration fade sets the header text alpha to 0 at once, ready for the fade-in
            // in Appear.
            m_HeaderText.DOFade(0f, 0f);
            DOTween.Kill(m_Container);
            DOTween.Kill(m_ButtonMainMenu);
            DOTween.Kill(m_ButtonNewRun);
            DOTween.Kill(m_ButtonStrains);
            DOTween.Kill(m_StrainsGaugeContainer);
            DOTween.Kill(m_StrainsTokenContainer);
            DOTween.Kill(m_BonusTokenContainer);
            DOTween.Kill(m_GroupGauge);
            DOTween.Kill(m_GroupStrains);
            m_GroupGauge.alpha = 0f;
            m_GroupStrains.alpha = 0f;
            // The buttons start at zero scale, and Appear scales each one back to Vector3.one.
            m_ButtonMainMenu.localScale = new Vector3(0f, 0f, 0f);
            m_ButtonNewRun.localScale = new Vector3(0f, 0f, 0f);
            m_ButtonStrains.localScale = new Vector3(0f, 0f, 0f);
            // The strain and bonus containers are parked at their hidden anchors, and Appear
            // slides them to their PlaceToReach anchors.
            m_StrainsGaugeContainer.localPosition = m_StrainsGaugeContainerHiddenPlace.localPosition;
            m_StrainsTokenContainer.localPosition = m_StrainsTokenContainerHiddenPlace.localPosition;
            m_BonusTokenContainer.localPosition = m_BonusTokenContainerHiddenPlace.localPosition;
            // The container starts with zero width and a height of 700, and Appear widens it to
            // 900.
            m_Container.sizeDelta = new Vector2(0f, 700f);
            DOTween.Kill(m_Group);
            m_Group.alpha = 0f;

            m_Header.transform.localPosition = m_HeaderPositionToAppear.localPosition;
            // The header starts with zero width, and Appear widens it to 600 while keeping the
            // height of 100.
            m_Header.sizeDelta = new Vector2(0f, 100f);

            JSONNode language = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();
            foreach (InfoCapsule capsule in m_Capsules)
            {
                // Each capsule gets the current translation table before it is hidden, so it
                // already holds its text when it appears.
                capsule.Initialize(language);
                capsule.HideBeforeAppear();
            }
            var targetStrain = DataManager.Instance.Data.CurrentStrain;
            var maxStrainScore = SingletonMonoBehaviour<StrainManager>.Instance.MaxStrainScore;
            m_TXT_StrainAmount.text = targetStrain.ToString() + "/" + maxStrainScore.ToString();
            // The cast makes the division floating-point. If both values are integers, a strain of
            // 3 with a max of 10 fills 0.3 of the image, where integer division would give 0.
            m_StrainFilledAmount.fillAmount = (float)targetStrain / maxStrainScore;
        }

        /// <summary>
        /// Clears the board and erases the saved run before returning to the menu, so the finished
        /// run cannot be resumed.
        /// </summary>
        public void NextButton()
        {
            SingletonMonoBehaviour<BoardManager>.Instance.ClearBoard();
            SingletonMonoBehaviour<SaveManager>.Instance.EraseRunData();
            SingletonMonoBehaviour<GameManager>.Instance.Menu();
        }

        public void Strains()
        {
            // A custom-difficulty run goes to the strain screen with a strain seed. Any other
            // difficulty goes to the difficulty screen.
            if (DataManager.Instance.Data.CurrentDifficulty == DIFFICULTY.CUSTOM)
            {
                SingletonMonoBehaviour<GameManager>.Instance.Strain();
                SingletonMonoBehaviour<InterfaceManager>.Instance.InitializeStrainSeed();
            }
            else
            {
                SingletonMonoBehaviour<GameManager>.Instance.Difficulty();
                SingletonMonoBehaviour<InterfaceManager>.Instance.InitializeDifficultySeed();
            }
            // The board is cleared after the screen switch in both branches.
            SingletonMonoBehaviour<BoardManager>.Instance.ClearBoard();
        }

        /// <summary>
        /// Unlike NextButton, this does not call EraseRunData before StartNewRun.
        /// </summary>
        public void NewRunButton()
        {
            SingletonMonoBehaviour<BoardManager>.Instance.ClearBoard();
            SingletonMonoBehaviour<GameManager>.Instance.StartNewRun();
        }

        public void CopySeed()
        {
            // Shows the localized utils/copy text as floating feedback, then plays the click sound
            // with a third argument picked at random between 0.9 and 1.1.
            m_TextSpawner.Spawn(SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["utils"]["copy"]);
            AudioManager.Play(AudioEvents.UI_ButtonCollection,
                false,
                Random.Range(0.9f, 1.1f),
                default,
                0f,
                0f
               );
            ClipboardHelper.clipBoard = DataManager.Instance.Data.Seed.ToString();
        }

        /// <summary>
        /// Timeline in seconds: the header widens from 0 to 0.4, its text fades in from 0.3, and it
        /// moves from 1 to 1.5. The container widens at 1.5, the group fades at 2, capsules start
        /// at 2.5, gambits show at 4, and the buttons scale at 5 and 5.2. The last argument of each
        /// AudioManager.Play matches those button delays.
        /// </summary>
        protected virtual void Appear()
        {
            m_Header.DOSizeDelta(new Vector2(600f, 100f), 0.4f);
            m_HeaderText.DOFade(1f, 0.2f).SetDelay(0.3f);
            m_Header.DOLocalMove(m_HeaderPositionToReach.localPosition, 0.5f).SetDelay(1f).SetEase(Ease.InBack);
            m_Container.DOSizeDelta(new Vector2(900f, 700f), 0.4f).SetDelay(1.5f);
            m_Group.DOFade(1f, 0.5f).SetDelay(2f);
            // Capsules are staggered by 0.1 s each. With four capsules they appear at 2.5, 2.6,
            // 2.7 and 2.8.
            for (int i = 0; i < m_Capsules.Length; i++) m_Capsules[i].Appear(i * 0.1f + 2.5f);
            m_GameOverGambitDisplayer.Show(4f);
            m_ButtonNewRun.DOScale(Vector3.one, 0.4f).SetDelay(5f);
            m_ButtonMainMenu.DOScale(Vector3.one, 0.4f).SetDelay(5.2f);
            AudioManager.Play(AudioEvents.UI_Toggle, false, 0.8f, default, 0f, 5.2f);
            AudioManager.Play(AudioEvents.UI_Toggle, false, 1, default, 0f, 5.4f);

            // The full strain panel animates only when the player has strain access and this is
            // not a demo. Its bonus tokens arrive at 5 and the strains button at 5.1, between the
            // other two buttons.
            if (DataManager.Instance.Data.AccessToStrain && SingletonMonoBehaviour<GameManager>.Instance.Demo == false)
            {
                m_GroupGauge.DOFade(1f, 0.1f).SetDelay(3.5f);
                m_GroupStrains.DOFade(1f, 0.1f).SetDelay(3.5f);
                m_StrainsGaugeContainer.DOLocalMove(m_StrainsGaugeContainerPlaceToReach.localPosition, 0.4f).SetEase(Ease.OutBack).SetDelay(4.5f);
                m_StrainsTokenContainer.DOLocalMove(m_StrainsTokenContainerPlaceToReach.localPosition, 0.4f).SetEase(Ease.OutBack).SetDelay(4.5f);
                m_BonusTokenContainer.DOLocalMove(m_BonusTokenContainerPlaceToReach.localPosition, 0.4f).SetEase(Ease.OutBack).SetDelay(5f);
                m_ButtonStrains.DOScale(Vector3.one, 0.4f).SetDelay(5.1f);
                AudioManager.Play(AudioEvents.UI_Toggle, false, 0.9f, default, 0f, 5.1f);
            }
            else if (SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.RESULT && SingletonMonoBehaviour<GameManager>.Instance.Demo == false)
            {
                m_ButtonStrains.DOScale(Vector3.one, 0.4f).SetDelay(5.1f);
                AudioManager.Play(AudioEvents.UI_Toggle, false, 0.9f, default, 0f, 5.1f);
            }

            // Demo mode skips the unlock check. Otherwise the check runs 4 s in, alongside the
            // gambit display.
            if (SingletonMonoBehaviour<GameManager>.Instance.Demo) return;
            StartCoroutine(CO_ShowUnlock(4f));
        }

        /// <summary>
        /// Waits the given delay, then asks the interface manager whether a gambit unlock popup
        /// should be shown.
        /// </summary>
        protected IEnumerator CO_ShowUnlock(float delay)
        {
            yield return new WaitForSeconds(delay);
            SingletonMonoBehaviour<InterfaceManager>.Instance.CheckIfShouldShowGambitUnlock();
        }

        protected IEnumerator CO_CheckIfOpenCallToAction(float f)
        {
            // Exits without waiting when the run ended before wave 8 or the prompt was already
            // shown.
            if (DataManager.Instance.Data.CurrentWave < 8) yield break;
            if (DataManager.Instance.SettingData.ShowCallToActionPlaytest) yield break;
            yield return new WaitForSeconds(f);
            // The flag is set before the prompt opens, so later runs reaching wave 8 leave at the
            // check above and the call to action opens at most once.
            DataManager.Instance.SettingData.ShowCallToActionPlaytest = true;
            SingletonMonoBehaviour<InterfaceManager>.Instance.OpenCallToAction();
        }
    }
}
