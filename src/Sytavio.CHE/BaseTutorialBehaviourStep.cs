/*
 * Base for tutorial steps that talk to the player through a speech bubble. ShowSentence puts the
 * localized sentence picked by Index into the text and punches the bubble. A press while the
 * typewriter still types finishes the text and brings the Next button at once; otherwise
 * ShowNextButton brings it after two seconds, and Hide shrinks everything and destroys the object.
 * Subclasses react through OnIndexChanged, which the Index setter calls only on a real change and
 * OnEnable calls once a second after each enable. m_Routine holds the one pending delayed show,
 * and every show, hide or skip stops it first. The IE_Focus coroutines move gamepad focus from the
 * tutorial's navigation layer to a board, shop or placement target.
 */
using System.Collections;
using System.Linq;
using Sytavio.Audio;
using Sytavio.CHE.GameSpecific;
using Sytavio.Core;
using DG.Tweening;
using Febucci.UI;
using Febucci.UI.Core;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Sytavio.Module.Audio;
namespace Sytavio.CHE {
    public abstract class BaseTutorialBehaviourStep : MonoBehaviour {
        [Header("SETTINGS")]
        private int _index = 0;

        [Header("REFERENCES")]
        [SerializeField] protected string[] m_Sentences;
        [SerializeField] protected TMP_Text m_Text;
        [SerializeField] protected TMP_Text m_NextText;
        [SerializeField] protected Transform m_Icon;
        [SerializeField] protected Transform m_Container;
        [SerializeField] protected Transform m_NextButton;
        [SerializeField] protected Transform m_GodRay;
        [SerializeField] protected Image m_Halo;
        [SerializeField] protected TypewriterByCharacter m_Typewriter;
        [SerializeField] protected float m_RotationSpeed = -20;

        protected TileBehaviour m_TutorialTile;
        protected BasePieceBehaviour m_CurrentPiece;
        [SerializeField] private NavigationLayer m_NavigationLayer;
        [SerializeField] private AutoLayoutRebuilder[] m_Rebuilders;
        private Coroutine m_Routine;

        /// <summary>
        /// Writing the same value again does nothing, so OnIndexChanged runs once per real change.
        /// </summary>
        protected int Index {
            get => _index;
            set {
                if (_index == value) {
                    return;
                }
                _index = value;
                OnIndexChanged();
            }
        }

        private NavigationLayer NavigationLayer => m_NavigationLayer;

        protected virtual void Start() { }

        /// <summary>
        /// Is true only on the frame of a press. Under the Gamepad scheme it comes from
        /// GamePadSelectionManager; otherwise it is the left mouse button going down this frame.
        /// </summary>
        protected bool PointerDown {
            get {
                if (ControlSchemeManager.CurrentControlScheme == EControlScheme.Gamepad) {
                    return GamePadSelectionManager.Instance.Down;
                } else {
                    return Input.GetMouseButtonDown(0);
                }
            }
        }

        private void OnEnable() {
            FocusTutorial();
            // OnIndexChanged runs one second after each enable even though Index has not changed,
            // so the step for the current Index starts without any write to Index.
            Invoke(nameof(OnIndexChanged), 1);
        }

        public void MoveIcon() {
            // The talk sound plays on the first call and on every third call after it (counter
            // values 0, 3, 6...). Each call kills the icon's running tweens first, so the new
            // random squash of 0.9 to 1.1 and tilt of -3 to 3 degrees replaces the last one.
            if (m_TalkIndex % 3 == 0) {
                AudioManager.Play(Audio.AudioEvents.SytavioTalk, false, Random.Range(0.8f, 1.2f));
            }
            m_TalkIndex++;
            m_Icon.DOKill();
            m_Icon.DOScale(new Vector3(Random.Range(0.9f, 1.1f), Random.Range(0.9f, 1.1f), 1), 0.1f).SetEase(Ease.OutBack);
            m_Icon.DORotate(new Vector3(0, 0, Random.Range(-3f, 3f)), 0.1f);
        }
        public void ResetIcon() {
            m_Icon.DOKill();
            m_Icon.DOScale(Vector3.one, 0.1f).SetEase(Ease.OutBack);
            m_Icon.DORotate(new Vector3(0, 0, 0), 0.1f);
        }

        int m_TalkIndex = 0;

