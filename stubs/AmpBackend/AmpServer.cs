// Stand-in for the game's AMP backend (redeem codes, version check, receipt validation): a plain
// HTTP server on a free loopback port. Starting one sets the environment variable AMP_BASE_URL that
// the game's AmpApi reads, so the game talks to it; Dispose stops it and clears the variable.
// It answers from what a test or run registered: codes and their rewards (each redeemable once per
// player), the latest version and the builds forced to update. A receipt is unpaid ("failed")
// unless the billing stand-in has its product marked paid (Billing.MarkPaid). Requests carry the
// headers X-FENTETIX-TIME and X-FENTETIX-AUTHENTICATION (an HMAC-SHA256 with this project's own key
// over the path, or the form values in order, and the time); one that does not match gets 422.
// Replies are signed the same way over the reply's JSON (keys sorted), the request's time, the
// player guid and the project. TamperReplies changes each reply after it was signed.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using UnityEngine.Purchasing;

namespace AmpBackend
{
    public sealed class AmpServer : IDisposable
    {
        public const string BaseUrlVariable = "AMP_BASE_URL";
        private const string KEY = "local-amp-stand-in-key";

        private readonly HttpListener m_Listener = new HttpListener();
        private readonly object m_Lock = new object();
        private readonly Dictionary<string, object[]> m_Codes = new Dictionary<string, object[]>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> m_Redeemed = new HashSet<string>();
        private readonly Dictionary<string, string> m_PendingReceipts = new Dictionary<string, string>();
        private string m_Latest;
        private string m_LatestText;
        private string[] m_ForceList = new string[0];

        public string BaseUrl { get; private set; }
        public volatile bool TamperReplies;

        // Every request's path and query, in order.
        public readonly List<string> Requests = new List<string>();

        public AmpServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            m_Listener.Prefixes.Add(BaseUrl);
            m_Listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            Environment.SetEnvironmentVariable(BaseUrlVariable, BaseUrl);
        }

        // A code and its rewards, each an object like new { type = "runic", amount = 50 }.
        public void AddCode(string code, params object[] rewards)
        {
            lock (m_Lock)
            {
                m_Codes[code] = rewards;
            }
        }

        public void SetLatestVersion(string version, string description, params string[] forceList)
        {
            lock (m_Lock)
            {
                m_Latest = version;
                m_LatestText = description;
                m_ForceList = forceList;
            }
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(BaseUrlVariable, null);
            m_Listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    lock (m_Lock)
                    {
                        Handle(context);
                    }
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("AmpServer: " + e);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            string path = request.RawUrl;
            Requests.Add(path);
            string time = request.Headers["X-FENTETIX-TIME"] ?? "";
            string signature = request.Headers["X-FENTETIX-AUTHENTICATION"];
            NameValueCollection fields = request.QueryString;
            string signed = path;
            if (request.HttpMethod == "POST")
            {
                string body = new System.IO.StreamReader(request.InputStream).ReadToEnd();
                fields = HttpUtility.ParseQueryString(body);
                var values = new List<string>();
                foreach (string key in fields.AllKeys)
                {
                    values.Add(fields[key]);
                }
                signed = string.Join("|", values);
            }
            if (signature != Hmac(signed + "|" + time))
            {
                context.Response.StatusCode = 422;
                return;
            }
            string player = fields["player_guid"] ?? "";
            string project = fields["project"] ?? "";
            var reply = new Dictionary<string, object>();
            int status = 200;
            switch (request.Url.AbsolutePath)
            {
                case "/v1/version":
                    reply["latest"] = m_Latest;
                    reply["latest-text"] = m_LatestText;
                    reply["UpdateAvailable"] = m_Latest != null && m_Latest != fields["version"];
                    reply["force-list"] = m_ForceList;
                    break;
                case "/v1/codes/redeem":
                    object[] rewards;
                    string code = fields["code"] ?? "";
                    if (!m_Codes.TryGetValue(code, out rewards))
                    {
                        reply["result"] = "invalid";
                    }
                    else if (!m_Redeemed.Add(code.ToUpperInvariant() + "|" + player))
                    {
                        reply["result"] = "used";
                    }
                    else
                    {
                        reply["result"] = "redeemed";
                        reply["rewards"] = rewards;
                    }
                    break;
                case "/v1/receipts":
                    m_PendingReceipts[player] = fields["product_id"];
                    status = 202;
                    break;
                case "/v1/receipts/status":
                    string product;
                    if (!m_PendingReceipts.TryGetValue(player, out product))
                    {
                        status = 204;
                        break;
                    }
                    m_PendingReceipts.Remove(player);
                    reply["purchase_status"] = Billing.IsPaid(product) ? "verified" : "failed";
                    reply["product_id"] = product;
                    break;
                default:
                    status = 404;
                    break;
            }
            context.Response.StatusCode = status;
            if (status == 200)
            {
                string json = JsonConvert.SerializeObject(reply);
                context.Response.Headers["X-FENTETIX-AUTHENTICATION"] = Hmac(Canonical(MiniJSON.Json.Deserialize(json)) + "|" + time + "|" + player + "|" + project);
                if (TamperReplies)
                {
                    json = json.Substring(0, json.Length - 1) + ",\"tampered\":true}";
                }
                byte[] bytes = Encoding.UTF8.GetBytes(json);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
        }

        // The reply's JSON with every object's keys in ordinal order.
        private static string Canonical(object value)
        {
            return JsonConvert.SerializeObject(Sorted(value));
        }

        private static object Sorted(object value)
        {
            var dict = value as IDictionary<string, object>;
            if (dict != null)
            {
                var sorted = new SortedDictionary<string, object>(StringComparer.Ordinal);
                foreach (var pair in dict)
                {
                    sorted[pair.Key] = Sorted(pair.Value);
                }
                return sorted;
            }
            var list = value as List<object>;
            return list == null ? value : list.ConvertAll(Sorted);
        }

        private static string Hmac(string message)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(KEY)))
            {
                return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(message))).ToLowerInvariant();
            }
        }
    }
}
