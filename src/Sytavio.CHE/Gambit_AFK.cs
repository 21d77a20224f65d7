/*
 * Counts consecutive shop skips toward an AFK payout. The count is read from DataManager's data in
 * Start, and Increment writes it back. OnSkipShop raises the count and OnBoughtSomething zeroes
 * it, and each change redraws the counter text with a punch-and-tilt tween. When the count reaches
 * m_TurnToBeAFK, Trigger spends the gambit: it adds up to three random pieces and up to two
 * legendary gambits, resets the saved count and destroys its own GameObject.
 */
using Sytavio.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace Sytavio.CHE
{
    public class Gambit_AFK : BaseGambit
    {
        /// <summary>
        /// Number of skips needed to pay out. With the default 3, the first two skips show +1 and
        /// the third triggers.
        /// </summary>
        [SerializeField] private int m_TurnToBeAFK = 3;
        [SerializeField] private int m_Counter = 0;
        [SerializeField] private TMP_Text m_TextCounter;

        #region UNITY

        private void Start()
        {
            m_Counter = DataManager.Instance.Data.AFKCounter;
            m_TextCounter.text = m_Counter.ToString();
            ChessDataManager.Instance.OnSkipShop += Increment;
            ChessDataManager.Instance.OnBoughtSomething += Cancel;
        }

        private void OnDestroy()
        {
            // The manager may already be gone during teardown, so unsubscribing is guarded.
            if (ChessDataManager.Instance)
            {
                ChessDataManager.Instance.OnSkipShop -= Increment;
                ChessDataManager.Instance.OnBoughtSomething -= Cancel;
            }
        }

        #endregion

        #region METHODS

        private void Cancel()
        {
            // A purchase breaks the streak. Only the local count is set here.
            m_Counter = 0;
            VisualEffect();
            UpdateUI();
        }

        private void Increment()
        {
            m_Counter++;
            DataManager.Instance.Data.AFKCounter = m_Counter;
            UpdateUI();
            
            // At the threshold, the saved count is zeroed and Trigger runs. The return skips the
            // +1 feedback below.
            if (m_Counter >= m_TurnToBeAFK)
            {
                VisualEffect();
                DataManager.Instance.Data.AFKCounter = 0;
                Trigger();
                return;
            }
            
            m_FeedbackIncrementor.Spawn("+1");
            m_FeedbackIncrementor.IncrementSound();
        }

        private void UpdateUI()
        {
            // Killing running tweens and restoring identity rotation and unit scale first keeps
            // rapid updates from stacking punches or leaving the text tilted.
            m_TextCounter.transform.DOKill();
            m_TextCounter.transform.localRotation = Quaternion.identity;
            m_TextCounter.transform.localScale = Vector3.one;
            m_TextCounter.transform.DOPunchScale(Vector3.one, 0.5f, 1, 1);
            m_TextCounter.transform.localRotation = Quaternion.Euler(0, 0, 10);
            m_TextCounter.transform.DORotate(Vector3.zero, 0.5f);
            m_TextCounter.text = m_Counter.ToString();
        }

        public override void Trigger()
        {
            // The slot drops its reference to this gambit before the manager is asked for free
            // places.
            GetComponentInParent<GambitPlaceBehaviour>().CurrentGambit = null;
            for (int i = 0; i < 3; i++)
            {
                // Each of the three passes adds a piece only while the stock has room. The rolled
                // int in the range 0 to NONE is cast straight to PieceType.
                if(StockManager.Instance.RoomAvailable())
                    StockManager.Instance.AddPiece((PieceType)ChessDataManager.Instance.GetRandomOccurrence("AFK", 0, (int)PieceType.NONE), transform.position);
            }

            for (int i = 0; i < 2; ++i)
            {
                if (!GambitManager.Instance.IsFull())
                {
                    var emptySpot = GambitManager.Instance.GetGambitPlace();
                    var gambitInfo = GambitLibrary.Instance.GetRandomUnpossessedLegendaryGambit("AFK");
                    // Gambits and GambitsInfo are used as parallel lists: the prefab is taken at
                    // the same index as the chosen info.
                    var newGambit = Instantiate(GambitLibrary.Instance.Gambits[GambitLibrary.Instance.GambitsInfo.IndexOf(gambitInfo)],
                        transform.position, Quaternion.identity, emptySpot.GambitParent);
                    emptySpot.CurrentGambit = newGambit;
                    // The new gambit grows from zero with an OutBack ease over 0.3s, then follows
                    // its slot's parent after that 0.3s delay.
                    newGambit.transform.localScale = Vector3.zero;
                    newGambit.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
                    newGambit.transform.DOFollow(emptySpot.GambitParent, 0.2f).SetDelay(0.3f);
                }
            }
            
            DataManager.Instance.Data.AFKCounter = 0;
            Destroy(gameObject);
        }
        #endregion
    }
}
