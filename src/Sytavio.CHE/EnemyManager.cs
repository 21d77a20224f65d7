/*
 * Runs the black side's turn. Each turn it rebuilds the list of black pieces from the scene and
 * ends the wave if none remain. Otherwise it honours pending skips (flag, one-time demon use,
 * bribe count, silent flag) and then picks a move. It tries an unthreatened capture first, then a
 * capture backed by another black piece, then a random legal move, animating the chosen move in
 * coroutines. Skip and move paths hand control back through TurnManager.PlayerTurn, except a pawn
 * promotion, which goes to PromotionManager instead. GameManager state changes refresh the piece
 * list and clear the skip flag when a wave ends.
 */
using Sytavio.Core;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sytavio.Module.Audio;
using Sytavio.Audio;


namespace Sytavio.CHE
{
    public class EnemyManager : SingletonMonoBehaviour<EnemyManager>
    {
        /// <summary>
        /// Raised once the capture is resolved, with the capturing piece, the captured piece and
        /// the tile it stood on.
        /// </summary>
        public System.Action<BasePieceBehaviour, BasePieceBehaviour, TileBehaviour> OnCapture;
        /// <summary>
        /// Raised for every enemy move, captures included, with the moving piece and its
        /// destination tile.
        /// </summary>
        public System.Action<BasePieceBehaviour, TileBehaviour> OnMove;
        /// <summary>
        /// Raised for flag or demon skips and for bribe skips; a silent skip raises nothing.
        /// </summary>
        public System.Action OnSkip;
        public System.Action OnCantPlay;
        public System.Action OnCantMoveBecauseOfTrap;
        public System.Action OnPlay;
        public System.Action OnSkipThanksToBribe;
        public System.Action OnDemonSkip;

        [SerializeField] List<BasePieceBehaviour> m_EnemyPieces = new List<BasePieceBehaviour>();
        public List<BasePieceBehaviour> EnemyPieces { get => m_EnemyPieces; set => m_EnemyPieces = value; }

        public bool MaskBoss;
        /// <summary>
        /// Extra seconds added once to the next Play wait; DelayEnemyTurn sets it and Play resets
        /// it to zero after using it.
        /// </summary>
        float m_Delay;

        #region Init

        private void Start() {
            GameManager.Instance.onStateChanged += Behave;
            GameManager.Instance.OnBackToMenuFromPause += StopCoroutines;
        }

        void StopCoroutines() {
            StopAllCoroutines();
        }

        void OnDestroy() {
            // Unity's bool conversion is false for a destroyed GameManager, so unsubscribing is
            // skipped if it was torn down first.
            if (GameManager.Instance) {
                GameManager.Instance.onStateChanged -= Behave;
                GameManager.Instance.OnBackToMenuFromPause -= StopCoroutines;
            }
        }

        void Behave(State state) {
            if (state == State.LOAD_RUN) 
                StopAllCoroutines();
            // Coming back from PAUSE or RUN_INFO skips the rebuild and flag reset, so resuming
            // leaves the turn untouched; LOAD_RUN still stops coroutines because that check runs
            // first.
            if (GameManager.Instance.PreviousState == State.PAUSE) return;
            if (GameManager.Instance.PreviousState == State.RUN_INFO) return;
            if (state == State.INGAME) {
                GetAllPieces();
            }
            else if (state == State.WIN || state == State.LOSE || state == State.RESULT) {
                m_SkipTurn = false;
            }
        }

        #endregion

        #region Play

        public void Play()
        {
            // The wait is 0.2 s plus any pending delay: after DelayEnemyTurn(1.5f) this call waits
            // 1.7 s and the next one waits 0.2 s.
            float delay = 0.2f;
            delay += m_Delay;
            m_Delay = 0f;

            StartCoroutine(CO__Play(delay));
        }

        IEnumerator CO_Play(float offset) {
            yield return new WaitForSeconds(offset);

            GetAllPieces();
            // Win or Result
            if(EnemyPieces.Count == 0) {
                if (ChessDataManager.Instance.CurrentWave == ChessDataManager.Instance.LastWave - 1)
                    GameManager.Instance.Result();
                else
                    GameManager.Instance.Win();
                yield break;
            }

            yield return new WaitForSeconds(0.8f); 
            _Play();
        }

