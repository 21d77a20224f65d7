/*
 * Drives a placed gambit object in the scene. On Start it subscribes to game, interface and boss
 * events, and it records its ID whenever a boss is won or the game reaches the result state. It
 * raises or lowers its draw order to stand out on the gachapon screen, and it removes itself on
 * loss, result or piece selection, and on restart or return to menu. OnDestroy removes the same
 * handlers, and each group is guarded by a check that its manager still exists. OnEnable and
 * OnDisable keep the gambit listed in GameplayObjectsCache while it is active.
 */
using Sytavio.Audio;
using Sytavio.Core;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using Sytavio.Module.Audio;
namespace Sytavio.CHE
{
    public class GambitBehaviour : MonoBehaviour
    {
        #region UNITY COMPONENT
        [SerializeField] private SpriteRenderer m_Sprite;
        /// <summary>
        /// Overlay that copies the main sprite in Start and is faded in and out by HighlightEffect.
        /// </summary>
        [SerializeField] private SpriteRenderer m_SpriteHighlight;
        [SerializeField] private ParticleSystem m_PS_Trigger;
        /// <summary>
        /// Canvases whose sorting order moves together with the main sprite when the gambit is
        /// focused or unfocused.
        /// </summary>
        [SerializeField] private Canvas[] m_CNV_ToFocusOn;
        [SerializeField] private SO_Gambit m_Info;
        #endregion
        #region VARIABLE
        #endregion
        /// <summary>
        /// Turned on by CO_Initialize 0.6 seconds after Start; the null check there lets this field
        /// stay unassigned.
        /// </summary>
        [SerializeField] private Collider2D m_Collider;
        #region FEEDBACK
        [Header("NOPE FEEDBACK")]
        [SerializeField] private ParticleSystem m_Nope;
        [SerializeField] private Sytavio.Widgets.FloatingTextSpawner m_NopeSpawner;
        [Header("> Chaos")]
        [SerializeField] protected ParticleSystem PS_Chaos_Nope;
        [Header("> Sell")]
        [SerializeField] private UIFillController m_SellFillController;
        #endregion
        #region ACCESSOR
        public SO_Gambit Info { get => m_Info; set => m_Info = value; }
        public UIFillController SellFillController
        {
            get => m_SellFillController;

            set => m_SellFillController = value;
        }
        #endregion
        #region FLOOR
        #endregion

        #region METHODS
        protected virtual void Start()
        {
            // Replaces any serialized value with the first UIFillController found on this object
            // or its children.
            m_SellFillController = GetComponentInChildren<UIFillController>();

            // Keeps the highlight overlay identical to the visible sprite so the flash in
            // HighlightEffect lines up with it.
            m_SpriteHighlight.sprite = m_Sprite.sprite;
            GameManager.Instance.onStateChanged += Behave;
            GameManager.Instance.OnBackToMenuFromPause += DestroyWithDelay;
            InterfaceManager.Instance.OnQuickRestart += DestroyWithDelay;
            BossSubscribe();
            //Gachapon
            InterfaceManager.Instance.OnGachaponAnimationEnd += Focus;
            // A gambit spawned while the game is already in gachapon is lifted by 100 at once.
            // Behave's SHOP case lowers it again when the game moves from gachapon to the shop.
            if (GameManager.Instance.CurrentState == State.GACHAPON) HighlightSortingOrder();
            StartCoroutine(CO_Initialize(0.6f));
        }
        protected void BossSubscribe()
        {
            // State changes are filtered by the overload below, so only reaching RESULT counts.
            // Each boss win event records the ID directly.
            GameManager.Instance.onStateChanged += AddToValidatedGambit;
            BossManager.Instance.onWinComputer += AddToValidatedGambit;
            BossManager.Instance.onWinGeisha += AddToValidatedGambit;
            BossManager.Instance.onWinMask += AddToValidatedGambit;
            BossManager.Instance.onWinPhantom += AddToValidatedGambit;
            BossManager.Instance.onWinClock += AddToValidatedGambit;
            BossManager.Instance.onWinFish += AddToValidatedGambit;
            BossManager.Instance.onWinDeer += AddToValidatedGambit;
            BossManager.Instance.onWinFinal += AddToValidatedGambit;
        }

        /// <summary>
        /// Appends this gambit's Info.ID to the saved collection each time one of the subscribed
        /// events fires.
        /// </summary>
        private void AddToValidatedGambit() => DataManager.Instance.Data.GambitUsedToWinABoss.Add(Info.ID);

        private void OnEnable()
        {
            GameplayObjectsCache.Publish(this);
        }

        private void OnDisable()
        {
            GameplayObjectsCache.Unpublish(this);
        }

        protected virtual void OnDestroy()
        {
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= AddToValidatedGambit;
                GameManager.Instance.OnBackToMenuFromPause -= DestroyWithDelay;
                GameManager.Instance.onStateChanged -= Behave;
            }

            if (InterfaceManager.Instance)
            {
                InterfaceManager.Instance.OnQuickRestart -= DestroyWithDelay;
                InterfaceManager.Instance.OnGachaponAnimationEnd -= Focus;
            }

