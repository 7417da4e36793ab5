/*
 * Classifies PlayFab errors, and on session-related ones reauthenticates once before running a
 * retry callback.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

public static class PFErrorHandler {

    public static void OnPlayFabError_withAuthRetry(PlayFabError pError, System.Action callback, bool isRetry)
    {
        // Only expired, missing or invalid session errors on a first attempt lead to
        // reauthentication. Any other error, or a retry, does nothing here.
        if (IsKnownAuthError(pError) && !isRetry)
        {
            PFAuthController.AuthRetryWithCallback(callback);
        }
    }

    public static void LogFullErrorToConsole(PlayFabError err)
    {
    }

    public static bool IsKnownAuthError(PlayFabError pError)
    {
        return (pError.Error == PlayFabErrorCode.ExpiredAuthToken ||
            pError.Error == PlayFabErrorCode.NotAuthenticated ||
            pError.Error == PlayFabErrorCode.InvalidSessionTicket);
    }

    public static void LogCloudScriptResult(ExecuteCloudScriptResult result)
    {
        if (result.Logs.Count > 0)
        {
            foreach (var log in result.Logs)
            {
            }
        }
    }
}
