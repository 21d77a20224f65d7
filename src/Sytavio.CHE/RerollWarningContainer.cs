/*
 * Shows a modal reroll warning. Enabling the object localizes its two texts, fades the background
 * to 0.75 alpha, pops and untilts the panel, and blocks selection movement. Close lifts that
 * block, clears the fade and deactivates the object. The component also listens to game state
 * changes and closes itself when the game enters pause or run info.
 */
using Sytavio.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class RerollWarningContainer : MonoBehaviour
    {
        [SerializeField] private Image m_Background;
        [SerializeField] private Transform m_Container;
        [SerializeField] private TMP_Text m_WarningExplanation;
        [SerializeField] private TMP_Text m_RerollAnyway;

        private void Start()
        {
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<GameManager>.Instance)
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Behave;
        }

        private void Behave(State state)
        {
            // Closing here also restores SelectionManager.CanMove, which OnEnable turned off.
            if (state == State.PAUSE || state == State.RUN_INFO) Close();
        }

        private void OnEnable()
        {
            Translate();
            m_Background.DOKill();
            m_Container.DOKill();
            m_Background.DOFade(0.75f, 0.25f);
            SingletonMonoBehaviour<SelectionManager>.Instance.CanMove = false;
            // The panel starts at zero scale and a 20 degree tilt, then grows within 0.25 s and
            // levels out over 0.65 s.
            m_Container.localScale = Vector3.zero;
            m_Container.localRotation = Quaternion.Euler(0f, 0f, 20f);
            m_Container.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack);
            m_Container.DOLocalRotate(Vector3.zero, 0.65f).SetEase(Ease.OutBack);
        }

        private void Translate()
        {
            JSONNode traduction = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["shop"];
            m_WarningExplanation.text = (string)traduction["warning-lock"];
            m_RerollAnyway.text = (string)traduction["reroll-anyway"];
        }

        public void Close()
        {
            SingletonMonoBehaviour<SelectionManager>.Instance.CanMove = true;
            m_Background.DOKill();
            m_Container.DOKill();
            // A zero-duration fade clears the background at once, because the object is
            // deactivated right after and a running tween would not finish.
            m_Background.DOFade(0f, 0f);
            gameObject.SetActive(false);
        }
    }
}
