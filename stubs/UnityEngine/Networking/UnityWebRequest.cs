// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest (engine not available here): real HTTP through System.Net.Http; a request runs to its end when sent, since the loop never sleeps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        /// <summary>
        /// In this stub, every request gives up after 10 seconds and ends as a ConnectionError;
        /// Unity's timeout defaults to 0, which sets no time limit.
        /// </summary>
        private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        private readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        private Result m_Result = Result.InProgress;
        private long m_ResponseCode;
        private string m_Error;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }

        public string method { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public Result result
        {
            get { return m_Result; }
        }

        public long responseCode
        {
            get { return m_ResponseCode; }
        }

        public string error
        {
            get { return m_Error; }
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            StringBuilder body = new StringBuilder();
            foreach (KeyValuePair<string, string> field in formFields)
            {
                if (body.Length > 0)
                {
                    body.Append('&');
                }
                body.Append(Uri.EscapeDataString(field.Key)).Append('=').Append(Uri.EscapeDataString(field.Value ?? ""));
            }
            UploadHandlerRaw upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body.ToString()));
            upload.contentType = "application/x-www-form-urlencoded";
            UnityWebRequest request = new UnityWebRequest(uri, "POST");
            request.downloadHandler = new DownloadHandlerBuffer();
            request.uploadHandler = upload;
            return request;
        }

        public void SetRequestHeader(string name, string value)
        {
            m_Headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
            // In this stub, the call does not return until the response is read; Unity returns at
            // once, and result stays InProgress until the request finishes.
            Send();
            operation.Complete();
            return operation;
        }

        private void Send()
        {
            HttpResponseMessage response;
            try
            {
                using HttpRequestMessage message = CreateMessage();
                response = s_Client.Send(message);
            }
            catch (Exception)
            {
                m_Result = Result.ConnectionError;
                m_Error = "Cannot connect to destination host";
                return;
            }
            using (response)
            {
                m_ResponseCode = (long)response.StatusCode;
                using MemoryStream body = new MemoryStream();
                response.Content.ReadAsStream().CopyTo(body);
                downloadHandler?.Receive(body.ToArray());
                if (response.IsSuccessStatusCode)
                {
                    m_Result = Result.Success;
                }
                else
                {
                    m_Result = Result.ProtocolError;
                    m_Error = "HTTP/1.1 " + m_ResponseCode + " " + response.ReasonPhrase;
                }
            }
        }

        private HttpRequestMessage CreateMessage()
        {
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
            string contentType = null;
            if (uploadHandler != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data);
                contentType = uploadHandler.contentType;
            }
            foreach (KeyValuePair<string, string> header in m_Headers)
            {
                if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    contentType = header.Value;
                }
                else
                {
                    message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            if (message.Content != null && contentType != null)
            {
                message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
            }
            return message;
        }

        /// <summary>
        /// The body is empty in this stub; Unity's Dispose frees the request and, by default, also
        /// disposes its download and upload handlers.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
