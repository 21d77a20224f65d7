/*
 * Runs the shop between games. On enable, the previous game state decides whether it draws a fresh
 * shop, rebuilds the saved one or keeps what is shown; it then slides the panel in and refreshes
 * the texts and prices. Drawing fills the gambit, piece and token arrays, keeping the locked slots
 * held in ChessDataManager. The Build methods instantiate prefabs from those arrays and the bought
 * flags, and StoreShop copies everything into the save data. Reroll redraws gambits and pieces
 * only, Upgrade raises the board piece limit, and Next slides the panel out before board
 * placement.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using Sytavio.SaveSystem;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Sytavio.CHE
{
    /// <summary>
    /// The shop between two games. The item container holds the two gambits then the two pieces (the lock buttons,
    /// the bought flags and the save count on these sibling indexes), the token container the tokens, the tile container the tiles.
    /// Filled when the shop opens after a win, rebuilt from the save on continue, kept as it is when coming back to it.
    /// </summary>
    public class ShopCanvas : SingletonMonoBehaviour<ShopCanvas>
    {
        #region SerializeFields

        [Header("SETTINGS")]
        [SerializeField] private int m_TokenCount = 3;
        /// <summary>
        /// The reroll price grows linearly with the run's paid rerolls. With 1 and 1, a reroll made
        /// when ShopReroll is 2 costs 1 + 1 * 2 = 3 before SellManager.GetPrice adjusts it.
        /// </summary>
        [SerializeField] private int m_RerollPrice = 1;
        [SerializeField] private int m_RerollPriceIncrease = 1;
        /// <summary>
        /// The upgrade price grows with the upgrades already bought. With 5 and 2, after two
        /// upgrades it is 5 + 2 * 2 = 9 before SellManager.GetPrice.
        /// </summary>
        [SerializeField] private int m_UpgradePrice = 5;
        [SerializeField] private int m_UpgradePriceIncrease = 2;

        [Header("PREFABS")]
        [SerializeField] private GambitToBuy m_GambitToBuyPrefab;
        [SerializeField] private PieceToBuyButton m_PieceToBuyPrefab;
        /// <summary>
        /// Token draws are indexes into this array, and the save stores those indexes, so
        /// reordering it changes what a saved shop rebuilds.
        /// </summary>
        [SerializeField] private TokenToBuy[] m_TokenPrefabs;
        /// <summary>
        /// Every tile prefab is shown each time; tiles are neither drawn nor saved.
        /// </summary>
        [SerializeField] private TileToBuy[] m_TilePrefabs;

        [Header("CONTAINERS")]
        [SerializeField] private Transform m_ItemContainer;
        [SerializeField] private Transform m_TokenContainer;
        [SerializeField] private Transform m_TileContainer;

        [Header("REFERENCES")]
        [SerializeField] private Transform m_Container;
        [SerializeField] private Transform m_VisiblePlace;
        [SerializeField] private Transform m_HiddenPlace;
        [SerializeField] private Transform m_ButtonNext;
        [SerializeField] private ShopnavigationUtility m_Navigation;

        [Header("TEXTS")]
        [SerializeField] private TMP_Text m_TextTitle;
        [SerializeField] private TMP_Text m_TextNext;
        [SerializeField] private TMP_Text m_TextReroll;
        [SerializeField] private TMP_Text m_TextRerollPrice;
        [SerializeField] private TMP_Text m_TextUpgrade;
        [SerializeField] private TMP_Text m_TextUpgradePrice;

        #endregion

        #region Fields

        private const int GAMBIT_COUNT = 2;
        private const int PIECE_COUNT = 2;
        /// <summary>
        /// Size of the token bought flags. ComputeTokens never offers more tokens than this, so
        /// BuildTokens can index ShopTokenToBuy by token slot.
        /// </summary>
        private const int TOKEN_MAX_COUNT = 4;
        /// <summary>
        /// Keys handed to the random draws for gambits, pieces and tokens.
        /// </summary>
        private const string SHOP_GAMBIT_OCCURRENCE = "SHOP_GAMBIT";
        private const string SHOP_PIECE_OCCURRENCE = "SHOP_PIECE";
        private const string SHOP_TOKEN_OCCURRENCE = "SHOP_TOKEN";
        /// <summary>
        /// Delays in seconds. The panel slides in after APPEAR_DELAY, and each piece appears after
        /// APPEAR_DELAY plus ITEM_APPEAR_DELAY for each slot before it. Board placement waits
        /// LEAVE_DELAY, which is also the length of the hide slide.
        /// </summary>
        private const float APPEAR_DELAY = 0.2f;
        private const float ITEM_APPEAR_DELAY = 0.1f;
        private const float LEAVE_DELAY = 0.65f;
        private const float RESUME_TOKEN_GAME_DELAY = 1f;

        /// <summary>
        /// Current offers by slot; a null gambit marks an empty slot, which is saved as -1.
        /// </summary>
        private SO_Gambit[] m_Gambits = new SO_Gambit[GAMBIT_COUNT];
        private PieceType[] m_Pieces = new PieceType[PIECE_COUNT];
        private int[] m_Tokens = new int[0];

        private readonly List<GambitToBuy> m_GambitToBuyInstances = new List<GambitToBuy>();
        private readonly List<PieceToBuyButton> m_PieceToBuyInstances = new List<PieceToBuyButton>();
        private readonly List<TokenToBuy> m_TokenToBuyInstances = new List<TokenToBuy>();

        /// <summary>
        /// Set by Next and cleared on enable, so Reroll, Upgrade and a second Next do nothing while
        /// the panel slides out.
        /// </summary>
        private bool m_Leaving;

        #endregion

        #region Properties

        public List<GambitToBuy> GambitToBuyInstances => m_GambitToBuyInstances;
        public Transform ButtonNext => m_ButtonNext;

        #endregion

        #region Unity Events

        private void Start()
        {
            // Prices depend on coins and sell cards, so each of these events redraws the price
            // texts.
            ChessDataManager.Instance.OnCoinIncreased += UpdatePrices;
            ChessDataManager.Instance.OnCoinDecreased += UpdatePrices;
            SellManager.Instance.OnCardShopAppear += UpdatePrices;
            SellManager.Instance.OnCardShopSold += UpdatePrices;
            GambitManager.Instance.OnRerollGambitAppear += UpdatePrices;
            LocalizationManager.Instance.OnChangeLanguage += TryToTranslate;
        }

        private void OnDestroy()
        {
            // At teardown a manager may already be destroyed, so each one is checked before
            // unsubscribing.
            if (ChessDataManager.Instance)
            {
                ChessDataManager.Instance.OnCoinIncreased -= UpdatePrices;
                ChessDataManager.Instance.OnCoinDecreased -= UpdatePrices;
            }
            if (SellManager.Instance)
            {
                SellManager.Instance.OnCardShopAppear -= UpdatePrices;
                SellManager.Instance.OnCardShopSold -= UpdatePrices;
            }
            if (GambitManager.Instance)
            {
                GambitManager.Instance.OnRerollGambitAppear -= UpdatePrices;
            }
            if (LocalizationManager.Instance)
            {
                LocalizationManager.Instance.OnChangeLanguage -= TryToTranslate;
            }
        }

        private void OnEnable()
        {
            // Enabling the canvas outside the shop state does nothing, not even the slide in.
            if (GameManager.Instance.CurrentState != State.SHOP)
            {
                return;
            }

            m_Leaving = false;
            State previousState = GameManager.Instance.PreviousState;
            // A win opens a freshly drawn shop. Loading a run rebuilds the saved shop and restarts
            // a token game that was in progress. Coming back from tile placement keeps the shown
            // items and only saves. Any other way in draws a shop only if none has been built yet.
            if (previousState == State.WIN)
            {
                FillShop();
            }
            else if (previousState == State.LOAD_RUN)
            {
                RestoreShop();
                // After a one second wait, CO_ResumeTokenGame reopens a token game only if the
                // saved run state names one.
                StartCoroutine(CO_ResumeTokenGame(DataManager.Instance.Data.CurrentRunState, RESUME_TOKEN_GAME_DELAY));
            }
            else if (previousState == State.TILE_PLACEMENT)
            {
                SaveManager.Instance.HandleShopSave();
            }
            else if (m_ItemContainer.childCount == 0)
            {
                FillShop();
            }

            Appear();
            Translation();
            UpdatePrices();
            // Navigation is built 0.1 s later from whatever items the containers hold by then.
            Invoke(nameof(SetupNavigation), 0.1f);
        }

        #endregion

        #region Fill

        private void FillShop()
        {
            // A fresh shop resets every bought flag. The locks live in ShopLockedGambit and
            // ShopLockedPiece and are reused by the compute methods.
            ChessDataManager.Instance.ShopItemToBuy = new bool[GAMBIT_COUNT + PIECE_COUNT];
            ChessDataManager.Instance.ShopTokenToBuy = new bool[TOKEN_MAX_COUNT];

            // True marks a new shop: GambitsInShop is emptied first, and the tutorial override may
            // apply.
            m_Gambits = ComputeGambits(true);
            m_Pieces = ComputePieces();
            m_Tokens = ComputeTokens();

            BuildItems();
            BuildTokens();
            BuildTiles();

            // StoreShop copies the new offers into the save data before HandleShopSave is called.
            StoreShop();
            SaveManager.Instance.HandleShopSave();
        }

        private SO_Gambit[] ComputeGambits(bool newShop)
        {
            // Shared list owned by GambitLibrary. This method edits it in place and leaves it
            // holding exactly the non-null gambits it returns.
            List<SO_Gambit> inShop = GambitLibrary.Instance.GambitsInShop;
            if (newShop)
            {
                inShop.Clear();
            }

            // Locked gambits stay; the others are drawn without the ones already shown
            SO_Gambit[] gambits = new SO_Gambit[GAMBIT_COUNT];
            // Counts the empty slots. With slot 0 locked and slot 1 free, toDraw is 1 and only
            // slot 1 is filled from the draw.
            int toDraw = 0;
            for (int i = 0; i < GAMBIT_COUNT; i++)
            {
                // A locked name that matches no library entry yields null, so that slot is drawn
                // like a free one.
                gambits[i] = GetLockedGambit(i);
                if (gambits[i] == null)
                {
                    toDraw++;
                }
                else if (!inShop.Contains(gambits[i]))
                {
                    inShop.Add(gambits[i]);
                }
            }

            if (toDraw > 0)
            {
                Queue<SO_Gambit> offers = new Queue<SO_Gambit>(GambitLibrary.Instance.GetGambit(toDraw, SHOP_GAMBIT_OCCURRENCE));
                // If the library returns fewer gambits than asked, the remaining slots stay null
                // and are built hidden.
                for (int i = 0; i < GAMBIT_COUNT && offers.Count > 0; i++)
                {
                    if (gambits[i] == null)
                    {
                        gambits[i] = offers.Dequeue();
                    }
                }
            }

            // First shop after the tutorial
            if (newShop && ChessDataManager.Instance.TutorialDonePlaytest && !ChessDataManager.Instance.SecondShopDone)
            {
                ChessDataManager.Instance.SecondShopDone = true;
                DataManager.Instance.Data.SecondShopDone = true;
                gambits[0] = TutorialManager.Instance.SecondTutorialShopGambit1;
                gambits[1] = TutorialManager.Instance.SecondTutorialShopGambit2;
            }

            // Rebuilt from the final array so the list matches the offers, even after the tutorial
            // override.
            inShop.Clear();
            inShop.AddRange(gambits.Where(g => g != null));
            return gambits;
        }

        private SO_Gambit GetLockedGambit(int index)
        {
            // Indexed by slot, so ShopLockedGambit must hold at least GAMBIT_COUNT entries; null
            // or empty means unlocked.
            string locked = ChessDataManager.Instance.ShopLockedGambit[index];
            if (string.IsNullOrEmpty(locked))
            {
                return null;
            }
            // Matches either the gambit's display name or its asset name.
            return GambitLibrary.Instance.GambitsInfo.FirstOrDefault(g => g.GambitName == locked || g.name == locked);
        }

        private PieceType[] ComputePieces()
        {
            PieceType[] pieces = new PieceType[PIECE_COUNT];
            for (int i = 0; i < PIECE_COUNT; i++)
            {
                // A locked piece keeps its type. A free slot gets a new random piece on each call,
                // so a reroll changes every unlocked piece.
                string locked = ChessDataManager.Instance.ShopLockedPiece[i];
                pieces[i] = string.IsNullOrEmpty(locked)
                    ? PieceManager.Instance.GetRandomPiece(SHOP_PIECE_OCCURRENCE)
                    : GetLockedPieceType(locked);
            }
            return pieces;
        }

        private PieceType GetLockedPieceType(string locked)
        {
            // Same letters as LockButton and the save: "P_", "R_", "N_", "B_", "Q_", "K_"
            switch (locked[0])
            {
                // Only the first character is read, and the caller never passes a null or empty
                // name. Any letter not listed, 'K' included, gives KING.
                case 'P': return PieceType.PAWN;
                case 'R': return PieceType.ROOK;
                case 'N': return PieceType.KNIGHT;
                case 'B': return PieceType.BISHOP;
                case 'Q': return PieceType.QUEEN;
                default: return PieceType.KING;
            }
        }

        private int[] ComputeTokens()
        {
            // The addiction gambit adds one token
            int count = m_TokenCount + (GambitManager.Instance.TokenGambit ? 1 : 0);
            // Without token prefabs no tokens are offered, which also keeps the pool below from
            // being refilled empty.
            if (m_TokenPrefabs.Length == 0)
            {
                count = 0;
            }

            // With m_TokenCount 3 and the token gambit active, count is 4, which fits the cap of
            // 4; a larger count is cut to 4.
            int[] tokens = new int[Mathf.Min(count, TOKEN_MAX_COUNT)];
            List<int> pool = new List<int>();
            for (int i = 0; i < tokens.Length; i++)
            {
                // The pool holds each prefab index once and is refilled when used up, so a token
                // repeats only when more tokens are offered than there are prefabs. With 2 prefabs
                // and 3 tokens, the third pick comes from a refilled pool.
                if (pool.Count == 0)
                {
                    pool.AddRange(Enumerable.Range(0, m_TokenPrefabs.Length));
                }
                // The pick is an index into the pool, and removing it keeps the same prefab from
                // being picked twice in one pass.
                int pick = ChessDataManager.Instance.GetRandomOccurrence(SHOP_TOKEN_OCCURRENCE, 0, pool.Count);
                tokens[i] = pool[pick];
                pool.RemoveAt(pick);
            }
            return tokens;
        }

        #endregion

        #region Build

        private void BuildItems()
        {
            // Always instantiates GAMBIT_COUNT children and then PIECE_COUNT children, in that
            // order.
            ClearContainer(m_ItemContainer);
            m_GambitToBuyInstances.Clear();
            m_PieceToBuyInstances.Clear();

            for (int i = 0; i < GAMBIT_COUNT; i++)
            {
                GambitToBuy gambitToBuy = Instantiate(m_GambitToBuyPrefab, m_ItemContainer);
                if (m_Gambits[i] == null)
                {
                    // Keeps the sibling indexes of the pieces
                    gambitToBuy.gameObject.SetActive(false);
                    continue;
                }

                gambitToBuy.Initialize(m_Gambits[i], !string.IsNullOrEmpty(ChessDataManager.Instance.ShopLockedGambit[i]));
                // A bought item is still built and then hidden, so its slot and sibling index
                // remain.
                if (ChessDataManager.Instance.ShopItemToBuy[i])
                {
                    gambitToBuy.Hide();
                }
                // Only shown gambits go into the instance list, so its indexes can differ from
                // slot indexes when a gambit slot is empty.
                m_GambitToBuyInstances.Add(gambitToBuy);
            }

            for (int i = 0; i < PIECE_COUNT; i++)
            {
                PieceToBuyButton pieceToBuy = Instantiate(m_PieceToBuyPrefab, m_ItemContainer);
                PieceType pieceType = m_Pieces[i];
                // Pieces appear one after another: piece slot 0 waits 0.2 + 0.1 * 2 = 0.4 s and
                // slot 1 waits 0.5 s.
                pieceToBuy.Initialize(pieceType, APPEAR_DELAY + ITEM_APPEAR_DELAY * (GAMBIT_COUNT + i), Library.Instance.GetPrice(pieceType),
                    !string.IsNullOrEmpty(ChessDataManager.Instance.ShopLockedPiece[i]));
                // The piece bought flags follow the gambit flags in ShopItemToBuy.
                if (ChessDataManager.Instance.ShopItemToBuy[GAMBIT_COUNT + i])
                {
                    pieceToBuy.Hide();
                }
                m_PieceToBuyInstances.Add(pieceToBuy);
            }
        }

        private void BuildTokens()
        {
            ClearContainer(m_TokenContainer);
            m_TokenToBuyInstances.Clear();

            for (int i = 0; i < m_Tokens.Length; i++)
            {
                TokenToBuy tokenToBuy = Instantiate(m_TokenPrefabs[m_Tokens[i]], m_TokenContainer);
                // The bought flag is read by token slot, which ComputeTokens keeps below
                // TOKEN_MAX_COUNT.
                if (ChessDataManager.Instance.ShopTokenToBuy[i])
                {
                    tokenToBuy.Hide();
                }
                m_TokenToBuyInstances.Add(tokenToBuy);
            }
        }

        private void BuildTiles()
        {
            ClearContainer(m_TileContainer);

            foreach (TileToBuy tileToBuy in m_TilePrefabs)
            {
                // Tile instances are not kept in a list; SetupNavigation finds them through the
                // container.
                Instantiate(tileToBuy, m_TileContainer);
            }
        }

        private void ClearContainer(Transform container)
        {
            // Taken out at once: the new items count their sibling index before the old ones are destroyed
            for (int i = container.childCount - 1; i >= 0; i--)
            {
                // Walking from the last child keeps the lower indexes valid as each child is
                // detached.
                Transform child = container.GetChild(i);
                child.gameObject.SetActive(false);
                child.SetParent(null, false);
                Destroy(child.gameObject);
            }
        }

        private void SetupNavigation()
        {
            // Nothing is set up when no navigation helper is assigned.
            if (!m_Navigation)
            {
                return;
            }

            // Items come from the container through GetComponentsInChildren, which by default
            // leaves out inactive objects such as empty gambit slots. Anything without a
            // Selectable is dropped.
            List<Selectable> items = m_ItemContainer.GetComponentsInChildren<ToBuyMonoBehaviour>()
                .Select(i => i.GetComponent<Selectable>())
                .Where(s => s != null)
                .ToList();
            // The tiles for sale follow the tokens on their row
            List<Selectable> tokens = m_TokenToBuyInstances
                .Select(t => t.GetComponent<Selectable>())
                .Concat(m_TileContainer.GetComponentsInChildren<TileToBuy>().Select(t => t.GetComponent<Selectable>()))
                .Where(s => s != null)
                .ToList();
            // The helper gets the items as one list and the tokens with the tiles as a second
            // list, in that order.
            m_Navigation.SetupNavigation(items, tokens);
        }

        #endregion

        #region Save

        private void RestoreShop()
        {
            Data data = DataManager.Instance.Data;

            // Saved gambit entries are indexes into GambitsInfo, with -1 for an empty slot. Pieces
            // are stored as enum values and tokens as prefab indexes.
            m_Gambits = data.Gambits.Select(i => i < 0 ? null : GambitLibrary.Instance.GambitsInfo[i]).ToArray();
            m_Pieces = data.Pieces.Select(p => (PieceType)p).ToArray();
            m_Tokens = data.Tokens.ToArray();

            // GambitsInShop is set to the restored offers, as ComputeGambits would leave it.
            GambitLibrary.Instance.GambitsInShop.Clear();
            GambitLibrary.Instance.GambitsInShop.AddRange(m_Gambits.Where(g => g != null));

            // The builds read the bought and lock flags from ChessDataManager, not from the save
            // data.
            BuildItems();
            BuildTokens();
            BuildTiles();

            StoreShop();
        }

        private void StoreShop()
        {
            Data data = DataManager.Instance.Data;

            // IndexOf gives -1 for a gambit missing from GambitsInfo, which reads back as an empty
            // slot.
            data.Gambits = m_Gambits.Select(g => g == null ? -1 : GambitLibrary.Instance.GambitsInfo.IndexOf(g)).ToArray();
            data.Pieces = m_Pieces.Select(p => (int)p).ToArray();
            data.Tokens = m_Tokens.ToArray();
            data.ShopItemToBuy = ChessDataManager.Instance.ShopItemToBuy;
            data.ShopTokenToBuy = ChessDataManager.Instance.ShopTokenToBuy;
            data.ShopLockedGambit = ChessDataManager.Instance.ShopLockedGambit;
            data.ShopLockedPiece = ChessDataManager.Instance.ShopLockedPiece;
        }

        private IEnumerator CO_ResumeTokenGame(State runState, float delay)
        {
            yield return new WaitForSeconds(delay);

            // The run was saved in a token game: it starts again with what the save drew
            switch (runState)
            {
                // Any other saved state starts no token game. The wheel and pachinko are given the
                // counts saved with the run.
                case State.GACHAPON:
                    InterfaceManager.Instance.InitializeGachapon();
                    GameManager.Instance.Gachapon();
                    break;
                case State.WHEEL_GAME:
                    InterfaceManager.Instance.InitializeWheel(DataManager.Instance.Data.WheelCount);
                    GameManager.Instance.WheelGame();
                    break;
                case State.PACHINKO:
                    InterfaceManager.Instance.InitializePachinko(DataManager.Instance.Data.PachinkoCount);
                    GameManager.Instance.PachinkoGame();
                    break;
            }
        }

        #endregion

        #region Reroll

        private bool IsRerollFree()
        {
            // The dice gambit makes one reroll free until DiceGambit_Used is set.
            return GambitManager.Instance.DiceGambit && !ChessDataManager.Instance.DiceGambit_Used;
        }

        private int GetRerollPrice()
        {
            if (IsRerollFree())
            {
                return 0;
            }
            // A free reroll does not raise ShopReroll, so it leaves the next paid price unchanged.
            return SellManager.Instance.GetPrice(m_RerollPrice + m_RerollPriceIncrease * DataManager.Instance.Data.ShopReroll);
        }

        public void Reroll()
        {
            if (m_Leaving)
            {
                return;
            }
            // Rerolling is refused silently until the tutorial flag is set.
            if (!ChessDataManager.Instance.TutorialDonePlaytest)
            {
                return;
            }

            int price = GetRerollPrice();
            // A free reroll has price 0, so it always passes this check.
            if (ChessDataManager.Instance.Coins < price)
            {
                FeedbackCantBuy(m_TextRerollPrice.transform);
                return;
            }

            // A free reroll uses up the dice gambit instead of costing coins.
            if (IsRerollFree())
            {
                ChessDataManager.Instance.DiceGambit_Used = true;
            }
            else
            {
                ChessDataManager.Instance.DecreaseCoin(price);
                DataManager.Instance.Data.ShopReroll++;
            }
            AudioManager.Play(AudioEvents.Buy, false, Random.Range(0.9f, 1.1f));

            // Locked items are drawn again as they are, the others anew
            ChessDataManager.Instance.ShopItemToBuy = new bool[GAMBIT_COUNT + PIECE_COUNT];
            // False keeps the current GambitsInShop entries and skips the tutorial override.
            m_Gambits = ComputeGambits(false);
            m_Pieces = ComputePieces();
            // Tokens and tiles are not rebuilt, so their offers and bought flags survive the
            // reroll.
            BuildItems();
            Invoke(nameof(SetupNavigation), 0.1f);
            UpdatePrices();

            // Stored before the OnReroll listeners and the reroll save run.
            StoreShop();
            ChessDataManager.Instance.OnReroll?.Invoke();
            SaveManager.Instance.SaveReroll();
        }

        #endregion

        #region Upgrade

        private int GetUpgradePrice()
        {
            // Counts the upgrades bought so far: with a start of 5 and a current limit of 7,
            // upgradeCount is 2.
            int upgradeCount = ChessDataManager.Instance.MaxPieceOnBoard - ChessDataManager.Instance.MaxPieceOnBoardAtStart;
            return SellManager.Instance.GetPrice(m_UpgradePrice + m_UpgradePriceIncrease * upgradeCount);
        }

        public void Upgrade()
        {
            if (m_Leaving)
            {
                return;
            }
            if (!ChessDataManager.Instance.TutorialDonePlaytest)
            {
                return;
            }

            ChessDataManager chessDataManager = ChessDataManager.Instance;
            int price = GetUpgradePrice();
            // At the limit the upgrade is refused like an unaffordable one, with the same shake.
            if (chessDataManager.MaxPieceOnBoard >= chessDataManager.MaxPieceOnBoardLimit || chessDataManager.Coins < price)
            {
                FeedbackCantBuy(m_TextUpgradePrice.transform);
                return;
            }

            chessDataManager.HasBuySomething();
            chessDataManager.DecreaseCoin(price);
            chessDataManager.MaxPieceOnBoard++;
            AudioManager.Play(AudioEvents.Buy, false, Random.Range(0.9f, 1.1f));

            chessDataManager.OnIncreasePieceLimit?.Invoke();
            // OnMaxUpgrade fires on the purchase that reaches the limit, since later calls are
            // refused above.
            if (chessDataManager.MaxPieceOnBoard >= chessDataManager.MaxPieceOnBoardLimit)
            {
                chessDataManager.OnMaxUpgrade?.Invoke();
            }
            UpdatePrices();
            SaveManager.Instance.SaveProgressionShop();
        }

        #endregion

        #region Next

        public void Next()
        {
            if (m_Leaving)
            {
                return;
            }

            // Set first, so clicks during the slide out are ignored until the shop is enabled
            // again.
            m_Leaving = true;
            AudioManager.Play(AudioEvents.BigButton, false, Random.Range(0.9f, 1.1f));
            Hide();
            // The state change waits LEAVE_DELAY, the length of the hide slide.
            StartCoroutine(CO_BoardPlacement(LEAVE_DELAY));
        }

        /// <summary>
        /// SaveManager saves the run and its state on BOARD_PLACEMENT after SHOP.
        /// </summary>
        private IEnumerator CO_BoardPlacement(float delay)
        {
            yield return new WaitForSeconds(delay);
            GameManager.Instance.BoardPlacement();
        }

        #endregion

        #region Animations

        private void Appear()
        {
            // Kills any running slide, so the panel restarts from the hidden place even if it was
            // still leaving.
            m_Container.DOKill();
            m_Container.localPosition = m_HiddenPlace.localPosition;
            m_Container.DOLocalMove(m_VisiblePlace.localPosition, 0.65f).SetEase(Ease.OutBack).SetDelay(APPEAR_DELAY);
            AudioManager.Play(AudioEvents.Swoosh, false, Random.Range(0.8f, 1.1f), null, 0, APPEAR_DELAY);
        }

        private void Hide()
        {
            m_Container.DOKill();
            m_Container.DOLocalMove(m_HiddenPlace.localPosition, LEAVE_DELAY).SetEase(Ease.InBack);
            AudioManager.Play(AudioEvents.Swoosh, false, Random.Range(0.6f, 0.8f));
        }

        private void FeedbackCantBuy(Transform target)
        {
            AudioManager.Play(AudioEvents.Cancel);
            // Passing true completes a running shake first, so the text is back at rest before it
            // shakes again.
            target.DOKill(true);
            target.DOShakePosition(0.2f, 10f, 100);
        }

        #endregion

        #region Texts

        private void TryToTranslate()
        {
            // An inactive canvas is skipped because OnEnable translates it when it opens.
            if (!gameObject.activeSelf)
            {
                return;
            }
            Translation();
            UpdatePrices();
        }

        private void Translation()
        {
            JSONNode translation = LocalizationManager.Instance.GetTraduction();

            m_TextTitle.text = (string)translation["shop"]["title"];
            m_TextNext.text = (string)translation["shop"]["next"];
            m_TextReroll.text = (string)translation["shop"]["reroll"];
            m_TextUpgrade.text = (string)translation["shop"]["upgrade"];
        }

        private void UpdatePrices()
        {
            JSONNode translation = LocalizationManager.Instance.GetTraduction();
            ChessDataManager chessDataManager = ChessDataManager.Instance;

            int rerollPrice = GetRerollPrice();
            // A free reroll shows the translated free label, and its price of 0 is never above the
            // coins, so it gets the affordable colour.
            m_TextRerollPrice.text = IsRerollFree() ? (string)translation["shop"]["free"] : "$" + rerollPrice;
            m_TextRerollPrice.color = rerollPrice > chessDataManager.Coins ? Library.Instance.CanNotBuyColor : Library.Instance.CanBuyColor;

            // At the limit the upgrade shows the max label and no price.
            if (chessDataManager.MaxPieceOnBoard >= chessDataManager.MaxPieceOnBoardLimit)
            {
                m_TextUpgradePrice.text = (string)translation["shop"]["max"];
                m_TextUpgradePrice.color = Library.Instance.CanNotBuyColor;
                return;
            }

            int upgradePrice = GetUpgradePrice();
            m_TextUpgradePrice.text = "$" + upgradePrice;
            m_TextUpgradePrice.color = upgradePrice > chessDataManager.Coins ? Library.Instance.CanNotBuyColor : Library.Instance.CanBuyColor;
        }

        #endregion
    }
}
