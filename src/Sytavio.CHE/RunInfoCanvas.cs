/*
 * On every enable it records the state to return to, counts unlocked gambits, resets to the
 * progression tab and locks the strains tab when the save has no strain access. It then fills all
 * texts and plays a fade and slide-in. Tabs are a page array indexed by the constants, and only
 * the page at m_Index is active. The run texts are rebuilt from the board, stock, wave, boss and
 * strain managers each time the translation is applied: on enable, or on a language change while
 * the screen is shown. Close slides the panel out and returns to the previous state only when that
 * tween completes. Every tween uses unscaled time, so it still plays when the time scale is zero.
 */
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using Sytavio.SaveSystem;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Sytavio.CHE
{
    // The RUN_INFO screen: what the current run is made of (progression, pieces, tiles, enemy modifiers,
    // bosses, strains), one page a tab. The collection screen (CollectionCanvas) reuses its tabs and animation.
    public class RunInfoCanvas : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// Indices into m_Pages. The page order in the inspector must match these values, and
        /// STRAINS is the one page the lock can skip.
        /// </summary>
        protected const int PROGRESSION = 0;
        protected const int PIECES = 1;
        protected const int TILES = 2;
        protected const int ENEMY_MODIFIER = 3;
        protected const int BOSSES = 4;
        protected const int STRAINS = 5;

        #endregion

        #region SerializeFields

        [Header("Animation")]
        [SerializeField] protected CanvasGroup m_Background;
        [SerializeField] protected Transform m_Container;
        [SerializeField] protected Transform m_DefaultPlace;
        [SerializeField] protected Transform m_PlaceToReach;

        [Header("Tabs")]
        [SerializeField] protected TMP_Text m_TXT_Header;
        [SerializeField] protected TMP_Text m_TXT_Progression;
        [SerializeField] protected TMP_Text m_TXT_Pieces;
        [SerializeField] protected TMP_Text m_TXT_Tiles;
        [SerializeField] protected TMP_Text m_TXT_EnemyModifier;
        [SerializeField] protected TMP_Text m_TXT_Bosses;
        [SerializeField] protected TMP_Text m_TXT_Strains;
        [SerializeField] protected GameObject[] m_Pages;
        [SerializeField] protected GameObject m_Lock;
        [SerializeField] protected TMP_Text m_TXT_GambitCount;

        [Header("Run")]
        [SerializeField] private TMP_Text m_TXT_RunProgression;
        [SerializeField] private TMP_Text m_TXT_RunPieces;
        [SerializeField] private TMP_Text m_TXT_RunTiles;
        [SerializeField] private TMP_Text m_TXT_RunEnemyModifier;
        [SerializeField] private TMP_Text m_TXT_RunBosses;
        [SerializeField] private TMP_Text m_TXT_RunStrains;

        #endregion

        /// <summary>
        /// The current page index. The protected members are shared with subclasses that override
        /// OnEnable, Close and Traduction.
        /// </summary>
        protected int m_Index;
        protected int m_GambitUnlockedCount;
        protected int m_GambitCount;

        private State m_PreviousState;

        #region Behaviour

        private void Start()
        {
            // Subscribed in Start and removed in OnDestroy, so the handler stays attached while
            // the object is disabled. ChangeLanguage skips inactive objects, and OnEnable
            // retranslates anyway.
            LocalizationManager.Instance.OnChangeLanguage += ChangeLanguage;
        }

        private void OnDestroy()
        {
            // Unity's bool conversion is false for a destroyed or missing manager, and
            // unsubscribing is skipped in that case.
            if (LocalizationManager.Instance)
            {
                LocalizationManager.Instance.OnChangeLanguage -= ChangeLanguage;
            }
        }

        protected virtual void OnEnable()
        {
            m_PreviousState = GameManager.Instance.PreviousState;
            // Computed before UpdateUI, which prints the count.
            ComputeGambitCount();
            m_Index = PROGRESSION;
            m_Lock.SetActive(!DataManager.Instance.Data.AccessToStrain);
            UpdateUI();
            Traduction();
            // DOKill stops any tween left over from an earlier Close. Alpha and position are then
            // reset, so each opening animates from the same start.
            m_Background.DOKill();
            m_Background.alpha = 0;
            m_Background.DOFade(0.7f, 0.3f).SetUpdate(true);
            m_Container.DOKill();
            m_Container.localPosition = m_DefaultPlace.localPosition;
            // Ease.OutBack overshoots the target slightly before it settles.
            m_Container.DOLocalMove(m_PlaceToReach.localPosition, 0.65f).SetEase(Ease.OutBack).SetUpdate(true);
            AudioManager.Play(AudioEvents.Swoosh, false, Random.Range(0.8f, 1.1f));
        }

        private void ChangeLanguage()
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            Traduction();
        }

        #endregion

        #region Tabs

        public void SelectTab(int index)
        {
            // Out-of-range indices and the current tab are ignored, so reselecting a tab replays
            // neither the scale animation nor the sound.
            if (index < 0 || index >= m_Pages.Length || index == m_Index)
            {
                return;
            }
            // The lock's active state, set from AccessToStrain on enable, is the only gate on the
            // strains tab.
            if (index == STRAINS && m_Lock.activeSelf)
            {
                return;
            }
            m_Index = index;
            UpdateUI();
            AudioManager.Play(AudioEvents.UI_ButtonCollection, false, Random.Range(0.9f, 1.1f));
        }

        public void IncreaseIndex()
        {
            // Wraps forward and skips the locked strains tab. For example, with 6 pages, moving
            // from BOSSES (4) gives 5, which is locked, so the result is 0.
            int index = (m_Index + 1) % m_Pages.Length;
            if (index == STRAINS && m_Lock.activeSelf)
            {
                index = (index + 1) % m_Pages.Length;
            }
            SelectTab(index);
        }

        public void DecreaseIndex()
        {
            // Adding the length before the modulo keeps the result non-negative. From 0 with 6
            // pages, (0 - 1 + 6) % 6 = 5, and if strains is locked it steps on to 4.
            int index = (m_Index - 1 + m_Pages.Length) % m_Pages.Length;
            if (index == STRAINS && m_Lock.activeSelf)
            {
                index = (index - 1 + m_Pages.Length) % m_Pages.Length;
            }
            SelectTab(index);
        }

        protected void UpdateUI()
        {
            for (int i = 0; i < m_Pages.Length; i++)
            {
                m_Pages[i].SetActive(i == m_Index);
            }
            // Guards the page lookup against an index past the array, such as index 0 with an
            // empty array. The shown page then pops in from 0.9 scale to 1.
            if (m_Index < m_Pages.Length)
            {
                Transform page = m_Pages[m_Index].transform;
                page.DOKill();
                page.localScale = Vector3.one * 0.9f;
                page.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack).SetUpdate(true);
            }
            // Shown as unlocked over total, for example "12/40".
            m_TXT_GambitCount.text = m_GambitUnlockedCount + "/" + m_GambitCount;
        }

        protected void ComputeGambitCount()
        {
            // The total is every gambit in the library. Unlocked counts only the library gambits
            // whose ID is in the save's unlocked list, so saved IDs with no library entry are not
            // counted.
            m_GambitCount = GambitLibrary.Instance.GambitsInfo.Count;
            m_GambitUnlockedCount = 0;
            foreach (SO_Gambit gambit in GambitLibrary.Instance.GambitsInfo)
            {
                if (DataManager.Instance.Data.GambitUnlocked.Contains(gambit.ID))
                {
                    m_GambitUnlockedCount++;
                }
            }
        }

        #endregion

        #region Close

        public virtual void Close()
        {
            AudioManager.Play(AudioEvents.Close);
            AudioManager.Play(AudioEvents.Swoosh, false, Random.Range(0.8f, 1.1f));
            m_Background.DOKill();
            m_Background.DOFade(0, 0.2f).SetUpdate(true);
            m_Container.DOKill();
            // The return to the previous state is chained to the slide-out's completion, so the
            // game state changes only after the 0.65 s tween. Killing the container's tweens
            // before then, as a new OnEnable does, also drops this callback.
            m_Container.DOLocalMove(m_DefaultPlace.localPosition, 0.65f).SetEase(Ease.InBack).OnComplete(BackToGame).SetUpdate(true);
        }

        private void BackToGame()
        {
            GameManager.Instance.BackToPreviousState(m_PreviousState);
        }

        #endregion

        #region Traduction

        /// <summary>
        /// Virtual so a subclass can replace the texts. This version fills the tab labels, then
        /// rebuilds each run text, so every call reads the managers' current state.
        /// </summary>
        protected virtual void Traduction()
        {
            JSONNode translation = LocalizationManager.Instance.GetTraduction();
            JSONNode node = translation["run-info"];
            m_TXT_Header.text = (string) node["header"];
            m_TXT_Progression.text = (string) node["progression"];
            m_TXT_Pieces.text = (string) node["piece"];
            m_TXT_Tiles.text = (string) node["tiles"];
            m_TXT_EnemyModifier.text = (string) node["enemy-modifier"];
            m_TXT_Bosses.text = (string) node["boss"];
            m_TXT_Strains.text = (string) node["strains"];

            m_TXT_RunProgression.text = GetProgression(translation);
            m_TXT_RunPieces.text = GetPieces(translation);
            m_TXT_RunTiles.text = GetTiles(translation);
            m_TXT_RunEnemyModifier.text = GetEnemyModifiers(translation);
            m_TXT_RunBosses.text = GetBosses(translation);
            m_TXT_RunStrains.text = GetStrains(translation);
        }

        #endregion

        #region Run Infos

        private string GetProgression(JSONNode translation)
        {
            Data data = DataManager.Instance.Data;
            // For a non-custom difficulty, the enum value is cast to a piece type and that piece's
            // name is shown. The difficulty values must therefore line up with PieceType values.
            string difficulty = data.CurrentDifficulty == DIFFICULTY.CUSTOM
                ? (string) translation["difficulty"]["custom"]
                : Library.Instance.GetPieceName((PieceType) (int) data.CurrentDifficulty);

            int gambits = 0;
            // Shown as occupied places over all places, for example 3/5.
            foreach (GambitPlaceBehaviour place in GambitManager.Instance.GambitPlaces)
            {
                if (place.IsOccupied)
                {
                    gambits++;
                }
            }

            // The lines are round, game, difficulty, gambits and seed, joined by newlines with no
            // trailing newline.
            string output = (string) translation["board-placement"]["round"] + " " + ChessDataManager.Instance.GetCurrentWave() + "\n";
            output += (string) translation["board-placement"]["game"] + " " + ChessDataManager.Instance.GetCurrentGame() + "\n";
            output += (string) translation["run-info"]["difficulty"] + " " + difficulty + "\n";
            output += (string) translation["run-info"]["gambits"] + " " + gambits + "/" + GambitManager.Instance.GambitPlaces.Length + "\n";
            output += (string) translation["run-info"]["seed"] + " " + data.Seed;
            return output;
        }

        private string GetPieces(JSONNode translation)
        {
            // One counter per piece type below NONE, so NONE serves as the type count and
            // GetPieceType(true) has to return a value below it.
            int[] countPerType = new int[(int) PieceType.NONE];
            int onBoard = 0;
            int inStock = 0;

            foreach (TileBehaviour tile in BoardManager.Instance.Board)
            {
                // Only white pieces on the board are counted. Stock places are checked through a
                // child piece component instead of a Piece property.
                if (tile != null && tile.Piece != null && tile.Piece.PieceColor == PieceColor.WHITE)
                {
                    countPerType[(int) tile.Piece.GetPieceType(true)]++;
                    onBoard++;
                }
            }
            foreach (TileBehaviour place in StockManager.Instance.Places)
            {
                BasePieceBehaviour piece = place.GetComponentInChildren<BasePieceBehaviour>();
                if (piece != null)
                {
                    countPerType[(int) piece.GetPieceType(true)]++;
                    inStock++;
                }
            }

            string output = (string) translation["run-info"]["on-board"] + " " + onBoard + "/" + ChessDataManager.Instance.MaxPieceOnBoard + "\n";
            output += (string) translation["run-info"]["in-stock"] + " " + inStock + "/" + StockManager.Instance.GetMaxCount();
            // Types with no pieces are left out, and the rest follow in enum order, for example
            // "x3" after the name for three of one type.
            for (int i = 0; i < countPerType.Length; i++)
            {
                if (countPerType[i] > 0)
                {
                    output += "\n" + Library.Instance.GetPieceName((PieceType) i) + " x" + countPerType[i];
                }
            }
            return output;
        }

        private string GetTiles(JSONNode translation)
        {
            // Sized to CURSED + 1 so every type up to CURSED has a slot. The print loop starts at
            // GOLD, so counts for any type below it, such as what GetTileType returns for a plain
            // tile, are kept but never printed.
            int[] countPerType = new int[(int) TileType.CURSED + 1];
            foreach (TileBehaviour tile in BoardManager.Instance.Board)
            {
                if (tile != null)
                {
                    countPerType[(int) GetTileType(tile)]++;
                }
            }

            string output = "";
            for (int i = (int) TileType.GOLD; i < countPerType.Length; i++)
            {
                if (countPerType[i] > 0)
                {
                    output += (output.Length > 0 ? "\n" : "") + (string) translation["tile"][GetTileKey((TileType) i)] + " x" + countPerType[i];
                }
            }
            // With no special tile, the localized "none" text is returned instead of an empty
            // string.
            return output.Length > 0 ? output : (string) translation["run-info"]["none"];
        }

        private string GetEnemyModifiers(JSONNode translation)
        {
            int[] countPerState = new int[(int) PieceState.STASIS + 1];
            int wave = ChessDataManager.Instance.CurrentWave;
            // The wave index is checked against the array, and the entry against null, so an
            // out-of-range or missing wave yields the "none" text instead of an exception.
            if (wave >= 0 && wave < WaveManager.Instance.Waves.Length && WaveManager.Instance.Waves[wave] != null)
            {
                foreach (PieceState state in WaveManager.Instance.Waves[wave].State)
                {
                    countPerState[(int) state]++;
                }
            }

            string output = "";
            // States below BOSS are not printed. Each name comes from its in-game key and is
            // passed through RewriteDescription.
            for (int i = (int) PieceState.BOSS; i < countPerState.Length; i++)
            {
                if (countPerState[i] > 0)
                {
                    string name = LocalizationManager.Instance.RewriteDescription((string) translation["ingame"][GetEnemyModifierKey((PieceState) i)]);
                    output += (output.Length > 0 ? "\n" : "") + name + " x" + countPerState[i];
                }
            }
            return output.Length > 0 ? output : (string) translation["run-info"]["none"];
        }

        private string GetBosses(JSONNode translation)
        {
            Boss[] bosses = BossManager.Instance.RunBosses;
            // One boss per round, plus one more when the final-boss strain is on, capped at the
            // number of bosses the run has.
            int bossCount = Library.Instance.RoundPerRun;
            if (StrainManager.Instance.TemporaryStrain[(int) Strain.FINAL_BOSS])
            {
                bossCount++;
            }
            bossCount = Mathf.Min(bossCount, bosses.Length);
            // Integer division gives the 0-based round. For example, with 3 steps per round, wave
            // 7 is round 2.
            int currentRound = ChessDataManager.Instance.CurrentWave / Library.Instance.StepPerRound;

            string output = "";
            for (int i = 0; i < bossCount; i++)
            {
                // Past and current bosses show their names. Later ones show their names only if
                // the save marks them seen, and the placeholder name otherwise.
                string name = i <= currentRound || IsBossSeen(bosses[i])
                    ? BossManager.Instance.GetBossName(bosses[i])
                    : (string) translation["boss-infos"]["boss-not-seen-name"];
                string line = (string) translation["board-placement"]["round"] + " " + (i + 1) + " : ";
                // Past rounds are struck through. The current round is coloured and followed by
                // its power on a new line. Later rounds are plain text.
                if (i < currentRound)
                {
                    line += "<s>" + name + "</s>";
                }
                else if (i == currentRound)
                {
                    line += "<color=#00B0FF>" + name + "</color>\n" + BossManager.Instance.GetBossPower(bosses[i]);
                }
                else
                {
                    line += name;
                }
                output += (i > 0 ? "\n" : "") + line;
            }
            return output;
        }

        private string GetStrains(JSONNode translation)
        {
            // Heat comes first, then each active temporary strain and bonus by its localized name,
            // with "none" if neither has any entry on.
            string output = (string) translation["run-info"]["heat"] + " " + StrainManager.Instance.GetStrainHeat();
            bool any = false;
            for (int i = 0; i < StrainManager.Instance.TemporaryStrain.Length; i++)
            {
                if (StrainManager.Instance.TemporaryStrain[i])
                {
                    output += "\n" + (string) translation["strain"][Library.Instance.StrainInfo[(Strain) i].StrainName];
                    any = true;
                }
            }
            for (int i = 0; i < StrainManager.Instance.TemporaryBonus.Length; i++)
            {
                if (StrainManager.Instance.TemporaryBonus[i])
                {
                    output += "\n" + (string) translation["bonus"][Library.Instance.StrainInfoBonus[(StrainBonus) i].StrainName];
                    any = true;
                }
            }
            if (!any)
            {
                output += "\n" + (string) translation["run-info"]["none"];
            }
            return output;
        }

        private TileType GetTileType(TileBehaviour tile)
        {
            // The checks run in this order and the first match wins, so a tile with several flags
            // counts once; for example, a golden cursed tile counts as GOLD.
            if (tile.IsGolden) return TileType.GOLD;
            if (tile.IsBenediction) return TileType.BENEDICTION;
            if (tile.IsProtection) return TileType.SHIELD;
            if (tile.IsHunter) return TileType.HUNTER;
            if (tile.IsPhantom) return TileType.PHANTOM;
            if (tile.IsCursed) return TileType.CURSED;
            return TileType.NULL;
        }

        private string GetTileKey(TileType tileType)
        {
            // Types not listed map to an empty key.
            return tileType switch
            {
                TileType.GOLD => "gold",
                TileType.BENEDICTION => "benediction",
                TileType.SHIELD => "shield",
                TileType.HUNTER => "hunter",
                TileType.PHANTOM => "phantom",
                TileType.CURSED => "cursed",
                _ => ""
            };
        }

        private string GetEnemyModifierKey(PieceState state)
        {
            return state switch
            {
                PieceState.BOSS => "elite-name",
                PieceState.CRUMBLER => "crumbler-name",
                PieceState.MAGICIAN => "magician-name",
                PieceState.INVOKER => "invoker-name",
                PieceState.STASIS => "stasis-name",
                _ => ""
            };
        }

        private bool IsBossSeen(Boss boss)
        {
            Data data = DataManager.Instance.Data;
            // A boss without a saved flag counts as unseen.
            return boss switch
            {
                Boss.COMPUTER => data.Boss_Computer_Seen,
                Boss.GEISHA => data.Boss_Geisha_Seen,
                Boss.MASK => data.Boss_Mask_Seen,
                Boss.PORTAL => data.Boss_Portal_Seen,
                Boss.CLOCK => data.Boss_Clock_Seen,
                Boss.DEER => data.Boss_Deer_Seen,
                Boss.FISH => data.Boss_Fish_Seen,
                Boss.FINAL => data.Boss_Final_Seen,
                _ => false
            };
        }

        #endregion
    }
}