            if (BossManager.Instance)
            {
                BossManager.Instance.onWinComputer -= AddToValidatedGambit;
                BossManager.Instance.onWinGeisha -= AddToValidatedGambit;
                BossManager.Instance.onWinMask -= AddToValidatedGambit;
                BossManager.Instance.onWinPhantom -= AddToValidatedGambit;
                BossManager.Instance.onWinClock -= AddToValidatedGambit;
                BossManager.Instance.onWinFish -= AddToValidatedGambit;
                BossManager.Instance.onWinDeer -= AddToValidatedGambit;
                BossManager.Instance.onWinFinal -= AddToValidatedGambit;
            }
        }

        private void AddToValidatedGambit(State state)
        {
            // Only a change into RESULT records the gambit; every other state is ignored.
            if (state == State.RESULT) AddToValidatedGambit();
        }

        private void HighlightSortingOrder()
        {
            // Adding 100 lifts the sprite and canvases above neighbours with the same base order.
            // Unfocus subtracts the same amount, so each raise needs a matching Unfocus to return
            // to the base order.
            m_Sprite.sortingOrder += 100;
            foreach (Canvas CNV in m_CNV_ToFocusOn)
            {
                CNV.sortingOrder += 100;
            }
        }
        private void Focus()
        {
            m_Sprite.sortingOrder += 100;
            foreach (Canvas CNV in m_CNV_ToFocusOn)
            {
                CNV.sortingOrder += 100;
            }
        }
        private void Unfocus()
        {
            m_Sprite.sortingOrder -= 100;
            foreach (Canvas CNV in m_CNV_ToFocusOn)
            {
                CNV.sortingOrder -= 100;
            }
        }
        IEnumerator CO_Initialize(float delay)
        {
            yield return new WaitForSeconds(delay);
            if (m_Collider) m_Collider.enabled = true;
        }
        public void SetVisualOnFirstPlace()
        {
            Focus();
        }
        public void SetVisualOnDefault()
        {
            Unfocus();
        }
        private void Behave(State state)
        {
            // Changes coming out of pause or the run info screen are ignored, so resuming never
            // destroys or unfocuses the gambit.
            if (GameManager.Instance.PreviousState == State.PAUSE
                       || GameManager.Instance.PreviousState == State.RUN_INFO)
                return;

            switch (state)
            {
                case State.LOSE:
                case State.RESULT:
                case State.PIECE_SELECTION:
                    DestroyWithDelay();
                    break;

                case State.SHOP:
                    // Undoes the +100 applied while the gambit was shown during gachapon.
                    if (GameManager.Instance.PreviousState == State.GACHAPON)
                    {
                        Unfocus();
                    }
                    break;

                default: break;
            }
        }
        private void DestroyWithDelay()
        {
            // Destruction is scheduled 0.1 seconds later rather than done immediately.
            Destroy(gameObject, 0.1f);
        }

        public void HighlightEffect()
        {
            m_PS_Trigger.Play();
            // The fade to full alpha takes 0.5 s, and the fade out starts after a 0.5 s delay and
            // takes 0.2 s, so the overlay flashes for about 0.7 s.
            m_SpriteHighlight.DOFade(1f, 0.5f);
            // Killing running transform tweens and resetting the scale stops repeated triggers
            // from stacking punch scales.
            transform.DOKill();
            transform.localScale = Vector3.one;
            transform.DOPunchScale(Vector3.one * 0.2f, 0.5f);
            m_SpriteHighlight.DOFade(0, 0.2f).SetDelay(0.5f);
        }
        public virtual void Sell()
        {
            // In chaos mode, selling is refused with a cancel sound and a particle burst. The
            // object and coins are left untouched.
            if (ChaosModeManager.Instance.ChaosModeActive == true)
            {
                AudioManager.Play(AudioEvents.Cancel, pitch: UnityEngine.Random.Range(0.9f, 1.1f));
                PS_Chaos_Nope.Play();
                return;
            }

            AudioManager.Play(AudioEvents.Sell, pitch: UnityEngine.Random.Range(0.9f, 1.1f));

            // The price is shown as a money animation at this position and added to the coins.
            // Listeners get this instance before the object is destroyed.
            var sellPrice = SellManager.Instance.GetSellPriceGambit(Info);
            MoneyAnimationManager.Instance.SpawnMoney(transform, sellPrice);
            ChessDataManager.Instance.IncreaseCoin(sellPrice);

            SellManager.Instance.OnSellGambit?.Invoke(this);
            Destroy(gameObject);
        }
        public void Nope()
        {
            m_Nope.Play();
            // The refusal text is looked up under gambit-feedback in the current translation.
            m_NopeSpawner.Spawn((string)LocalizationManager.Instance.GetTraduction()["gambit-feedback"]["nope"]);
        }
        public void MinirookDeny()
        {
            m_Nope.Play();
            m_NopeSpawner.Spawn((string)LocalizationManager.Instance.GetTraduction()["gambit-feedback"]["mini-rook"]);
        }
        #endregion
    }
}
