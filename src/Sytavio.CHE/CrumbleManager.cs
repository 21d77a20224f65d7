/*
 * Shrinks the board during a wave. Start hooks state changes, enemy turns and in-game piece
 * placements. Each enemy turn in INGAME raises TurnCounter and drops every tile that was shaking
 * before that turn. Once the counter reaches TurnToWait plus GetCrumbleTurnCount, crumble mode
 * switches on and random tiles start shaking every turn. Tiles set shaking between turns through
 * CrumblerEffect are kept in m_FreshCrumblingTiles, which spares them for one fall pass. Leaving
 * the wave for placement, shop, selection or menu resets everything, and a win brings fallen tiles
 * back.
 */
using System;
using System.Collections.Generic;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class CrumbleManager : SingletonMonoBehaviour<CrumbleManager>
    {
        #region Fields

        [Header("Settings")]
        [SerializeField] private int m_TurnToWait = 10;
        [SerializeField] private int m_TurnsPerAddedColumn = 2;
        [SerializeField] private int m_BossLevelExtraTurns = 4;
        [SerializeField] private int m_TilesPerCrumble = 2;
        [SerializeField] private int m_TilesPerBigCrumble = 4;
        [SerializeField] private float m_EnemyTurnDelayAfterFall = 0.6f;

        [Header("State")]
        [SerializeField] private bool m_CrumbleMode;
        [SerializeField] private bool m_CrumblerInGame;
        [SerializeField] private int m_TurnCounter;

        // Tiles that started to crumble during the current turn: they fall one turn later
        private readonly List<TileBehaviour> m_FreshCrumblingTiles = new List<TileBehaviour>();

        #endregion

        #region Events

        public Action OnCrumble;
        public Action<TileBehaviour> OnFall;
        public Action OnWinThanksToFallingEnemy;

        #endregion

        #region Properties

        public bool CrumbleMode { get => m_CrumbleMode; set => m_CrumbleMode = value; }
        public bool CrumblerInGame { get => m_CrumblerInGame; set => m_CrumblerInGame = value; }
        public int TurnCounter { get => m_TurnCounter; set => m_TurnCounter = value; }
        public int TurnToWait => m_TurnToWait;

        #endregion

        #region Unity Events

        private void Start()
        {
            GameManager.Instance.onStateChanged += Behave;
            TurnManager.Instance.OnEnemyTurn += NextTurn;
            SelectionManager.Instance.OnPlacePieceOnBoardInGame += HeavyLanding;
        }

        private void OnDestroy()
        {
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }
            if (TurnManager.Instance)
            {
                TurnManager.Instance.OnEnemyTurn -= NextTurn;
            }
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnPlacePieceOnBoardInGame -= HeavyLanding;
            }
        }

        #endregion

        #region State

        private void Behave(State state)
        {
            // Coming back from pause or the run info screen continues the same wave, so neither a
            // reset nor a restore runs.
            if (GameManager.Instance.PreviousState == State.PAUSE) return;
            if (GameManager.Instance.PreviousState == State.RUN_INFO) return;

            switch (state)
            {
                case State.BOARD_PLACEMENT:
                case State.SHOP:
                case State.PIECE_SELECTION:
                case State.MENU:
                    ResetCrumble();
                    break;
                case State.INGAME:
                    State previousState = GameManager.Instance.PreviousState;
                    // Entering a wave from board placement or a loaded run drops stale fresh
                    // marks; the counter and crumble mode are left as they are.
                    if (previousState == State.BOARD_PLACEMENT || previousState == State.LOAD_RUN)
                    {
                        m_FreshCrumblingTiles.Clear();
                    }
                    break;
                case State.WIN:
                    RestoreBoard();
                    break;
            }
        }

        private void ResetCrumble()
        {
            m_CrumbleMode = false;
            m_TurnCounter = 0;
            m_FreshCrumblingTiles.Clear();
        }

        /// <summary>
        /// Once the wave is won, the fallen tiles come back and the crumbling ones calm down.
        /// </summary>
        private void RestoreBoard()
        {
            m_FreshCrumblingTiles.Clear();
            foreach (TileBehaviour tile in GetBoardTiles())
            {
                if (tile.HasFell)
                {
                    tile.ReAppear();
                }
                else if (tile.IsShaking)
                {
                    tile.StopCrumble();
                }
            }
        }

        #endregion

        #region Turns

        /// <summary>
        /// The number of turns added to TurnToWait before the crumble starts on the current wave:
        /// a wider board and a boss give more time.
        /// </summary>
        public int GetCrumbleTurnCount()
        {
            // Example with the defaults: two added columns give 4 turns and a boss level adds 4
            // more, so crumbling starts when the counter reaches 10 + 8 = 18.
            int turnCount = BoardManager.Instance.ColumnAdded * m_TurnsPerAddedColumn;
            if (ChessDataManager.Instance.IsBossLevel)
            {
                turnCount += m_BossLevelExtraTurns;
            }
            return turnCount;
        }

        private void NextTurn()
        {
            if (GameManager.Instance.CurrentState != State.INGAME) return;
            if (BoardManager.Instance.Board == null) return;

            // The counter rises before the threshold test, so the turn that reaches it already
            // crumbles tiles.
            m_TurnCounter++;

            bool enemyFell;
            bool tilesFell = FallCrumblingTiles(out enemyFell);
            // Cleared only after the fall pass: tiles marked during the player's turn survive this
            // pass and fall at the next enemy turn.
            m_FreshCrumblingTiles.Clear();

            // Only falls that leave no black piece standing end the wave here; the early return
            // also skips this turn's extra delay and crumbling.
            if (enemyFell && GetStandingEnemyCount() == 0)
            {
                // The enemy turn finds no enemy left and gives the win, once the fall is seen
                EnemyManager.Instance.DelayEnemyTurn(FlowManager.Instance.WinOnCrumbleWaitDelay);
                OnWinThanksToFallingEnemy?.Invoke();
                return;
            }

            if (tilesFell)
            {
                EnemyManager.Instance.DelayEnemyTurn(m_EnemyTurnDelayAfterFall);
            }

            // The !m_CrumbleMode test raises OnCrumble just once, until ResetCrumble turns the
            // mode off again.
            if (!m_CrumbleMode && m_TurnCounter >= m_TurnToWait + GetCrumbleTurnCount())
            {
                m_CrumbleMode = true;
                OnCrumble?.Invoke();
            }

            if (m_CrumbleMode)
            {
                CrumbleRandomTiles(GetTilesPerCrumble());
            }
        }

        private int GetTilesPerCrumble()
        {
            // With the defaults, the BIG_CRUMBLE strain shakes 4 tiles per turn instead of 2.
            if (StrainManager.Instance.ActivatedStrain[Strain.BIG_CRUMBLE])
            {
                return m_TilesPerBigCrumble;
            }
            return m_TilesPerCrumble;
        }

        #endregion

        #region Crumble

        /// <summary>
        /// Every tile that was already crumbling before this turn falls, with the piece on it.
        /// </summary>
        private bool FallCrumblingTiles(out bool enemyFell)
        {
            enemyFell = false;
            bool tilesFell = false;

            foreach (TileBehaviour tile in GetBoardTiles())
            {
                // Tiles shaken by CrumbleRandomTiles at the end of the previous enemy turn are not
                // in the fresh list, so they fall here, one turn after they started.
                if (!tile.IsShaking || tile.HasFell) continue;
                if (m_FreshCrumblingTiles.Contains(tile)) continue;

                if (tile.Piece != null && tile.Piece.PieceColor == PieceColor.BLACK)
                {
                    enemyFell = true;
                }

                // Listeners get the tile before Fall is called on it.
                OnFall?.Invoke(tile);
                tile.Fall();
                tilesFell = true;
            }

            return tilesFell;
        }

        private void CrumbleRandomTiles(int count)
        {
            List<TileBehaviour> candidates = new List<TileBehaviour>();
            foreach (TileBehaviour tile in GetBoardTiles())
            {
                if (tile.HasFell || tile.IsShaking) continue;
                candidates.Add(tile);
            }

            // Each picked tile leaves the candidate list, so no tile is picked twice; with 4 to
            // crumble and 3 candidates, only 3 crumble and the loop stops.
            for (int i = 0; i < count && candidates.Count > 0; i++)
            {
                int index = ChessDataManager.Instance.GetRandomOccurrence("CRUMBLE_TILE", 0, candidates.Count);
                candidates[index].Crumble();
                candidates.RemoveAt(index);
            }
        }

        /// <summary>
        /// Makes a tile crumble outside the turn's crumble (crumbler enemy, saved crumbling tile): it falls one turn later.
        /// </summary>
        public void CrumblerEffect(TileBehaviour tile)
        {
            if (tile.HasFell) return;

            // An already shaking tile is not crumbled again but is still marked fresh, which puts
            // its fall off by one more enemy turn.
            if (!tile.IsShaking)
            {
                tile.Crumble();
            }
            // The Contains test keeps each tile in the list once.
            if (!m_FreshCrumblingTiles.Contains(tile))
            {
                m_FreshCrumblingTiles.Add(tile);
            }
        }

        /// <summary>
        /// The mask boss's power: the tile of the capture crumbles, the capturing piece has one turn to leave it.
        /// </summary>
        public void MaskPowerTile(TileBehaviour tile)
        {
            CrumblerEffect(tile);
        }

        private void HeavyLanding(BasePieceBehaviour piece, TileBehaviour tile)
        {
            // Runs only with the CRUMBLE_STOCK_TO_BOARD strain, only on a tile that is neither
            // fallen nor shaking, and only when the HEAVY_LANDING chance roll passes.
            if (!StrainManager.Instance.ActivatedStrain[Strain.CRUMBLE_STOCK_TO_BOARD]) return;
            if (tile == null || tile.HasFell || tile.IsShaking) return;
            if (!ChanceManager.Instance.ComputeChance(1, StrainManager.Instance.HeavyLandingChance, "HEAVY_LANDING")) return;

            tile.TileVisual.HeavyLandingEffect();
            CrumblerEffect(tile);
        }

        #endregion

        #region Board

        private List<TileBehaviour> GetBoardTiles()
        {
            List<TileBehaviour> tiles = new List<TileBehaviour>();
            TileBehaviour[,] board = BoardManager.Instance.Board;
            if (board == null) return tiles;

            // Bounds are read from the array itself; null and inactive tiles are left out, and a
            // missing board yields an empty list, so every caller's loop does nothing.
            for (int i = board.GetLowerBound(0); i <= board.GetUpperBound(0); i++)
            {
                for (int j = board.GetLowerBound(1); j <= board.GetUpperBound(1); j++)
                {
                    TileBehaviour tile = board[i, j];
                    if (tile == null || !tile.gameObject.activeInHierarchy) continue;
                    tiles.Add(tile);
                }
            }
            return tiles;
        }

        private int GetStandingEnemyCount()
        {
            int count = 0;
            // Searches the whole scene: a black piece counts when it is enabled, alive, out of
            // stock and not on a fallen tile; a piece with no tile still counts.
            foreach (BasePieceBehaviour piece in FindObjectsOfType<BasePieceBehaviour>())
            {
                if (!piece.enabled || piece.IsDead || piece.InStock) continue;
                if (piece.PieceColor != PieceColor.BLACK) continue;
                if (piece.CurrentTile != null && piece.CurrentTile.HasFell) continue;
                count++;
            }
            return count;
        }

        #endregion
    }
}