        protected virtual void Update() {
            // A press while text is still typing finishes it at once and shows Next now. The
            // pending two-second show is stopped first so it cannot run a second time later.
            if (PointerDown && m_Typewriter.isShowingText) {
                if (m_Routine != null) {
                    StopCoroutine(m_Routine);
                }
                m_Typewriter.SkipTypewriter();
                ShowNextButtonInstant();
            }

            // Spins the ray around z at m_RotationSpeed degrees per second, so the default of -20
            // turns it 20 degrees a second in the negative direction.
            m_GodRay.transform.Rotate(Vector3.forward * Time.deltaTime * m_RotationSpeed);
        }

        protected void ShowSentence() {
            m_Container.DOKill();
            // Scale is reset before the punch, so a sentence shown during a punch starts from 1
            // rather than from a half-punched size.
            m_Container.localScale = Vector3.one;
            m_Container.DOPunchScale(Vector3.one * 0.1f, 0.25f, 10, 1).SetEase(Ease.OutBack);

            // Random.Range with ints excludes the upper bound, so the value is 0 or 1. The bubble
            // therefore starts tilted +2 or -2 degrees and eases back to 0 over 0.65 s.
            int rndFobValue = Random.Range(0, 2);
            int wobbleIntFactor = -1;
            if (rndFobValue == 0) {
                wobbleIntFactor = 1;
            }
            m_Container.localRotation = Quaternion.Euler(0, 0, 2 * wobbleIntFactor);

            m_Container.DOLocalRotate(Vector3.zero, 0.65f).SetEase(Ease.OutBack);
            // Index must lie inside m_Sentences. Each entry is a key into the localization's
            // tutorial table, not the sentence itself.
            m_Text.text = LocalizationManager.Instance.RewriteDescription(LocalizationManager.Instance.GetTraduction()["tutorial"][m_Sentences[Index]]);
            // The layouts are rebuilt after the text changes so that the rebuilders size to the
            // new sentence.
            RebuildLayout();
        }

        public void RebuildLayout() {
            foreach (var item in m_Rebuilders) {
                item.RebuildLayout();
            }
        }

        /// <summary>
        /// The shrink is staggered: bubble at once, icon after 0.4 s, halo after 0.8 s. Each takes
        /// 0.4 s, so the last one ends at 1.2 s, when the object is destroyed.
        /// </summary>
        protected virtual void Hide() {
            HideNextButton();
            m_Container.DOScale(Vector3.zero, 0.4f).SetEase(Ease.InBack);
            m_Icon.DOScale(Vector3.zero, 0.4f).SetEase(Ease.InBack).SetDelay(0.4f);
            m_Halo.transform.DOScale(Vector3.zero, 0.4f).SetEase(Ease.InBack).SetDelay(0.8f);
            Destroy(gameObject, 1.2f);
        }


        protected void HideNextButton() {
            // A pending delayed show is stopped here; otherwise it would scale the button back in
            // after it was hidden.
            if (m_Routine != null) {
                StopCoroutine(m_Routine);
            }
            m_NextButton.DOKill();
            m_NextButton.DOScale(Vector3.zero, 0.2f);
        }

        protected virtual void ShowNextButton() {
            if (m_Routine != null) {
                StopCoroutine(m_Routine);
            }
            // Calling again restarts the two-second wait instead of adding a second one.
            m_Routine = StartCoroutine(CO_ShowNextButton());
        }

        protected IEnumerator CO_ShowNextButton() {
            yield return new WaitForSeconds(2);
            ShowNextButtonInstant();
        }

        protected virtual void ShowNextButtonInstant() {
            m_NextButton.DOKill();
            m_NextButton.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
            // The button needs a Selectable on the same object as m_NextButton. m_Clicked goes
            // back to false each time the button appears, so a subclass checking it waits for a
            // click on this showing.
            EventSystem.current.SetSelectedGameObject(m_NextButton.GetComponent<Selectable>().gameObject);
            m_NextText.text = LocalizationManager.Instance.GetTraduction()["run-info"]["next"];
            m_Clicked = false;
        }

        protected bool m_Clicked;

