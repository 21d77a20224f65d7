/*
 * Links the game to a Twitch account and runs chat polls for chaos mode. Sign-in uses the OAuth
 * device flow: OpenLink requests a user code, opens the verification page and polls for tokens,
 * while Start silently renews a saved refresh token. Both paths end by reading the user, which
 * enables the extension features. CreateChaosPoll posts a poll of piece choices and keeps its id.
 * CloseCurrentPoll ends the poll, and ApplyVotes turns the returned counts into per-piece
 * percentages and a winner on ChaosModeManager. Every API call goes through CO_SendApi, which
 * renews the access token once on a 401 and resends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

using Sytavio.Core;

using TMPro;
using DG.Tweening;
using Febucci.UI;


namespace Sytavio.CHE
{
    /// <summary>
    /// JsonUtility maps JSON keys onto public fields by exact name, so these field names must match
    /// the keys in responses and requests. Keys without a matching field are ignored.
    /// </summary>
    [System.Serializable]
    public class DeviceCodeResponse
    {
        public string device_code;
        public string user_code;
        public string verification_uri;
        public int expires_in;
        public int interval;
    }

    [System.Serializable]
    public class TokenResponse
    {
        public string access_token;
        public string refresh_token;
        public string scope;
        public string token_type;
        public int expires_in;
    }

    [System.Serializable]
    public class TwitchUser
    {
        public string id;
        public string display_name;
    }

    [System.Serializable]
    public class TwitchUsersResponse
    {
        public TwitchUser[] data;
    }

    /// <summary>
    /// No fields are needed: only the number of entries in the streams response is used, to tell
    /// whether the user is live.
    /// </summary>
    [System.Serializable]
    public class TwitchStream
    {
    }

    [System.Serializable]
    public class TwitchStreamsResponse
    {
        public TwitchStream[] data;
    }

    /// <summary>
    /// Only the vote count is read. Choices are matched to pieces by position.
    /// </summary>
    [System.Serializable]
    public class TwitchPollChoice
    {
        public int votes;
    }

    [System.Serializable]
    public class TwitchPoll
    {
        public string id;
        public TwitchPollChoice[] choices;
    }

    [System.Serializable]
    public class TwitchPollsResponse
    {
        public TwitchPoll[] data;
    }

    [System.Serializable]
    public class TwitchPollChoiceRequest
    {
        public string title;
    }

    [System.Serializable]
    public class TwitchCreatePollRequest
    {
        public string broadcaster_id;
        public string title;
        public TwitchPollChoiceRequest[] choices;
        public int duration;
    }

    [System.Serializable]
    public class TwitchEndPollRequest
    {
        public string broadcaster_id;
        public string id;
        public string status;
    }

    [System.Serializable]
    public class TwitchError
    {
        public string message;
    }

    public class TwitchManager : SingletonMonoBehaviour<TwitchManager>
    {
        #region Fields

        /// <summary>
        /// Grant type of the OAuth device authorization flow, sent when polling for the token.
        /// </summary>
        private const string DeviceGrant = "urn:ietf:params:oauth:grant-type:device_code";
        /// <summary>
        /// Choices beyond this count are not sent to the poll.
        /// </summary>
        private const int MaxPollChoices = 5;

        /// <summary>
        /// The base URLs and client id come from the inspector, and every request is built by
        /// appending a path to a base URL.
        /// </summary>
        [Header("Twitch")]
        [SerializeField] private string m_AuthBaseUrl = "";
        [SerializeField] private string m_ApiBaseUrl = "";
        [SerializeField] private string m_ClientId = "";
        [SerializeField] private string m_Scopes = "channel:manage:polls channel:read:polls";
        /// <summary>
        /// Sent as the poll duration in seconds.
        /// </summary>
        [SerializeField] private int m_PollDuration = 60;

        [Header("Links")]
        [SerializeField] private string m_ExtensionUrl = "";
        [SerializeField] private string m_ExplanationUrl = "";

        private TwitchUser m_User;
        /// <summary>
        /// Held in memory only; the refresh token is what persists in the settings.
        /// </summary>
        private string m_AccessToken;
        /// <summary>
        /// Handle of the running device sign-in, so a new OpenLink call can stop it first. The
        /// silent sign-in is not tracked here.
        /// </summary>
        private Coroutine m_SignIn;
        /// <summary>
        /// Null when no poll is open or its creation response has not arrived, and CloseCurrentPoll
        /// does nothing then.
        /// </summary>
        private string m_CurrentPollId;
        private List<(string, int)> m_CurrentChoices = new List<(string, int)>();

        #endregion

        #region Properties

        public TwitchUser User => m_User;

        #endregion

        #region Events

        public Action OnUpdateUser;

        #endregion

        #region Unity Events

        private void Start()
        {
            StartCoroutine(CO_SilentSignIn());
        }

        #endregion

        #region Links

        /// <summary>
        /// Restarts the device sign-in on each call.
        /// </summary>
        public void OpenLink()
        {
            if (m_SignIn != null)
            {
                StopCoroutine(m_SignIn);
            }
            m_SignIn = StartCoroutine(CO_DeviceSignIn());
        }

        public void OpenExtensionLink()
        {
            Application.OpenURL(m_ExtensionUrl);
        }

        public void OpenTwitchExplanationLink()
        {
            Application.OpenURL(m_ExplanationUrl);
        }

        #endregion

        #region Sign In

        private IEnumerator CO_SilentSignIn()
        {
            // DataManager reads the settings in its own Start
            yield return null;
            // Without a saved refresh token, the player stays signed out until OpenLink is used.
            string refreshToken = DataManager.Instance.SettingData.RefreshToken;
            if (string.IsNullOrEmpty(refreshToken))
            {
                yield break;
            }
            yield return CO_RefreshToken(refreshToken);
            // The access token stays empty when the refresh failed, so the user is read only after
            // a successful refresh.
            if (!string.IsNullOrEmpty(m_AccessToken))
            {
                yield return CO_FetchUser();
            }
        }

        private IEnumerator CO_DeviceSignIn()
        {
            DeviceCodeResponse device;
            Dictionary<string, string> deviceForm = new Dictionary<string, string>
            {
                { "client_id", m_ClientId },
                { "scopes", m_Scopes }
            };
            using (UnityWebRequest request = UnityWebRequest.Post(m_AuthBaseUrl + "/device", deviceForm))
            {
                yield return request.SendWebRequest();
                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debug.LogWarning("Twitch sign-in failed: " + ReadError(request));
                    m_SignIn = null;
                    yield break;
                }
                device = JsonUtility.FromJson<DeviceCodeResponse>(request.downloadHandler.text);
            }

            // The player enters the user code on the page opened here; this coroutine only waits
            // for the outcome.
            Application.OpenURL(device.verification_uri);

            // The poll interval comes from the response, at least one second. Realtime waits and
            // the realtime clock keep the loop running when Time.timeScale is 0.
            float interval = Mathf.Max(1, device.interval);
            float expiresAt = Time.realtimeSinceStartup + device.expires_in;
            Dictionary<string, string> tokenForm = new Dictionary<string, string>
            {
                { "client_id", m_ClientId },
                { "scopes", m_Scopes },
                { "device_code", device.device_code },
                { "grant_type", DeviceGrant }
            };
            TokenResponse token = null;
            while (token == null)
            {
                // Waits before each poll, including the first. The loop ends only on success, on
                // an error other than authorization_pending, or on expiry.
                yield return new WaitForSecondsRealtime(interval);
                using (UnityWebRequest request = UnityWebRequest.Post(m_AuthBaseUrl + "/token", tokenForm))
                {
                    yield return request.SendWebRequest();
                    if (request.result == UnityWebRequest.Result.Success)
                    {
                        token = JsonUtility.FromJson<TokenResponse>(request.downloadHandler.text);
                        continue;
                    }
                    string error = ReadError(request);
                    if (error != "authorization_pending")
                    {
                        // refused, expired or unreachable
                        Debug.LogWarning("Twitch sign-in stopped: " + error);
                        m_SignIn = null;
                        yield break;
                    }
                    // Expiry is checked only after a pending answer. Example: expires_in 1800 with
                    // interval 5 allows about 360 polls.
                    if (Time.realtimeSinceStartup >= expiresAt)
                    {
                        Debug.LogWarning("Twitch sign-in stopped: the code expired");
                        m_SignIn = null;
                        yield break;
                    }
                }
            }

            StoreTokens(token);
            yield return CO_FetchUser();
            m_SignIn = null;
        }

        /// <summary>
        /// Exchanges a refresh token for new tokens. An HTTP error status means the token itself
        /// was refused, so it is cleared from the settings and saved. A connection failure keeps it
        /// for a later try, and m_AccessToken is left unchanged on any failure.
        /// </summary>
        private IEnumerator CO_RefreshToken(string refreshToken)
        {
            Dictionary<string, string> form = new Dictionary<string, string>
            {
                { "client_id", m_ClientId },
                { "grant_type", "refresh_token" },
                { "refresh_token", refreshToken }
            };
            using (UnityWebRequest request = UnityWebRequest.Post(m_AuthBaseUrl + "/token", form))
            {
                yield return request.SendWebRequest();
                if (request.result == UnityWebRequest.Result.Success)
                {
                    StoreTokens(JsonUtility.FromJson<TokenResponse>(request.downloadHandler.text));
                }
                else if (request.result == UnityWebRequest.Result.ProtocolError)
                {
                    // Twitch refused the saved token (revoked or expired): forget it
                    Debug.LogWarning("Twitch refresh token refused: " + ReadError(request));
                    DataManager.Instance.SettingData.RefreshToken = "";
                    Sytavio.SaveSystem.Settings.Store();
                }
                else
                {
                    Debug.LogWarning("Twitch unreachable: " + request.error);
                }
            }
        }

        /// <summary>
        /// The refresh token is overwritten and saved only when the response carries one; otherwise
        /// the earlier saved token remains.
        /// </summary>
        private void StoreTokens(TokenResponse token)
        {
            m_AccessToken = token.access_token;
            if (!string.IsNullOrEmpty(token.refresh_token))
            {
                DataManager.Instance.SettingData.RefreshToken = token.refresh_token;
                Sytavio.SaveSystem.Settings.Store();
            }
        }

        private IEnumerator CO_FetchUser()
        {
            // With no query, the request relies on the bearer token to identify the user. The
            // first entry becomes m_User, and OnUpdateUser fires.
            yield return CO_SendApi("GET", "/users", null, request =>
            {
                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debug.LogWarning("Twitch user not read: " + ReadError(request));
                    return;
                }
                TwitchUsersResponse users = JsonUtility.FromJson<TwitchUsersResponse>(request.downloadHandler.text);
                if (users.data == null || users.data.Length == 0)
                {
                    return;
                }
                m_User = users.data[0];
                OnUpdateUser?.Invoke();
            });
        }

        #endregion

        #region Extension

        /// <summary>
        /// True only when the player enabled the extension in settings and sign-in produced a user
        /// id.
        /// </summary>
        public bool CanUseExtension()
        {
            return DataManager.Instance.SettingData.TwitchExtension && m_User != null && !string.IsNullOrEmpty(m_User.id);
        }

        /// <summary>
        /// Calls onResult with false right away when there is no user, and with false on any failed
        /// request. Otherwise it passes true when the streams list is not empty. The callback runs
        /// later, once the request finishes.
        /// </summary>
        public void CheckIfLive(Action<bool> onResult)
        {
            if (m_User == null)
            {
                onResult?.Invoke(false);
                return;
            }
            StartCoroutine(CO_SendApi("GET", "/streams?user_id=" + Uri.EscapeDataString(m_User.id), null, request =>
            {
                bool isLive = false;
                if (request.result == UnityWebRequest.Result.Success)
                {
                    TwitchStreamsResponse streams = JsonUtility.FromJson<TwitchStreamsResponse>(request.downloadHandler.text);
                    isLive = streams.data != null && streams.data.Length > 0;
                }
                onResult?.Invoke(isLive);
            }));
        }

        // choices: the name shown and the number the piece wears on the board
        public void CreateChaosPoll(string title, List<(string, int)> choices)
        {
            // Copied so later changes to the caller's list do not alter the choices matched in
            // ApplyVotes. The poll id and ChaosModeManager's vote state are cleared even when no
            // poll can be created, so an earlier result is not reused.
            m_CurrentChoices = new List<(string, int)>(choices);
            m_CurrentPollId = null;
            ChaosModeManager chaosModeManager = ChaosModeManager.Instance;
            if (chaosModeManager)
            {
                chaosModeManager.HasAVote = false;
                chaosModeManager.CurrentWinnerIndex = -1;
            }
            if (!CanUseExtension())
            {
                return;
            }

            // A Twitch poll holds 2 to 5 choices and titles of 60 (poll) and 25 (choice) characters
            TwitchCreatePollRequest body = new TwitchCreatePollRequest();
            body.broadcaster_id = m_User.id;
            body.title = Shorten(title, 60);
            body.duration = m_PollDuration;
            body.choices = new TwitchPollChoiceRequest[Mathf.Min(choices.Count, MaxPollChoices)];
            for (int i = 0; i < body.choices.Length; i++)
            {
                body.choices[i] = new TwitchPollChoiceRequest();
                // Each choice title puts the piece number before the name and is cut to 25
                // characters, so ("Knight", 3) becomes "3 Knight".
                body.choices[i].title = Shorten(choices[i].Item2 + " " + choices[i].Item1, 25);
            }

            StartCoroutine(CO_SendApi("POST", "/polls", JsonUtility.ToJson(body), request =>
            {
                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debug.LogWarning("Twitch poll not created: " + ReadError(request));
                    return;
                }
                TwitchPollsResponse polls = JsonUtility.FromJson<TwitchPollsResponse>(request.downloadHandler.text);
                // The id is stored only when creation succeeds; until then, CloseCurrentPoll has
                // nothing to end.
                m_CurrentPollId = polls.data[0].id;
            }));
        }

        public void CloseCurrentPoll()
        {
            if (string.IsNullOrEmpty(m_CurrentPollId) || m_User == null)
            {
                return;
            }
            TwitchEndPollRequest body = new TwitchEndPollRequest();
            body.broadcaster_id = m_User.id;
            body.id = m_CurrentPollId;
            body.status = "TERMINATED";
            // The id is cleared before the request, so a second call cannot end the same poll
            // twice.
            m_CurrentPollId = null;
            StartCoroutine(CO_SendApi("PATCH", "/polls", JsonUtility.ToJson(body), request =>
            {
                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debug.LogWarning("Twitch poll not closed: " + ReadError(request));
                    return;
                }
                // Votes are applied only from the response to ending the poll, using its first
                // poll entry.
                ApplyVotes(JsonUtility.FromJson<TwitchPollsResponse>(request.downloadHandler.text).data[0]);
            }));
        }

        // ChaosModeManager reads the share of the votes (in percent) per piece number and the winning number
        private void ApplyVotes(TwitchPoll poll)
        {
            // Every piece number starts at 0, including choices past the fifth that were never
            // sent. With duplicate numbers, the later choice overwrites the earlier one.
            Dictionary<int, int> votes = new Dictionary<int, int>();
            foreach ((string, int) choice in m_CurrentChoices)
            {
                votes[choice.Item2] = 0;
            }
            // Poll choices are matched to m_CurrentChoices by position, so the order Twitch
            // returns must match the order sent.
            int count = Mathf.Min(poll.choices.Length, m_CurrentChoices.Count);
            int total = 0;
            for (int i = 0; i < count; i++)
            {
                total += poll.choices[i].votes;
            }
            int winner = -1;
            int best = 0;
            for (int i = 0; i < count; i++)
            {
                int index = m_CurrentChoices[i].Item2;
                // Share in percent, rounded: votes of 3, 1 and 0 give a total of 4 and shares of
                // 75, 25 and 0. Rounding can leave the sum off 100, as 1, 1 and 1 give 33 each.
                // With no votes, every share is 0.
                votes[index] = total > 0 ? Mathf.RoundToInt(poll.choices[i].votes * 100f / total) : 0;
                // Strictly greater, so on a tie the earlier choice wins. With no votes, winner
                // stays -1 and HasAVote becomes false.
                if (poll.choices[i].votes > best)
                {
                    best = poll.choices[i].votes;
                    winner = index;
                }
            }

            ChaosModeManager chaosModeManager = ChaosModeManager.Instance;
            if (!chaosModeManager)
            {
                return;
            }
            chaosModeManager.Votes = votes;
            chaosModeManager.CurrentWinnerIndex = winner;
            chaosModeManager.HasAVote = winner != -1;
        }

        #endregion

        #region Requests

        /// <summary>
        /// Sends an authorized request to the API and hands the finished request to onDone. On the
        /// first attempt, a 401 with a saved refresh token triggers a refresh and a resend. The
        /// second attempt's result goes to onDone whatever it is, even if the refresh failed. The
        /// request is disposed when onDone returns, so callbacks must read it synchronously.
        /// </summary>
        private IEnumerator CO_SendApi(string method, string path, string json, Action<UnityWebRequest> onDone)
        {
            for (int attempt = 0; attempt < 2; attempt++)
            {
                using (UnityWebRequest request = new UnityWebRequest(m_ApiBaseUrl + path, method))
                {
                    request.downloadHandler = new DownloadHandlerBuffer();
                    if (json != null)
                    {
                        request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(json));
                        request.SetRequestHeader("Content-Type", "application/json");
                    }
                    // Headers are rebuilt on each attempt, so the resend carries the refreshed
                    // token.
                    request.SetRequestHeader("Authorization", "Bearer " + m_AccessToken);
                    request.SetRequestHeader("Client-Id", m_ClientId);
                    yield return request.SendWebRequest();
                    string refreshToken = DataManager.Instance.SettingData.RefreshToken;
                    if (attempt == 0 && request.responseCode == 401 && !string.IsNullOrEmpty(refreshToken))
                    {
                        // access token expired: renew it and send the request again
                        yield return CO_RefreshToken(refreshToken);
                        continue;
                    }
                    onDone?.Invoke(request);
                    yield break;
                }
            }
        }

        /// <summary>
        /// Prefers the message field of a JSON error body, and the device flow compares this text
        /// with authorization_pending. When the body is empty, is not JSON or has no message, the
        /// transport's error text is returned.
        /// </summary>
        private static string ReadError(UnityWebRequest request)
        {
            string text = request.downloadHandler != null ? request.downloadHandler.text : "";
            if (!string.IsNullOrEmpty(text))
            {
                try
                {
                    TwitchError error = JsonUtility.FromJson<TwitchError>(text);
                    if (error != null && !string.IsNullOrEmpty(error.message))
                    {
                        return error.message;
                    }
                }
                catch (Exception)
                {
                }
            }
            return request.error;
        }

        /// <summary>
        /// Cuts to the first length characters with no ellipsis; shorter text is returned as is.
        /// </summary>
        private static string Shorten(string text, int length)
        {
            return text.Length > length ? text.Substring(0, length) : text;
        }

        #endregion
    }
}
