/*
 * Plays a damped vertical wobble on a tile, starting downward, unless the parent TileBehaviour
 * reports HasFell. Trigger, from the context menu, passes this component to
 * ShockWaveManager.StartWave. TriggerWave runs the wobble with a DOVirtual tween.
 */
using Sytavio.Core;
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class TileWaveBehaviour : MonoBehaviour
    {
        [SerializeField] private int m_Oscillations = 3;
        [SerializeField] private float m_Damping = 2f;

        private Tween m_ActiveTween;
        private Vector3 m_BasePosition;
        private TileBehaviour m_Tile;

        private void Awake()
        {
            // The base is the parent's origin, not the position set in the scene; every wave and
            // its completion return the tile there.
            m_BasePosition = Vector3.zero;
            m_Tile = GetComponentInParent<TileBehaviour>();
        }

        [ContextMenu("TRIGGER")]
        public void Trigger()
        {
            SingletonMonoBehaviour<ShockWaveManager>.Instance.StartWave(this);
        }

        public void TriggerWave(float intensity, float duration, float delay)
        {
            if (m_Tile.HasFell)
                return;

            // A new wave cancels the running one and restarts from rest, so waves never add up.
            m_ActiveTween?.Kill();
            transform.localPosition = m_BasePosition;

            m_ActiveTween = DOVirtual.Float(0f, 1f, duration, (t) =>
            {
                float wave = t * m_Oscillations * 2 * Mathf.PI;
                float dampFactor = Mathf.Exp(-m_Damping * t);
                // With 3 oscillations and damping 2, at t = 1/12 the wave is π/2, so the tile dips
                // about 0.85 × intensity below base. By t = 1 the envelope is e^-2 ≈ 0.14.
                float y = -Mathf.Sin(wave) * intensity * dampFactor;
                transform.localPosition = m_BasePosition + Vector3.up * y;
            })
            .SetEase(Ease.Linear)
            .SetDelay(delay)
            .OnComplete(() => transform.localPosition = m_BasePosition);
        }
    }
}
