// Stand-ins for PlayFab's client request and result types (PlayFab.ClientModels): the fields the
// game's scripts set and read, plus the login side (custom id, Android device id, linking).
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    /// <summary>
    /// Only Private is defined here; PlayFab's enum also has Public.
    /// </summary>
    public enum UserDataPermission
    {
        Private
    }

    // Login

    public class LoginWithCustomIDRequest
    {
        public string CustomId;
        public bool? CreateAccount;
        public string TitleId;
    }

    public class LoginWithAndroidDeviceIDRequest
    {
        public string AndroidDeviceId;
        public bool? CreateAccount;
        public string TitleId;
    }

    public class LoginResult
    {
        public string PlayFabId;
        public string SessionTicket;
        public bool NewlyCreated;
    }

    public class LinkCustomIDRequest
    {
        public string CustomId;
        public bool? ForceLink;
    }

    public class LinkCustomIDResult
    {
    }

    // User data

    public class UserDataRecord
    {
        public string Value;
        public UserDataPermission? Permission;
    }

    public class GetUserDataRequest
    {
        public List<string> Keys;
    }

    public class GetUserDataResult
    {
        public Dictionary<string, UserDataRecord> Data;
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
        public List<string> KeysToRemove;
        public UserDataPermission? Permission;
    }

    public class UpdateUserDataResult
    {
    }

    // Title data

    public class GetTitleDataRequest
    {
        public List<string> Keys;
    }

    public class GetTitleDataResult
    {
        public Dictionary<string, string> Data;
    }

    // Cloud script

    public class ExecuteCloudScriptRequest
    {
        public string FunctionName;
        public object FunctionParameter;
    }

    public class ExecuteCloudScriptResult
    {
        public object FunctionResult;
        public ScriptExecutionError Error;
        public List<LogStatement> Logs;
    }

    public class ScriptExecutionError
    {
        public string Error;
        public string Message;
    }

    // A line a cloud script logged; the stand-in's scripts log nothing.
    public class LogStatement
    {
    }

    // Segments

    public class GetPlayerSegmentsRequest
    {
    }

    public class GetPlayerSegmentsResult
    {
        public List<GetSegmentResult> Segments;
    }

    public class GetSegmentResult
    {
        public string Name;
    }

    // Inventory and virtual currency

    public class ItemInstance
    {
        public string ItemId;
    }

    public class GetUserInventoryRequest
    {
    }

    public class GetUserInventoryResult
    {
        public List<ItemInstance> Inventory;
        public Dictionary<string, int> VirtualCurrency;
    }

    public class SubtractUserVirtualCurrencyRequest
    {
        public string VirtualCurrency;
        public int Amount;
    }

    public class ModifyUserVirtualCurrencyResult
    {
        public int BalanceChange;
    }

    // Receipts and purchases

    public class ValidateGooglePlayPurchaseRequest
    {
        public string ReceiptJson;
        public string Signature;
        public string CurrencyCode;
        public uint PurchasePrice;
    }

    public class ValidateGooglePlayPurchaseResult
    {
    }

    public class ValidateAmazonReceiptRequest
    {
        public string ReceiptId;
        public string UserId;
        public string CurrencyCode;
        public int PurchasePrice;
    }

    public class ValidateAmazonReceiptResult
    {
    }

    public class ValidateIOSReceiptRequest
    {
        public string ReceiptData;
        public string CurrencyCode;
        public int PurchasePrice;
    }

    public class ValidateIOSReceiptResult
    {
    }

    public class ConfirmPurchaseRequest
    {
        public string OrderId;
    }

    public class ConfirmPurchaseResult
    {
        public List<ItemInstance> Items;
    }

    public class PayForPurchaseResult
    {
        public string OrderId;
    }
}
