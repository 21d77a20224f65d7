/*
 * Drives the fish boss, whose moods are short DOTween sequences on its halo, light, eyes and body.
 * Start hooks base-class handlers to the capture events of the enemy and selection managers and to
 * game state changes, and OnDestroy removes the same handlers. Start then either shows the boss at
 * once or plays a timed intro that ends in Appear. On each enemy capture, Power eats one piece
 * from the stock. Happy, Think and Sad each run once until the shared Reset coroutine clears their
 * flags 1.5 seconds later and returns to Idle, and Die plays a final sequence before destroying
 * the object.
 */
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace Sytavio.CHE 
{
    public class Fish_BossBehaviour : BaseBossBehaviour
    {
        [SerializeField] private SpriteRenderer[] m_Renderers;
        [SerializeField] private SpriteRenderer[] m_Eyes;
        [SerializeField] private SpriteRenderer m_Halo;
        [SerializeField] private SpriteRenderer m_Light;
        [SerializeField] private Transform[] m_BodyToShake;
        [SerializeField] private FishBoss_Head m_BossHead;
        [SerializeField] private ParticleSystem m_BubbleAppear;
        [SerializeField] private GameObject m_PS_BubblePiece;
        [SerializeField] private GameObject m_PS_ChessPieceDestroyed;

        /// <summary>
        /// Handle of the pending CO_Reset. Each mood stops it before starting a new one, so only
        /// one reset is pending and the 1.5 second window always counts from the latest mood.
        /// </summary>
        private Coroutine Reset = null;

        protected override void Start()
        {
            DisableReset();

            // OnDestroy removes these handlers one for one, so a handler added here needs a
            // matching removal there.
            SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture += ChangeStateToHappy;
            SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture += Power;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += ChangeStateToSad;
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;

            DataManager.Instance.Data.Boss_Fish_Seen = true;

            InitializePostProcess();
            SetVignetteColor(Color.blue);
            ShowVignette(true);

            // A run resumed from load straight into INGAME skips the intro: the body and halo fade
            // in over 0.1 seconds, and EnableReset runs at once instead of 8 seconds into Appear.
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.LOAD_RUN
                && SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.INGAME)
            {
                AppearInstant();
                EnableReset();
            }
            else
            {
                m_BubbleAppear.Play();
                AudioManager.Play(AudioEvents.Boss_Fish_Appear);
                // Invoke finds Appear by name, so renaming that method breaks the intro without a
                // compile error. The boss stays hidden for these 4 seconds while the bubbles and
                // sound play.
                Invoke("Appear", 4f);
            }
        }

        /// <summary>
        /// Ignores the capture's arguments. Power walks Places in order, removes the first piece it
        /// finds and returns, so one capture eats at most one piece. An empty stock ends the call
        /// at once.
        /// </summary>
        private void Power(BasePieceBehaviour _, BasePieceBehaviour __, TileBehaviour ___)
        {
            if (SingletonMonoBehaviour<StockManager>.Instance.IsEmpty())
            {
                return;
            }

            TileBehaviour tile;
            foreach (TileBehaviour tileBehaviour in SingletonMonoBehaviour<StockManager>.Instance.Places)
            {
                if(tileBehaviour.Piece != null)
                {
                    tile = tileBehaviour;
                    // Clearing the selection keeps it from pointing at a piece that is about to be
                    // destroyed.
                    if(SingletonMonoBehaviour<SelectionManager>.Instance.CurrentPiece == tile.Piece)
                    {
                        SingletonMonoBehaviour<SelectionManager>.Instance.CurrentPiece = null;
                    }
                    // With its collider off, the piece can no longer be hit by 2D physics queries
                    // during the 0.4 seconds before it is destroyed.
                    tile.Piece.GetComponent<Collider2D>().enabled = false;
                    tile.Piece.VisualEffect.FishPower();
                    Instantiate(m_PS_BubblePiece, tile.Piece.transform.position, Quaternion.identity);
                    Instantiate(m_PS_ChessPieceDestroyed, tile.Piece.transform.position, Quaternion.identity);
                    Destroy(tile.Piece.gameObject, 0.4f);
                    // This delay matches the 0.4 second destroy delay above, so the two must
                    // change together.
                    SingletonMonoBehaviour<PieceManager>.Instance.OnFishEatPiece?.Invoke(0.4f);
                    // The tile is emptied at once, so checks of this tile during the 0.4 second
                    // delay already see no piece.
                    tile.Piece = null;
                    return;
                }
            }
        }

        protected override void OnDestroy()
        {
            // A destroyed Unity object tests false. Managers already torn down are therefore
            // skipped instead of being accessed.
            if (SingletonMonoBehaviour<EnemyManager>.Instance)
            {
                SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture -= ChangeStateToHappy;
                SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture -= Power;
            }
            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= ChangeStateToSad;
            }
            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Behave;
            }
            ResetVignetteValue(false);
            base.OnDestroy();
        }

        private void AppearInstant()
        {
            foreach (SpriteRenderer renderer in m_Renderers)
            {
                renderer.DOFade(1f, 0.1f);
            }
            m_Halo.DOFade(1f, 0.1f);
        }
        /// <summary>
        /// Timeline from this call: a camera shake starts, the halo fades in over 2 seconds, and
        /// the halo and light turn red from 2 to 3 seconds. At 3.5 the body fades in and the head
        /// crunches, and both lights return to white from 4 to 4.2. The name shows at 4.5, and
        /// EnableReset runs at 8. Counting the 4 second Invoke in Start, the body appears 7.5
        /// seconds after Start.
        /// </summary>
        protected override void Appear()
        {
            Shaker.Instance.Shake(3f, 0.1f, AnimationCurve.Linear(1f, 1f, 1f, 1f));
            m_Light.DOKill();
            m_Halo.DOKill();
            m_Halo.DOFade(1f, 2f);
            m_Halo.DOColor(Color.red, 1f).SetDelay(2f);
            m_Light.DOColor(Color.red, 1f).SetDelay(2f);
            foreach (SpriteRenderer renderer in m_Renderers)
            {
                renderer.DOFade(1f, 0.1f).SetDelay(3.5f);
            }
            Invoke("Crunch", 3.5f);
            Invoke("EnableReset", 8f);
            ShowName(4.5f);
            m_Halo.DOColor(Color.white, 0.2f).SetDelay(4f);
            m_Light.DOColor(Color.white, 0.2f).SetDelay(4f);
        }

        private void Crunch()
        {
            m_BossHead.Crunch();
        }

        /// <summary>
        /// Reached from CO_Reset once a mood has run out.
        /// </summary>
        protected override void Idle()
        {
            m_State = BossState.IDLE;
            m_Idle = true;
        }

        protected override void Happy()
        {
            // A repeated capture while the boss is happy returns here, so the flash does not
            // restart until CO_Reset clears the flag.
            if(m_IsHappy == true)
            {
                return;
            }

            AudioManager.Play(AudioEvents.Boss_Fish_Happy);
            m_State = BossState.HAPPY;
            m_IsHappy = true;
            OnHappy?.Invoke();
            m_Halo.DOKill();
            m_Light.DOKill();
            m_Halo.DOColor(Color.red, 0.2f);
            m_Light.DOColor(Color.red, 0.2f);
            foreach (SpriteRenderer renderer in m_Eyes)
            {
                renderer.DOKill();
                renderer.DOColor(Color.red, 0.2f);
                // The two tweens on each eye do not overlap: red runs from 0 to 0.2 seconds and
                // white from 1 to 1.2. CO_Reset then clears the flag at 1.5.
                renderer.DOColor(Color.white, 0.2f).SetDelay(1f);
            }
            m_Halo.DOColor(Color.white, 0.2f).SetDelay(1f);
            m_Light.DOColor(Color.white, 0.2f).SetDelay(1f);

            if(Reset != null)
            {
                StopCoroutine(Reset);
            }
            Reset = StartCoroutine(CO_Reset(1.5f));
        }

        /// <summary>
        /// Think only sets the state and its flag, with no visual tween, and shares the same 1.5
        /// second reset.
        /// </summary>
        protected override void Think()
        {
            if (m_IsThinking == true)
            {
                return;
            }

            m_State = BossState.THINK;
            m_IsThinking = true;
            if (Reset != null)
            {
                StopCoroutine(Reset);
            }
            Reset = StartCoroutine(CO_Reset(1.5f));
        }

        protected override void Sad()
        {
            if (m_IsSad == true)
            {
                return;
            }

            AudioManager.Play(AudioEvents.Boss_Fish_Sad);
            m_Halo.DOKill();
            // Halo and light flicker on the same schedule. Alpha reaches 0.4 by 0.1 seconds, 0.8
            // from 0.2 to 0.3, and 0.4 from 0.4 to 0.5, then returns to 1 from 0.6 to 1.2, so no
            // two steps overlap.
            m_Halo.DOFade(0.4f, 0.1f);
            m_Halo.DOFade(0.8f, 0.1f).SetDelay(0.2f);
            m_Halo.DOFade(0.4f, 0.1f).SetDelay(0.4f);
            m_Halo.DOFade(1f, 0.6f).SetDelay(0.6f);
            m_Light.DOKill();
            m_Light.DOFade(0.4f, 0.1f);
            m_Light.DOFade(0.8f, 0.1f).SetDelay(0.2f);
            m_Light.DOFade(0.4f, 0.1f).SetDelay(0.4f);
            m_Light.DOFade(1f, 0.6f).SetDelay(0.6f);
            foreach (SpriteRenderer renderer in m_Eyes)
            {
                renderer.DOKill();
                renderer.DOColor(Color.yellow, 0.2f);
                renderer.DOColor(Color.white, 0.2f).SetDelay(1f);
            }
            foreach (Transform body in m_BodyToShake)
            {
                body.DOKill();
                // Shakes each body part for 1 second with strength 0.5 and vibrato 100, fading the
                // shake out as it ends.
                body.DOShakePosition(1f, 0.5f, 100, 90f, false, true);
            }
            m_State = BossState.SAD;
            m_IsSad = true;
            // A SnakeWiggle2D under this boss subscribes to OnAngry.
            OnAngry?.Invoke();
            if (Reset != null)
            {
                StopCoroutine(Reset);
            }
            Reset = StartCoroutine(CO_Reset(1.5f));
        }

        /// <summary>
        /// Runs once: m_IsDead is set before OnDeath fires, so a call that comes back through a
        /// listener returns at this guard.
        /// </summary>
        protected override void Die()
        {
            if (m_IsDead == true)
            {
                return;
            }
            SingletonMonoBehaviour<BossManager>.Instance.onWinFish?.Invoke();
            m_State = BossState.DIE;
            AudioManager.Play(AudioEvents.Boss_Fish_Dead);
            foreach (Transform body in m_BodyToShake)
            {
                body.DOKill();
                body.DOShakePosition(1f, 0.5f, 100, 90f, false, true);
            }
            foreach (SpriteRenderer renderer in m_Eyes)
            {
                renderer.DOKill();
                renderer.DOColor(Color.black, 1f);
            }
            m_Halo.DOKill();
            m_Halo.DOFade(0f, 1f).SetDelay(1f);
            m_Light.DOKill();
            m_Light.DOFade(0f, 1f).SetDelay(1f);
            // Timeline: the eyes go black over 1 second, and the halo and light fade out from 1 to
            // 2 seconds. The body darkens from 1 to 1.6 and fades from 2 to 2.6, so the destroy at
            // 4 seconds comes after every tween has ended.
            foreach (SpriteRenderer renderer in m_Renderers)
            {
                renderer.DOColor(Color.black, 0.6f).SetDelay(1f);
                renderer.DOFade(0f, 0.6f).SetDelay(2f);
            }
            m_IsDead = true;
            OnDeath?.Invoke();

            Destroy(gameObject, 4f);
        }

        /// <summary>
        /// Clears all three mood flags together before returning to Idle, so after any mood the
        /// boss can react again in every mood.
        /// </summary>
        IEnumerator CO_Reset(float delay)
        {
            yield return new WaitForSeconds(delay);
            m_IsHappy = false;
            m_IsSad = false;
            m_IsThinking = false;
            Idle();
        }
    }
}
