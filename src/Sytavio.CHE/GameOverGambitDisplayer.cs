/*
 * Fills the end-of-run gambit slots from the gambit places and animates them in. Initialize must
 * run before Show. It first resets every displayer to the default sprite in white. It then pairs
 * m_Place and m_GambitDisplayer by index, so each place needs a displayer at the same index, and
 * displayers past the last place stay empty. Show scales the slots up one after another.
 */
using Sytavio.Audio;
using Sytavio.Module.Audio;
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GameOverGambitDisplayer : MonoBehaviour
    {
        [SerializeField] private EndOfRunGambitDisplayer[] m_GambitDisplayer;
        [SerializeField] private Sprite m_DefaultSprite;
        [SerializeField] private Color m_DefaultColor = Color.white;

        [SerializeField] private GambitPlaceBehaviour[] m_Place;

        public void Initialize()
        {
            ResetDisplay();
            SetUpGambit();
        }

        private void ResetDisplay()
        {
            foreach (var empty in m_GambitDisplayer)
            {
                empty.InitializeEmpty(m_DefaultSprite, Color.white);
            }
        }

        private void SetUpGambit()
        {
            for (var index = 0; index < m_Place.Length; index++)
            {
                var gambit = m_Place[index];
                if (gambit.CurrentGambit == null)
                {
                    // An empty place gets the serialized default color here, not the plain white
                    // that ResetDisplay used.
                    m_GambitDisplayer[index].InitializeEmpty(m_DefaultSprite, m_DefaultColor);
                }
                else
                {
                    m_GambitDisplayer[index].Initialize(gambit.CurrentGambit.Info);
                }
            }
        }

        public void Show(float delayTime = 0)
        {
            var index = 0;
            var index2 = 0;
            foreach (var gambit in m_GambitDisplayer)
            {
                if (gambit.Initialized)
                {
                    // Pitch rises only with filled slots, while the delay counts every slot: if
                    // slots 0 and 2 are filled, slot 2 plays at pitch 0.8 + 1/10 = 0.9 after 2 *
                    // 0.2 = 0.4 s plus delayTime.
                    AudioManager.Play(AudioEvents.WheelShowPiece, false, 0.8f + index2 / 10f, delay: index * 0.2f + delayTime);
                    index2++;
                }
                else AudioManager.Play(AudioEvents.Pop, delay: index * 0.2f + delayTime);

                gambit.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack).SetDelay(index * 0.2f + delayTime);
                index++;
            }
        }
    }
}
