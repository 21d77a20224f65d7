/*
 * Drives a strain-selection panel. Each time it is enabled it builds or reuses fifteen strain
 * buttons and four bonus buttons, sets them from StrainManager's activation tables, and sums the
 * costs of the active ones into the current strain score. IncreaseStrainScore and
 * DecreaseStrainScore change that score, push it to the ambiance effect and raise
 * OnChangeGaugeValue. Start subscribes UpdateCurrentGaugeValue to that event, so the fill image,
 * particle height and counter text animate to the new value. Go stores the score with custom
 * difficulty and starts a plain or seeded run depending on what Initialize recorded; Close hands
 * control to GameManager.Difficulty instead.
 */
using System;
using Sytavio.Audio;
using Sytavio.Core;
using ChocDino.UIFX;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Sytavio.Module.Audio;

namespace Sytavio.CHE
{
    public class CanvasStrainModifier : MonoBehaviour
    {
        [SerializeField] Transform m_DefaultPlace = null;
        [SerializeField] Transform m_PlaceToReach = null;
        [SerializeField] Transform m_Container;
        [SerializeField] Transform m_Go_Button;
        [SerializeField] Transform m_ParticleSystem;
        ParticleSystem m_PS_Boil;
        /// <summary>
        /// The x component is the particle system's local Y at a score of zero and y is its local Y
        /// at MaxStrainScore; the score ratio is lerped between them, so half of the max gives -340
        /// + 0.5 × 640 = -20.
        /// </summary>
        [SerializeField] Vector2 m_PS_YPlacement = new Vector2(-340f, 300f);
        [SerializeField] Image m_Background = null;
        [SerializeField] Transform m_Grid;
        [SerializeField] Transform m_GridBonuses;
        [SerializeField] Image m_FillAmountImage;
        [SerializeField] private TMP_Text m_TextStrainCounter = null;
        [SerializeField] Transform m_TextStrainHeatContainer;

        [Space(5)]
        [SerializeField] StrainButton m_StrainButtonPrefab;
        [SerializeField] StrainBonusButton m_StrainBonusButtonPrefab;
        /// <summary>
        /// Markers whose UpdateVisual is called on every enable.
        /// </summary>
        [SerializeField] StrainMarker[] m_Strains;

        [SerializeField] TMP_Text m_Header;
        [SerializeField] TMP_Text m_MixAndMatch;
        [SerializeField] TMP_Text m_TXT_GoButton;
        [SerializeField] TMP_Text m_TXT_SelectAll;
        [SerializeField] TMP_Text m_TXT_DeselectAll;
        [SerializeField] TMP_Text m_TXT_SelectAll_Bonus;
        [SerializeField] TMP_Text m_TXT_DeselectAll_Bonus;

        /// <summary>
        /// SelectAll and DeselectAll iterate this serialized array, not the children of m_Grid that
        /// OnEnable fills.
        /// </summary>
        [SerializeField]
        StrainButton[] m_StrainButtons;
        [SerializeField] Transform m_BTN_SelectAll;
        [SerializeField] Transform m_BTN_UnselectAll;

        [SerializeField]
        StrainBonusButton[] m_StrainButtons_Bonus;
        [SerializeField] Transform m_BTN_SelectAll_Bonus;
        [SerializeField] Transform m_BTN_UnselectAll_Bonus;

        /// <summary>
        /// Read only by Go, and only when m_Initialized is true.
        /// </summary>
        private uint m_Seed;

        private bool m_Initialized;
        Tween m_TweenParticleColor_1;
        Tween m_TweenParticleColor_2;

        /// <summary>
        /// Reset to zero and rebuilt from the active strains and bonuses on each enable, then moved
        /// by IncreaseStrainScore and DecreaseStrainScore.
        /// </summary>
        int m_CurrentStrainScore;
        public int CurrentStrainScore => m_CurrentStrainScore;

        /// <summary>
        /// Raised after every score change; UpdateCurrentGaugeValue is subscribed in Start and
        /// removed in OnDestroy.
        /// </summary>
        public System.Action OnChangeGaugeValue;

