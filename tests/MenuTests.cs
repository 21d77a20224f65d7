/*
 * Drives the booted game through its menus, settings, strain screens, credits, gamepad input,
 * audio, achievements and collection, and checks both the live scene state and what lands in the
 * save and settings files. Each test creates a Game over a fresh data folder and boots it into the
 * main menu. It then sends text commands ("press", "wait", "show", "button", "gamepad", "click")
 * and compares their output or the managers' singleton state with expected values. Several tests
 * write DataManager's data directly, after Boot and before the presses that read it. Private
 * helpers find scene objects by name, turn flag arrays into index lists, read strain costs and
 * send gamepad presses one at a time.
 */
using System;
using System.IO;
using System.Linq;
using Sytavio.CHE.Host;
using Sytavio.Core;
using Sytavio.Module.Audio;
using Sytavio.SaveSystem;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Sytavio.CHE.Tests
{
    public class MenuTests
    {
        #region Settings

        /// <summary>
        /// Walks every settings tab, changing one value or more on each, then checks the values
        /// live, in the file written on close, and after a second boot over the same data folder.
        /// </summary>
        [Fact]
        public void SettingsChangedFromTheMenuAreAppliedSavedOnCloseAndReadBack()
        {
            using Game l_Game = new Game();
            l_Game.Boot();

            l_Game.Run("press CanvasMenu.Settings", "wait 1");
            // The state only switches after the menu transition, hence the one-second wait before
            // this check.
            Assert.Equal(State.SETTINGS, GameManager.Instance.CurrentState);
            Assert.Contains("m_RealLanguage: English", l_Game.Run("show"));

            l_Game.Run("press SettingsCanvas.ShowGraphicsSettings");
            // The test relies on this starting resolution: one step left must give index 4,
            // 2560x1440, as asserted after closing.
            Assert.Contains("m_Resolution: 3840x2160", l_Game.Run("show"));
            // The gameplay-only field is absent while the graphics tab is shown, so "show" lists
            // only the open tab's fields.
            Assert.DoesNotContain("m_HoldToSell", l_Game.Run("show"));
            // The border-effect checkbox is pressed twice. The assertion below checks only that
            // the feedback image became visible, not the setting's final value.
            l_Game.Run("press SettingsCanvas.LeftArrow_Resolution", "press SettingsCanvas.RightArrow_FPS", "press SettingsCanvas.CheckFullScreen",
                "press SettingsCanvas.CheckVSync", "press SettingsCanvas.CheckBorderEffect", "press SettingsCanvas.CheckBorderEffect", "wait 0.2");
            Assert.Equal(120, Application.targetFrameRate);
            Assert.Equal(1, QualitySettings.vSyncCount);
            Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
            // A positive alpha means the visual feedback for a settings change is showing after
            // the 0.2 second wait.
            Assert.True(SceneWiring.Get<Image>(UnityEngine.Object.FindObjectOfType<CanvasVisualFeedbacks>(), "m_FeedbackSettings").color.a > 0f);

            // The slider value 0.25 is saved as EffectVolume 25f, as the file check further down
            // expects.
            l_Game.Run("press SettingsCanvas.ShowAudioSettings", "press SettingsCanvas.OnSoundValueChanged 0.25");
            // Only the open tab is drawn at full alpha (1) and the other three at 0.5, so the
            // Audio tab's third place holds the 1.
            Assert.Equal(new[] { 0.5f, 0.5f, 1f, 0.5f }, new[] { "Gameplay", "Graphics", "Audio", "Twitch" }.Select(t => Named<Image>("TAB_" + t).color.a));
            l_Game.Run("press SettingsCanvas.ShowGameplaySettings");
            Assert.Contains("m_HoldToSell", l_Game.Run("show"));
            l_Game.Run("press SettingsCanvas.RightArrow_Controls", "press SettingsCanvas.CheckHoldToSell",
                "press SettingsCanvas.ShowTwitchSettings", "press SettingsCanvas.CheckTwitchExtension");
            // Turning the extension on with no connection made leaves the status at its
            // not-connected text.
            Assert.Contains("m_TwitchConnectionStatus: Not connected", l_Game.Run("show"));

            l_Game.Run("press SettingsCanvas.Close", "wait 1");
            Assert.Equal(State.MENU, GameManager.Instance.CurrentState);
            // Settings reach the file on Close, so reading it earlier would still give the first
            // boot's values.
            SettingsData l_Saved = JsonUtility.FromJson<SettingsData>(File.ReadAllText(l_Game.SettingsPath));
            Assert.Equal((4, 2560, 1440, 120, 25f), (l_Saved.ResolutionIndex, l_Saved.Width, l_Saved.Height, l_Saved.TargetFPS, l_Saved.EffectVolume));
            // FullScreen is false because the checkbox was pressed once from full screen, which
            // the earlier Windowed check confirms.
            Assert.Equal((false, true, ControlType.CLICK_TO_MOVE, false, true), (l_Saved.FullScreen, l_Saved.VSync, l_Saved.CurrentControls, l_Saved.HoldToSell, l_Saved.TwitchExtension));

            // Boot replaces the Session but keeps DataPath, so the new session reads the settings
            // file written by the close above.
            l_Game.Boot();
            l_Game.Run("press CanvasMenu.Settings", "wait 1", "press SettingsCanvas.ShowGraphicsSettings");
            Assert.Contains("m_Resolution: 2560x1440", l_Game.Run("show"));
            // The vSync value is read back from the file, not kept from the first session's live
            // state.
            Assert.Equal(1, QualitySettings.vSyncCount);
        }

        /// <summary>
        /// A truncated JSON file must not stop the boot: the defaults load and are written back
        /// over it.
        /// </summary>
        [Fact]
        public void AnUnreadableSettingsFileIsReplacedByDefaults()
        {
            using Game l_Game = new Game();
            File.WriteAllText(l_Game.SettingsPath, "{ \"MusicVolume\": ");
            l_Game.Boot();

            // The default music volume is 50, and the second check shows the broken file was
            // rewritten with it.
            Assert.Equal(50, DataManager.Instance.SettingData.MusicVolume);
            Assert.Equal(50, JsonUtility.FromJson<SettingsData>(File.ReadAllText(l_Game.SettingsPath)).MusicVolume);
        }

        #endregion

        #region Languages

        /// <summary>
        /// Steps through languages with the arrows, then sets every Language value except NONE
        /// directly and reads the name each one's own file gives.
        /// </summary>
        [Fact]
        public void EachLanguageOfTheSettingsLoadsItsOwnFile()
        {
            using Game l_Game = new Game();
            l_Game.Boot();
            l_Game.Run("press CanvasMenu.Settings", "wait 1", "press SettingsCanvas.RightArrow_Language");
            // One step right from English gives French. Two steps left from there give Turkish, so
            // left from English wraps to the end of the list.
            Assert.Contains("m_RealLanguage: Français", l_Game.Run("show"));
            l_Game.Run("press SettingsCanvas.LeftArrow_Language", "press SettingsCanvas.LeftArrow_Language");
            Assert.Equal(Language.TURKISH, DataManager.Instance.SettingData.CurrentLanguage);
            Assert.Contains("m_RealLanguage: Türkçe", l_Game.Run("show"));

            // Setting CurrentLanguage on the settings data is enough for GetTraduction to return
            // that language's table, with no button press.
            string[] l_Names = Enum.GetValues(typeof(Language)).Cast<Language>().Where(l => l != Language.NONE)
                .Select(l =>
                {
                    DataManager.Instance.SettingData.CurrentLanguage = l;
                    // Every language file keeps this menu entry's text as "Play", which the test
                    // requires.
                    Assert.Equal("Play", (string)LocalizationManager.Instance.GetTraduction()["main-menu"]["play"]);
                    return (string)LocalizationManager.Instance.GetTraduction()["settings"]["real-language"];
                })
                .ToArray();
            // Eleven distinct names prove each language loads its own file rather than falling
            // back to a shared one.
            Assert.Equal(11, l_Names.Distinct().Count());
        }

        /// <summary>
        /// Checks that marked words in a description become colour tags taken from the Library's
        /// colours.
        /// </summary>
        [Fact]
        public void DescriptionsGetTheColoursOfTheirMarks()
        {
            using Game l_Game = new Game();
            l_Game.Boot();

            string l_Text = LocalizationManager.Instance.RewriteDescription((string)LocalizationManager.Instance.GetTraduction()["strain"]["costly-wait-description"]);
            // The expected string is built from the live colours, so changing WaitColor or
            // MoneyColor keeps this test passing.
            Assert.Equal("Each <color=#" + ColorUtility.ToHtmlStringRGB(Library.Instance.WaitColor) + ">wait</color> costs 2 <color=#"
                + ColorUtility.ToHtmlStringRGB(Library.Instance.MoneyColor) + ">coins</color>.", l_Text);
            // A null description gives an empty string instead of throwing.
            Assert.Equal("", LocalizationManager.Instance.RewriteDescription(null));
        }

        #endregion

        #region Difficulty and strains

        /// <summary>
        /// With MaxDifficultyReached at 1, only the first three difficulties open. Picking one sets
        /// its strain score and the strains and bonuses it brings.
        /// </summary>
        [Fact]
        public void ANewRunOpensTheDifficultiesTheFinishedRunsUnlockedAndEachSetsItsStrains()
        {
            using Game l_Game = new Game();
            l_Game.Boot();
            // These flags are set after Boot so the start-run path goes to the difficulty screen.
            DataManager.Instance.Data.AccessToStrain = true;
            DataManager.Instance.Data.TutorialDone_Playtest = true;
            DataManager.Instance.Data.MaxDifficultyReached = 1;

            l_Game.Run("press CanvasMenu.StartRun", "wait 1", "press StartRunCanvas.NewRun", "wait 1");
            Assert.Equal(State.DIFFICULTY, GameManager.Instance.CurrentState);
            // The locked group's interactable flag marks an open difficulty: PAWN, ROOK and KNIGHT
            // are true, the last three false.
            Assert.Equal(new[] { true, true, true, false, false, false },
                new[] { "PAWN", "ROOK", "KNIGHT", "BISHOP", "QUEEN", "KING" }.Select(d => SceneWiring.Get<CanvasGroup>(Named<DifficultyContainerBehaviour>(d), "m_lockedCanvasGroup").interactable));
            Assert.Contains("m_StrainTitle: Costly Wait", l_Game.Run("show"));

            // Pressing a locked difficulty does nothing; the command output reports it as not
            // interactable.
            Assert.StartsWith("not interactable", l_Game.Run("press DifficultyContainerBehaviour@BISHOP.Click"));
            l_Game.Run("press DifficultyContainerBehaviour@KNIGHT.Click");
            // The Knight choice sets CurrentStrain to 9 and fills the temporary strain and bonus
            // arrays checked next.
            Assert.Equal((DIFFICULTY.KNIGHT, 9), (DataManager.Instance.Data.CurrentDifficulty, DataManager.Instance.Data.CurrentStrain));
            Assert.Equal(new[] { 0, 3, 4, 5, 6, 7, 11, 12 }, Indexes(StrainManager.Instance.TemporaryStrain));
            Assert.Equal(new[] { 0, 1 }, Indexes(StrainManager.Instance.TemporaryBonus));
            l_Game.Run("wait 1");
            // A second after choosing, the game moves on to piece selection by itself.
            Assert.Equal(State.PIECE_SELECTION, GameManager.Instance.CurrentState);
        }

        /// <summary>
        /// Only BIG_CRUMBLE and the POCKET_MONEY bonus are unlocked here, so select-all picks a
        /// fixed set. A custom run with COSTLY_WAIT then charges coins per wait.
        /// </summary>
        [Fact]
        public void CustomStrainsAddTheirHeatOnlyWhenUnlockedAndTheirRulesApplyInTheRun()
        {
            using Game l_Game = new Game();
            l_Game.Boot();
            DataManager.Instance.Data.AccessToStrain = true;
            DataManager.Instance.Data.TutorialDone_Playtest = true;
            DataManager.Instance.Data.Bonus_PocketMoney_Unlock = true;
            l_Game.Run("press CanvasMenu.StartRun", "wait 1", "press StartRunCanvas.NewRun", "wait 1", "press CanvasDifficulty.Custom", "wait 1");
            Assert.Equal(State.STRAIN, GameManager.Instance.CurrentState);

            // Clicking BIG_CRUMBLE then pressing SelectAll leaves strains 3 to 7 selected.
            l_Game.Run("press StrainButton@BIG_CRUMBLE.OnClick", "press CanvasStrainModifier.SelectAll");
            Assert.Equal(new[] { 3, 4, 5, 6, 7 }, Indexes(StrainManager.Instance.TemporaryStrain));
            // Range(3, 5) yields 3, 4, 5, 6, 7, the same indexes as the assertion above, so the
            // counter shows their summed costs out of 30.
            int l_Heat = Enumerable.Range(3, 5).Sum(i => Cost((Strain)i));
            Assert.Contains("m_TextStrainCounter: " + l_Heat + "/30", l_Game.Run("show"));

            l_Game.Run("press CanvasStrainModifier.DeselectAll", "press StrainButton@COSTLY_WAIT.OnClick", "press StrainBonusButton@POCKET_MONEY.OnClick");
            // DeselectAll clears every strain, so only the one clicked afterwards stays selected.
            Assert.Equal(new[] { (int)Strain.COSTLY_WAIT }, Indexes(StrainManager.Instance.TemporaryStrain));
            Assert.Equal(new[] { (int)StrainBonus.POCKET_MONEY }, Indexes(StrainManager.Instance.TemporaryBonus));
            // The bonus adds nothing to the score; only COSTLY_WAIT's cost counts.
            Assert.Equal(Cost(Strain.COSTLY_WAIT), Modifier().CurrentStrainScore);

            l_Game.Run("press CanvasStrainModifier.Go");
            // Go stores DIFFICULTY.CUSTOM and the selected strains' summed cost as the run's
            // strain value.
            Assert.Equal((DIFFICULTY.CUSTOM, Cost(Strain.COSTLY_WAIT)), (DataManager.Instance.Data.CurrentDifficulty, DataManager.Instance.Data.CurrentStrain));
            // The waits cover the wheel's spin and the board setup that follows stopping it.
            l_Game.Run("wait 6", "press CanvasPieceSelector.StopWheels", "wait 6");
            Assert.Equal(State.BOARD_PLACEMENT, GameManager.Instance.CurrentState);
            Assert.True(StrainManager.Instance.ActivatedStrain[Strain.COSTLY_WAIT]);
            // A run starts here with 10 coins; the wait checks below count from that.
            Assert.Equal(10, ChessDataManager.Instance.Coins);

            l_Game.Run("press CanvasPreparation.Ready", "wait 4", "press WaitButton.OnClick");
            // The first wait costs WaitCost coins and moves CurrentWait to 2.
            Assert.Equal((10 - StrainManager.Instance.WaitCost, 2), (ChessDataManager.Instance.Coins, WaitManager.Instance.CurrentWait));
            l_Game.Run("wait 3");
            // Coins are brought down to 1, which is below the wait's cost.
            ChessDataManager.Instance.DecreaseCoin(ChessDataManager.Instance.Coins - 1);
            l_Game.Run("press WaitButton.OnClick");
            // With 1 coin the wait is refused: coins stay at 1 and CurrentWait stays at 2.
            Assert.Equal((1, 2), (ChessDataManager.Instance.Coins, WaitManager.Instance.CurrentWait));
        }

        /// <summary>
        /// With every strain unlocked, SelectAll reaches the top score. Turning two strains off
        /// clears FINAL_BOSS but leaves GAMBIT_EXPIRE on.
        /// </summary>
        [Fact]
        public void TheHeatOfAllStrainsReachesTheMarkersOfTheOtherStrains()
        {
            using Game l_Game = new Game();
            l_Game.Boot();
            foreach (string l_Flag in new[] { "BigCrumble", "RandomPromotion", "QueenArmy", "HeavyLanding", "DifficultStart", "Locks", "CostlyPromotion", "ModificatorArmy", "NoHero", "TileExhaust" })
            {
                // The unlock flags are fields named Strain_<name>_Unlocked on Data, set by
                // reflection. A name with no such field makes GetField return null and the
                // SetValue call throw.
                typeof(Data).GetField("Strain_" + l_Flag + "_Unlocked").SetValue(DataManager.Instance.Data, true);
            }

            DataManager.Instance.Data.AccessToStrain = true;
            DataManager.Instance.Data.TutorialDone_Playtest = true;
            l_Game.Run("press CanvasMenu.StartRun", "wait 1", "press StartRunCanvas.NewRun", "wait 1", "press CanvasDifficulty.Custom", "wait 1",
                "press CanvasStrainModifier.SelectAll");
            Assert.Equal(StrainManager.Instance.MaxStrainScore, Modifier().CurrentStrainScore);
            // All 19 strains, indexes 0 to 18, are selected, and their heat equals MaxStrainScore.
            Assert.Equal(Enumerable.Range(0, 19).ToArray(), Indexes(StrainManager.Instance.TemporaryStrain));

            l_Game.Run("press StrainButton@TILE_EXHAUST.OnClick", "press StrainButton@NO_HERO.OnClick");
            // FINAL_BOSS goes off when these two are removed, with no click on FINAL_BOSS itself.
            Assert.False(StrainManager.Instance.TemporaryStrain[(int)Strain.FINAL_BOSS]);
            Assert.True(StrainManager.Instance.TemporaryStrain[(int)Strain.GAMBIT_EXPIRE]);
            l_Game.Run("press CanvasStrainModifier.DeselectAll");
            // DeselectAll leaves no strain selected, including those switched on through other
            // strains.
            Assert.Empty(Indexes(StrainManager.Instance.TemporaryStrain));
        }

        /// <summary>
        /// Calls the result screen's unlock step directly: a first win grants access, a win with a
        /// strain unlocks more, and a third call with nothing new returns false.
        /// </summary>
        [Fact]
        public void AWonRunUnlocksStrainAccessThenTheStrainsAndDifficultyItWasWonWith()
        {
            using Game l_Game = new Game();
            l_Game.Boot();
            // The unlock canvas is taken from the inactive result canvas, which Named can find
            // because it searches inactive objects too.
            CanvasStrainUnlock l_Unlock = SceneWiring.Get<CanvasStrainUnlock>(Named<SuccessCanvas>("CNV_RESULT"), "m_CanvasStrainUnlock");
            Data l_Data = DataManager.Instance.Data;

            // On fresh data the first call returns true, granting strain access and the Rook
            // difficulty.
            Assert.True(l_Unlock.Initialize());
            Assert.True(l_Data.AccessToStrain && l_Data.Difficulty_Rook_Unlocked);

            l_Data.CurrentDifficulty = DIFFICULTY.ROOK;
            l_Data.ActiveStrains[(int)Strain.FIRST_RAW] = true;
            // Winning on ROOK with FIRST_RAW active unlocks Big Crumble and Knight; calling again
            // unlocks nothing and returns false.
            Assert.True(l_Unlock.Initialize());
            Assert.False(l_Unlock.Initialize());
            // The unlocks are already in the save file, so Initialize saves as well as setting the
            // flags.
            Data l_Saved = Serializer.Deserialize<Data>(File.ReadAllText(l_Game.SavePath));
            // Random Promotion stays locked, so only the strain the run was won with gets
            // unlocked.
            Assert.Equal((true, true, false), (l_Saved.Strain_BigCrumble_Unlocked, l_Saved.Difficulty_Knight_Unlocked, l_Saved.Strain_RandomPromotion_Unlocked));

            l_Data.TutorialDone_Playtest = true;
            l_Game.Run("press CanvasMenu.StartRun", "wait 1", "press StartRunCanvas.NewRun", "wait 1", "press CanvasDifficulty.Custom", "wait 1");
            // On the custom screen the unlocked strain's button is open and a still-locked one
            // stays locked.
            Assert.False(Named<StrainButton>("BIG_CRUMBLE").IsLocked);
            Assert.True(Named<StrainButton>("LOCKS").IsLocked);
        }

        /// <summary>
        /// Flips strain flags directly and checks that sell prices, the wave count and the
        /// generated waves change.
        /// </summary>
        [Fact]
        public void StrainsAndBonusesChangeWhatTheManagersCompute()
        {
            using Game l_Game = new Game();
            l_Game.Boot();
            StrainManager l_Strains = StrainManager.Instance;

            Assert.Equal(10, SellManager.Instance.GetPrice(10));
            l_Strains.ActivatedStrain[Strain._2O_PERCENT] = true;
            // With _2O_PERCENT active, a base price of 10 sells for 12.
            Assert.Equal(12, SellManager.Instance.GetPrice(10));

            Assert.Equal("1/5", ChessDataManager.Instance.GetCurrentWave());
            l_Strains.TemporaryStrain[(int)Strain.FINAL_BOSS] = true;
            // FINAL_BOSS adds one wave to the run's total, 5 to 6, even though it is only set in
            // the temporary array.
            Assert.Equal("1/6", ChessDataManager.Instance.GetCurrentWave());

            l_Strains.TemporaryStrain[(int)Strain.QUEEN_ARMY] = true;
            // Waves are built from the current strain flags, so CreateWaves must run after
            // QUEEN_ARMY is set.
            WaveManager.Instance.CreateWaves();
            Assert.All(WaveManager.Instance.Waves.Take(30), w => Assert.Contains(PieceType.QUEEN, w.Pieces));
        }

        /// <summary>
        /// Searches inactive objects too; First throws if no component of that type has the name.
        /// </summary>
        private static T Named<T>(string name) where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>(true).First(c => c.name == name);
        }

        /// <summary>
        /// Turns a flag array into the indexes that are true, e.g. { true, false, true } gives { 0,
        /// 2 }.
        /// </summary>
        private static int[] Indexes(bool[] flags)
        {
            return Enumerable.Range(0, flags.Length).Where(i => flags[i]).ToArray();
        }

        private static int Cost(Strain strain)
        {
            return Library.Instance.StrainInfo[strain].Cost;
        }

        /// <summary>
        /// Returns the first strain modifier found in the scene, or null if none is loaded.
        /// </summary>
        private static CanvasStrainModifier Modifier()
        {
            return UnityEngine.Object.FindObjectOfType<CanvasStrainModifier>();
        }

        #endregion

        #region Credits and links

        /// <summary>
        /// Captures what the link opener logs, then opens the credits, jumps to a slide, switches
        /// its tab and closes back to the menu.
        /// </summary>
        [Fact]
        public void TheCreditsShowOneSlideATabAndCloseBackToTheMenu_LinksOpenTheirAddress()
        {
            using Game l_Game = new Game();
            l_Game.Boot();
            // The link's address is written to standard error, so it is redirected into a
            // StringWriter and restored in finally even if the press throws.
            TextWriter l_Error = Console.Error;
            StringWriter l_Log = new StringWriter();
            Console.SetError(l_Log);
            try
            {
                l_Game.Run("press LinkOpener@ReportABug.OpenURL");
            }
            finally
            {
                Console.SetError(l_Error);
            }

            Assert.Contains("OpenURL: https://example.com/che/report-a-bug", l_Log.ToString());

            l_Game.Run("press CanvasMenu.Credits", "wait 1");
            Assert.Contains("m_GameBy: A game by", l_Game.Run("show"));
            // Jumping to slide 5 and pressing the partners slide's second button shows the last
            // slide and its second crew group.
            l_Game.Run("press CanvasCredits.ChangeSlide 5", "press PartnersSlide.Button_2_Click");
            string l_Screen = l_Game.Run("show");
            Assert.Contains("m_ThanksYou: And thank you for playing!", l_Screen);
            Assert.DoesNotContain("m_GameBy", l_Screen);
            // The second button shows m_Crew_2 and hides m_Crew_1.
            Assert.Equal(new[] { false, true }, new[] { "m_Crew_1", "m_Crew_2" }.Select(c => SceneWiring.Get<GameObject>(Named<PartnersSlide>("SpecialThanks"), c).activeSelf));

            l_Game.Run("press CanvasCredits.Close", "wait 1");
            Assert.Equal(State.MENU, GameManager.Instance.CurrentState);
        }

        #endregion

        #region Input

        /// <summary>
        /// Plugging a gamepad switches the scheme, selects a menu button and shows gamepad glyphs.
        /// Unplugging and clicking brings back the mouse scheme and hides them.
        /// </summary>
        [Fact]
        public void AGamepadTakesOverTheMenusWithItsGlyphsUntilTheMouseIsBack()
        {
            using Game l_Game = new Game();
            l_Game.Boot();
            Assert.NotEqual(EControlScheme.Gamepad, ControlSchemeManager.CurrentControlScheme);

            using Gamepad l_Gamepad = new Gamepad(l_Game);
            Assert.Equal(EControlScheme.Gamepad, ControlSchemeManager.CurrentControlScheme);
            // The gamepad takes over with the Play button selected, so presses start from there.
            Assert.Equal("BTN_Play", EventSystem.current.currentSelectedGameObject.name);
            Assert.Contains("[Gamepad 4] Select", l_Game.Run("show"));

            // One navigation press and a submit move from the menu into settings.
            l_Game.Run("button 7 -1", "button 0", "wait 1");
            Assert.Equal(State.SETTINGS, GameManager.Instance.CurrentState);
            Assert.Equal("TAB_Gameplay", EventSystem.current.currentSelectedGameObject.name);
            Assert.Contains("[Gamepad 5] Back", l_Game.Run("show"));
            l_Game.Run("button 6 1", "button 6 1", "button 0");
            // Two more navigation presses and a submit open the audio tab from the gameplay tab.
            Assert.True(SceneWiring.Get<GameObject>(Named<SettingsCanvas>("CNV_SETTINGS"), "m_AudioContainer").activeSelf);
            Assert.Equal("Gamepad 4", GlyphManager.Instance.GetButtonGlyph(RewiredConsts.Action.UiSubmit).name);

            l_Game.Run("button 1", "wait 1");
            Assert.Equal(State.MENU, GameManager.Instance.CurrentState);

            // Disposed explicitly here to check the mouse state; m_Plugged stops the using block
            // from unplugging it a second time.
            l_Gamepad.Dispose();
            Assert.Equal(EControlScheme.Mouse, ControlSchemeManager.CurrentControlScheme);
            // Without a gamepad the button glyph is null unless the second argument asks for the
            // keyboard glyph.
            Assert.Null(GlyphManager.Instance.GetButtonGlyph(RewiredConsts.Action.UiSubmit));
            Assert.Equal("Keyboard Return", GlyphManager.Instance.GetButtonGlyph(RewiredConsts.Action.UiSubmit, true).name);
            Assert.DoesNotContain("Select", l_Game.Run("show"));
        }

        /// <summary>
        /// Plays a whole first game with gamepad presses alone, from the menu through a won game to
        /// a purchase in the shop.
        /// </summary>
        [Fact]
        public void WithTheGamepadAloneARunIsStartedItsPiecesPlacedItsGameWonAndTheShopUsed()
        {
            using Game l_Game = new Game();
            // The save is written before Boot so the game starts with the tutorial marked done.
            File.WriteAllText(l_Game.SavePath, "{\"TutorialDone_Playtest\": true}");
            l_Game.Boot();
            using Gamepad l_Gamepad = new Gamepad(l_Game);

            // Play, new run, the wheel's stop, then the bishop from d1 to e1 and down to GO
            Pad(l_Game, "0", "0");
            Assert.Equal(State.PIECE_SELECTION, GameManager.Instance.CurrentState);
            // The waits cover the wheel spin and the move to the board.
            l_Game.Run("wait 5", "button 0", "wait 14");
            Pad(l_Game, "7 1", "6 1", "0", "6 1", "0");
            // Checks that the presses before it moved the piece to e1 before play begins.
            Assert.Equal(PieceType.BISHOP, Host.Board.Square("e1").Piece.GetPieceType(true));
            Pad(l_Game, "7 -1", "7 -1", "7 -1", "7 -1", "0");

            // The bishop takes the pawn on b4, the pawn on c2 the one come down to d3
            l_Game.Run("wait 2");
            Pad(l_Game, "6 1", "6 1", "0", "6 -1", "7 1", "6 -1", "0");
            l_Game.Run("wait 5");
            Pad(l_Game, "7 -1", "6 1", "0", "6 1", "0");
            l_Game.Run("wait 10", "button 0", "wait 3");
            Assert.Equal(State.SHOP, GameManager.Instance.CurrentState);

            // Right from the board: the first token, bought
            int l_Coins = ChessDataManager.Instance.Coins;
            Pad(l_Game, "6 1", "0");
            // Buying the token moves the game to the wheel game state.
            Assert.Equal(State.WHEEL_GAME, GameManager.Instance.CurrentState);
            Assert.True(ChessDataManager.Instance.Coins < l_Coins);
        }

        [Fact]
        public void InGameDownFromTheBoardTheGamepadReachesTheWait()
        {
            using Game l_Game = NewRunOnTheBoard();
            using Gamepad l_Gamepad = new Gamepad(l_Game);

            // In placement, the pawn held on c2 goes to the stock's free place that the shoulder button points at
            Pad(l_Game, "0", "4", "0");
            Assert.Null(Host.Board.Square("c2").Piece);
            // Single throws unless exactly one stock place holds a piece, so the pawn went into
            // the only filled place.
            Assert.Equal(PieceType.PAWN, StockManager.Instance.Places.Single(p => p.Piece).Piece.GetPieceType(true));

            l_Game.Run("press CanvasPreparation.Ready", "wait 2");
            Assert.True(GamePadSelectionManager.Instance.HasFocus);
            // Moves down at most six times, stopping as soon as the board loses gamepad focus.
            for (int i = 0; i < 6 && GamePadSelectionManager.Instance.HasFocus; i++)
            {
                l_Game.Run("button 7 -1", "wait 0.5");
            }

            Assert.Equal("BTN_Wait", EventSystem.current.currentSelectedGameObject.name);
        }

        /// <summary>
        /// A gamepad plugged in and pressed once, so that it takes over; pulled out and the mouse clicked when done, as the
        /// input stand-in and the control scheme outlive the game.
        /// </summary>
        private sealed class Gamepad : IDisposable
        {
            /// <summary>
            /// The game whose session receives the plug, press and unplug commands.
            /// </summary>
            private readonly Game m_Game;
            /// <summary>
            /// True until Dispose has run once, so calling Dispose again sends no commands.
            /// </summary>
            private bool m_Plugged = true;

            /// <summary>
            /// A single press after plugging in is what makes the game switch to the gamepad
            /// scheme.
            /// </summary>
            public Gamepad(Game game)
            {
                m_Game = game;
                m_Game.Run("gamepad on", "button 0", "wait 0.5");
            }

            /// <summary>
            /// The click after unplugging is what switches the scheme back to the mouse.
            /// </summary>
            public void Dispose()
            {
                if (m_Plugged)
                {
                    m_Plugged = false;
                    m_Game.Run("gamepad off", "click 0 0", "wait 0.1");
                }
            }
        }

        /// <summary>
        /// The gamepad's buttons (an action id, and the axis pushed where given), one after another as a player presses them.
        /// </summary>
        private static void Pad(Game game, params string[] buttons)
        {
            // Each press gets a half-second wait so the menus can react before the next one.
            foreach (string l_Button in buttons)
            {
                game.Run("button " + l_Button, "wait 0.5");
            }
        }

        #endregion

        #region Audio

        /// <summary>
        /// Checks the menu music, the settings ambiance colour and the run music. It then plays
        /// every audio event and compares its volume with the settings.
        /// </summary>
        [Fact]
        public void EveryAudioEventPlaysAtTheVolumeOfTheSettingsAndTheMusicFollowsTheState()
        {
            using Game l_Game = new Game();
            l_Game.Boot();
            Assert.Equal("BGM_MainMenu", BGM_Manager.Instance.GetCurrentBGM());
            Assert.True(AudioManager.IsPlaying(Sytavio.Audio.AudioEvents.BGM_MainMenu));

            l_Game.Run("press CanvasMenu.Settings", "wait 2");
            // Colours are compared as RGB hex strings, so alpha differences and small float gaps
            // do not matter.
            Assert.Equal(Hex(AmbianceOf("m_SettingsAmbiance").DefaultColor), Hex(Camera.main.backgroundColor));

            // A run started from the menu: the game's music takes over from the menu's.
            DataManager.Instance.Data.TutorialDone_Playtest = true;
            l_Game.Run("press SettingsCanvas.Close", "wait 1", "press CanvasMenu.StartRun", "wait 1", "press StartRunCanvas.NewRun", "wait 4",
                "press CanvasPieceSelector.StopWheels", "wait 14");
            Assert.Equal("BGM", BGM_Manager.Instance.GetCurrentBGM());
            // In a run the game music plays at 0.25 and the menu music is muted to 0.
            Assert.Equal((0.25f, 0f), (AudioManager.Instance.GetVolume("BGM"), AudioManager.Instance.GetVolume("BGM_MainMenu")));

            DataManager.Instance.SettingData.EffectVolume = 25;
            // Skip(1) leaves out the enum's first value, which is not played.
            foreach (Sytavio.Audio.AudioEvents l_Event in Enum.GetValues(typeof(Sytavio.Audio.AudioEvents)).Cast<Sytavio.Audio.AudioEvents>().Skip(1))
            {
                AudioSource l_Source = AudioManager.Play(l_Event);
                // With EffectVolume at 25, effects are expected at 0.25 and ambience events at
                // 0.5. The check compares to three decimal places.
                float l_Volume = AudioManager.Instance.AudioEventFile.GetEvent(l_Event.ToString()).SoundType == SoundType.Ambience ? 0.5f : 0.25f;
                Assert.Equal(l_Volume, l_Source.volume, 3);
            }
        }

        /// <summary>
        /// Edits a saved run to its fifth wave, reboots, continues it, and checks the boss's music
        /// and particle colours.
        /// </summary>
        [Fact]
        public void EachBossHasItsMusicAndAmbiance()
        {
            using Game l_Game = NewRunOnTheBoard();

            // The run saved at its first boss game, continued from the menu.
            Data l_Data = Serializer.Deserialize<Data>(File.ReadAllText(l_Game.SavePath));
            // The save is read, changed and written back before the second Boot, which then loads
            // it.
            l_Data.CurrentWave = 4;
            File.WriteAllText(l_Game.SavePath, Serializer.Serialize(l_Data, typeof(Data)));
            l_Game.Boot();
            l_Game.Run("press CanvasMenu.StartRun", "wait 1", "press StartRunCanvas.Continue", "wait 6");
            Boss l_Boss = BossManager.Instance.RunBosses[0];
            // The music name is "BGM_" plus the boss name with only its first letter upper case,
            // so a value written ABC would give BGM_Abc.
            Assert.Equal("BGM_" + l_Boss.ToString()[0] + l_Boss.ToString().Substring(1).ToLower(), BGM_Manager.Instance.GetCurrentBGM());
            Ambiance l_Ambiance = SceneWiring.Get<SerializableDictionary<Boss, Ambiance>>(AmbianceManager.Instance, "m_AmbiancePerBoss")[l_Boss];
            ParticleSystem l_Particles = SceneWiring.Get<ParticleSystem>(AmbianceManager.Instance, "m_ParticleSystemAmbiance");
            // The particle system's minimum start colour must match the boss ambiance's first
            // particle colour.
            Assert.Equal(Hex(l_Ambiance.ParticleColor_1), Hex(l_Particles.main.startColor.colorMin));
        }

        /// <summary>
        /// The game booted on a save whose tutorial is done, and a new run started up to its placement screen.
        /// </summary>
        private static Game NewRunOnTheBoard()
        {
            // The caller owns the returned Game and disposes it with a using declaration.
            Game l_Game = new Game();
            l_Game.Boot();
            // Set after Boot so the start-run path skips the tutorial.
            DataManager.Instance.Data.TutorialDone_Playtest = true;
            l_Game.Run("press CanvasMenu.StartRun", "wait 1", "press StartRunCanvas.NewRun", "wait 4", "press CanvasPieceSelector.StopWheels", "wait 14");
            return l_Game;
        }

        private static Ambiance AmbianceOf(string field)
        {
            return SceneWiring.Get<Ambiance>(AmbianceManager.Instance, field);
        }

        private static string Hex(Color color)
        {
            return ColorUtility.ToHtmlStringRGB(color);
        }

        #endregion

        #region Achievements

        /// <summary>
        /// Resets the Steam stats first so the achievement starts unset, then crosses the coin
        /// threshold in two steps.
        /// </summary>
        [Fact]
        public void AchievementsAreSetOnSteamWhenTheirConditionsAreMet()
        {
            // Reset before the game boots, so the session starts with no achievement already set.
            SteamUserStats.ResetAllStats(true);
            using Game l_Game = new Game();
            l_Game.Boot();

            ChessDataManager.Instance.IncreaseCoin(299);
            // 299 coins are not enough; the one added next reaches 300 and sets the achievement.
            Assert.False(Achieved(AchievementManager.ACH_BILLIONAIRE));
            ChessDataManager.Instance.IncreaseCoin(1);
            Assert.True(Achieved(AchievementManager.ACH_BILLIONAIRE));
        }

        private static bool Achieved(string name)
        {
            // The return value is ignored; a failed lookup leaves l_Achieved false.
            SteamUserStats.GetAchievement(name, out bool l_Achieved);
            return l_Achieved;
        }

        #endregion

        #region Collection

        /// <summary>
        /// Checks that paging back from the first gambit page wraps to the last one, and paging
        /// forward from there returns to the start.
        /// </summary>
        [Fact]
        public void TheGambitPagesReachTheLastGambitsAndWrapAround()
        {
            using Game l_Game = new Game();
            l_Game.Boot();
            l_Game.Run("press CanvasMenu.Collection", "wait 2", "press GambitCollectionSlide.DecreaseIndex", "wait 1");
            string l_Screen = l_Game.Run("show");
            Assert.Contains("Icon_1: whitelighter", l_Screen);
            Assert.Contains("Icon_8: zocman-tax", l_Screen);
            // The last page holds eight icons, so no ninth icon slot is shown.
            Assert.DoesNotContain("Icon_9:", l_Screen);

            l_Game.Run("press GambitCollectionSlide.IncreaseIndex", "wait 1");
            // Increasing from the last page wraps back to the first gambit.
            Assert.Contains("Icon_1: addiction", l_Game.Run("show"));
        }

        #endregion
    }
}
