// Stand-in for the PlayFab service itself: an in-process backend for one title, kept in memory for
// the process. It holds accounts (found by custom id or Android device id) with their user data,
// virtual currencies, inventory and segments, the title data, and the one client session.
// PlayFabClientAPI records each call in Requests and queues it here; the queue is answered on the
// next player-loop frame (PlayerLoop.Updated). ExecuteCloudScript answers with what a test or run
// registered for the function name (an exception thrown there becomes the result's Error), else an
// empty object. Each launch of the app has its own copy of the backend: a test carries the accounts
// over to the next launch with ExportAccounts and ImportAccounts. Receipts and purchase orders are
// unpaid (error InvalidReceipt) unless marked paid (a Google Play receipt also when the billing
// stand-in has its product paid: Billing.MarkPaid); a receipt validates once (then
// ReceiptAlreadyUsed). While the device is offline (Application.internetReachability) every call
// fails with ServiceUnavailable.
// Everything is cleared on PlayerLoop.Reset or Reset.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabBackend
    {
        private class Account
        {
            public string PlayFabId;
            public string CustomId;
            public string AndroidDeviceId;
            public readonly Dictionary<string, UserDataRecord> UserData = new Dictionary<string, UserDataRecord>();
            public readonly Dictionary<string, int> Currencies = new Dictionary<string, int>();
            public readonly List<string> Inventory = new List<string>();
            public readonly List<string> Segments = new List<string>();
        }

        private class Failure : Exception
        {
            public readonly PlayFabErrorCode Code;

            public Failure(PlayFabErrorCode code, string message) : base(message)
            {
                Code = code;
            }
        }

        private static readonly Dictionary<string, Account> s_Accounts = new Dictionary<string, Account>();
        private static readonly Dictionary<string, Func<object, object>> s_CloudScripts = new Dictionary<string, Func<object, object>>();
        private static readonly Dictionary<string, string> s_TitleData = new Dictionary<string, string>();
        private static readonly HashSet<string> s_Paid = new HashSet<string>();
        private static readonly HashSet<string> s_Redeemed = new HashSet<string>();
        private static readonly List<KeyValuePair<int, Action>> s_Pending = new List<KeyValuePair<int, Action>>();
        private static Account s_Session;
        private static PlayFabErrorCode? s_SessionError;
        private static int s_NextAccount;
        private static int s_NextTicket;

        // Every request the game sent, in order (login requests too).
        public static readonly List<object> Requests = new List<object>();

        // The client's session ticket: null until a login succeeds.
        public static string SessionTicket { get; private set; }

        public static string LoggedInPlayFabId
        {
            get { return s_Session == null ? null : s_Session.PlayFabId; }
        }

        static PlayFabBackend()
        {
            PlayerLoop.Updated += Deliver;
            PlayerLoop.Cleared += Reset;
        }

        // Host side: what a test or run sets up and reads.

        public static void RegisterCloudScript(string functionName, Func<object, object> reply)
        {
            s_CloudScripts[functionName] = reply;
        }

        public static void SetTitleData(string key, string value)
        {
            s_TitleData[key] = value;
        }

        // The account with that custom id (else with that device id), created if there is none.
        public static string EnsureAccount(string customId = null, string androidDeviceId = null)
        {
            Account account = null;
            if (customId != null)
            {
                account = Find(a => a.CustomId == customId);
            }
            if (account == null && androidDeviceId != null)
            {
                account = Find(a => a.AndroidDeviceId == androidDeviceId);
            }
            if (account == null)
            {
                account = NewAccount();
                account.CustomId = customId;
                account.AndroidDeviceId = androidDeviceId;
            }
            return account.PlayFabId;
        }

        public static void AddSegments(string playFabId, params string[] segmentNames)
        {
            s_Accounts[playFabId].Segments.AddRange(segmentNames);
        }

        public static void SetCurrency(string playFabId, string currencyCode, int balance)
        {
            s_Accounts[playFabId].Currencies[currencyCode] = balance;
        }

        public static int GetCurrency(string playFabId, string currencyCode)
        {
            int balance;
            s_Accounts[playFabId].Currencies.TryGetValue(currencyCode, out balance);
            return balance;
        }

        public static void AddInventoryItem(string playFabId, string itemId)
        {
            s_Accounts[playFabId].Inventory.Add(itemId);
        }

        public static void SetUserData(string playFabId, string key, string value)
        {
            s_Accounts[playFabId].UserData[key] = new UserDataRecord { Value = value, Permission = UserDataPermission.Private };
        }

        public static Dictionary<string, UserDataRecord> ReadUserData(string playFabId)
        {
            return CopyData(s_Accounts[playFabId].UserData, null);
        }

        public static string ExportAccounts()
        {
            return JsonConvert.SerializeObject(s_Accounts);
        }

        public static void ImportAccounts(string json)
        {
            foreach (var account in JsonConvert.DeserializeObject<Dictionary<string, Account>>(json).Values)
            {
                s_Accounts[account.PlayFabId] = account;
            }
            s_NextAccount = s_Accounts.Count;
        }

        // The current session stops working: the next call gets this error until a new login.
        public static void ExpireSession(PlayFabErrorCode code = PlayFabErrorCode.ExpiredAuthToken)
        {
            s_SessionError = code;
        }

        // A receipt (Google ReceiptJson, Amazon ReceiptId, iOS ReceiptData) or a ConfirmPurchase
        // OrderId that counts as paid.
        public static void MarkPaid(string receiptOrOrderId)
        {
            s_Paid.Add(receiptOrOrderId);
        }

        public static void Reset()
        {
            s_Accounts.Clear();
            s_CloudScripts.Clear();
            s_TitleData.Clear();
            s_Paid.Clear();
            s_Redeemed.Clear();
            s_Pending.Clear();
            Requests.Clear();
            s_Session = null;
            s_SessionError = null;
            SessionTicket = null;
            s_NextAccount = 0;
            s_NextTicket = 0;
        }

        // The client's side: queue a call, answer it on the next frame.

        internal static void Send<TResult>(object request, bool needsSession, Func<TResult> answer, Action<TResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Requests.Add(request);
            s_Pending.Add(new KeyValuePair<int, Action>(Time.frameCount, () =>
            {
                TResult result;
                try
                {
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        throw new Failure(PlayFabErrorCode.ServiceUnavailable, "The server could not be reached");
                    }
                    if (needsSession)
                    {
                        CheckSession();
                    }
                    result = answer();
                }
                catch (Failure f)
                {
                    if (errorCallback != null)
                    {
                        errorCallback(ToError(f));
                    }
                    return;
                }
                if (resultCallback != null)
                {
                    resultCallback(result);
                }
            }));
        }

        private static void Deliver()
        {
            int frame = Time.frameCount;
            var due = s_Pending.FindAll(p => p.Key < frame);
            s_Pending.RemoveAll(p => p.Key < frame);
            foreach (var p in due)
            {
                try
                {
                    p.Value();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static PlayFabError ToError(Failure f)
        {
            bool auth = f.Code == PlayFabErrorCode.NotAuthenticated || f.Code == PlayFabErrorCode.InvalidSessionTicket
                || f.Code == PlayFabErrorCode.ExpiredAuthToken;
            return new PlayFabError
            {
                HttpCode = auth ? 401 : 400,
                HttpStatus = auth ? "Unauthorized" : "BadRequest",
                Error = f.Code,
                ErrorMessage = f.Message
            };
        }

        private static void CheckSession()
        {
            if (SessionTicket == null)
            {
                throw new Failure(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
            }
            if (s_SessionError != null)
            {
                throw new Failure(s_SessionError.Value, "The session ticket is no longer valid");
            }
        }

        // Login

        internal static LoginResult LoginWithCustomID(LoginWithCustomIDRequest request)
        {
            CheckTitle(request.TitleId);
            if (string.IsNullOrEmpty(request.CustomId))
            {
                throw new Failure(PlayFabErrorCode.InvalidParams, "CustomId is required");
            }
            var account = Find(a => a.CustomId == request.CustomId);
            bool created = account == null;
            if (created)
            {
                if (request.CreateAccount != true)
                {
                    throw new Failure(PlayFabErrorCode.AccountNotFound, "No account has this custom id");
                }
                account = NewAccount();
                account.CustomId = request.CustomId;
            }
            return StartSession(account, created);
        }

        internal static LoginResult LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request)
        {
            CheckTitle(request.TitleId);
            if (string.IsNullOrEmpty(request.AndroidDeviceId))
            {
                throw new Failure(PlayFabErrorCode.InvalidParams, "AndroidDeviceId is required");
            }
            var account = Find(a => a.AndroidDeviceId == request.AndroidDeviceId);
            bool created = account == null;
            if (created)
            {
                if (request.CreateAccount != true)
                {
                    throw new Failure(PlayFabErrorCode.AccountNotFound, "No account has this device id");
                }
                account = NewAccount();
                account.AndroidDeviceId = request.AndroidDeviceId;
            }
            return StartSession(account, created);
        }

        internal static LinkCustomIDResult LinkCustomID(LinkCustomIDRequest request)
        {
            if (string.IsNullOrEmpty(request.CustomId))
            {
                throw new Failure(PlayFabErrorCode.InvalidParams, "CustomId is required");
            }
            var owner = Find(a => a.CustomId == request.CustomId);
            if (owner == s_Session)
            {
                return new LinkCustomIDResult();
            }
            bool force = request.ForceLink == true;
            if (owner != null && !force)
            {
                throw new Failure(PlayFabErrorCode.LinkedIdentifierAlreadyClaimed, "The custom id is linked to another account");
            }
            if (s_Session.CustomId != null && !force)
            {
                throw new Failure(PlayFabErrorCode.AccountAlreadyLinked, "The account already has a custom id");
            }
            if (owner != null)
            {
                owner.CustomId = null;
            }
            s_Session.CustomId = request.CustomId;
            return new LinkCustomIDResult();
        }

        private static void CheckTitle(string titleId)
        {
            if (string.IsNullOrEmpty(titleId ?? PlayFabSettings.TitleId))
            {
                throw new Failure(PlayFabErrorCode.InvalidParams, "Must have a TitleId set to call this method");
            }
        }

        private static LoginResult StartSession(Account account, bool created)
        {
            s_Session = account;
            s_SessionError = null;
            SessionTicket = account.PlayFabId + "-" + (++s_NextTicket).ToString("X8");
            return new LoginResult { PlayFabId = account.PlayFabId, SessionTicket = SessionTicket, NewlyCreated = created };
        }

        // User data and title data

        internal static GetUserDataResult GetUserData(GetUserDataRequest request)
        {
            return new GetUserDataResult { Data = CopyData(s_Session.UserData, request.Keys) };
        }

        internal static UpdateUserDataResult UpdateUserData(UpdateUserDataRequest request)
        {
            var permission = request.Permission ?? UserDataPermission.Private;
            if (request.Data != null)
            {
                foreach (var pair in request.Data)
                {
                    if (pair.Value == null)
                    {
                        s_Session.UserData.Remove(pair.Key);
                    }
                    else
                    {
                        s_Session.UserData[pair.Key] = new UserDataRecord { Value = pair.Value, Permission = permission };
                    }
                }
            }
            if (request.KeysToRemove != null)
            {
                foreach (var key in request.KeysToRemove)
                {
                    s_Session.UserData.Remove(key);
                }
            }
            return new UpdateUserDataResult();
        }

        internal static GetTitleDataResult GetTitleData(GetTitleDataRequest request)
        {
            var data = new Dictionary<string, string>();
            foreach (var pair in s_TitleData)
            {
                if (request.Keys == null || request.Keys.Contains(pair.Key))
                {
                    data[pair.Key] = pair.Value;
                }
            }
            return new GetTitleDataResult { Data = data };
        }

        private static Dictionary<string, UserDataRecord> CopyData(Dictionary<string, UserDataRecord> source, List<string> keys)
        {
            var data = new Dictionary<string, UserDataRecord>();
            foreach (var pair in source)
            {
                if (keys == null || keys.Contains(pair.Key))
                {
                    data[pair.Key] = new UserDataRecord { Value = pair.Value.Value, Permission = pair.Value.Permission };
                }
            }
            return data;
        }

        // Cloud script

        internal static ExecuteCloudScriptResult ExecuteCloudScript(ExecuteCloudScriptRequest request)
        {
            // Logs stays empty in this stub, whereas the real service returns the log statements
            // the script wrote.
            var result = new ExecuteCloudScriptResult { Logs = new List<LogStatement>(), FunctionResult = new JsonObject() };
            Func<object, object> script;
            if (request.FunctionName != null && s_CloudScripts.TryGetValue(request.FunctionName, out script))
            {
                try
                {
                    // The registered reply gets FunctionParameter as the very object the game
                    // passed, with no JSON round trip. On the real service the script receives it
                    // as parsed JSON. Only the reply goes through FromJson here.
                    object reply = script(request.FunctionParameter);
                    result.FunctionResult = reply == null ? null : FromJson(JToken.FromObject(reply));
                }
                catch (Exception e)
                {
                    result.Error = new ScriptExecutionError { Error = "JavascriptException", Message = e.Message };
                }
            }
            return result;
        }

        // What the reply becomes after the trip as JSON: objects as JsonObject, arrays as lists.
        private static object FromJson(JToken token)
        {
            if (token is JObject obj)
            {
                var json = new JsonObject();
                foreach (var property in obj)
                {
                    json[property.Key] = FromJson(property.Value);
                }
                return json;
            }
            if (token is JArray array)
            {
                var list = new List<object>();
                foreach (var item in array)
                {
                    list.Add(FromJson(item));
                }
                return list;
            }
            return ((JValue)token).Value;
        }

        // Segments, inventory, virtual currency

        internal static GetPlayerSegmentsResult GetPlayerSegments()
        {
            var segments = new List<GetSegmentResult>();
            foreach (var name in s_Session.Segments)
            {
                // Only the Name is filled here, whereas the real service also returns each
                // segment's Id.
                segments.Add(new GetSegmentResult { Name = name });
            }
            return new GetPlayerSegmentsResult { Segments = segments };
        }

        internal static GetUserInventoryResult GetUserInventory()
        {
            var items = new List<ItemInstance>();
            foreach (var itemId in s_Session.Inventory)
            {
                // Each item carries only its ItemId here. The real service also gives each item
                // its own ItemInstanceId and further fields, which stay unset in this stub.
                items.Add(new ItemInstance { ItemId = itemId });
            }
            return new GetUserInventoryResult { Inventory = items, VirtualCurrency = new Dictionary<string, int>(s_Session.Currencies) };
        }

        internal static ModifyUserVirtualCurrencyResult SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request)
        {
            if (string.IsNullOrEmpty(request.VirtualCurrency) || request.Amount < 0)
            {
                throw new Failure(PlayFabErrorCode.InvalidParams, "A currency code and an amount of zero or more are required");
            }
            int balance;
            s_Session.Currencies.TryGetValue(request.VirtualCurrency, out balance);
            if (request.Amount > balance)
            {
                throw new Failure(PlayFabErrorCode.InsufficientFunds, "The balance is lower than the amount");
            }
            s_Session.Currencies[request.VirtualCurrency] = balance - request.Amount;
            // Only BalanceChange is filled here. The real result also carries the new balance and
            // the currency code.
            return new ModifyUserVirtualCurrencyResult { BalanceChange = -request.Amount };
        }

        // Receipts and purchases

        internal static ValidateGooglePlayPurchaseResult ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request)
        {
            if (!IsPaid(request.ReceiptJson) && !UnityEngine.Purchasing.Billing.IsPaid(ProductOf(request.ReceiptJson)))
            {
                throw Unpaid();
            }
            Redeem(request.ReceiptJson);
            return new ValidateGooglePlayPurchaseResult();
        }

        internal static ValidateAmazonReceiptResult ValidateAmazonIAPReceipt(ValidateAmazonReceiptRequest request)
        {
            if (!IsPaid(request.ReceiptId))
            {
                throw Unpaid();
            }
            Redeem(request.ReceiptId);
            return new ValidateAmazonReceiptResult();
        }

        internal static ValidateIOSReceiptResult ValidateIOSReceipt(ValidateIOSReceiptRequest request)
        {
            if (!IsPaid(request.ReceiptData))
            {
                throw Unpaid();
            }
            Redeem(request.ReceiptData);
            return new ValidateIOSReceiptResult();
        }

        internal static ConfirmPurchaseResult ConfirmPurchase(ConfirmPurchaseRequest request)
        {
            if (!IsPaid(request.OrderId))
            {
                throw Unpaid();
            }
            // This stub returns one item whose ItemId is the OrderId and never marks the order as
            // used. The real service instead returns the catalog items granted by an order that
            // StartPurchase opened.
            return new ConfirmPurchaseResult { Items = new List<ItemInstance> { new ItemInstance { ItemId = request.OrderId } } };
        }

        private static bool IsPaid(string receipt)
        {
            return receipt != null && s_Paid.Contains(receipt);
        }

        private static string ProductOf(string receiptJson)
        {
            try
            {
                var json = JObject.Parse(receiptJson ?? "");
                return (string)json["productId"] ?? "";
            }
            catch (JsonReaderException)
            {
                return "";
            }
        }

        private static void Redeem(string receipt)
        {
            if (!s_Redeemed.Add(receipt))
            {
                throw new Failure(PlayFabErrorCode.ReceiptAlreadyUsed, "The receipt was already used");
            }
        }

        private static Failure Unpaid()
        {
            return new Failure(PlayFabErrorCode.InvalidReceipt, "The receipt is not valid: no payment was made");
        }

        // Accounts

        private static Account Find(Predicate<Account> match)
        {
            foreach (var account in s_Accounts.Values)
            {
                if (match(account))
                {
                    return account;
                }
            }
            return null;
        }

        private static Account NewAccount()
        {
            var account = new Account { PlayFabId = (++s_NextAccount).ToString("X16") };
            s_Accounts[account.PlayFabId] = account;
            return account;
        }
    }
}
