/*
 * Board or stock tile that holds a piece, carries a modification backed by a matching ITilePower
 * component, and fades feedback sprites in and out with DOTween. Start subscribes to GameManager
 * state changes and to SelectionManager stock-piece events, settles the tile power, then replays
 * the current state. Behave clears per-round flags, shows or hides the blocked-placement overlay
 * for each state, and lifts stock tiles for the wheel game. Each TurnTo method calls Reset, which
 * clears every modification flag and its power component, before it sets one flag, adds one power
 * and plays its animation. Update drives the shaking and the cursor pulse.
 */
using UnityEngine;
using DG.Tweening;
using Sytavio.Core;
using System.Collections.Generic;
using ChocDino.UIFX;
using TMPro;
using Sytavio.Audio;
using Sytavio.Module.Audio;

namespace Sytavio.CHE
{
    public class TileBehaviour : MonoBehaviour, IGameplayTile
    {
        /// <summary>
        /// GetWidth returns m_WidthIndex as it is; it stays -1 unless set in the inspector.
        /// </summary>
        [Header("Settings")]
        [SerializeField] private int m_WidthIndex = -1;
        /// <summary>
        /// Maximum per-axis offset of the container in each frame while shaking; at 0.03 it jitters
        /// within ±0.03 local units of its rest point.
        /// </summary>
        [SerializeField] private float m_ShakeIntensity = 0.03f;

        [SerializeField] private TileColor m_TileColor;
        [SerializeField] private BasePieceBehaviour m_Piece;
        [SerializeField] private SpriteRenderer m_FeedbackSprite;
        [SerializeField] private SpriteRenderer m_Feedback_Current_Sprite;
        [SerializeField] private SpriteRenderer m_FeedbackEnemyTile;
        [SerializeField] private SpriteRenderer m_FeedbackEnemyTileOccupied;
        [SerializeField] private SpriteRenderer m_FeedbackCanMoveHere;
        [SerializeField] private SpriteRenderer m_Cursor;
        [SerializeField] private SpriteRenderer m_FeedbackBlockedPlacement;

        /// <summary>
        /// Its sorting order is raised by 100 together with m_Cursor's while a stock tile is
        /// highlighted for the wheel game.
        /// </summary>
        [SerializeField] private SpriteRenderer m_StockVisualPoint;

        [SerializeField] private bool m_SelectableTile;
        [SerializeField] private bool m_IsStock;
        [SerializeField] private bool m_IsTutorial;

        [SerializeField] private BasePieceBehaviour m_StartingPiece;

        // TILE BEHAVIOUR VARIABLES
        [SerializeField] private bool m_IsEnd;
        [SerializeField] private bool m_CanBeLandedOn;
        [SerializeField] private bool m_CanBeUsedForFormation;
        [SerializeField] private PieceColor m_PromoteColor;

        // PIECE BEHAVIOUR VARIABLES
        [Header("PIECE ")]
        [SerializeField] private Transform m_PlaceToPutPieces;

        // MODIFIED TILE VARIABLES
        [Space(5), Header("MODIFIED TILE")]
        [SerializeField] private bool m_PowerUsed;
        /// <summary>
        /// Modification flags. Reset clears all six, and each TurnTo method then sets exactly one,
        /// so after any of them at most one is true.
        /// </summary>
        [SerializeField] private bool m_IsGolden;
        [SerializeField] private bool m_IsProtection;
        [SerializeField] private bool m_IsBenediction;
        [SerializeField] private bool m_IsHunter;
        [SerializeField] private bool m_IsPhantom;
        [SerializeField] private bool m_IsCursed;

        [Space(5)]
        [SerializeField] private TileVisual m_TileVisual;
        /// <summary>
        /// Moving child used for shake and push-down; StopCrumble and Fall put it back at local
        /// zero.
        /// </summary>
        [SerializeField] private Transform m_Container;


        [Header("CRUMBLE SECTION")]
        [SerializeField] private bool m_IsShaking;
        [SerializeField] private bool m_HasFell;


