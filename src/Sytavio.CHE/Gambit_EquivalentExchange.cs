/*
 * Counts pieces the player sells and, after every m_PieceToSellBeforeGettingPieces sales (3 by
 * default), spawns a random gambit the player does not own into a free gambit slot. The count
 * lives in ChessDataManager.EquivalentExchangeGambit, and m_TextCounter mirrors it. Each sale
 * starts CO_Increment, which counts, gives feedback and refreshes the text; selling this gambit
 * itself clears the count.
 */
using UnityEngine;
using Sytavio.Core;
using System.Collections;
using DG.Tweening;
using TMPro;

namespace Sytavio.CHE
{
    public class Gambit_EquivalentExchange : BaseGambit
    {
        [SerializeField] int m_PieceToSellBeforeGettingPieces = 3;
        [SerializeField] TMP_Text m_TextCounter;

        private void Start()
        {
            SaveManager.Instance.EquivalentExchangeActivated = true;
            m_TextCounter.text = ChessDataManager.Instance.EquivalentExchangeGambit.ToString();
            SellManager.Instance.OnSellPiece += Increment;
            SellManager.Instance.OnSellGambit += SellBehaviour;
        }

        private void OnDestroy()
        {
            if (SaveManager.Instance)
            {
                SaveManager.Instance.EquivalentExchangeActivated = false;
            }
            if (SellManager.Instance)
            {
                SellManager.Instance.OnSellPiece -= Increment;
                SellManager.Instance.OnSellGambit -= SellBehaviour;
            }
        }

        private void SellBehaviour(GambitBehaviour obj)
        {
            if (obj == m_Gambit)
            {
                ChessDataManager.Instance.EquivalentExchangeGambit = 0;
            }
        }

        private void Cancel()
        {
            ChessDataManager.Instance.EquivalentExchangeGambit = 0;
            VisualEffect();
            UpdateUI();
        }

        private void Increment(BasePieceBehaviour a)
        {
            StartCoroutine(CO_Increment());
        }
        private IEnumerator CO_Increment()
        {
            // Each sale is counted half a second after the sell event; if the object is destroyed
            // during the wait, Unity stops the coroutine and that sale is not counted.
            yield return new WaitForSeconds(0.5f);
            // With the default threshold of 3, the third sale takes the count from 2 to 3, meets
            // the threshold, and Trigger resets it to 0, so UpdateUI then shows 0; the first two
            // sales show +1 feedback instead.
            ChessDataManager.Instance.EquivalentExchangeGambit++;
            if (ChessDataManager.Instance.EquivalentExchangeGambit >= m_PieceToSellBeforeGettingPieces)
            {
                VisualEffect();
                Trigger();
            }
            else
            {
                m_FeedbackIncrementor.Spawn("+1");
                m_FeedbackIncrementor.IncrementSound();
            }
            UpdateUI();
        }

        private void UpdateUI()
        {
            // Killing tweens and resetting rotation and scale first keeps back-to-back updates
            // from stacking punches; the text is then tilted 10 degrees and rotated back to level.
            m_TextCounter.transform.DOKill();
            m_TextCounter.transform.localRotation = Quaternion.identity;
            m_TextCounter.transform.localScale = Vector3.one;
            m_TextCounter.transform.DOPunchScale(Vector3.one, 0.5f, 1);
            m_TextCounter.transform.localRotation = Quaternion.Euler(0, 0, 10);
            m_TextCounter.transform.DORotate(Vector3.zero, 0.5f);
            m_TextCounter.text = ChessDataManager.Instance.EquivalentExchangeGambit.ToString();
        }

        public override void Trigger()
        {
            if (!GambitManager.Instance.IsFull())
            {
                GambitPlaceBehaviour place = GambitManager.Instance.GetGambitPlace();
                SO_Gambit so_gambit = GambitLibrary.Instance.GetRandomUnpossessedGambit("EQUIVALENT_EXCHANGE");
                // The prefab is taken from Gambits at the index the chosen SO_Gambit has in
                // GambitsInfo, so the two lists must stay in matching order.
                GambitBehaviour result = Instantiate(GambitLibrary.Instance.Gambits[GambitLibrary.Instance.GambitsInfo.IndexOf(so_gambit)], transform.position, Quaternion.identity, place.GambitParent);
                place.CurrentGambit = result;
                result.transform.localScale = Vector3.zero;
                result.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
                result.transform.DOFollow(place.GambitParent, 0.2f).SetDelay(0.3f);
            }
            // The count resets even when every slot is full, so that threshold passes without a
            // reward.
            ChessDataManager.Instance.EquivalentExchangeGambit = 0;
        }
    }
}
