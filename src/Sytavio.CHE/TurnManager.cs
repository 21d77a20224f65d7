/*
 * Drives the alternation between the player and the enemy. A SelectionManager OnHasPlayed event
 * runs NextTurn, which counts the round, blocks player input through CanPlay and has EnemyManager
 * play after a short wait. PlayerTurn then checks, after a delay, whether any white piece has a
 * legal move. It either grants CanPlay, declares a loss when no white pieces remain, or raises
 * OnPat. Game state changes set the opening turn, and with the PLAY_FIRST strain the enemy moves
 * first. FinalBossSkip, when set, turns the player's next granted turn into another enemy turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sytavio.Core;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System;

namespace Sytavio.CHE
{
    public class TurnManager : SingletonMonoBehaviour<TurnManager>
    {
        [SerializeField]
        private bool m_CanPlay = true;

        /// <summary>
        /// Seconds between OnEnemyTurn and EnemyManager.Play.
        /// </summary>
        [SerializeField]
        private float m_WaitingTimeBeforePlay = .4f;
        
        [SerializeField]
        private bool m_FinalBossSkip = false;

        public Action OnPat;
        public Action OnPlayerTurn;
        public Action OnPlayerCheckIfCanPlay;
        public Action OnEnemyTurn;

        public bool CanPlay{get{return this.m_CanPlay;} set{this.m_CanPlay = value;}}
        public bool FinalBossSkip{get{return this.m_FinalBossSkip;} set{this.m_FinalBossSkip = value;}}

        /// <summary>
        /// Reused for each piece's reachable tiles during the move check.
        /// </summary>
        private List<TileBehaviour> _tileBuffer = new List<TileBehaviour>();

        void Start()
        {
            GameManager.Instance.onStateChanged += Reset;
            SelectionManager.Instance.OnHasPlayed += NextTurn;
        }

        void OnDestroy()
        {
            if(GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Reset;
            }
            if(SelectionManager.Instance)
            {
                SelectionManager.Instance.OnHasPlayed -= NextTurn;
            }
        }

        /// <summary>
        /// Leaving PAUSE or RUN_INFO resumes play and changes nothing. ActivatedStrain must hold a
        /// PLAY_FIRST key, or the lookup throws.
        /// </summary>
        void Reset(State state)
        {
            if(GameManager.Instance.PreviousState == State.PAUSE) return;
            if(GameManager.Instance.PreviousState == State.RUN_INFO) return;

            if(GameManager.Instance.PreviousState == State.BOARD_PLACEMENT && GameManager.Instance.CurrentState == State.INGAME)
            {
                if(StrainManager.Instance.ActivatedStrain[Strain.PLAY_FIRST])
                {
                    // The round count starts one lower when the enemy opens, since CO_EnemyTurn
                    // does not count a round. The player's first move then raises it to 0 instead
                    // of 1.
                    DataManager.Instance.Data.RoundCount = -1;
                    CanPlay = false;
                    StartCoroutine(CO_EnemyTurn());
                }
                else
                {
                    DataManager.Instance.Data.RoundCount = 0;
                    CanPlay = true;
                }
                return;
            }
            // A loaded run always resumes on the player's turn.
            if(GameManager.Instance.PreviousState == State.LOAD_RUN && state == State.INGAME)
            {
                CanPlay = true;
                return;
            }

            // A finished or cleared game drops any pending boss skip, so it cannot carry into the
            // next fight.
            if(state == State.WIN || state == State.LOSE || state == State.NULL)
            {
                m_FinalBossSkip = false;
            }
        }

        /// <summary>
        /// Runs once per player move. CanPlay stays false until CO_CheckIfCanPlay grants the next
        /// turn.
        /// </summary>
        void NextTurn()
        {
            DataManager.Instance.Data.RoundCount++;
            CanPlay = false;
            EnemyTurn();
        }

        IEnumerator CO_EnemyTurn()
        {
            yield return new WaitForSeconds(.5f);
            EnemyTurn();
        }

        public void EnemyTurn()
        {
            OnEnemyTurn?.Invoke();
            
            CanPlay = false;
            StartCoroutine(CO_EnemyPlay(m_WaitingTimeBeforePlay));
        }

        public void PlayerTurn()
        {
            StartCoroutine(CO_CheckIfCanPlay(.3f));
        }

        /// <summary>
        /// The total wait equals delay: 0.05 seconds before the win/lose check, then delay minus
        /// 0.05 after OnPlayerTurn. With 0.3, that leaves 0.25 seconds after the event.
        /// </summary>
        IEnumerator CO_CheckIfCanPlay(float delay)
        {
            OnPlayerCheckIfCanPlay?.Invoke();
            yield return new WaitForSeconds(.05f);

            if(GameManager.Instance.CurrentState == State.LOSE || GameManager.Instance.CurrentState == State.WIN)
            {
                yield break;
            }

            OnPlayerTurn?.Invoke();

            yield return new WaitForSeconds(delay-.05f);

            // With no white pieces left, the loss comes one second later, and CanPlay is set true
            // in the meantime.
            var whitePieces = PieceManager.Instance.GetWhitePieces();
            if(whitePieces.Count <= 0)
            {
                StartCoroutine(CO_Lose(1f));
                CanPlay = true;
                yield break;
            }
            
            int blackPieceCount = PieceManager.Instance.GetBlackPieces().Count;
            
            int cantPlayCount = 0;

            foreach (BasePieceBehaviour whitePiece in whitePieces)
            {
                // Pieces in stock are neither movable nor counted as blocked. While any white
                // piece is in stock, cantPlayCount stays below the piece count and OnPat is never
                // raised.
                if(whitePiece.InStock)
                {
                    continue;
                }

                // A piece standing on a fallen tile counts as blocked.
                if(whitePiece.CurrentTile.HasFell)
                {
                    cantPlayCount++;
                    continue;
                }

                _tileBuffer = whitePiece.GetTilesAvailable();
                
                if(_tileBuffer.Count > 0)
                {
                    int buffer = 0;
                    foreach (TileBehaviour tile in _tileBuffer)
                    {
                        // A reachable tile counts as a move when it has not fallen, is not shaking
                        // and is empty. A still tile holding a black piece is a capture and grants
                        // the turn at once, as does a shaking tile holding the last black piece.
                        // Tiles holding white pieces, and shaking tiles in other cases, give
                        // nothing.
                        if(!tile.HasFell)
                        {   
                            if(!tile.IsShaking && tile.Piece == null)
                            {
                                buffer++;
                                continue;
                            }
                            else
                            {
                                if(!tile.IsShaking && tile.Piece != null && tile.Piece.PieceColor == PieceColor.BLACK)
                                {
                                    PlayerCanPlay();
                                    yield break;
                                }
                                else if(tile.IsShaking && tile.Piece != null && tile.Piece.PieceColor == PieceColor.BLACK && blackPieceCount == 1)
                                {
                                    PlayerCanPlay();
                                    yield break;
                                }
                            }
                        }
                    }

                    if(buffer > 0)
                    {
                        PlayerCanPlay();
                        yield break;
                    }

                }
                
                cantPlayCount++;
                continue;
            }

            // Pat needs every white piece blocked, and it is not raised during PROMOTION. If no
            // piece can move but some are in stock, neither CanPlay nor OnPat is set.
            if(cantPlayCount >= whitePieces.Count
            && GameManager.Instance.CurrentState != State.LOSE)
            {
                if(GameManager.Instance.CurrentState == State.PROMOTION) yield break;

                OnPat?.Invoke();
            }
        }

        /// <summary>
        /// Consumes one FinalBossSkip: instead of handing control to the player, the round is
        /// counted and the enemy plays again.
        /// </summary>
        void PlayerCanPlay()
        {
            if(FinalBossSkip)
            {
                FinalBossSkip = false;
                NextTurn();
                return;
            }

            m_CanPlay = true;
        }

        IEnumerator CO_Lose(float f)
        {
            yield return new WaitForSeconds(f);

            GameManager.Instance.Lose();
        }

        IEnumerator CO_EnemyPlay(float delay)
        {
            yield return new WaitForSeconds(delay);
            {
                EnemyManager.Instance.Play();
            }
        }
    }
}
