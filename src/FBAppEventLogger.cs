using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// A static facade over the Facebook App Events API. Every event goes through LogEvent, which
/// applies the facebookEnabled balance toggle and the FB initialisation check.
/// </summary>
public static class FBAppEventLogger {

    public static void FacebookAppActivate() {
        // Activation is skipped in the editor, and also when FB has not finished initialising. In
        // that case the call is simply dropped, not queued.
        if (!Application.isEditor) {
            if (FB.IsInitialized) {
                FB.ActivateApp();
            }
        }
    }

    public static void PlayerIDSetup(string id) {
        if (GameBalance.gameBalance.AnalyticsPlatforms.facebookEnabled) {
            if (FB.IsInitialized) {
            }
        }
    }

    public static void UpdateStat(string statName, string statValueString) {
        if (GameBalance.gameBalance.AnalyticsPlatforms.facebookEnabled) {
            if (FB.IsInitialized) {
            }
        }
    }

    #region base event log functions
    // This method should not be used for events outside of this script. Create an event function below instead.
    private static void LogEvent(string eventName, float? eventValue=null, Dictionary<string, object> eventParam=null)
    {
        // Both the balance toggle and FB initialisation must hold. Otherwise the event is silently
        // dropped, with nothing retried or buffered.
        if (GameBalance.gameBalance.AnalyticsPlatforms.facebookEnabled) {
            // NOTE (from https://developers.facebook.com/docs/unity/howtos/app-events/ )
            // Per the guidelines in our User Experience - Events Enablement documentation, 
            // we recommend that you log a flag at the completion of a game level. For 
            // example, in a racing game, you may log a given flag after the player has 
            // reached the finishing line in a race, etc. Do not create and use flags 
            // that are tied to every action in a mobile app such as a flag at every button click.
            if (!FB.IsInitialized) {
                // Returning here drops the event before initialisation, so events fired early in
                // startup are lost.
                return;
            }
            FB.LogAppEvent(eventName, eventValue, eventParam);
        }
    }
    /// <summary>
    /// Builds a new dictionary on every call, so each event can add or overwrite keys without
    /// affecting another event. Every event that starts from this shares the same four progress
    /// keys.
    /// </summary>
    private static Dictionary<string, object> InitParamDict() {
        return new Dictionary<string, object>() {
            {"pps",GameData.picksPS.ToString()},
            {"level",PrestigeController.GetLevelForAnalytics()},
            {"prestige",PrestigeController.Level},
            {"pick_rank",PickaxeController.GetStrRank(PickaxeController.CachedBestPick)}
        };
    }
    #endregion base event logging functions

    // (Facebook defined) "Tutorial Completion"
    // Logged when a user has completed a tutorial in the game app
    // Facebook defines 3 additional pieces of information:
    //   - fb_success       ("1" for true, "0" for false)
    //   - fb_content_id    (identifier for tutorial that was completed)   
    public static void _logTutorial(TutorialType tutType) {
        Dictionary<string, object> eventParam = InitParamDict();
        // Facebook's standard tutorial event expects "1" or "0" as a string. The achievement event
        // below sends a bool instead.
        eventParam["fb_success"] = "1";
        eventParam["fb_content_id"] = tutType.ToString();
        LogEvent("fb_mobile_tutorial_completion", 1, eventParam);
    }

    // (Custom event) "Achievement Unlocked"
    // Logged when an achievement is unlocked for the first time
    // Facebook does not define an analytics item for achievement unlocks
    // We define 2 additional pieces of information:
    //   - fb_success       (Boolean true/false)
    //   - fb_content_id    (identifier for achievement that was unlocked) 
    public static void _logAchievement(Achievements.AcIds id) {
        Dictionary<string, object> eventParam = InitParamDict();
        // This sends a bool, unlike the string "1" used in the other events.
        eventParam["fb_success"] = true;
        eventParam["fb_content_id"] = id.ToString();
        LogEvent("fb_mobile_achievement_unlocked", 1, eventParam);
    }

