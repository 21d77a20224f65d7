// Stand-in for Twitch's servers (id.twitch.tv device-code sign-in, api.twitch.tv Helix users, streams and polls), unreachable here: a small HTTP server on localhost.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Web;

namespace TwitchStandIn
{
    public class TwitchServer
    {
        #region Types

        private class Device
        {
            public string DeviceCode;
            public string UserCode;
            public DateTime Expires;
            public bool Authorized;
        }

        #endregion

        #region Fields

        private const string DeviceGrant = "urn:ietf:params:oauth:grant-type:device_code";
        private const string RefreshGeneration = "standin";

        private readonly object m_Lock = new object();
        private readonly List<Device> m_Devices = new List<Device>();
        private readonly HashSet<string> m_AccessTokens = new HashSet<string>();
        private readonly List<StandInPoll> m_Polls = new List<StandInPoll>();
        private readonly Random m_Random = new Random();
        private HttpListener m_Listener;
        private string m_BaseUrl;
        private bool m_Live;
        private int m_NextId = 1;

        public string UserId = "141981764";
        public string UserDisplayName = "CHE_Streamer";
        public bool Deny;
        public int DeviceCodeLifetime = 1800;
        public int PollingInterval = 5;

        #endregion

        #region Properties

        public string BaseUrl
        {
            get { return m_BaseUrl; }
        }

        public StandInPoll CurrentPoll
        {
            get
            {
                lock (m_Lock)
                {
                    return m_Polls.Count > 0 ? m_Polls[m_Polls.Count - 1] : null;
                }
            }
        }

        public string LastUserCode
        {
            get
            {
                lock (m_Lock)
                {
                    return m_Devices.Count > 0 ? m_Devices[m_Devices.Count - 1].UserCode : null;
                }
            }
        }

        #endregion

        #region Public Methods

        public void Start(int port)
        {
            m_BaseUrl = "http://localhost:" + port + "/";
            m_Listener = new HttpListener();
            m_Listener.Prefixes.Add(m_BaseUrl);
            m_Listener.Start();
            HttpListener listener = m_Listener;
            Task.Run(() => Listen(listener));
        }

        public void Stop()
        {
            m_Listener?.Close();
            m_Listener = null;
        }

        public bool Authorize(string userCode)
        {
            lock (m_Lock)
            {
                Device device = m_Devices.Find(d => string.Equals(d.UserCode, userCode, StringComparison.OrdinalIgnoreCase));
                if (device == null)
                {
                    return false;
                }
                device.Authorized = true;
                return true;
            }
        }

        public void SetLive(bool live)
        {
            lock (m_Lock)
            {
                m_Live = live;
            }
        }

        // choice: position in the active poll, from 0
        public bool Vote(int choice, int count)
        {
            lock (m_Lock)
            {
                StandInPoll poll = ActivePoll();
                if (poll == null || choice < 0 || choice >= poll.Choices.Count)
                {
                    return false;
                }
                poll.Choices[choice].Votes += count;
                return true;
            }
        }

        #endregion

        #region Listening

