/*
 * Counts enemy captures, and every third one grants a random gambit the player doesn't yet own.
 * The counter is loaded from ChessDataManager.SacrificeCount at start, written back after each
 * capture, and zeroed in storage when this gambit itself is sold. Each capture waits 0.3 seconds
 * and increments the counter. It then either resets to 0 and triggers, or shows "+1" feedback, and
 * the counter text punches and rotates back. Trigger spawns the new gambit at the capturing piece,
 * assigns it to a free gambit place and tweens it in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Sytavio.Core;
using TMPro;

namespace Sytavio.CHE
{
    public class Gambit_Sacrifice : BaseGambit
    {
        [SerializeField] private TMP_Text m_TextCounter;
        private int m_CounterToReach = 3;
        private BasePieceBehaviour m_Piece;

        private int m_Counter;

        #region INITIALIZE
        private void Start()
        {
            EnemyManager.Instance.OnCapture += Capture;
            SellManager.Instance.OnSellGambit += ResetValue;
            m_Counter = ChessDataManager.Instance.SacrificeCount;
            m_TextCounter.text = m_Counter.ToString();

        }

        private void OnDestroy()
        {
            if (EnemyManager.Instance)
            {
                EnemyManager.Instance.OnCapture -= Capture;
            }
            if(SellManager.Instance)
            {
                SellManager.Instance.OnSellGambit -= ResetValue;
            }
        }

        private void ResetValue(GambitBehaviour obj)
        {
            // Only the sale of this gambit clears the stored count; the in-memory m_Counter keeps
            // its value.
            if(obj == m_Gambit)
            {
                ChessDataManager.Instance.SacrificeCount = 0;
            }
        }

        IEnumerator CO_Increment(float delay)
        {
            yield return new WaitForSeconds(delay);
            m_Counter++;
            // Example: with the counter at 2, a capture makes it 3, which reaches
            // m_CounterToReach. It resets to 0 and Trigger runs, so 0 is both stored and shown.
            if (m_Counter >= m_CounterToReach)
            {
                m_Counter = 0;
                Trigger();

            }
            else
            {
                m_FeedbackIncrementor.Spawn("+1");
                m_FeedbackIncrementor.IncrementSound();
            }
            ChessDataManager.Instance.SacrificeCount = m_Counter;
            m_TextCounter.transform.DOKill();
            m_TextCounter.transform.DOPunchScale(Vector3.one, 0.5f, 1, 1);
            m_TextCounter.transform.localRotation = Quaternion.Euler(0f, 0f, 10f);
            m_TextCounter.transform.DORotate(Vector3.zero, 0.5f);
            m_TextCounter.text = m_Counter.ToString();


        }
        #endregion

        #region BEHAVIOUR
        private void Capture(BasePieceBehaviour capturingPiece, BasePieceBehaviour capturedPiece, TileBehaviour tile)
        {
            // Holds the latest capturer, which Trigger uses as the spawn position and for the
            // sacrifice effect.
            m_Piece = capturingPiece;
            StartCoroutine(CO_Increment(0.3f));
        }


        public override void Trigger()
        {
            // With every gambit place full, the counter has still reset but no gambit is granted.
            if (GambitManager.Instance.IsFull())
            {
                return;
            }
            VisualEffect();
            GambitPlaceBehaviour gambitPlace = GambitManager.Instance.GetGambitPlace();

            // Add gambit
            SO_Gambit newGambit = GambitLibrary.Instance.GetRandomUnpossessedGambit("SACRIFICE");

            // The prefab is found by the drawn SO_Gambit's index in GambitsInfo, so Gambits and
            // GambitsInfo must keep the same order.
            GambitBehaviour gambit = Instantiate(GambitLibrary.Instance.Gambits[GambitLibrary.Instance.GambitsInfo.IndexOf(newGambit)], m_Piece.transform.position, Quaternion.identity, gambitPlace.GambitParent);
            gambitPlace.CurrentGambit = gambit;
            gambit.transform.localScale = Vector3.zero;
            gambit.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            // After the 0.3 second scale-in, the new gambit moves to its place's parent.
            gambit.transform.DOFollow(gambitPlace.GambitParent, 0.2f).SetDelay(0.3f);

            m_Piece.VisualEffect.SacrificeEffect();

        }
        #endregion
    }
}