    // (Game defined) "Biome Unlock"
    // Logged when a biome is unlocked for the first time
    // Tutorial biome is not logged (player starts with it unlocked)
    // Borrowing the "Level Achieved" event for this due to lack of a better alternative
    // Currently used parameters:
    //   - fb_level          Sequential progress number (uses biome enum)
    //   - fb_content_id     Biome that was unlocked
    //   - fb_content_type   "biome"
    public static void _logBiomeUnlock(Biomes biome) {
        // The biome's enum ordinal is sent as fb_level, so reordering the Biomes enum changes the
        // reported progress numbers.
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_level"] = ((int)biome).ToString();
        eventParam["fb_content_id"] = biome.ToString();
        eventParam["fb_content_type"] = "biome";
        LogEvent("fb_mobile_level_achieved", 1, eventParam);
    }

    // (Kochava defined) "Creep Kill"
    // Logged when the player kills a creep
    // Currently used parameters:
    //   - fb_level          Sequential progress number (uses biome enum)
    //   - fb_content_type   Biome where the kill happened
    //   - biome             Biome where the kill happened
    //   - mob_type          Type of mob that was killed 
    public static void _logCreepKill(Biomes biome, string mobType) {
        Dictionary<string, object> eventParam = InitParamDict();
        // The enum ordinal is used as fb_level here too, so it has the same dependence on enum
        // order as the biome unlock event.
        eventParam["fb_level"] = ((int)biome).ToString();
        eventParam["fb_content_type"] = biome.ToString();
        eventParam["biome"] = biome.ToString();
        eventParam["mob_type"] = mobType;
        LogEvent("mob_kill", 1, eventParam);
    }
    
