/*
 * Runs the game's state machine and sets up each new run. Every state method copies the current
 * state into PreviousState, sets the new one and invokes onStateChanged, so listeners drive the
 * actual screen changes. Win, Lose and Result also update saved counters and play sounds, and Lose
 * and Result erase the stored run after notifying listeners. The run-start methods reset the run
 * data, set a seed and optionally a difficulty, then after 0.1 seconds create the waves and enter
 * piece selection. Start applies first-launch display and language setup and the frame-rate
 * settings after a short delay.
 */
using System;
using System.Collections;
using Sytavio.Audio;
using Sytavio.CHE;
using Sytavio.Module.Audio;
using UnityEngine;

namespace Sytavio.Core
{
    public class GameManager : SingletonMonoBehaviour<GameManager>
    {
        /// <summary>
        /// Each transition overwrites PreviousState, so only one step of history is kept.
        /// </summary>
        public State CurrentState;
        public State PreviousState;

        /// <summary>
        /// The methods from Gachapon onward invoke this without a null check, so they need at least
        /// one subscriber.
        /// </summary>
        public Action<State> onStateChanged;
        public Action OnBackToMenuFromPause;

        public bool CanPlay;
        /// <summary>
        /// Makes Lose run once per run; PieceSelection clears it when a new run begins.
        /// </summary>
        bool m_HasLost;

        #region BEHAVIOUR_METHODS

        public bool Demo;

        void Start()
        {
            Time.timeScale = 1f;
            // The 0.1 second wait gives DataManager.Start time to load SettingData before it is
            // read.
            StartCoroutine(CO_SetUpFPS());
        }
        
        /// <summary>
        /// Sets every difficulty, tutorial, boss, Strain and bonus flag in memory after a 0.1
        /// second wait; it does not save them.
        /// </summary>
        IEnumerator CO_SetUpSave()
        {
            yield return new WaitForSeconds(.1f);
            DataManager.Instance.Data.MaxDifficultyReached = 5;
            // unlock all difficulties
            DataManager.Instance.Data.Difficulty_Rook_Unlocked = true;
            DataManager.Instance.Data.Difficulty_Knight_Unlocked = true;
            DataManager.Instance.Data.Difficulty_Bishop_Unlocked = true;
            DataManager.Instance.Data.Difficulty_Queen_Unlocked = true;
            DataManager.Instance.Data.Difficulty_King_Unlocked = true;
            
            // unlock every tutorial seen
            DataManager.Instance.Data.TutorialDone_Playtest = true;
            DataManager.Instance.Data.TutorialStockToBoard_Seen = true;
            DataManager.Instance.Data.SecondShopDone = true;
            DataManager.Instance.Data.Boss_Computer_Seen = true;
            DataManager.Instance.Data.Boss_Geisha_Seen = true;
            DataManager.Instance.Data.Boss_Mask_Seen = true;
            DataManager.Instance.Data.Boss_Portal_Seen = true;
            DataManager.Instance.Data.Boss_Clock_Seen = true;
            DataManager.Instance.Data.Boss_Fish_Seen = true;
            DataManager.Instance.Data.Boss_Deer_Seen = true;
            DataManager.Instance.Data.Boss_Final_Seen = true;
            
            
            // unlock Strain mode
            
            DataManager.Instance.Data.AccessToStrain = true;
            
            DataManager.Instance.Data.Strain_BigCrumble_Unlocked = true;
            DataManager.Instance.Data.Strain_RandomPromotion_Unlocked = true;
            DataManager.Instance.Data.Strain_QueenArmy_Unlocked = true;
            DataManager.Instance.Data.Strain_HeavyLanding_Unlocked = true;
            DataManager.Instance.Data.Strain_DifficultStart_Unlocked = true;
            DataManager.Instance.Data.Strain_Locks_Unlocked = true;
            DataManager.Instance.Data.Strain_CostlyPromotion_Unlocked = true;
            DataManager.Instance.Data.Strain_ModificatorArmy_Unlocked = true;
            DataManager.Instance.Data.Strain_NoHero_Unlocked = true;
            DataManager.Instance.Data.Strain_TileExhaust_Unlocked = true;

            // unlock bonuses
            DataManager.Instance.Data.Bonus_CoolStart_Unlocked = true;
            DataManager.Instance.Data.Bonus_PocketMoney_Unlock = true;
            DataManager.Instance.Data.Bonus_ModifiedTile_Unlock = true;
        }
        
