/*
 * Runs one reel of six piece symbols. While m_Turn is set, Update scrolls the strip upward every
 * frame, wraps it from m_MaxY back to m_MinY, and plays a click at intervals. TurnAnimation starts
 * the spin after a delay, and StopWheel later snaps to a requested piece and selects its feedback.
 * With the bonus on, CanTurn instead schedules StopAndBreak, which freezes the reel in a broken
 * state. There, IncreaseIndex and DecreaseIndex step through the pieces while a looping wobble
 * plays. m_IndexPosition, m_PieceType and m_PieceFeedback are all indexed by m_PieceIndex.
 */
using System;
using System.Collections;
using Sytavio.Audio;
using Sytavio.Module.Audio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Sytavio.CHE
{
    public class WheelSlotBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Transform m_ScrollTransform;
        [SerializeField]
        private Transform m_Wheel;
        
        [SerializeField]
        private float m_MaxY = 500;
        [SerializeField]
        private float m_MinY = 55;
        [SerializeField]
        private float m_Speed = 20;
        /// <summary>
        /// Added to the strip's y once per frame without deltaTime, so a value of 20 means 20 units
        /// per frame.
        /// </summary>
        [SerializeField]
        private float m_CurrentSpeed = 20;
        /// <summary>
        /// Applied when the reel breaks.
        /// </summary>
        [SerializeField]
        private float m_NoSpeed;
        
        [SerializeField]
        private float m_PlaySoundEvery = 0.1f;
        /// <summary>
        /// Accumulates elapsed time between clicks in Update.
        /// </summary>
        [SerializeField]
        private float m_SoundCounter = 0.1f;

        [SerializeField]
        private Image[] m_ImagesToChangeColor;
        [SerializeField]
        private Color m_BonusColor = Color.white;
        [SerializeField]
        private Color m_DefaultColor = Color.white;
        
        [SerializeField]
        private WheelPieceFeedback[] m_PieceFeedback;
        [SerializeField]
        private WheelPieceFeedback[] m_AllWheelsPieceFeedback;
        
        /// <summary>
        /// -1 means no piece has been chosen yet; Initialize and StopAndBreak check for it before
        /// touching feedback.
        /// </summary>
        private int m_PieceIndex = -1;
        private PieceType m_Type = PieceType.NONE;
        private bool m_Turn;
        private bool m_Broken;
        private bool m_BonusOn;
        /// <summary>
        /// Strip y position for each slot, in the same order as m_PieceType and the cases in
        /// CO_StopWheel.
        /// </summary>
        private int[] m_IndexPosition = new int[]{80,220,375, 520, 670, 815};
        private PieceType[] m_PieceType = new PieceType[]{PieceType.QUEEN, PieceType.PAWN,PieceType.ROOK, PieceType.KNIGHT, PieceType.BISHOP, PieceType.KING};

        
        
        private Sequence m_BrokenWheelSequence;

        // -------------------- public --------------------

        public PieceType Type { get => m_Type; set => m_Type = value; }

        public void Initialize(bool bonusOn)
        {
            m_Broken = false;
            KillBrokenSequence();
            
            // Stops the flicker on the previously chosen piece before the colours are reset below.
            if (m_PieceIndex != -1)
            {
                m_PieceFeedback[m_PieceIndex].StopBrokenEffect();
                m_PieceFeedback[m_PieceIndex].UnSelect();

            }
            
            if (bonusOn)
            {
                foreach (var item in m_AllWheelsPieceFeedback)
                {
                    item.Enable();
                    // Enable sets the default outline colour first. DisabledColor only changes
                    // what later Disable and UnSelect calls use.
                    item.DisabledColor = m_BonusColor;
                }
                m_BonusOn = true;
                foreach (var item in m_ImagesToChangeColor)
                {
                    item.color = m_BonusColor;
                }
            }
            else
            {
                m_BonusOn = false;
                foreach (var item in m_ImagesToChangeColor)
                {
                    item.color = m_DefaultColor;
                }
                
                foreach (var item in m_AllWheelsPieceFeedback)
                {
                    item.Enable();
                    item.DisabledColor = m_DefaultColor;
                }


            }
            
            m_CurrentSpeed = m_Speed;
            // Undoes the -4 degree tilt applied by StopAndBreak.
            m_Wheel.localRotation = Quaternion.identity;
        }

        public void IncreaseIndex()
        {
            // Stepping only works in the broken state that StopAndBreak enters.
            if (!m_Broken) return;
            
            KillBrokenSequence();
            
            m_PieceFeedback[m_PieceIndex].StopBrokenEffect();
            m_PieceIndex++;
            // Wraps from 5 back to 0, so the six pieces cycle.
            if (m_PieceIndex > 5)
            {
                m_PieceIndex = 0;
            }
            AudioManager.Play(AudioEvents.WheelChange, false, Random.Range(1.1f,1.3f));
            
            m_ScrollTransform.DOKill();
            // Starts the strip 120 below the target and eases it up. For index 2 it moves from 255
            // to 375. DOKill first drops any snap still in flight, along with its completion
            // callback.
            m_ScrollTransform.localPosition = Vector3.up * m_IndexPosition[m_PieceIndex] - Vector3.up * 120;
            // The wobble restarts only once the snap finishes, so the two never fight over the
            // same transform.
            m_ScrollTransform.DOLocalMove(Vector3.up * m_IndexPosition[m_PieceIndex], 0.3f).SetEase(Ease.OutBack)
                .OnComplete(() => {
                    StartBrokenSequence();
                });
            m_Type = m_PieceType[m_PieceIndex];
            
            m_PieceFeedback[m_PieceIndex].PlayBrokenEffect();
            
            m_PieceFeedback[m_PieceIndex].Highlight();
        }
        
        public void DecreaseIndex()
        {
            if(!m_Broken) return;
            
            KillBrokenSequence();
            
            m_PieceFeedback[m_PieceIndex].StopBrokenEffect();
            m_PieceIndex--;
            if (m_PieceIndex < 0)
            {
                m_PieceIndex = 5;
            }
            AudioManager.Play(AudioEvents.WheelChange, false, Random.Range(.8f,1f));
            m_ScrollTransform.DOKill();
            // Mirrors IncreaseIndex but starts 120 above the target. For index 2 it moves from 495
            // down to 375.
            m_ScrollTransform.localPosition = Vector3.up * m_IndexPosition[m_PieceIndex] + Vector3.up * 120;
            m_ScrollTransform.DOLocalMove(Vector3.up * m_IndexPosition[m_PieceIndex], 0.3f).SetEase(Ease.OutBack).OnComplete(() => {
                    StartBrokenSequence();
                });
            m_Type = m_PieceType[m_PieceIndex];
            
            m_PieceFeedback[m_PieceIndex].PlayBrokenEffect();
            
            m_PieceFeedback[m_PieceIndex].Highlight();
        }

        public void TurnAnimation(float delay)
        {
            Invoke("CanTurn", delay);
        }

        private void CanTurn()
        {
            m_Turn = true;
            // With the bonus on, the reel spins for 0.8 s and then breaks instead of waiting for
            // StopWheel.
            if (m_BonusOn)
            {
                Invoke("StopAndBreak",.8f);
            }
        }

        private void StopAndBreak()
        {
            if (m_PieceIndex != -1)
            {
                m_PieceFeedback[m_PieceIndex].UnSelect();
            }
            
            AudioManager.Play(AudioEvents.WheelShowPiece, pitch:.8f, delay:.25f);
            
            foreach (var item in m_AllWheelsPieceFeedback)
            {
                item.Disable();
            }
            
            m_Turn = false;
            m_Broken = true;
            m_CurrentSpeed = m_NoSpeed;
            
            // Tilts the wheel slightly. Initialize restores identity rotation.
            m_Wheel.localRotation = Quaternion.Euler(0f, 0f, -4f);
            transform.DOPunchScale(Vector3.one * 0.2f, 0.25f, 100, 1f);
            
            KillBrokenSequence();
            
            // The strip is placed at 200, and index 0 (QUEEN, position 80) is chosen. The wobble
            // then pulls the strip toward 80.
            m_ScrollTransform.localPosition = new Vector3(0, 200, 0);
            Type = PieceType.QUEEN;
            m_PieceIndex = 0;
            
            StartBrokenSequence();

            m_PieceFeedback[m_PieceIndex].PlayBrokenEffect();
        }



        void StartBrokenSequence()
        {
            KillBrokenSequence();
            m_BrokenWheelSequence = DOTween.Sequence();
            // Five random dips below the target and overshoots above it. For index 0 the dips land
            // between 50 and 75 and the rises between 82 and 95, and the run ends at 70 over 0.6
            // s. Yoyo looping on unscaled time repeats it forward and backward.
            for (int i = 0; i < 5; i++)
            {
                float offset1 = m_IndexPosition[m_PieceIndex]  - Random.Range(5f, 30f);
                float offset2 = m_IndexPosition[m_PieceIndex]  +  Random.Range(2f, 15f);
                float duration1 = Random.Range(.15f, .4f);
                float duration2 = Random.Range(.2f, .5f);
                float duration3 = Random.Range(.1f, .3f);
                
                m_BrokenWheelSequence.Append(m_ScrollTransform.DOLocalMoveY(offset1, duration1).SetEase(Ease.InCubic));
                m_BrokenWheelSequence.Append(m_ScrollTransform.DOLocalMoveY(offset2, duration2).SetEase(Ease.OutBack, Random.Range(.8f,1.4f)));
                m_BrokenWheelSequence.AppendInterval(duration3);
            }
            m_BrokenWheelSequence.Append(m_ScrollTransform.DOLocalMoveY(m_IndexPosition[m_PieceIndex] - 10f, 0.6f).SetEase(Ease.OutQuad));
            
            m_BrokenWheelSequence.SetLoops(-1, LoopType.Yoyo);
            
            m_BrokenWheelSequence.SetUpdate(true);
        }

        void KillBrokenSequence()
        {
            if (m_BrokenWheelSequence != null && m_BrokenWheelSequence.IsActive())
            {
                m_BrokenWheelSequence.Kill();
                m_BrokenWheelSequence = null;

            }
        }

        private void Update()
        {
            if (!m_Turn) return;
            
            // The counter resets to 0 once it passes m_PlaySoundEvery, so with 0.1 a click plays
            // roughly every 0.1 s, and never more than once per frame.
            m_SoundCounter += Time.deltaTime;
            if (m_SoundCounter > m_PlaySoundEvery)
            {
                m_SoundCounter = 0;
                AudioManager.Play(AudioEvents.WheelClic, false, Random.Range(.8f,1.1f));
            }

            m_ScrollTransform.localPosition += m_CurrentSpeed * Vector3.up;
            // Once y reaches m_MaxY (500) the strip jumps back to m_MinY (55), which gives a
            // continuous loop.
            if (m_ScrollTransform.localPosition.y >= m_MaxY)
            {
                m_ScrollTransform.localPosition = new Vector3(0, m_MinY, 0);
            } 
        }
        
        public void StopWheel(PieceType piece, float delay)
        {
            StartCoroutine(CO_StopWheel(piece, delay));
        }

        private IEnumerator CO_StopWheel(PieceType piece, float delay)
        {
            // Waits in scaled time; during this wait the reel keeps spinning through Update.
            yield return new WaitForSeconds(delay);
            
            // Stops any wobble in case StopWheel arrives while the reel is broken.
            KillBrokenSequence();
            m_Turn = false;
            
            
            transform.DOPunchScale(Vector3.one * 0.2f, 0.25f, 10, 1f);
            
            float yPos = 0;
            
            // Duplicates the m_IndexPosition values. Any other type, such as NONE, throws after
            // m_Turn has already been cleared, so the reel halts with no selection.
            switch (piece)
            {
                case PieceType.PAWN:
                    m_PieceIndex = 1;
                    yPos = 220;
                    break;
                case PieceType.ROOK:
                    m_PieceIndex = 2;
                    yPos = 375;
                    break;
                case PieceType.KNIGHT:
                    m_PieceIndex = 3;
                    yPos = 520;
                    break;
                case PieceType.BISHOP:
                    m_PieceIndex = 4;
                    yPos = 670;
                    break;
                case PieceType.QUEEN:
                    m_PieceIndex = 0;
                    yPos = 80;
                    break;
                case PieceType.KING:
                    m_PieceIndex = 5;
                    yPos = 815;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(piece), piece, null);
            }
            
            m_PieceFeedback[m_PieceIndex].Highlight();
            
            // Snaps directly to the slot, with no easing.
            m_ScrollTransform.localPosition = new Vector3(0, yPos, 0);
            m_PieceFeedback[m_PieceIndex].Select();
        }
    }
}
