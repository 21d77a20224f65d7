/*
 * Gives an enemy piece a special role (boss, magician, crumbler, invoker or clock), recorded in
 * m_State and triggered by events on the turn, selection and wait managers. Each role method sets
 * the state, subscribes one handler, shows an icon and swaps the outline material, and OnDestroy
 * detaches every handler so a destroyed piece gets no more callbacks. Boss and clock lend
 * protection through the piece's PieceModifier until their end condition is met. Invoker and
 * crumbler pick random board tiles, retrying up to 100 times, to spawn a piece or crumble a tile.
 * Invoked pieces carry a flag that clears on the next player turn.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public class PieceEnemyModifier : MonoBehaviour
    {
        private BasePieceBehaviour m_Piece = null;
        /// <summary>
        /// Wait events remaining before the clock role ends; each ClockPower call takes one off,
        /// and the role ends when it reaches exactly zero, so the default 3 lasts three waits.
        /// </summary>
        [SerializeField] private int m_CurrentClockCounter = 3;

        private PieceState m_State = PieceState.NONE;
        /// <summary>
        /// Set on pieces spawned by an invoker and cleared by RemoveInvokerEffect on the next
        /// player turn.
        /// </summary>
        private bool m_HasBeenInvoked = false;

        #region GETTERS
        public bool IsBoss {  get { return CurrentState == PieceState.BOSS;  } }
        public bool IsMagician { get { return CurrentState == PieceState.MAGICIAN; } }
        public bool IsCrumbler { get { return CurrentState == PieceState.CRUMBLER; } }
        public bool IsInvoker { get { return CurrentState == PieceState.INVOKER; } }
        public bool IsClock { get { return CurrentState == PieceState.STASIS; } }


        public int CurrentClockCounter { get => m_CurrentClockCounter; set => m_CurrentClockCounter = value; }
        public PieceState CurrentState => m_State;
        public bool Invoked { get => m_HasBeenInvoked; set => m_HasBeenInvoked = value; }
        #endregion
        private void Awake()
        {
            m_Piece = GetComponent<BasePieceBehaviour>();
        }

        private void OnDestroy()
        {
            // Each manager is checked before unsubscribing because it may already be gone during
            // scene teardown.
            if (TurnManager.Instance)
            {
                TurnManager.Instance.OnPlayerTurn -= CheckIfShouldRemoveBoss;
                TurnManager.Instance.OnPlayerTurn -= RemoveInvokerEffect;
            }
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnPlacePieceOnBoardInGame -= MagicianPower;
                SelectionManager.Instance.OnCapture -= CrumblerPower;
            }
            if (WaitManager.Instance)
            {
                WaitManager.Instance.OnWait -= InvokerPower;
                // ClockPower is only detached while still in STASIS, because RemoveClockPower has
                // already unsubscribed it once the counter ran out.
                if (IsClock)
                    WaitManager.Instance.OnWait -= ClockPower;
            }
            // The shared crumbler flag is cleared only if this piece still holds the crumbler role
            // when destroyed.
            if (CrumbleManager.Instance && IsCrumbler)
            {
                CrumbleManager.Instance.CrumblerInGame = false;
            }
        }

        #region BOSS MANAGMENT

        /// <summary>
        /// ShowBossIcon also marks the piece protected, and CheckIfShouldRemoveBoss re-checks on
        /// every player turn whether the boss status should end.
        /// </summary>
        public void Boss()
        {
            m_State = PieceState.BOSS;

            TurnManager.Instance.OnPlayerTurn += CheckIfShouldRemoveBoss;
            ShowBossIcon();
            GetComponent<OutlineOnPiece>().UpdateMaterial(Library.Instance.EliteOutlineMaterial);
        }
        #endregion
        #region MAGICIAN MANAGEMENT
        public void Magician()
        {
            m_State = PieceState.MAGICIAN;
            SelectionManager.Instance.OnPlacePieceOnBoardInGame += MagicianPower;
            ShowMagicianIcon();
            GetComponent<OutlineOnPiece>().UpdateMaterial(Library.Instance.MagicianOutlineMaterial);
        }
        #endregion

        #region CRUMBLER MANAGMENT
        public void Crumbler()
        {
            m_State = PieceState.CRUMBLER;
            CrumbleManager.Instance.CrumblerInGame = true;
            SelectionManager.Instance.OnCapture += CrumblerPower;
            ShowCrumblerIcon();
            GetComponent<OutlineOnPiece>().UpdateMaterial(Library.Instance.CrumblerOutlineMaterial);
        }
        #endregion

        #region INVOKER MANAGEMENT
        public void Invoker()
        {
            m_State = PieceState.INVOKER;
            WaitManager.Instance.OnWait += InvokerPower;
            ShowInvokerIcon();
            GetComponent<OutlineOnPiece>().UpdateMaterial(Library.Instance.InvokerOutlineMaterial);
        }
        #endregion

        #region CLOCK MANAGEMENT
        /// <summary>
        /// The context menu entry lets the clock role be applied from the editor; noAnimation is
        /// passed on to the icon display.
        /// </summary>
        [ContextMenu("Clock Power")]
        public void ClockBossPower(bool noAnimation = false)
        {
            m_State = PieceState.STASIS;
            WaitManager.Instance.OnWait += ClockPower;
            ShowClockIcon(noAnimation);
            GetComponent<OutlineOnPiece>().UpdateMaterial(Library.Instance.StasisOutlineMaterial);
        }

        /// <summary>
        /// Each wait plays feedback and counts down; from 3 the counter goes 2, 1, 0, and the third
        /// wait removes the role.
        /// </summary>
        private void ClockPower()
        {
            m_Piece.VisualEffect.WaitingClockFeedback();
            m_CurrentClockCounter--;
            if (m_CurrentClockCounter == 0)
                RemoveClockPower();
        }

        /// <summary>
        /// Resets the role and unsubscribes; HideClockIcon then lifts the protection and restores
        /// the default enemy outline.
        /// </summary>
        private void RemoveClockPower()
        {
            m_State = PieceState.NONE;
            if (WaitManager.Instance)
                WaitManager.Instance.OnWait -= ClockPower;
            HideClockIcon();
            GetComponent<OutlineOnPiece>().UpdateMaterial(Library.Instance.DefaultEnemyMaterial);
        }
        #endregion

        #region INVOKER POWER
        /// <summary>
        /// On each wait, tries to spawn a black copy of this piece's type on a random empty tile
        /// that is neither shaking nor fallen, giving up silently after 100 misses.
        /// </summary>
        private void InvokerPower()
        {
            TileBehaviour[,] _Board = BoardManager.Instance.Board;
            // The column range widens with the wave: wave 7 gives min(8, 7/5 + 5) = 6, and wave 20
            // or later caps at 8.
            int _MaxIndex = Mathf.Min(8, ChessDataManager.Instance.CurrentWave / 5 + 5);
            int _MaxHeight = 5;


            int _MaxTries = 100;
            int _Try = 0;
            while (_Try < _MaxTries)
            {
                int _RandomWIndex = ChessDataManager.Instance.GetRandomOccurrence("PIECE_ENEMY_MODIFIER_W", 0, _MaxIndex);
                int _RandomHIndex = ChessDataManager.Instance.GetRandomOccurrence("PIECE_ENEMY_MODIFIER_H", 0, _MaxHeight);

                // The board is indexed height first, then width.
                TileBehaviour _RandomTile = _Board[_RandomHIndex, _RandomWIndex];
                if (!_RandomTile.IsShaking && !_RandomTile.HasFell && _RandomTile.Piece == null)
                {
                    // The new piece is parented under the tile's anchor; the usual appearance
                    // animation is switched off and the invoker effect plays in its place.
                    BasePieceBehaviour _NewPiece = Instantiate(Library.Instance.GetPiece(m_Piece.GetPieceType(true), PieceColor.BLACK), _RandomTile.PlaceToPutPieces.position, Quaternion.identity, _RandomTile.PlaceToPutPieces);
                    _NewPiece.GetComponent<PieceApparitionEffect>().LaunchAnimationAtStart = false;
                    _NewPiece.VisualEffect.InvokerEffect();
                    // Marking it as invoked subscribes the new piece's own cleanup to the next
                    // player turn.
                    _NewPiece.EnemyAbilityModifier.HasBeenInvoked();
                    // Tile links, PieceManager registration and the enemy list are all set here,
                    // so the spawned piece counts like any other enemy.
                    _RandomTile.Piece = _NewPiece;
                    _NewPiece.StartingTile = _RandomTile;
                    _NewPiece.CurrentTile = _RandomTile;
                    PieceManager.Instance.RegisterPiece(_NewPiece);
                    EnemyManager.Instance.EnemyPieces.Add(_NewPiece);
                    return;
                }
                else
                    _Try++;
            }
        }
        #endregion

        #region MAGICIAN POWER
        /// <summary>
        /// Whenever a piece is placed during play (the event arguments are ignored), this piece is
        /// replaced by a black queen at its tile that copies its characteristics. The original is
        /// then destroyed, and its OnDestroy removes this subscription.
        /// </summary>
        private void MagicianPower(BasePieceBehaviour _, TileBehaviour __)
        {
            BasePieceBehaviour _CurrentPiece = m_Piece;
            BasePieceBehaviour _NewPiece =  Instantiate(Library.Instance.GetPiece(PieceType.QUEEN, PieceColor.BLACK), _CurrentPiece.transform.position - Vector3.forward, Quaternion.identity,_CurrentPiece.CurrentTile.PlaceToPutPieces);
            _NewPiece.GetComponent<PieceApparitionEffect>().LaunchAnimationAtStart = false;
            _NewPiece.VisualEffect.MagicianEffect();
            PieceManager.Instance.CopyPieceCaractericstics(_CurrentPiece, _NewPiece, _CurrentPiece.CurrentTile);
            Destroy(_CurrentPiece.gameObject);
        }
        #endregion

        #region CRUMBLER POWER
        /// <summary>
        /// Runs on every capture except one whose second argument is this piece. Unlike the
        /// invoker, it accepts occupied tiles and only rejects shaking or fallen ones.
        /// </summary>
        private void CrumblerPower(BasePieceBehaviour _Other, BasePieceBehaviour piece, TileBehaviour _)
        {
            if(piece == this.m_Piece) return;

            TileBehaviour[,] _Board = BoardManager.Instance.Board;
            int _MaxIndex = Mathf.Min(8, ChessDataManager.Instance.CurrentWave / 5 + 5);
            int _MaxHeight = 5;

            int _MaxTries = 100;
            int _Try = 0;
            while (_Try < _MaxTries)
            {
                int _RandomWIndex = ChessDataManager.Instance.GetRandomOccurrence("MODIFIER_CRUMBLER_POWER_W", 0, _MaxIndex);
                int _RandomHIndex = ChessDataManager.Instance.GetRandomOccurrence("MODIFIER_CRUMBLER_POWER_H", 0, _MaxHeight);

                TileBehaviour _RandomTile = _Board[_RandomHIndex, _RandomWIndex];
                if (!_RandomTile.IsShaking && !_RandomTile.HasFell)
                {
                    _RandomTile.TileVisual.CrumblerEffect();
                    // Both the tile's crumble visual and the crumble manager's effect are
                    // triggered for the chosen tile.
                    CrumbleManager.Instance.CrumblerEffect(_RandomTile);
                    return;
                }
                else
                    _Try++;
            }
        }
        #endregion

        #region SHOW AND HIDE ICONS
        private void CheckIfShouldRemoveBoss()
        {
            _CheckIfShouldRemoveBoss();
        }

        /// <summary>
        /// Ends the boss status once this is the only enemy listed, or at most one enemy stands on
        /// a tile that has not fallen. For example, three enemies with two on fallen tiles give a
        /// count of 1, which ends it. It then unsubscribes so the check stops.
        /// </summary>
        private void _CheckIfShouldRemoveBoss()
        {
            if(EnemyManager.Instance.EnemyPieces.Count == 1)
            {
                TurnManager.Instance.OnPlayerTurn -= CheckIfShouldRemoveBoss;
                HideBossIcon();
                return;
            }

            int _NbOccurrence = 0;
            foreach (var _Piece in EnemyManager.Instance.EnemyPieces)
            {
                if(!_Piece.CurrentTile.HasFell)
                    _NbOccurrence++;
            }
            if (_NbOccurrence <= 1)
            {
                TurnManager.Instance.OnPlayerTurn -= CheckIfShouldRemoveBoss;
                HideBossIcon();
            }
        }

        /// <summary>
        /// Protection is set directly on PieceModifier without its turn countdown, so it lasts
        /// until HideBossIcon clears it.
        /// </summary>
        private void ShowBossIcon()
        {
            m_Piece.VisualEffect.ShowBoss();
            m_Piece.Modifier.IsProtected = true;
            m_State = PieceState.BOSS;
        }

        /// <summary>
        /// Undoes everything ShowBossIcon and Boss set: the icon, protection, state and elite
        /// outline.
        /// </summary>
        private void HideBossIcon()
        {
            m_Piece.VisualEffect.HideBoss();
            m_Piece.Modifier.IsProtected = false;
            m_State = PieceState.NONE;
            GetComponent<OutlineOnPiece>().UpdateMaterial(Library.Instance.DefaultEnemyMaterial);
        }
        private void ShowMagicianIcon()
        {
            m_Piece.VisualEffect.ShowMagician();
        }
        private void ShowCrumblerIcon()
        {
            m_Piece.VisualEffect.ShowCrumbler();
        }
        private void ShowInvokerIcon()
        {
            m_Piece.VisualEffect.ShowInvoker();
        }
        /// <summary>
        /// The clock role protects the piece the same way the boss does, until HideClockIcon runs.
        /// </summary>
        private void ShowClockIcon(bool noAnimation = false)
        {
            m_Piece.Modifier.IsProtected = true;
            m_Piece.VisualEffect.ShowClockIcon(noAnimation);
        }
        private void HideClockIcon()
        {
            m_Piece.VisualEffect.HideClockIcon();
            m_Piece.Modifier.IsProtected = false;
            GetComponent<OutlineOnPiece>().UpdateMaterial(Library.Instance.DefaultEnemyMaterial);
        }
        /// <summary>
        /// The flag lives for one player turn: RemoveInvokerEffect clears it and unsubscribes
        /// itself on the first OnPlayerTurn.
        /// </summary>
        public void HasBeenInvoked()
        {
            m_HasBeenInvoked = true;
            TurnManager.Instance.OnPlayerTurn += RemoveInvokerEffect;
        }

        void RemoveInvokerEffect()
        {
            m_HasBeenInvoked = false;
            if (TurnManager.Instance)
            {
                TurnManager.Instance.OnPlayerTurn -= RemoveInvokerEffect;
            }
        }
        #endregion
    }
}
