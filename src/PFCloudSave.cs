/*
 * Throttles the player's saves to PlayFab and handles what the server says back. AttemptSave sends
 * a save only once saveThreshold has passed; otherwise it schedules one deferred attempt.
 * SaveToPlayFab runs the "CheckAndSave" CloudScript, whose reply can record success, switch the
 * custom ID and reauthenticate, flag an out-of-sync device, or offer a server save that is further
 * along. ForceSave and ForceLoad skip the script and write or read Base64 JSON under SAVEKEY
 * directly, and ResetPFCloudSave backs that data up before deleting it. Every save path pushes
 * saveThreshold 180 seconds ahead.
 */
using UnityEngine;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;

public static class PFCloudSave
{
    public static bool PFLoadSkipped = false;

    // variables for user info feed back

    static bool scheduledSave = false;
    /// <summary>
    /// Set during type initialization, so an AttemptSave in the first 180 seconds schedules a
    /// delayed save instead of sending one at once.
    /// </summary>
    static System.DateTime saveThreshold = System.DateTime.UtcNow.AddSeconds(MAX_SAVE_INTERVAL_SEC);
    const double MAX_SAVE_INTERVAL_SEC = 180;

    // Accessor to save data
    public static void AttemptSave(bool isClosing = false)
    {
        // Once the window has passed, it is reopened for 180 seconds before saving, so calls that
        // follow within that time take the scheduling branch.
        if (System.DateTime.UtcNow > saveThreshold)
        {
            saveThreshold = System.DateTime.UtcNow.AddSeconds(MAX_SAVE_INTERVAL_SEC);
            SaveToPlayFab(false, isClosing);
        }
        else if (!scheduledSave)
        {
            scheduledSave = true;
            // Save after the saveThreshold (plus buffer period)
            int delayCount = System.Math.Min((int)MAX_SAVE_INTERVAL_SEC,
                System.Math.Abs((int)(saveThreshold - System.DateTime.UtcNow).TotalSeconds));

            // Example: with the threshold 50 s away, delayCount is min(180, 50) = 50, and the
            // callback runs after 52 s, when the threshold has passed and the nested AttemptSave
            // saves. Abs keeps the delay non-negative if the threshold passes between the check
            // and this calculation.
            GameLogic.Instance.StartCoroutineWithDelay(() =>
            {
                AttemptSave();
                // Cleared only after the nested AttemptSave returns, so that call cannot schedule
                // another delayed save while this one is finishing.
                scheduledSave = false;
            }, delayCount + 2);
        }
    }

    static System.DateTime lastSaved = new System.DateTime();
    public static void AttemptSaveWithoutDelay()
    {
        // Saves now and reopens the 180-second window, so AttemptSave calls right after this one
        // are deferred.
        saveThreshold = System.DateTime.UtcNow.AddSeconds(MAX_SAVE_INTERVAL_SEC);
        SaveToPlayFab(false, false);
    }


