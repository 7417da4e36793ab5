using System;

/// <summary>
/// Logs the player in to PlayFab and re-authenticates when a call finds the session gone.
/// </summary>
public static class PFAuthController
{
    public static void PlayFabAuth(bool forceLogin, Action onLoggedIn = null)
    {
        throw new NotImplementedException();
    }

    public static void AuthRetryWithCallback(Action callback)
    {
        throw new NotImplementedException();
    }
}
