/*
 * Drives one chess piece on a Unity board: its state fields, selling, sorting order, and its
 * tweened select, move and release animations. At Start the piece subscribes its Behave handler to
 * game state changes, which records the starting tile when play begins, handles the win and menu
 * states, and raises or lowers stock pieces' sorting order around the wheel game. On a win,
 * CO_ResetPosition sends the piece, or a fresh pawn replacing a promoted piece, back under its
 * starting tile and queues it with the piece manager. Subclasses supply the movement rules through
 * GetTilesAvailable and GetOccupiedTiles.
 */
namespace Sytavio.CHE
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using DG.Tweening;
    using Sytavio.Module.Audio;
    using Sytavio.Core;
    using Sytavio.Audio;
    using Sytavio.Widgets;
    
    /// <summary>
    /// Base class for board pieces; subclasses supply the tile queries and this class handles
    /// selling, sorting order and animation.
    /// </summary>
    public abstract class BasePieceBehaviour : MonoBehaviour
    {
        // COMPONENTS
        [SerializeField] private PieceColor m_PieceColor;
        [SerializeField] private PieceHierarchy m_PieceHierarchy;
        [SerializeField] private PieceType m_Type;
        [field: HeaderAttribute("> Transform"), SerializeField] protected Transform m_PieceVisual;
        [SerializeField] private TileBehaviour m_CurrentTile;
        [SerializeField] private bool m_IsDead;
        public bool IsDead { get => m_IsDead; set => m_IsDead = value; }
        [SerializeField] private bool m_ShouldFindItsOwnStartingPiece;
        [SerializeField] protected SpriteRenderer m_Renderer;
        [SerializeField] protected ParticleSystem m_Particle;
        [HeaderAttribute("> References"), SerializeField] protected PieceModifier m_Modifier;
        [SerializeField] protected PieceEnemyModifier m_EnemyAbilityModifier;
        [SerializeField] protected PieceVisualEffect m_VisualEffect;
        [SerializeField] protected FloatingTextSpawner m_TextSpawner;
        [SerializeField] protected PieceInfoDisplayer m_InfoDisplayer;
        [SerializeField] protected Transform[] m_Neighbour;
        [field: SerializeField] protected Collider2D m_Collider;
        protected SpriteRenderer m_HighlightRenderer;  
        [field: HeaderAttribute("> Shiny Effect"), SerializeField] protected SpriteMask m_Mask;   
        [SerializeField] protected GameObject m_ShinyEffect;
        [SerializeField] protected Transform m_ShinyEffectStartPosition;
        [SerializeField] protected Transform m_ShinyEffectEndPosition;

        [field: HeaderAttribute("> Boss Effect"), SerializeField] protected ParticleSystem m_GeishaRevealParticleSystem;
        [field: SerializeField] protected GameObject m_GeishaFan;
        [field: SerializeField] protected SpriteRenderer m_GeishaFanRenderer;
        
        /// <summary>
        /// True while the visual is at rest; SelectionAnimation clears it and the end of
        /// ReleaseAnimation or MoveAnimation sets it again.
        /// </summary>
        [SerializeField] private bool m_IsOnPosition = true;

        protected TileBehaviour m_StartingTile;

        [field: HeaderAttribute("> Settings"), SerializeField] private bool m_InStock;
        /// <summary>
        /// Orders used at rest and while selected; in WHEEL_GAME the setters add 100, so the
        /// defaults give 110 and 120.
        /// </summary>
        [SerializeField] protected int m_DefaultOrderInLayer = 10;
        [SerializeField] protected int m_SelectedOrderInLayer = 20;
        [HeaderAttribute("> Threaten"), SerializeField] private ThreatenerBehaviour m_ThreatenBehaviour;
        [HeaderAttribute("> Chaos"), SerializeField] private ParticleSystem PS_Chaos_Nope;

        /// <summary>
        /// Base scale of the visual, captured in Start; the squash tweens scale from it, so it
        /// stays zero until Start runs.
        /// </summary>
        private Vector3 m_VisualScale = Vector3.zero;

        public PieceColor PieceColor { get => m_PieceColor; set => m_PieceColor = value; }
        public PieceHierarchy PieceHierarchy { get => m_PieceHierarchy; set => m_PieceHierarchy = value; }
        public Transform PieceVisual { get => m_PieceVisual; set => m_PieceVisual = value; }
        public bool InStock { get => m_InStock; set => m_InStock = value; }
        public TileBehaviour StartingTile { get => m_StartingTile; set => m_StartingTile = value; }

        /// <summary>
        /// With realType false, a white pawn reports ROOK while the gambit manager's
        /// MinirookActivated is on; with realType true the serialized type is returned unchanged.
        /// </summary>
        public PieceType GetPieceType(bool realType = false)
        {
            if (realType) return m_Type;
            if (m_Type == PieceType.PAWN && PieceColor == PieceColor.WHITE & SingletonMonoBehaviour<GambitManager>.Instance.MinirookActivated) return PieceType.ROOK;
            else return m_Type;
            
        }
        
        public FloatingTextSpawner TextSpawner { get => m_TextSpawner; set => m_TextSpawner = value; }
        public PieceVisualEffect VisualEffect { get => m_VisualEffect; set => m_VisualEffect = value; }
        public bool ShouldFindItsOwnStartingPiece { get => m_ShouldFindItsOwnStartingPiece; set => m_ShouldFindItsOwnStartingPiece = value; }

        public SpriteRenderer Renderer { get => m_Renderer; set => m_Renderer = value; }

        public TileBehaviour CurrentTile { get => m_CurrentTile; set => m_CurrentTile = value; }
        public PieceInfoDisplayer InfoDisplayer { get => m_InfoDisplayer; set => m_InfoDisplayer = value; }
        public PieceEnemyModifier EnemyAbilityModifier { get => m_EnemyAbilityModifier; set => m_EnemyAbilityModifier = value; }
        public PieceModifier Modifier { get => m_Modifier; set => m_Modifier = value; }

        public ThreatenerBehaviour ThreatenBehaviour { get => m_ThreatenBehaviour; set => m_ThreatenBehaviour = value; }

        public Action OnMove;
        public Action OnPlaceOnBoardInGame;
        /// <summary>
        /// Receives the new sorting order after each change made by the order helpers below.
        /// </summary>
        public Action<int> OnChangeOrderInLayer;
        public bool IsOnPosition { get => m_IsOnPosition; set => m_IsOnPosition = value; }

        [HeaderAttribute("> Sell"), SerializeField] private UIFillController m_SellFillController;
        public UIFillController SellFillController { get => m_SellFillController; set => m_SellFillController = value; }

        protected List<TileBehaviour> m_OccupiedTiles = new List<TileBehaviour>();

        /// <summary>
        /// Handle for the delayed order reset, kept so that Behave can stop it when the wheel game
        /// starts.
        /// </summary>
        private Coroutine m_CoroutineSortOrderModifier;

        #region Unity Methods
        /// <summary>
        /// Awake runs before Start, so these lookups replace any serialized references before Start
        /// uses them.
        /// </summary>
        private void Awake()
        {
            Modifier = GetComponent<PieceModifier>();
            EnemyAbilityModifier = GetComponent<PieceEnemyModifier>();
            m_SellFillController = GetComponentInChildren<UIFillController>();
                
        }

        private void Start()
        {
            // The collider stays off until CO_Initialize turns it on 0.6 seconds later, so the
            // piece cannot be clicked while it is still appearing.
            m_Collider.enabled = false;
            m_VisualScale = PieceVisual.transform.localScale;
            // The highlight renderer must be the first child of the visual; it copies the main
            // sprite so the fade in HighlightEffect shows the same shape.
            m_HighlightRenderer = PieceVisual.GetChild(0).GetComponent<SpriteRenderer>();
            m_HighlightRenderer.sprite = Renderer.sprite;
            VisualEffect = GetComponent<PieceVisualEffect>();
            // All three subscriptions made here are removed in OnDestroy.
            GameManager.Instance.onStateChanged += Behave;
            GameManager.Instance.OnBackToMenuFromPause += DestroyEffect;
            InterfaceManager.Instance.OnQuickRestart += DestroyEffect;
            StartCoroutine(CO_Initialize(0.6f));
           
            //Sprite Render is on wheel game if instock
           
                if (GameManager.Instance.CurrentState == State.WHEEL_GAME) HighlightSortingOrder();
            // During board placement, black pieces show the fan while the Geisha boss is active;
            // Behave fades it out when play starts.
            if (BossManager.Instance.Geisha) 
                if(m_PieceColor == PieceColor.BLACK)
                    if(GameManager.Instance.CurrentState == State.BOARD_PLACEMENT)
                    m_GeishaFan.SetActive(true);
        }

        private void OnEnable()
        {
            GameplayObjectsCache.Publish(this);
        }

        private void OnDisable()
        {
            GameplayObjectsCache.Unpublish(this);
        }

        IEnumerator CO_Initialize(float delay)
        {
            yield return new WaitForSeconds(delay);

            m_Collider.enabled = true;
        }

        private void OnDestroy()
        {
            // Each manager is checked before use because Unity's bool conversion is false for
            // destroyed objects, which can happen during scene teardown.
            if(GameManager.Instance) 
            {
                GameManager.Instance.OnBackToMenuFromPause -= DestroyEffect;
                GameManager.Instance.onStateChanged -= Behave;
            }

            if(SingletonMonoBehaviour<PieceManager>.Instance)
                PieceManager.Instance.UnregisterPiece(this);

            if(InterfaceManager.Instance)
                InterfaceManager.Instance.OnQuickRestart -= DestroyEffect;
        }

        #endregion

        /// <summary>
        /// Debug helper from the inspector context menu; it calls GetTilesAvailable twice, once for
        /// the count and once for the listing.
        /// </summary>
        [ContextMenu("GET TILE COUNT")]
        public void GetTileAvailableCount()
        {
            Debug.Log("TILE AVAILABLE : " + GetTilesAvailable().Count.ToString());
            int index = 0;
            foreach(TileBehaviour t in GetTilesAvailable())
            {
                Debug.Log(index.ToString() + " - " + t.name);
                index++;
            }
        }


        /// <summary>
        /// Checks run in order: chaos mode or a chaos modifier blocks the sale with a cancel sound,
        /// a refusal from SellManager.CanSell shows the last-piece text, and otherwise the piece
        /// pays out and is destroyed.
        /// </summary>
        public void Sell()
        {
            if(ChaosModeManager.Instance.ChaosModeActive || Modifier.IsChaos)
            {
                AudioManager.Play(AudioEvents.Cancel);
                PS_Chaos_Nope.Play();
                return;
            }

            if(!SingletonMonoBehaviour<SellManager>.Instance.CanSell()) 
            {
                SpawnLastPieceFeedback();
                return;
            }

            // A normal piece always pays its price with a coin animation; a phantom pays only when
            // its price is above zero and plays its own sound and a vanish particle at its current
            // tile.
            if (!Modifier.IsPhantom)
            {
               
                int amount = SingletonMonoBehaviour<SellManager>.Instance.GetSellPrice(this);
                SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(transform, amount);
                SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(amount);

                AudioManager.Play(AudioEvents.Sell, pitch: UnityEngine.Random.Range(0.9f, 1.1f));
            }
            else
            {
                int amount = SingletonMonoBehaviour<SellManager>.Instance.GetSellPrice(this);
                if(amount > 0)
                {
                    SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(amount);
                    SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(transform, amount);
                }

                AudioManager.Play(AudioEvents.PhantomPieceSell, pitch: UnityEngine.Random.Range(0.9f, 1.1f));
                Instantiate(SingletonMonoBehaviour<PhantomPieceManager>.Instance.ParticlePhantomDisappear, m_CurrentTile.transform.position, Quaternion.identity);
            }

            // Listeners run before Destroy, and Unity destroys the object only at the end of the
            // frame, so they can still read this piece.
            SingletonMonoBehaviour<SellManager>.Instance.OnSellPiece?.Invoke(this);

            SingletonMonoBehaviour<BuildBalanceManager>.Instance.IncreaseGambitInfluence(Gambit_Focus.PIECE_SELLER, 0.05f);
            Destroy(gameObject);
        }

        public void SpawnLastPieceFeedback()
        {
            TextSpawner.Spawn((string)SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["sell"]["last-piece"]);
        }

        /// <summary>
        /// The stored handle lets Behave stop this coroutine before it resets the order during the
        /// wheel game.
        /// </summary>
        public void ChangeOrderEffect(float delay)
        {
            m_CoroutineSortOrderModifier = StartCoroutine(CO_ChangeOrderInLayerEffect(delay));
        }

        /// <summary>
        /// Puts the visual at a fixed order of 21 for the delay, then restores the default order
        /// without the wheel-game offset.
        /// </summary>
        IEnumerator CO_ChangeOrderInLayerEffect(float delay)
        {
            SpriteRenderer render = PieceVisual.GetComponent<SpriteRenderer>();
            render.sortingOrder = 21;

            yield return new WaitForSeconds(delay);

            render.sortingOrder = m_DefaultOrderInLayer;
            OnChangeOrderInLayer?.Invoke(render.sortingOrder);
        }
        
        /// <summary>
        /// Put the order of the piece in layer to be on the board
        /// </summary>
        public void SetVisualOnFirstPlace()
        {
            SpriteRenderer render = PieceVisual.GetComponent<SpriteRenderer>();
            int value = 0;
            if (GameManager.Instance.CurrentState == State.WHEEL_GAME) value = 100;
            render.sortingOrder = m_SelectedOrderInLayer + value;
            OnChangeOrderInLayer?.Invoke(render.sortingOrder);
        }
        /// <summary>
        /// Same as SetVisualOnFirstPlace but with the default order, giving 10 normally or 110 in
        /// WHEEL_GAME with the shipped values.
        /// </summary>
        public void SetVisualOnDefault()
        {
            SpriteRenderer render = PieceVisual.GetComponent<SpriteRenderer>();
            int value = 0;
            if (GameManager.Instance.CurrentState == State.WHEEL_GAME) value = 100;
            render.sortingOrder = m_DefaultOrderInLayer + value;
            OnChangeOrderInLayer?.Invoke(render.sortingOrder);
        }

        public abstract List<TileBehaviour> GetTilesAvailable();
        public abstract List<TileBehaviour> GetOccupiedTiles();

        #region VISUAL
        public void CantMoveFeedback()
        {
            VisualEffect.CantMoveFeedback();
        }

        public void TrapFeedback()
        {
            VisualEffect.TrapFeedback();
        }
        #endregion

        #region LOGIC POSITION & VISUAL
        
        /// <summary>
        /// Handles every game state change; all work is skipped when coming back from PAUSE or
        /// RUN_INFO, so leaving a pause does not replay a transition.
        /// </summary>
        protected void Behave(State state) {            

            if (GameManager.Instance.PreviousState == State.PAUSE) return;
            if (GameManager.Instance.PreviousState == State.RUN_INFO) return;

            if (state == State.BOARD_PLACEMENT) StartingTile = null;

            // Only the first move from placement into play records the starting tile, which
            // CO_ResetPosition later needs to return the piece.
            if (state == State.INGAME && GameManager.Instance.PreviousState == State.BOARD_PLACEMENT)
            {
                if (Modifier.IsGlitching) Modifier.RemoveGlitchEffect();

                if(m_PieceColor == PieceColor.BLACK)
                {
                    if(BossManager.Instance.Geisha)
                    {
                        m_GeishaFanRenderer.DOFade(0, 0.3f);
                        m_GeishaRevealParticleSystem.Play();
                        Destroy(m_GeishaFan, 2f);
                    }
                }

                // Stock pieces get no starting tile and leave here, so they are not tied to a
                // board tile.
                if (InStock)
                {
                    StartingTile = null;
                    return;
                }

                //We do the Raycast to be sure the tile under this piece is the right one...
                int mask = (1 << 6);
                // Casts from the current tile's position along the forward axis for up to 20
                // units, hitting only physics layer 6; the hit tile becomes the starting tile and
                // points back at this piece.
                RaycastHit2D hit = Physics2D.Raycast(CurrentTile.transform.position, Vector3.forward, 20, mask);
                if (hit.transform)
                {
                    if (hit.transform.GetComponent<TileBehaviour>())
                    {
                        StartingTile = hit.transform.GetComponent<TileBehaviour>();
                        StartingTile.StartingPiece = this;
                    }
                    else
                    {
                        Debug.LogError("THIS IS NOT POSSIBLE");
                    }
                }
                else
                {
                    Debug.LogError("BUG CATCHED");
                }
            }

            // On a win the piece's status is reset and it goes back to its start after 1 second,
            // or after the flow manager's replacement delay in crumble mode.
            if (state == State.WIN)
            {
                Modifier.ResetStatus();
                float delay = 1f;
                if (CrumbleManager.Instance.CrumbleMode)
                    delay = FlowManager.Instance.PieceReplacementDelay;
                
                StartCoroutine(CO_ResetPosition(delay));
            }

            if ((state == State.MENU) || (state == State.PIECE_SELECTION)) DestroyEffect();

            //Sprite Render is on wheel game if instock
            if (!InStock) return;
                if (state == State.WHEEL_GAME)
                {
                    if (m_CoroutineSortOrderModifier != null) StopCoroutine(m_CoroutineSortOrderModifier);
                    HighlightSortingOrder();
                }
                else if (GameManager.Instance.PreviousState == State.WHEEL_GAME) UnHighlightSortingOrder();

        }

        private void DestroyEffect()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Lowers a stock piece's order by 100, undoing HighlightSortingOrder; other pieces are
        /// left unchanged.
        /// </summary>
        void UnHighlightSortingOrder()
        {
            if (InStock)
            {
                Renderer.sortingOrder -= 100;
            }
        }

        void HighlightSortingOrder()
        {
            if (InStock)
            {
                Renderer.sortingOrder += 100;
            }
        }

        /// <summary>
        /// Stock pieces return at once; the others need StartingTile set, which happens when play
        /// starts from board placement.
        /// </summary>
        protected IEnumerator CO_ResetPosition(float delay)
        {
            if (InStock) yield break;

            yield return new WaitForSeconds(delay);
            
            // A promoted piece is replaced by a new white pawn from the library, placed under the
            // starting tile, registered, and given the same starting tile and flag.
            if(Modifier.IsPromoted)
            {
                BasePieceBehaviour newPawn = Instantiate(SingletonMonoBehaviour<Library>.Instance.GetPiece(PieceType.PAWN, PieceColor.WHITE), transform.position, Quaternion.identity, StartingTile.PlaceToPutPieces);
                newPawn.VisualEffect.BackFromPromotionEffect();
                newPawn.GetComponent<PieceApparitionEffect>().LaunchAnimationAtStart = false;
                newPawn.StartingTile = StartingTile;
                newPawn.ShouldFindItsOwnStartingPiece = ShouldFindItsOwnStartingPiece;
                PieceManager.Instance.RegisterPiece(newPawn);

                // Gold is checked before phantom, so a piece with both passes only gold to the
                // pawn.
                if (Modifier.IsGolden) //Modifier IS IMPORTANT for the balance of the game
                {
                    newPawn.Modifier.TurnToGold();
                    newPawn.VisualEffect.TurnToGold();
                }
                else if (Modifier.IsPhantom)
                {
                    newPawn.Modifier.TurnToPhantom();
                    newPawn.VisualEffect.TurnToPhantom();
                }

                newPawn.transform.parent = StartingTile.PlaceToPutPieces;
                PieceManager.Instance.QueueReset(newPawn);
                // The promoted piece is destroyed, and only the replacement pawn is queued for
                // reset.
                Destroy(gameObject);
                yield break;
            }
            
            transform.parent = StartingTile.PlaceToPutPieces;
            PieceManager.Instance.QueueReset(this);
        }

        private void SetStartingTileAsThis() {

            StartingTile.Piece = this;
        }
        #endregion

        #region Animations
        /// <summary>
        /// The earlier tweens are killed and the visual is snapped to zero so a new lift does not
        /// fight an old one; the squash multiplies by the x scale only, so scale (2,2,2) tweens to
        /// (1.8,2.2,2) before returning.
        /// </summary>
        public void SelectionAnimation()
        {
            IsOnPosition = false;
            int value = 0;
                if (GameManager.Instance.CurrentState == State.WHEEL_GAME) value = 100;

            Renderer.sortingOrder = m_SelectedOrderInLayer + value;

            OnChangeOrderInLayer?.Invoke(Renderer.sortingOrder);
            PieceVisual.DOKill();
            PieceVisual.localPosition = Vector3.zero;
            PieceVisual.DOLocalMove(Vector3.up * 0.4f, 0.2f);
            PieceVisual.DOScale(new Vector3(0.9f, 1.1f, 1) * m_VisualScale.x, 0.15f);
            PieceVisual.DOScale(m_VisualScale, 0.15f).SetDelay(0.15f);
        }

        /// <summary>
        /// Uses the move animation, so the order reset and IsOnPosition are handled by
        /// MoveAnimation.
        /// </summary>
        public void AIUnselect()
        {
            MoveAnimation();
        }
            
        /// <summary>
        /// Like SelectionAnimation, but with no wheel-game offset, no order event and no change to
        /// IsOnPosition.
        /// </summary>
        public void AISelect()
        {
            Renderer.sortingOrder = m_SelectedOrderInLayer;
            PieceVisual.DOKill();
            PieceVisual.localPosition = Vector3.zero;
            PieceVisual.DOLocalMove(Vector3.up * 0.4f, 0.2f);
            PieceVisual.DOScale(new Vector3(0.9f, 1.1f, 1) * m_VisualScale.x, 0.15f);
            PieceVisual.DOScale(m_VisualScale, 0.15f).SetDelay(0.15f);
        }

        /// <summary>
        /// Timeline: drop to rest in 0.1s and reset the order, squash 1.2 by 0.8 from 0.1s, restore
        /// scale from 0.25s, then set IsOnPosition at 0.4s.
        /// </summary>
        public void ReleaseAnimation()
        {
            PieceVisual.DOKill();
            
            PieceVisual.DOLocalMove(Vector3.zero, 0.1f).OnComplete(ResetOrderInLayer);
            PieceVisual.DOScale(new Vector3(1.2f, 0.8f, 1) * m_VisualScale.x, 0.15f).SetDelay(0.1f);
            PieceVisual.DOScale(m_VisualScale, 0.15f).SetDelay(0.25f).OnComplete(SetOnPosition);
            AudioManager.Play(AudioEvents.DropChessPiece, pitch: UnityEngine.Random.Range(0.9f, 1.1f)); 
        }

        private void SetOnPosition() {

            IsOnPosition = true;
        }

        private void ResetOrderInLayer()
        {
            int value = 0;
                if (GameManager.Instance.CurrentState == State.WHEEL_GAME) value = 100;

            Renderer.sortingOrder = m_DefaultOrderInLayer + value;
            OnChangeOrderInLayer?.Invoke(Renderer.sortingOrder);
        }

        /// <summary>
        /// Timeline: lift 0.8 in 0.1s, fall back with an InBack ease between 0.2s and 0.3s and
        /// reset the order, squash from 0.3s, restore from 0.45s, then set IsOnPosition at 0.6s.
        /// </summary>
        public void MoveAnimation()
        {
            PieceVisual.DOKill();

            PieceVisual.DOLocalMove(Vector3.up * 0.8f, 0.1f);
            PieceVisual.DOLocalMove(Vector3.zero, 0.1f).SetDelay(0.2f).SetEase(Ease.InBack).OnComplete(ResetOrderInLayer);
            AudioManager.Play(AudioEvents.DropChessPiece, pitch: UnityEngine.Random.Range(0.9f, 1.1f));
            if (m_Particle != null && m_Particle.gameObject != null)
                m_Particle.Play();

            PieceVisual.DOScale(new Vector3(1.2f, 0.8f, 1) * m_VisualScale.x, 0.15f).SetDelay(0.3f);
            PieceVisual.DOScale(m_VisualScale, 0.15f).SetDelay(0.45f).OnComplete(SetOnPosition);
        }

        /// <summary>
        /// After 0.8 seconds, lifts the visual and fades the highlight copy to full opacity over
        /// 0.65 seconds.
        /// </summary>
        public void HighlightEffect()
        {
            PieceVisual.DOLocalMove(Vector3.up * 0.8f, 0.65f).SetDelay(0.8f);
            m_HighlightRenderer.DOFade(1, 0.65f).SetDelay(0.8f);
        }

        /// <summary>
        /// Every time is divided by the flow manager's speed-up, so a factor of 2 gives a 0.4s
        /// delay and a 0.325s tween.
        /// </summary>
        public void HighlightEffectEnemy()
        {
            float speedUp = FlowManager.Instance.EnemyPromotionSpeedUp;
            PieceVisual.DOLocalMove(Vector3.up * 0.8f, 0.65f / speedUp).SetDelay(0.8f / speedUp);
            m_HighlightRenderer.DOFade(1, 0.65f / speedUp).SetDelay(0.8f / speedUp);
        }

        protected PieceColor GetOppositeColor()
        {
            // Any color other than BLACK gives BLACK.
            if (m_PieceColor == PieceColor.BLACK) return PieceColor.WHITE;

            return PieceColor.BLACK;
        }

        /// <summary>
        /// Casts 1 unit forward from each neighbour point on layer 6 and keeps only non-stock tiles
        /// that hold a piece, so the result is empty when no neighbour is occupied.
        /// </summary>
        public List<TileBehaviour> GetNeighbourTiles()
        {
            List<TileBehaviour> tiles = new List<TileBehaviour>();
            int mask = (1 << 6);
            foreach (Transform t in m_Neighbour)
            {
                RaycastHit2D hit = Physics2D.Raycast(t.position, Vector3.forward, 1f, mask);
                if (hit.collider != null)
                {
                    // Any collider hit on layer 6 must carry a TileBehaviour for this lookup to
                    // work.
                    TileBehaviour currentTile = hit.transform.GetComponent<TileBehaviour>();
                    if(!currentTile.IsStock && currentTile.Piece) tiles.Add(currentTile);
                }
            }

            return tiles;
        }

        [SerializeField] private GameObject m_CaptureParticleEffect;
        public void CaptureEffect()
        {
            Instantiate(m_CaptureParticleEffect, transform.position, Quaternion.identity);
        }
        
        /// <summary>
        /// Enables the sprite mask, finding it on the renderer if it is not set, so the sweep is
        /// clipped to the piece; after 0.3 seconds it slides from the start to the end point over 1
        /// second, then DisableShinyEffect hides it.
        /// </summary>
        public void ShinyEffect()
        {
            if (m_Mask == null) m_Mask = Renderer.GetComponent<SpriteMask>();

            m_Mask.enabled = true;

            m_ShinyEffect.transform.localPosition = m_ShinyEffectStartPosition.localPosition;
            m_ShinyEffect.SetActive(true);
            m_ShinyEffect.transform.DOLocalMove(m_ShinyEffectEndPosition.localPosition, 1).OnComplete(DisableShinyEffect).SetDelay(0.3f);
        }

        private void DisableShinyEffect()
        {
            m_ShinyEffect.SetActive(false);
            m_Mask.enabled = false;
        }
        #endregion
    }
}
