/*
 * Routes the game's analytics events to per-platform loggers. Public methods on Analytics wrap
 * each dispatch in a lambda and hand it to UnityMainThreadDispatcher's queue instead of running it
 * inline. Most events go only to FBAppEventLogger; tutorial, notification-popup, valid-purchase
 * and ad-complete events also go to AmplitudeLogger or KochavaLogger. AmplitudeLogger sends
 * nothing unless both the remote amplitudeEnabled flag and the SDK's logging flag are set, and it
 * attaches the same progress parameters to every event it builds. The player ID setup calls and
 * UpdateStat run inline, not through the queue.
 */
using System;
using System.Collections.Generic;
using static Achievements;
using Facebook.Unity;
using Newtonsoft.Json;
using PlayFab.ClientModels;

/// <summary>
/// Wraps Amplitude.Instance; every send goes through LogEvent, so the two enable checks there cover
/// all events.
/// </summary>
public static class AmplitudeLogger {
    public static void Init() {
        // logging is set before init, and both PlayerIDSetup and LogEvent return early while it is
        // false, so nothing reaches Amplitude until Init has run.
        Amplitude.Instance.logging = true;
        Amplitude.Instance.init("YOUR_AMPLITUDE_API_KEY");
    }

    public static void PlayerIDSetup(string id) {
        // Checks the same two gates as LogEvent, so with Amplitude disabled the user ID is never
        // set on the SDK.
        if (GameBalance.gameBalance.AnalyticsPlatforms.amplitudeEnabled && Amplitude.Instance.logging) {
            Amplitude.Instance.setUserId(id);
        }
    }

    /// <summary>
    /// A null paramDict selects the parameterless logEvent overload rather than sending an empty
    /// dictionary.
    /// </summary>
    static void LogEvent(string eventName, Dictionary<string, object> paramDict = null) {
        if (!GameBalance.gameBalance.AnalyticsPlatforms.amplitudeEnabled) return;
        if (!Amplitude.Instance.logging) return;
        if (paramDict == null) Amplitude.Instance.logEvent(eventName);
        else Amplitude.Instance.logEvent(eventName, paramDict);
    }

    /// <summary>
    /// Builds a new dictionary per event, so callers can add keys without affecting other events.
    /// pps is stored as a string, while level, prestige and pick_rank keep whatever types their
    /// getters return. pick_rank comes from the cached best pickaxe, not the one being used.
    /// </summary>
    static Dictionary<string, object> InitParamDict() {
        var paramDict = new Dictionary<string, object>();
        paramDict["pps"] = GameData.picksPS.ToString();
        paramDict["level"] = PrestigeController.GetLevelForAnalytics();
        paramDict["prestige"] = PrestigeController.Level;
        paramDict["pick_rank"] = PickaxeController.GetStrRank(PickaxeController.CachedBestPick);
        return paramDict;
    }

    /// <summary>
    /// The event name is the enum member's name, so renaming a TutorialType member changes the
    /// reported event name.
    /// </summary>
    public static void _logTutorial(TutorialType tutType) {
        var paramDict = InitParamDict();
        LogEvent(tutType.ToString(), paramDict);
    }

    public static void _logNotifPopupComplete(bool success) {
        var paramDict = InitParamDict();
        // true is sent as "Accept" and false as "Dismiss"; no other value is possible.
        paramDict["choice"] = success ? "Accept" : "Dismiss";

        LogEvent("notification_popup", paramDict);
    }
}

public static class Analytics {
    /// <summary>
    /// Every flag defaults to true, so a JSON config that omits a key leaves that platform enabled;
    /// only an explicit false turns it off.
    /// </summary>
    public class EnabledAnalyticsPlatforms {
        [JsonProperty("fbook")]
        public bool facebookEnabled = true;
        [JsonProperty("unity")]
        public bool unityEnabled = true;
        [JsonProperty("fbase")]
        public bool firebaseEnabled = true;
        [JsonProperty("amp")]
        public bool amplitudeEnabled = true;
        [JsonProperty("ko")]
        public bool kochavaEnabled = true;
    }

