using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Sytavio.Core;
using TMPro;
using TwitchStandIn;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE.Host
{
    /// <summary>
    /// Twitch for the game: the stand-in server that TwitchManager signs in to and polls (stubs/Twitch), the chaos mode's
    /// interface on the in-game canvas, and the streamer's and viewers' side of Twitch as the `twitch` command.
    /// </summary>
    public static class Twitch
    {
        #region Fields

        private static readonly string[] s_Addresses = { "m_AuthBaseUrl", "m_ApiBaseUrl", "m_ExtensionUrl", "m_ExplanationUrl" };

        private static TwitchServer s_Server;

        public static TwitchServer Server => s_Server;

        #endregion

        #region Server

        /// <summary>
        /// Starts a fresh stand-in server on the port TwitchManager's settings name, or on a free one when another copy
        /// of the game holds it.
        /// </summary>
        public static void Start()
        {
            s_Server?.Stop();
            s_Server = new TwitchServer();
            try
            {
                s_Server.Start(new Uri(Setting("m_ApiBaseUrl")).Port);
            }
            catch (HttpListenerException)
            {
                s_Server = new TwitchServer();
                s_Server.Start(FreePort());
            }
        }

        private static string Setting(string field)
        {
            string l_Json = File.ReadAllText(Path.Combine(SceneWiring.DataFolder, nameof(TwitchManager) + ".json"));
            return System.Text.Json.JsonDocument.Parse(l_Json).RootElement.GetProperty(field).GetString();
        }

        private static int FreePort()
        {
            TcpListener l_Listener = new TcpListener(IPAddress.Loopback, 0);
            l_Listener.Start();
            int l_Port = ((IPEndPoint)l_Listener.LocalEndpoint).Port;
            l_Listener.Stop();
            return l_Port;
        }

        #endregion

        #region Building

        public static void Build(SceneWiring scene)
        {
            TwitchManager l_Manager = scene.Placed<TwitchManager>();
            foreach (string l_Field in s_Addresses)
            {
                UriBuilder l_Address = new UriBuilder(SceneWiring.Get<string>(l_Manager, l_Field)) { Port = new Uri(s_Server.BaseUrl).Port };
                SceneWiring.Set(l_Manager, l_Field, l_Address.Uri.ToString());
            }

            GameObject l_Canvas = GameScene.CanvasOf(scene, State.INGAME);

            // The viewers' gift, opened by the chaos mode manager
            ChaosReward_UI l_Reward = scene.Add<ChaosReward_UI>(SceneWiring.Child(l_Canvas, "ChaosReward", false));
            SceneWiring.Set(l_Reward, "m_FloatingTextSpawner", Board.TextSpawner(l_Reward.transform));

            // The vote's banner and its filling gauge, faded in while the chat votes
            ChaosMode_UIBehaviour l_Vote = scene.Add<ChaosMode_UIBehaviour>(SceneWiring.Child(l_Canvas, "ChaosMode"));
            CanvasGroup l_Group = l_Vote.gameObject.AddComponent<CanvasGroup>();
            l_Group.alpha = 0f;
            SceneWiring.Set(l_Vote, "m_Group", l_Group);
            GameObject l_Gauge = SceneWiring.Child(l_Vote.gameObject, "Gauge");
            SceneWiring.Set(l_Vote, "m_FillAmountContainer", l_Gauge.transform);
            SceneWiring.Set(l_Vote, "m_FilledAmountImage", l_Gauge.AddComponent<Image>());

            // The pieces' vote marks are hidden until the chat has voted
            Library l_Library = scene.Placed<Library>();
            foreach (string l_Field in new[] { "m_PiecePerType_W", "m_PiecePerType_B" })
            {
                foreach (BasePieceBehaviour l_Piece in SceneWiring.Get<SerializableDictionary<PieceType, BasePieceBehaviour>>(l_Library, l_Field).Values)
                {
                    PieceVisualEffect l_Visual = l_Piece.GetComponent<PieceVisualEffect>();
                    foreach (string l_Mark in new[] { "m_ChaosSelected", "m_ChaosNotSelected" })
                    {
                        // The share of the votes counts up on the mark's text
                        ChaosHightlightVisualEffect l_Highlight = SceneWiring.Get<ChaosHightlightVisualEffect>(l_Visual, l_Mark);
                        GameObject l_Share = SceneWiring.Get<Component>(l_Highlight, "m_PercentageText").gameObject;
                        SceneWiring.Set(l_Highlight, "m_Text", l_Share.AddComponent<TextMeshProUGUI>());
                        l_Highlight.gameObject.SetActive(false);
                    }

                    SceneWiring.Get<CanvasGroup>(l_Visual, "m_BrainHandModeCanvasGroup").alpha = 0f;
                }
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// twitch authorize | deny | live on|off | vote &lt;piece number&gt; &lt;count&gt;
        /// </summary>
        public static string Command(string[] words)
        {
            switch (words[1])
            {
                case "authorize":
                    s_Server.Deny = false;
                    string l_Code = s_Server.LastUserCode;
                    return l_Code != null && s_Server.Authorize(l_Code) ? "authorised " + l_Code : "no code to authorise";
                case "deny":
                    s_Server.Deny = true;
                    return null;
                case "live":
                    s_Server.SetLive(words[2] == "on");
                    return null;
                case "vote":
                    return s_Server.Vote(int.Parse(words[2]) - 1, int.Parse(words[3])) ? null : "no such choice in an open poll";
                default:
                    return "unknown twitch command: " + words[1];
            }
        }

        #endregion

        #region Screen

        /// <summary>
        /// The channel's poll as the viewers see it, and the pieces the chat chose or blocked.
        /// </summary>
        public static void Describe(StringBuilder builder)
        {
            StandInPoll l_Poll = s_Server?.CurrentPoll;
            if (l_Poll != null)
            {
                builder.AppendLine("[twitch poll] " + l_Poll.Title + " (" + l_Poll.Status + "): "
                    + string.Join(", ", l_Poll.Choices.Select(c => c.Title + " = " + c.Votes)));
            }

            BasePieceBehaviour[] l_Pieces = UnityEngine.Object.FindObjectsOfType<BasePieceBehaviour>()
                .Where(p => p.Modifier != null && (p.Modifier.IsChaos || p.Modifier.IsChaosBlocked)).ToArray();
            if (l_Pieces.Length > 0)
            {
                builder.AppendLine("[chaos] must move: " + string.Join(", ", l_Pieces.Where(p => p.Modifier.IsChaos).Select(Name))
                    + "; blocked: " + string.Join(", ", l_Pieces.Where(p => p.Modifier.IsChaosBlocked).Select(Name)));
            }
        }

        private static string Name(BasePieceBehaviour piece)
        {
            string l_Square = Enumerable.Range(1, 7).Select(i => "stock" + i)
                .Concat(Enumerable.Range(0, 8).SelectMany(f => Enumerable.Range(1, 8).Select(r => (char)('a' + f) + r.ToString())))
                .FirstOrDefault(s => Board.Square(s) == piece.CurrentTile);
            return piece.GetPieceType(true) + " " + l_Square;
        }

        #endregion
    }
}
