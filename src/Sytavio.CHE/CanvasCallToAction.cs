/*
 * Plays a timed pop-up that thanks the player and shows localized Discord and Steam prompts. It
 * then animates the pop-up away and deactivates its own GameObject. OnEnable resets every animated
 * element to its starting state and replays the entrance, so the panel can be shown again simply
 * by re-enabling it. Close runs the reverse animations and starts a coroutine that deactivates the
 * object once they finish. The texts are refreshed from the localization data on every enable.
 */
namespace Sytavio.CHE
{
    using Sytavio.Core;
    using DG.Tweening;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    public class CanvasCallToAction : MonoBehaviour
    {
        #region Fields
        [SerializeField] private Transform m_CloseButton;
        [SerializeField] private Transform m_DiscordButton;
        [SerializeField] private Transform m_WishlistButton;
        [SerializeField] private Transform m_Container;
        [SerializeField] private Transform m_HiddenPlace;
        [SerializeField] private Transform m_VisiblePlace;
        [SerializeField] private Image m_Background;
        [SerializeField] private TMP_Text m_Title;
        [SerializeField] private TMP_Text m_Text;
        [SerializeField] private TMP_Text m_Discord;
        [SerializeField] private TMP_Text m_Steam;
        #endregion
        
        private void OnEnable()
        {
            // Each DOKill drops tweens left running from an earlier show or close. Without it,
            // re-enabling mid-animation would leave two tweens driving the same property. The
            // background fades to 0.85 over 2 s.
            m_Background.DOKill();
            m_Background.DOFade(.85f, 2);
            m_Container.DOKill();
            // The container is snapped to the hidden spot first, so the slide in always starts
            // there, wherever a previous close left it. The slide runs from 1.5 s to 2.5 s.
            m_Container.localPosition = m_HiddenPlace.localPosition;
            m_Container.DOLocalMove(m_VisiblePlace.localPosition, 1f).SetDelay(1.5f).SetEase(Ease.OutBack);
            
            m_CloseButton.DOKill();
            m_DiscordButton.DOKill();
            m_WishlistButton.DOKill();
            // All three buttons start at zero scale, so they stay invisible until their delayed
            // pop-in.
            m_CloseButton.localScale = Vector3.zero;
            m_DiscordButton.localScale = Vector3.zero;
            m_WishlistButton.localScale = Vector3.zero;
            
            // The buttons pop in at staggered times: Discord at 4.5 s, wishlist at 5 s and close
            // last at 7.5 s, finishing at 8.15 s.
            m_DiscordButton.DOScale(Vector3.one, .45f).SetDelay(4.5f).SetEase(Ease.OutBack);
            m_WishlistButton.DOScale(Vector3.one, .45f).SetDelay(5).SetEase(Ease.OutBack);
            m_CloseButton.DOScale(Vector3.one, .65f).SetDelay(7.5f).SetEase(Ease.OutBack);

            Traduction();
        }

        private void Traduction()
        {
            // All four texts come from the "demo" section of the current translation. The title is
            // used as is, while the body and both link texts go through RewriteDescription.
            JSONNode n = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();
            m_Title.text = n["demo"]["thanks"];
            m_Text.text = SingletonMonoBehaviour<LocalizationManager>.Instance.RewriteDescription(n["demo"]["demo-1"]);
            m_Discord.text = SingletonMonoBehaviour<LocalizationManager>.Instance.RewriteDescription(n["demo"]["discord"]);
            m_Steam.text = SingletonMonoBehaviour<LocalizationManager>.Instance.RewriteDescription(n["demo"]["steam"]);
        }
        
        public void Close()
        {
            m_CloseButton.DOKill();
            m_DiscordButton.DOKill();
            m_WishlistButton.DOKill();
            m_CloseButton.DOScale(Vector3.zero, .2f);
            m_DiscordButton.DOScale(Vector3.zero, .2f);
            m_WishlistButton.DOScale(Vector3.zero, .2f);
            
            m_Container.DOKill();
            m_Container.DOLocalMove(m_HiddenPlace.localPosition, .65f).SetEase(Ease.OutBack);
            m_Background.DOKill();
            // The fade starts at 0.5 s and lasts 0.3 s, so it ends at 0.8 s. That is the delay
            // given to CO_Close, and the 0.65 s container slide is also done by then.
            m_Background.DOFade(0, .3f).SetDelay(.5f);
            StartCoroutine(CO_Close(.8f));
        }

        /// <summary>
        /// Waits f seconds of scaled time, then deactivates the panel; the next activation reruns
        /// OnEnable.
        /// </summary>
        private System.Collections.IEnumerator CO_Close(float f)
        {
            yield return new WaitForSeconds(f);
            gameObject.SetActive(false);
        }
    }
}