    /// <summary>
    /// Event-name strings; the string value is what identifies the event, so changing a value
    /// splits that event's history under two names.
    /// </summary>
    public const string TutComplete = "tutorial_complete";
    public const string GearUnlock = "gear_unlock";
    public const string BiomeItemUnlock = "biomeitem_unlock";
    public const string PickaxeUnlock = "pickaxe_unlock";
    public const string PickaxeUpgrade = "pickaxe_upgrade";
    public const string AbilityUsed = "ability_activate";
    public const string AbilityUnlock = "ability_unlock";
    public const string AbilityUpgrade = "ability_upgrade";
    public const string SkillPointEarned = "skillpoint_earn";
    public const string SkillPointSpent = "skillpoint_spend";
    public const string ChestSlotted = "chest_slotted";
    public const string ChestUnlockStart = "chest_unlock";
    public const string ChestOpen = "chest_opened";
    public const string FurnaceUsage = "furnace_use";
    public const string PickPower = "pickaxe_power";
    public const string MobKill = "mob_kill";
    public const string BossKill = "boss_kill";
    public const string BiomeUnlock = "biome_unlock";

    public const string Prestige = "prestige";

    public const string ValidPurchase = "valid_purchase";
    public const string FailedPurchase = "failed_purchase";
    public const string UnverifiedPurchase = "unverified_purchase";
    public const string RunicSpend = "runic_spend";
    public const string EnderPearlSpend = "epearl_spend";

    public const string AdInit = "ad_initiated";
    public const string AdComplete = "ad_completed";
    public const string AdFailed = "ad_failed";

    public const string OfferwallOpen = "offerwall_open";
    public const string OfferwallSuccess = "offerwall_success";
    public const string SponsoredConversion = "sponsored_conversion";
    public const string TimeTraveler = "time_travler";
    // Cloud error events
    public const string HashFailure = "hash_failure";
    public const string PFSegment = "pf_segment";
    public const string Error = "error";
    public const string PFError = "pf-error";
    public const string CloudUpload = "cloud_upload";
    public const string CloudDownload = "cloud_download";
    
    public const string AMPPopup = "amp_codes_popup";
    public const string AmpRedemption = "amp_code_redeem";

    public const string ShareInit = "share_init";
    public const string Rated = "reviewed";
    public const string VersionPopup = "ver_popup_complete";
    public const string NotifPopup = "notification_popup";

    /// <summary>
    /// The try only covers getting the dispatcher and enqueueing. An exception there is discarded,
    /// so a logging call never throws into gameplay code. An exception thrown later, when the
    /// queued action runs, is outside this try.
    /// </summary>
    public static void WrapLogCall(System.Action method) {
        try {
            UnityMainThreadDispatcher.Instance().Enqueue(method);
        } catch (Exception) {
        }
    }

    /// <summary>
    /// Runs inline, not queued, so the ID is set on all three loggers before this returns. Events
    /// already sitting in the dispatcher queue are sent after the ID is set.
    /// </summary>
    public static void PlayFabIDSet(string pid) {
        AmplitudeLogger.PlayerIDSetup(pid);
        FBAppEventLogger.PlayerIDSetup(pid);
        KochavaLogger.PlayerIDSetup(pid);
    }

    /// <summary>
    /// Runs inline. The record's enum name becomes the stat key, and RecordsController supplies the
    /// value as a string.
    /// </summary>
    public static void UpdateStat(Record stat) {
        FBAppEventLogger.UpdateStat(stat.ToString(), RecordsController.GetRecordAsString(stat));
    }

    public static void LogTutorial(TutorialType tutorial) {
        // All three loggers run inside one queued action, so if an earlier logger throws, the
        // later ones are skipped for this event.
        WrapLogCall(() => {
            AmplitudeLogger._logTutorial(tutorial);
            FBAppEventLogger._logTutorial(tutorial);
            KochavaLogger._logTutorial(tutorial);
        });
    }

	public static void LogAchievement(AcIds id) {
        WrapLogCall(() => {
            FBAppEventLogger._logAchievement(id);
        });
    }

    public static void LogBiomeUnlock(Biomes biome) {
        WrapLogCall(() => {
            FBAppEventLogger._logBiomeUnlock(biome);
        });
    }

    public static void LogPickaxePower(Pickaxe pick) {
        WrapLogCall(() => {
            // GetLevel is evaluated when the queued action runs, not when LogPickaxePower is
            // called, so an upgrade in between is reflected in the logged level.
            FBAppEventLogger._logPickPower(pick, PickaxeController.GetLevel(pick));
        });
    }

    public static void LogAbilityUpgrade(int level, string ability) {
        WrapLogCall(() => {
            FBAppEventLogger._logAbilityUpgrade(level, ability);
        });
    }

    public static void LogMobKill(Biomes biome, string mobType) {
        WrapLogCall(() => {
            FBAppEventLogger._logCreepKill(biome, mobType);
        });
    }

