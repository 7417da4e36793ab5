using System;

/// <summary>
/// Starts and talks to the native plugins: Facebook, push notifications and the offerwall.
/// </summary>
public static class PluginController
{
    public static void FacebookInit()
    {
        throw new NotImplementedException();
    }

    public static void OnFBInitComplete()
    {
        throw new NotImplementedException();
    }

    public static bool IsFacebookInitialized()
    {
        throw new NotImplementedException();
    }

    public static bool IsFacebookLoggedIn()
    {
        throw new NotImplementedException();
    }

    public static void RegisterForAndroidPushNotification()
    {
        throw new NotImplementedException();
    }

    public static void PushRemoteTokenCheck()
    {
        throw new NotImplementedException();
    }

    public static void EnablePushPerm()
    {
        throw new NotImplementedException();
    }

    public static void SetOfferwallEligibility(bool eligible)
    {
        throw new NotImplementedException();
    }

    public static bool IsOfferwallEnabled()
    {
        throw new NotImplementedException();
    }

    public static void ShowOfferwall()
    {
        throw new NotImplementedException();
    }
}