        IEnumerator CO__Play(float delay)
        {
            yield return new WaitForSeconds(delay);
            _Play();
        }
        void _Play()
        {
            // Rebuilt here so pieces captured since the last turn are gone before the victory
            // check.
            GetAllPieces();

            // WIN os RESULT
            if (EnemyPieces.Count == 0)
            {
                // The wave before LastWave leads to Result and any other to Win; with LastWave 5,
                // wave 4 calls Result.
                if (ChessDataManager.Instance.CurrentWave == ChessDataManager.Instance.LastWave - 1)
                    GameManager.Instance.Result();
                else
                    GameManager.Instance.Win();
                return;
            }

            // The demon flag is consumed here, so it skips exactly one turn; both skip flags are
            // cleared so a pending silent skip is not carried into a later turn.
            if(m_SkipTurn || DataManager.Instance.Data.Demon_Used) {
                if (DataManager.Instance.Data.Demon_Used) {
                    DataManager.Instance.Data.Demon_Used = false;
                    OnDemonSkip?.Invoke();
                }

                TurnManager.Instance.PlayerTurn();
                m_SkipTurn = false;
                m_SkipTurnSilent = false;

                OnSkip?.Invoke();

                return;
            }

            // FROM BRIBE
            if(ChessDataManager.Instance.BribeCount > 0)
            {
                OnSkip?.Invoke();
                // Each bribe buys one skipped turn and is spent only when no skip flag or demon
                // use applied first.
                ChessDataManager.Instance.BribeCount--;
                OnSkipThanksToBribe?.Invoke();
                TurnManager.Instance.PlayerTurn();
                m_SkipTurnSilent = false;
                return;
            }


            if (m_SkipTurnSilent)
            {
                TurnManager.Instance.PlayerTurn();
                m_SkipTurnSilent = false;
                return;
            }

            /// PLAY
            OnPlay?.Invoke();

            // True with two or fewer black pieces. It allows risky captures in the first pass and
            // adds hesitation in the second.
            bool enemyAgressivity = EnemyPieces.Count <= 2 ? true : false;

            /// IF CAN EAT
            foreach (BasePieceBehaviour piece in EnemyPieces)
            {
                // Trapped pieces and pieces whose Invoked flag is set never act in any of the
                // three passes.
                if (piece.Modifier.IsTrapped) continue;
                if(piece.EnemyAbilityModifier.Invoked) continue;
                List<TileBehaviour> availableTiles = piece.GetTilesAvailable();
                foreach (TileBehaviour tile in availableTiles)
                {
                    if (tile.Piece == null) continue;
                    if (tile.Piece.PieceColor != PieceColor.WHITE) continue;

                    // enemy not saving a piece
                    bool tileIsNotThreatened = true;
                    // For every candidate capture, all non-stock, non-black pieces in the scene
                    // are scanned. The target tile counts as safe only if none of them threatens
                    // it.
                    BasePieceBehaviour[] movablePieces = FindObjectsByType<BasePieceBehaviour>(FindObjectsSortMode.None);
                    foreach(BasePieceBehaviour p in movablePieces) {
                        if (p.InStock) continue;
                        if (p.PieceColor == PieceColor.BLACK) continue;
                        if (tile.IsThreatenedBy(p)) {
                            tileIsNotThreatened = false;
                            break;
                        }
                    }

                    // Eventual risky capture if not many enemies on board
                    if (tileIsNotThreatened || (enemyAgressivity && UnityEngine.Random.value < 0.4f)) {
                        // The first acceptable capture in list order is taken; when aggressive,
                        // each threatened candidate still gets a 40% roll.
                        MovePieceToTile(piece, tile);
                        return;
                    }
                }
            }

            /// IF CAN SAVE WITH EATING
            foreach (BasePieceBehaviour piece in EnemyPieces)
            {
                if (piece.Modifier.IsTrapped) continue;
                if(piece.EnemyAbilityModifier.Invoked) continue;
                List<TileBehaviour> availableTiles = piece.GetTilesAvailable();
                foreach (TileBehaviour tile in availableTiles)
                {
                    if (tile.Piece == null) continue;
                    if (tile.Piece.PieceColor != PieceColor.WHITE) continue;
                    // Second pass: capture a white piece whose tile another black piece also
                    // threatens, so the capturer is defended.
                    foreach(var p in EnemyPieces) {
                        if(p != piece && tile.IsThreatenedBy(p)) {
                            // Eventual hesitation if not many enemies on board
                            if (!enemyAgressivity || UnityEngine.Random.value < 0.7f) {
                                MovePieceToTile(piece, tile);
                                return;
                            }
                        }
                    }
                }
            }

            TileBehaviour tileChosen = null;

            List<BasePieceBehaviour> piecesToMove = new List<BasePieceBehaviour>();

            /// RESOLVE POSSIBLE MOVES
            foreach (BasePieceBehaviour piece in EnemyPieces)
            {
                if (piece.Modifier.IsTrapped) continue;
                if(piece.EnemyAbilityModifier.Invoked) continue;

                // Only pieces with at least one available tile are kept.
                if(piece.GetTilesAvailable().Count > 0)
                    piecesToMove.Add(piece);
            }

            /// IF NO PIECES CAN MOVE
            if(piecesToMove.Count == 0) {
                // No piece can move: trapped pieces show trap feedback, the others show can't-move
                // feedback, and the turn passes to the player.
                OnCantPlay?.Invoke();

                Debug.Log("Can't Play");
                bool hasFeedback = false;
                foreach(var x in EnemyPieces) {
                    if (x.Modifier.IsTrapped) {
                        hasFeedback = true;
                        x.TrapFeedback();
                    }
                    else {
                        x.CantMoveFeedback();
                    }
                }

                if (hasFeedback)
                    OnCantMoveBecauseOfTrap?.Invoke();

                TurnManager.Instance.PlayerTurn();

                return;
            }

            // Uniform over pieces, then over that piece's tiles, so a piece with one tile is as
            // likely to move as one with ten.
            int randIndex = UnityEngine.Random.Range(0, piecesToMove.Count);
            BasePieceBehaviour pieceToMove = piecesToMove[randIndex];
            List<TileBehaviour> tiles = pieceToMove.GetTilesAvailable();
            tileChosen = tiles[UnityEngine.Random.Range(0, tiles.Count)];

            MovePieceToTile(pieceToMove, tileChosen);
        }

