/*
 * Rebuilds a saved run in the scene by starting a set of delayed coroutines that restore the seed,
 * bosses, waves, shop state, board, board and stock pieces, crumble mode, gambits and stats from
 * DataManager.Instance.Data. Each coroutine waits its own delay and then hands the saved values to
 * the matching singleton manager. All of them start together, so the delay values alone set the
 * order in which the managers are filled. The saved run state picks an animated timeline for board
 * placement and a faster instant one otherwise. The timeline ends by raising OnLoaded and
 * switching GameManager into the saved state.
 */
using Sytavio.Core;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sytavio.CHE
{
    /// <summary>
    /// Check all saved data and try to recreate every object where they should be in the game, depending of the save they belong to
    /// </summary>
    public class LoadManager : SingletonMonoBehaviour<LoadManager>
    {
        /// <summary>
        /// Raised by CO_LoadLoaded... each LoadSave raises it once, at 3 s in board placement or
        /// 1.1 s otherwise. Board and pieces are spawned earlier, at 0.11–0.3 s.
        /// </summary>
        public Action OnLoaded;
        /// <summary>
        /// Every StartCoroutine call runs in the same frame and the coroutines then run side by
        /// side. Nothing waits on another coroutine, so changing one delay can make a step run
        /// before the data or objects it relies on exist.
        /// </summary>
        public void LoadSave()
        {
            StartCoroutine(CO_LoadSeed(0.1f));
            StartCoroutine(CO_LoadBosses(0.1f));
            StartCoroutine(CO_LoadWaves(0.1f));
            StartCoroutine(CO_LoadData(0.1f));

            // Runs at 0.3 s, after the 0.1 s data steps, to apply the saved build biases.
            StartCoroutine(CO_LoadBuildBalanceManagerValues(0.3f));

            // Board placement gets an animated board with a longer timeline. Every other saved
            // state rebuilds instantly and hands control back sooner.
            if (DataManager.Instance.Data.CurrentRunState == State.BOARD_PLACEMENT)
            {
                // The board at 0.11 s comes before the pieces at 0.3 s, so tiles exist when pieces
                // are placed on them.
                StartCoroutine(CO_LoadBoard(0.11f));
                StartCoroutine(CO_LoadPiecesOnBoardWithAnimation(0.3f));

                // OnLoaded fires at 3 s and the state switch at 4 s. The stock appears at 1 s with
                // a waiting time of 6.
                StartCoroutine(CO_Loaded(3f));
                StartCoroutine(CO_ChangeStateDependingOnSave(4));
                StartCoroutine(CO_ShowStock(1, 6));

            }
            else
            {
                StartCoroutine(CO_LoadBoardInstant(0.11f));
                StartCoroutine(CO_LoadPiecesOnBoardWithoutAnimation(0.3f));

                // In the instant timeline OnLoaded fires at 1.1 s and the state switches at 1.2 s.
                // The stock shows at 1 s with a waiting time of 3.2.
                StartCoroutine(CO_Loaded(1.1f));
                StartCoroutine(CO_ChangeStateDependingOnSave(1.2f));
                StartCoroutine(CO_ShowStock(1, 3.2f));
            }

            // Stock pieces are restored in both branches, at the same 0.3 s as the board pieces.
            StartCoroutine(CO_LoadPiecesOnStock(0.3f));

            StartCoroutine(CO_LoadShopInfo(0.2f));

            StartCoroutine(CO_LoadCrumbleMode(0.3f));

            // CO_LoadGambits first waits a fixed 0.2 s and then this 1 s, so saved gambits appear
            // at about 1.2 s.
            StartCoroutine(CO_LoadGambits(1f));
            StartCoroutine(CO_LoadStats(1f));
        }

        private IEnumerator CO_LoadBuildBalanceManagerValues(float delay)
        {
            yield return new WaitForSeconds(delay);
            // Index i is cast to Gambit_Focus, so the order of the saved BuildValues must match
            // the enum order. For example, BuildValues[2] sets the bias of the focus whose value
            // is 2.
            for (int i = 0; i < DataManager.Instance.Data.BuildValues.Length; i++)
            {
                BuildBalanceManager.Instance.SetBias(((Gambit_Focus)i), DataManager.Instance.Data.BuildValues[i]);
            }
        }

        private IEnumerator CO_Loaded(float delay)
        {
            yield return new WaitForSeconds(delay);
            OnLoaded?.Invoke();
        }
        private IEnumerator CO_LoadSeed(float delay)
        {
            yield return new WaitForSeconds(delay);
            yield return null;

        }

        private IEnumerator CO_LoadShopInfo(float delay)
        {
            yield return new WaitForSeconds(delay);
            // ToArray copies the saved collections into new arrays for ChessDataManager.
            ChessDataManager.Instance.ShopLockedGambit = DataManager.Instance.Data.ShopLockedGambit.ToArray();
            ChessDataManager.Instance.ShopLockedPiece = DataManager.Instance.Data.ShopLockedPiece.ToArray();
            ChessDataManager.Instance.ShopTokenToBuy = DataManager.Instance.Data.ShopTokenToBuy;
            ChessDataManager.Instance.ShopItemToBuy = DataManager.Instance.Data.ShopItemToBuy;
        }

        private IEnumerator CO_LoadData(float delay)
        {
            yield return new WaitForSeconds(delay);
            ChessDataManager.Instance.LoadData();
        }
        private IEnumerator CO_LoadBosses(float delay)
        {
            yield return new WaitForSeconds(delay);
            BossManager.Instance.LoadBosses();
        }
        private IEnumerator CO_LoadWaves(float delay)
        {
            yield return new WaitForSeconds(delay);
            WaveManager.Instance.LoadWaves();
        }
        private IEnumerator CO_LoadBoard(float delay)
        {
            yield return new WaitForSeconds(delay);
            BoardManager.Instance.CreateBoard(DataManager.Instance.Data.TilesOnBoard, false);
        }
        private IEnumerator CO_LoadBoardInstant(float delay)
        {
            yield return new WaitForSeconds(delay);
            BoardManager.Instance.CreateBoard(DataManager.Instance.Data.TilesOnBoard, true);
        }

        private IEnumerator CO_LoadPiecesOnBoardWithAnimation(float delay)
        {
            yield return new WaitForSeconds(delay);
            BoardManager.Instance.LoadPiecesOnBoard(2, true);
        }

        private IEnumerator CO_LoadPiecesOnBoardWithoutAnimation(float delay)
        {
            yield return new WaitForSeconds(delay);
            BoardManager.Instance.LoadPiecesOnBoard(2, false, false, true);
        }

        /// <summary>
        /// Passes 0 as the first argument where the load coroutines pass 2. backFromPat is
        /// forwarded.
        /// </summary>
        public void LoadPiecesOnBoardInstant(bool backFromPat = false)
        {
            BoardManager.Instance.LoadPiecesOnBoard(0, false, backFromPat);
        }

        private IEnumerator CO_LoadPiecesOnStock(float delay)
        {
            yield return new WaitForSeconds(delay);
            LoadPiecesOnStock();
        }

        private IEnumerator CO_LoadCrumbleMode(float delay)
        {
            int crumbleGoal;
            yield return new WaitForSeconds(delay);
            // The saved CrumbleIndex restores the turn counter before the threshold check.
            CrumbleManager.Instance.TurnCounter = DataManager.Instance.Data.CrumbleIndex;
            crumbleGoal = CrumbleManager.Instance.GetCrumbleTurnCount();
            // Crumble mode turns on once the counter reaches TurnToWait plus the crumble goal.
            // With TurnToWait 5 and a goal of 3, a counter of 8 turns it on and 7 does not. This
            // method only ever sets the flag to true.
            if (CrumbleManager.Instance.TurnCounter >= CrumbleManager.Instance.TurnToWait + crumbleGoal)
            {
                CrumbleManager.Instance.CrumbleMode = true;
            }
        }

        /// <summary>
        /// Starts the instant board rebuild with no delay.
        /// </summary>
        public void LoadBoardInstant()
        {
            StartCoroutine(CO_LoadBoardInstant(0f));
        }

        /// <summary>
        /// Rebuilds the stock from saved piece codes: PiecesInStock normally, or Pat_PiecesInStock
        /// when backFromPat is true. Each non-empty code spawns one piece through
        /// StockManager.AddPiece.
        /// </summary>
        public void LoadPiecesOnStock(bool backFromPat = false)
        {
            // index counts only the pieces spawned, so empty entries leave no gap. With the codes
            // "P", "", "NG", a pawn goes to Places[0] and a draggable knight goes to Places[1].
            int index = 0;
            string[] stayingPiece = DataManager.Instance.Data.PiecesInStock;
            if (backFromPat)
                stayingPiece = DataManager.Instance.Data.Pat_PiecesInStock;
            for (int i = 0; i < stayingPiece.Length; i++)
            {
                bool canBeDragAndDrop = false;
                bool haveBan = false;
                // A code whose first letter is none of P, R, N, B, Q or K keeps this KING default.
                PieceType pieceType = PieceType.KING;
                string pieceOnStock = stayingPiece[i];
                if (pieceOnStock != "" && !string.IsNullOrEmpty(pieceOnStock))
                {
                    #region INTERPRET DATA
                    if (pieceOnStock.StartsWith("P"))
                    {
                        pieceType = PieceType.PAWN;
                    }
                    else if (pieceOnStock.StartsWith("R"))
                    {
                        pieceType = PieceType.ROOK;
                    }
                    else if (pieceOnStock.StartsWith("N"))
                    {
                        pieceType = PieceType.KNIGHT;
                    }
                    else if (pieceOnStock.StartsWith("B"))
                    {
                        pieceType = PieceType.BISHOP;
                    }
                    else if (pieceOnStock.StartsWith("Q"))
                    {
                        pieceType = PieceType.QUEEN;
                    }
                    else if (pieceOnStock.StartsWith("K"))
                    {
                        pieceType = PieceType.KING;
                    }

                    // The G check comes first, so a code holding both G and X is only draggable
                    // and gets no ban.
                    if (pieceOnStock.Contains("G"))
                    {
                        canBeDragAndDrop = true;
                    }
                    else if (pieceOnStock.Contains("X"))
                    {
                        haveBan = true;
                    }
                    #endregion

                    // Places must hold at least as many entries as there are non-empty codes.
                    StockManager.Instance.AddPiece(pieceType, StockManager.Instance.Places[index].transform.position, canBeDragAndDrop, backFromPat, haveBan);

                    index++;
                }
            }
        }
        public void LoadGambits()
        {
            StartCoroutine(CO_LoadGambits(0f));
        }
        /// <summary>
        /// Destroys every GambitBehaviour in the scene and then respawns the saved gambits slot by
        /// slot. The delay parameter is applied only after the fixed 0.2 s wait and the clean-up.
        /// </summary>
        private IEnumerator CO_LoadGambits(float delay)
        {
            yield return new WaitForSeconds(0.2f);
            foreach (GambitBehaviour gB in FindObjectsOfType<GambitBehaviour>())
            {
                Destroy(gB.gameObject);
            }
            yield return new WaitForSeconds(delay);
            int place = 0;
            // place is the saved slot index. It advances for every entry, empty or not, so
            // StrainsExpireGambit[place] lines up with the same position in CurrentGambits.
            foreach (string item in DataManager.Instance.Data.CurrentGambits)
            {
                // An empty or whitespace entry spawns nothing but still takes up its slot index.
                if (item == "" || string.IsNullOrWhiteSpace(item))
                {
                    place++;
                }
                else
                {
                    // Lock entries are recognised only while the LOCKS strain is active. Each lock
                    // spawns its own prefab and then skips the name lookup with continue.
                    if (StrainManager.Instance.ActivatedStrain[Strain.LOCKS])
                    {
                        if (item.Equals("lock_name_1"))
                        {
                            GambitPlaceBehaviour pl = GambitManager.Instance.GetGambitPlace();
                            GambitBehaviour gmInstance = Instantiate(GambitLibrary.Instance.Lock_1, pl.transform.position, Quaternion.identity, pl.GambitParent);
                            pl.CurrentGambit = gmInstance;
                            // Each spawned gambit starts at scale zero and grows to full size over
                            // 0.3 s with an OutBack ease. After that delay it follows its slot's
                            // GambitParent over 0.2 s.
                            gmInstance.transform.localScale = Vector3.zero;
                            gmInstance.transform.DOScale(Vector3.one, .3f).SetEase(Ease.OutBack);
                            gmInstance.transform.DOFollow(pl.GambitParent, .2f).SetDelay(0.3f);
                            place++;
                            continue;
                        }

                        if (item.Equals("lock_name_2"))
                        {
                            GambitPlaceBehaviour pl = GambitManager.Instance.GetGambitPlace();
                            GambitBehaviour gmInstance = Instantiate(GambitLibrary.Instance.Lock_2, pl.transform.position, Quaternion.identity, pl.GambitParent);
                            pl.CurrentGambit = gmInstance;
                            gmInstance.transform.localScale = Vector3.zero;
                            gmInstance.transform.DOScale(Vector3.one, .3f).SetEase(Ease.OutBack);
                            gmInstance.transform.DOFollow(pl.GambitParent, .2f).SetDelay(0.3f);
                            place++;
                            continue;

                        }

                        if (item.Equals("lock_name_3"))
                        {
                            GambitPlaceBehaviour pl = GambitManager.Instance.GetGambitPlace();
                            GambitBehaviour gmInstance = Instantiate(GambitLibrary.Instance.Lock_3, pl.transform.position, Quaternion.identity, pl.GambitParent);
                            pl.CurrentGambit = gmInstance;
                            gmInstance.transform.localScale = Vector3.zero;
                            gmInstance.transform.DOScale(Vector3.one, .3f).SetEase(Ease.OutBack);
                            gmInstance.transform.DOFollow(pl.GambitParent, .2f).SetDelay(0.3f);
                            place++;
                            continue;
                        }
                    }

                    // Finds the saved name in GambitsInfo. The prefab is taken from Gambits at the
                    // same index, so the two lists must stay in the same order. A name with no
                    // match spawns nothing.
                    foreach (var gambitInfo in GambitLibrary.Instance.GambitsInfo)
                    {
                        if (gambitInfo.GambitName.Equals(item))
                        {
                            GambitPlaceBehaviour pl = GambitManager.Instance.GetGambitPlace();
                            GambitBehaviour gmInstance = Instantiate(GambitLibrary.Instance.Gambits[GambitLibrary.Instance.GambitsInfo.IndexOf(gambitInfo)], pl.transform.position, Quaternion.identity, pl.GambitParent);
                            // Restores the saved strain-expire counter for this slot on the
                            // spawned gambit's GambitStrainExpire component.
                            gmInstance.GetComponent<GambitStrainExpire>().Initialize(DataManager.Instance.Data.StrainsExpireGambit[place]);
                            Debug.Log("STRAIN COUNTER = " + DataManager.Instance.Data.StrainsExpireGambit[place] + " for index : " + place);
                            pl.CurrentGambit = gmInstance;
                            gmInstance.transform.localScale = Vector3.zero;
                            gmInstance.transform.DOScale(Vector3.one, .3f).SetEase(Ease.OutBack);
                            gmInstance.transform.DOFollow(pl.GambitParent, .2f).SetDelay(0.3f);
                        }
                    }

                    place++;
                }
            }


        }

        private IEnumerator CO_LoadStats(float f)
        {
            yield return new WaitForSeconds(f);
            StatManager.Instance.Load();
        }

        /// <summary>
        /// Waits delay seconds and then hands waitingTime to StockManager.ShowStock.
        /// </summary>
        private IEnumerator CO_ShowStock(float delay, float waitingTime)
        {
            yield return new WaitForSeconds(delay);
            StockManager.Instance.ShowStock(waitingTime);
        }

        private IEnumerator CO_ChangeStateDependingOnSave(float delay)
        {
            yield return new WaitForSeconds(delay);
            // Only BOARD_PLACEMENT, INGAME and the four shop-like states below trigger a
            // GameManager transition. Any other saved state leaves the game state unchanged.
            switch (DataManager.Instance.Data.CurrentRunState)
            {
                case State.BOARD_PLACEMENT:
                    GameManager.Instance.BoardPlacement();
                    break;
                case State.INGAME:
                    GameManager.Instance.InGame();
                    break;
                // SHOP, GACHAPON, WHEEL_GAME and PACHINKO all resume in the shop.
                case State.SHOP:
                case State.GACHAPON:
                case State.WHEEL_GAME:
                case State.PACHINKO:
                    GameManager.Instance.Shop();
                    break;
            }
        }

    }
}
