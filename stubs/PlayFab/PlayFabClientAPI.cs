// Stand-in for PlayFab's PlayFabClientAPI: each call is recorded in PlayFabBackend.Requests and
// answered by the in-process PlayFabBackend on the next player-loop frame, through the result or
// the error callback, as a network call would be. Calls other than the logins need a session: made
// while not logged in, they fail with NotAuthenticated.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        public static bool IsClientLoggedIn()
        {
            return PlayFabBackend.SessionTicket != null;
        }

        /// <summary>
        /// In every call of this stub, customData and extraHeaders are ignored. The real SDK sends
        /// the headers and hands customData back on the result or the error.
        /// </summary>
        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabBackend.Send(request, false, () => PlayFabBackend.LoginWithCustomID(request), resultCallback, errorCallback);
        }

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabBackend.Send(request, false, () => PlayFabBackend.LoginWithAndroidDeviceID(request), resultCallback, errorCallback);
        }

        public static void LinkCustomID(LinkCustomIDRequest request, Action<LinkCustomIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // When a call that needs a session is made while not logged in, the real SDK throws a
            // PlayFabException at once. This stub instead queues the call and reports
            // NotAuthenticated through the error callback on a later frame.
            PlayFabBackend.Send(request, true, () => PlayFabBackend.LinkCustomID(request), resultCallback, errorCallback);
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabBackend.Send(request, true, () => PlayFabBackend.GetUserData(request), resultCallback, errorCallback);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabBackend.Send(request, true, () => PlayFabBackend.UpdateUserData(request), resultCallback, errorCallback);
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabBackend.Send(request, true, () => PlayFabBackend.GetTitleData(request), resultCallback, errorCallback);
        }

        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabBackend.Send(request, true, () => PlayFabBackend.ExecuteCloudScript(request), resultCallback, errorCallback);
        }

        public static void GetPlayerSegments(GetPlayerSegmentsRequest request, Action<GetPlayerSegmentsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabBackend.Send(request, true, () => PlayFabBackend.GetPlayerSegments(), resultCallback, errorCallback);
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabBackend.Send(request, true, () => PlayFabBackend.GetUserInventory(), resultCallback, errorCallback);
        }

        public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabBackend.Send(request, true, () => PlayFabBackend.SubtractUserVirtualCurrency(request), resultCallback, errorCallback);
        }

        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabBackend.Send(request, true, () => PlayFabBackend.ValidateGooglePlayPurchase(request), resultCallback, errorCallback);
        }

        public static void ValidateAmazonIAPReceipt(ValidateAmazonReceiptRequest request, Action<ValidateAmazonReceiptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabBackend.Send(request, true, () => PlayFabBackend.ValidateAmazonIAPReceipt(request), resultCallback, errorCallback);
        }

        public static void ValidateIOSReceipt(ValidateIOSReceiptRequest request, Action<ValidateIOSReceiptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabBackend.Send(request, true, () => PlayFabBackend.ValidateIOSReceipt(request), resultCallback, errorCallback);
        }

        public static void ConfirmPurchase(ConfirmPurchaseRequest request, Action<ConfirmPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabBackend.Send(request, true, () => PlayFabBackend.ConfirmPurchase(request), resultCallback, errorCallback);
        }
    }
}