        private void MovePieceToTile(BasePieceBehaviour pieceToMove, TileBehaviour tileChosen)
        {
            pieceToMove.AISelect();

            // A ray from the piece along +z, up to 1 unit, on layer 6 finds the tile under it and
            // clears that tile's Piece before the move.
            RaycastHit2D hit = Physics2D.Raycast(pieceToMove.transform.position, Vector3.forward, 1f, 1 << 6);
            if(hit.collider != null)
                hit.transform.GetComponent<TileBehaviour>().Piece = null;

            StartCoroutine(CO_MovePiece(pieceToMove, tileChosen));
        }

        IEnumerator CO_MovePiece(BasePieceBehaviour pieceToMove, TileBehaviour tileChosen)
        {
            // The buttons are hidden before the delay when this capture takes the player's last
            // piece on the board.
            if(tileChosen.Piece != null && BoardManager.Instance.GetPlayerPiecesInBoardCount() <= 1)
                InterfaceManager.Instance.HideButtonsOnLose();

            yield return new WaitForSeconds(0.2f);

            if(tileChosen.Piece != null)
            {
                PieceManager.Instance.UnregisterPiece(tileChosen.Piece);
                // The captured piece is recorded, unregistered and announced before its object is
                // destroyed 0.25 s later.
                DataManager.Instance.Data.LastPieceLost = tileChosen.Piece.GetPieceType(false);
                OnCapture?.Invoke(pieceToMove, tileChosen.Piece, tileChosen);
                BuildBalanceManager.Instance.IncreaseGambitInfluence(Gambit_Focus.SACRIFICE, 0.02f);
                ShockWaveManager.Instance.StartWave(tileChosen.GetWaveBehaviour());
                tileChosen.Piece.CaptureEffect();
                AudioManager.Play(AudioEvents.PieceBreak, false, UnityEngine.Random.Range(0.8f, 1.1f), null, 0f, 0.25f);
                // The shake and the destruction both happen 0.25 s after the capture starts.
                StartCoroutine(CO_Shake(0.25f));
                Destroy(tileChosen.Piece.gameObject, 0.25f);
            }

            pieceToMove.AIUnselect();
            OnMove?.Invoke(pieceToMove, tileChosen);
            // The piece is reparented, then tweened to local zero over 0.2 s. Tile and piece
            // references update at once, before the tween ends.
            pieceToMove.transform.parent = tileChosen.PlaceToPutPieces;
            pieceToMove.transform.DOLocalMove(Vector3.zero, 0.2f);
            tileChosen.Piece = pieceToMove;
            pieceToMove.CurrentTile = tileChosen;

            // A black pawn reaching an end tile that promotes black starts promotion, and this
            // coroutine then ends without calling PlayerTurn.
            if (tileChosen.IsEnd && tileChosen.PromoteColor == PieceColor.BLACK && pieceToMove.PieceHierarchy == PieceHierarchy.PAWN)
            {
                pieceToMove.HighlightEffectEnemy();
                StartCoroutine(CO_Promote(pieceToMove, tileChosen));
                yield break;
            }

            TurnManager.Instance.PlayerTurn();
        }

