/*
 * Plays an entrance animation for a chain, then lets the chain answer SelectionManager's
 * OnShakeChain event with a sound and a short shake. OnEnable clears m_CanBeMoved and schedules
 * Initialize, so any shake request during the intro is ignored. Start subscribes to the event and
 * OnDestroy unsubscribes.
 */
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class ChainsBehaviour : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer[] m_ChainsHighlight;
        [SerializeField] private Transform m_Transform;
        [SerializeField] private float m_Duration = 0.2f;
        [SerializeField] private float m_Strength = 1f;
        [SerializeField] private int m_Vibrato = 10;

        [SerializeField] private bool m_CanBeMoved;

        private void Start()
        {
            SingletonMonoBehaviour<SelectionManager>.Instance.OnShakeChain += ShakeChain;
        }

        private void OnDestroy()
        {
            // The Unity object check skips unsubscribing when the SelectionManager instance no
            // longer exists, for instance if it was destroyed first.
            if (SingletonMonoBehaviour<SelectionManager>.Instance)
                SingletonMonoBehaviour<SelectionManager>.Instance.OnShakeChain -= ShakeChain;
        }

        private void ShakeChain()
        {
            if (!m_CanBeMoved)
                return;

            // The pitch is randomized between 0.8 and 1.2, so repeated shakes do not sound
            // identical.
            AudioManager.Play(AudioEvents.ChainCantTake, pitch: Random.Range(0.8f, 1.2f));

            m_Transform.DOShakePosition(
            m_Duration,
            m_Strength,
            m_Vibrato,
            90f,
            false);
        }

        private void OnEnable()
        {
            m_CanBeMoved = false;
            AudioManager.Play(AudioEvents.ChainAppear, false, delay: 0.2f);
            // The chain starts at triple size and shrinks to normal over 0.4 s. The stronger
            // shake, with twice the duration and strength, is delayed 0.4 s so it begins when the
            // shrink ends.
            m_Transform.localScale = Vector3.one * 3f;
            m_Transform.DOScale(Vector3.one, 0.4f);
            m_Transform.DOShakePosition(
                m_Duration * 2f,
                m_Strength * 2f,
                m_Vibrato,
                90f,
                false).SetDelay(0.4f);

            foreach (var highlight in m_ChainsHighlight)
            {
                // DOKill stops any fade left running from an earlier enable before the highlight
                // is reset to opaque white.
                highlight.DOKill();
                highlight.color = Color.white;
                highlight.DOFade(0f, 0.4f).SetDelay(0.4f);
            }

            // 0.8 s is the 0.4 s delay plus the 0.4 s fade; with the default m_Duration of 0.2,
            // the intro shake also ends at 0.8 s.
            Invoke(nameof(Initialize), 0.8f);
        }

        private void Initialize()
        {
            m_CanBeMoved = true;
        }
    }
}