        IEnumerator CO_SetUpFPS()
        {
            yield return new WaitForSeconds(.1f);
            // Runs once per device, because the flag is cleared and the settings are stored
            // straight away.
            if (DataManager.Instance.SettingData.FirstLaunchOnThisDevice)
            {
                Vector2Int bestRes = InterfaceManager.Instance.SettingCanvas.GetBest16by9Resolution();
                Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
                Screen.SetResolution(bestRes.x, bestRes.y, Screen.fullScreenMode);
                // The chosen resolution goes into the settings so that later launches can reuse
                // it.
                DataManager.Instance.SettingData.Width = bestRes.x;
                DataManager.Instance.SettingData.Height = bestRes.y;
                
                LocalizationManager.Instance.SetUpFirstLaunchCurrentLanguage();
                
                DataManager.Instance.SettingData.FirstLaunchOnThisDevice = false;
                // Stores the settings at once instead of going through DataManager.SaveData.
                SaveSystem.Settings.Store();
            }
            
            // With vsync on, no target frame rate is set, because Unity ignores targetFrameRate
            // while vSyncCount is above zero.
            if (DataManager.Instance.SettingData.VSync)
            {
                QualitySettings.vSyncCount = 1;
            }
            else
            {
                // The TargetFPS setting applies only when vsync is off.
                QualitySettings.vSyncCount = 0;
                Application.targetFrameRate = DataManager.Instance.SettingData.TargetFPS;
            }
        }

        void Update()
        {
        }
        #endregion

        #region GAME_STATE

        public void Menu()
        {
            PreviousState = CurrentState;
            CurrentState = State.MENU;

            if (onStateChanged != null)
                onStateChanged(CurrentState);
        }

        public void InGame()
        {
            PreviousState = CurrentState;
            CurrentState = State.INGAME;

            if (onStateChanged != null)
                onStateChanged(CurrentState);
        }

        public void Win()
        {
            // Reroll count is reset before listeners hear of the win.
            DataManager.Instance.Data.ShopReroll = 0;
            AudioManager.Play(AudioEvents.SmallWin, false, null, null, 0f, 1f);
            AudioManager.Play(AudioEvents.Win);
            // Tile cursors are disabled before the state changes, so the board takes no more input
            // once the win is shown.
            foreach (var lTile in GameplayObjectsCache.Tiles)
            {
                lTile.DisableCursor();
            }

            PreviousState = CurrentState;
            CurrentState = State.WIN;

            if (onStateChanged != null)
                onStateChanged(CurrentState);
        }

        public void Lose()
        {
            // A second call in the same run returns here, so the counter, sound and erase happen
            // only once.
            if (m_HasLost) return;
            // Counted in memory only; it reaches disk only through a later SaveData.
            DataManager.Instance.Data.LoseCounter++;
            m_HasLost = true;
            Debug.Log("LOSE");
            AudioManager.Play(AudioEvents.Lose);
            PreviousState = CurrentState;
            CurrentState = State.LOSE;

            if (onStateChanged != null)
                onStateChanged(CurrentState);
            
            // The stored run is erased after listeners have handled LOSE.
            SaveManager.Instance.EraseRunData();
        }

        public void Promotion()
        {
            PreviousState = CurrentState;
            CurrentState = State.PROMOTION;

            if (onStateChanged != null)
                onStateChanged(CurrentState);
        }
        
        public void PieceSelection()
        {
            // Every new run passes through here through StartGame, which re-arms Lose.
            m_HasLost = false;
            PreviousState = CurrentState;
            CurrentState = State.PIECE_SELECTION;

            if (onStateChanged != null)
                onStateChanged(CurrentState);
        }

        public void BoardPlacement()
        {
            PreviousState = CurrentState;
            CurrentState = State.BOARD_PLACEMENT;

            if (onStateChanged != null)
                onStateChanged(CurrentState);
        }

        public void Shop()
        {
            PreviousState = CurrentState;
            CurrentState = State.SHOP;

            if (onStateChanged != null)
                onStateChanged(CurrentState);
        }

        public void TilePlacement()
        {
            PreviousState = CurrentState;
            CurrentState = State.TILE_PLACEMENT;

            if (onStateChanged != null)
                onStateChanged(CurrentState);
        }

        public void Gachapon()
        {
            PreviousState = CurrentState;
            CurrentState = State.GACHAPON;

            onStateChanged(CurrentState);
        }
        
        public void WheelGame()
        {
            PreviousState = CurrentState;
            CurrentState = State.WHEEL_GAME;

            onStateChanged(CurrentState);
        }
        
        public void PachinkoGame()
        {
            PreviousState = CurrentState;
            CurrentState = State.PACHINKO;

            onStateChanged(CurrentState);
        }
        

        public void Settings()
        {
            PreviousState = CurrentState;
            CurrentState = State.SETTINGS;

            onStateChanged(CurrentState);
        }

        public void Collection()
        {
            PreviousState = CurrentState;
            CurrentState = State.COLLECTION;

            onStateChanged(CurrentState);
        }

        public void Credits()
        {
            PreviousState = CurrentState;
            CurrentState = State.CREDITS;

            onStateChanged(CurrentState);
        }

