/*
 * Shows a short explanatory dialogue while piece movement is turned off, then turns movement back
 * on and records that the dialogue was seen. Start raises the tutorial canvas to sorting order 31,
 * lets its background take raycasts and fades it to 0.4, then reveals the panel after 0.5 s. Each
 * Next shows one more sentence. Past the last one it restores movement, sets
 * TutorialStockToBoard_Seen, unsubscribes from the tutorial manager and hides, which also disables
 * the tutorial canvas after 1.15 s.
 */
namespace Sytavio.CHE
{
    using Sytavio.Core;
    using DG.Tweening;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class TutorialStockToBoard : BaseTutorialBehaviourStep 
    {
        #region Event Methods
        protected override void Start()
        {
            m_Icon.localScale = Vector3.zero;
            m_Container.localScale = Vector3.zero;
            m_NextButton.localScale = Vector3.zero;
            StartCoroutine(CO_Appear(.5f));

            SingletonMonoBehaviour<TutorialManager>.Instance.Background.raycastTarget = true;
            SingletonMonoBehaviour<TutorialManager>.Instance.CanvasTutorial.GetComponent<Canvas>().sortingOrder = 31;
            SingletonMonoBehaviour<TutorialManager>.Instance.Background.DOKill();
            SingletonMonoBehaviour<TutorialManager>.Instance.Background.DOFade(.4f, .2f);

            // Movement stays off until Next runs past the last sentence, the only place that sets
            // CanMove back to true.
            SingletonMonoBehaviour<SelectionManager>.Instance.CanMove = false;
        }

        private IEnumerator CO_Appear(float delay)
        {
            yield return new WaitForSeconds(delay);

            // The panel rotates in from 20 degrees while the icon grows, with the god ray and halo
            // following 0.5 s later. After one more second the text container, first sentence and
            // Next button appear.
            transform.localRotation = Quaternion.Euler(0, 0, 20);
            transform.DOLocalRotate(Vector3.zero, .65f).SetEase(Ease.OutBack);
            m_Icon.DOScale(Vector3.one, .65f).SetEase(Ease.OutBack);
            m_GodRay.DOScale(Vector3.one, .65f).SetEase(Ease.OutBack).SetDelay(.5f);
            m_Halo.DOFade(.8f, .65f).SetEase(Ease.OutBack).SetDelay(.5f);
            yield return new WaitForSeconds(1);

            m_Container.DOScale(Vector3.one, .2f).SetEase(Ease.OutSine);
            ShowSentence();
            ShowNextButton();
        }

        #endregion

        #region Custom Methods
        public void Next()
        {
            // A call only advances while m_Clicked is clear.
            if(m_Clicked) return;
            m_Clicked = true;
            
            HideNextButton();

            Index++;

            // Index reaching the sentence count means every sentence has been shown, so the step
            // ends instead of showing text.
            if(Index >= m_Sentences.Length)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.CanMove = true;

                DataManager.Instance.Data.TutorialStockToBoard_Seen = true;
                SingletonMonoBehaviour<TutorialManager>.Instance.UnsubscribeToStockToBoardTutorial();
                Hide();
                return;
            }
            
            ShowNextButton();
            ShowSentence();
        }

        protected override void Hide()
        {
            base.Hide();
            SingletonMonoBehaviour<InterfaceManager>.Instance.DisableCanvasTutorial(1.15f);
        }
        #endregion
    }
}