    // (Kochava defined) "Pickaxe Power"
    // Logged when the player boosts a pickaxe
    // Currently used parameters:
    //   - pickaxe           The pickaxe that actually gets boosted
    //   - pick_level        The new level of the boosting
    public static void _logPickPower(Pickaxe pick, int level) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["pick_level"] = level;
        eventParam["pickaxe"] = pick.ToString();
        LogEvent("pickaxe_power", 1, eventParam);
    }
    
    // (Game defined) "Leaderboard Opened"
    // Logged when the user opens the leaderboards menu
    //   - fb_content_id   "Leaderboard"
    //   - score           Player's current score
    public static void _logLeaderboardOpen(double score) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_content_id"] = "Leaderboard";
        eventParam["score"] = score.ToString();
        LogEvent("fb_mobile_content_view", 1, eventParam);
    }
    
    // (Game defined) "Achievements Opened"
    // Logged when the user opens the achievements menu
    public static void _logAchievementsOpen() {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_content_id"] = "Achievements";
        LogEvent("fb_mobile_content_view", 1, eventParam);
    }

    // (Game defined) "Statistics Opened"
    // Logged when the user opens the statistics menu
    public static void _logStatsOpen() {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_content_id"] = "Statistics";
        LogEvent("fb_mobile_content_view", 1, eventParam);
    }
    
    // (Game defined) App store "Rating"
    // Logged when user completes App Store rating popup
    // Currently used parameters:
    //   - fb_content_id       "Success" or "Failure" or description of user choice
    public static void _logRating(string rateStatus) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_content_id"] = rateStatus;
        LogEvent("fb_mobile_rate", 1, eventParam);
    }

    // (Game defined) "Social Link Opened"
    // Logged when user clicks one of the social links
    // Currently used parameters:
    //   - fb_content_id       Social link type opened
    public static void _logShareInit(SocialEvent.shareType type) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_content_id"] = type.ToString();
        LogEvent("share_init", 1, eventParam);
    }
    public static void _logGearUnlock(PPSEquipment item, int level) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_level"] = level.ToString();
        eventParam["fb_content_id"] = item.ToString();
        LogEvent("gear_unlock", 1, eventParam);
    }
    public static void _logBiomeItemUnlock(BiomeItem item, int level) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_level"] = level.ToString();
        eventParam["fb_content_id"] = item.ToString();
        LogEvent("biomeitem_unlock", 1, eventParam);
    }

    // When a user unlocks a pickaxe
    // Kochava defined,
    // https://support.kochava.com/reference-information/kochava-analytics/#Pickaxe-UnlockFocus
    public static void _logPickaxeUnlock(Pickaxe pick, string source) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_content_id"] = pick.ToString();
        eventParam["source"] = source;
        LogEvent("pickaxe_unlock", 1, eventParam);
    }
    /// <summary>
    /// Every value here is sent as a string, including the level.
    /// </summary>
    public static void _logPickaxeUpgrade(Pickaxe pick, int level, string source) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_content_id"] = pick.ToString();
        eventParam["source"] = source;
        // This replaces InitParamDict's progress "level" with the pickaxe level.
        eventParam["level"] = level.ToString();
        LogEvent("pickaxe_upgrade", 1, eventParam);
    }

    // When a user upgrades any abilities
    // Kochava defined,
    // https://support.kochava.com/reference-information/kochava-analytics/#stat-boost-upgrade-tutorial_fte
    public static void _logAbilityUpgrade(int level, string ability) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_level"] = level.ToString();
        eventParam["fb_content_id"] = ability;
        LogEvent("ability_upgrade", 1, eventParam);
    }

    // When a user unlocks a skill point
    // Kochava defined,
    // https://support.kochava.com/reference-information/kochava-analytics/#skill-skillupgrade-skillset
    public static void _logSkillPointUnlock(int skillPointNum) {
        Dictionary<string, object> eventParam = InitParamDict();
        // The skill point number is stored as an int under "level", and it overwrites the progress
        // "level" that InitParamDict set.
        eventParam["level"] = skillPointNum;
        LogEvent("skillpoint_earn", 1, eventParam);
    }

    public static void _logSkillPointSpend(int skillPointNum, SkillType skill, int skillLevel) {
        Dictionary<string, object> eventParam = InitParamDict();
        // This also overwrites the progress "level" key with the skill point number.
        eventParam["level"] = skillPointNum;
        eventParam["skill"] = skill.ToString();
        eventParam["skill_level"] = skillLevel;
        LogEvent("skillpoint_spend", 1, eventParam);
    }

    // When a user uses a furnace or furnaces
    // Kochava defined,
    // https://support.kochava.com/reference-information/kochava-analytics/#furnace-use
    public static void _logFurnaceUsage(BlockIndex block, int count) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["block"] = block.ToString();
        eventParam["count"] = count.ToString();
        // The event value is the furnace count, not 1, so sums over this event count furnaces used
        // rather than occurrences.
        LogEvent("furnace_use", count, eventParam);
    }

    // When a user redeems a valid Amp Code
    // Kochava defined,
    // https://support.kochava.com/reference-information/kochava-analytics/#amp-code-focus-amp-code-redeem
    public static void _logAmpCodeRedemption(string itemAwarded, string inputCode, int quantityAwarded) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_content_type"] = itemAwarded;
        eventParam["fb_content_id"] = inputCode;
        // The quantity awarded is the event value. The awarded item goes under fb_content_type and
        // the entered code under fb_content_id.
        LogEvent("amp_code_redeem", quantityAwarded, eventParam);
    }

    // Game defined
    // Logged when the user clicks on version popup
    // Currently used parameters:
    //   - fb_success       ("1" for true, "0" for false)
    //   - choice           "updated" or "dismissed"
    public static void _logVersionPopupComplete(bool didUpdate, string version) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_success"] = didUpdate ? "1" : "0";
        eventParam["choice"] = didUpdate ? "updated" : "dismissed";
        eventParam["version"] = version;
        LogEvent("ver_popup_complete", 1, eventParam);
    }

    // Game defined
    // Logged when the user clicks on notification popup
    // Currently used parameters:
    //   - fb_success       ("1" for true, "0" for false)
    //   - choice           "Accept" or "Dismiss"
    public static void _logNotifPopupComplete(bool success) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_success"] = success ? "1" : "0";
        eventParam["choice"] = success ? "Accept" : "Dismiss";
        LogEvent("notification_popup", 1, eventParam);
    }
    
    // Game defined
    // Logged when the user clicks on amp code popup
    // Currently used parameters:
    //   - fb_success       ("1" for true, "0" for false)
    //   - choice           "Accept" or "Dismiss"
    public static void _logAMPPopupComplete(bool success) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_success"] = success ? "1" : "0";
        eventParam["choice"] = success ? "Accept" : "Dismiss";
        LogEvent("amp_codes_popup", 1, eventParam);
    }

    // (Game defined) Chest Opened
    // Currently used parameters:
    //   - fb_content_id         Size of the chest (STR)
    //   - item                  Companion or seasonal item, or none
    //   - upgrade               Chest or seasonal treasure, or none
    //   - pickaxe               Pickaxe Index, or none
    public static void _logChestOpen(ChestDrops drops) {
        // NOTE: Kochava has no event for picking up a chest around the level

        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_content_id"] = drops.size.ToString();
        // The companion takes priority over the seasonal item, and "none" is used only when both
        // are null. The "upgrade" key below uses the same precedence with chest treasure before
        // seasonal treasure.
        eventParam["item"] = drops.genPPScompanion != null ? drops.genPPScompanion.ToString()
            : (drops.genSeasonalItem != null ? drops.genSeasonalItem.ToString() : "none");
        eventParam["upgrade"] = drops.genChestTreasure != null ? drops.genChestTreasure.ToString()
            : (drops.genSeasonalTreasure != null ? drops.genSeasonalTreasure.ToString() : "none");
        eventParam["pickaxe"] = drops.genPickaxe != null ? drops.genPickaxe.ToString() : "none";
        // The bools are sent as their ToString text ("True"/"False"), not as "1"/"0".
        eventParam["premium"] = drops.IsIAP.ToString();
        eventParam["free"] = drops.IsFree.ToString();
        // The "runic" key is present only for free chests, so queries on it must allow for it
        // being absent on paid or IAP chests.
        if (drops.IsFree) {
            eventParam["runic"] = drops.runicDrop != null ? drops.runicDrop.ToString() : "none";
        }
        // The three totals below are plain sums of each drop list. For example, block quantities
        // {3, 0, 5} give a blockTotal of 8. The values are stored as ints, not strings.
        int blockTotal = 0;
        foreach (int blk in drops.blockQuantity) {
            blockTotal += blk;
        }
        eventParam["blockTotal"] = blockTotal;
        int abilTotal = 0;
        foreach (int abil in drops.abilityQuantity) {
            abilTotal += abil;
        }
        eventParam["abilTotal"] = abilTotal;
        int artifactPowTotal = 0;
        foreach (ArtifactData artData in drops.genArtifacts) {
            artifactPowTotal += artData.basePowerLevel;
        }
        eventParam["artifactPowTotal"] = artifactPowTotal;
        LogEvent("chest_opened", 1, eventParam);
    }

    // When a user uses a prestige
    // Kochava defined,
    // https://support.kochava.com/reference-information/kochava-analytics/#prestige
    public static void _logPrestige(int prestigeLevel, int pearlsAwarded) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_level"] = prestigeLevel.ToString();
        eventParam["pearls_awarded"] = pearlsAwarded.ToString();
        // The pearls awarded are both the event value and a string parameter, so summing the value
        // totals pearls, not prestiges.
        LogEvent("prestige", pearlsAwarded, eventParam);
    }
    #region IAP purchase logging
    // (Facebook defined)
    // Declares the purchase intent, regardless of success or fail
    // Currently used parameters:
    //   - fb_content_id      IAP variant purchased
    //   - location           The place that intent was declared from
    public static void _logPurchaseInitiated(Struts.IAP iap, string info) {
        // The price is derived from the IAP's integer cost through PurchaseIntToFloat, so it is
        // the same for every call with the same IAP value.
        float price = Struts.PurchaseIntToFloat(Struts.CostIntForIAP(iap));
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_content_id"] = iap.ToString();
        eventParam["location"] = info;
        LogEvent("fb_mobile_initiated_checkout", price, eventParam);
    }

    // (Game defined)
    // Declares an unsuccessful purchase attempt
    // Currently used parameters:
    //   - fb_content_id      IAP variant purchased
    //   - scenario           The condition that invalidated the purchase
    public static void _logUnverifiedPurchase(Struts.IAP iap, PFRecieptValidation.PurchaseCompletedScenarios scenario) {
        float price = Struts.PurchaseIntToFloat(Struts.CostIntForIAP(iap));
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_content_id"] = iap.ToString();
        eventParam["scenario"] = scenario.ToString();
        LogEvent("unverified_purchase", price, eventParam);
    }

    // (Facebook defined)
    // Declares a successful purchase attempt
    // Currently used parameters:
    //   - fb_content_id      IAP variant purchased
    //   - fb_currency        Currency code of the purchase
    public static void _logValidPurchase(Struts.IAP iap, string currencyCode) {
        float price = Struts.PurchaseIntToFloat(Struts.CostIntForIAP(iap));
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_content_id"] = iap.ToString();
        eventParam["fb_currency"] = currencyCode;

        // The purchase goes through two Facebook calls: FB.LogPurchase records the standard
        // purchase, then LogEvent records "valid_purchase". Only LogEvent checks facebookEnabled
        // and FB.IsInitialized, so FB.LogPurchase runs even when Facebook analytics is switched
        // off in the balance settings.
        FB.LogPurchase(price, currencyCode, eventParam);
        LogEvent("valid_purchase", price, eventParam);
    }

    // (Game defined)
    // Declares an unknown purchase failure attempt
    // Currently used parameters:
    //   - fb_content_id      IAP variant purchased
    //   - ErrorCode          Error code reason
    //   - Extra              Caller provided further information
    public static void _logPurchaseFailure(string errorCode, Struts.IAP? iap, string extra) {
        // With no IAP the price is 0, so "failed_purchase" still logs, carrying only the error
        // code and any extra text.
        float price = iap.HasValue ? Struts.PurchaseIntToFloat(Struts.CostIntForIAP(iap.Value)) : 0f;
        Dictionary<string, object> eventParam = InitParamDict();
        if (iap.HasValue) {
            eventParam["fb_content_id"] = iap.ToString();
            eventParam["fb_content_id"] = iap.ToString();
        }

        eventParam["ErrorCode"] = errorCode;
        // An empty or null extra leaves the key out entirely rather than sending an empty value.
        if (!string.IsNullOrEmpty(extra)) {
            eventParam["Extra"] = extra;
        }
        LogEvent("failed_purchase", price, eventParam);
    }

    public static void _logRunicSpent(float runicSpent, string item) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["item"] = item;
        LogEvent("runic_spend", runicSpent, eventParam);
    }

    public static void _logEnderPearlsSpent(float pearlsSpent, string item) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["item"] = item;
        LogEvent("epearl_spend", pearlsSpent, eventParam);
    }
