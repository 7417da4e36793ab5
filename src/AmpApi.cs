using System;

/// <summary>
/// Addresses of the AMP backend (version check, receipt validation and status) and helpers for its requests and replies.
/// </summary>
public static class AmpApi
{
    /// <summary>Format string: {0} app version, {1} player guid, {2} project, {3} platform.</summary>
    public static string VersionCheckPath
    {
        get { throw new NotImplementedException(); }
    }

    public static string ReceiptValidatePath
    {
        get { throw new NotImplementedException(); }
    }

    /// <summary>Format string: {0} player guid, {1} project.</summary>
    public static string ReceiptStatusPath
    {
        get { throw new NotImplementedException(); }
    }

    public static string GetTimestamp()
    {
        throw new NotImplementedException();
    }

    public static int parseResponseCode(string status)
    {
        throw new NotImplementedException();
    }
}
