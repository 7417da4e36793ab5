/*
 * Runs the VersionCheck and UnixCheck PlayFab CloudScript functions and applies their JSON results
 * to game state. ExecuteCheck and CheckPFUnixTime first require a logged-in client; otherwise they
 * ask PFAuthController to authenticate and retry exactly once. OnVersionCheckResult reads the
 * result keys in a fixed order. A linked custom ID re-authenticates and restarts the whole check.
 * After that a cloud save may be loaded or offered in a conflict popup, then the rating, event,
 * offerwall and update flags are applied, and the server time drives the daily reward. Several
 * branches return early, so keys handled later are ignored in those cases.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab;
using PlayFab.ClientModels;
using Random = System.Random;
using UnityEngine;

public static class PFVersionCheck
{
    /// <summary>
    /// Sent with AppVersion as the VersionCheck parameters.
    /// </summary>
    private static readonly string platformString = "android";
    /// <summary>
    /// Top-level keys of the CloudScript result object. All are looked up with TryGetValue except
    /// latest and latest-text, which the indexer reads as null when absent.
    /// </summary>
    private static readonly string EVENT_STRING = "EventString";
    private static readonly string OFFERWALL_STRING = "OfferwallAvailable";
    private static readonly string RATE_DISABLING = "rateDisabled";
    private static readonly string PLAYFAB_LINKED_CUSTOM_ID = "LinkedCustomID";
    private static readonly string LOAD_DATA = "LoadData";
    private static readonly string UNIX_TIME = "unixtime";
    private static readonly string UPDATE_AVAILABLE = "UpdateAvailable";
    private static readonly string FORCE_UPDATE_LIST = "force-list";
    private static readonly string UPDATE_VER = "latest";
    private static readonly string UPDATE_TEXT = "latest-text";

    public static void ExecuteCheck(bool retryCall = false)
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            // retryCall ends the recursion: if the client is still not logged in after the one
            // auth retry, the check is dropped without logging.
            if (retryCall) return;

            PFAuthController.AuthRetryWithCallback(() =>
            {
                ExecuteCheck(true);
            });

            return;
        }

        var request = new ExecuteCloudScriptRequest
        {
            FunctionName = "VersionCheck",
            FunctionParameter = new { platform=platformString, version = Fentetix.Common.AppVersion }
        };

        // Transport errors are only logged; nothing retries them.
        PlayFabClientAPI.ExecuteCloudScript(request, OnVersionCheckResult,
            (PlayFabError e) => { Analytics.LogPFError("VersionCheck", e);}
        );
    }


    private static void OnVersionCheckResult(ExecuteCloudScriptResult result)
    {
        // A script error leaves updateRequired and any version popup as they were.
        if (result.Error != null)
        {
            Analytics.LogError("PFVersionCheck-Error:" + result.Error.Message);
        }
        else
        {
            // Reset before parsing, so a forced-update state or popup from an earlier check is
            // cleared when this result no longer reports an update.
            GameData.updateRequired = false;
            ClearVersionPopup();

            if (null != result.FunctionResult)
            {
                JToken LinkedCustomID;
                JToken rateDisabled;
                JToken UpdateAvailable;
                JToken eventString;
                JToken LoadData;
                JToken OfferwallAvailable;
                JToken unixTime;
                JToken forceList;
                
                // JObject.Parse requires the function result to be a JSON object.
                JObject jsonResult = JObject.Parse(result.FunctionResult.ToString());
                
                if (jsonResult.TryGetValue(PLAYFAB_LINKED_CUSTOM_ID, out LinkedCustomID))
                {
                    var customIDString = LinkedCustomID.ToObject<string>();
                    // A non-empty linked ID replaces the stored custom ID and re-authenticates.
                    // The callback then reruns the whole check and saves, and nothing else in this
                    // result is applied.
                    if (!string.IsNullOrEmpty(customIDString))
                    {
                        GameData.CustomID = customIDString;

                        PFAuthController.PlayFabAuth(true, () =>
                        {
                            ExecuteCheck();
                            PFCloudSave.AttemptSaveWithoutDelay();
                        });

                        return;
                    }
                }
                
                // Set when the cloud save is loaded automatically, so the daily reward is not
                // shown on top of that load.
                bool SkipProgressChecks = false;
                if (jsonResult.TryGetValue(LOAD_DATA, out LoadData))
                {
                    try
                    {
                        string SaveDataRaw = LoadData.ToObject<string>();
                        // Decoding runs Base64 to bytes, then UTF-8 text, then EncryptPrefs JSON.
                        // Any exception in these steps is logged and leaves PFLoadSkipped
                        // unchanged.
                        byte[] SaveDataEncoded = System.Convert.FromBase64String(SaveDataRaw);
                        string SaveDataDecoded = TextController.GetUTF8String(SaveDataEncoded);
                        EncryptPrefs PFSaveData = JsonConvert.DeserializeObject<EncryptPrefs>(SaveDataDecoded);
                        
                        // A save whose hash does not check out is skipped, not loaded.
                        if (!EncryptPrefs.checkHash(PFSaveData))
                        {
                            PFCloudSave.PFLoadSkipped = true;
                        }
                        else
                        {
                            var isFurtherProgression = PFCloudSave.IsSaveFurtherInProgression(PFSaveData);
                            // Auto-loading needs further progression and at least as many valid
                            // IAPs as the local record. For example, cloud 2 against local 3 fails
                            // here, so the player is asked instead.
                            if (isFurtherProgression && PFSaveData.validIAPsPurchased >= RecordsController.GetIntRecord(Record.IAPsPurchasedValid))
                            {
                                GameData.CloudLoadEncryptPrefs(PFSaveData, false);
                                SkipProgressChecks = true;
                            }
                            else
                            {
                                if(isFurtherProgression)
                                {
                                    // The first callback keeps local progress by force-saving it;
                                    // the second loads the cloud save, passing true as the third
                                    // argument.
                                    CloudRecovPopup popup = new CloudRecovPopup(
                                        () => { PFCloudSave.ForceSave(false); },
                                    () => { GameData.CloudLoadEncryptPrefs(PFSaveData, false, true); });

                                    popup.title = "Save Conflict";
                                    popup.message = "Cloud returned save\nwith further progression.\n\nWould you like to recover\nthis progress?";
                                
                                    InputController.StopActivityIndicator();
                                    ResourceManager.PopupViewController.ShowPopup(popup, true);
                                    UITutorialManager.Instance.DestroyTutorials();
                                    // Returns before the rating, event, update and time keys are
                                    // handled, so none of them apply for this result.
                                    return;
                                }

                                // The cloud save is not ahead, so it is marked skipped.
                                PFCloudSave.PFLoadSkipped = true;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Analytics.LogError("PFLoadDeseralize-" + e.Message);
                    }
                    
                }
                else
                {
                    // No save data in the result counts as a skipped load.
                    PFCloudSave.PFLoadSkipped = true;
                }

                if (jsonResult.TryGetValue(RATE_DISABLING, out rateDisabled))
                {
                    // Only true sets the flag; false never clears an earlier true.
                    if (rateDisabled.ToObject<bool>())
                    {
                        GameData.rateDisabled = true;
                    }
                }
                
                if (jsonResult.TryGetValue(EVENT_STRING, out eventString))
                {
                    var eventList = eventString.ToObject<string>();
                    // An empty string keeps the previous event list and does not call
                    // ProcessEvents.
                    if (!string.IsNullOrEmpty(eventList))
                    {
                        GameData.specialEventList = eventList;
                        GameData.ProcessEvents();
                    }
                }

                if (jsonResult.TryGetValue(OFFERWALL_STRING, out OfferwallAvailable))
                {
                    PluginController.SetOfferwallEligibility(OfferwallAvailable.ToObject<bool>());
                }

                if (jsonResult.TryGetValue(UPDATE_AVAILABLE, out UpdateAvailable))
                {
                    if (UpdateAvailable.ToObject<bool>())
                    {
                        // updateRequired becomes true when the running AppVersion exactly equals
                        // any list entry. A list of two versions where one matches forces the
                        // update; with no match the update is optional.
                        if (jsonResult.TryGetValue(FORCE_UPDATE_LIST, out forceList))
                        {
                            var forceListVals = forceList.ToObject< string [] >();
                            foreach (var val in forceListVals)
                            {
                                if (Fentetix.Common.AppVersion == val)
                                {
                                    GameData.updateRequired = true;
                                }
                            }
                        }

                        // A missing key gives null here, and null is passed to the popup.
                        string updateVer = (string)jsonResult[UPDATE_VER];
                        string updateText = (string)jsonResult[UPDATE_TEXT];

                        ShowVersionPopup(GameData.updateRequired, updateVer, updateText);
                        // An offered update returns before the daily reward and the platform cloud
                        // check.
                        return;
                    }
                }
                
                if (jsonResult.TryGetValue(UNIX_TIME, out unixTime))
                {
                    var unixTimeSeconds = unixTime.ToObject<long>();

                    // Zero or negative times are ignored, and the reward is skipped right after a
                    // cloud load.
                    if (unixTimeSeconds > 0 && !SkipProgressChecks)
                    {
                        DailyRewardsGUI.ShowDailyReward( unixTimeSeconds );
                    }
                }

                // Falls back to the platform cloud save only when the PlayFab load was skipped and
                // fewer than 500 blocks have been broken: 499 triggers the check, 500 does not.
                if (PFCloudSave.PFLoadSkipped && RecordsController.GetDoubleRecord(Record.LifetimeBlocksBroken) < 500)
                {
                    PlatformCloudSave.CheckPlatformCloud();
                }
            }
        }
    }


    /// <summary>
    /// Uses the same single-retry login guard. The retry keeps fromUI.
    /// </summary>
    public static void CheckPFUnixTime(bool retryCall = false, bool fromUI = false)
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            if (retryCall) return;

            PFAuthController.AuthRetryWithCallback(() =>
            {
                CheckPFUnixTime(true, fromUI);
            });

            return;
        }

        var request = new ExecuteCloudScriptRequest
        {
            FunctionName = "UnixCheck"
        };

        // The lambda passes fromUI through to the result handler.
        PlayFabClientAPI.ExecuteCloudScript(request, 
            (ExecuteCloudScriptResult result) => { OnCheckPFUnixTimeResult(result, fromUI);},
            (PlayFabError e) => { Analytics.LogPFError("CheckPFUnixTime", e);}
        );
    }


    private static void OnCheckPFUnixTimeResult(ExecuteCloudScriptResult result, bool fromUI)
    {
        if (result.Error != null)
        {
            Analytics.LogError("PFUnixCheck-Error:" + result.Error.Message);
        }
        else
        {
            if (null != result.FunctionResult)
            {
                JToken unixTime;
                JObject jsonResult = JObject.Parse(result.FunctionResult.ToString());

                if (jsonResult.TryGetValue(UNIX_TIME, out unixTime))
                {
                    long unixTimeSeconds = unixTime.ToObject<long>();

                    // Only a positive server time reaches the reward UI, together with fromUI.
                    if (unixTimeSeconds > 0 )
                    {
                        DailyRewardsGUI.ShowDailyReward( unixTimeSeconds, fromUI );
                    }
                }
            }
        }
    }

    public static void ShowVersionPopup( bool required, string version, string description)
    {
        // Does nothing while a VersionPopup is the current popup, so repeated checks don't stack
        // it.
        if (ResourceManager.PopupViewController.CurrentPopupType() != typeof(VersionPopup))
        {
            ResourceManager.PopupViewController.ShowPopup(new VersionPopup(version, description, required) );
            ResourceManager.mainGUI.returnToDefaultGUI();
        }
    }


    private static void ClearVersionPopup()
    {
        ResourceManager.PopupViewController.ClearPopupType(typeof(VersionPopup));
    }
}
