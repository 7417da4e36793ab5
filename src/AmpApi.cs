using System;

/// <summary>
/// Addresses of the AMP backend (version check, receipt validation and status, code redemption)
/// and helpers for its requests and replies. The base address is the setting AMP_BASE_URL (an
/// environment variable); without it every request fails at once, as when offline.
/// </summary>
public static class AmpApi
{
    private const string BASE_URL_SETTING = "AMP_BASE_URL";

    private static string BaseUrl
    {
        get { return (Environment.GetEnvironmentVariable(BASE_URL_SETTING) ?? string.Empty).TrimEnd('/'); }
    }

    /// <summary>Format string: {0} app version, {1} player guid, {2} project, {3} platform.</summary>
    public static string VersionCheckPath
    {
        get { return BaseUrl + "/v1/version?version={0}&player_guid={1}&project={2}&platform={3}"; }
    }

    public static string ReceiptValidatePath
    {
        get { return BaseUrl + "/v1/receipts"; }
    }

    /// <summary>Format string: {0} player guid, {1} project.</summary>
    public static string ReceiptStatusPath
    {
        get { return BaseUrl + "/v1/receipts/status?player_guid={0}&project={1}"; }
    }

    /// <summary>Format string: {0} code (escaped), {1} player guid, {2} project.</summary>
    public static string RedeemCodePath
    {
        get { return BaseUrl + "/v1/codes/redeem?code={0}&player_guid={1}&project={2}"; }
    }

    public static string GetTimestamp()
    {
        return Fentetix.Common.ToUnixTime(UnbiasedTime.Instance.UtcNow()).ToString();
    }

    /// <summary>
    /// The code of a status line such as "HTTP/1.1 202 Accepted"; 0 if it has none.
    /// </summary>
    public static int parseResponseCode(string status)
    {
        string[] parts = status.Split(' ');
        int code;
        return parts.Length > 1 && int.TryParse(parts[1], out code) ? code : 0;
    }
}