        [Header("WAVE SECTION")]
        [SerializeField] private TileWaveBehaviour m_WaveBehaviour;


        [Header("CURSE")]
        [SerializeField] private ParticleSystem m_PS_CurseDisappear;

        /// <summary>
        /// Gates the cursor pulse in Update; EnableCursor sets it and DisableCursor clears it.
        /// </summary>
        private bool m_CursorEnabled;
        /// <summary>
        /// Cursor scale multiplier chosen by HandleControlSchemeChanged: 1.5 for a gamepad and 1
        /// for any other scheme.
        /// </summary>
        private float m_CursorSize = 1f;
        /// <summary>
        /// Active power. Start fills it when it is unset, and TurnToDefault and the TurnTo methods
        /// replace it.
        /// </summary>
        public ITilePower TilePower;

        /// <summary>
        /// Derived from IsStock on every read, so changing IsStock moves the tile between areas.
        /// </summary>
        public GameplayArea Area
        {
            get
            {
                return IsStock ? GameplayArea.Stock : GameplayArea.Board;
            }
        }

        #region PROPERTIES
        public Vector3 Position => transform.position;
        /// <summary>
        /// Uses Unity's overloaded null comparison, so a destroyed piece also reads as unoccupied.
        /// </summary>
        public bool IsOccupied => Piece != null;
        #region TILE BEHAVIOUR PROPERTIES
        public bool IsEnd
        {
            get
            {
                return m_IsEnd;
            }

            set
            {
                m_IsEnd = value;
            }
        }
        public bool CanBeLandedOn
        {
            get
            {
                return m_CanBeLandedOn;
            }

            set
            {
                m_CanBeLandedOn = value;
            }
        }
        public bool CanBeUsedForFormation
        {
            get
            {
                return m_CanBeUsedForFormation;
            }

            set
            {
                m_CanBeUsedForFormation = value;
            }
        }
        public PieceColor PromoteColor
        {
            get
            {
                return m_PromoteColor;
            }

            set
            {
                m_PromoteColor = value;
            }
        }
        #endregion

        #region PIECE BEHAVIOUR
        public BasePieceBehaviour Piece
        {
            get
            {
                return m_Piece;
            }
            set
            {
                m_Piece = value;
            }
        }
        public bool SelectableTile
        {
            get
            {
                return m_SelectableTile;
            }

            set
            {
                m_SelectableTile = value;
            }
        }
        public bool IsStock
        {
            get
            {
                return m_IsStock;
            }
            set
            {
                m_IsStock = value;
            }
        }
        public TileColor TileColor
        {
            get
            {
                return m_TileColor;
            }

            set
            {
                m_TileColor = value;
            }
        }
        public Transform PlaceToPutPieces
        {
            get
            {
                return m_PlaceToPutPieces;
            }

            set
            {
                m_PlaceToPutPieces = value;
            }
        }
        public BasePieceBehaviour StartingPiece
        {
            get
            {
                return m_StartingPiece;
            }

            set
            {
                m_StartingPiece = value;
            }
        }
        #endregion

        #region MODIFIED TILES
        public bool IsHunter
        {
            get
            {
                return m_IsHunter;
            }

            set
            {
                m_IsHunter = value;
            }
        }

        public bool IsPhantom
        {
            get
            {
                return m_IsPhantom;
            }

            set
            {
                m_IsPhantom = value;
            }
        }

        public bool IsCursed
        {
            get
            {
                return m_IsCursed;
            }

            set
            {
                m_IsCursed = value;
            }
        }

        public bool IsShaking
        {
            get
            {
                return m_IsShaking;
            }

            set
            {
                m_IsShaking = value;
            }
        }

        public bool HasFell
        {
            get
            {
                return m_HasFell;
            }

            set
            {
                m_HasFell = value;
            }
        }

