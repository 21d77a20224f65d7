/*
 * Runs a step-by-step shop tutorial popup. It animates in after a delay, dims the shared tutorial
 * background, and advances its sentence index on Next clicks or, at index 1, on a gambit purchase.
 * At set indices it adds temporary Canvas and GraphicRaycaster components with override sorting to
 * shop elements, so they draw above the dimmed background. It records them in a list that
 * ClearCanvas strips. From index 5 through 9 Update blinks the current outline. Losing destroys
 * the popup at once, while reaching board placement marks the shop tutorial done and hides it with
 * an animation.
 */
using System.Collections;
using System.Collections.Generic;
using Sytavio.Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class TutorialShopBehaviour : BaseTutorialBehaviourStep
    {
        [SerializeField] private Transform m_BackgroundHalo;
        /// <summary>
        /// The outline being blinked; Update does nothing for indices 5 to 9 while this is null.
        /// </summary>
        [SerializeField] private Outline m_CurrentOutline;
        [SerializeField] private bool m_ShowOutline;
        /// <summary>
        /// Seconds since the last blink toggle; reset to zero on each toggle.
        /// </summary>
        [SerializeField] private float m_Counter;

        /// <summary>
        /// Objects that received a temporary Canvas or raycaster; ClearCanvas removes those
        /// components and empties this list.
        /// </summary>
        private List<GameObject> m_CanvasObject = new List<GameObject>();

        #region Unity Lifecycle

        /// <summary>
        /// Icon, container and next button start at zero scale for CO_Appear to grow after 4
        /// seconds. The background fade is delayed 3.8s so the dimming begins just before the
        /// popup. Sorting order 22 keeps the tutorial canvas below shop elements raised to 23 or
        /// 24. The quit-shop button stays disabled until index 9.
        /// </summary>
        protected override void Start()
        {
            m_Icon.localScale = Vector3.zero;
            m_Container.localScale = Vector3.zero;
            m_NextButton.localScale = Vector3.zero;
            StartCoroutine(CO_Appear(4f));

            GameManager.Instance.onStateChanged += Behave;
            TutorialManager.Instance.Background.raycastTarget = true;
            TutorialManager.Instance.CanvasTutorial.GetComponent<Canvas>().sortingOrder = 22;

            TutorialManager.Instance.Background.DOKill();
            TutorialManager.Instance.Background.DOFade(0.6f, .2f).SetDelay(3.8f);
            TutorialManager.Instance.QuitShopButton.GetComponentInChildren<Selectable>().interactable = false;
        }

        /// <summary>
        /// Each manager is checked first, so teardown skips any that no longer exists.
        /// </summary>
        void OnDestroy()
        {
            if (TutorialManager.Instance)
                TutorialManager.Instance.Background.raycastTarget = false;

            if (GameManager.Instance) GameManager.Instance.onStateChanged -= Behave;
            if (GambitManager.Instance) GambitManager.Instance.OnBuyGambit -= _Next;
        }

        private void Behave(State state)
        {
            // Loss tears everything down without animation: stops the outline, strips added
            // canvases, snaps the background to transparent and destroys the popup.
            if(state == State.LOSE)
            {
                if(m_CurrentOutline)
                {
                    m_CurrentOutline.enabled = false;
                    m_CurrentOutline = null;
                }
                ClearCanvas();
                TutorialManager.Instance.Background.DOKill();
                TutorialManager.Instance.Background.DOFade(0, 0);
                Destroy(gameObject);
                return;
            }

            // Board placement ends the shop phase, so the tutorial is recorded as done and hidden
            // with its animation.
            if (state == State.BOARD_PLACEMENT)
            {
                ChessDataManager.Instance.ShopTutorialDone = true;
                Hide();
            }
        }

        /// <summary>
        /// Timing with Start's 4s delay: the rotation and icon pop run from 4s. The god ray, halo
        /// and background halo follow 0.5s later. The container, sentence and next button appear at
        /// 5s.
        /// </summary>
        IEnumerator CO_Appear(float delay)
        {
            yield return new WaitForSeconds(delay);
            transform.localRotation = Quaternion.Euler(0, 0, 20);
            transform.DOLocalRotate(Vector3.zero, 0.65f).SetEase(Ease.OutBack);

            m_Icon.DOScale(Vector3.one, 0.65f).SetEase(Ease.OutBack);
            m_GodRay.DOScale(Vector3.one, 0.65f).SetDelay(0.5f).SetEase(Ease.OutBack);
            m_Halo.DOFade(0.8f, 0.65f).SetDelay(0.5f).SetEase(Ease.OutBack);
            m_BackgroundHalo.DOScale(Vector3.one, 0.65f).SetDelay(0.5f).SetEase(Ease.OutBack);

            yield return new WaitForSeconds(1f);

            m_Container.DOScale(Vector3.one, 0.2f).SetEase(Ease.InBack);

            ShowSentence();
            ShowNextButton();
        }

        protected override void Update()
        {
            base.Update();

            // Index 6 appears twice, so the covered range is 5 through 9.
            if (Index == 5 || Index == 6 || Index == 6 || Index == 7 || Index == 8 || Index == 9)
            {
                if (m_CurrentOutline == null)
                    return;

                m_Counter += Time.deltaTime;

                // A toggle every 0.5s gives one full on and off blink per second; any overshoot
                // past 0.5 is discarded by the reset.
                if (m_Counter >= 0.5f)
                {
                    m_Counter = 0;
                    m_ShowOutline = !m_ShowOutline;

                    if (m_ShowOutline)
                    {
                        ShowOutline();
                        return;
                    }

                    HideOutline();
                }
            }
        }

        private void ShowOutline()
        {
            m_CurrentOutline.enabled = true;
        }

        private void HideOutline()
        {
            m_CurrentOutline.enabled = false;
        }

        /// <summary>
        /// Declared with new, so it replaces the base Next only when called through this type.
        /// </summary>
        public new void Next()
        {
            // Blocks repeated clicks; _Next clears this flag so a purchase can advance the step.
            if (m_Clicked)
            {
                return;
            }

            m_Clicked = true;

            HideNextButton();
            Index++;

            // Index 1: the shop gambit parent and reroll button get their own canvases at order
            // 23, above the tutorial canvas at 22. Only the gambit parent gets a raycaster.
            if (Index == 1)
            {
                TutorialManager.Instance.GetTutorialGambit().Tutorialize();

                //Tutorial raycast strategy + sorting layer
                var gambitParentCanvas = TutorialManager.Instance.ShopGambitParent.gameObject.AddComponent<Canvas>();
                gambitParentCanvas.overrideSorting = true;
                gambitParentCanvas.sortingOrder = 23;
                TutorialManager.Instance.ShopGambitParent.gameObject.AddComponent<GraphicRaycaster>();

                var rerollCanvas = TutorialManager.Instance.RerollButton.gameObject.AddComponent<Canvas>();
                rerollCanvas.overrideSorting = true;
                rerollCanvas.sortingOrder = 23;

                m_CanvasObject.Add(gambitParentCanvas.gameObject);
                m_CanvasObject.Add(rerollCanvas.gameObject);

                // With the next button suppressed at index 1, buying a gambit is what advances to
                // index 2.
                GambitManager.Instance.OnBuyGambit += _Next;
            }


            // Unsubscribing here stops later purchases from advancing the tutorial.
            if (Index == 2)
            {
                if (GambitManager.Instance)
                {
                    GambitManager.Instance.OnBuyGambit -= _Next;
                }
                ClearCanvas();
            }

            // Index 5 raises the tutorial canvas to 23 and puts the token at 31 above it, then
            // makes the token outline the one that blinks.
            if (Index == 5)
            {
                TutorialManager.Instance.CanvasTutorial.GetComponent<Canvas>().sortingOrder = 23;
                var tokenCanvas = TutorialManager.Instance.OutlineToken.gameObject.AddComponent<Canvas>();
                TutorialManager.Instance.OutlineToken.gameObject.AddComponent<GraphicRaycaster>();
                tokenCanvas.overrideSorting = true;
                tokenCanvas.sortingOrder = 31;
                m_CanvasObject.Add(tokenCanvas.gameObject);

                m_CurrentOutline = TutorialManager.Instance.OutlineToken;
            }

            // ClearCanvas's Destroy calls take effect at end of frame. The coroutine waits a frame
            // before adding the new components.
            if(Index == 7)
            {
                ClearCanvas();
                StartCoroutine(CO_OutlineUpgrade());
            }

            // Index 9 suppresses the next button and enables the quit-shop button at 0.75 scale,
            // leaving that button as the way forward.
            if(Index == 9)
            {
                ClearCanvas();
                StartCoroutine(CO_OutlineQuitShop());
                TutorialManager.Instance.QuitShopButton.DOScale(Vector3.one * 0.75f, 0.65f);
                TutorialManager.Instance.QuitShopButton.GetComponentInChildren<Selectable>().interactable = true;
            }


            // Past the last sentence, for example index 10 with 10 sentences, highlights are
            // removed and the outline stopped; no new sentence or button is shown.
            if (Index >= m_Sentences.Length)
            {
                ClearCanvas();
                m_CurrentOutline.enabled = false;
                m_CurrentOutline = null;
                return;
            }

            ShowNextButton();
            ShowSentence();
        }

        void _Next()
        {
            m_Clicked = false;
            Next();
        }

        /// <summary>
        /// At indices 1 and 9 the player must act on the shop itself, so no next button appears.
        /// </summary>
        protected override void ShowNextButton()
        {
            if (Index == 1)
                return;
            if (Index == 9)
                return;

            base.ShowNextButton();
        }

        protected override void ShowNextButtonInstant()
        {
            if (Index == 1)
                return;
            if (Index == 9)
                return;

            base.ShowNextButtonInstant();
        }

        /// <summary>
        /// Turns off the previous outline before switching the blink target to the quit-shop
        /// outline at sorting order 24.
        /// </summary>
        IEnumerator CO_OutlineQuitShop()
        {
            yield return null;
            m_CurrentOutline.enabled = false;
            m_CurrentOutline = null;

            m_CurrentOutline = TutorialManager.Instance.OutlineQuitShop;
            var btnCanvas = TutorialManager.Instance.OutlineQuitShop.gameObject.AddComponent<Canvas>();
            TutorialManager.Instance.OutlineQuitShop.gameObject.AddComponent<GraphicRaycaster>();
            btnCanvas.overrideSorting = true;
            btnCanvas.sortingOrder = 24;
            m_CanvasObject.Add(btnCanvas.gameObject);
        }

        /// <summary>
        /// Same handover as CO_OutlineQuitShop, targeting the upgrade outline.
        /// </summary>
        IEnumerator CO_OutlineUpgrade()
        {
            yield return null;
            m_CurrentOutline.enabled = false;
            m_CurrentOutline = null;

            m_CurrentOutline = TutorialManager.Instance.OutlineUpgrade;
            var btnCanvas = TutorialManager.Instance.OutlineUpgrade.gameObject.AddComponent<Canvas>();
            TutorialManager.Instance.OutlineUpgrade.gameObject.AddComponent<GraphicRaycaster>();
            btnCanvas.overrideSorting = true;
            btnCanvas.sortingOrder = 24;
            m_CanvasObject.Add(btnCanvas.gameObject);
        }

        /// <summary>
        /// The raycaster is removed before the Canvas because GraphicRaycaster requires a Canvas on
        /// the same object.
        /// </summary>
        private void ClearCanvas()
        {
            foreach (var go in m_CanvasObject)
            {
                if (go.GetComponent<GraphicRaycaster>() != null)
                    Destroy(go.GetComponent<GraphicRaycaster>());

                if (go.GetComponent<Canvas>() != null)
                    Destroy(go.GetComponent<Canvas>());
            }

            m_CanvasObject.Clear();
        }

        /// <summary>
        /// Staggered shrink: container at 0s, icon at 0.2s, and both halos at 0.4s, each lasting
        /// 0.4s. The last one ends at 0.8s, matching the Destroy delay.
        /// </summary>
        protected override void Hide()
        {
            m_CurrentOutline.enabled = false;
            m_CurrentOutline = null;
            HideNextButton();

            TutorialManager.Instance.Background.DOKill();
            TutorialManager.Instance.Background.DOFade(0f, .3f);

            m_Container.DOScale(Vector3.zero, 0.4f).SetEase(Ease.InBack);
            m_Icon.DOScale(Vector3.zero, 0.4f).SetDelay(0.2f).SetEase(Ease.InBack);
            m_Halo.transform.DOScale(0, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack);
            m_BackgroundHalo.transform.DOScale(0, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack);

            Destroy(gameObject, 0.8f);
        }

        #endregion

        /// <summary>
        /// Indices 0 and 2 return focus to the tutorial, index 1 focuses the shop gambit, and index
        /// 9 starts IE_FocusShopNextButton.
        /// </summary>
        protected override void OnIndexChanged()
        {
            if (Index == 0)
            {
                FocusTutorial();
            }

            if (Index == 1)
            {
                StartCoroutine(IE_FocusShopGambit());
            }

            if (Index == 2)
            {
                FocusTutorial();
            }

            if(Index == 9)
            {
                StartCoroutine(IE_FocusShopNextButton());
            }
        }
    }
}
