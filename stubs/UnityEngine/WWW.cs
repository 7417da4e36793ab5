// Stand-ins for UnityEngine.WWW and WWWForm. WWW really sends the HTTP request (System.Net.Http),
// in the background: a GET, or a POST when post data is given (form-encoded unless the headers name
// a Content-Type). isDone turns true when the reply is in, and `yield return www` waits until then.
// responseHeaders holds the reply's headers (names matched in any case) and "STATUS", the status
// line; error is set when the request fails or the status is 400 or above.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : CustomYieldInstruction
    {
        // Runs and tests reach only loopback stand-ins, so no proxy is used.
        private static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseProxy = false });

        private volatile bool m_Done;
        private byte[] m_Bytes = new byte[0];
        private string m_Error;
        private Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var requestHeaders = headers != null ? new Dictionary<string, string>(headers) : new Dictionary<string, string>();
            Task.Run(() => Send(url, postData, requestHeaders));
        }

        private async Task Send(string url, byte[] postData, Dictionary<string, string> requestHeaders)
        {
            try
            {
                using (var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
                {
                    string contentType = "application/x-www-form-urlencoded";
                    foreach (var h in requestHeaders)
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                        {
                            contentType = h.Value;
                        }
                        else
                        {
                            request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    using (var response = await s_Client.SendAsync(request))
                    {
                        var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        foreach (var h in response.Headers)
                        {
                            headers[h.Key] = string.Join(", ", h.Value);
                        }
                        foreach (var h in response.Content.Headers)
                        {
                            headers[h.Key] = string.Join(", ", h.Value);
                        }
                        m_Bytes = await response.Content.ReadAsByteArrayAsync();
                        m_ResponseHeaders = headers;
                        if ((int)response.StatusCode >= 400)
                        {
                            m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_Error = e.Message;
            }
            finally
            {
                m_Done = true;
            }
        }

        public bool isDone
        {
            get { return m_Done; }
        }

        public override bool keepWaiting
        {
            get { return !m_Done; }
        }

        // Null while the request runs and when it succeeded.
        public string error
        {
            get { return m_Done ? m_Error : null; }
        }

        public byte[] bytes
        {
            get { return m_Done ? m_Bytes : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return m_Done ? m_ResponseHeaders : new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); }
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }

    public sealed class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        // The files added, for stand-ins that take a form (name, file name, content).
        internal readonly List<Tuple<string, string, byte[]>> m_Files = new List<Tuple<string, string, byte[]>>();

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            m_Files.Add(Tuple.Create(fieldName, fileName, contents));
        }

        // The text fields, form-encoded ("a=1&b=2").
        public byte[] data
        {
            get
            {
                var parts = new List<string>();
                foreach (var f in m_Fields)
                {
                    parts.Add(WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value));
                }
                return Encoding.UTF8.GetBytes(string.Join("&", parts));
            }
        }
    }
}
