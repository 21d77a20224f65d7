/*
 * Displays ChessDataManager.BribeCount and keeps it up to date. The count rises by one half a
 * second after any other gambit is sold, and it resets to zero when this gambit itself is sold or
 * when play moves from board placement into a game. Trigger runs when the EnemyManager reports a
 * bribe skip and replays the effect with a label refresh; Start writes the current count without
 * animation.
 */
using UnityEngine;
using Sytavio.Core;
using System.Collections;
using Sytavio.CHE;
using DG.Tweening;
using TMPro;

namespace Sytavio.CHE
{
    public class GambitBribe : BaseGambit
    {
        [SerializeField] private TMP_Text m_Text;

        private void Start()
        {
            SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit += Behave;
            SingletonMonoBehaviour<EnemyManager>.Instance.OnSkipThanksToBribe += Trigger;
            // The delegate type of each event picks the overload: the State version here, the
            // GambitBehaviour version for the sell event.
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;
            _UpdateText();
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<SellManager>.Instance)
            {
                SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit -= Behave;
            }
            if (SingletonMonoBehaviour<EnemyManager>.Instance)
            {
                SingletonMonoBehaviour<EnemyManager>.Instance.OnSkipThanksToBribe -= Trigger;
            }
            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Behave;
            }
        }

        private void Behave(State state)
        {
            if(state == State.INGAME && SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.BOARD_PLACEMENT)
            {
                // The reset happens only on the BOARD_PLACEMENT to INGAME transition, so other
                // changes into INGAME keep the count.
                SingletonMonoBehaviour<ChessDataManager>.Instance.BribeCount = 0;
                UpdateText();
            }
        }

        private void Behave(GambitBehaviour gambit)
        {
            // Selling this gambit clears the count without the delayed increment or a label
            // refresh.
            if(gambit == GetComponent<GambitBehaviour>())
            {
                SingletonMonoBehaviour<ChessDataManager>.Instance.BribeCount = 0;
                return;
            }
            StartCoroutine(CO_IncreaseValue());
        }

        private IEnumerator CO_IncreaseValue()
        {
            yield return new WaitForSeconds(0.5f);

            SingletonMonoBehaviour<ChessDataManager>.Instance.BribeCount+=1;
            UpdateText();
            m_FeedbackIncrementor.Spawn("+1");
            m_FeedbackIncrementor.IncrementSound();
        }

        private void UpdateText()
        {
            // Running tweens are killed and the rotation and scale reset first, so quick repeated
            // updates don't stack punches or leave the label distorted.
            m_Text.transform.DOKill();
            m_Text.transform.localRotation = Quaternion.identity;
            m_Text.transform.localScale = Vector3.one;
            m_Text.transform.DOPunchScale(Vector3.one, 0.5f);
            // The label is tilted 10 degrees about Z and then tweened back to upright over the
            // same 0.5 seconds as the punch.
            m_Text.transform.localRotation = Quaternion.Euler(0f, 0f, 10f);
            m_Text.transform.DORotate(Vector3.zero, 0.5f);
            _UpdateText();
        }

        private void _UpdateText()
        {
            m_Text.text = SingletonMonoBehaviour<ChessDataManager>.Instance.BribeCount.ToString();
        }

        public override void Trigger()
        {
            VisualEffect();
            UpdateText();
        }
    }
}
