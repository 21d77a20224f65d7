/*
 * Tests the Twitch features through Twitch.Server, which the tests drive with commands such as
 * 'twitch authorize', 'twitch vote' and 'twitch live on'. The chaos tests write CRUMBLING_GAME as
 * the save, sign in through the settings, continue the run live and pass a turn so the chat's gift
 * is offered. They then check the poll's choices, its votes and which pieces are forced or
 * blocked. The sign-in tests follow the refresh token in the settings file through refusal,
 * expiry, restart and revocation.
 */
using System;
using System.IO;
using System.Linq;
using Sytavio.CHE.Host;
using Sytavio.Core;
using Sytavio.SaveSystem;
using TwitchStandIn;
using UnityEngine;
using Xunit;

namespace Sytavio.CHE.Tests
{
    public class TwitchTests
    {
        #region Chaos mode

        /// <summary>
        /// A saved game on its 11th turn, the board crumbling: the enemy's queen, rook and two pawns (15) against the
        /// player's knight on a1, king on b1 and bishop on e1 (8). The board is saved a rank a line, from rank 5, 8 places a rank.
        /// </summary>
        private const string CRUMBLING_GAME = "{\"TutorialDone_Playtest\": true, \"RunInProgress\": true, \"CurrentRunState\": 1, \"Seed\": 12345,"
            + " \"CrumbleIndex\": 10, \"WaitCount\": 3, \"PiecesOnBoard\": ["
            + "\"\", \"\", \"Q_B_0\", \"R_B_0\", \"\", \"\", \"\", \"\", "
            + "\"P_B_0\", \"P_B_0\", \"\", \"\", \"\", \"\", \"\", \"\", "
            + "\"\", \"\", \"\", \"\", \"\", \"\", \"\", \"\", "
            + "\"\", \"\", \"\", \"\", \"\", \"\", \"\", \"\", "
            + "\"N_W_0\", \"K_W_0\", \"\", \"\", \"B_W_0\", \"\", \"\", \"\"]}";

        /// <summary>
        /// Opens the settings, checks the extension, starts the device sign-in and has the server
        /// authorize it; the first four commands stop before the sign-in starts, which the refusal
        /// test reuses.
        /// </summary>
        private static readonly string[] s_SignIn =
        {
            "press CanvasMenu.Settings", "wait 1", "press SettingsCanvas.ShowTwitchSettings", "press SettingsCanvas.CheckTwitchExtension",
            "press SettingsCanvas.OpenTwitchUI", "twitch authorize", "wait 6"
        };

        [Fact]
        public void SignedInFromTheSettings_ACrumblingGameProposesChaosOnce_TheChatsVotesChooseThePieceToMove_AndTheGiftIsPaid()
        {
            using Game l_Game = ToTheChatsGift();
            // Sign-in saves the server's refresh token to the settings file.
            Assert.StartsWith("standin.", JsonUtility.FromJson<SettingsData>(File.ReadAllText(l_Game.SettingsPath)).RefreshToken);
            Assert.True(CrumbleManager.Instance.CrumbleMode);
            Assert.Contains("m_CoinReward: $8", l_Game.Run("show"));

            // Taking the gift pays 8 coins and opens a poll with one choice for each of the
            // player's three pieces.
            l_Game.Run("press ChaosReward_UI.GetReward", "wait 3");
            Assert.Equal(8, ChessDataManager.Instance.Coins);
            StandInPoll l_Poll = Twitch.Server.CurrentPoll;
            Assert.Equal(new[] { "1 KNIGHT", "2 KING", "3 BISHOP" }, l_Poll.Choices.Select(c => c.Title));
            BasePieceBehaviour l_King = Square("b1").Piece;
            BasePieceBehaviour l_Knight = Square("a1").Piece;

            // While the chat votes, no piece moves; then the piece the most votes named must move, the others can't
            l_Game.Run("drag a1 b3", "twitch vote 2 7", "twitch vote 1 3", "wait 32");
            Assert.Same(l_Knight, Square("a1").Piece);
            Assert.Equal("TERMINATED", l_Poll.Status);
            Assert.True(l_King.Modifier.IsChaos);
            Assert.Equal((true, true), (l_Knight.Modifier.IsChaosBlocked, Square("e1").Piece.Modifier.IsChaosBlocked));
            // Votes are stored as percentages indexed from 1: 7 of 10 votes is 70 and 3 of 10 is
            // 30.
            Assert.Equal(new[] { 30, 70, 0 }, Enumerable.Range(1, 3).Select(i => ChaosModeManager.Instance.Votes[i]));
            // The blocked knight still cannot move after the poll.
            l_Game.Run("drag a1 b3", "wait 1");
            Assert.Same(l_Knight, Square("a1").Piece);

            l_Game.Run("drag b1 a2", "wait 5");
            Assert.Same(l_King, Square("a2").Piece);
            // Moving the chosen king clears both the chaos flag and the block flag.
            Assert.False(l_King.Modifier.IsChaos || l_Knight.Modifier.IsChaosBlocked);

            // The board still calls for chaos, but it was proposed once this game
            Assert.True(BoardAnalyzer.Instance.CheckIfShouldCallChaosMode());
            Assert.DoesNotContain("m_CoinReward", l_Game.Run("show"));
            // The same poll object means no second poll was started.
            Assert.Same(l_Poll, Twitch.Server.CurrentPoll);
        }