    public static void LogLeaderboardOpen(double score) {
        WrapLogCall(() => {
            FBAppEventLogger._logLeaderboardOpen(score);
        });
    }

    public static void LogAchievementsOpen() {
        WrapLogCall(() => {
            FBAppEventLogger._logAchievementsOpen();
        });
    }

    public static void LogStatsOpen() {
        WrapLogCall(() => {
            FBAppEventLogger._logStatsOpen();
        });
    }

    public static void LogRating(string rateStatus) {
        WrapLogCall(() => {
            FBAppEventLogger._logRating(rateStatus);
        });
    }

    public static void LogShareInit(SocialEvent.shareType type) {
        WrapLogCall(() => {
            FBAppEventLogger._logShareInit(type);
        });
    }

    /// <summary>
    /// level is captured at call time, unlike LogPickaxePower, which reads the level later.
    /// </summary>
    public static void LogGearUnlock(PPSEquipment item, int level) {
        WrapLogCall(() => {
            FBAppEventLogger._logGearUnlock(item, level);
        });
    }

    public static void LogBiomeItemUnlock(BiomeItem item, int level) {
        WrapLogCall(() => {
            FBAppEventLogger._logBiomeItemUnlock(item, level);
        });
    }

    public static void LogPickaxeUnlock(Pickaxe pick, string source) {
        WrapLogCall(() => {
            FBAppEventLogger._logPickaxeUnlock(pick, source);
        });
    }

    public static void LogPickaxeUpgrade(Pickaxe pick, int level, string source) {
        WrapLogCall(() => {
            FBAppEventLogger._logPickaxeUpgrade(pick, level, source);
        });
    }

    public static void LogSkillPointUnlock(int skillPointNum) {
        WrapLogCall(() => {
            FBAppEventLogger._logSkillPointUnlock(skillPointNum);
        });
    }

    /// <summary>
    /// skillPointNum, skill and skillLevel are forwarded unchanged; any meaning beyond that is
    /// decided by FBAppEventLogger.
    /// </summary>
    public static void LogSkillPointSpend(int skillPointNum, SkillType skill, int skillLevel) {
        WrapLogCall(() => {
            FBAppEventLogger._logSkillPointSpend(skillPointNum, skill, skillLevel);
        });
    }

    public static void LogFurnaceUsage(BlockIndex block, int numCrafted) {
        WrapLogCall(() => {
            FBAppEventLogger._logFurnaceUsage(block, numCrafted);
        });
    }

    /// <summary>
    /// quantityAwarded defaults to 1 for single-item codes.
    /// </summary>
    public static void LogAmpCodeRedemption(string itemAwarded, string inputCode, int quantityAwarded = 1) {
        WrapLogCall(() => {
            FBAppEventLogger._logAmpCodeRedemption(itemAwarded, inputCode, quantityAwarded);
        });
    }

    public static void LogVersionPopupComplete(bool didUpdate, string version) {
        WrapLogCall(() => {
            FBAppEventLogger._logVersionPopupComplete(didUpdate, version);
        });
    }

    public static void LogNotifPopupComplete(bool success) {
        WrapLogCall(() => {
            // Goes to AmplitudeLogger and FBAppEventLogger only. AmplitudeLogger maps the bool to
            // Accept or Dismiss itself.
            AmplitudeLogger._logNotifPopupComplete(success);
            FBAppEventLogger._logNotifPopupComplete(success);
        });
    }

    public static void LogAMPPopupComplete(bool success) {
        WrapLogCall(() => {
            FBAppEventLogger._logAMPPopupComplete(success);
        });
    }

    public static void LogChestOpen(ChestDrops drops) {
        WrapLogCall(() => {
            FBAppEventLogger._logChestOpen(drops);
        });
    }

    public static void LogPrestige(int prestigeLevel, int pearlsAwareded) {
        WrapLogCall(() => {
            FBAppEventLogger._logPrestige(prestigeLevel, pearlsAwareded);
        });
    }

    public static void LogPurchaseInitiated(Struts.IAP iap, string info) {
        WrapLogCall(() => {
            FBAppEventLogger._logPurchaseInitiated(iap, info);
        });
    }

    /// <summary>
    /// Only the Verified scenario is logged as a valid purchase, to both FBAppEventLogger and
    /// KochavaLogger. Every other scenario is logged once, as unverified, to FBAppEventLogger with
    /// the scenario attached. currencyCode is only used for verified purchases.
    /// </summary>
    public static void LogPurchase(Struts.IAP iap, PFRecieptValidation.PurchaseCompletedScenarios scenario, string currencyCode) {
        WrapLogCall(() => {
            if (scenario == PFRecieptValidation.PurchaseCompletedScenarios.Verified) {
                FBAppEventLogger._logValidPurchase(iap, currencyCode);
                KochavaLogger._logValidPurchase(iap);
            }
            else {
                FBAppEventLogger._logUnverifiedPurchase(iap, scenario);
            }
        });
    }