        public void Pause()
        {
            PreviousState = CurrentState;
            CurrentState = State.PAUSE;

            onStateChanged(CurrentState);
        }

        /// <summary>
        /// Because the current state is recorded first, passing PreviousState undoes one step:
        /// INGAME, then Pause gives PAUSE with previous INGAME, and
        /// BackToPreviousState(PreviousState) gives INGAME with previous PAUSE.
        /// </summary>
        public void BackToPreviousState(State state)
        {
            PreviousState = CurrentState;
            CurrentState = state;

            onStateChanged(CurrentState);
        }

        public void StartRun()
        {
            PreviousState = CurrentState;
            CurrentState = State.START_RUN;

            onStateChanged(CurrentState);
        }
        public void LoadRun()
        {
            PreviousState = CurrentState;
            CurrentState = State.LOAD_RUN;

            onStateChanged(CurrentState);
        }

        public void RunInfo()
        {
            PreviousState = CurrentState;
            CurrentState = State.RUN_INFO;

            onStateChanged(CurrentState);
        }

        public void Strain()
        {
            PreviousState = CurrentState;
            CurrentState = State.STRAIN;

            onStateChanged(CurrentState);
        }
        
        public void Difficulty()
        {
            PreviousState = CurrentState;
            CurrentState = State.DIFFICULTY;

            onStateChanged(CurrentState);
        }

        public void Twitch()
        {
            PreviousState = CurrentState;
            CurrentState = State.TWITCH;
            onStateChanged(CurrentState);
        }
        
        public void Result()
        {
            AudioManager.Play(AudioEvents.BigWin);
            DataManager.Instance.Data.WinCounter++; 
            // The best Strain heat is recorded only for players who have Strain access.
            if(DataManager.Instance.Data.AccessToStrain)
            {
                int strainLastIndex = SingletonMonoBehaviour<StrainManager>.Instance.GetStrainHeat();
                if (strainLastIndex > DataManager.Instance.Data.MaxStrainReached)
                {
                    DataManager.Instance.Data.MaxStrainReached = strainLastIndex;
                }
            }

            // The difficulty enum is compared by its integer value; a run on value 3 with a best
            // of 2 raises MaxDifficultyReached to 3.
            if ((int) DataManager.Instance.Data.CurrentDifficulty > DataManager.Instance.Data.MaxDifficultyReached)
            {
                DataManager.Instance.Data.MaxDifficultyReached = (int)DataManager.Instance.Data.CurrentDifficulty;
            }   
            
            PreviousState = CurrentState;
            CurrentState = State.RESULT;

            onStateChanged(CurrentState);
            
            // As in Lose, the stored run is erased only after listeners have handled RESULT.
            SaveManager.Instance.EraseRunData();
        }

        #endregion

        #region GAME_START

        public void StartNewRun()
        {
            // Run data is reset first, and the seed and difficulty are written after it in every
            // run-start method.
            DataManager.Instance.Data.StartNewRun();
            
            SetRandomSeed();
            
            StartGame();
        }

        public void SetRandomSeed()
        {
            // These arguments pick the float overload of Random.Range, and the result is cut down
            // to a uint, so the seed is never 0.
            uint randomSeed = (uint)UnityEngine.Random.Range(1, uint.MaxValue);
            DataManager.Instance.Data.Seed = randomSeed;
        }

        public void StartNewSeededRun(uint _seed)
        {
            DataManager.Instance.Data.StartNewRun();
            DataManager.Instance.Data.Seed = _seed;
            
            StartGame();
        }

        public void StartNewRunDifficulty(DIFFICULTY difficulty)
        {
            DataManager.Instance.Data.StartNewRun();
            DataManager.Instance.Data.CurrentDifficulty = difficulty;
            SetRandomSeed();
            StartGame();
        }
        
        public void StartNewSeededRunDifficulty(uint _seed, DIFFICULTY difficulty)
        {
            DataManager.Instance.Data.StartNewRun();
            DataManager.Instance.Data.CurrentDifficulty = difficulty;
            DataManager.Instance.Data.Seed = _seed;
            
            StartGame();
        }

        /// <summary>
        /// Both coroutines wait the same 0.1 seconds, so waves are created and piece selection
        /// begins on the same frame.
        /// </summary>
        void StartGame()
        {
            StartCoroutine(CO_CreateWave(.1f));                
            StartCoroutine(CO_PieceSelection(.1f));
        }

        IEnumerator CO_PieceSelection(float delay)
        {
            yield return new WaitForSeconds(delay);
            GameManager.Instance.PieceSelection();
        }
        IEnumerator CO_CreateWave(float delay)
        {
            yield return new WaitForSeconds(delay);
            WaveManager.Instance.CreateWaves();
        }

        #endregion
    }
}
