using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Redeems codes with the AMP backend and applies the rewards a code carries; a sync code from
/// another device (DeviceSyncPopup) is handled on the device.
/// </summary>
public static class AMPCodes
{
    private const string PROJECT = "pickcrafter";

    /// <summary>
    /// A sync code moves this device to the account that made it, and the version check then
    /// brings that account's cloud save.
    /// </summary>
    public static bool SpecialCodeCheck(string code)
    {
        code = code.Trim().ToUpperInvariant();
        if (!code.StartsWith(DeviceSync.SYNC_CODE_PREFIX, StringComparison.Ordinal))
        {
            return false;
        }
        GameData.CustomID = code;
        PFAuthController.PlayFabAuth(true, () =>
        {
            GameData.accountSyncedFB = true;
            PFVersionCheck.ExecuteCheck();
        });
        return true;
    }

    /// <summary>
    /// onResult tells whether the server granted the code (false for an unknown or used code, or a
    /// reply that fails its hash); onFailed runs when the server cannot be reached.
    /// </summary>
    public static void RedeemCode(string code, Action<bool> onResult, Action onFailed)
    {
        code = code.Trim();
        string timestamp = AmpApi.GetTimestamp();
        string apiPath = string.Format(AmpApi.RedeemCodePath, Uri.EscapeDataString(code), GameData.userID, PROJECT);
        var headers = new Dictionary<string, string>();
        headers["X-FENTETIX-TIME"] = timestamp;
        headers["X-FENTETIX-AUTHENTICATION"] = Encryption.GenHashForAMPRequest(apiPath, timestamp);
        GameLogic.Instance.StartCoroutine(WaitForRedeem(new WWW(apiPath, null, headers), code, timestamp, onResult, onFailed));
    }

    private static IEnumerator WaitForRedeem(WWW webRequest, string code, string timestamp, Action<bool> onResult, Action onFailed)
    {
        yield return webRequest;
        if (!string.IsNullOrEmpty(webRequest.error))
        {
            onFailed();
            yield break;
        }
        var json = Json.Deserialize(webRequest.text) as Dictionary<string, object>;
        string responseHash;
        webRequest.responseHeaders.TryGetValue("X-FENTETIX-AUTHENTICATION", out responseHash);
        if (Encryption.GenHashForAMPResponse(json, timestamp, GameData.userID, PROJECT) != responseHash)
        {
            Analytics.LogHashFailure("AmpResponse-code");
            onResult(false);
            yield break;
        }
        bool redeemed = json["result"] as string == "redeemed";
        if (redeemed)
        {
            foreach (Dictionary<string, object> reward in (List<object>)json["rewards"])
            {
                Award(reward, code);
            }
            GameLogic.Instance.SaveRoutine();
        }
        onResult(redeemed);
    }

    private static void Award(Dictionary<string, object> reward, string code)
    {
        string type = reward["type"] as string;
        object id;
        reward.TryGetValue("id", out id);
        object amountValue;
        int amount = reward.TryGetValue("amount", out amountValue) ? Convert.ToInt32(amountValue) : 1;
        switch (type)
        {
            case "runic":
                RunicDust.Award(amount, RunicDust.RunicRewardOrigins.Playfab);
                break;
            case "block":
                GameData.AddBlockToInventory((BlockIndex)Enum.Parse(typeof(BlockIndex), (string)id), amount);
                break;
            case "chest":
                for (int i = 0; i < amount; i++)
                {
                    ChestController.instance.TryAddChest(ChestSize.ampcode);
                }
                break;
        }
        Analytics.LogAmpCodeRedemption(id as string ?? type, code, amount);
    }
}