        /// <summary>
        /// After delay, marks every tile the current piece can reach that holds another piece.
        /// m_TutorialTile ends as the last one found and keeps its old value if none is found.
        /// m_CurrentPiece must be set before this starts.
        /// </summary>
        protected IEnumerator CO_SelectPieceToCapture( bool showItIsTutorialize = true, float delay = 0.5f) {
            yield return new WaitForSeconds(delay);
            foreach (var item in m_CurrentPiece.GetTilesAvailable()) {
                if (item.Piece != null && item.Piece != m_CurrentPiece) {
                    m_TutorialTile = item;
                    
                    if (showItIsTutorialize) {
                        m_TutorialTile.Tutorialize();
                        
                    } else {
                        m_TutorialTile.IsTutorial = true;
                    }
                }
            }

        }

        protected virtual void OnIndexChanged() {
        }

        /// <summary>
        /// Disabling and then enabling makes the layer run OnDisable and OnEnable again, even when
        /// it was already enabled. With no layer assigned, nothing happens.
        /// </summary>
        protected void FocusTutorial() {
            if (!NavigationLayer) {
                return;
            }

            NavigationLayer.enabled = false;
            NavigationLayer.enabled = true;
        }

        protected void UnfocusTutorial() {
            if (!NavigationLayer) {
                return;
            }

            NavigationLayer.enabled = false;
        }

        /// <summary>
        /// Queues the given piece's tile in GamePadSelectionManager, then selects the first active
        /// board focus selectable after three frames. The tutorial layer is disabled first and
        /// stays disabled even when no board is found. With several board selectables,
        /// FindObjectsSortMode.None gives no set order, so any one of them may be chosen.
        /// </summary>
        protected IEnumerator IE_FocusBoard(BasePieceBehaviour piece = null) {
            
            if (piece) GamePadSelectionManager.Instance.QueueSelection(piece.CurrentTile);
            
            UnfocusTutorial();

            var board = FindObjectsByType<NavigationFocusSelectable>(FindObjectsInactive.Exclude, FindObjectsSortMode.None)
                .FirstOrDefault(s => s != null && s.GameplayArea == GameplayArea.Board)
                ;

            if (board == null) {
                yield break;
            }

            yield return null;
            yield return null;
            yield return null;

            EventSystem.current.SetSelectedGameObject(board.gameObject);
        }

        protected IEnumerator IE_FocusPlacementGo() {
            UnfocusTutorial();

            // ButtonReady is selected as a GameObject. A missing button ends the coroutine with
            // the layer left disabled.
            var button = CanvasPreparation.Instance.ButtonReady;
            if (!button) {
                yield break;
            }

            yield return null;
            yield return null;
            yield return null;

            EventSystem.current.SetSelectedGameObject(button);
        }

        protected IEnumerator IE_FocusShopGambit() {
            UnfocusTutorial();


            // The null-conditional covers a missing list and FirstOrDefault covers an empty one;
            // both end the coroutine.
            var gambit = ShopCanvas.Instance.GambitToBuyInstances?.FirstOrDefault();

            if (!gambit) {
                yield break;
            }

            yield return null;
            yield return null;
            yield return null;

            NavigationHelper.ClearNavigation(gambit.Selectable);
            EventSystem.current.SetSelectedGameObject(gambit.gameObject);
        }

        protected IEnumerator IE_FocusShopNextButton() {
            // The Selectable is looked up before the layer is disabled. GetComponentInChildren
            // also searches ButtonNext itself.
            var button = ShopCanvas.Instance.ButtonNext.GetComponentInChildren<Selectable>();
            UnfocusTutorial();
            if (!button) {
                yield break;
            }

            yield return null;
            yield return null;
            yield return null;

            NavigationHelper.ClearNavigation(button);
            EventSystem.current.SetSelectedGameObject(button.gameObject);
        }

        /// <summary>
        /// Among white pieces of the type, the highest on screen wins, with ties going to the
        /// leftmost. Positions are rounded to tenths, so y values of 2.04 and 1.96 both give 20 and
        /// count as one row, leaving x to decide. Returns null when no piece matches.
        /// </summary>
        protected BasePieceBehaviour GetFrontmostPiece(PieceType type) {
            return GameplayObjectsCache.Pieces
                .Where(p => p.GetPieceType(false) == type && p.PieceColor == PieceColor.WHITE)
                .OrderByDescending(x => Mathf.RoundToInt(x.transform.position.y * 10))
                .ThenBy(x => Mathf.RoundToInt(x.transform.position.x * 10))
                .FirstOrDefault();
        }
    }
}
