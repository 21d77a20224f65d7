/*
 * Drives a row of bulbs with one of two effects. The first is a chase coroutine that lights the
 * bulbs one after another, can walk back down in ping-pong mode, and can repeat. The second is a
 * blink tween that toggles every bulb every half second. StopAllEffects is the shared reset that
 * cancels whichever effect is active before another starts. In shop mode the chase restarts each
 * time the object is enabled. Any of the four events subscribed in Start switches the chase to a
 * shorter delay and to lighting pairs of bulbs for 0.6 seconds, after which ResetSpeed restores
 * the delay captured in Start.
 */
using System.Collections;
using System.Collections.Generic;
using Sytavio.Core;
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class LightBulbManager : MonoBehaviour
    {
        [SerializeField] private List<LightBulbBehaviour> m_LightBulbs = new List<LightBulbBehaviour>();
        [SerializeField] private float m_DelayBetweenLights = 0.08f;
        /// <summary>
        /// Restored by ResetSpeed. It is overwritten with the inspector delay in Start only when
        /// m_IsShop is set.
        /// </summary>
        private float m_DefaultDelayBetweenLight = 0.08f;
        /// <summary>
        /// Delay used in place of m_DelayBetweenLights while a speed-up is active.
        /// </summary>
        [SerializeField] private float m_ShopLight = 0.02f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private bool m_PingPong;
        [SerializeField] private bool m_IsShop;
        
        
        
        /// <summary>
        /// Handle to the running chase coroutine so that StopSequence and StopAllEffects can stop
        /// it.
        /// </summary>
        private Coroutine m_LightRoutine;
        private Tween m_GlobalBlinkTween;
        /// <summary>
        /// Loop condition of the chase coroutine. While it is false, StopSequence does nothing.
        /// </summary>
        private bool   m_IsRunning;
        /// <summary>
        /// Read at the start of each pass, so a change partway through a pass only applies from the
        /// next pass.
        /// </summary>
        private bool   m_IsSpeedUp;
        private bool   m_CurrentBlinkState;
        
        // -------------------- public --------------------

        public float DelayBetweenLights { get => m_DelayBetweenLights; set => m_DelayBetweenLights = value; }
        public List<LightBulbBehaviour> LightBulbs { get => m_LightBulbs; set => m_LightBulbs = value; }

        private void Start()
        {
            if (m_IsShop)
            {
                // Captures the inspector delay before any speed-up overwrites DelayBetweenLights,
                // so that ResetSpeed has a value to return to.
                m_DefaultDelayBetweenLight = m_DelayBetweenLights;
                
                SingletonMonoBehaviour<PieceManager>.Instance.OnBuyPiece          += HandleBuy;
                SingletonMonoBehaviour<GambitManager>.Instance.OnBuyGambit         += HandleBuy;
                SingletonMonoBehaviour<ChessDataManager>.Instance.OnTokenBuy       += HandleBuy;
                SingletonMonoBehaviour<ChessDataManager>.Instance.OnIncreasePieceLimit  += HandleBuy;
            }
        }

        private void OnDestroy()
        {
            // Killed first because the tween loops forever on unscaled time and would otherwise
            // keep calling ToggleAllLights.
            if (m_GlobalBlinkTween != null && m_GlobalBlinkTween.IsActive()) m_GlobalBlinkTween.Kill();
            if (m_IsShop)
            {
                // Each singleton is checked before unsubscribing because it may already be gone
                // during teardown.
                if (SingletonMonoBehaviour<PieceManager>.Instance)
                {
                    SingletonMonoBehaviour<PieceManager>.Instance.OnBuyPiece         -= HandleBuy;
                    
                }
                if (SingletonMonoBehaviour<GambitManager>.Instance)
                {
                    SingletonMonoBehaviour<GambitManager>.Instance.OnBuyGambit        -= HandleBuy;
                }

                if (SingletonMonoBehaviour<ChessDataManager>.Instance)
                {
                    SingletonMonoBehaviour<ChessDataManager>.Instance.OnIncreasePieceLimit -= HandleBuy;
                    SingletonMonoBehaviour<ChessDataManager>.Instance.OnTokenBuy      -= HandleBuy;

                }
            }
            
        }

        /// <summary>
        /// The three overloads match the different signatures of the subscribed events. Each
        /// ignores its argument and funnels into _HandleBuy.
        /// </summary>
        private void HandleBuy(PieceType a)
        {
            _HandleBuy();
        }
        private void HandleBuy()
        {
            _HandleBuy();
        }
        private void HandleBuy(TokenType a)
        {
            _HandleBuy();
        }

        void _HandleBuy()
        {
            m_IsSpeedUp = true;
            // Cancels the pending ResetSpeed, so every new event restarts the 0.6 s window. For
            // example, events at t=0 and t=0.4 reset the speed at t=1.0.
            CancelInvoke();
            DelayBetweenLights = m_ShopLight;
            
            Invoke("ResetSpeed", .6f);
        }

        void ResetSpeed()
        {
            m_IsSpeedUp = false;
            DelayBetweenLights = m_DefaultDelayBetweenLight;
        }

        private void OnEnable()
        {
            if (m_IsShop)
            {
                // StopSequence returns early when nothing is running, so this pair always ends
                // with a fresh chase starting from the first bulb.
                StopSequence();
                StartSequence();
            }
        }

        /* ---------- lecture en boucle ---------- */
        public void StartSequence()
        {
            // Clears any earlier chase or blink tween, and m_IsRunning with it, before the new
            // coroutine starts.
            StopAllEffects();
            m_IsRunning    = true;
            m_LightRoutine = StartCoroutine(CO_LightSequence());
        }

        public void StopSequence()
        {
            if (!m_IsRunning) return;
            m_IsRunning = false;
            if (m_LightRoutine != null) StopCoroutine(m_LightRoutine);
            foreach (var bulb in LightBulbs) bulb.LightOff();
        }

        /* ---------- implémentation de la séquence ---------- */
        private IEnumerator CO_LightSequence()
        {
            while (m_IsRunning)
            {
                if (m_IsSpeedUp)
                {
                    // Fast mode lights two bulbs per wait. With 7 bulbs i takes 0, 2, 4 and 6
                    // (four waits), and the last step lights only bulb 6.
                    for (int i = 0; i < LightBulbs.Count; i+= 2)
                    {
                        LightBulbs[i].LightUp();

                        if (i + 1 < LightBulbs.Count)
                        {
                            LightBulbs[i + 1].LightUp();
                        }
                        
                        // DelayBetweenLights is read on every step, so a speed change applies from
                        // the next step.
                        yield return new WaitForSeconds(DelayBetweenLights);
                    }
                }
                else
                {
                    for (int i = 0; i < LightBulbs.Count; i++)
                    {
                        LightBulbs[i].LightUp();
                        yield return new WaitForSeconds(DelayBetweenLights);
                    }
                }
                

                if (m_PingPong)
                {
                    // Walks back from the second-to-last bulb to index 1, leaving out both ends.
                    // With 5 bulbs this lights 3, 2 and 1. With fewer than 3 bulbs it does
                    // nothing.
                    for (int i = LightBulbs.Count - 2; i >= 1; i--)
                    {
                        LightBulbs[i].LightUp();
                        yield return new WaitForSeconds(DelayBetweenLights);
                    }
                }
                if (!m_Loop) break;
            }
            // Reached only through the break above or after StopSequence clears the flag.
            m_IsRunning = false;
        }

        /* ---------- ON / OFF instantanés ---------- */
        public void LightOnAll()
        {
            StopAllEffects();
            foreach (var bulb in LightBulbs) bulb.LightUp();

            // The state starts false while every bulb is already lit. The first toggle at 0.5 s
            // therefore lights them again, and they first go dark at the second toggle, one second
            // in.
            m_CurrentBlinkState = false;
            // The zero-argument delayed call repeats endlessly every 0.5 s on unscaled time, so it
            // keeps blinking when Time.timeScale is 0.
            m_GlobalBlinkTween = DOVirtual.DelayedCall(.5f, ToggleAllLights, true)
                                          .SetLoops(-1)
                                          .SetEase(Ease.Linear)
                                          .SetUpdate(true);
        }

        private void ToggleAllLights()
        {
            m_CurrentBlinkState = !m_CurrentBlinkState;
            if (m_CurrentBlinkState)
                foreach (var bulb in LightBulbs)
        
        
                    bulb.LightUp();
            else
                foreach (var bulb in LightBulbs)
        
        
                    bulb.LightOff();
                }

        public void StopAllLights()
        {
            StopAllEffects();
            foreach (var bulb in LightBulbs) bulb.LightOff();
        }

        /* ---------- outils privés ---------- */
        private void StopAllEffects()
        {
            // Only stops the effects and clears their handles; the bulbs keep their current state.
            // StopAllLights and StopSequence turn them off themselves.
            if (m_LightRoutine != null)
            {
                StopCoroutine(m_LightRoutine);
                m_LightRoutine = null;
            }

            if (m_GlobalBlinkTween != null && m_GlobalBlinkTween.IsActive())
            {
                m_GlobalBlinkTween.Kill();
                m_GlobalBlinkTween = null;
            }
            m_IsRunning = false;
        }
    }
}