        /// <summary>
        /// m_PS_Boil is cached here for UpdateCurrentGaugeValue. On first activation OnEnable runs
        /// before Start, but OnEnable only positions the particle transform directly and never
        /// touches m_PS_Boil.
        /// </summary>
        void Start()
		{
            m_PS_Boil = m_ParticleSystem.GetComponent<ParticleSystem>();

			OnChangeGaugeValue += UpdateCurrentGaugeValue;
		}

		void OnDestroy()
		{
			OnChangeGaugeValue -= UpdateCurrentGaugeValue;
		}

        /// <summary>
        /// The flag decides in Go whether StartNewSeededRun receives this seed, so this must be
        /// called before Go for a seeded run.
        /// </summary>
        public void Initialize(bool initialize, uint seed)
        {
            m_Initialized = initialize;
            m_Seed = seed;
        }

        void OnEnable()
        {
            // Stops tweens left from a previous opening before the positions, scales and colours
            // below are reset and animated again.
            m_Background.DOKill();

            m_Container.DOKill();
            m_Go_Button.DOKill();
            m_ParticleSystem.DOKill();

            m_CurrentStrainScore = 0;

            JSONNode l_TranslationNode = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();

            for (int i = 0; i < 15; i++)
            {
                StrainButton l_Button = null;

                // With an empty grid, each pass adds one child, so the first enable creates
                // fifteen buttons. Later enables find fifteen children and reuse child i.
                if (m_Grid.childCount < 15)
                {
                    l_Button = Instantiate(m_StrainButtonPrefab, m_Grid);
                }
                else
                {
                    l_Button = m_Grid.GetChild(i).GetComponent<StrainButton>();
                }

                // Strain values are offset by three, so i from 0 to 14 maps to enum values 3 to
                // 17.
                Strain l_Strain = (Strain)i + 3;
                bool l_IsActive = SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[l_Strain];

                l_Button.Initialize(l_Strain, l_IsActive, this, l_TranslationNode);
                

                if (l_IsActive)
                {
                    // Only active strains add their Library cost to the starting score.
                    m_CurrentStrainScore += SingletonMonoBehaviour<Library>.Instance.StrainInfo[l_Strain].Cost;
                }
            }

            for (int j = 0; j < 4; j++)
            {
                StrainBonusButton l_Button = null;

                if (m_GridBonuses.childCount < 4)
                {
                    l_Button = Instantiate(m_StrainBonusButtonPrefab, m_GridBonuses);
                }
                else
                {
                    l_Button = m_GridBonuses.GetChild(j).GetComponent<StrainBonusButton>();
                }

                // Bonus indices map directly onto enum values 0 to 3.
                StrainBonus l_Bonus = (StrainBonus)j;
                bool l_IsActive = SingletonMonoBehaviour<StrainManager>.Instance.ActivatedBonus[l_Bonus];

                l_Button.Initialize(l_Bonus, l_IsActive, this, l_TranslationNode);


                if (l_IsActive)
                {
                    m_CurrentStrainScore += SingletonMonoBehaviour<Library>.Instance.StrainInfoBonus[l_Bonus].Cost;
                }
            }

            m_Header.text = (string)l_TranslationNode["run-info"]["strains"];
            m_MixAndMatch.text = (string)l_TranslationNode["strains-infos"]["explanation"];
            m_TXT_GoButton.text = (string)l_TranslationNode["board-placement"]["go"];
            m_TXT_DeselectAll.text = (string)l_TranslationNode["strain-modifier"]["deselect-all"];
            m_TXT_SelectAll.text = (string)l_TranslationNode["strain-modifier"]["select-all"];
            m_TXT_SelectAll_Bonus.text = (string)l_TranslationNode["strain-modifier"]["select-all-bonus"];
            m_TXT_DeselectAll_Bonus.text = (string)l_TranslationNode["strain-modifier"]["deselect-all-bonus"];

            // Sets the gauge instantly for the opening. UpdateCurrentGaugeValue tweens the same
            // values later.
            InitializeFillAmount(m_CurrentStrainScore);


            // The background starts as fully transparent black and fades to 0.4 alpha over 0.3 s
            // further down.
            Color l_Color = Color.black;
            l_Color.a = 0;
            m_Background.color = l_Color;

            m_Go_Button.DOKill();
            m_BTN_SelectAll.DOKill();
            m_BTN_SelectAll_Bonus.DOKill();
            m_BTN_UnselectAll.DOKill();
            m_BTN_UnselectAll_Bonus.DOKill();

            // All five buttons start at zero scale so they can pop in one after another:
            // select-all buttons after 0.6 s, deselect-all buttons after 0.8 s, Go after 1 s.
            m_Go_Button.localScale = Vector3.zero;
            m_BTN_SelectAll.localScale = Vector3.zero;
            m_BTN_UnselectAll.localScale = Vector3.zero;
            m_BTN_SelectAll_Bonus.localScale = Vector3.zero;
            m_BTN_UnselectAll_Bonus.localScale = Vector3.zero;

            // The container snaps to its default place first, so the 0.4 s slide always starts
            // from the same point.
            m_Container.localPosition = m_DefaultPlace.localPosition;
            m_Container.DOLocalMove(m_PlaceToReach.localPosition, 0.4f).SetEase(Ease.OutBack);
     
            m_Background.DOFade(0.4f, 0.3f);
            m_BTN_SelectAll.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack).SetDelay(0.6f);
            m_BTN_SelectAll_Bonus.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack).SetDelay(0.6f);
            m_BTN_UnselectAll.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack).SetDelay(0.8f);
            m_BTN_UnselectAll_Bonus.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack).SetDelay(0.8f);

            m_Go_Button.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack).SetDelay(1f);


            foreach (StrainMarker l_Strain in m_Strains)
            {
                l_Strain.UpdateVisual();
            }

            // Gives the ambiance effect the recomputed score, which otherwise changes only through
            // Increase and DecreaseStrainScore.
            SingletonMonoBehaviour<AmbianceManager>.Instance.UpdateStrainEffect(m_CurrentStrainScore, SingletonMonoBehaviour<StrainManager>.Instance.MaxStrainScore);
        }

        /// <summary>
        /// Percent is score over max. With a max of 20 and a score of 5 it is 0.25, placing the
        /// particles at -340 + 0.25 × 640 = -180 with a quarter fill and the text "5/20".
        /// Mathf.Lerp clamps its factor to 0–1, so the Y stays inside m_PS_YPlacement even if the
        /// score passes the max.
        /// </summary>
        void InitializeFillAmount(int _Score)
        {
            float l_Percent = (float)_Score / (float)SingletonMonoBehaviour<StrainManager>.Instance.MaxStrainScore;
            float l_YPos = Mathf.Lerp(m_PS_YPlacement.x, m_PS_YPlacement.y, l_Percent);
            m_ParticleSystem.localPosition = new Vector3(0, l_YPos, 0);

            m_FillAmountImage.fillAmount = l_Percent;
            m_TextStrainCounter.text = _Score + "/" + SingletonMonoBehaviour<StrainManager>.Instance.MaxStrainScore;
        }

        void UpdateCurrentGaugeValue()
        {
            if (m_TweenParticleColor_1 != null)
            {
                m_TweenParticleColor_1.Kill();
            }
            if (m_TweenParticleColor_2 != null)
            {
                m_TweenParticleColor_2.Kill();
            }

            // Kills any fill tween still running so rapid toggles restart from the current fill
            // instead of stacking tweens.
            m_FillAmountImage.DOKill();

            m_FillAmountImage.DOFillAmount((float)CurrentStrainScore / (float)SingletonMonoBehaviour<StrainManager>.Instance.MaxStrainScore, 0.3f).SetEase(Ease.OutBack);

            m_PS_Boil.DOKill();
            float l_Percent = (float)CurrentStrainScore / (float)SingletonMonoBehaviour<StrainManager>.Instance.MaxStrainScore;
            float l_YPlacement = Mathf.Lerp(m_PS_YPlacement.x, m_PS_YPlacement.y, l_Percent);
            // Same lerp as InitializeFillAmount, but tweened over 0.3 s with an overshooting ease.
            m_ParticleSystem.DOLocalMove(new Vector3(0, l_YPlacement, 0), 0.3f).SetEase(Ease.OutBack);

            m_TextStrainCounter.text = CurrentStrainScore + "/" + SingletonMonoBehaviour<StrainManager>.Instance.MaxStrainScore;
            m_TextStrainHeatContainer.DOKill();
            // Resetting to the 0.75 base before punching keeps repeated punches, interrupted by
            // DOKill, from leaving the container at a drifted scale.
            m_TextStrainHeatContainer.localScale = Vector3.one * 0.75f;
            m_TextStrainHeatContainer.DOPunchScale(Vector3.one * 0.2f, 0.4f, 100, 1);
        }

        public void IncreaseStrainScore(int cost)
        {
            // The score is updated before the event fires, so handlers reading CurrentStrainScore
            // see the new value.
            m_CurrentStrainScore += cost;
            SingletonMonoBehaviour<AmbianceManager>.Instance.UpdateStrainEffect(m_CurrentStrainScore, SingletonMonoBehaviour<StrainManager>.Instance.MaxStrainScore);
            OnChangeGaugeValue?.Invoke();
        }

        public void DecreaseStrainScore(int cost)
        {
            m_CurrentStrainScore -= cost;
            SingletonMonoBehaviour<AmbianceManager>.Instance.UpdateStrainEffect(m_CurrentStrainScore, SingletonMonoBehaviour<StrainManager>.Instance.MaxStrainScore);
            OnChangeGaugeValue?.Invoke();
        }

        /// <summary>
        /// Removes the strain effect after leaving through GameManager.Difficulty, without storing
        /// the score.
        /// </summary>
        public void Close()
        {
            SingletonMonoBehaviour<GameManager>.Instance.Difficulty();
            SingletonMonoBehaviour<AmbianceManager>.Instance.RemoveStrainEffect();
        }

        public void Go()
        {
            // Score and CUSTOM difficulty are written to saved data before the run starts, so the
            // run can read them.
            DataManager.Instance.Data.CurrentStrain = m_CurrentStrainScore;
            DataManager.Instance.Data.CurrentDifficulty = DIFFICULTY.CUSTOM;

            if (!m_Initialized)
                SingletonMonoBehaviour<GameManager>.Instance.StartNewRun();
            else
                SingletonMonoBehaviour<GameManager>.Instance.StartNewSeededRun(m_Seed);

            SingletonMonoBehaviour<AmbianceManager>.Instance.RemoveStrainEffect();
        }

        /// <summary>
        /// Plays one toggle sound with a random pitch between 0.9 and 1.1, then activates every
        /// unlocked, inactive button; locked buttons keep their state.
        /// </summary>
        public void SelectAll()
        {
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: UnityEngine.Random.Range(0.9f, 1.1f));

            foreach (StrainButton l_Button in m_StrainButtons)
            {
                if (l_Button.IsLocked)
                    continue;

                if (l_Button.IsActivated == false)
                {
                    l_Button.Activate();
                }
            }
        }

        public void DeselectAll()
        {
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: UnityEngine.Random.Range(0.9f, 1.1f));

            foreach (StrainButton l_Button in m_StrainButtons)
            {
                if (l_Button.IsLocked)
                    continue;

                if (l_Button.IsActivated)
                {
                    l_Button.Desactivate(true);
                }
            }
        }

        /// <summary>
        /// Same pattern as SelectAll, applied to the bonus button array.
        /// </summary>
        public void SelectAll_Bonuses()
        {
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: UnityEngine.Random.Range(0.9f, 1.1f));

            foreach (StrainBonusButton l_Button in m_StrainButtons_Bonus)
            {
                if (l_Button.IsLocked)
                    continue;

                if (l_Button.IsActivated == false)
                {
                    l_Button.Activate();
                }
            }
        }

        public void DeselectAll_Bonuses()
        {
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: UnityEngine.Random.Range(0.9f, 1.1f));

            foreach (StrainBonusButton l_Button in m_StrainButtons_Bonus)
            {
                if (l_Button.IsLocked)
                    continue;

                if (l_Button.IsActivated)
                {
                    l_Button.Desactivate(true);
                }
            }
        }
    }
}