        /// <summary>
        /// No setter: only TurnToGold sets the backing field and Reset clears it. The same holds
        /// for IsProtection with TurnToShield and for IsBenediction with TurnToBenediction.
        /// </summary>
        public bool IsGolden
        {
            get
            {
                return m_IsGolden;
            }
        }

        public bool IsProtection
        {
            get
            {
                return m_IsProtection;
            }
        }

        public bool IsBenediction
        {
            get
            {
                return m_IsBenediction;
            }
        }
        #endregion

        #region VISUAL SECTION
        public TileVisual TileVisual
        {
            get
            {
                return m_TileVisual;
            }
            set
            {
                m_TileVisual = value;
            }
        }

        public bool IsTutorial
        {
            get
            {
                return m_IsTutorial;
            }

            set
            {
                m_IsTutorial = value;
            }
        }

        public bool PowerUsed
        {
            get
            {
                return m_PowerUsed;
            }

            set
            {
                m_PowerUsed = value;
            }
        }
        #endregion
        #endregion

        #region INCLASS METHOD
        /// <summary>
        /// True when any of the six modification flags is set; PowerUsed does not count.
        /// </summary>
        public bool IsModified()
        {
            return IsGolden || IsProtection || IsBenediction || IsHunter || IsPhantom || IsCursed;
        }
        #endregion

        #region UNITY CALLBACKS
        /// <summary>
        /// Power lookup order: a TilePower that is already assigned wins, then an existing
        /// ITilePower component, and a DefaultTilePower is added only if neither exists.
        /// </summary>
        private void Start()
        {
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;

            SingletonMonoBehaviour<SelectionManager>.Instance.OnSelectStockPiece += ShowBlockedPlacement;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnReleaseStockPiece += HideBlockedPlacement;

            if (TilePower == null && gameObject.GetComponent<ITilePower>() == null)
                TilePower = gameObject.AddComponent<DefaultTilePower>();
            else if (TilePower == null)
                TilePower = gameObject.GetComponent<ITilePower>();

            // Replays the current state because the tile subscribed after any earlier change and
            // would otherwise miss it.
            Behave(SingletonMonoBehaviour<GameManager>.Instance.CurrentState);
        }

        private void OnEnable()
        {
            // Publishing on enable and unpublishing on disable tie the tile's presence in
            // GameplayObjectsCache to its enabled state.
            GameplayObjectsCache.Publish(this);

            ControlSchemeManager.OnControlSchemeChanged += HandleControlSchemeChanged;
            // The handler is called right after subscribing so the cursor size matches the scheme
            // already in use.
            HandleControlSchemeChanged(ControlSchemeManager.CurrentControlScheme);
        }
        private void OnDisable()
        {
            GameplayObjectsCache.Unpublish(this);

            ControlSchemeManager.OnControlSchemeChanged -= HandleControlSchemeChanged;
        }

        private void ShowBlockedPlacement(BasePieceBehaviour piece)
        {
            // Only tiles that cannot be landed on show the overlay, and only in INGAME, fading in
            // after 0.1 s.
            if (SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.INGAME && !m_CanBeLandedOn)
            {
                ShowBlockedPlacement(0.1f);
            }
        }
        private void HideBlockedPlacement(BasePieceBehaviour piece)
        {
            // On release in INGAME the overlay hides on every tile, so a fade-in still waiting out
            // its 0.1 s delay is killed too.
            if (SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.INGAME)
            {
                HideBlockedPlacement();
            }
        }

        private void ShowBlockedPlacement(float delay)
        {
            // Killing first stops an earlier fade or a delayed fade from overriding this one;
            // alpha reaches 0.9 after the delay plus 0.2 s.
            m_FeedbackBlockedPlacement.DOKill();
            m_FeedbackBlockedPlacement.DOFade(0.9f, 0.2f).SetDelay(delay);
        }

        private void HideBlockedPlacement()
        {
            m_FeedbackBlockedPlacement.DOKill();
            m_FeedbackBlockedPlacement.DOFade(0f, 0.2f);
        }

