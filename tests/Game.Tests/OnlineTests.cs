/*
 * Drives the game in separate launches against a scripted PlayFab backend and checks its online
 * behaviour in two ways: it counts the requests the backend recorded and reads back the user data
 * the backend holds. Each fact calls Start.Launch with the name of a private scenario and a data
 * path. A scenario that spans two launches either reuses one data path or passes the exported
 * accounts and sync code along as strings, so the later launch starts from the earlier one's
 * server state. CheckAndSave and VersionCheck, registered together, share the SAVEKEY record,
 * which lets a save sent by one device be offered to another. Every scenario ends by asserting
 * that run.Errors is empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Online with the PlayFab stand-in: login at start, the cloud save, restoring it on another device
/// through a sync code, the version check and the server-side user data. The server's cloud scripts
/// are registered here as the live service would answer; each launch has its own copy of the
/// backend, so the accounts are carried to the next launch (another device) in a file.
/// </summary>
public class OnlineTests
{
    /// <summary>
    /// The user data key under which CheckAndSave stores the base64 save and from which
    /// VersionCheck reads it back as LoadData; the two scripts meet only through this key.
    /// </summary>
    private const string SAVEKEY = "saveData";

    /// <summary>
    /// Counts login requests of either kind recorded in this launch. One start-up login plus one
    /// new login after an expired session therefore gives 2.
    /// </summary>
    private static int Logins()
    {
        return PlayFabBackend.Requests.Count(r => r is LoginWithAndroidDeviceIDRequest || r is LoginWithCustomIDRequest);
    }

    /// <summary>
    /// Requests for other cloud scripts, VersionCheck among them, use the same request type, so
    /// only calls named CheckAndSave are counted.
    /// </summary>
    private static int CloudSaves()
    {
        return PlayFabBackend.Requests.OfType<ExecuteCloudScriptRequest>().Count(r => r.FunctionName == "CheckAndSave");
    }

    // The server keeps the save it is sent, as the live CheckAndSave script does.
    private static void RegisterCloudSaveScripts()
    {
        // Takes the stringifiedPrefs field from the call's parameter and base64-encodes its UTF-8
        // bytes. It stores the result for whichever account is logged in at the moment of the
        // call. CloudSave later reverses exactly this encoding.
        PlayFabBackend.RegisterCloudScript("CheckAndSave", p =>
        {
            string prefs = (string)JObject.FromObject(p)["stringifiedPrefs"];
            PlayFabBackend.SetUserData(PlayFabBackend.LoggedInPlayFabId, SAVEKEY, Convert.ToBase64String(Encoding.UTF8.GetBytes(prefs)));
            return new { resultMessage = "saved" };
        });
        // Answers with the stored save under LoadData when the logged-in account has one, and with
        // an empty dictionary otherwise, so a check on a fresh account carries no save to restore.
        PlayFabBackend.RegisterCloudScript("VersionCheck", p =>
        {
            UserDataRecord save;
            PlayFabBackend.ReadUserData(PlayFabBackend.LoggedInPlayFabId).TryGetValue(SAVEKEY, out save);
            return save == null ? new Dictionary<string, object>() : new Dictionary<string, object> { { "LoadData", save.Value } };
        });
    }

    private static UISettingsScreen Settings()
    {
        // Page 1 of the social screen is the settings tab that holds deviceSyncButton.
        return GameRun.Page<UISettingsScreen>("SocialScreen", 1);
    }

    // The settings' device sync panel, and its "Sync" button.
    private static void SyncDevice(GameRun p_run)
    {
        // The half-second run lets the sync panel appear before its button is tapped. The popup
        // built here is used only to read where its Sync button sits on screen. The last second of
        // running gives the sync and its requests time to finish.
        GameRun.Press(Settings().deviceSyncButton.GetComponent<Button>());
        p_run.Run(0.5f);
        GameRun.Tap(new DeviceSyncPopup().syncButton.center);
        p_run.Run(1f);
    }

    private static void EnterRedeemCode(GameRun p_run, string p_code)
    {
        // Reuses RedeemTests' code entry, then runs three seconds so the login and load that the
        // code starts can complete before the caller asserts.
        RedeemTests.Submit(p_code);
        p_run.Run(3f);
    }

    [Fact]
    public void LoginAtStartAndAnExpiredSessionLogsInAgainAndRetries()
    {
        // Both launches use one data path: the first logs in and syncs, and the second is expected
        // to log in with the custom ID the first left behind.
        string dataPath = Start.NewDataPath();
        Start.Launch(typeof(OnlineTests), nameof(LoginAndSync), dataPath);
        Start.Launch(typeof(OnlineTests), nameof(LoginWithTheSyncCode), dataPath);
    }

    private static void LoginAndSync(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            run.Run(1f);
            // Single proves the start-up login used the device ID exactly once, and that this
            // device ID equals GameData.userID.
            Assert.True(PlayFabClientAPI.IsClientLoggedIn());
            Assert.Equal(PlayFabBackend.LoggedInPlayFabId, GameData.playfabID);
            Assert.Equal(GameData.userID, PlayFabBackend.Requests.OfType<LoginWithAndroidDeviceIDRequest>().Single().AndroidDeviceId);

            // Syncing meets an expired session.
            PlayFabBackend.ExpireSession();
            // The session was expired just before the sync, so the sync has to log in again to go
            // through. That brings the login count to 2, and the sync still ends with a prefixed
            // custom ID and the synced flag set.
            SyncDevice(run);
            Assert.Equal(2, Logins());
            Assert.StartsWith(DeviceSync.SYNC_CODE_PREFIX, GameData.CustomID);
            Assert.True(GameData.accountSyncedFB);
            // The accounts and this account's ID are written into the data path for the next
            // launch: LoginWithTheSyncCode imports server.json and compares its login against
            // account.txt.
            File.WriteAllText(Path.Combine(p_dataPath, "server.json"), PlayFabBackend.ExportAccounts());
            File.WriteAllText(Path.Combine(p_dataPath, "account.txt"), PlayFabBackend.LoggedInPlayFabId);
            // The quit comes before the errors check, so anything logged while quitting also fails
            // the scenario.
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }

    private static void LoginWithTheSyncCode(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            // The accounts are imported before any frame runs, so they already exist when the
            // start-up login is made.
            PlayFabBackend.ImportAccounts(File.ReadAllText(Path.Combine(p_dataPath, "server.json")));
            run.Run(2f);
            // Single proves this launch logs in once, by custom ID rather than device ID, and that
            // the login lands on the first launch's account.
            Assert.Equal(GameData.CustomID, PlayFabBackend.Requests.OfType<LoginWithCustomIDRequest>().Single().CustomId);
            Assert.Equal(File.ReadAllText(Path.Combine(p_dataPath, "account.txt")), PlayFabBackend.LoggedInPlayFabId);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void CloudSaveOnPauseIsSentAtMostOncePerInterval()
    {
        Start.Launch(typeof(OnlineTests), nameof(CloudSave), Start.NewDataPath());
    }

    private static void CloudSave(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            RegisterCloudSaveScripts();
            // Two seconds of running puts the game past start-up; the pause and resume that
            // follow, still within the first minutes, must send nothing for at least a second.
            run.Run(2f);
            // The first minutes after start hold the save back, to one delayed attempt.
            PlayerLoop.SendApplicationPause(true);
            PlayerLoop.SendApplicationPause(false);
            run.Run(1f);
            Assert.Equal(0, CloudSaves());

            // The wall clock passes the interval by the time the delayed attempt runs.
            typeof(PFCloudSave).GetField("saveThreshold", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DateTime.UtcNow.AddSeconds(-1));
            // PFCloudSave's private saveThreshold is moved one second into the past just above,
            // which makes the held-back attempt due. Earning 4321 picks gives the stored prefs a
            // value that can be recognised.
            GameData.EarnPicks(4321);
            // The 185-second run covers the delay of the held-back attempt, and exactly one save
            // is expected from it.
            run.Run(185f, 0.5f);
            Assert.Equal(1, CloudSaves());
            // Reverses the CheckAndSave encoding: base64, then UTF-8 JSON, then EncryptPrefs. The
            // picks check uses >= so that picks gained during the run do not fail it, and
            // checkHash confirms the stored prefs still match their hash.
            string saved = Encoding.UTF8.GetString(Convert.FromBase64String(PlayFabBackend.ReadUserData(PlayFabBackend.LoggedInPlayFabId)[SAVEKEY].Value));
            EncryptPrefs prefs = JsonConvert.DeserializeObject<EncryptPrefs>(saved);
            Assert.True(prefs.currentPicks >= 4321);
            Assert.True(EncryptPrefs.checkHash(prefs));

            // Another pause right after is held back again.
            PlayerLoop.SendApplicationPause(true);
            PlayerLoop.SendApplicationPause(false);
            // The count stays at 1 even after two seconds of running, so the resume brought no
            // delayed save within that time either.
            run.Run(2f);
            Assert.Equal(1, CloudSaves());
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void ASyncCodeBringsTheCloudSaveToAnotherDeviceUnlessItsHashFails()
    {
        // PlayAndSync's exported accounts and sync code feed two later launches. Each of those
        // gets its own new data path, so both start as new devices on the same server state.
        string first = Start.NewDataPath();
        Start.Launch(typeof(OnlineTests), nameof(PlayAndSync), first);
        string server = File.ReadAllText(Path.Combine(first, "server.json"));
        string code = File.ReadAllText(Path.Combine(first, "code.txt"));
        Start.Launch(typeof(OnlineTests), nameof(RestoreOnSecondDevice), Start.NewDataPath(), server, code);
        Start.Launch(typeof(OnlineTests), nameof(TamperedCloudSaveOrConflict), Start.NewDataPath(), server, code);
    }

    private static void PlayAndSync(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            RegisterCloudSaveScripts();
            run.Begin();
            run.Run(1f);
            // More than 5000 picks and a first pickaxe three levels higher make the synced save
            // differ from a new device, whose picks the later launches expect to be below 5000.
            GameData.EarnPicks(5000);
            GameData.pickaxeLevels[0] += 3;
            SyncDevice(run);
            // Syncing saves to the cloud at once.
            Assert.Equal(1, CloudSaves());
            File.WriteAllText(Path.Combine(p_dataPath, "server.json"), PlayFabBackend.ExportAccounts());
            // After the sync, CustomID holds the sync code, and the later launches enter it to
            // reach this account.
            File.WriteAllText(Path.Combine(p_dataPath, "code.txt"), GameData.CustomID);
            Assert.Empty(run.Errors);
        }
    }

    private static void RestoreOnSecondDevice(string p_dataPath, string p_server, string p_code)
    {
        using (var run = new GameRun(p_dataPath))
        {
            PlayFabBackend.ImportAccounts(p_server);
            RegisterCloudSaveScripts();
            run.Begin();
            run.Run(1f);
            // The second device first logs in to an account of its own; entering the code has to
            // move it to the first device's account.
            string ownAccount = PlayFabBackend.LoggedInPlayFabId;
            Assert.True(GameData.currentPicks < 5000);

            // The code is entered in lower case, yet CustomID is expected to equal the code as
            // written. The entry is therefore accepted regardless of case.
            EnterRedeemCode(run, p_code.ToLowerInvariant());
            Assert.NotEqual(ownAccount, PlayFabBackend.LoggedInPlayFabId);
            Assert.Equal(p_code, GameData.CustomID);
            Assert.True(GameData.currentPicks >= 5000);
            Assert.Empty(run.Errors);
        }
    }

    private static void TamperedCloudSaveOrConflict(string p_dataPath, string p_server, string p_code)
    {
        using (var run = new GameRun(p_dataPath))
        {
            PlayFabBackend.ImportAccounts(p_server);
            RegisterCloudSaveScripts();
            // EnsureAccount gives the ID of the account behind the sync code in the imported
            // state. That account's save is edited before the game starts: currentPicks is raised
            // without recomputing the hash, so the stored prefs no longer pass checkHash.
            string account = PlayFabBackend.EnsureAccount(p_code);
            string save = PlayFabBackend.ReadUserData(account)[SAVEKEY].Value;
            JObject json = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(save)));
            json["currentPicks"] = 9999999;
            PlayFabBackend.SetUserData(account, SAVEKEY, Convert.ToBase64String(Encoding.UTF8.GetBytes(json.ToString())));
            run.Begin();
            run.Run(1f);

            EnterRedeemCode(run, p_code);
            // After the code is entered, the device is on the synced account, yet picks stay below
            // 5000 because the edited save is not loaded.
            Assert.Equal(account, PlayFabBackend.LoggedInPlayFabId);
            Assert.True(GameData.currentPicks < 5000);

            // The intact save, with fewer valid purchases than this device has, asks first.
            PlayFabBackend.SetUserData(account, SAVEKEY, save);
            // Recording one valid purchase puts this device's count ahead of the one in the
            // restored save, which is the case the recovery popup handles.
            RecordsController.IncrementRecord(Record.IAPsPurchasedValid);
            // ExecuteCheck calls VersionCheck, which now returns the intact save under LoadData.
            // Picks stay below 5000 until the player taps recover.
            PFVersionCheck.ExecuteCheck();
            run.Run(1f);
            Assert.True(GameData.currentPicks < 5000);
            // The CloudRecovPopup built with null arguments is used only to locate its recover
            // button on screen.
            GameRun.Tap(new CloudRecovPopup(null, null).recoverButton.center);
            run.Run(3f);
            Assert.True(GameData.currentPicks >= 5000);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void VersionCheckReplyShowsTheUpdatePopupAndAppliesItsFlags()
    {
        Start.Launch(typeof(OnlineTests), nameof(VersionCheck), Start.NewDataPath());
    }

    private static void VersionCheck(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            // The event string joins a season name to its end as Unix time thirty days ahead, so
            // the season is still running when the reply is applied.
            long eventEnd = Fentetix.Common.ToUnixTime(DateTime.UtcNow.AddDays(30));
            var reply = new Dictionary<string, object>
            {
                { "EventString", "lucky:" + eventEnd }, { "OfferwallAvailable", true }, { "rateDisabled", true },
                { "unixtime", Fentetix.Common.ToUnixTime(DateTime.UtcNow) }
            };
            // The script returns the same dictionary object on every call. Later edits to reply
            // therefore change what the next ExecuteCheck receives without registering the script
            // again.
            PlayFabBackend.RegisterCloudScript("VersionCheck", p => reply);
            run.Begin();
            run.Run(1f);
            Assert.Equal(SpecialEvent.Lucky, GameData.ACTIVE_SEASON);
            Assert.True(PluginController.IsOfferwallEnabled());
            Assert.True(GameData.rateDisabled);
            // The runic store now offers the offerwall, which the SDK cannot show yet.
            GameRun.Press(UIScreenManager.Instance.GetActiveScreenComponent<UIDailyRewards>(), "MainButton");
            run.Run(3f);
            // Page 2 of the store now shows the offerwall button, and pressing it opens the
            // unavailable popup instead of an offerwall.
            GameRun.Press(GameRun.Page<Transform>("StoreScreen", 2), "OfferwallButton");
            Assert.Equal("UI_POPUP/OFFERWALL_UNAVAILABLE_TITLE", UIScreenManager.Instance.GetActiveScreenComponent<UISimplePopup>().titleText.text);
            GameRun.Dismiss();
            Assert.Null(ResourceManager.PopupViewController.CurrentPopupType());

            // A newer version, and this build is on the force list: the popup cannot be dismissed.
            reply["UpdateAvailable"] = true;
            // latest and latest-text are the version and notes the popup is given. A force-list
            // naming this very AppVersion makes the update required.
            reply["latest"] = "9.9";
            reply["latest-text"] = "Bigger blocks";
            reply["force-list"] = new[] { Fentetix.Common.AppVersion };
            PFVersionCheck.ExecuteCheck();
            run.Run(1f);
            Assert.Equal(typeof(VersionPopup), ResourceManager.PopupViewController.CurrentPopupType());
            Assert.True(GameData.updateRequired);
            // This instance, built with the same version and true, is used only to find the Later
            // button of a forced popup; the popup is expected to stay after the tap.
            GameRun.Tap(new VersionPopup("9.9", "", true).laterButton.center);
            Assert.Equal(typeof(VersionPopup), ResourceManager.PopupViewController.CurrentPopupType());

            // The next reply has no update: the requirement and the popup go.
            reply.Remove("UpdateAvailable");
            // Removing UpdateAvailable, rather than setting it false, is enough to clear
            // updateRequired and close the popup.
            PFVersionCheck.ExecuteCheck();
            run.Run(1f);
            Assert.False(GameData.updateRequired);
            Assert.Null(ResourceManager.PopupViewController.CurrentPopupType());

            // Not forced: "Later" closes it.
            reply["UpdateAvailable"] = true;
            // An empty force-list keeps the update optional, so the same Later tap now closes the
            // popup.
            reply["force-list"] = new string[0];
            PFVersionCheck.ExecuteCheck();
            run.Run(1f);
            Assert.Equal(typeof(VersionPopup), ResourceManager.PopupViewController.CurrentPopupType());
            GameRun.Tap(new VersionPopup("9.9", "", false).laterButton.center);
            Assert.Null(ResourceManager.PopupViewController.CurrentPopupType());
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void ServerRunicIsAddedOnceStatsArePushedAndSegmentsRead()
    {
        Start.Launch(typeof(OnlineTests), nameof(UserData), Start.NewDataPath());
    }

    private static void UserData(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            // Set by the UpdateUserStatData script so the test can count the statistics the game
            // pushed. If the script is never called it stays null, and stats.Length then throws.
            object[] stats = null;
            PlayFabBackend.RegisterCloudScript("UpdateUserStatData", p =>
            {
                stats = JObject.FromObject(p)["statValues"].ToObject<object[]>();
                return null;
            });
            run.Run(1f);
            string account = PlayFabBackend.LoggedInPlayFabId;
            // The RN currency and two segments are placed on the account after start-up. The next
            // three seconds cover the game's own checks, which move the 25 RN into runic dust and
            // leave the server balance at 0.
            PlayFabBackend.SetCurrency(account, "RN", 25);
            PlayFabBackend.AddSegments(account, "ABTest_B", "TEST_whales");
            int runic = RunicDust.GetCount();
            run.Run(3f);
            Assert.Equal(runic + 25, RunicDust.GetCount());
            Assert.Equal(0, PlayFabBackend.GetCurrency(account, "RN"));
            Assert.Equal(16, stats.Length);
            // Both timestamps have to fall within the last minute, which shows the stats push and
            // the segment check ran in this launch.
            Assert.True(GameData.statsPushed > DateTime.UtcNow.AddMinutes(-1));
            Assert.True(GameData.segmentsChecked > DateTime.UtcNow.AddMinutes(-1));

            // A second check finds nothing left to add.
            PFUserData.CheckVirtualCurrencies();
            run.Run(1f);
            Assert.Equal(runic + 25, RunicDust.GetCount());
            Assert.Empty(run.Errors);
        }
    }
}