#endregion
    
    #region Social Gaming Ad click event logging
    // (Custom event) "Ad Initiated"
    // Currently used parameters:
    //   - fb_content_id    "ad_initiated"
    //   - placement    The ad location
    public static void _logAdInitiated(string placement) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_content_id"] = "ad_initiated";
        eventParam["placement"] = placement;
        LogEvent("ad_initiated", 1, eventParam);
    }

    // (Custom event) "Ad Complete"
    // Currently used parameters:
    //   - placement    The ad location
    //   - extra        Extra identifier information
    public static void _logAdComplete(string adPlacement, string extra) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["placement"] = adPlacement;
        // The key is added only when extra is non-empty.
        if (!string.IsNullOrEmpty(extra)) {
            eventParam["extra"] = extra;
        }
        LogEvent("ad_completed", 1, eventParam);
    }

    // (Custom event) "Ad Failure"
    // Currently used parameters:
    //   - fb_content_ID      Unity ad ID
    //   - extra              Error code
    public static void _logAdFailure(string adTag, string extra, bool skipped) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_content_id"] = adTag;
        // Only a null extra is left out here, so an empty string is still sent. _logAdComplete
        // leaves out empty strings as well.
        if (extra != null) {
            eventParam["extra"] = extra;
        }
        // Sent as an int 1 or 0, not as the "1"/"0" strings used for fb_success elsewhere.
        eventParam["skipped"] = skipped? 1 : 0;
        LogEvent("ad_failed", 1, eventParam);
    }
    #endregion
    #region Offerwall event logging
    // (Game defined)
    // "Offerwall Open"
    // Currently not collecting any data values
    public static void _logOfferwallOpen() {
        // Without a dictionary the event goes out with no parameters, not even the progress fields
        // that InitParamDict adds.
        LogEvent("offerwall_open");
    }
    // (Game defined)
    // "Offerwall Success"
    // Currently used parameters:
    //   - runicAwarded                        Number of Runic awarded in this event
    //   - lifetimeOfferwallRunicAwarded       Total Runic ever gained from offerwall
    public static void _logOfferwallSuccess(int awardedRunic, int lifetimeOfferwallRunic) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["runicAwarded"] = awardedRunic.ToString();
        eventParam["lifetimeOfferwallRunicAwarded"] = lifetimeOfferwallRunic.ToString();
        // The event value is the Runic awarded this time, which lets the service sum Runic
        // directly.
        LogEvent("offerwall_success", awardedRunic, eventParam);
    }
    #endregion

    #region Cloud Sync event logging
    // (Game defined)
    // "Cloud_Save"
    // Currently not collecting any data values
    public static void _logCloudUpload() {
        LogEvent("cloud_upload");
    }
    // (Game defined)
    // "Cloud_Load"
    // Currently not collecting any data values
    public static void _logCloudDownload() {
        LogEvent("cloud_download");
    }
    #endregion
    
    #region P

    // External service AB segmentation logging
    // (Game defined)
    // "ABSegment"
    public static void _updatePFABTestSegment(string abSegment) {
        UpdateStat("ABSegment", abSegment);
    }

    // Not tied to a reward service, indicates when player is a member of a PlayFab segment
    // (Game defined)
    // "pf_segment"
    public static void _logPFSegment(string segmentName) {
        // This starts from an empty dictionary rather than InitParamDict, so segment events carry
        // no progress fields (pps, level, prestige, pick_rank).
        Dictionary<string, object> eventParam = new Dictionary<string, object>();
        eventParam["fb_content_id"] = segmentName;
        LogEvent("pf_segment", 1, eventParam);
    }

    // Gives information about what type of install caused the cascade of event triggers
    // (Game defined)
    // "sponsored_conversion"
    public static void _logConversionData(bool isPaidAcquisition) {
        // Also built without InitParamDict, so conversion events carry only the "conversion" key.
        Dictionary<string, object> eventParam = new Dictionary<string, object>();
        eventParam["conversion"] = isPaidAcquisition ? "paid" : "organic";
        LogEvent("sponsored_conversion", 1, eventParam);
    }
    
    #endregion

    #region funWithTimeReality
    public static void _logTimeTraveler() {
        LogEvent("time_travler");
    }
    #endregion
    #region PFHasher
    public static void _logHashFailure(string source) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_content_id"] = source;
        LogEvent("hash_failure", 1, eventParam);
    }
    #endregion
    #region enterprise logging
    public static void _logError(string errorCode) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_content_id"] = errorCode;
        LogEvent("error", 1, eventParam);
    }
    public static void _logPFError(string origin, PlayFab.PlayFabError err) {
        Dictionary<string, object> eventParam = InitParamDict();
        // The error enum's name is sent under both fb_content_id and errorCode.
        eventParam["fb_content_id"] = err.Error.ToString();
        eventParam["origin"] = origin;
        eventParam["errorCode"] = err.Error.ToString();
        eventParam["message"] = err.ErrorMessage;
        eventParam["httpCode"] = err.HttpCode.ToString();
        // HttpStatus is stored as the PlayFab error provides it, while HttpCode is turned into a
        // string.
        eventParam["httpStatus"] = err.HttpStatus;
        LogEvent("pf-error", 1, eventParam);
    }
    #endregion
    #region BossKill

    public static void _logBossKill(string bossName, int bossKills) {
        Dictionary<string, object> eventParam = InitParamDict();
        eventParam["fb_content_id"] = bossName;
        eventParam["kills"] = bossKills.ToString();
        LogEvent("boss_kill", 1, eventParam);
    }
    #endregion
}
