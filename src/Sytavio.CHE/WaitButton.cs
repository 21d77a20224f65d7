/*
 * Button for the wait action. It shows the remaining waits as "current/default", shows an infinity
 * icon while the WaitManager CoconutJuiceGambit is on, and shows a coin price while the
 * COSTLY_WAIT strain is active. OnClick checks, in order, the game state, the turn and selection,
 * the coin cost, and the wait count, then calls Wait. Wait plays particles and a sound and hands
 * the action to WaitManager. Any refusal goes through FeedbackCantBuy, which plays a cancel sound
 * and shakes the button.
 */
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class WaitButton : MonoBehaviour
    {
        [SerializeField] private TMP_Text m_Text;

        [SerializeField] private GameObject m_InfinityIcon;

        [SerializeField] private GameObject m_WaitPriceContainer;
        [SerializeField] private TMP_Text m_TXT_Price;
        [SerializeField] private Color m_TXT_PricePowerColor = Color.black;
        [SerializeField] private Color m_TXT_PriceDefaultColor = Color.black;

        [Header("Juice")]
        [SerializeField] private ParticleSystem m_PS_Wait;
        [SerializeField] private ParticleSystem m_PS_WaitChaos;

        private void Start()
        {
            SingletonMonoBehaviour<WaitManager>.Instance.OnUpdateText += UpdateText;
            SingletonMonoBehaviour<WaitManager>.Instance.OnCoconutJuiceGambitActivated += ShowLemniscate;
            SingletonMonoBehaviour<WaitManager>.Instance.OnCoconutJuiceGambitDisabled += SetCorrectText;
        }
        private void OnDestroy()
        {
            if (!SingletonMonoBehaviour<WaitManager>.Instance) return;
            SingletonMonoBehaviour<WaitManager>.Instance.OnUpdateText -= UpdateText;
            SingletonMonoBehaviour<WaitManager>.Instance.OnCoconutJuiceGambitActivated -= ShowLemniscate;
            SingletonMonoBehaviour<WaitManager>.Instance.OnCoconutJuiceGambitDisabled -= SetCorrectText;
        }
        private void OnEnable()
        {
            // The refresh runs 0.05 s after enabling rather than immediately, and it is called by
            // name.
            Invoke("UpdateText", 0.05f);
        }

        private void UpdateText()
        {
            // This overload also sets the price and its visibility; the int overload only writes
            // the counter.
            UpdateText(SingletonMonoBehaviour<WaitManager>.Instance.CurrentWait);

            if (SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.COSTLY_WAIT])
            {
                UpdatePrice();
                m_WaitPriceContainer.SetActive(true);
            }
            else m_WaitPriceContainer.SetActive(false);
        }
        private void SetCorrectText()
        {
            m_InfinityIcon.SetActive(false);
            UpdateText(SingletonMonoBehaviour<WaitManager>.Instance.CurrentWait);
        }
        private void ShowLemniscate()
        {
            m_InfinityIcon.SetActive(true);
        }
        private void UpdateText(int price)
        {
            // While the gambit is on, the counter text is left as it is and the infinity icon is
            // shown. Otherwise, a CurrentWait of 2 and a DefaultWaitCount of 3 give "2/3".
            if (SingletonMonoBehaviour<WaitManager>.Instance.CoconutJuiceGambit)
            {
                ShowLemniscate();
                return;
            }

            m_Text.text = price.ToString() + "/" + SingletonMonoBehaviour<WaitManager>.Instance.DefaultWaitCount.ToString();
        }

        private void UpdatePrice()
        {
            // "$0" appears only when all of these hold: Clock is set, the level is a boss level, a
            // black piece has the clock modifier, and coins are below WaitCost. With a WaitCost of
            // 5, 3 coins show "$0", while 7 coins show "$5" because that wait will be paid.
            if (SingletonMonoBehaviour<BossManager>.Instance.Clock && SingletonMonoBehaviour<ChessDataManager>.Instance.IsBossLevel) // Clock power
            {
                if (IsClockPowerActive() && SingletonMonoBehaviour<ChessDataManager>.Instance.Coins < SingletonMonoBehaviour<StrainManager>.Instance.WaitCost)
                {
                    m_TXT_Price.text = "$0";
                    m_TXT_Price.color = m_TXT_PricePowerColor;
                }
                else
                {
                    m_TXT_Price.text = "$" + SingletonMonoBehaviour<StrainManager>.Instance.WaitCost.ToString();
                    m_TXT_Price.color = m_TXT_PriceDefaultColor;
                }
            }
            else
            {
                m_TXT_Price.text = "$" + SingletonMonoBehaviour<StrainManager>.Instance.WaitCost.ToString();
                m_TXT_Price.color = m_TXT_PriceDefaultColor;
            }
        }

        public void OnClick()
        {
            // Clicks outside INGAME are ignored without any feedback.
            if (SingletonMonoBehaviour<GameManager>.Instance.CurrentState != State.INGAME) return;

            if (!SingletonMonoBehaviour<TurnManager>.Instance.CanPlay || !SingletonMonoBehaviour<SelectionManager>.Instance.CanMove)
            {
                FeedbackCantBuy();
                return;
            }

            if (SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.COSTLY_WAIT])
            {
                if (SingletonMonoBehaviour<ChessDataManager>.Instance.Coins < SingletonMonoBehaviour<StrainManager>.Instance.WaitCost)
                {
                    // On this free path, Wait is called directly. That skips the CurrentWait and
                    // CoconutJuiceGambit checks further down.
                    if (SingletonMonoBehaviour<BossManager>.Instance.Clock && SingletonMonoBehaviour<ChessDataManager>.Instance.IsBossLevel) // Clock power
                    {
                        if(IsClockPowerActive())
                        {
                            Wait();
                            return;
                        }
                        FeedbackCantBuy();
                        return;
                    }
                    else
                    {
                        FeedbackCantBuy();
                        return;
                    }
                }
                else
                {
                    // This check runs before any coins are taken, so with zero waits left the
                    // click is refused even while the gambit is on.
                    if (SingletonMonoBehaviour<WaitManager>.Instance.CurrentWait < 1)
                    {
                        FeedbackCantBuy();
                        return;
                    }

                    SingletonMonoBehaviour<ChessDataManager>.Instance.DecreaseCoin(SingletonMonoBehaviour<StrainManager>.Instance.WaitCost); // Clock coûte rien
                }
            }

            // With the gambit on, waiting works even when CurrentWait is zero; otherwise at least
            // one wait must remain.
            if (SingletonMonoBehaviour<WaitManager>.Instance.CoconutJuiceGambit)
            {
                Wait();
            }
            else
            {
                if (SingletonMonoBehaviour<WaitManager>.Instance.CurrentWait < 1)
                {
                    FeedbackCantBuy();
                    return;
                }
                Wait();
            }
        }

        private bool IsClockPowerActive()
        {
            // Returns true as soon as any black piece has IsClock set, and returns false when the
            // list is empty.
            foreach (BasePieceBehaviour blackPiece in SingletonMonoBehaviour<PieceManager>.Instance.GetBlackPieces())
            {
                if (blackPiece.EnemyAbilityModifier.IsClock) return true;
            }
            return false;
        }

        private void Wait()
        {
            // Only the particle effect depends on the chaos flag; WaitManager.Wait is called in
            // both cases.
            if (SingletonMonoBehaviour<WaitManager>.Instance.CannotWaitBecauseOfChaosMode)
            {
                m_PS_WaitChaos.Play();
            }
            else
            {
                m_PS_Wait.Play();
            }

            AudioManager.Play(AudioEvents.BigButton, false, Random.Range(0.9f, 1.1f));

            SingletonMonoBehaviour<WaitManager>.Instance.Wait();
        }

        private void FeedbackCantBuy()
        {
            AudioManager.Play(AudioEvents.Cancel);

            // Killing the tween and snapping back to the local origin keeps repeated shakes from
            // stacking and drifting the button. This relies on the button's rest position being
            // zero.
            transform.DOKill();
            transform.localPosition = Vector3.zero;
            transform.DOShakePosition(0.2f, 10f);
        }
    }
}
