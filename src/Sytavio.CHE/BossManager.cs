/*
 * Picks a run's order of six bosses, tracks which one belongs to the current wave, and spawns or
 * removes that boss's prefab as the game state changes. Behave is hooked to the game manager's
 * state events. It derives the index as wave / 5, builds a fresh order when piece selection
 * starts, and spawns the boss when a boss level is entered from the shop or from a reload. The
 * boss flags, spawning and GetCurrentBoss all read m_RunBosses at m_BossIndex, so the order must
 * be built or loaded from save before any of them run.
 */
using System;
using System.Collections.Generic;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class BossManager : SingletonMonoBehaviour<BossManager>
    {
        /// <summary>
        /// Pool the run order is drawn from. ComputeBossOrder needs at least five entries here,
        /// after FISH is removed in the demo, and uses the first five as the fixed non-demo
        /// tutorial order.
        /// </summary>
        [SerializeField] private Boss[] m_Bosses;
        /// <summary>
        /// Six bosses for the current run, one per five waves, with the last slot always FINAL.
        /// ComputeBossOrder builds it, and LoadBosses replaces it with the saved order.
        /// </summary>
        [SerializeField] private Boss[] m_RunBosses;

        public Boss[] RunBosses => m_RunBosses;

        /// <summary>
        /// Spawned boss instance, destroyed when piece selection starts or the run reaches LOSE or
        /// STRAIN.
        /// </summary>
        [SerializeField] private GameObject m_CurrentBoss;
        [SerializeField] private Transform m_PlaceToInstantiateBoss;
        /// <summary>
        /// Wave / 5 with integer division: waves 0–4 use slot 0, wave 12 uses slot 2, and waves
        /// 25–29 use slot 5 (FINAL).
        /// </summary>
        [SerializeField] private int m_BossIndex;


        /// <summary>
        /// Each boss flag is true only while that boss is current and the wave is a boss level, so
        /// callers can test a boss's rule without checking the level themselves.
        /// </summary>
        public bool Geisha => GetCurrentBoss() == Boss.GEISHA && ChessDataManager.Instance.IsBossLevel;

        public bool Computer => GetCurrentBoss() == Boss.COMPUTER && ChessDataManager.Instance.IsBossLevel;

        public bool Portal => GetCurrentBoss() == Boss.PORTAL && ChessDataManager.Instance.IsBossLevel;

        public bool Clock => GetCurrentBoss() == Boss.CLOCK && ChessDataManager.Instance.IsBossLevel;

        public bool Mask => GetCurrentBoss() == Boss.MASK && ChessDataManager.Instance.IsBossLevel;

        public bool Deer => GetCurrentBoss() == Boss.DEER && ChessDataManager.Instance.IsBossLevel;



        public Action onWinComputer;
        public Action onWinGeisha;
        public Action onWinMask;
        public Action onWinPhantom;
        public Action onWinClock;
        public Action onWinDeer;
        public Action onWinFish;
        public Action onWinFinal;

        public Action OnComputerSamePiece;

        private void Start()
        {
            GameManager.Instance.onStateChanged += Behave;
        }

        private void OnDestroy()
        {
            // Unsubscribes only if the game manager object still exists, since it may already be
            // destroyed during teardown.
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }
        }

        private void Behave(State state)
        {
            // The saved wave is read before the early returns, so a loaded run has the right index
            // even when no later branch applies.
            if (state == State.LOAD_RUN)
            {
                m_BossIndex = DataManager.Instance.Data.CurrentWave / 5;
            }
            // Returning from pause or the run info screen must not redraw, respawn or destroy the
            // boss.
            if (GameManager.Instance.PreviousState == State.PAUSE) return;
            if (GameManager.Instance.PreviousState == State.RUN_INFO) return;

            // Both flags mark entering board placement from the shop or straight from a load, the
            // two points where a boss level's boss is spawned.
            bool loadRunFromShop = state == State.BOARD_PLACEMENT && GameManager.Instance.PreviousState == State.SHOP;
            bool relauchingRun = state == State.BOARD_PLACEMENT && GameManager.Instance.PreviousState == State.LOAD_RUN;

            if (state == State.BOARD_PLACEMENT)
            {
                m_BossIndex = ChessDataManager.Instance.CurrentWave / 5;
            }

            if (state == State.PIECE_SELECTION)
            {
                if (m_CurrentBoss)
                {
                    // The old boss is destroyed first, so a new run starts with no leftover
                    // instance before the order is redrawn.
                    Destroy(m_CurrentBoss);
                }

                ComputeBossOrder();
            }
            else if ((loadRunFromShop || relauchingRun) && ChessDataManager.Instance.IsBossLevel)
            {
                m_BossIndex = ChessDataManager.Instance.CurrentWave / 5;
                InstantiateBoss();
            }
            else if (state == State.INGAME && GameManager.Instance.PreviousState == State.LOAD_RUN && ChessDataManager.Instance.IsBossLevel)
            {
                m_BossIndex = ChessDataManager.Instance.CurrentWave / 5;
                InstantiateBoss();
            }
            else if (state == State.LOSE || state == State.STRAIN)
            {
                if (m_CurrentBoss)
                {
                    Destroy(m_CurrentBoss);
                }
            }
        }

        private void InstantiateBoss()
        {
            // Looks up the prefab for the current boss and spawns it at the anchor's position with
            // no rotation, parented to the anchor. The new instance replaces the stored reference.
            GameObject bossToInstantiate = Library.Instance.BossPerName[RunBosses[m_BossIndex]];
            m_CurrentBoss = Instantiate(bossToInstantiate, m_PlaceToInstantiateBoss.position, Quaternion.identity, m_PlaceToInstantiateBoss);
        }

        public Boss GetCurrentBoss()
        {
            return RunBosses[m_BossIndex];
        }

        private void ComputeBossOrder()
        {
            m_RunBosses = new Boss[6];
            List<Boss> boss = new List<Boss>(m_Bosses);

            if (GameManager.Instance.Demo)
            {
                boss.Remove(Boss.FISH);
            }

            // Five draws without replacement, so no boss repeats. Each index comes from the
            // BOSS_ORDER random occurrence over the remaining count, and the list shrinks by one
            // each pass.
            for (int i = 0; i < 5; i++)
            {
                var index = ChessDataManager.Instance.GetRandomOccurrence("BOSS_ORDER", 0, boss.Count);
                RunBosses[i] = boss[index];
                boss.RemoveAt(index);
            }

            RunBosses[5] = Boss.FINAL;

            // Until the playtest tutorial is done, the random order is overwritten with a fixed
            // one: a set list in the demo, otherwise the first five pool entries in inspector
            // order. The FINAL slot is left as set.
            if (!ChessDataManager.Instance.TutorialDonePlaytest)
            {
                if (GameManager.Instance.Demo)
                {
                    RunBosses[0] = Boss.GEISHA;
                    RunBosses[1] = Boss.DEER;
                    RunBosses[2] = Boss.COMPUTER;
                    RunBosses[3] = Boss.PORTAL;
                    RunBosses[4] = Boss.MASK;
                }
                else
                {
                    for (int i = 0; i < 5; i++)
                    {
                        RunBosses[i] = m_Bosses[i];
                    }
                }
            }

            // Runs after the order is final, so the save manager registers the order the run will
            // use.
            SaveManager.Instance.RegisterBossOrder();
        }

        public void LoadBosses()
        {
            // Takes the order from save data instead of drawing a new one, keeping a reloaded run
            // on the same bosses.
            m_RunBosses = DataManager.Instance.Data.BossOrder;
        }

        public bool ShouldShowGeishaMask()
        {
            return Geisha && GameManager.Instance.CurrentState == State.BOARD_PLACEMENT;
        }

        public string GetBossName(Boss boss)
        {
            // Maps the boss to its key in the boss-infos localization section; any boss not listed
            // throws ArgumentOutOfRangeException. GetBossPower and GetBossLore use the same
            // mapping with a different suffix.
            string outCome = boss switch
            {
                Boss.COMPUTER => "computer-name",
                Boss.GEISHA => "geisha-name",
                Boss.MASK => "mask-name",
                Boss.PORTAL => "portal-name",
                Boss.CLOCK => "clock-name",
                Boss.DEER => "deer-name",
                Boss.FISH => "fish-name",
                Boss.FINAL => "final-name",
                _ => throw new ArgumentOutOfRangeException()
            };

            return LocalizationManager.Instance.GetTraduction()["boss-infos"][outCome].Value;
        }

        public string GetBossPower(Boss boss)
        {
            string outCome = boss switch
            {
                Boss.COMPUTER => "computer-power",
                Boss.GEISHA => "geisha-power",
                Boss.MASK => "mask-power",
                Boss.PORTAL => "portal-power",
                Boss.CLOCK => "clock-power",
                Boss.DEER => "deer-power",
                Boss.FISH => "fish-power",
                Boss.FINAL => "final-power",
                _ => throw new ArgumentOutOfRangeException()
            };

            return LocalizationManager.Instance.GetTraduction()["boss-infos"][outCome].Value;
        }

        public string GetBossLore(Boss boss)
        {
            string outCome = boss switch
            {
                Boss.COMPUTER => "computer-lore",
                Boss.GEISHA => "geisha-lore",
                Boss.MASK => "mask-lore",
                Boss.PORTAL => "portal-lore",
                Boss.CLOCK => "clock-lore",
                Boss.DEER => "deer-lore",
                Boss.FISH => "fish-lore",
                Boss.FINAL => "final-lore",
                _ => throw new ArgumentOutOfRangeException()
            };

            return LocalizationManager.Instance.GetTraduction()["boss-infos"][outCome].Value;
        }
    }
}