        private async Task Listen(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Handle(context);
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            (int status, JsonNode answer) reply;
            try
            {
                lock (m_Lock)
                {
                    reply = Route(request, body);
                }
            }
            catch (Exception e)
            {
                reply = Error(400, e.Message);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply.answer.ToJsonString());
            context.Response.StatusCode = reply.status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private (int, JsonNode) Route(HttpListenerRequest request, string body)
        {
            string route = request.HttpMethod + " " + request.Url.AbsolutePath.TrimEnd('/');
            switch (route)
            {
                case "POST /oauth2/device":
                    return DeviceCode(Form(request, body));
                case "POST /oauth2/token":
                    return Token(Form(request, body));
                case "GET /activate":
                    return Authorize(request.QueryString["device-code"]) ? Message(200, "device authorised") : Error(404, "unknown code");
                case "GET /extension":
                case "GET /explanation":
                    return Message(200, "Twitch stand-in: with the extension on, viewers vote on the piece the player must move");
            }
            if (!route.Contains(" /helix/"))
            {
                return Error(404, "Not Found");
            }
            string token = request.Headers["Authorization"] ?? "";
            // Any non-empty Client-Id passes here; Twitch answers 401 when the Client-Id does not
            // match the client the token was issued to.
            if (string.IsNullOrEmpty(request.Headers["Client-Id"]) || !token.StartsWith("Bearer ") || !m_AccessTokens.Contains(token.Substring(7)))
            {
                return Error(401, "Invalid OAuth token");
            }
            switch (route)
            {
                case "GET /helix/users":
                    return Data(User());
                case "GET /helix/streams":
                    // Only user_id is matched here; Twitch also accepts user_login and several ids
                    // in one request.
                    return request.QueryString["user_id"] == UserId && m_Live ? Data(Stream()) : Data();
                case "POST /helix/polls":
                    return CreatePoll(JsonNode.Parse(body));
                case "PATCH /helix/polls":
                    return EndPoll(JsonNode.Parse(body));
            }
            return Error(404, "Not Found");
        }

        private static NameValueCollection Form(HttpListenerRequest request, string body)
        {
            NameValueCollection form = HttpUtility.ParseQueryString(body);
            form.Add(request.QueryString);
            return form;
        }

        #endregion

        #region Sign-in

        private (int, JsonNode) DeviceCode(NameValueCollection form)
        {
            // Only client_id is required here; Twitch's device endpoint also rejects a request
            // without a scopes parameter.
            if (string.IsNullOrEmpty(form["client_id"]))
            {
                return Error(400, "missing client id");
            }
            Device device = new Device
            {
                DeviceCode = Guid.NewGuid().ToString("N"),
                UserCode = RandomCode(8),
                Expires = DateTime.UtcNow.AddSeconds(DeviceCodeLifetime)
            };
            m_Devices.Add(device);
            return (200, new JsonObject
            {
                ["device_code"] = device.DeviceCode,
                ["expires_in"] = DeviceCodeLifetime,
                ["interval"] = PollingInterval,
                ["user_code"] = device.UserCode,
                ["verification_uri"] = m_BaseUrl + "activate?public=true&device-code=" + device.UserCode
            });
        }

        /// <summary>
        /// client_id is not checked on token requests here, while Twitch requires it for both the
        /// device grant and the refresh grant.
        /// </summary>
        private (int, JsonNode) Token(NameValueCollection form)
        {
            if (form["grant_type"] == "refresh_token")
            {
                string refreshToken = form["refresh_token"] ?? "";
                return refreshToken.StartsWith(RefreshGeneration + ".") ? IssueTokens() : Error(400, "Invalid refresh token");
            }
            if (form["grant_type"] != DeviceGrant)
            {
                return Error(400, "unsupported grant type");
            }
            Device device = m_Devices.Find(d => d.DeviceCode == form["device_code"]);
            if (device == null)
            {
                return Error(400, "invalid device code");
            }
            if (DateTime.UtcNow >= device.Expires)
            {
                m_Devices.Remove(device);
                return Error(400, "expired_token");
            }
            if (Deny)
            {
                m_Devices.Remove(device);
                return Error(400, "access_denied");
            }
            if (!device.Authorized)
            {
                return Error(400, "authorization_pending");
            }
            m_Devices.Remove(device);
            return IssueTokens();
        }

        private (int, JsonNode) IssueTokens()
        {
            string accessToken = Guid.NewGuid().ToString("N");
            // Access tokens here stay valid until the process ends, whatever expires_in says;
            // Twitch rejects a token once it has expired.
            m_AccessTokens.Add(accessToken);
            return (200, new JsonObject
            {
                ["access_token"] = accessToken,
                ["refresh_token"] = RefreshGeneration + "." + Guid.NewGuid().ToString("N"),
                ["scope"] = "channel:manage:polls channel:read:polls",
                ["token_type"] = "bearer",
                ["expires_in"] = 14400
            });
        }

        private string RandomCode(int length)
        {
            const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ";
            char[] code = new char[length];
            for (int i = 0; i < length; i++)
            {
                code[i] = letters[m_Random.Next(letters.Length)];
            }
            return new string(code);
        }

        #endregion

        #region Helix

        /// <summary>
        /// Only id and display_name are sent; Twitch's user object also carries login, type,
        /// profile image and more.
        /// </summary>
        private JsonObject User()
        {
            return new JsonObject
            {
                ["id"] = UserId,
                ["display_name"] = UserDisplayName
            };
        }

        /// <summary>
        /// Only type is sent; a Twitch stream object also carries id, user_id, title, viewer_count
        /// and more.
        /// </summary>
        private JsonObject Stream()
        {
            return new JsonObject
            {
                ["type"] = "live"
            };
        }

        private (int, JsonNode) CreatePoll(JsonNode body)
        {
            if ((string)body["broadcaster_id"] != UserId)
            {
                return Error(401, "The ID in broadcaster_id must match the user ID found in the request's OAuth token.");
            }
            string title = (string)body["title"] ?? "";
            JsonArray choices = body["choices"] as JsonArray;
            int duration = (int?)body["duration"] ?? 0;
            if (title.Length == 0 || title.Length > 60 || choices == null || choices.Count < 2 || choices.Count > 5 || duration < 15 || duration > 1800)
            {
                return Error(400, "The poll needs a title of 1 to 60 characters, 2 to 5 choices and a duration of 15 to 1800 seconds.");
            }
            // The duration is checked but not kept, so the poll stays ACTIVE until a PATCH ends
            // it; Twitch closes it as COMPLETED when time runs out.
            StandInPoll poll = new StandInPoll { Id = NextId(), BroadcasterId = UserId, Title = title };
            foreach (JsonNode choice in choices)
            {
                string choiceTitle = (string)choice["title"] ?? "";
                if (choiceTitle.Length == 0 || choiceTitle.Length > 25)
                {
                    return Error(400, "A choice's title holds 1 to 25 characters.");
                }
                poll.Choices.Add(new StandInPollChoice { Title = choiceTitle });
            }
            m_Polls.Add(poll);
            return Data(PollJson(poll));
        }

        private (int, JsonNode) EndPoll(JsonNode body)
        {
            StandInPoll poll = m_Polls.Find(p => p.Id == (string)body["id"] && p.BroadcasterId == (string)body["broadcaster_id"]);
            string status = (string)body["status"];
            if (poll == null || (status != "TERMINATED" && status != "ARCHIVED"))
            {
                return Error(400, "Unknown poll or status.");
            }
            if (poll.Status != "ACTIVE")
            {
                return Error(400, "The poll is not active.");
            }
            poll.Status = status;
            return Data(PollJson(poll));
        }

        private StandInPoll ActivePoll()
        {
            return m_Polls.FindLast(p => p.Status == "ACTIVE");
        }

        /// <summary>
        /// Only the poll id and each choice's votes are sent; Twitch's poll object also carries
        /// title, status, duration and each choice's id and title.
        /// </summary>
        private JsonObject PollJson(StandInPoll poll)
        {
            JsonArray choices = new JsonArray();
            foreach (StandInPollChoice choice in poll.Choices)
            {
                choices.Add(new JsonObject
                {
                    ["votes"] = choice.Votes
                });
            }
            return new JsonObject
            {
                ["id"] = poll.Id,
                ["choices"] = choices
            };
        }

        private string NextId()
        {
            return (m_NextId++).ToString();
        }

        #endregion

        #region Answers

        private static (int, JsonNode) Data(params JsonNode[] items)
        {
            return (200, new JsonObject { ["data"] = new JsonArray(items) });
        }

        private static (int, JsonNode) Error(int status, string message)
        {
            // Twitch's error bodies also name the status in an error field; only status and
            // message are sent here.
            return (status, new JsonObject { ["status"] = status, ["message"] = message });
        }

        private static (int, JsonNode) Message(int status, string message)
        {
            return (status, new JsonObject { ["message"] = message });
        }

        #endregion
    }
}
