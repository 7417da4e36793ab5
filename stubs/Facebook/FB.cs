// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB): no Facebook service is reached. Init
// succeeds at once, nobody is ever logged in, a login request is refused (its result is cancelled,
// with an error), Graph API calls answer with an OAuth error and app invites are cancelled. Every
// call is recorded in public static lists that a test can read; PlayerLoop.Reset clears them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET = 0,
        POST = 1
    }

    public static class FB
    {
        // What a Graph API call gets back: no one is logged in, so there is no access token.
        internal const string NoTokenError = "No one is logged in to Facebook.";

        static FB()
        {
            PlayerLoop.Cleared += Clear;
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        // Recorded calls.
        public static int ActivateAppCount { get; private set; }
        public static readonly List<(string Name, float? ValueToSum, Dictionary<string, object> Parameters)> AppEvents = new List<(string, float?, Dictionary<string, object>)>();
        public static readonly List<(float Price, string Currency, Dictionary<string, object> Parameters)> Purchases = new List<(float, string, Dictionary<string, object>)>();
        public static readonly List<List<string>> LoginRequests = new List<List<string>>();
        public static readonly List<(string Query, HttpMethod Method, WWWForm Form)> ApiCalls = new List<(string, HttpMethod, WWWForm)>();
        public static readonly List<Uri> AppInvites = new List<Uri>();

        public static void Init(Action onInitComplete)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            ActivateAppCount++;
        }

        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters)
        {
            AppEvents.Add((logEvent, valueToSum, parameters));
        }

        public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters)
        {
            Purchases.Add((logPurchase, currency, parameters));
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            LoginRequests.Add(new List<string>(permissions));
            callback?.Invoke(new Result("Facebook login is not available.", true, null));
        }

        public static void API(string query, HttpMethod method, Action<IGraphResult> callback, WWWForm formData = null)
        {
            ApiCalls.Add((query, method, formData));
            string raw = "{\"error\":{\"message\":\"" + NoTokenError + "\",\"type\":\"OAuthException\",\"code\":190}}";
            callback?.Invoke(new Result(NoTokenError, false, raw));
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, Action<IAppInviteResult> callback)
            {
                AppInvites.Add(appLinkUrl);
                callback?.Invoke(new Result(null, true, null));
            }
        }

        private static void Clear()
        {
            IsInitialized = false;
            ActivateAppCount = 0;
            AppEvents.Clear();
            Purchases.Clear();
            LoginRequests.Clear();
            ApiCalls.Clear();
            AppInvites.Clear();
        }
    }
}
