/*
 * Decides on each player turn whether to offer chaos mode and, once it is shown, gathers the white
 * pieces that can act, numbers them from 1, shows the numbers on the pieces and opens a poll
 * through TwitchManager. When selection is triggered, the poll winner gets the Chaos modifier and
 * every other numbered piece gets ChaosCantMove, each with its vote count; if no vote arrived,
 * percentages are made up instead. OnPieceSelected then ends chaos mode, which restores movement
 * and hides the numbers. ChaosModeProposed in shared data blocks a second proposal until board
 * placement resets it.
 */
using Sytavio.Core;
using DG.Tweening;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE
{
    public class ChaosModeManager : SingletonMonoBehaviour<ChaosModeManager>
    {
        #region Properties
        public bool ChaosModeActive { get => m_ChaosModeActive; set => m_ChaosModeActive = value; }
        public bool HasAVote { get => m_HasAVote; set => m_HasAVote = value; }
        public int CurrentWinnerIndex { get => m_CurrentWinnerIndex; set => m_CurrentWinnerIndex = value; }
        public Dictionary<int, int> Votes { get => m_Votes; set => m_Votes = value; }
        #endregion
        #region Fields

        [SerializeField] private bool m_ChaosModeActive;
        [SerializeField] private ChaosReward_UI m_ChaosReward_UI;
        /// <summary>
        /// -1 means no winner has been set yet; the value is written from outside through
        /// CurrentWinnerIndex.
        /// </summary>
        [SerializeField] private int m_CurrentWinnerIndex = -1;
        [SerializeField] private List<BasePieceBehaviour> m_WhitePieces = new();
        private bool m_HasAVote = false;
        /// <summary>
        /// Maps the 1-based poll index to its piece. UseChaosMode clears it and
        /// DisplayChaosModeInfoOnPieces fills it, so both must run in that order before
        /// SelectPieceToMoveFirst reads it.
        /// </summary>
        private Dictionary<int, BasePieceBehaviour> m_Dictionnary = new();
        /// <summary>
        /// Maps the poll index to its vote count and must hold a key for every index in
        /// m_Dictionnary when a real vote is applied.
        /// </summary>
        private Dictionary<int, int> m_Votes = new();
        #endregion
        #region Events
        public Action OnStartChaosMode;
        public Action OnEndChaosMode;
        public Action OnHandleFakeVote;
        public Action<BasePieceBehaviour> OnPieceSelected;
        #endregion

        // Start is called before the first frame update
        void Start()
        {
            // Both the real-vote and the fake-vote paths raise OnPieceSelected, so each of them
            // ends chaos mode through this subscription.
            OnPieceSelected += EndChaosMode;
            TurnManager.Instance.OnPlayerTurn += CheckIfCanLaunchChaosMode;
            GameManager.Instance.onStateChanged += Behave;
        }

        /// <summary>
        /// The checks use Unity's bool conversion, which is false for destroyed objects, because
        /// the other singletons may already be gone at teardown.
        /// </summary>
        private void OnDestroy()
        {
            OnPieceSelected -= EndChaosMode;
            if (TurnManager.Instance)
                TurnManager.Instance.OnPlayerTurn -= CheckIfCanLaunchChaosMode;

            if (GameManager.Instance)
                GameManager.Instance.onStateChanged -= Behave;



        }
        private void Behave(State state)
        {
            if (state == State.BOARD_PLACEMENT)
            {
                // Resetting the flag lets chaos mode be proposed again in the next game.
                DataManager.Instance.Data.ChaosModeProposed = false;
            }
        }
        private void CheckIfCanLaunchChaosMode()
        {
            // Chaos mode is proposed at most once until the flag is reset in BOARD_PLACEMENT.
            if (DataManager.Instance.Data.ChaosModeProposed)
                return;
            if (!TwitchManager.Instance.CanUseExtension())
                return;

            // The live check answers through a callback, so the proposal may start after this
            // method has returned.
            TwitchManager.Instance.CheckIfLive((m_IsLive) =>
            {
                //Looking for some chaos
                if (m_IsLive &&
                    BoardAnalyzer.Instance.CheckIfShouldCallChaosMode())
                {
                    //The more interesting the board is, the more likely chaos mode starts
                    if (BoardAnalyzer.Instance.GetScore() > 5 ||
                        ChanceManager.Instance.ComputeChance(1, 4, "CHAOS_MODE_LAUNCH"))
                    {
                        // A board score above 5 always starts it; otherwise ComputeChance decides.
                        StartChaosMode();
                    }
                }
            });
        }
        private void StartChaosMode()
        {
            // Starting with an empty map keeps vote counts from an earlier round out of this one.
            Votes = new Dictionary<int, int>();
            m_ChaosReward_UI.gameObject.SetActive(true);
            m_ChaosReward_UI.Initialize(BoardAnalyzer.Instance.GetChaosReward());

            // The flag is set as soon as the reward is offered, whatever the player then does with
            // it.
            DataManager.Instance.Data.ChaosModeProposed = true;
        }

        private void UpdateVotes(Dictionary<int, int> votePerIndex)
        {
            Votes = votePerIndex;
        }

        private void EndChaosMode(BasePieceBehaviour a)
        {
            SelectionManager.Instance.CanMove = true;
            HideBrainHandInfoOnPieces();
            OnEndChaosMode?.Invoke();
        }

        // Update is called once per frame
        void Update()
        {

        }

        #region Chaos Mode
        public void ShowChaosMode()
        {
            // OnStartChaosMode fires after 0.1 s, while the numbers appear on the pieces only
            // after 1 s.
            UseChaosMode(0.1f);
            StartCoroutine(CO_ShowChaosModeOnPieces(1f));
            // Any held piece is released, and moves stay blocked until EndChaosMode sets CanMove
            // back to true.
            SelectionManager.Instance.ForceRelease();
            SelectionManager.Instance.CanMove = false;
        }
        private IEnumerator CO_ShowChaosModeOnPieces(float delay)
        {
            yield return new WaitForSeconds(delay);
            DisplayChaosModeInfoOnPieces();
        }
        public void UseChaosMode(float delayBeforeCallEvent)
        {
            // DisplayChaosModeInfoOnPieces uses Add, which throws on a duplicate key, so the map
            // must be cleared before each round.
            m_Dictionnary.Clear();
            m_WhitePieces.Clear();

            int added = 0;
            int pieces = BoardManager.Instance.GetPlayerPiecesInBoardCount();
            TileBehaviour[,] tab = BoardManager.Instance.Board;
            // GetUpperBound is inclusive, which is why the loops below use <=.
            int high = tab.GetUpperBound(0);
            int wide = tab.GetUpperBound(1);

            if (GambitManager.Instance.OshiyaGambit)
            {
                added = 1;
            }
            // The Oshiya gambit raises the cap by one. With MaxPieceOnBoard at 6 and 6 pieces on
            // the board, 6 < 6 is false without the gambit and 6 < 7 is true with it.
            bool canReleasePieceFromStock = pieces < ChessDataManager.Instance.MaxPieceOnBoard + added;
            bool canPlacePieceOnBoard = false;
            // The outer condition stops the scan once a free tile is found, because the break
            // below only leaves the inner loop.
            for (int i = tab.GetLowerBound(0); i <= high && !canPlacePieceOnBoard; i++)
            {
                for (int j = tab.GetLowerBound(1); j <= wide; j++)
                {
                    TileBehaviour tile = tab[i, j];
                    if (tile.CanBeLandedOn && tile.gameObject.activeInHierarchy && tile.Piece == null)
                    {
                        canPlacePieceOnBoard = true;
                        break;
                    }
                }
            }

            BasePieceBehaviour[] pieceSamples = FindObjectsOfType<BasePieceBehaviour>();
            // wide is reused as the loop counter because the board width is no longer needed.
            for (wide = 0; wide < pieceSamples.Length; wide++)
            {
                BasePieceBehaviour pb = pieceSamples[wide];
                if (pb.PieceColor == PieceColor.BLACK)
                    continue;
                //A piece in stock needs room on the board and a free tile to be released
                if (pb.InStock && !canReleasePieceFromStock)
                    continue;
                if (pb.InStock && !canPlacePieceOnBoard)
                    continue;
                //If piece has not fell
                if (pb.CurrentTile.HasFell)
                    continue;
                // A stock piece has already passed both board checks above, so it needs no
                // reachable tile.
                if (pb.InStock)
                {
                    m_WhitePieces.Add(pb);
                    continue;
                }
                // A board piece qualifies if at least one reachable tile has not fallen, is not
                // shaking, and is empty or holds a black piece. The break keeps the piece from
                // being added more than once.
                foreach (TileBehaviour tb in pb.GetTilesAvailable())
                {
                    if (tb.HasFell)
                        continue;
                    //Can land on the tile (Tile without piece or an opponent)
                    if (tb.IsShaking == false)
                    {
                        if (tb.Piece == null)
                        {
                            m_WhitePieces.Add(pb);
                            break;
                        }
                        else if (tb.Piece != null && tb.Piece.PieceColor == PieceColor.BLACK)
                        {
                            m_WhitePieces.Add(pb);
                            break;
                        }
                    }
                }
            }
            StartCoroutine(CO_CallEvent(delayBeforeCallEvent));
        }
        private IEnumerator CO_CallEvent(float delay)
        {
            yield return new WaitForSeconds(delay);
            OnStartChaosMode?.Invoke();
        }
        private void DisplayChaosModeInfoOnPieces()
        {
            List<(string, int)> pieceTypes = new();
            // Indices start at 1, matching the numbers shown on the pieces and the poll options.
            int index = 1;
            foreach (BasePieceBehaviour piece in m_WhitePieces)
            {
                m_Dictionnary.Add(index, piece);
                piece.VisualEffect.ShowChaosMode(index);
                pieceTypes.Add((piece.GetPieceType(true).ToString(), index));
                index++;
            }

            TwitchManager.Instance.CreateChaosPoll("Choose your piece", pieceTypes);
        }
        private void HideBrainHandInfoOnPieces()
        {
            foreach (BasePieceBehaviour chaosPiece in m_WhitePieces)
            {
                chaosPiece.VisualEffect.HideChaosMode();
            }
        }
        public void SelectPieceToMoveFirst()
        {
            // HandleFakeVotes raises OnPieceSelected itself, so this path returns without raising
            // it a second time.
            if (HasAVote == false)
            {
                HandleFakeVotes();
                OnHandleFakeVote?.Invoke();
                return;
            }
            // The indexer throws if CurrentWinnerIndex is still -1 or is not a key in the map.
            BasePieceBehaviour chosenPiece = m_Dictionnary[CurrentWinnerIndex];

            foreach (var tileBehaviour in m_Dictionnary)
            {
                int index = tileBehaviour.Key;
                BasePieceBehaviour t = tileBehaviour.Value;
                if (index == CurrentWinnerIndex)
                {
                    t.Modifier.Chaos(Votes[index]);
                    chosenPiece = t;
                }
                else
                {
                    t.Modifier.ChaosCantMove(Votes[index]);
                }
            }
            OnPieceSelected?.Invoke(chosenPiece);
        }


        /// <summary>
        /// Here winner is a 0-based position in the map's enumeration order, unlike the 1-based
        /// keys. Range(40, 60) gives 40–59 and Range(1, 100) gives 1–99, because the int overloads
        /// exclude the upper bound.
        /// </summary>
        private void HandleFakeVotes()
        {
            int count = m_Dictionnary.Count;
            int winner = UnityEngine.Random.Range(0, count);
            int winnerRatio = UnityEngine.Random.Range(40, 60);
            int remainingPercentage = 100 - winnerRatio;

            List<int> fakeLooserRatio = new();
            int fakeLooserTotalFactor = 0;
            for (int i = 0; i < count; i++)
            {
                if (i == winner)
                {
                    fakeLooserRatio.Add(0);
                    continue;
                }
                int rnd = UnityEngine.Random.Range(1, 100);
                fakeLooserRatio.Add(rnd);
                fakeLooserTotalFactor += rnd;
            }

            int index = 0;
            int totalLooserPercentage = 0;
            foreach (BasePieceBehaviour looserBasePieceBehaviour in m_Dictionnary.Values)
            {
                if (index == winner)
                {
                    looserBasePieceBehaviour.Modifier.Chaos(winnerRatio);
                }
                else
                {
                    // Each loser gets its share of what remains. With winnerRatio 50 and loser
                    // weights 30 and 10, the shares are 37.5 and 12.5, which Mathf.RoundToInt
                    // turns into 38 and 12, so the total is exactly 100.
                    int ratio = Mathf.RoundToInt((((float)fakeLooserRatio[index]) / ((float)fakeLooserTotalFactor)) * remainingPercentage);
                    totalLooserPercentage += ratio;
                    looserBasePieceBehaviour.Modifier.ChaosCantMove(ratio);
                }
                index++;
            }

            // Rounding can miss 100. Three equal losers sharing 50 get 17 each, so the total is
            // 101 and rem is -1.
            var rem = 100 - (winnerRatio + totalLooserPercentage);
            if (rem != 0)
            {
                for (int i = 0; i < m_Dictionnary.Count; i++)
                {
                    if (i != winner)
                    {
                        // The difference, which can be negative, is passed to the first non-winner
                        // in enumeration order.
                        m_Dictionnary.Values.ElementAt(i).Modifier.ChaosCantMove(rem);
                        break;
                    }
                }
            }
            // ElementAt uses the same enumeration order as the Values loop, so it returns the
            // piece that got winnerRatio.
            OnPieceSelected?.Invoke(m_Dictionnary.ElementAt(winner).Value);
        }
        #endregion
    }

}
