/*
 * Plays a slide-in notification announcing an unlocked gambit, with an optional hint panel, and
 * destroys itself when done. Start moves the panel off-screen, builds one DOTween sequence that
 * shows, holds and hides it before destroying the object, and fires a set of independent intro
 * tweens and sounds. Initialize stores the gambit and colours the god rays, then Translate fills
 * every text from the localization data, and runs again on each language change. CheckHint pauses
 * the sequence while the hint is open, and ReleaseHint resumes it.
 */
namespace Sytavio.CHE
{
    using Sytavio.Audio;
    using Sytavio.Core;
    using Sytavio.Module.Audio;
    using DG.Tweening;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(CanvasGroup))]
    public class UI_NotificationUnlockGambitBehaviour : MonoBehaviour
    {
        #region REFERENCES

        [Header("REFERENCES")]
        [SerializeField] private Image m_Icon;
        [SerializeField] private TMP_Text m_Text;
        [SerializeField] private Transform m_GodRaysTransform;
        [SerializeField] private Image m_GodRaysImage;
        [SerializeField] private Image m_Chains;
        [SerializeField] private CanvasGroup m_CanvasGroupChains;
        [SerializeField] private Transform m_Hint;
        [SerializeField] private Transform m_HintInfo;
        [SerializeField] private TMP_Text m_HintUnlockTitle;
        [SerializeField] private TMP_Text m_HintUnlockMethod;
        [SerializeField] private TMP_Text m_HintGambitName;
        [SerializeField] private TMP_Text m_HintGambitDescription;
        [SerializeField] private Transform m_Container_HowToUnlock;
        [SerializeField] private Transform m_Container_Description;

        #endregion REFERENCES

        #region PARAMETERS

        [Header("Duration")]
        [SerializeField] private float m_ShowDuration = 0.35f;
        [SerializeField] private float m_VisibleDuration = 4f;
        [SerializeField] private float m_HideDuration = 0.3f;

        [Header("Effects")]
        [SerializeField] private float m_PunchScale = 0.1f;
        [SerializeField] private float m_ExtraOffset = 200;
        [SerializeField] private float m_GodRaysRotationSpeed = -40f;

        #endregion PARAMETERS

        #region PRIVATE

        private RectTransform m_Rect;
        private CanvasGroup m_CanvasGroup;
        private Sequence m_Sequence;
        private SO_Gambit m_Gambit;

        #endregion PRIVATE

        #region METHODS

        private void Awake()
        {
            m_Rect = GetComponent<RectTransform>();
            m_CanvasGroup = GetComponent<CanvasGroup>();
        }

        private void Start()
        {
            SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage += Translate;

            // The start and end x position is the panel's own width plus m_ExtraOffset, which
            // pushes it fully out of view; the hide step slides back to this same value.
            float xOffset = m_Rect.rect.width + m_ExtraOffset;
            m_Rect.anchoredPosition = new Vector2(xOffset, m_Rect.anchoredPosition.y);

            m_CanvasGroup.alpha = 0f;

            m_Sequence = DOTween.Sequence();
            // Sequence timing with the defaults: the 0.25 s fade is joined to the 0.35 s slide, so
            // the first step lasts 0.35 s. Then come a 0.3 s punch, a 4 s hold and a 0.3 s exit,
            // about 4.95 s in all before OnComplete destroys the object.
            m_Sequence.Append(m_CanvasGroup.DOFade(1f, 0.25f))
                    .Join(m_Rect.DOAnchorPosX(-45f, m_ShowDuration)
                    .SetEase(Ease.OutBack))
                    .Append(m_Rect.DOPunchScale(Vector3.one * m_PunchScale, 0.3f, 8, 0.8f))
                    .AppendInterval(m_VisibleDuration)
                    .Append(m_CanvasGroup.DOFade(1f, m_HideDuration))
                    .Join(m_Rect.DOAnchorPosX(xOffset, m_HideDuration)
                    .SetEase(Ease.InBack))
                    .OnComplete(() => 
                    {
                        Destroy(gameObject);
                    });

            // These tweens run outside the sequence, timed only by their delays from Start. The
            // chains fade in at 0.25 s and their group fades out from 0.6 s. The icon turns white
            // and grows at 0.8 s, then shrinks back as the hint scales in at 1.6 s. Pausing the
            // sequence does not pause them.
            m_Chains.DOFade(1f, 0.4f).SetDelay(0.25f);
            m_CanvasGroupChains.DOFade(0f, .4f).SetDelay(0.6f);
            m_CanvasGroupChains.transform.DOShakePosition(1.4f, 10f);
            m_Icon.DOColor(Color.white, 0.2f).SetDelay(0.8f);
            m_Icon.transform.DOScale(Vector3.one * 1.2f, 0.2f).SetDelay(0.8f).SetEase(Ease.OutBack);
            m_Icon.transform.DOScale(Vector3.one * 1f, 0.2f).SetDelay(1.6f).SetEase(Ease.InBack);
            m_Hint.transform.DOScale(Vector3.one, 0.4f).SetDelay(1.6f).SetEase(Ease.OutBack);

            AudioManager.Play(AudioEvents.NotificationGambit);
            AudioManager.Play(AudioEvents.UnlockSparkles);
            AudioManager.Play(AudioEvents.Swoosh, false, null, null, 0f, 0f);
        }

        private void OnDestroy()
        {
            // The implicit bool check skips unsubscribing once the localization manager has been
            // destroyed.
            if (SingletonMonoBehaviour<LocalizationManager>.Instance)
            {
                SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage -= Translate;
            }
        }

        public void Initialize(SO_Gambit gambitInfo)
        {
            // Translate reads m_Gambit, so this assignment has to happen before Translate is first
            // reached, whether from here or from a language change.
            m_Gambit = gambitInfo;
            m_Icon.sprite = m_Gambit.GambitVisual;

            Color color = SingletonMonoBehaviour<Library>.Instance.ColorPerRarity[m_Gambit.Rarity].MainColor;
            color.a = 0.5f;
            m_GodRaysImage.color = color;

            Translate();
        }

        private void Translate()
        {
            JSONNode jSONNode = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();
            m_Text.text = jSONNode["gambit-unlock"]["unlocked"];
            m_HintUnlockTitle.text = jSONNode["gambit-unlock-method"]["unlock-method"];
            // The unlock-method text is looked up by the gambit's ID, while the name and
            // description use the gambit's own keys in the gambit table.
            m_HintUnlockMethod.text = SingletonMonoBehaviour<LocalizationManager>.Instance.RewriteDescription(jSONNode["gambit-unlock-method"][m_Gambit.ID]);
            m_HintGambitDescription.text = SingletonMonoBehaviour<LocalizationManager>.Instance.RewriteDescription(jSONNode["gambit"][m_Gambit.GambitDescription]);
            m_HintGambitName.text = SingletonMonoBehaviour<LocalizationManager>.Instance.RewriteDescription(jSONNode["gambit"][m_Gambit.GambitName]);
        }

        private void Update()
        {
            // Turns the rays by m_GodRaysRotationSpeed degrees per second about z, scaled by
            // deltaTime so the speed does not depend on frame rate.
            m_GodRaysTransform.Rotate(Vector3.forward * m_GodRaysRotationSpeed * Time.deltaTime);
        }

        public void CheckHint()
        {
            // Pausing keeps the notification on screen, because its hide and destroy steps belong
            // to this sequence; ReleaseHint resumes it from the same point.
            m_Sequence.Pause();
            m_HintInfo.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack);

            // Killing the running tweens without completing them lets a quick reopen restart the
            // rotation and scale from the current state, instead of fighting the closing tweens.
            m_Container_HowToUnlock.DOKill(false);
            m_Container_Description.DOKill(false);

            m_Container_HowToUnlock.localRotation = Quaternion.Euler(Vector3.forward * 15);
            m_Container_HowToUnlock.DOLocalRotate(Vector3.zero, 0.65f).SetEase(Ease.OutBack);

            // Both containers snap to 15 degrees and swing back upright, the description 0.25 s
            // behind the first.
            m_Container_Description.localRotation = Quaternion.Euler(Vector3.forward * 15);
            m_Container_Description.DOLocalRotate(Vector3.zero, 0.65f).SetDelay(0.25f).SetEase(Ease.OutBack);

            m_Container_HowToUnlock.DOScale(Vector3.one * 0.8f, 0.25f).SetEase(Ease.OutBack);
            m_Container_Description.DOScale(Vector3.one * 0.8f, 0.25f).SetDelay(0.25f).SetEase(Ease.OutBack);
        }

        public void ReleaseHint()
        {
            m_Sequence.Play();
            m_HintInfo.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack);

            // Stops any opening rotation or scale still running so the shrink below takes over;
            // the description closes 0.1 s after the first container.
            m_Container_HowToUnlock.DOKill(false);
            m_Container_Description.DOKill(false);

            m_Container_HowToUnlock.DOScale(Vector3.zero, 0.1f);
            m_Container_Description.DOScale(Vector3.zero, 0.1f).SetDelay(0.1f);
        }

        #endregion METHODS
    }
}
