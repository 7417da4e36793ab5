using System;
using System.Collections.Generic;
using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// Links this device's PlayFab account to a custom ID (a sync code) so the save can follow the
/// player between devices: another device enters the code as a redeem code (AMPCodes).
/// </summary>
public static class DeviceSync
{
    public const string SYNC_CODE_PREFIX = "SYNC-";

    /// <summary>
    /// With a custom ID already linked only onLinked runs. A session found expired logs in again
    /// and tries once more.
    /// </summary>
    public static void CreateAndLinkCustomID(Action onLinked = null, bool retryCall = false)
    {
        if (!string.IsNullOrEmpty(GameData.CustomID))
        {
            if (onLinked != null)
            {
                onLinked();
            }
            return;
        }
        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            if (!retryCall)
            {
                PFAuthController.AuthRetryWithCallback(() => CreateAndLinkCustomID(onLinked, true));
            }
            return;
        }
        string customID = SYNC_CODE_PREFIX + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
        PlayFabClientAPI.LinkCustomID(new LinkCustomIDRequest { CustomId = customID, ForceLink = false }, result =>
        {
            GameData.CustomID = customID;
            if (onLinked != null)
            {
                onLinked();
            }
        }, error =>
        {
            Analytics.LogPFError("LinkCustomID", error);
            PFErrorHandler.OnPlayFabError_withAuthRetry(error, () => CreateAndLinkCustomID(onLinked, true), retryCall);
        });
    }

    public static void FBLoginForSync()
    {
        FB.LogInWithPublishPermissions(new List<string> { "public_profile" }, result =>
        {
            if (result.Cancelled)
            {
                return;
            }
            if (!string.IsNullOrEmpty(result.Error) || !PluginController.IsFacebookLoggedIn())
            {
                UISimplePopup.CreatePopup("UI_POPUP/FACEBOOK_ERROR_TITLE", "UI_POPUP/FACEBOOK_LOGIN_ERROR", true);
                return;
            }
            CreateAndLinkCustomID(MarkSynced);
        });
    }

    /// <summary>
    /// A synced account saves to the cloud on its timer; this first save goes at once.
    /// </summary>
    public static void MarkSynced()
    {
        GameData.accountSyncedFB = true;
        PFCloudSave.AttemptSaveWithoutDelay();
    }
}
