/*
 * Shows the win panel: three reward rows (the per-game reward, pieces captured and a coin bonus),
 * their sum on a collect button, and the hand-off to the shop. OnEnable fills localized labels
 * after 0.1 s and runs Apparition after 2 s, plus FlowManager's UIApparitionDelay in crumble mode.
 * Apparition computes the rows and stores their total in m_ValueEarned, staggers fades, sounds and
 * count-ups, slides the container in, and opens clicks after 2 s through m_CanClick. ButtonClick
 * then grants m_ValueEarned once and slides the panel out, and the shop opens when that tween
 * completes.
 */
using System.Collections;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module;
using Sytavio.Module.Audio;
using Sytavio.TextHelpers;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Sytavio.CHE
{
    public class WinCanvas : MonoBehaviour
    {
        /// <summary>
        /// Slides from m_ContainerStartPosition to m_ContainerEndPosition when shown and to
        /// m_ContainerPlaceToDisappear after the click; the three position Transforms are used only
        /// for their local positions.
        /// </summary>
        [SerializeField] private Transform m_Container;
        [SerializeField] private Transform m_ContainerStartPosition;
        [SerializeField] private Transform m_ContainerEndPosition;
        [SerializeField] private Transform m_ContainerPlaceToDisappear;

        [Space(5)]
        [SerializeField] private Transform m_Button;

        [SerializeField] private TMP_Text m_ButtonText;

        [SerializeField] private TMP_Text m_Title;
        
        [Space(5)]
        [SerializeField] private TMP_Text m_Text_WinCoinReward;
        [SerializeField] private TMP_Text m_Text_WinCoinReward_Explanation;
        [SerializeField] private TMP_Text m_Text_WinCoinReward_Dollars;
        [SerializeField] private CountingText m_Text_WinCoinReward_DollarsCountingText;


        [Space(5)]
        [SerializeField] private TMP_Text m_Text_PiecesCaptured;
        [SerializeField] private TMP_Text m_Text_PiecesCaptured_Explanation;
        [SerializeField] private TMP_Text m_Text_PiecesCaptured_Dollars;
        [SerializeField] private CountingText m_Text_PiecesCaptured_DollarsCountingText;

        [Space(5)] 
        [SerializeField] private TMP_Text m_Text_PiecesBonus;
        [SerializeField] private TMP_Text m_Text_PiecesBonus_Explanation;
        [SerializeField] private TMP_Text m_Text_PiecesBonus_Dollars;
        [SerializeField] private CountingText m_Text_PiecesBonus_DollarsCountingText;

        [SerializeField] private ParticleSystem m_PS_Juice;
        
        /// <summary>
        /// Set on the first accepted click so that later clicks return early until OnEnable clears
        /// it.
        /// </summary>
        private bool m_ButtonClicked;
        /// <summary>
        /// Becomes true two seconds into Apparition, when the button starts scaling in.
        /// </summary>
        private bool m_CanClick;
        /// <summary>
        /// Sum of the three rows; Apparition computes it and ButtonClick pays it out.
        /// </summary>
        private int m_ValueEarned;

        private void OnEnable()
        {
            // Extra wait in crumble mode; with a UIApparitionDelay of 1.5, for example, the panel
            // appears 3.5 s after enabling.
            float offset = 0;

            if (SingletonMonoBehaviour<CrumbleManager>.Instance.CrumbleMode)
            {
                offset += SingletonMonoBehaviour<FlowManager>.Instance.UIApparitionDelay;
            }

            // Cleared on every enable so that a reused panel accepts at most one click per
            // showing.
            m_ButtonClicked = false;
            m_CanClick = false;
            StartCoroutine(CO_Apparition(2 + offset));
            StartCoroutine(CO_Translation(0.1f));
        }

        private IEnumerator CO_Apparition(float delay)
        {
            yield return new WaitForSeconds(delay);
            Apparition();
        }

        private IEnumerator CO_Translation(float delay)
        {
            yield return new WaitForSeconds(delay);
            Translation();
        }

        private void Translation()
        {
            JSONNode n = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();

            m_Title.text = (string) n["result"]["title"];
            m_Text_WinCoinReward_Explanation.text = (string) n["result"]["default-reward"];
            m_Text_PiecesCaptured_Explanation.text = (string) n["result"]["captured-piece"];
            
            
            // The same strain raises the bonus divisor in Apparition, so the explanation matches
            // the rule in use.
            if (SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.BIG_INTEREST])
            {
                m_Text_PiecesBonus_Explanation.text = (string) n["result"]["bonus_strain"];
            }
            else
            {
                m_Text_PiecesBonus_Explanation.text = (string) n["result"]["bonus"];
            }
        }

        private void Apparition()
        {
            // Kills tweens left over from an earlier showing so they do not fight the new fades
            // and moves.
            m_Text_WinCoinReward.DOKill();
            m_Text_WinCoinReward_Explanation.DOKill();
            m_Text_WinCoinReward_Dollars.DOKill();

            m_Text_PiecesCaptured.DOKill();
            m_Text_PiecesCaptured_Explanation.DOKill();
            m_Text_PiecesCaptured_Dollars.DOKill();

            m_Text_PiecesCaptured.DOKill();
            m_Text_PiecesCaptured_Explanation.DOKill();
            m_Text_PiecesCaptured_Dollars.DOKill();

            m_Text_PiecesBonus.DOKill();
            m_Text_PiecesBonus_Explanation.DOKill();
            m_Text_PiecesBonus_Dollars.DOKill();

            m_Text_WinCoinReward.DOKill();
            m_Text_WinCoinReward_Explanation.DOKill();
            m_Text_WinCoinReward_Dollars.DOKill();


            m_Container.DOKill();
            m_Button.DOKill();

            AudioManager.Play(AudioEvents.Swoosh, pitch: Random.Range(0.8f, 1.1f));
            m_Button.localScale = Vector3.zero;

            // Zero-duration fades hide every row at once, and each counter restarts at 0 before
            // the staggered reveal.
            m_Text_WinCoinReward.DOFade(0, 0);
            m_Text_WinCoinReward_Explanation.DOFade(0, 0);
            m_Text_WinCoinReward_Dollars.DOFade(0, 0);
            m_Text_WinCoinReward_DollarsCountingText.SetValue(0);

            m_Text_PiecesCaptured.DOFade(0, 0);
            m_Text_PiecesCaptured_Explanation.DOFade(0, 0);
            m_Text_PiecesCaptured_Dollars.DOFade(0, 0);
            m_Text_PiecesCaptured_DollarsCountingText.SetValue(0);

            m_Text_PiecesBonus.DOFade(0, 0);
            m_Text_PiecesBonus_Explanation.DOFade(0, 0);
            m_Text_PiecesBonus_Dollars.DOFade(0, 0);
            m_Text_PiecesBonus_DollarsCountingText.SetValue(0);

            // Rows start 0.25 s apart (at 1.0, 1.25 and 1.5 s after this call), and each row's
            // label, amount and second sound follow 0.15 s later.
            m_Text_WinCoinReward.DOFade(1, 0.2f).SetDelay(1f);
            m_Text_WinCoinReward_Explanation.DOFade(1, 0.2f).SetDelay(1.15f);
            m_Text_WinCoinReward_Dollars.DOFade(1, 0.2f).SetDelay(1.15f);
            AudioManager.Play(AudioEvents.Pop, pitch: 0.8f, delay: 1f);
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: 0.8f, delay: 1.15f);
            // Rewards repeat every five waves: wave 1 reads index 0, wave 5 reads index 4 and wave
            // 7 reads index 1.
            int reward = SingletonMonoBehaviour<ChessDataManager>.Instance.RewardPerGame[(SingletonMonoBehaviour<ChessDataManager>.Instance.CurrentWave - 1) % 5];
            StartCoroutine(CO_CountToWithDelay(m_Text_WinCoinReward_DollarsCountingText, 0, reward, 0.2f, 1.15f));

            m_Text_PiecesCaptured.DOFade(1, 0.2f).SetDelay(1.25f);
            m_Text_PiecesCaptured_Explanation.DOFade(1, 0.2f).SetDelay(1.4f);
            m_Text_PiecesCaptured_Dollars.DOFade(1, 0.2f).SetDelay(1.4f);
            

            AudioManager.Play(AudioEvents.Pop, pitch: 0.9f, delay: 1.25f);
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: 0.9f, delay: 1.4f);

            StartCoroutine(CO_CountToWithDelay(m_Text_PiecesCaptured_DollarsCountingText, 0, SingletonMonoBehaviour<ChessDataManager>.Instance.PiecesCaptured, 0.2f, 1.4f));

            m_Text_PiecesBonus.DOFade(1, 0.2f).SetDelay(1.5f);
            m_Text_PiecesBonus_Explanation.DOFade(1, 0.2f).SetDelay(1.65f);
            m_Text_PiecesBonus_Dollars.DOFade(1, 0.2f).SetDelay(1.65f);
            
            AudioManager.Play(AudioEvents.Pop, pitch: 1f, delay: 1.5f);
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: 1f, delay: 1.65f);

            int piecesBonusValue = 10;

            if (SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.BIG_INTEREST])
            {
                piecesBonusValue = 15;
            }

            // One bonus point for each full piecesBonusValue coins, capped at 5: 37 coins give 3
            // (2 with the divisor 15), and 80 coins give 8, which is capped to 5.
            int piecesBonus = Mathf.Min(SingletonMonoBehaviour<ChessDataManager>.Instance.Coins / piecesBonusValue, 5);
            StartCoroutine(CO_CountToWithDelay(m_Text_PiecesBonus_DollarsCountingText, 0, piecesBonus, 0.2f, 1.65f));

            // For example, a reward of 5, 3 pieces captured and a bonus of 3 give 11, and the "&"
            // in the button text becomes "11".
            m_ValueEarned = reward + SingletonMonoBehaviour<ChessDataManager>.Instance.PiecesCaptured +  piecesBonus;
            m_ButtonText.text = (string) SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["result"]["button-text"];
            m_ButtonText.text = m_ButtonText.text.Replace("&", m_ValueEarned.ToString());
            
            m_Text_WinCoinReward.text = reward.ToString();
            m_Text_PiecesCaptured.text = SingletonMonoBehaviour<ChessDataManager>.Instance.PiecesCaptured.ToString();
            m_Text_PiecesBonus.text = piecesBonus.ToString();

            // Snaps to the start marker first so the OutBack slide always begins from the same
            // place.
            m_Container.localPosition = m_ContainerStartPosition.localPosition;

            m_Container.DOLocalMove(m_ContainerEndPosition.localPosition, 0.5f, false).SetEase(Ease.OutBack);
            m_Button.DOScale(Vector3.one, 0.2f).SetDelay(2).SetEase(Ease.OutBack);
            StartCoroutine(CO_CanClick(2));
        }

        private IEnumerator CO_CanClick(float offset)
        {
            yield return new WaitForSeconds(offset);
            m_CanClick = true;
        }

        /// <summary>
        /// Waits for delay seconds, then counts from startValue to endValue over duration, so each
        /// number starts counting as its row fades in.
        /// </summary>
        private IEnumerator CO_CountToWithDelay(CountingText countingText, int startValue, int endValue, float duration, float delay)
        {
            yield return new WaitForSeconds(delay);
            countingText.CountFromTo(startValue, endValue, duration);
        }
        
        /// <summary>
        /// Ignores calls before m_CanClick opens and after the first accepted call, so coins are
        /// granted once per showing.
        /// </summary>
        public void ButtonClick()
        {
            if (m_ButtonClicked)
            {
                return;
            }

            if (!m_CanClick)
            {
                return;
            }
            m_PS_Juice.Play();
            AudioManager.Play(AudioEvents.BigButton, pitch: Random.Range(0.9f, 1.1f));
            AudioManager.Play(AudioEvents.Sell, pitch: Random.Range(0.9f, 1.1f));

            m_ButtonClicked = true;
            m_CanClick = false;
            
            m_Container.DOShakePosition(0.4f, 10f);
            m_Container.localPosition = m_ContainerEndPosition.localPosition;

            // Delayed by the shake's 0.4 s so the slide-out begins once the shake ends; its
            // completion opens the shop.
            m_Container.DOLocalMove(m_ContainerPlaceToDisappear.localPosition, 0.5f, false)
                .SetDelay(0.4f)
                .SetEase(Ease.InBack)
                .OnComplete(ChangeState);
            // Coins are added at click time, before the exit animation finishes, and the money
            // animation starts from the button.
            SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(m_ValueEarned);
            SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(m_Button.transform, m_ValueEarned);
            SingletonMonoBehaviour<InterfaceManager>.Instance.OnGetMoneyButtonClicked?.Invoke();
            AudioManager.Play(AudioEvents.Swoosh, pitch: Random.Range(0.8f, 1.1f),delay: 0.6f);
        }

        /// <summary>
        /// Runs from the exit tween's OnComplete, so the state changes only after the panel has
        /// left the screen.
        /// </summary>
        private void ChangeState()
        {
            SingletonMonoBehaviour<GameManager>.Instance.Shop();
        }
    }
}
