using System;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// Logs the player in to PlayFab, with the linked custom ID (GameData.CustomID) or else this
/// device's id, and logs in again when a call finds the session gone.
/// </summary>
public static class PFAuthController
{
    public static void PlayFabAuth(bool forceLogin, Action onLoggedIn = null)
    {
        if (!forceLogin && PlayFabClientAPI.IsClientLoggedIn())
        {
            OnLoggedIn(GameData.playfabID, onLoggedIn);
            return;
        }
        if (!string.IsNullOrEmpty(GameData.CustomID))
        {
            var request = new LoginWithCustomIDRequest { CustomId = GameData.CustomID, CreateAccount = false, TitleId = PlayFabSettings.TitleId };
            PlayFabClientAPI.LoginWithCustomID(request, result => OnLoggedIn(result.PlayFabId, onLoggedIn), error => OnCustomIDLoginError(error, onLoggedIn));
        }
        else
        {
            // The device's id is the install's own guid, kept in the save.
            var request = new LoginWithAndroidDeviceIDRequest { AndroidDeviceId = GameData.userID, CreateAccount = true, TitleId = PlayFabSettings.TitleId };
            PlayFabClientAPI.LoginWithAndroidDeviceID(request, result => OnLoggedIn(result.PlayFabId, onLoggedIn), error => Analytics.LogPFError("Login-Device", error));
        }
    }

    public static void AuthRetryWithCallback(Action callback)
    {
        PlayFabAuth(true, callback);
    }

    private static void OnLoggedIn(string playFabId, Action onLoggedIn)
    {
        if (GameData.playfabID != playFabId)
        {
            GameData.playfabID = playFabId;
            Analytics.PlayFabIDSet(playFabId);
        }
        if (onLoggedIn != null)
        {
            onLoggedIn();
        }
    }

    /// <summary>
    /// A custom ID that no account has (a mistyped sync code) is dropped, and the device's own
    /// account is used.
    /// </summary>
    private static void OnCustomIDLoginError(PlayFabError error, Action onLoggedIn)
    {
        Analytics.LogPFError("Login-CustomID", error);
        if (error.Error == PlayFabErrorCode.AccountNotFound)
        {
            GameData.CustomID = string.Empty;
            PlayFabAuth(true, onLoggedIn);
        }
    }
}
