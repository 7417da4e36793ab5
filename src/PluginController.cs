using System.Collections.Generic;
using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// Starts and talks to the native plugins: Facebook, push notifications and the offerwall.
/// </summary>
public static class PluginController
{
    private const string PUSH_PLUGIN_CLASS = "com.unity3d.player.PushNotificationPlugin";
    private const string PUSH_TOKEN_KEY = "PushToken";

    private static string s_pushToken;

    public static void FacebookInit()
    {
        if (FB.IsInitialized)
        {
            OnFBInitComplete();
        }
        else
        {
            FB.Init(OnFBInitComplete);
        }
    }

    public static void OnFBInitComplete()
    {
        FBAppEventLogger.FacebookAppActivate();
    }

    public static bool IsFacebookInitialized()
    {
        return FB.IsInitialized;
    }

    public static bool IsFacebookLoggedIn()
    {
        return FB.IsInitialized && FB.IsLoggedIn;
    }

    /// <summary>
    /// Android grants push at install, so this only asks the device's push plugin for its token.
    /// </summary>
    public static void RegisterForAndroidPushNotification()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        using (AndroidJavaObject plugin = new AndroidJavaObject(PUSH_PLUGIN_CLASS))
        {
            s_pushToken = plugin.Call<string>("getToken");
        }
    }

    /// <summary>
    /// Hands the device's push token to the backend once (again after a recovery clears the flag).
    /// </summary>
    public static void PushRemoteTokenCheck()
    {
        if (GameData.pushTokenRegistered || string.IsNullOrEmpty(s_pushToken) || !PlayFabClientAPI.IsClientLoggedIn())
        {
            return;
        }
        var request = new UpdateUserDataRequest { Data = new Dictionary<string, string> { { PUSH_TOKEN_KEY, s_pushToken } } };
        PlayFabClientAPI.UpdateUserData(request, result => GameData.pushTokenRegistered = true, e => Analytics.LogPFError("PushToken", e));
    }

    /// <summary>
    /// The player allowed notifications: remembered, and the device registered for push.
    /// </summary>
    public static void EnablePushPerm()
    {
        GameData.pushNotifPermRequested = true;
        RegisterForAndroidPushNotification();
    }

    public static void SetOfferwallEligibility(bool eligible)
    {
        IronSourceObjectScript.isOfferwallEligible = eligible;
    }

    public static bool IsOfferwallEnabled()
    {
        return IronSourceObjectScript.isOfferwallEligible;
    }

    public static void ShowOfferwall()
    {
        if (!IsOfferwallEnabled() || !IronSource.Agent.isOfferwallAvailable())
        {
            UISimplePopup.CreatePopup("UI_POPUP/OFFERWALL_UNAVAILABLE_TITLE", "UI_POPUP/OFFERWALL_UNAVAILABLE_BODY");
            return;
        }
        Analytics.LogOfferwallOpen();
        IronSource.Agent.showOfferwall();
    }
}