        [Fact]
        public void APollNobodyVotesIn_LeavesTheGameToDrawThePieceToMove()
        {
            using Game l_Game = ToTheChatsGift();
            // No votes are cast; 35 seconds let the poll end on its own.
            l_Game.Run("press ChaosReward_UI.GetReward", "wait 35");
            Assert.Equal("TERMINATED", Twitch.Server.CurrentPoll.Status);
            BasePieceBehaviour[] l_Pieces = new[] { "b1", "a1", "e1" }.Select(s => Square(s).Piece).ToArray();
            // The game draws exactly one piece to move and blocks the other two.
            Assert.Single(l_Pieces, p => p.Modifier.IsChaos);
            Assert.Equal(2, l_Pieces.Count(p => p.Modifier.IsChaosBlocked));
        }

        /// <summary>
        /// Signed in from the settings, the channel live, the crumbling game continued: the player waits a turn and the
        /// chat's gift is offered. The engine's random numbers start over: the enemy's choices repeat.
        /// </summary>
        private static Game ToTheChatsGift()
        {
            // Fixes Unity's random seed before Boot so the enemy's choices repeat, which the board
            // checks rely on.
            UnityEngine.Random.InitState(0);
            Game l_Game = new Game();
            File.WriteAllText(l_Game.SavePath, CRUMBLING_GAME);
            l_Game.Boot();
            l_Game.Run(s_SignIn);
            Assert.Contains("m_TwitchConnectionStatus: Logged in as CHE_Streamer (id 141981764)", l_Game.Run("show"));
            // The channel goes live before Continue; WaitButton passes a turn, after which the
            // gift is offered.
            l_Game.Run("press SettingsCanvas.Close", "wait 1", "twitch live on", "press CanvasMenu.StartRun", "wait 1", "press StartRunCanvas.Continue", "wait 6",
                "press WaitButton.OnClick", "wait 3");
            return l_Game;
        }

        private static TileBehaviour Square(string name) => Board.Square(name);

        #endregion

        #region Sign-in

        [Fact]
        public void ASignInTheStreamerRefusesOrLetsExpireStopsSignedOut_AndCanBeStartedAgain()
        {
            using Game l_Game = new Game();
            l_Game.Boot();
            l_Game.Run(s_SignIn.Take(4).ToArray());
            // Console.Error is redirected to capture the sign-in failure messages, and the finally
            // block restores it even if a run throws.
            TextWriter l_Error = Console.Error;
            StringWriter l_Log = new StringWriter();
            Console.SetError(l_Log);
            try
            {
                l_Game.Run("press SettingsCanvas.OpenTwitchUI", "twitch deny", "wait 6");
                // A lifetime of 0 makes the next device code expire before it is authorized.
                Twitch.Server.DeviceCodeLifetime = 0;
                l_Game.Run("press SettingsCanvas.OpenTwitchUI", "twitch authorize", "wait 6");
            }
            finally
            {
                Console.SetError(l_Error);
            }

            Assert.Contains("Twitch sign-in stopped: access_denied", l_Log.ToString());
            Assert.Contains("Twitch sign-in stopped: expired_token", l_Log.ToString());
            Assert.Contains("m_TwitchConnectionStatus: Not connected", l_Game.Run("show"));
            Assert.Equal("", DataManager.Instance.SettingData.RefreshToken);

            // Restored so that the third attempt can succeed.
            Twitch.Server.DeviceCodeLifetime = 1800;
            l_Game.Run("press SettingsCanvas.OpenTwitchUI", "twitch authorize", "wait 6");
            Assert.Contains("m_TwitchConnectionStatus: Logged in as CHE_Streamer", l_Game.Run("show"));
        }

        [Fact]
        public void TheSavedTokenSignsInAtTheNextStart_ARevokedGrantSignsOut()
        {
            using Game l_Game = new Game();
            l_Game.Boot();
            l_Game.Run(s_SignIn);
            l_Game.Run("press SettingsCanvas.Close", "wait 1");
            string l_Saved = DataManager.Instance.SettingData.RefreshToken;

            // Booting the same Game again reads the saved token and signs in with it; afterwards
            // the saved token differs from the old one.
            l_Game.Boot();
            Assert.Equal("CHE_Streamer", TwitchManager.Instance.User.display_name);
            Assert.NotEqual(l_Saved, DataManager.Instance.SettingData.RefreshToken);

            // A token Twitch no longer knows (revoked by the streamer) is forgotten at the next start
            SettingsData l_Settings = JsonUtility.FromJson<SettingsData>(File.ReadAllText(l_Game.SettingsPath));
            // A token the server does not know, as after the streamer revokes access.
            l_Settings.RefreshToken = "revoked";
            File.WriteAllText(l_Game.SettingsPath, JsonUtility.ToJson(l_Settings));
            l_Game.Boot();
            Assert.Null(TwitchManager.Instance.User);
            Assert.Equal("", JsonUtility.FromJson<SettingsData>(File.ReadAllText(l_Game.SettingsPath)).RefreshToken);
        }

        #endregion
    }
}