        IEnumerator CO_Shake(float delay) {
            yield return new WaitForSeconds(delay);
            Shaker.Instance.Shake();
        }

        IEnumerator CO_Promote(BasePieceBehaviour pieceToMove, TileBehaviour tileChosen)
        {
            // With the default EnemyPromotionSpeedUp of 3, the wait is 2/3 ≈ 0.67 s before
            // promoting to a queen.
            yield return new WaitForSeconds(2 / 
                (SingletonMonoBehaviour<FlowManager>.Instance.EnemyPromotionSpeedUp));

            PromotionManager.Instance.Initialize(pieceToMove, tileChosen);
            PromotionManager.Instance.PromoteEnemy(PieceType.QUEEN);
        }

        #endregion

        #region Special

        public void GetAllPieces()
        {
            // The list is cleared and rebuilt on each call; pieces with a disabled component are
            // left out even if they are black.
            EnemyPieces.Clear();

            BasePieceBehaviour[] movablePieces = FindObjectsOfType<BasePieceBehaviour>();

            foreach (BasePieceBehaviour piece in movablePieces)
            {
                if (piece.enabled == false)
                    continue;

                if (piece.PieceColor == PieceColor.BLACK)
                    EnemyPieces.Add(piece);
            }
        }

        /// <summary>
        /// Set by SkipTurn and SkipTurnSilent, read and cleared in _Play; m_SkipTurn is also
        /// cleared on WIN, LOSE or RESULT.
        /// </summary>
        [SerializeField] bool m_SkipTurn;
        [SerializeField] bool m_SkipTurnSilent;

        public void SkipTurn() {
            m_SkipTurn = true;
        }

        public void SkipTurnSilent()
        {
            m_SkipTurnSilent = true;
        }

        public int[] SelectClockPieces() {
            // The occurrence key is removed first, then the rest of the method picks up to two
            // black pieces that are not boss, crumbler, invoker or magician.
            SingletonMonoBehaviour<OccurrenceManager>.Instance.RemoveOccurrence("CLOCK_STASIS_SELECTION");

            GetAllPieces();

            List<int> indexers = new List<int>();

            int index = -1;
            foreach(var x in EnemyPieces) {
                index++;
                var ep = x.EnemyAbilityModifier;
                if (ep.IsBoss || ep.IsCrumbler || ep.IsInvoker || ep.IsMagician) continue;
                indexers.Add(index);
            }

            // With two or fewer eligible pieces, all of them are returned, so the array may be
            // empty or hold one index.
            if (indexers.Count <= 2) {
                return indexers.ToArray();
            }

            // Each position is swapped with one chosen by GetRandomOccurrence over the whole list.
            // For eligible indices [1,2,3,4], the first two after swapping are returned.
            for (int i = 0; i < indexers.Count; i++) {
                int random = ChessDataManager.Instance.GetRandomOccurrence("CLOCK_STASIS_SELECTION", i, indexers.Count);
                int y = indexers[random];
                indexers[random] = indexers[i];
                indexers[i] = y;
            }

            // The values are positions in EnemyPieces as rebuilt at the start of this call, not
            // piece identifiers.
            return new[] { indexers[0], indexers[1] }; //random
        }

        #endregion

        public void DelayEnemyTurn(float delay)
        {
            // A new call replaces any pending delay rather than adding to it.
            m_Delay = delay;
        }

    }
}
