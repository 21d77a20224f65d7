/*
 * Holds the row of gambit slots, a large set of on/off flags that other code reads and writes to
 * learn which gambits are active, and the tweens that slide the slot container between hidden,
 * visible, boss, shop and chaos positions. Start subscribes to game-state, interface and
 * chaos-mode events, and OnDestroy removes the same handlers. Behave is the central handler: each
 * state change picks a container move from the current and previous state, and it may also reroll
 * the eugenics focus, clear cauldron captures or restore saved values. Slot helpers scan
 * GambitPlaces in array order, and every code path that fills a slot uses the first one whose
 * CurrentGambit is null. Rerolled focus and copycat values are written back to DataManager so a
 * loaded run can restore them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitManager : SingletonMonoBehaviour<GambitManager>
    {
        /// <summary>
        /// Local position the container slides to when it is put away, and the start point for the
        /// board-placement entrance.
        /// </summary>
        [SerializeField]
        private Transform m_HiddenPlace;

        [SerializeField]
        private Transform m_VisiblePlace;

        /// <summary>
        /// Alternate visible position, used instead of m_VisiblePlace whenever ChessDataManager
        /// reports a boss level.
        /// </summary>
        [SerializeField]
        private Transform m_VisiblePlace_Boss;

        [SerializeField]
        private Transform m_GambitContainer;

        /// <summary>
        /// Its sortingOrder is switched between 11 and 111 by UnfocusOnIt and FocusOnIt, with the
        /// slot sprites kept one above it.
        /// </summary>
        [SerializeField]
        private SpriteRenderer m_GambitContainerSprite;

        [SerializeField]
        private GambitPlaceBehaviour[] m_GambitPlaces;

        /// <summary>
        /// Local x positions for the container in the shop, indexed by BoardManager.ColumnAdded, so
        /// the array needs an entry for every value ColumnAdded can take.
        /// </summary>
        [SerializeField]
        private float[] m_ShopPlaces;

        /// <summary>
        /// Gambit flags from here down are plain toggles; this class reads only a few of them
        /// (Goddess, Pope, Eugenic, Cauldron), and the rest are read or set through the properties
        /// below.
        /// </summary>
        [SerializeField]
        private bool m_EraserActivated;

        [SerializeField]
        private bool m_GhostActivated;

        [SerializeField]
        private bool m_OshiyaGambit;

        [SerializeField]
        private bool m_ForceOfNatureGambit;

        [SerializeField]
        private bool m_RerollGambit;

        [SerializeField]
        private bool m_StockGambit;

        [SerializeField]
        private bool m_TokenGambit;

        [SerializeField]
        private bool m_DragonEggGambit;

        [SerializeField]
        private bool m_PriestGambit;

        [SerializeField]
        private bool m_HunterGambit;

        [SerializeField]
        private bool m_EmpressGambit;

        [SerializeField]
        private bool m_LuckyCoinGambit;

        [SerializeField]
        private bool m_Seismologist;

        [SerializeField]
        private bool m_Ragnarok;

        [SerializeField]
        private bool m_Coup_d_Etat;

        [SerializeField]
        private bool m_JumpGambit;

        [SerializeField]
        private bool m_BraveKnight;

        [SerializeField]
        private bool m_CauldronGambit;

        [SerializeField]
        private bool m_EugenicGambit;

        [SerializeField]
        private bool m_BaronActivated;

        [SerializeField]
        private bool m_PegasusActivated;

        [SerializeField]
        private bool m_MinirookActivated;

        [SerializeField]
        private bool m_GoddessActivated;

        [SerializeField]
        private bool m_SkydiverActivated;

        [SerializeField]
        private bool mKingDragonGambit;

        [SerializeField]
        private bool m_SupplyBox;
        
        [SerializeField]
        private bool m_AnarchistEnable;
        
        [SerializeField]
        private bool m_HiddenQueenEnable;

        [SerializeField]
        private bool m_PopeEnable;

        [SerializeField]
        private bool m_MerchantMaskEnable;

        [SerializeField]
        private bool m_HorseMongerEnable;

        [SerializeField]
        private bool m_WarHorseEnabled;

        [SerializeField]
        private bool m_CopyCatEnable;

        [SerializeField]
        private bool m_ScreamEnable;

        [SerializeField]
        private bool m_ResurrectionStone;

        [SerializeField]
        private bool m_DruidEnable;

        [SerializeField]
        private bool m_DiceGambit;

        [Header("EUGENICS GAMBIT")]
        [SerializeField]
        private Gambit_Focus m_Gambit_Focus = Gambit_Focus.MONEY;
        public Action<Gambit_Focus> OnUpdateEugenicGambitFocus;
        
        [Header("COPYCAT GAMBIT")]
        [SerializeField]
        private PieceType m_CopyCatPieceType;
        public Action<PieceType> OnUpdateCopyCatPiece;
        
        
        
        private Coroutine m_GambitSoundCoroutine;
    
        public GambitPlaceBehaviour[] GambitPlaces
        {
            get => m_GambitPlaces;
            set
            {
                // Assigning a new array recomputes the cached centre right away, so readers never
                // see the centre of the old slots.
                m_GambitPlaces = value;
                UpdateGambitsPlacesCenter(); // recalculate centre
            }
        }
        public Vector3 GambitPlacesCenter
        {
            get
            {
                // Zero is treated as "not yet computed", so a real centre at the world origin is
                // recomputed on every read, which gives the same result at extra cost.
                if (m_GambitPlacesCenter == Vector3.zero)
                    UpdateGambitsPlacesCenter();

                return m_GambitPlacesCenter;
            }
        }
        
        #region FEATURE_VARIABLES

        /// <summary>
        /// Each property below only wraps its serialized field, with no side effects and no event,
        /// so flags set here also show in the Inspector.
        /// </summary>
        public bool EraserActivated
        {
            get { return m_EraserActivated; }
            set { m_EraserActivated = value; }
        }

        public bool GhostActivated
        {
            get { return m_GhostActivated; }
            set { m_GhostActivated = value; }
        }

        public bool OshiyaGambit
        {
            get { return m_OshiyaGambit; }
            set { m_OshiyaGambit = value; }
        }

        public bool ForceOfNatureGambit
        {
            get { return m_ForceOfNatureGambit; }
            set { m_ForceOfNatureGambit = value; }
        }

        public bool RerollGambit
        {
            get { return m_RerollGambit; }
            set { m_RerollGambit = value; }
        }

        public bool StockGambit
        {
            get { return m_StockGambit; }
            set { m_StockGambit = value; }
        }

        public bool TokenGambit
        {
            get { return m_TokenGambit; }
            set { m_TokenGambit = value; }
        }

        public Gambit_Focus GambitFocus
        {
            get { return m_Gambit_Focus; }
            set { m_Gambit_Focus = value; }
        }

        public bool DragonEggGambit
        {
            get { return m_DragonEggGambit; }
            set
            {
                m_DragonEggGambit = value;
            }
        }

        public bool PriestGambit
        {
            get { return m_PriestGambit; }
            set { m_PriestGambit = value; }
        }
        
        public bool EmpressActivated
        {
            get { return m_EmpressGambit; }
            set { m_EmpressGambit = value; }
        }
        
        public bool LuckyCoinActivated
        {
            get { return m_LuckyCoinGambit; }
            set { m_LuckyCoinGambit = value; }
        }
        
        public bool HunterGambit
        {
            get { return m_HunterGambit; }
            set { m_HunterGambit = value; }
        }

        public bool Seismologist
        {
            get => m_Seismologist;
            set => m_Seismologist = value;
        }
        
        public bool Ragnarok
        {
            get => m_Ragnarok;
            set => m_Ragnarok = value;
        }
        
        public bool CoupDEtat
        {
            get => m_Coup_d_Etat;
            set => m_Coup_d_Etat = value;
        }
        
        public bool JumpGambit
        {
            get => m_JumpGambit;
            set => m_JumpGambit = value;
        }
        
        public bool BraveKnight
        {
            get => m_BraveKnight;
            set => m_BraveKnight = value;
        }

        public bool CauldronGambit
        {
            get => m_CauldronGambit;
            set => m_CauldronGambit = value;
        }

        public bool EugenicGambit
        {
            get => m_EugenicGambit;
            set => m_EugenicGambit = value;
        }
        
        public bool BaronActivated
        {
            get => m_BaronActivated;
            set => m_BaronActivated = value;
        }

        public bool PegasusActivated
        {
            get => m_PegasusActivated;
            set => m_PegasusActivated = value;
        }

        public bool MinirookActivated
        {
            get => m_MinirookActivated;
            set => m_MinirookActivated = value;
        }

        public bool GoddessActivated
        {
            get => m_GoddessActivated;
            set => m_GoddessActivated = value;
        }
        
        public bool SkydiverActivated
        {
            get => m_SkydiverActivated;
            set => m_SkydiverActivated = value;
        }
        
        public bool KingDragonGambit
        {
            get => mKingDragonGambit;
            set => mKingDragonGambit = value;
        }
        
        public bool SupplyBox
        {
            get => m_SupplyBox;
            set => m_SupplyBox = value;
        }

        public bool AnarchistEnable
        {
            get => m_AnarchistEnable;
            set => m_AnarchistEnable = value;
        }
        
        public bool PopeEnable
        {
            get => m_PopeEnable;
            set => m_PopeEnable = value;
        }

        public bool MerchantMaskEnable
        {
            get => m_MerchantMaskEnable;
            set => m_MerchantMaskEnable = value;
        }

        public bool HorseMongerEnable
        {
            get => m_HorseMongerEnable;
            set => m_HorseMongerEnable = value;
        }

        public bool WarHorseEnabled
        {
            get => m_WarHorseEnabled;
            set => m_WarHorseEnabled = value;
        }
        
        public bool CopyCatEnable
        {
            get => m_CopyCatEnable;
            set => m_CopyCatEnable = value;
        }

        public PieceType CopyCatPieceType
        {
            get => m_CopyCatPieceType;
            set => m_CopyCatPieceType = value;
        }

        public bool ScreamEnable
        {
            get => m_ScreamEnable;
            set => m_ScreamEnable = value; 
        }

        public bool ResurrectionStone
        {
            get => m_ResurrectionStone;
            set => m_ResurrectionStone = value;
        }

        public bool HiddenQueen
        {
            get => m_HiddenQueenEnable;
            set => m_HiddenQueenEnable = value;
        }

        public bool DruidEnable
        {
            get => m_DruidEnable;
            set => m_DruidEnable = value;
        }


        public bool DiceGambit
        {
            get => m_DiceGambit;
            set => m_DiceGambit = value;
        }

        #endregion
        
        #region EVENT_FEATURES

        /// <summary>
        /// Feature events exposed for other code to raise and subscribe to; GambitManager itself
        /// invokes none of them.
        /// </summary>
        public Action<BasePieceBehaviour> OnErased;

        public Action OnSellOshiyaGambit;

        public Action OnOshiyaGambitAppear, OnRerollGambitAppear;

        public Action OnLuckyCoin;

        public Action OnBuyGambit;

        public Action OnDruidEnable; 

        public Action OnMiniRookDeny;

        public Action OnResurrectionStoneUsed, OnResurrectionStoneUsedNoLuck;

        public Action<Rarity> OnOpenGachapon;
        #endregion

        private Vector3 m_GambitPlacesCenter;

        /// <summary>
        /// Averages the world positions of all slots. For example, three slots at x = -2, 0 and 2
        /// (y = 0) give a centre of (0, 0, 0). With no array or an empty one the centre stays zero.
        /// </summary>
        private void UpdateGambitsPlacesCenter()
        {
            m_GambitPlacesCenter = Vector3.zero;
    
            if (m_GambitPlaces == null || m_GambitPlaces.Length == 0)
                return;

            foreach (var place in m_GambitPlaces)
                m_GambitPlacesCenter += place.transform.position;

            m_GambitPlacesCenter /= m_GambitPlaces.Length;
        }

        /// <summary>
        /// True only if the goddess flag is set and some stock place holds a queen, or holds a
        /// bishop while the pope flag is on; empty places are skipped, and the scan stops at the
        /// first match.
        /// </summary>
        public bool CanMoveLikeGoddess()
        {
            if (!GoddessActivated) return false;
            foreach (var place in StockManager.Instance.Places)
            {
                if (place.Piece != null)
                {
                    if (place.Piece.GetPieceType() == PieceType.QUEEN)
                        return true;
                    if (place.Piece.GetPieceType() == PieceType.BISHOP && PopeEnable)
                        return true;

                }
            }

            return false;
        }
        
        private void Start()
        {
            // These handlers are unsubscribed in OnDestroy, so any new subscription added here
            // needs a matching removal there.
            GameManager.Instance.onStateChanged += Behave;
            GameManager.Instance.OnBackToMenuFromPause += HideContainer;
            InterfaceManager.Instance.OnGachaponAnimationEnd += FocusOnIt;
            InterfaceManager.Instance.OnQuickRestart += HideContainer;
            
            ChaosModeManager.Instance.OnStartChaosMode += ShowChaosAmbiance;
            ChaosModeManager.Instance.OnEndChaosMode += RemoveChaosAmbiance;
        }

        private void OnDestroy()
        {
            // Unity's bool conversion on an Object is false once it is destroyed, so each
            // singleton is checked before unsubscribing from it during teardown.
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Behave;
                GameManager.Instance.OnBackToMenuFromPause -= HideContainer;

            }

            if (InterfaceManager.Instance)
            {
                InterfaceManager.Instance.OnQuickRestart -= HideContainer;
                InterfaceManager.Instance.OnGachaponAnimationEnd -= FocusOnIt;
            }
            
            if (ChaosModeManager.Instance)
            {
                ChaosModeManager.Instance.OnStartChaosMode -= ShowChaosAmbiance;
                ChaosModeManager.Instance.OnEndChaosMode -= RemoveChaosAmbiance;
            }
        }
        
        private void ShowChaosAmbiance()
        {
            // Slides the container to local x 10.5 after half a second while chaos mode runs;
            // RemoveChaosAmbiance brings it back to the normal or boss visible place without a
            // delay.
            PlaceGambitContainerToSpecificPosition(0.5f, 10.5f);
        }
        
        private void RemoveChaosAmbiance()
        {
            PlaceGambitContainer(0, false);
        }

        [ContextMenu("FOCUS")]
        private void FocusOnIt()
        {
            // Only acts during GACHAPON. It raises the container to sorting order 111 and each
            // slot point and cursor to 112, so the slots draw above the container and above
            // anything sorted below those orders.
            if (GameManager.Instance.CurrentState != State.GACHAPON)
                return;
            
            m_GambitContainerSprite.sortingOrder = 111;
            foreach (var place in GambitPlaces)
            {
                place.Point.sortingOrder = 112;
                place.Cursor.sortingOrder = 112;
            }
        }
        
        [ContextMenu("UNFOCUS")]
        private void UnfocusOnIt()
        {
            // Restores the normal sorting orders, again keeping points and cursors one step above
            // the container sprite.
            m_GambitContainerSprite.sortingOrder = 11;
            foreach (var place in GambitPlaces)
            {
                place.Point.sortingOrder = 12;
                place.Cursor.sortingOrder = 12;
            }
        }
        
        private void Behave(State state)
        {
            // Unfocus runs before the early returns below, so entering the shop from pause or run
            // info still resets the sorting orders.
            if (state == State.SHOP)
                UnfocusOnIt();
            
            // Coming back from pause or run info keeps the container where it was and skips every
            // move, reroll and restore below.
            if (GameManager.Instance.PreviousState == State.PAUSE) return;
            if (GameManager.Instance.PreviousState == State.RUN_INFO) return;
            if (state == State.INGAME && GameManager.Instance.PreviousState == State.LOAD_RUN)
            {
                PlaceGambitContainer(3, false);
            }

            if (state == State.BOARD_PLACEMENT && (GameManager.Instance.PreviousState == State.PIECE_SELECTION || GameManager.Instance.PreviousState == State.LOAD_RUN))
            {
                // The random combo gambit is granted only on a fresh selection, not on a load, and
                // only when the fourth temporary strain bonus is set.
                if(GameManager.Instance.PreviousState == State.PIECE_SELECTION)
                    if (StrainManager.Instance.TemporaryBonus[3])
                        GrantRandomCombotingGambit();
                
                // Stops any running tween, snaps to the hidden place and slides in after a 3
                // second delay, so the entrance always starts from the same point.
                m_GambitContainer.DOKill();
                m_GambitContainer.localPosition = m_HiddenPlace.localPosition;
                if (ChessDataManager.Instance.IsBossLevel)
                    m_GambitContainer.DOLocalMove(m_VisiblePlace_Boss.localPosition, 0.65f).SetEase(Ease.InOutSine).SetDelay(3);
                else
                    m_GambitContainer.DOLocalMove(m_VisiblePlace.localPosition, 0.65f).SetEase(Ease.InOutSine).SetDelay(3);
            }
            else if (state == State.LOSE || state == State.RESULT)
            {
                HideContainer();
            }
            else if (state == State.SHOP && GameManager.Instance.PreviousState == State.WIN)
            {
                // The shop position depends on how many columns the board has gained; for example,
                // ColumnAdded = 1 sends the container to (m_ShopPlaces[1], 0, 0) in local space
                // over one second.
                var xPosition = m_ShopPlaces[BoardManager.Instance.ColumnAdded];
                m_GambitContainer.DOKill();
                m_GambitContainer.DOLocalMove(Vector3.right * xPosition, 1).SetEase(Ease.InOutSine).SetDelay(0.2f);

            }
            else if ((state == State.SHOP || state == State.GACHAPON || state == State.WHEEL_GAME || state == State.TILE_PLACEMENT) && GameManager.Instance.PreviousState == State.LOAD_RUN)
            {
                // A loaded run that resumes in the shop, gachapon, wheel game or tile placement
                // state uses the same column-based shop position as the post-win shop.
                var xPosition = m_ShopPlaces[BoardManager.Instance.ColumnAdded];
                m_GambitContainer.DOKill();
                m_GambitContainer.DOLocalMove(Vector3.right * xPosition, 1).SetEase(Ease.InOutSine).SetDelay(0.2f);
            }
            else if(state == State.SHOP && GameManager.Instance.PreviousState == State.GACHAPON)
            {
                UnfocusOnIt();
            }
            else if(state == State.BOARD_PLACEMENT && GameManager.Instance.PreviousState == State.SHOP)
            {
                PlaceGambitContainer(0, false);
            }

            // This second chain runs apart from the movement chain above, so a single state change
            // can both move the container and update gambit data.
            if(state == State.BOARD_PLACEMENT)
            {
                if (GameManager.Instance.PreviousState != State.LOAD_RUN)
                {
                    if(EugenicGambit)
                        ComputeEugenicsGambitFocus();
                    if (!CauldronGambit)
                    {
                        // Without the cauldron gambit, every captured-piece entry is reset to -1
                        // at each new board placement; a loaded run keeps its saved values.
                        for (int i = 0; i < DataManager.Instance.Data.CauldronPieceCaptured.Length; i++)
                        {
                            DataManager.Instance.Data.CauldronPieceCaptured[i] = -1;
                        }
                    }

                }
            }
            else if (state == State.LOAD_RUN)
            {
                // Restores the values that ComputeEugenicsGambitFocus, CO_ComputeCopycatPiece and
                // the bribe logic saved into DataManager.
                m_CopyCatPieceType = DataManager.Instance.Data.CopyCatPieceType;
                GambitFocus = DataManager.Instance.Data.Gambit_Focus;
                ChessDataManager.Instance.BribeCount = DataManager.Instance.Data.BribeCount;
            }
            else if (state == State.SHOP && GameManager.Instance.PreviousState == State.WIN)
            {
                // for copycat
                StartCoroutine(CO_ComputeCopycatPiece(0.4f));
            }
        }


        /// <summary>
        /// Kills any running tween, can snap to the hidden place first, then slides to the boss or
        /// normal visible place in 0.65 s after the given delay. The non-short-circuit | evaluates
        /// both operands but gives the same result as ||.
        /// </summary>
        private void PlaceGambitContainer(float delay, bool reinitializePosition, bool forceBossPosition = false)
        {
            m_GambitContainer.DOKill();

            if (reinitializePosition)
                m_GambitContainer.localPosition = m_HiddenPlace.localPosition;

            if (ChessDataManager.Instance.IsBossLevel | forceBossPosition)
                m_GambitContainer.DOLocalMove(m_VisiblePlace_Boss.localPosition, 0.65f).SetEase(Ease.InOutSine).SetDelay(delay);
            else
                m_GambitContainer.DOLocalMove(m_VisiblePlace.localPosition, 0.65f).SetEase(Ease.InOutSine).SetDelay(delay);

        }
        
        /// <summary>
        /// Only x is set; y and z of the target are zero in the container's local space.
        /// </summary>
        private void PlaceGambitContainerToSpecificPosition(float delay, float Xposition)
        {
            m_GambitContainer.DOKill();
            m_GambitContainer.DOLocalMove(Vector3.right * Xposition, 0.65f).SetEase(Ease.InOutSine).SetDelay(delay);
        }

        /// <summary>
        /// Maps each piece type in PieceManager.Pieces to the matching focus, picks one entry at
        /// random, and puts one gambit of that focus into the first free slot. Piece types outside
        /// the six listed leave their entry at the enum default, so more copies of a type in the
        /// list make its focus more likely.
        /// </summary>
        private void GrantRandomCombotingGambit()
        {
            var pieces = PieceManager.Instance.Pieces;
            Gambit_Focus[] allCombos = new Gambit_Focus[pieces.Length];
            for (int i = 0; i < pieces.Length; i++)
            {
                switch (pieces[i])
                {
                    case PieceType.PAWN:
                        allCombos[i] = Gambit_Focus.PAWN;
                        break;
                    case PieceType.ROOK:
                        allCombos[i] = Gambit_Focus.ROOK;
                        break;
                    case PieceType.KING:
                        allCombos[i] = Gambit_Focus.KING;
                        break;
                    case PieceType.KNIGHT:
                        allCombos[i] = Gambit_Focus.KNIGHT;
                        break;
                    case PieceType.BISHOP:
                        allCombos[i] = Gambit_Focus.BISHOP;
                        break;
                    case PieceType.QUEEN:
                        allCombos[i] = Gambit_Focus.QUEEN;
                        break;
                    
                }
            }
            
            var randomFocus = allCombos[ChessDataManager.Instance.GetRandomOccurrence("FOCUS_AT_START",0,allCombos.Length)];
            Debug.Log("SELECTED FOCUS = " + randomFocus.ToString());
            
            var place = GetGambitPlace();
            // The prefab is found at the index of the chosen info entry in GambitsInfo, so Gambits
            // and GambitsInfo are read as parallel collections in the same order.
            var selectedGambit = GambitLibrary.Instance.GetGambits(1, randomFocus,"RANDOM_COMBOTING_GAMBIT")[0];
            Debug.Log("SELECTED GAMBIT = " + selectedGambit.ID);
            
            var go = Instantiate(GambitLibrary.Instance.Gambits[GambitLibrary.Instance.GambitsInfo.IndexOf(selectedGambit)], transform.position, Quaternion.identity, place.GambitParent);
            place.CurrentGambit = go;
            // Centres the new gambit on its slot parent and moves it one unit along negative z.
            go.transform.localPosition = Vector3.zero + Vector3.forward * - 1;

        }

        private void HideContainer()
        {
            m_GambitContainer.DOKill();
            // Snaps to the visible place before sliding away, so the hide animation always starts
            // from the same point, even if the container was mid-move or elsewhere.
            m_GambitContainer.localPosition = m_VisiblePlace.localPosition;
            m_GambitContainer.DOLocalMove(m_HiddenPlace.localPosition, 0.65f).SetEase(Ease.InOutSine);
        }
        
        /// <summary>
        /// Returns true only when every slot holds something; lock objects count as occupied, and
        /// an empty array counts as full.
        /// </summary>
        public bool IsFull()
        {
            foreach (var gambitPlaceBehaviour in GambitPlaces)
            {
                if (gambitPlaceBehaviour.CurrentGambit == null)
                {
                    return false;
                }
            }

            return true;
        }
        
        /// <summary>
        /// Returns the first slot with no CurrentGambit, scanning in array order; when all are
        /// taken it logs an error and returns null.
        /// </summary>
        public GambitPlaceBehaviour GetGambitPlace()
        {
            int index = 0;
            foreach (var gambitPlaceBehaviour in GambitPlaces)
            {
                if (gambitPlaceBehaviour.CurrentGambit == null)
                {
                    return m_GambitPlaces[index];
                }

                index++;

            }
            
            Debug.LogError("NO ROOM FOR MORE GAMBIT");
            return null;


        }

        /// <summary>
        /// Uses the same scan order as GetGambitPlace, so the index it returns matches that slot;
        /// -1 means no slot is free.
        /// </summary>
        public int GetGambitIndex()
        {
            int index = 0;
            foreach (var gambitPlaceBehaviour in GambitPlaces)
            {
                if (gambitPlaceBehaviour.CurrentGambit == null)
                {
                    return index;
                }

                index++;

            }
            
            return -1;
        }

        /// <summary>
        /// Fills slots 2, 3 and 4 with lock objects, so the array needs at least five places and
        /// only slots 0 and 1 stay free for gambits until the locks are replaced.
        /// </summary>
        public void PlaceLocks()
        {
            GambitPlaces[2].CurrentGambit = Instantiate(GambitLibrary.Instance.Lock_1, SingletonMonoBehaviour<GambitManager>.Instance.GambitPlaces[2].GambitParent);
            GambitPlaces[3].CurrentGambit = Instantiate(GambitLibrary.Instance.Lock_2, SingletonMonoBehaviour<GambitManager>.Instance.GambitPlaces[3].GambitParent);
            GambitPlaces[4].CurrentGambit = Instantiate(GambitLibrary.Instance.Lock_3, SingletonMonoBehaviour<GambitManager>.Instance.GambitPlaces[4].GambitParent);
        }
        /// <summary>
        /// Draws a random focus from the 0 to 6 range and redraws while the library has no gambit
        /// for that focus or the draw equals the previous focus, so each reroll changes the focus.
        /// The result is announced and then saved for LOAD_RUN.
        /// </summary>
        private void ComputeEugenicsGambitFocus()
        {
            var previous = GambitFocus;
            GambitFocus = (Gambit_Focus) ChessDataManager.Instance.GetRandomOccurrence("EUGENICS",0, 6);

            while (GambitLibrary.Instance.GetGambits(1,GambitFocus,"EUGENICS_FOCUS").Count < 1 || GambitFocus == previous)
                GambitFocus = (Gambit_Focus) ChessDataManager.Instance.GetRandomOccurrence("EUGENICS_RECOMPUTE",0, 6);
            
            OnUpdateEugenicGambitFocus?.Invoke(GambitFocus);
            DataManager.Instance.Data.Gambit_Focus = GambitFocus;
        }
        /// <summary>
        /// Waits for the delay, then draws a piece type from the 0 to 6 range and redraws while it
        /// is BISHOP, so the copycat never copies a bishop. The result is announced and saved for
        /// LOAD_RUN.
        /// </summary>
        private IEnumerator CO_ComputeCopycatPiece(float delay)
        {
            yield return new WaitForSeconds(delay);
                
            CopyCatPieceType = (PieceType) ChessDataManager.Instance.GetRandomOccurrence("COPYCAT",0, 6);
            
            while (CopyCatPieceType == PieceType.BISHOP)
                CopyCatPieceType = (PieceType) ChessDataManager.Instance.GetRandomOccurrence("COPYCAT_RECOMPUTE",0, 6);
            
            OnUpdateCopyCatPiece?.Invoke(CopyCatPieceType);
            DataManager.Instance.Data.CopyCatPieceType = CopyCatPieceType;

        }
        
        
        #region AUDIO

        /// <summary>
        /// The audio helpers only forward fixed events to AudioManager, so callers do not need the
        /// audio namespaces.
        /// </summary>
        public void PlayGambitActivationSound() 
        {
            AudioManager.Play(AudioEvents.GambitActivation_1);
        }
        
        public void PlayLockActivationSound()
        {
            AudioManager.Play(AudioEvents.LockActivation);
        }


        #endregion
    }
}
