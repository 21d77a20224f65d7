/*
 * Shows a warning and sweat effect on a white piece that an enemy piece can reach. When the
 * player's turn starts, or when play begins from board placement or a loaded run, a coroutine
 * waits for FlowManager's ThreatenDelay and then walks every untrapped enemy's available tiles. If
 * one of those tiles holds this unprotected piece, the coroutine adds it to that enemy's
 * ThreatenBehaviour list, plays the warning and can raise PieceManager.OnThreaten; otherwise the
 * sweat stops. While threatened, Update jitters the exclamation mark, and a move, a win or board
 * placement stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Sytavio;
using Sytavio.Audio;
using Sytavio.Module.Audio;
using Sytavio.Core;
using System;

namespace Sytavio.CHE
{
    public class ThreatEffectBehaviour : MonoBehaviour
    {
        [SerializeField] private Transform m_PieceExclamativeTransform;
        [SerializeField] private Transform m_Transform;
        [SerializeField] private SpriteRenderer m_HighlightEffect;
        [SerializeField] private SpriteRenderer m_ExclamativePointRenderer;
        [SerializeField] private ParticleSystem m_PS_Burst;
        [SerializeField] private float m_ShakingStrength = 0.1f;

        [SerializeField] private GameObject m_SweatEffect;


        private BasePieceBehaviour m_Piece;
        private bool m_IsThreaten;

        private void Start()
        {
            // Black pieces return before subscribing, so only white pieces show the threat effect;
            // removing handlers in OnDestroy that were never added has no effect.
            m_Piece = GetComponentInParent<BasePieceBehaviour>();
            if (m_Piece.PieceColor == PieceColor.BLACK)
                return;

            TurnManager.Instance.OnPlayerTurn += CheckIfShouldBeScared;
            SelectionManager.Instance.OnMove += StopSweatEffect;
            GameManager.Instance.onStateChanged += Behave;
        }

        /// <summary>
        /// Clears the current effect and reruns the check with no delay, showing the warning again
        /// if the piece is still reachable.
        /// </summary>
        private void RecomputeSweatEffect()
        {
            StopSweatEffect(null, null);
            StartCoroutine(CO_CheckIfShouldBeScared(0, true));
        }
        private void OnDestroy()
        {
            if (TurnManager.Instance)
                TurnManager.Instance.OnPlayerTurn -= CheckIfShouldBeScared;
            if (SelectionManager.Instance)
                SelectionManager.Instance.OnMove -= StopSweatEffect;
            if (GameManager.Instance)
                GameManager.Instance.onStateChanged -= Behave;
        }

        private void StopSweatEffect(BasePieceBehaviour a, TileBehaviour __)
        {
            StopSweat();
        }

        private void Behave(State state)
        {
            if (state == State.WIN || state == State.BOARD_PLACEMENT)
            {
                StopSweat();
            }
            else if(state == State.INGAME)
            {
                // Only transitions into play from board placement or a loaded run recheck here,
                // adding 0.5 seconds to the usual delay: a ThreatenDelay of 0.2 gives 0.7 seconds.
                if (GameManager.Instance.PreviousState == State.BOARD_PLACEMENT || GameManager.Instance.PreviousState == State.LOAD_RUN)
                {
                    CheckIfShouldBeScared(true, 0.5f);                    
                }

            }
        }


        private void Update()
        {
            if (m_IsThreaten)
            {
                // insideUnitSphere with z zeroed gives an offset of length at most 1 in the
                // sprite's plane, and scaling by the default 0.1 keeps the mark within 0.1 units
                // of its center.
                Vector3 offset = UnityEngine.Random.insideUnitSphere;
                offset.z = 0;

                m_PieceExclamativeTransform.transform.localPosition = Vector3.zero + offset * m_ShakingStrength;
            }
        }
        
        private void CheckIfShouldBeScared()
        {
            if (!ChessDataManager.Instance.TutorialDonePlaytest)
                return;

            StartCoroutine(CO_CheckIfShouldBeScared(FlowManager.Instance.ThreatenDelay));
        }

        private void CheckIfShouldBeScared(bool callEvent = true, float delay = 0f)
        {
            if (!ChessDataManager.Instance.TutorialDonePlaytest)
                return;

            StartCoroutine(CO_CheckIfShouldBeScared(FlowManager.Instance.ThreatenDelay + delay, callEvent));
        }

        private void CheckIfShouldBeScared(BasePieceBehaviour a, TileBehaviour __)
        {
            if (!ChessDataManager.Instance.TutorialDonePlaytest)
                return;

            StartCoroutine(CO_CheckIfShouldBeScared(FlowManager.Instance.ThreatenDelay));
        }

        private IEnumerator CO_CheckIfShouldBeScared(float delay, bool callEvent = true)
        {
            // WaitForSeconds yields at least one frame, so a check started from OnPlayerTurn
            // refills the enemy lists after ThreatenerBehaviour has cleared them on that same
            // event.
            yield return new WaitForSeconds(delay);

            if(!ChessDataManager.Instance.TutorialDonePlaytest && ChessDataManager.Instance.CurrentWave == 0)
            {
                yield break;
            }

            EnemyManager.Instance.GetAllPieces();
            bool m_IsTargeted = false;
            foreach (BasePieceBehaviour enemy in EnemyManager.Instance.EnemyPieces)
            {
                // Trapped enemies are skipped, so they neither threaten the piece nor get it added
                // to their list.
                if (enemy.Modifier.IsTrapped)
                {
                    continue;
                }

                foreach (TileBehaviour tile in enemy.GetTilesAvailable())
                {
                    // A piece whose modifier reports it as protected never counts as targeted.
                    if (tile.Piece == m_Piece && !m_Piece.Modifier.IsProtected)
                    {
                        enemy.ThreatenBehaviour.TreathenPieces.Add(m_Piece);
                        m_IsTargeted = true;
                    }
                }
            }

            if (m_IsTargeted)
            {
                ShowWarning();
                if(callEvent)
                    PieceManager.Instance.OnThreaten?.Invoke(m_Piece);
            }
            else
            {
                StopSweat();
            }
        }

        [ContextMenu("SHOW WARNING")]
        public void ShowWarning()
        {
            AudioManager.Play(AudioEvents.WarningEffect, false, UnityEngine.Random.Range(0.9f, 1.2f), null, 0, 0);
            AudioManager.Play(AudioEvents.WarningEffect_2, false, UnityEngine.Random.Range(0.9f, 1.2f), null, 0, 0.1f);
            m_IsThreaten = true;
            m_Transform.DOKill();
            m_HighlightEffect.DOKill();
            m_PieceExclamativeTransform.DOKill();
            m_ExclamativePointRenderer.DOKill();

            m_ExclamativePointRenderer.color = Color.red;

            // The mark pops from zero to a squashed 0.8 by 1.2 scale in 0.25 seconds, then a
            // second tween, delayed 0.3 seconds, settles it to full size after the first has
            // ended.
            m_PieceExclamativeTransform.localScale = Vector3.zero;
            m_PieceExclamativeTransform.DOScale(new Vector3(0.8f, 1.2f, 1f), 0.25f).SetEase(Ease.OutBack);
            m_PieceExclamativeTransform.DOScale(Vector3.one, 0.2f).SetDelay(0.3f).SetEase(Ease.OutBack);
            m_Transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack);


            m_HighlightEffect.color = Color.white;
            m_HighlightEffect.DOFade(0, 0.2f).SetDelay(0.3f);

            m_PS_Burst.Play();
            // The red mark fades out after 1.1 seconds, while the sweat object and the shaking
            // stay until StopSweat.
            m_ExclamativePointRenderer.DOFade(0f, 0.5f).SetDelay(1.1f);
            m_SweatEffect.SetActive(true);
        }

        public void StopSweat()
        {
            m_IsThreaten = false;
            m_SweatEffect.SetActive(false);
            // Recentering is needed because Update stops writing the position once m_IsThreaten is
            // false, which would otherwise leave the last jitter offset in place.
            m_PieceExclamativeTransform.transform.localPosition = Vector3.zero;
        }
    }
}