    /// <summary>
    /// iap is nullable and, like extra, is passed through unchanged; extra defaults to null.
    /// </summary>
    public static void LogPurchaseFailure(string errorCode, Struts.IAP? iap, string extra = null) {
        WrapLogCall(() => {
            FBAppEventLogger._logPurchaseFailure(errorCode, iap, extra);
        });
    }

    /// <summary>
    /// The amount is a float and is forwarded together with the item name it was spent on.
    /// </summary>
    public static void LogRunicSpent(float runicSpent, string item) {
        WrapLogCall(() => {
            FBAppEventLogger._logRunicSpent(runicSpent, item);
        });
    }

    public static void LogEnderPearlsSpent(float pearlsSpent, string item) {
        WrapLogCall(() => {
            FBAppEventLogger._logEnderPearlsSpent(pearlsSpent, item);
        });
    }

    public static void LogAdInitiated(string placement) {
        WrapLogCall(() => {
            FBAppEventLogger._logAdInitiated(placement);
        });
    }

    /// <summary>
    /// KochavaLogger receives only the placement; extra is sent to FBAppEventLogger alone.
    /// </summary>
    public static void LogAdComplete(string adPlacement, string extra) {
        WrapLogCall(() => {
            FBAppEventLogger._logAdComplete(adPlacement, extra);
            KochavaLogger._logAdComplete(adPlacement);
        });
    }

    /// <summary>
    /// skipped defaults to false, so callers must set it explicitly to report a skipped ad.
    /// </summary>
    public static void LogAdFailure(string adTag, string extra = null, bool skipped = false) {
        WrapLogCall(() => {
            FBAppEventLogger._logAdFailure (adTag, extra, skipped);
        });
    }

    public static void LogOfferwallOpen() {
        WrapLogCall(() => {
            FBAppEventLogger._logOfferwallOpen();
        });
    }

    /// <summary>
    /// Sends both the amount awarded now and the lifetime total, so each event carries the running
    /// sum.
    /// </summary>
    public static void LogOfferwallSuccess(int awardedRunic, int lifetimeOfferwallRunic) {
        WrapLogCall(() => {
            FBAppEventLogger._logOfferwallSuccess(awardedRunic, lifetimeOfferwallRunic);
        });
    }

    public static void LogCloudUpload() {
        WrapLogCall(() => {
            FBAppEventLogger._logCloudUpload();
        });
    }

    public static void LogCloudDownload() {
        WrapLogCall(() => {
            FBAppEventLogger._logCloudDownload();
        });
    }

    /// <summary>
    /// Uses the same queue as the log events, so the segment update happens in order with events
    /// logged before and after it.
    /// </summary>
    public static void SetPFABTestSegment(string abSegment) {
        WrapLogCall(() => {
            FBAppEventLogger._updatePFABTestSegment(abSegment);
        });
    }

    public static void LogPFSegment(string segmentName) {
        WrapLogCall(() => {
            FBAppEventLogger._logPFSegment(segmentName);
        });
    }

    public static void LogConversionData(bool isPaidAcquisition) {
        WrapLogCall(() => {
            FBAppEventLogger._logConversionData(isPaidAcquisition);
        });
    }

    public static void LogTimeTraveler() {
        WrapLogCall(() => {
            FBAppEventLogger._logTimeTraveler();
        });
    }

    public static void LogHashFailure(string source) {
        WrapLogCall(() => {
            FBAppEventLogger._logHashFailure(source);
        });
    }

    public static void LogError(string errorCode) {
        WrapLogCall(() => {
            FBAppEventLogger._logError(errorCode);
        });
    }

    /// <summary>
    /// The PlayFabError object is forwarded whole, with origin naming the call site.
    /// </summary>
    public static void LogPFError(string origin, PlayFab.PlayFabError err) {
        WrapLogCall(() => {
            FBAppEventLogger._logPFError (origin, err);
        });
    }

    /// <summary>
    /// bossKills is forwarded as given, alongside the boss name.
    /// </summary>
    public static void LogBossKill(string bossName, int bossKills) {
        WrapLogCall(() => {
            FBAppEventLogger._logBossKill(bossName, bossKills);
        });
    }
}