        private void OnDestroy()
        {
            // Only the GameManager subscription is removed here; the Unity bool check skips it
            // once the manager object is gone.
            if (SingletonMonoBehaviour<GameManager>.Instance)
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Behave;
        }
        #endregion

        #region METHODS
        private void Behave(State state)
        {
            // Leaving PAUSE or RUN_INFO changes nothing, so returning from an overlay does not
            // rerun the per-state effects below.
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.PAUSE) return;
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.RUN_INFO) return;

            if (state == State.BOARD_PLACEMENT)
            {
                // The formation phase clears the starting piece and the power-used mark; tiles
                // barred from formation show the overlay after 3 s.
                StartingPiece = null;
                m_PowerUsed = false;

                if (!CanBeUsedForFormation)
                    ShowBlockedPlacement(3);
            }
            else if (state == State.WIN)
            {
                m_PowerUsed = false;
                // A win removes a curse: flags and power components are cleared, a
                // DefaultTilePower is restored, and the curse particles play.
                if (IsCursed)
                {
                    Reset();
                    TurnToDefault();
                    m_TileVisual.DefaultAnimation();
                    m_PS_CurseDisappear.Play();
                }
            }
            else if (state == State.SHOP)
            {
                // In the shop the overlay appears after 1 s instead of 3.
                if (!CanBeUsedForFormation)
                    ShowBlockedPlacement(1f);
            }
            else if (state != State.PAUSE && state != State.RUN_INFO)
            {
                // Entering PAUSE or RUN_INFO keeps the overlay as it is; every other state hides
                // it.
                HideBlockedPlacement();
            }

            // Board tiles stop here; only stock tiles take part in the wheel-game highlight.
            if (IsStock == false)
                return;