    /// <summary>
    /// When logged out, authentication is retried once with retryCall set, and the save is then
    /// repeated. During closing (onClose) no reauthentication is attempted. Empty prepared data
    /// sends nothing.
    /// </summary>
    static void SaveToPlayFab(bool retryCall = false, bool onClose = false)
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            if (!retryCall && !onClose)
                PFAuthController.AuthRetryWithCallback(() => SaveToPlayFab(true));
            return;
        }

        string dataString = EncryptPrefs.PrepareSaveDataForPF();
        if (string.IsNullOrEmpty(dataString))
            return;

        var request = new ExecuteCloudScriptRequest
        {
            FunctionName = "CheckAndSave",
            FunctionParameter = new { stringifiedPrefs = dataString }
        };
        // The reply's resultMessage picks the action. The custom_id check below runs for every
        // message that does not return early.
        PlayFabClientAPI.ExecuteCloudScript(request, eCloudScriptResult =>
        {
            PFErrorHandler.LogCloudScriptResult(eCloudScriptResult);

            // A script that fails or returns nothing leaves FunctionResult null: nothing to act on.
            PlayFab.Json.JsonObject jsonResult = (PlayFab.Json.JsonObject)eCloudScriptResult.FunctionResult;
            if (jsonResult == null) return;
            if (jsonResult.TryGetValue("resultMessage", out object resultMessage))
            {
                switch (resultMessage.ToString())
                {
                    case "need_customID_reauth":
                        // The server asks for reauthentication under a linked custom ID. The ID is
                        // stored, and after login the save is sent again.
                        if (jsonResult.TryGetValue("linked_customID_reauth", out object linkedCustomID) &&
                            !string.IsNullOrEmpty(linkedCustomID.ToString()))
                        {
                            GameData.CustomID = linkedCustomID.ToString();
                            PFAuthController.PlayFabAuth(true, () => SaveToPlayFab());
                        }
                        break;
                    case "saved":
                        lastSaved = System.DateTime.UtcNow;
                        break;
                    case "outdated_save": // Save unaccepted, device is out of sync
                        // The conflict popup appears at most once while shownDeviceSyncConflict
                        // stays set.
                        if (!shownDeviceSyncConflict)
                        {
                            shownDeviceSyncConflict = true;
                            UISimplePopup.CreatePopup("UI_POPUP/SYNC_CONFLICT_TITLE", "UI_POPUP/SYNC_CONFLICT_BODY", true);
                        }
                        break;
                    case "not_saved": // Just means not the latest save version

                        if (onClose) return; // if interaction with Spin button while quitting any conflicts will be resolved once next load occurs

                        // A rejected save may include the server's copy as conflictSave JSON,
                        // which is parsed and compared with local progress.
                        if (jsonResult.TryGetValue("conflictSave", out object returnConflictSave))
                        {
                            var conflictSave = returnConflictSave.ToString();
                            if (!string.IsNullOrEmpty(conflictSave))
                            {
                                InputController.StartActivityIndicatorWithTimeout(10);
                                var deserializedSave = EncryptPrefs.CreateFromJson(conflictSave);

                                if (deserializedSave != null)
                                {
                                    // It should be guaranteed to be type EncryptPrefs from server
                                    bool saveFurther = IsSaveFurtherInProgression(deserializedSave);
                                    // A server save that is further along and has at least as many
                                    // valid IAPs as recorded locally is loaded without asking. One
                                    // that is further along but has fewer asks the player. One
                                    // that is not further along is ignored.
                                    if (saveFurther && deserializedSave.validIAPsPurchased >= RecordsController.GetIntRecord(Record.IAPsPurchasedValid))
                                    {
                                        GameData.CloudLoadEncryptPrefs(deserializedSave, false, false);
                                    }
                                    else if (saveFurther)
                                    {
                                        // The first action keeps local progress by overwriting the
                                        // cloud copy with ForceSave. The second loads the server
                                        // save.
                                        CloudRecovPopup popup = new CloudRecovPopup(()=> { ForceSave(); },
                                            ()=> {
                                                GameData.CloudLoadEncryptPrefs(deserializedSave, false, true);
                                            });
                                        popup.title = "Save Conflict";
                                        popup.message = "Cloud returned save\nwith further progression.\n\nWould you like to recover\nthis progress?";
                                        InputController.StopActivityIndicator();
                                        ResourceManager.PopupViewController.ShowPopup(popup, true);
                                    }
                                }
                                InputController.StopActivityIndicator();
                            }
                        }
                        break;
                }
            }

            // If result gives custom id, update if necessary
            // If not, create custom ID - for sanity it shouldn't have one if response is missing custom_id
            if (jsonResult.TryGetValue("custom_id", out object custom_id_object))
            {
                var customIDResult = custom_id_object.ToString();
                // An empty ID or one equal to the current ID changes nothing. A new one is stored
                // and followed by reauthentication and another save.
                if (!string.IsNullOrEmpty(customIDResult) && customIDResult != GameData.CustomID)
                {
                    GameData.CustomID = customIDResult;
                    PFAuthController.PlayFabAuth(true, () => SaveToPlayFab());
                }
            }
            else
            {
                // A reply without custom_id leads to a custom ID being created and linked.
                DeviceSync.CreateAndLinkCustomID();
            }

        }, pError =>
        {
            Analytics.LogPFError("PF-CheckSave:", pError);
        });
    }

    /// <summary>
    /// Compares in order: CountArray of pickaxeLevels, then chests opened, then lifetime blocks,
    /// each checked only when the previous values are equal. Example: pickaxe counts 5 and 5,
    /// chests 12 and 12, blocks 1000 against 900 gives true. A lower pickaxe count gives false
    /// whatever the other values are.
    /// </summary>
    static public bool IsSaveFurtherInProgression(EncryptPrefs encPrefs)
    {
        if (Fentetix.Common.CountArray(encPrefs.pickaxeLevels) > Fentetix.Common.CountArray(GameData.pickaxeLevels))
            return true;
        // Allow for the highest pick levels to match, but then check for differences with chest and blocks
        else if (Fentetix.Common.CountArray(encPrefs.pickaxeLevels) == Fentetix.Common.CountArray(GameData.pickaxeLevels))
        {
            if (encPrefs.chestsOpened > RecordsController.GetIntRecord(Record.ChestsOpened))
                return true;
            else if (encPrefs.chestsOpened == RecordsController.GetIntRecord(Record.ChestsOpened) && encPrefs.totalBlocks > RecordsController.GetDoubleRecord(Record.LifetimeBlocks))
                return true;
        }

        return false;
    }

    // Called From Device Sync Panel. Is called when "save" is clicked.
    public static void ForceSave(bool retryCall = false)
    {
        // Reopens the save window so that a throttled AttemptSave does not follow this write at
        // once.
        saveThreshold = System.DateTime.UtcNow.AddSeconds(MAX_SAVE_INTERVAL_SEC);

        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            if (!retryCall)
                PFAuthController.AuthRetryWithCallback(() => ForceSave(true));
            return;
        }

        var prefs = new EncryptPrefs(true);

        // Encoded as JSON, then UTF-8 bytes, then Base64, the format ForceLoad decodes.
        string jsonResult = Newtonsoft.Json.JsonConvert.SerializeObject(prefs);
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(jsonResult);
        string converted = System.Convert.ToBase64String(bytes);

        var data = new Dictionary<string, string> { { SAVEKEY, converted } };
        var updateRequest = new UpdateUserDataRequest
        {
            Data = data,
            Permission = UserDataPermission.Private
        };
        // Writes straight to private user data under SAVEKEY, without the CheckAndSave script.
        // lastSaved changes only on success.
        PlayFabClientAPI.UpdateUserData(updateRequest, result =>
        {
            lastSaved = System.DateTime.UtcNow;
        }, err => { Analytics.LogPFError("ForceSave", err); });
    }

    // Called From Device Sync Panel.  Is called when "load" is clicked.
    public static void ForceLoad(bool retryCall = false)
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            if (!retryCall)
                PFAuthController.AuthRetryWithCallback(() => ForceLoad(true));
            return;
        }

        var loadRequest = new GetUserDataRequest { Keys = new List<string> { SAVEKEY } };
        PlayFabClientAPI.GetUserData(loadRequest, loadResult =>
        {
            // When the save key is missing, nothing is loaded.
            if (!loadResult.Data.ContainsKey(SAVEKEY))
                return; // Player has incorrect data 

            // A failure in Base64 decoding, JSON parsing or applying the data is caught and logged
            // rather than thrown into the PlayFab callback.
            try
            {

                // decode
                byte[] convertedResult = System.Convert.FromBase64String(loadResult.Data[SAVEKEY].Value);
                // Decode UTF-8
                string jsonResult = TextController.GetUTF8String(convertedResult);
                // Then parse and apply
                EncryptPrefs prefs = Newtonsoft.Json.JsonConvert.DeserializeObject<EncryptPrefs>(jsonResult);
                GameData.CloudLoadEncryptPrefs(prefs, false, true);
            }
            catch (System.Exception e)
            {
                Analytics.LogError("PFForceLoadDeseralize-" + e.Message);
            }
        }, err => { Analytics.LogPFError("PFForceLoad", err); });
    }

    /// <summary>
    /// Set by the first outdated_save reply. This class never clears it.
    /// </summary>
    public static bool shownDeviceSyncConflict = false;

    /// <summary>
    /// Reset needs two confirmations: the first popup's confirm button opens ResetSaveConfirm2,
    /// whose confirm runs ResetPFCloudSave.
    /// </summary>
    public static void ResetSaveConfirm()
    {
        UISimplePopup.CreatePopup_TwoButton("UI_POPUP/RESET_SAVE_TITLE", "UI_POPUP/RESET_SAVE_MESSAGE",
                        true, ResetSaveConfirm2,
                        null, "UI_POPUP/RESET_CONFIRM",
                        "UI_POPUP/RESPONSE_NO", true);
    }

    static void ResetSaveConfirm2()
    {
        UISimplePopup.CreatePopup_TwoButton("UI_POPUP/RESET_SAVE_TITLE2", "UI_POPUP/RESET_SAVE_MESSAGE2",
            true, () => ResetPFCloudSave(),
            null, "UI_POPUP/RESET_CONFIRM2",
            "UI_POPUP/RESPONSE_NO");
    }



    const string SAVEKEY = "saveData";
    const string SAVEKEY_BACKUP = "saveData_backup";
    /// <summary>
    /// Each step starts only after the one before succeeds: the backup under SAVEKEY_BACKUP, then
    /// removal of SAVEKEY, then the local destructive reset. A failure at any step is logged and
    /// stops the rest.
    /// </summary>
    public static void ResetPFCloudSave(bool skipTutorial=false)
    {
        saveThreshold = System.DateTime.UtcNow.AddSeconds(MAX_SAVE_INTERVAL_SEC);

        // Save a backup of save file
        var backupDefaultPrefs = new EncryptPrefs(true);

        string jsonResult = Newtonsoft.Json.JsonConvert.SerializeObject(backupDefaultPrefs);
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(jsonResult);
        string converted = System.Convert.ToBase64String(bytes);

        var data = new Dictionary<string, string> { { SAVEKEY_BACKUP, converted } };
        var updateRequest = new UpdateUserDataRequest
        {
            Data = data,
            Permission = UserDataPermission.Private
        };
        PlayFabClientAPI.UpdateUserData(updateRequest, result =>
        {
            lastSaved = System.DateTime.UtcNow;
            // Now remove user data
            var removeRequest = new UpdateUserDataRequest
            {
                KeysToRemove = new List<string> { SAVEKEY },
                Permission = UserDataPermission.Private
            };
            PlayFabClientAPI.UpdateUserData(removeRequest, removeResult =>
            {
                // Have to reset HUD, and set tutorial
                SaveSystem.DestructiveGameReset(skipTutorial);

            }, removeErr => { Analytics.LogPFError("ResetPFSave-remove", removeErr); });
        }, err => { Analytics.LogPFError("ResetPFSave-backup", err); });
    }
}
