/*
 * Builds and serves the pools of gambits offered in the shop and by other draws, and spawns a
 * chosen gambit into an inventory place. On Start, Initialize sorts every entry of GambitsInfo
 * into rarity lists and focus lists, then snapshots the focus lists into m_FocusMap. Public
 * GetGambit/GetGambits calls pick a source list and funnel into the private GetGambit. That method
 * either returns the whole list, diverts to a first-wave path, or runs SelectGambits and then the
 * tutorial overrides. Each shop slot is drawn from a focus pool chosen by BuildBalanceManager,
 * minus gambits already owned, on offer, anchored or locked. GambitsInShop is shared with the shop
 * side and is emptied when the game enters LOAD_RUN or MENU.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sytavio.CHE;
using Sytavio.Core;
using Sytavio.SaveSystem;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Sytavio.CHE
{
    /// <summary>
    /// Scene-wide singleton; every lookup list below is filled once by Initialize, so none of them
    /// is usable before Start has run.
    /// </summary>
    public class GambitLibrary : SingletonMonoBehaviour<GambitLibrary>
    {
        #region Datas
        
        /// <summary>
        /// Master list of every gambit definition; Initialize, GetGambitPerId and the unfiltered
        /// draws all read from it.
        /// </summary>
        public List<SO_Gambit> GambitsInfo = new List<SO_Gambit>();
        /// <summary>
        /// Prefabs kept parallel to GambitsInfo by index: SpawnGambit finds a definition's position
        /// in GambitsInfo and instantiates the prefab at that same index, so both lists must keep
        /// the same order and length.
        /// </summary>
        public List<GambitBehaviour> Gambits = new List<GambitBehaviour>();
        
        /// <summary>
        /// Rarity buckets filled by Initialize; each gambit lands in exactly one of these four,
        /// chosen by its Rarity.
        /// </summary>
        public List<SO_Gambit> Gambits_Common = new List<SO_Gambit>();
        public List<SO_Gambit> Gambits_Rare = new List<SO_Gambit>();
        public List<SO_Gambit> Gambits_Epic = new List<SO_Gambit>();
        public List<SO_Gambit> Gambits_Legendary = new List<SO_Gambit>();
        
        /// <summary>
        /// Gambits currently on display in the shop; SelectGambits excludes them from every new
        /// draw, and Behave empties the list on LOAD_RUN or MENU.
        /// </summary>
        public List<SO_Gambit> GambitsInShop = new List<SO_Gambit>();

        /// <summary>
        /// Focus buckets: a gambit is added once to each list matching an entry of its Focus
        /// collection, so a gambit with two focuses sits in two lists.
        /// </summary>
        public                     List<SO_Gambit>                  Gambit_PAWN           = new List<SO_Gambit>();
        public                     List<SO_Gambit>                  Gambit_ROOK           = new List<SO_Gambit>();
        public                     List<SO_Gambit>                  Gambit_KNIGHT         = new List<SO_Gambit>();
        public                     List<SO_Gambit>                  Gambit_BISHOP         = new List<SO_Gambit>();
        public                     List<SO_Gambit>                  Gambit_QUEEN          = new List<SO_Gambit>();
        public                     List<SO_Gambit>                  Gambit_KING           = new List<SO_Gambit>();
        public                     List<SO_Gambit>                  Gambit_MONEY          = new List<SO_Gambit>();
        public                     List<SO_Gambit>                  Gambit_OTHER          = new List<SO_Gambit>();
        public                     List<SO_Gambit>                  Gambit_PROMOTION      = new List<SO_Gambit>();
        public                     List<SO_Gambit>                  Gambit_WAIT           = new List<SO_Gambit>();
        public                     List<SO_Gambit>                  Gambit_PHANTOM        = new List<SO_Gambit>();
        public                     List<SO_Gambit>                  Gambit_BLESS          = new List<SO_Gambit>();
        public                     List<SO_Gambit>                  Gambit_PROTECTIVE     = new List<SO_Gambit>();
        public                     List<SO_Gambit>                  Gambit_TRAP           = new List<SO_Gambit>();
        public                     List<SO_Gambit>                  Gambit_GOLDEN         = new List<SO_Gambit>();
        public                     List<SO_Gambit>                  Gambit_LAND           = new List<SO_Gambit>();
        public                     List<SO_Gambit>                  Gambit_SACRIFICE      = new List<SO_Gambit>();
        public                     List<SO_Gambit>                  Gambit_PIECE_SELLER   = new List<SO_Gambit>();
        public                     List<SO_Gambit>                  Gambit_GAMBIT_SELLER  = new List<SO_Gambit>();
        public                     List<SO_Gambit>                  Gambit_CRUMBLE        = new List<SO_Gambit>();
        
        /// <summary>
        /// Copies of the focus lists taken at the end of Initialize; since each entry is a ToList
        /// copy, later edits to the public Gambit_* lists do not reach this map, which
        /// SelectGambits reads.
        /// </summary>
        private Dictionary<Gambit_Focus, List<SO_Gambit>> m_FocusMap;
        /// <summary>
        /// When false, SelectGambits strips legendary gambits from every draw unless the caller
        /// passes byPassLegendary.
        /// </summary>
        [SerializeField] private         bool                              m_CanHaveLegendary;

        public GambitBehaviour Lock_1;
        public GambitBehaviour Lock_2;
        public GambitBehaviour Lock_3;
        #endregion

        #region Props

        public bool CanHaveLegendary
        {
            get => m_CanHaveLegendary;
            set => m_CanHaveLegendary = value;
        }

        #endregion

        #region Unity Events

        /// <summary>
        /// Initialize must run before the state subscription so that the lists exist before any
        /// state change can trigger shop work.
        /// </summary>
        private void Start()
        {
            Initialize();
                     
            GameManager.Instance.onStateChanged += Behave;
        }

        /// <summary>
        /// Handler for GameManager.onStateChanged; only LOAD_RUN and MENU matter here, and both
        /// forget what the shop had on display so the next draw does not exclude stale entries.
        /// </summary>
        private void Behave(State state)
        {
            if (state == State.LOAD_RUN || state == State.MENU)
            {
                GambitsInShop.Clear();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sorts each definition by rarity and by every focus it lists, then builds m_FocusMap from
        /// the results. A rarity or focus value without a case here, including NONE inside a Focus
        /// collection, throws ArgumentOutOfRangeException and stops initialization. Running it
        /// twice would add every gambit to the lists again, as nothing is cleared first.
        /// </summary>
        private void Initialize()
        {
            foreach (var Gambit in GambitsInfo)
            {
                switch (Gambit.Rarity)
                {
                    case Rarity.COMMON:
                        Gambits_Common.Add(Gambit);
                        break;
                    case Rarity.RARE:
                        Gambits_Rare.Add(Gambit);
                        break;
                    case Rarity.EPIC:
                        Gambits_Epic.Add(Gambit);
                        break;
                    case Rarity.LEGENDARY:
                        Gambits_Legendary.Add(Gambit);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                
                // Inner loop over the gambit's own focus entries; an empty Focus collection leaves
                // the gambit in its rarity list only.
                foreach (var gambitFocus in Gambit.Focus)
                {
                    switch (gambitFocus)
                    {
                        case Gambit_Focus.PAWN:
                            Gambit_PAWN.Add(Gambit);
                            break;
                        case Gambit_Focus.ROOK:
                            Gambit_ROOK.Add(Gambit);
                            break;
                        case Gambit_Focus.KNIGHT:
                            Gambit_KNIGHT.Add(Gambit);
                            break;
                        case Gambit_Focus.BISHOP:
                            Gambit_BISHOP.Add(Gambit);
                            break;
                        case Gambit_Focus.QUEEN:
                            Gambit_QUEEN.Add(Gambit);
                            break;
                        case Gambit_Focus.KING:
                            Gambit_KING.Add(Gambit);
                            break;
                        case Gambit_Focus.MONEY:
                            Gambit_MONEY.Add(Gambit);
                            break;
                        case Gambit_Focus.PROMOTION:
                            Gambit_PROMOTION.Add(Gambit);
                            break;
                        case Gambit_Focus.WAIT:
                            Gambit_WAIT.Add(Gambit);
                            break;
                        case Gambit_Focus.GOLDEN:
                            Gambit_GOLDEN.Add(Gambit);
                            break;
                        case Gambit_Focus.BLESS:
                            Gambit_BLESS.Add(Gambit);
                            break;
                        case Gambit_Focus.PROTECTIVE:
                            Gambit_PROTECTIVE.Add(Gambit);
                            break;
                        case Gambit_Focus.TRAP:
                            Gambit_TRAP.Add(Gambit);
                            break;
                        case Gambit_Focus.PHANTOM:
                            Gambit_PHANTOM.Add(Gambit);
                            break;
                        case Gambit_Focus.LANDING:
                            Gambit_LAND.Add(Gambit);
                            break;
                        case Gambit_Focus.SACRIFICE:
                            Gambit_SACRIFICE.Add(Gambit);
                            break;
                        // UTILITY gambits are stored in Gambit_OTHER, and the map below keys that
                        // list under UTILITY.
                        case Gambit_Focus.UTILITY:
                            Gambit_OTHER.Add(Gambit);
                            break;
                        case Gambit_Focus.PIECE_SELLER:
                            Gambit_PIECE_SELLER.Add(Gambit);
                            break;
                        case Gambit_Focus.GAMBIT_SELLER:
                            Gambit_GAMBIT_SELLER.Add(Gambit);
                            break;
                        case Gambit_Focus.CRUMBLE:
                            Gambit_CRUMBLE.Add(Gambit);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }
            
            // The map has no NONE key, so m_FocusMap[NONE] in SelectGambits would throw
            // KeyNotFoundException; EnoughGambitUnlocked returns false for NONE, and that check
            // runs before the lookup.
            m_FocusMap = new Dictionary<Gambit_Focus, List<SO_Gambit>>
            {
                { Gambit_Focus.PAWN, Gambit_PAWN.ToList() },
                { Gambit_Focus.ROOK, Gambit_ROOK.ToList() },
                { Gambit_Focus.KNIGHT, Gambit_KNIGHT.ToList() },
                { Gambit_Focus.BISHOP, Gambit_BISHOP.ToList() },
                { Gambit_Focus.QUEEN, Gambit_QUEEN.ToList() },
                { Gambit_Focus.KING, Gambit_KING.ToList() },
                { Gambit_Focus.MONEY, Gambit_MONEY.ToList() },
                { Gambit_Focus.UTILITY, Gambit_OTHER.ToList() },
                { Gambit_Focus.PROMOTION, Gambit_PROMOTION.ToList() },
                { Gambit_Focus.BLESS, Gambit_BLESS.ToList() },
                { Gambit_Focus.GOLDEN, Gambit_GOLDEN.ToList() },
                { Gambit_Focus.PROTECTIVE, Gambit_PROTECTIVE.ToList() },
                { Gambit_Focus.TRAP, Gambit_TRAP.ToList() },
                { Gambit_Focus.WAIT, Gambit_WAIT.ToList() },
                { Gambit_Focus.PHANTOM, Gambit_PHANTOM.ToList() },
                { Gambit_Focus.LANDING, Gambit_LAND.ToList() },
                { Gambit_Focus.SACRIFICE, Gambit_SACRIFICE.ToList() },
                { Gambit_Focus.PIECE_SELLER, Gambit_PIECE_SELLER.ToList() },
                { Gambit_Focus.GAMBIT_SELLER, Gambit_GAMBIT_SELLER.ToList() },
                { Gambit_Focus.CRUMBLE, Gambit_CRUMBLE.ToList() }
            };
        }

        /// <summary>
        /// Entry point for a normal shop draw: draws from all gambits, with the first-wave path,
        /// the legendary gate and damping all at their defaults.
        /// </summary>
        public List<SO_Gambit> GetGambit(int gambitCount, string occurrenceName)
        {
            return GetGambit(gambitCount, GambitsInfo, occurrenceName);
        }

        /// <summary>
        /// Common funnel for every draw. When the request is at least as large as the source list,
        /// a copy of the whole list comes back untouched, with no exclusion, unlock or legendary
        /// filter; for example, asking 3 from a 3-entry list returns those 3 as they are. Only when
        /// checkIfFirstShop is set and the wave is 1 does the first-shop path replace the source
        /// list.
        /// </summary>
        private List<SO_Gambit> GetGambit(int gambitCount, List<SO_Gambit> gambits, string occurrenceName, bool checkIfFirstShop = true, bool byPassLegendary = false, bool canBeDamped = true)
        {
            if (gambitCount >= gambits.Count)
            {
                return new List<SO_Gambit>(gambits);
            }

            // The first-shop branch ignores the passed gambits list and
            // byPassLegendary/canBeDamped, and builds its own pool from the player's pieces.
            if (checkIfFirstShop && ChessDataManager.Instance.CurrentWave == 1)
            {
                List<SO_Gambit> Gambits = GetFirstShopGambit(gambitCount, occurrenceName);

                return Gambits;
            }

            return ComputeGambitToDisplayGambits(gambitCount, gambits, occurrenceName, byPassLegendary, canBeDamped);
        }

        /// <summary>
        /// Runs the weighted selection, then, while the playtest tutorial is not done, overwrites
        /// fixed slots with tutorial gambits. Wave 1 replaces slot 0; the first later call replaces
        /// slots 0 and 1 and sets SecondShopDone so this happens only once. The Count checks keep a
        /// short result from being indexed past its end.
        /// </summary>
        private List<SO_Gambit> ComputeGambitToDisplayGambits(int gambitCount, List<SO_Gambit> gambits, string occurrenceName, bool byPassLegendary = false, bool canBeDamped = true)
        {
            var result = SelectGambits(gambitCount, gambits, occurrenceName, byPassLegendary, canBeDamped);

            // Tutorial Logic
            if (!ChessDataManager.Instance.TutorialDonePlaytest)
            {
                if (ChessDataManager.Instance.CurrentWave == 1)
                {
                    if (result.Count >= 1)
                    {
                        result[0] = TutorialManager.Instance.TutorialGambit;
                    }
                }
                else if (!ChessDataManager.Instance.SecondShopDone)
                {
                    // The flag is set before the slots are filled, so even an empty result uses up
                    // the one-time second-shop override.
                    ChessDataManager.Instance.SecondShopDone = true;
                    if (result.Count >= 1)
                    {
                        result[0] = TutorialManager.Instance.SecondTutorialShopGambit1;
                    }

                    if (result.Count >= 2)
                    {
                        result[1] = TutorialManager.Instance.SecondTutorialShopGambit2;
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Draws up to gambitCount distinct gambits, one per loop pass. Each pass asks
        /// BuildBalanceManager for a focus, builds a pool, removes excluded and locked entries, and
        /// picks one with an occurrence-seeded random index. Because earlier picks are removed
        /// through Except(result), a list can never hold the same gambit twice, and the loop ends
        /// early when nothing is left, so the result may be shorter than gambitCount.
        /// </summary>
        private List<SO_Gambit> SelectGambits(int gambitCount, List<SO_Gambit> gambits, string occurrenceName, bool byPassLegendary = false, bool canBeDamped = true)
        {
            List<SO_Gambit> result = new List<SO_Gambit>();

            for (int i = 0; i < gambitCount; i++)
            {
                // isFocus says whether a focus was rolled at all; canBeDamped is passed through to
                // the balance manager as is.
                var (isFocus, focus) = BuildBalanceManager.Instance.GetWeightedRandomGambit(canBeDamped);

                // The focus pool is used only when a focus was rolled, that focus has enough
                // unlocked gambits, and it shares at least one gambit with the source list.
                // Otherwise the whole source list is used. For example, a rolled TRAP focus with
                // only 5 unlocked TRAP gambits falls back to the full source list.
                List<SO_Gambit> pool = isFocus && EnoughGambitUnlocked(focus) && m_FocusMap[focus].Intersect(gambits).Any()
                    ? m_FocusMap[focus].Intersect(gambits).ToList()
                    : gambits.ToList();

                // Anchored gambits are those whose asset name matches a non-empty entry of the
                // saved ShopLockedGambit array and that also appear in the source list; names
                // absent from the source are skipped.
                List<SO_Gambit> anchored = new List<SO_Gambit>();
                var data = DataManager.Instance.Data;
                for (int j = 0; j < data.ShopLockedGambit.Length; j++)
                {
                    if (!string.IsNullOrEmpty(data.ShopLockedGambit[j]))
                    {
                        // Matching is by Unity object name, not by ID, so a renamed asset no
                        // longer matches its saved anchor.
                        SO_Gambit found = gambits.FirstOrDefault(g => g.name == data.ShopLockedGambit[j]);
                        if (found != null)
                        {
                            anchored.Add(found);
                        }
                    }
                }

                // Used / presented gambit
                HashSet<SO_Gambit> excluded = new HashSet<SO_Gambit>();
                
                // Gambit in inventory
                foreach (GambitPlaceBehaviour _Gpb in GambitManager.Instance.GambitPlaces)
                {
                    // Empty inventory places are skipped; an occupied place adds the definition of
                    // its current gambit.
                    if (_Gpb.CurrentGambit != null)
                    {
                        excluded.Add(_Gpb.CurrentGambit.Info);
                    }
                }

                // Gambit in the shop
                foreach (SO_Gambit _SOGambitInShop in GambitsInShop)
                {
                    // Gambits already shown in the shop are excluded so a reroll does not offer
                    // them a second time.
                    excluded.Add(_SOGambitInShop);
                }

                // Anchored
                foreach (SO_Gambit g in anchored)
                {
                    // Anchored gambits are excluded from the random draw.
                    excluded.Add(g);
                }
                
                // Legendary
                if (!CanHaveLegendary && !byPassLegendary)
                {
                    // With the legendary gate closed and no bypass, every legendary definition
                    // joins the exclusion set.
                    foreach (SO_Gambit legendaryGambit in Gambits_Legendary)
                    {
                        excluded.Add(legendaryGambit);
                    }
                }

                // --- Filtre + conversion ---
                pool = pool
                    .Where(g => !excluded.Contains(g) && GambitUnlockManager.Instance.IsUnlocked(g.ID))
                    .ToList();
                
                if (!CanHaveLegendary && !byPassLegendary)
                {
                    // Same gate as above applied directly to the pool, with the same outcome under
                    // the same condition.
                    pool = pool.Except(Gambits_Legendary).ToList();
                }
                
                // When filtering empties the pool, the code falls back to the full source list,
                // and this fallback has no exclusion, unlock or legendary filter applied; the
                // warning goes to the Unity console.
                if (pool.Count == 0)
                {
                    Debug.LogWarning("Pool empty, fallback on 'gambits'");
                    pool = gambits.ToList(); // fallback
                }

                // Except also removes duplicates, so a source list holding a gambit twice (as the
                // first-shop pool can) still yields it once here.
                List<SO_Gambit> finalPool = pool.Except(result).ToList();
                // Nothing new remains to pick, so the loop stops and the caller gets fewer gambits
                // than asked.
                if (finalPool.Count == 0)
                {
                    break;
                }
                
                // Index drawn through ChessDataManager.GetRandomOccurrence keyed by
                // occurrenceName, with 0 and finalPool.Count as bounds.
                SO_Gambit current = finalPool[ChessDataManager.Instance.GetRandomOccurrence(occurrenceName, 0, finalPool.Count)];
                result.Add(current);
            }

            return result;
        }
        
        /// <summary>
        /// Decides whether a focus may narrow the pool in SelectGambits. The eight base focuses
        /// always qualify; every other focus needs at least 8 unlocked gambits in its bucket, for
        /// example 8 unlocked CRUMBLE gambits returns true and 7 returns false. NONE logs an error
        /// and returns false because value stays 0; any value without a case throws.
        /// </summary>
        public bool EnoughGambitUnlocked(Gambit_Focus focus)
        {
            int value = 0;
            switch (focus)
            {
                case Gambit_Focus.PAWN:
                case Gambit_Focus.ROOK:
                case Gambit_Focus.KNIGHT:
                case Gambit_Focus.BISHOP:
                case Gambit_Focus.QUEEN:
                case Gambit_Focus.KING:
                case Gambit_Focus.MONEY:
                case Gambit_Focus.UTILITY:
                    return true;

                case Gambit_Focus.PROMOTION:
                    value = GetValue(Gambit_PROMOTION);
                    break;
                case Gambit_Focus.BLESS:
                    value = GetValue(Gambit_BLESS);
                    break;
                case Gambit_Focus.GOLDEN:
                    value = GetValue(Gambit_GOLDEN);
                    break;
                case Gambit_Focus.PROTECTIVE:
                    value = GetValue(Gambit_PROTECTIVE);
                    break;
                case Gambit_Focus.TRAP:
                    value = GetValue(Gambit_TRAP);
                    break;
                case Gambit_Focus.WAIT:
                    value = GetValue(Gambit_WAIT);
                    break;
                case Gambit_Focus.PHANTOM:
                    value = GetValue(Gambit_PHANTOM);
                    break;
                case Gambit_Focus.LANDING:
                    value = GetValue(Gambit_LAND);
                    break;
                case Gambit_Focus.SACRIFICE:
                    value = GetValue(Gambit_SACRIFICE);
                    break;
                case Gambit_Focus.PIECE_SELLER:
                    value = GetValue(Gambit_PIECE_SELLER);
                    break;
                case Gambit_Focus.GAMBIT_SELLER:
                    value = GetValue(Gambit_GAMBIT_SELLER);
                    break;
                case Gambit_Focus.CRUMBLE:
                    value = GetValue(Gambit_CRUMBLE);
                    break;
                
                case Gambit_Focus.NONE:
                    Debug.LogError("SHOULD NOT HAPPEN");
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(focus), focus, null);
            }

            return value >= 8;
        }

        /// <summary>
        /// Counts how many gambits of the list are unlocked according to GambitUnlockManager; an
        /// empty list gives 0.
        /// </summary>
        private int GetValue(List<SO_Gambit> gambits)
        {
            int index = 0;
            foreach (SO_Gambit gambit in gambits)
            {
                if (GambitUnlockManager.Instance.IsUnlocked(gambit.ID))
                {
                    index++;
                }
            }
            
            return index;
        }

        /// <summary>
        /// First-wave pool: the first non-pawn type returned by PieceManager picks a piece focus
        /// bucket, and all pawn gambits are appended. If the player has only pawns, the pool is the
        /// pawn bucket alone. The result goes straight to ComputeGambitToDisplayGambits, so it
        /// skips the whole-list shortcut and the wave-1 check, yet still gets the tutorial
        /// override.
        /// </summary>
        private List<SO_Gambit> GetFirstShopGambit(int gambitCount, string occurrenceName)
        {
            PieceType firstActivePieceType = PieceType.PAWN;
            foreach (var pieceType in PieceManager.Instance.GetPlayerPieceType())
            {
                if (pieceType != PieceType.PAWN)
                {
                    firstActivePieceType = pieceType;
                    break;
                }
            }

            List<SO_Gambit> Gambits = new List<SO_Gambit>();
            // A type without a case here, or PAWN, leaves the list empty before the pawn gambits
            // are added.
            switch (firstActivePieceType)
            {
                case PieceType.PAWN:
                    break;
                case PieceType.ROOK:
                    Gambits = new List<SO_Gambit>(Gambit_ROOK);
                    break;
                case PieceType.KNIGHT:
                    Gambits = new List<SO_Gambit>(Gambit_KNIGHT);
                    break;
                case PieceType.BISHOP:
                    Gambits = new List<SO_Gambit>(Gambit_BISHOP);
                    break;
                case PieceType.QUEEN:
                    Gambits = new List<SO_Gambit>(Gambit_QUEEN);
                    break;
                case PieceType.KING:
                    Gambits = new List<SO_Gambit>(Gambit_KING);
                    break;
                default:
                    Gambits = new List<SO_Gambit>();
                    break;
            }

            // A gambit tagged both with the chosen piece and PAWN is added twice; SelectGambits
            // reduces it to one entry through Except.
            foreach (SO_Gambit gambitPawn in Gambit_PAWN)
            {
                Gambits.Add(gambitPawn);
            }

            return ComputeGambitToDisplayGambits(gambitCount, Gambits, occurrenceName);
        }

        /// <summary>
        /// Draws exactly up to three gambits of one rarity, never via the first-shop path. Asking
        /// for LEGENDARY opens the legendary gate for this call; a rarity value without a case
        /// leaves the source list null.
        /// </summary>
        public List<SO_Gambit> GetGambits(Rarity rarity, string occurrenceName, bool canBeDamped = true)
        {
            List<SO_Gambit> Gambits = null;
            bool byPassLegendary = false;
            switch (rarity)
            {
                case Rarity.COMMON:
                    Gambits = Gambits_Common;
                    break;
                case Rarity.RARE:
                    Gambits = Gambits_Rare;
                    break;
                case Rarity.EPIC:
                    Gambits = Gambits_Epic;
                    break;
                case Rarity.LEGENDARY:
                    Gambits = Gambits_Legendary;
                    byPassLegendary = true;
                    break;
            }

            return GetGambit(3, Gambits, occurrenceName, false, byPassLegendary, canBeDamped);
        }

        /// <summary>
        /// Same as the overload above but with a caller-chosen count and damping left at its
        /// default.
        /// </summary>
        public List<SO_Gambit> GetGambits(int count, Rarity rarity, string occurrenceName)
        {
            List<SO_Gambit> Gambits = null;
            bool byPassLegendary = false;
            switch (rarity)
            {
                case Rarity.COMMON:
                    Gambits = Gambits_Common;
                    break;
                case Rarity.RARE:
                    Gambits = Gambits_Rare;
                    break;
                case Rarity.EPIC:
                    Gambits = Gambits_Epic;
                    break;
                case Rarity.LEGENDARY:
                    Gambits = Gambits_Legendary;
                    byPassLegendary = true;
                    break;
            }

            return GetGambit(count, Gambits, occurrenceName, false, byPassLegendary);
        }

        /// <summary>
        /// Draws from one focus bucket, never via the first-shop path, and always with the
        /// legendary gate bypassed, so legendaries in that bucket may appear. NONE only logs and
        /// leaves the source list null.
        /// </summary>
        public List<SO_Gambit> GetGambits(int count, Gambit_Focus focus, string occurrenceName, bool canBeDamped = true)
        {
            List<SO_Gambit> Gambits = null;
            bool byPassLegendary = true;
            switch (focus)
            {
                case Gambit_Focus.PAWN:
                    Gambits = Gambit_PAWN;
                    break;
                case Gambit_Focus.ROOK:
                    Gambits = Gambit_ROOK;
                    break;
                case Gambit_Focus.KNIGHT:
                    Gambits = Gambit_KNIGHT;
                    break;
                case Gambit_Focus.BISHOP:
                    Gambits = Gambit_BISHOP;
                    break;
                case Gambit_Focus.QUEEN:
                    Gambits = Gambit_QUEEN;
                    break;
                case Gambit_Focus.KING:
                    Gambits = Gambit_KING;
                    break;
                case Gambit_Focus.MONEY:
                    Gambits = Gambit_MONEY;
                    break;
                case Gambit_Focus.UTILITY:
                    Gambits = Gambit_OTHER;
                    break;
                case Gambit_Focus.WAIT:
                    Gambits = Gambit_WAIT;
                    break;
                case Gambit_Focus.PROMOTION:
                    Gambits = Gambit_PROMOTION;
                    break;
                case Gambit_Focus.GOLDEN:
                    Gambits = Gambit_GOLDEN;
                    break;
                case Gambit_Focus.BLESS:
                    Gambits = Gambit_BLESS;
                    break;
                case Gambit_Focus.PROTECTIVE:
                    Gambits = Gambit_PROTECTIVE;
                    break;
                case Gambit_Focus.TRAP:
                    Gambits = Gambit_TRAP;
                    break;
                case Gambit_Focus.PHANTOM:
                    Gambits = Gambit_PHANTOM;
                    break;
                case Gambit_Focus.LANDING:
                    Gambits = Gambit_LAND;
                    break;
                case Gambit_Focus.SACRIFICE:
                    Gambits = Gambit_SACRIFICE;
                    break;
                case Gambit_Focus.PIECE_SELLER:
                    Gambits = Gambit_PIECE_SELLER;
                    break;
                case Gambit_Focus.GAMBIT_SELLER:
                    Gambits = Gambit_GAMBIT_SELLER;
                    break;
                case Gambit_Focus.CRUMBLE:
                    Gambits = Gambit_CRUMBLE;
                    break;
                case Gambit_Focus.NONE:
                    Debug.Log("ERROR : THIS CAN'T HAPPEN!");
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(focus), focus, null);
            }

            // Note that the bucket is passed directly, so a request at least as large as the
            // bucket returns the whole bucket unfiltered.
            return GetGambit(count, Gambits, occurrenceName, false, byPassLegendary, canBeDamped);
        }

        /// <summary>
        /// One gambit from the full list, skipping the first-wave path and bypassing the legendary
        /// gate. It indexes [0], so an empty result throws.
        /// </summary>
        public SO_Gambit GetRandomUnpossessedGambit(string occurrenceName)
        {
            return GetGambit(1, GambitsInfo, occurrenceName, false, true)[0];
        }
        
        /// <summary>
        /// One legendary gambit through the rarity overload; the legendary gate is bypassed there,
        /// and an empty result throws on [0].
        /// </summary>
        public SO_Gambit GetRandomUnpossessedLegendaryGambit(string occurenceName)
        {
            return GetGambits(1, Rarity.LEGENDARY, occurenceName)[0];
        }

        /// <summary>
        /// Linear search by ID with Equals, so matching is case-sensitive and returns the first
        /// hit. When nothing matches it logs an error and returns null.
        /// </summary>
        public SO_Gambit GetGambitPerId(string id)
        {
            foreach (SO_Gambit gambit in GambitsInfo)
            {
                if (gambit.ID.Equals(id))
                {
                    return gambit;
                }
            }
            
            Debug.LogError("[UNLOCK GAMBITS] Should not happen !!");
            
            return null;
        }

        #region SpawnGambit

        /// <summary>
        /// Places a new instance of a gambit into the inventory. The place comes from
        /// GambitManager, and the prefab is looked up by the ID's index in GambitsInfo, so an
        /// unknown ID gives index -1 and the prefab lookup throws.
        /// </summary>
        public void SpawnGambit(string GambitID, Transform placeToSpawn)
        {
            GambitPlaceBehaviour placeBehaviour =  GambitManager.Instance.GetGambitPlace();
            
            SO_Gambit gambitInfo = GetGambitPerId(GambitID);
            // The instance is created at the world position of placeToSpawn but parented to the
            // place's GambitParent; the tweens below carry it from there.
            GambitBehaviour gambit = Instantiate(Gambits[GambitsInfo.IndexOf(gambitInfo)], placeToSpawn.position, Quaternion.identity, placeBehaviour.GambitParent);
            // The place is marked occupied at once, before any animation runs, so a draw started
            // meanwhile already excludes this gambit.
            placeBehaviour.CurrentGambit = gambit;
            // Starts at zero scale so the 0.3 s OutBack tween grows it to full size with a slight
            // overshoot.
            gambit.transform.localScale = Vector3.zero;
            gambit.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            // The DOFollow tween toward GambitParent lasts 0.2 s and is delayed 0.3 s, the same
            // length as the scale tween, so it begins once the scale-in has finished.
            gambit.transform.DOFollow(placeBehaviour.GambitParent, 0.2f).SetDelay(0.3f);
        }
        
        #endregion
            
        #endregion
    }
}