            if (state == State.WHEEL_GAME)
            {
                // Highlight on entering WHEEL_GAME and UnHighlight on leaving it must stay paired,
                // or the sorting orders drift by 100 each time.
                Highlight();
            }
            else if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.WHEEL_GAME)
            {
                UnHighlight();
            }
        }

        private void Highlight()
        {
            m_StockVisualPoint.sortingOrder += 100;
            m_Cursor.sortingOrder += 100;
        }

        private void UnHighlight()
        {
            m_StockVisualPoint.sortingOrder -= 100;
            m_Cursor.sortingOrder -= 100;
        }

        private void Update()
        {
            // The offset is drawn fresh each frame around zero rather than added to the last one,
            // so the container never wanders.
            if (IsShaking)
            {
                m_Container.transform.localPosition = Vector3.zero + new Vector3(
                    Random.Range(-m_ShakeIntensity, m_ShakeIntensity), 
                    Random.Range(-m_ShakeIntensity, m_ShakeIntensity));
            }

            if (m_CursorEnabled)
            {
                // PingPong over Time.time/20 runs from 0 to 0.05 and back every 2 s, so the scale
                // swings between 0.35 and 0.40, or between 0.525 and 0.6 with the gamepad
                // multiplier of 1.5.
                m_Cursor.transform.localScale = Vector3.one * (Mathf.PingPong(Time.time / 20, 0.05f) + 0.35f) * m_CursorSize;
            }
        }

        public void EnableCursor()
        {
            m_CursorEnabled = true;
            m_Cursor.DOKill();
            m_Cursor.DOFade(1, 0.2f);
        }
        public void DisableCursor()
        {
            // A zero-duration fade hides the cursor at once; its scale stays where the pulse left
            // it.
            m_CursorEnabled = false;
            m_Cursor.DOKill();
            m_Cursor.DOFade(0, 0);
        }
        /// <summary>
        /// Each feedback sprite is driven only by its alpha; the DOKill before every fade means the
        /// last call's target is the one that holds.
        /// </summary>
        public void ShowCurrentTile()
        {
            m_Feedback_Current_Sprite.DOKill();
            m_Feedback_Current_Sprite.DOFade(1, 0.2f);
        }
        public void HideCurrentTile()
        {
            m_Feedback_Current_Sprite.DOKill();
            m_Feedback_Current_Sprite.DOFade(0, 0.2f);
        }

        public void ShowMovement()
        {
            // SelectableTile is set together with the highlight, so move feedback and
            // selectability stay in step.
            SelectableTile = true;

            m_FeedbackSprite.DOKill();
            m_FeedbackSprite.DOFade(1, 0.2f);

        }

        public void HideMovement()
        {
            SelectableTile = false;

            m_FeedbackSprite.DOKill();
            m_FeedbackSprite.DOFade(0, 0.2f);
        }

        public void TurnToDefault()
        {
            // DefaultTilePower is not among the components Reset destroys, so an existing one is
            // reused; no OnModifyTile event is raised.
            Reset();
            // Replacing Default Power
            TilePower = GetComponent<DefaultTilePower>() ? GetComponent<DefaultTilePower>() : gameObject.AddComponent<DefaultTilePower>();
            TileVisual.DefaultAnimation();
        }

        /// <summary>
        /// Unlike the other TurnTo methods, this one raises no OnModifyTile event; showAnimation
        /// and pieceBehaviour go straight to the visual.
        /// </summary>
        [ContextMenu("Turn To Shield")]
        public void TurnToShield(bool showAnimation = true, BasePieceBehaviour pieceBehaviour = null)
        {
            Reset();
            m_IsProtection = true;
            TilePower = gameObject.AddComponent<ShieldTilePower>();

            TileVisual.ShieldAnimation(showAnimation, pieceBehaviour);
        }

        [ContextMenu("Turn To Gold")]
        public void TurnToGold(bool showAnimation = true, BasePieceBehaviour pieceBehaviour = null)
        {
            Reset();
            m_IsGolden = true;
            TilePower = gameObject.AddComponent<GoldTilePower>();

            TileVisual.GoldAnimation(showAnimation, pieceBehaviour);
            // Listeners on TileManager hear of the change after the visual has started.
            SingletonMonoBehaviour<TileManager>.Instance.OnModifyTile?.Invoke();
        }

        [ContextMenu("Turn To Benediction")]
        public void TurnToBenediction(bool showAnimation = true, BasePieceBehaviour pieceBehaviour = null)
        {
            Reset();
            m_IsBenediction = true;
            TilePower = gameObject.AddComponent<BenedictionTilePower>();

            TileVisual.BenedictionAnimation(showAnimation, pieceBehaviour);
            SingletonMonoBehaviour<TileManager>.Instance.OnModifyTile?.Invoke();
        }

        [ContextMenu("Turn To Hunter")]
        public void TurnToHunter(bool showAnimation = true, BasePieceBehaviour pieceBehaviour = null)
        {
            Reset();
            IsHunter = true;
            TilePower = gameObject.AddComponent<HunterTilePower>();

            TileVisual.HunterAnimation(showAnimation, pieceBehaviour);
            SingletonMonoBehaviour<TileManager>.Instance.OnModifyTile?.Invoke();
        }
        public void TurnToPhantom(bool showAnimation = true, BasePieceBehaviour pieceBehaviour = null)
        {
            Reset();
            IsPhantom = true;
            TilePower = gameObject.AddComponent<PhantomTilePower>();

            TileVisual.PhantomAnimation(showAnimation, pieceBehaviour);
            SingletonMonoBehaviour<TileManager>.Instance.OnModifyTile?.Invoke();
        }

        [ContextMenu("CURSE")]
        public void Curse()
        {
            TurnToCursed(true, m_Piece);
        }

        public void TurnToCursed(bool showAnimation = true, BasePieceBehaviour pieceBehaviour = null)
        {
            // The sound plays before Reset, so it is heard even when the tile was already cursed.
            AudioManager.Play(AudioEvents.S_CursedTIle_Appear, false, Random.Range(0.9f, 1.2f));

            Reset();
            IsCursed = true;
            TilePower = gameObject.AddComponent<CursedTilePower>();

            TileVisual.CurseAnimation(showAnimation, pieceBehaviour);
            SingletonMonoBehaviour<TileManager>.Instance.OnModifyTile?.Invoke();
        }

        /// <summary>
        /// Clears PowerUsed and all six modification flags and destroys any matching power
        /// component. Unity defers Destroy to the end of the frame, so GetComponent can still
        /// return those components until then. TilePower, DefaultTilePower and the visuals are left
        /// untouched.
        /// </summary>
        private void Reset()
        {
            // Reset Powers
            m_PowerUsed = false;
            m_IsGolden = false;
            if (GetComponent<GoldTilePower>())
                Destroy(GetComponent<GoldTilePower>());

            m_IsProtection = false;
            if (GetComponent<ShieldTilePower>())
                Destroy(GetComponent<ShieldTilePower>());

            m_IsBenediction = false;
            if (GetComponent<BenedictionTilePower>())
                Destroy(GetComponent<BenedictionTilePower>());

            IsHunter = false;
            if (GetComponent<HunterTilePower>())
                Destroy(GetComponent<HunterTilePower>());

            IsPhantom = false;
            if (GetComponent<PhantomTilePower>())
                Destroy(GetComponent<PhantomTilePower>());

            IsCursed = false;
            if (GetComponent<CursedTilePower>())
                Destroy(GetComponent<CursedTilePower>());
        }

        public bool IsThreatenedBy(BasePieceBehaviour piece)
        {
            // Pawns threaten only their capture squares from GetEatPlaces, not the tiles they can
            // move to; every other piece threatens all of GetTilesAvailable.
            if (piece.GetComponent<PawnPieceBehaviour>())
                return piece.GetComponent<PawnPieceBehaviour>().GetEatPlaces().Contains(this);

            return piece.GetTilesAvailable().Contains(this);
        }
        #endregion

        #region CRUMBLE SECTION

        /// <summary>
        /// Setting IsShaking makes Update jitter the container until StopCrumble or Fall clears it.
        /// </summary>
        [ContextMenu("SHAKE")]
        public void Crumble()
        {
            IsShaking = true;
            TileVisual.ShakingEffect();
        }

        [ContextMenu("STOP SHAKE")]
        public void StopCrumble()
        {
            m_Container.transform.localPosition = Vector3.zero;
            IsShaking = false;
            TileVisual.StopShakingEffect();
        }

        [ContextMenu("FALL")]
        public void Fall()
        {
            // The sound waits for FlowManager's FallingTileDelay, while the state changes and
            // visuals below happen at once.
            AudioManager.Play(AudioEvents.FallingTile, false, Random.Range(0.9f, 1.2f), delay: SingletonMonoBehaviour<FlowManager>.Instance.FallingTileDelay);

            // The shake is stopped and the container recentred before the fall, so the visual
            // starts from rest.
            m_Container.transform.localPosition = Vector3.zero;
            IsShaking = false;
            HasFell = true;

            TileVisual.Fall();
            TileVisual.StopShakingEffect();
        }

        [ContextMenu("RE-APPEAR")]
        public void ReAppear()
        {
            // Clearing HasFell is the only state change; the rest is done by TileVisual.ReAppear.
            HasFell = false;

            TileVisual.ReAppear();
        }

        #endregion

        #region WAVE SECTION

        public void PushDownEffect()
        {
            // Killing first drops an unfinished push. The tile dips to 0.2 units below rest
            // between 0.3 and 0.4 s, then returns to zero between 0.7 and 1.2 s.
            m_Container.DOKill();
            m_Container.DOLocalMove(Vector3.up * -0.2f, 0.1f).SetDelay(0.3f).SetEase(Ease.OutBack);
            m_Container.DOLocalMove(Vector3.zero, 0.5f).SetDelay(0.7f).SetEase(Ease.OutBack);
        }

        #endregion

        #region FEEDBACK EFFECT

        /// <summary>
        /// Target alphas differ per overlay: 1 for endangered and movement, 0.5 for occupied, 0.6
        /// for possible, and 0.9 for blocked.
        /// </summary>
        public void ShowEndangerTiles()
        {
            m_FeedbackEnemyTile.DOKill();
            m_FeedbackEnemyTile.DOFade(1, 0.2f);

        }

        public void HideEndangerTiles()
        {
            m_FeedbackEnemyTile.DOKill();
            m_FeedbackEnemyTile.DOFade(0, 0.2f);
        }

        public void ShowOccupiedTiles()
        {
            m_FeedbackEnemyTileOccupied.DOKill();
            m_FeedbackEnemyTileOccupied.DOFade(0.5f, 0.2f);

        }

        public void HideOccupiedTiles()
        {
            m_FeedbackEnemyTileOccupied.DOKill();
            m_FeedbackEnemyTileOccupied.DOFade(0, 0.2f);
        }

        public void ShowPossibleTile()
        {
            m_FeedbackCanMoveHere.DOKill();
            m_FeedbackCanMoveHere.DOFade(0.6f, 0.2f);

        }

        public void HidePossibleTile()
        {
            m_FeedbackCanMoveHere.DOKill();
            m_FeedbackCanMoveHere.DOFade(0, 0.2f);
        }

        #endregion

        #region TUTORIAL METHODS
        public void Tutorialize()
        {
            // The flag and the tutorial visual change together; Untutorialize reverses both.
            IsTutorial = true;
            m_TileVisual.ShowTutorial();
        }

        public void Untutorialize()
        {
            IsTutorial = false;
            m_TileVisual.HideTutorial();

        }

        #endregion

        #region TILE BEHAVIOUR
        public int GetWidth()
        {
            return m_WidthIndex;
        }

        #region WAVE BEHAVIOUR
        public TileWaveBehaviour GetWaveBehaviour()
        {
            return m_WaveBehaviour;
        }
        #endregion

        public void InitializePowerUsed()
        {
            // The first matching flag wins, in the order Benediction, Gold, Phantom, Shield,
            // Hunter; cursed or unmodified tiles pass NULL. PowerUsed itself is not set here.
            TileType type = TileType.NULL;
            if (IsBenediction)
            {
                type = TileType.BENEDICTION;
            }
            else if (IsGolden)
            {
                type = TileType.GOLD;
            }
            else if (IsPhantom)
            {
                type = TileType.PHANTOM;
            }
            else if (IsProtection)
            {
                type = TileType.SHIELD;
            }
            else if (IsHunter)
            {
                type = TileType.HUNTER;
            }

            TileVisual.ExhaustTile(type);
        }

        public List<TileBehaviour> GetNeighbourTiles()
        {
            List<TileBehaviour> ret = new List<TileBehaviour>();

            // Bit 6 gives mask 64, so only colliders on layer 6 are hit.
            int tileLayermask = 1 << 6; // Tile

            List<Vector2> directions = new List<Vector2>()
            {
                Vector2.down,
                Vector2.up,
                Vector2.right,
                Vector2.left
            };

            foreach (Vector2 direction in directions)
            {
                // Each cast starts one world unit from this tile, so neighbours are expected about
                // one unit apart.
                RaycastHit2D hitTile = Physics2D.Raycast((Vector2)transform.position + direction, Vector3.forward, 1f, tileLayermask);

                if (hitTile.collider != null)
                {
                    TileBehaviour tile = hitTile.transform.GetComponent<TileBehaviour>();
                    // Stock tiles and empty tiles are skipped, so the list holds only occupied
                    // board neighbours, up to four.
                    if (!tile.IsStock && tile.Piece)
                        ret.Add(tile);
                }
            }

            return ret;
        }
        #endregion

        #region HANDLE CONTROLLER METHODS

        private void HandleControlSchemeChanged(EControlScheme controlScheme)
        {
            if (controlScheme == EControlScheme.Gamepad)
                m_CursorSize = 1.5f;
            else
                m_CursorSize = 1;
        }

        #endregion
    }
}
