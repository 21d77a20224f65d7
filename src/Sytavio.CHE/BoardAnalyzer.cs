/*
 * Decides whether chaos mode should trigger by scanning every piece in the scene, summing a
 * material value for each side and counting how many white pieces have somewhere to go. It then
 * picks a reward sized by how far black leads. CheckIfShouldCallChaosMode fills the two side
 * totals and calls ComputeReward to store a reward only when it returns true. GetScore and
 * GetChaosReward read that stored state, so they reflect the most recent check.
 */
using System;
using UnityEngine;

namespace Sytavio.CHE
{
    public class BoardAnalyzer : Core.SingletonMonoBehaviour<BoardAnalyzer>
    {
        /// <summary>
        /// Side totals, rebuilt by each check that gets past the early exits; their difference is
        /// the score.
        /// </summary>
        private int m_BlackValue;
        private int m_WhiteValue;

        /// <summary>
        /// Last reward chosen by ComputeReward or the debug setter; null until one of them runs,
        /// and left unchanged by checks that return false.
        /// </summary>
        private ChaosReward m_ChaosReward;

        /// <summary>
        /// Returns true only when crumble mode is on, the extension can be used, at least two white
        /// pieces can act and black leads by 3 or more. The early exits leave the totals and reward
        /// from the previous call untouched.
        /// </summary>
        public bool CheckIfShouldCallChaosMode()
        {
            if (Core.SingletonMonoBehaviour<CrumbleManager>.Instance.CrumbleMode == false)
            {
                return false;
            }

            if (Core.SingletonMonoBehaviour<TwitchManager>.Instance.CanUseExtension() == false)
            {
                return false;
            }

            // With the gambit active the white side may hold one extra piece on the board: for
            // example a max of 5 becomes 6, so 5 pieces already on the board still leaves space.
            int bonusMaxPiece = 0;

            if (Core.SingletonMonoBehaviour<GambitManager>.Instance.OshiyaGambit == true)
            {
                bonusMaxPiece = 1;
            }

            bool spaceEmpty = Core.SingletonMonoBehaviour<BoardManager>.Instance.GetPlayerPiecesInBoardCount() < Core.SingletonMonoBehaviour<ChessDataManager>.Instance.MaxPieceOnBoard + bonusMaxPiece;

            // FindObjectsOfType collects the active pieces of both colors, and the totals are
            // reset so each call starts from zero.
            BasePieceBehaviour[] allPieces = FindObjectsOfType<BasePieceBehaviour>();
            m_BlackValue = 0;
            m_WhiteValue = 0;
            int countPiecesCanMove = 0;

            // calc de la valeur black vs white 
            foreach (var piece in allPieces)
            {
                int value = 0;
                // Base values: pawn 1, knight and bishop 3, rook 5, queen 8, king 2, none 0; any
                // other type throws.
                switch (piece.GetPieceType(true))
                {
                    case PieceType.PAWN:
                        value = 1;
                        break;
                    case PieceType.ROOK:
                        value = 5;
                        break;
                    case PieceType.KNIGHT:
                        value = 3;
                        break;
                    case PieceType.BISHOP:
                        value = 3;
                        break;
                    case PieceType.QUEEN:
                        value = 8;
                        break;
                    case PieceType.KING:
                        value = 2;
                        break;
                    case PieceType.NONE:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // The modifiers are tested in order. A boss gets +5; otherwise any of the four
                // special kinds gets +3. Only a piece with neither is zeroed when in stock, so a
                // boss in stock still counts.
                if (piece.EnemyAbilityModifier.IsBoss)
                {
                    value += 5;
                }
                else if (piece.EnemyAbilityModifier.IsCrumbler || piece.EnemyAbilityModifier.IsInvoker || piece.EnemyAbilityModifier.IsMagician || piece.EnemyAbilityModifier.IsClock)
                {
                    value += 3;
                }
                else if (piece.InStock == true)
                {
                    value = 0;
                }

                if (piece.PieceColor == PieceColor.BLACK)
                {
                    Debug.Log("PIECE BLACK " + piece.name);
                    m_BlackValue += value;
                }
                else
                {
                    // A white piece on a shaking tile adds 3 to white's total, which lowers the
                    // score; for example a rook there counts 8.
                    if (piece.CurrentTile.IsShaking)
                    {
                        value += 3;
                    }

                    Debug.Log("PIECE WHITE " + piece.name);
                    m_WhiteValue += value;
                    // A stocked white piece can act only if there is space on the board to place
                    // it.
                    if (piece.InStock)
                    {
                        if (spaceEmpty)
                        {
                            countPiecesCanMove++;
                        }
                    }
                    else
                    {
                        // A board piece counts once, at its first reachable tile that has not
                        // fallen, is not shaking, and is empty or holds a black piece. A piece
                        // standing on a fallen tile never counts.
                        if (piece.CurrentTile.HasFell == false)
                        {
                            foreach (TileBehaviour tile in piece.GetTilesAvailable())
                            {
                                if (tile.HasFell == false)
                                {
                                    if (tile.IsShaking == false && tile.Piece == null)
                                    {
                                        countPiecesCanMove++;
                                        break;
                                    }
                                    else if (tile.IsShaking == false && tile.Piece != null && tile.Piece.PieceColor == PieceColor.BLACK)
                                    {
                                        countPiecesCanMove++;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The score is black minus white: black 14 and white 9 give 5, which passes the
            // threshold of 3 when two or more white pieces can act.
            int score = GetScore();
            if (countPiecesCanMove > 1 && score >= 3)
            {
                ComputeReward(score);
                return true;
            }

            return false;
        }


        /// <summary>
        /// Rarity bands: a score up to 10 is small, 11 to 15 is medium and above 15 is big, so 12
        /// gives medium. Under 20 coins before wave 8, the reward is money. Otherwise it is a
        /// gambit while the gambit manager has room, a piece while the stock has room, and a gambit
        /// as the last choice.
        /// </summary>
        private void ComputeReward(int score)
        {
            ChaosRewardRarity rarity = ChaosRewardRarity.SMALL;
            if (score > 15)
            {
                rarity = ChaosRewardRarity.BIG;
            }
            else if (score > 10)
            {
                rarity = ChaosRewardRarity.MEDIUM;
            }

            if (Core.SingletonMonoBehaviour<ChessDataManager>.Instance.Coins < 20 && Core.SingletonMonoBehaviour<ChessDataManager>.Instance.CurrentWave < 8)
            {
                // Coin amounts by rarity: 8 small, 16 medium, 30 big.
                int coinsStat = 8;
                switch (rarity)
                {
                    case ChaosRewardRarity.MEDIUM:
                        coinsStat = 16;
                        break;

                    case ChaosRewardRarity.BIG:
                        coinsStat = 30;
                        break;
                }

                m_ChaosReward = new ChaosReward(ChaosRewardType.MONEY, rarity, coinsStat, 1, "");
            }
            else
            {
                if (Core.SingletonMonoBehaviour<GambitManager>.Instance.IsFull() == false)
                {
                    var gambit = GetChaosGambit(rarity);
                    m_ChaosReward = new ChaosReward(ChaosRewardType.GAMBIT, rarity, 1, 0, gambit.ID);
                }
                else
                {
                    if (Core.SingletonMonoBehaviour<StockManager>.Instance.RoomAvailable() == true)
                    {
                        // For piece rewards, ChaosReward.GetReward casts the third argument to
                        // PieceType, and the fourth is how many pieces are added. Integer
                        // Random.Range excludes its upper bound, so small picks one of two options
                        // and medium one of three, while big is fixed.
                        int rand = 0;
                        switch (rarity)
                        {
                            case ChaosRewardRarity.SMALL:
                                rand = UnityEngine.Random.Range(0, 2);
                                if (rand == 0)
                                {
                                    m_ChaosReward = new ChaosReward(ChaosRewardType.PIECE, rarity, 0, 2, "");
                                }
                                else
                                {
                                    m_ChaosReward = new ChaosReward(ChaosRewardType.PIECE, rarity, 2, 1, "");
                                }

                                break;
                            case ChaosRewardRarity.MEDIUM:
                                rand = UnityEngine.Random.Range(0, 3);
                                if (rand == 0)
                                {
                                    m_ChaosReward = new ChaosReward(ChaosRewardType.PIECE, rarity, 1, 1, "");
                                }
                                else if (rand == 1)
                                {
                                    m_ChaosReward = new ChaosReward(ChaosRewardType.PIECE, rarity, 3, 1, "");
                                }
                                else
                                {
                                    m_ChaosReward = new ChaosReward(ChaosRewardType.PIECE, rarity, 5, 1, "");
                                }

                                break;
                            case ChaosRewardRarity.BIG:
                                m_ChaosReward = new ChaosReward(ChaosRewardType.PIECE, rarity, 4, 2, "");
                                break;
                        }
                    }
                    else
                    {
                        var gambit = GetChaosGambit(rarity);
                        m_ChaosReward = new ChaosReward(ChaosRewardType.GAMBIT, rarity, 1, 0, gambit.ID);
                    }
                }
            }
        }

        /// <summary>
        /// Maps small, medium and big to common, epic and legendary, asks the library for one
        /// gambit of that rarity under the chaos-mode key, and takes the first.
        /// </summary>
        private SO_Gambit GetChaosGambit(ChaosRewardRarity rewardRarity)
        {
            SO_Gambit gambit = null;
            switch (rewardRarity)
            {
                case ChaosRewardRarity.SMALL:
                    gambit = Core.SingletonMonoBehaviour<GambitLibrary>.Instance.GetGambits(1, Rarity.COMMON, "OCCURRENCE_CHAOS_MODE_GAMBIT")[0];
                    break;
                case ChaosRewardRarity.MEDIUM:
                    gambit = Core.SingletonMonoBehaviour<GambitLibrary>.Instance.GetGambits(1, Rarity.EPIC, "OCCURRENCE_CHAOS_MODE_GAMBIT")[0];
                    break;
                case ChaosRewardRarity.BIG:
                    gambit = Core.SingletonMonoBehaviour<GambitLibrary>.Instance.GetGambits(1, Rarity.LEGENDARY, "OCCURRENCE_CHAOS_MODE_GAMBIT")[0];
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return gambit;
        }

        /// <summary>
        /// Uses the totals from the latest check; before any check both are 0, so it returns 0.
        /// </summary>
        public int GetScore()
        {
            return m_BlackValue - m_WhiteValue;
        }

        public ChaosReward GetChaosReward()
        {
            return m_ChaosReward;
        }

        /// <summary>
        /// Overwrites the stored reward with a fixed big gambit reward, whatever the board state.
        /// </summary>
        public void SetChaosRewardDebug()
        {
            m_ChaosReward = new ChaosReward(ChaosRewardType.GAMBIT, ChaosRewardRarity.BIG, 4, 1, "thunder");
        }
    }
}
