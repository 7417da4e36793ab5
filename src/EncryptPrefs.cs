/*
 * Captures the game's saved state in one serializable object, writes it out as XML or JSON, and
 * reads it back. The constructor taking a bool copies values from GameData and the live
 * controllers, then stores the result of EncryptSalt in finalHash. EncryptSalt joins many fields
 * into one string in a fixed order, and SaveVersion picks which fields take part through a
 * fall-through switch. Loading from disk recomputes that value and rejects the object when it
 * differs from the stored finalHash. The parameterless constructor fills defaults through
 * ResetNewVariables, so fields missing from older XML keep known values.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

/// <summary>
/// The root element name is part of the file format, so renaming it stops existing XML saves from
/// deserializing.
/// </summary>
[XmlRoot("Prefs")]
public class EncryptPrefs
{
    /// <summary>
    /// Holds five slots, indexed in parallel with AbilitiesEquipped. The capture loop indexes by
    /// the length of AbilityController.AbilitiesEquipped, so that length must not exceed five.
    /// </summary>
    public int[] AbilityCooldowns = new int[5];

    /// <summary>
    /// These three lists are not hashed element by element. For versions 3.0 and later,
    /// AbilityController.GenerateSerializedString turns them, together with BucketState, into one
    /// segment of the hashed string.
    /// </summary>
    public List<AbilitySlotStruct> ArtifactAdditionalSlots = new List<AbilitySlotStruct>();
    public List<AbilitySlotStruct> AbilityAdditionalSlots = new List<AbilitySlotStruct>();
    public List<AbilityContainerStruct> AbilityContainers = new List<AbilityContainerStruct>();
    public AbilityType[] AbilitiesEquipped = new AbilityType[5];
    /// <summary>
    /// RecordsController.FillSerializedLists fills these three lists during capture.
    /// RecordsController.GenerateSerializedString turns them into the hashed segment for versions
    /// 3.4 and 3.5.
    /// </summary>
    public List<RecordIntData> RecordIntList = new List<RecordIntData>();
    public List<RecordDoubleData> RecordDoubleList = new List<RecordDoubleData>();
    public List<RecordStringData> RecordStringList = new List<RecordStringData>();
    /// <summary>
    /// Joined as enum names into the hashed string for versions 3.4 and 3.5.
    /// </summary>
    public List<SonoPickaxeScript.SonoAudioTracks> SonosTracksListenedTo = new List<SonoPickaxeScript.SonoAudioTracks>();

    public Pickaxe activePickaxe;
    public Biomes activeBiome;
    public Struts.RatePopUp ratePopupStatus;

    /// <summary>
    /// The hash uses the stored value of this field, not the platform running at load time. A save
    /// captured on one platform therefore still verifies on another.
    /// </summary>
    public RuntimePlatform platformID;

    public bool[] achievementsEarned;
    public bool[] GachievementsEarned;
    public bool[] biomesUnlocked;
    public bool[] pickAxesUnlocked;
    public bool[] chestTreasures;
    public bool[] seasonalTreasures;
    public bool[] rareKeyLevels;
    public bool[] easterUIEggsCollected;

    /// <summary>
    /// When the XML has no element for one of these arrays, the pickaxe, biome, PPS and skill
    /// arrays keep the enum-sized arrays from ResetNewVariables. Other arrays, such as
    /// activeBlockInventory, stay null, and EncryptSalt then throws.
    /// </summary>
    public int[] ppsEquipmentLevels;
    public int[] biomeItems;
    public int[] ppsCompanionLevels;
    public int[] seasonalItemLevels;
    public int[] activeBlockInventory;
    public int[] totalBlockInventory;
    public int[] skillLevels;
    public int[] skillTreePrestigeLevels;
    public int[] legacyRelicLevels;
    public int[] pickaxeLevels;

    public int skillPointsEarned;
    public int skillPointsPending;

    public int prestigeLevel;
    public int chestsOpened;

    public float onFireCoolDown;
    public bool updateRequired;
    public bool rateDisabled;
    public bool achievementAuth;
    public bool achievementPopup;
    public bool CloudPopupReply;
    public bool ampCodesPromptShown;
    public bool accountSyncedFB;

    /// <summary>
    /// A fresh object sets these DateTime values to tick 0 rather than leaving them to the
    /// serializer.
    /// </summary>
    public DateTime segmentsChecked;
    public DateTime statsPushed;
    public bool isBetaSave;
    public int lastRatePopUpDayOfTheYear;

    public int daysRewardedStreak;
    public int lastDailyDayRewarded;
    public int maxRewardStreak;
    public int lastGemReward;

    public int lastPushDayOfTheYear;
    public int pushDismissCount;
    public int lastSyncImportantPopupDay;
    public int gfxQualitySetting;

    public bool vibrate;
    public bool shadowsEnabled;
    public bool batterySaverEnabled;
    public bool audioEnabled;
    public bool vibrateCreepEnabled;
    public bool chestNotifEnabled;
    public bool abilityNotifEnabled;
    public bool blockBreakEnabled;

    public bool[] tutorialsCompleted;
    public bool[] BlockInvBiomeTabsExpanded;
    public bool[] BlockFurnaceBiomeTabsExpanded;

    /// <summary>
    /// Selects the entry case in EncryptSalt's switch, and so which fields are hashed. Capture
    /// always writes "3.5".
    /// </summary>
    public string SaveVersion;
    public string AppVersion;
    public string customID;
    /// <summary>
    /// Both timestamps are stored as decimal strings of DateTime.ToFileTimeUtc and enter the hash
    /// as that text.
    /// </summary>
    public string firstLaunch;
    public string lastSaveTime;
    public string specialEventList;

    public bool spooky2016seen;
    public bool harvest2016seen;
    public bool winter2016seen;
    public bool newyear2017seen;
    public bool heartpick2017seen;
    public bool lucky2017seen;
    public bool easter2017seen;
    public bool spooky2017seen;
    public bool harvest2017seen;

    public bool pushNotifPermRequested;
    public bool pushTokenRegistered;

    /// <summary>
    /// Enters the hash only when SaveVersion is "3.5".
    /// </summary>
    public int chestFcycle;
    public int chestShuffleSeed;
    public int chestDiscoverIndex;
    public int chestDiscoverProgress;

    public int artifactSlots;

    public int[] chestMemory;
    public int[] chestTimers;
    public int[] chestSizes;
    public int[] freeChestTimers;
    public int[] artifactSeeds;
    public int[] artifactPower;
    public int[] artifactState;
    public int[] artifactCreateId;
    public bool[] artifactNew;
    /// <summary>
    /// Capture sets this only when AbilityController.LastAbilityUsed is non-null; otherwise it
    /// keeps the enum's default value.
    /// </summary>
    public AbilityType LastAbilityUsed;
    public int AnvilStackCount;
    public BucketAbility.BucketState BucketState;

    /// <summary>
    /// Capture fills the block, queue and remaining-time fields only while
    /// FurnaceController.FurnaceActive is true; otherwise they keep their defaults.
    /// furnaceBoostTime is read in both cases.
    /// </summary>
    public BlockIndex furnaceBlock;
    public bool furnaceWasActive;
    public int furnaceRemainingSecondsOnOp;
    public int furnaceQueueCount;
    public int furnaceQueueTotal;
    public int furnaceBoostTime;

    /// <summary>
    /// The XmlElement names below are what the XML files contain, so changing one breaks reading of
    /// existing saves. JsonConvert does not read XmlElement, so JSON output uses the C# field names
    /// instead.
    /// </summary>
    [XmlElement("TotalPicks")]
    public double totalPicks;
    [XmlElement("TotalBlocks")]
    public double totalBlocks;
    [XmlElement("CurrentPicks")]
    public double currentPicks;
    [XmlElement("TruePicks")]
    public double truePicks;
    [XmlElement("Oick")]
    public bool offerWallEligible;
    [XmlElement("Tick")]
    public int totalRunicEarned;
    [XmlElement("Gick")]
    public int totalRunicEarnedFromOfferwall;
    [XmlElement("Blick")]
    public int iAPsPurchased;
    [XmlElement("Plick")]
    public int validIAPsPurchased;
    [XmlElement("Mick")]
    public bool validatedIAPpurchased;
    [XmlElement("Flick")]
    public int timeTravelCount;
    [XmlElement("Kick")]
    public int runicDust;
    /// <summary>
    /// Each currency count has a companion string filled by GetCountAndHash. Both the count and the
    /// string enter the hashed text.
    /// </summary>
    [XmlElement("Stick")]
    public string runicHash;
    [XmlElement("Eick")]
    public int enderPearls;
    [XmlElement("Jick")]
    public string enderPearlHash;
    [XmlElement("Iick")]
    public int artDust;
    [XmlElement("Lick")]
    public string artDustHash;
    [XmlElement("Slick")]
    public string user_guid;
    /// <summary>
    /// Holds EncryptSalt's output from capture time. checkHash compares a fresh recomputation
    /// against this value.
    /// </summary>
    [XmlElement("NotAHash")]
    public string finalHash;
    /// <summary>
    /// Private, so neither XmlSerializer nor JsonConvert's default settings write it. Each
    /// EncryptSalt call overwrites it with the text it is about to hash.
    /// </summary>
    string beforeHash;

    [XmlElement("Yick")]
    public bool runicSaleOffered;
    [XmlElement("Wick")]
    public bool runicSaleEnabled;
    [XmlElement("rnt")]
    public DateTime runicThreshold;
    [XmlElement("rntf")]
    public int runicFoundInThreshold;

    [XmlElement("Nick")]
    public bool processingPendingIAPS;

    /// <summary>
    /// These private values are mixed into the hashed text but never serialized. Changing either
    /// one changes every computed hash, so every existing save would then fail checkHash.
    /// </summary>
    private string salt = "km3s5";
    private string pepper = "zzzzzz";

    #region Deprecated
    //Deprecated - needed for serialization
    public string currentSMChestCostText;
    /// <summary>
    /// Many of these fields still feed EncryptSalt, including ppsItemLevels, picksPS, critStrikes
    /// and the usage counters. Removing one would change the hashed text and break verification of
    /// existing saves.
    /// </summary>
    public int[] ppsItemLevels;
    public int[] ppsUnlocksLevels;
    public bool[] upgradeItemsUnlocked;
    public bool[] tutorialStates;
    public double pendingPicks;
    public double currentSMChestCost;
    public double critStrikes;
    public double totalBlocksBroken;
    public double touchPicks;
    public double picksPS;
    public bool betaPFSaveBackup;
    public bool tutorialEnabled;
    public bool chestTutorialEnabled;
    public bool ppsTutorialEnabled;
    public bool pickaxeStoreTutEnabled;
    public bool biomeMenuTutEnabled;
    public bool gamingPlatformLinked;
    public bool facebookLinked;
    public bool magicCrumbs;
    public bool blockDoublerEnabled;
    public bool IsChestPending;
    public int rateDismissCount;
    public int BlockDoublerLevel;
    public int HopperLevel;
    public int randPPSitem;
    public int randBlockPPSitemIndex;
    public int randPPSitemCost;
    public int chestMemPickaxe;
    public int chestMemPickaxeLg;
    public int chestMemUpgrade;

    public int glassPicksBroken;
    public int potionLevel;
    public int enchantLevel;
    public int tntLevel;
    public int drillLevel;
    public int potionCoolDown;
    public int enchantCoolDown;
    public int tntCoolDown;
    public int drillCoolDown;
    public int potionUsageCounter;
    public int spellUsageCounter;
    public int tntUsageCounter;
    public int drillUsageCounter;
    public int onFireCount;
    public int enderChestsOpened;
    public int totalAdViews;
    public int lastAdDayOfTheYear;
    public int lastShareDayOfTheYear;
    public int totalRunicFound;
    public int bunnyDefeats;
    public int FestiveEggsOpened;
    public int GoldFestiveEggsOpened;
    public int creepersExploded;
    public int ocelotsPetted;
    public int tumbleweedKilled;
    public int starfishKilled;
    public int guardianKilled;
    public int asteroidKilled;
    public float FuelMultiplier;
    public float LighterMultiplier;
    public float critHitPotionCounter;
    #endregion

    /// <summary>
    /// XmlSerializer needs this constructor. Deserialization runs it first, so ResetNewVariables'
    /// defaults stand for every element the file lacks.
    /// </summary>
    public EncryptPrefs()
    {
        ResetNewVariables();
    }

    /// <summary>
    /// Callers pass true to pick this overload over the parameterless one. It does not call
    /// ResetNewVariables, so fields not assigned here keep C# defaults; for example, the deprecated
    /// arrays stay null, which EncryptSalt tolerates for three of them.
    /// </summary>
    public EncryptPrefs (bool active = true)
    {
        
        platformID = Application.platform;
        user_guid = GameData.userID;
        customID = GameData.CustomID;
        accountSyncedFB = GameData.accountSyncedFB;
        currentPicks = GameData.currentPicks;
        activePickaxe = PickaxeController.ActivePickaxe;
        activeBiome = BiomeController.CurrentBiome.biomeLocation;
        activeBlockInventory = GameData.activeBlockInventory;
        totalBlockInventory = GameData.totalBlockInventory;
        ppsEquipmentLevels = GameData.ppsEquipmentLevels;
        rareKeyLevels = GameData.rareKeyLevels;
        chestsOpened = RecordsController.GetIntRecord(Record.ChestsOpened);
        totalBlocks = RecordsController.GetDoubleRecord(Record.LifetimeBlocks);
        validIAPsPurchased = RecordsController.GetIntRecord(Record.IAPsPurchasedValid);
        achievementsEarned = GameData.achievementsEarned;
        GachievementsEarned = GameData.GachievementsEarned;
        pickAxesUnlocked = GameData.pickaxesUnlocked;
        pickaxeLevels = GameData.pickaxeLevels;
        biomesUnlocked = GameData.biomesUnlocked;
        biomeItems = GameData.biomeItems;
        skillLevels = GameData.skillLevels;
        skillTreePrestigeLevels = GameData.skillTreePrestigeLevels;
        skillPointsEarned = GameData.skillPointsEarned;
        skillPointsPending = GameData.skillPointsPending;
        legacyRelicLevels = GameData.legacyRelicLevels;
        ppsCompanionLevels = GameData.ppsCompanionLevels;
        seasonalItemLevels = GameData.seasonalItemLevels;
        chestTreasures = GameData.chestTreasures;
        seasonalTreasures = GameData.seasonalTreasures;
        spooky2016seen = GameData.spooky2016seen;
        harvest2016seen = GameData.harvest2016seen;
        winter2016seen = GameData.winter2016seen;
        newyear2017seen = GameData.newyear2017seen;
        heartpick2017seen = GameData.heartpick2017seen;
        lucky2017seen = GameData.lucky2017seen;
        easter2017seen = GameData.easter2017seen;
        spooky2017seen = GameData.spooky2017seen;
        harvest2017seen = GameData.harvest2017seen;
        timeTravelCount = GameData.timeTravelCount;
        // ToFileTimeUtc counts 100-nanosecond intervals since 1601 UTC, so the string is a long
        // decimal number rather than a formatted date.
        lastSaveTime = GameData.lastSaveTime.ToFileTimeUtc().ToString();
        firstLaunch = GameData.firstLaunchDate.ToFileTimeUtc().ToString();
        specialEventList = GameData.specialEventList;
        updateRequired = GameData.updateRequired;

        // Each call fills the count and its companion hash string through out parameters.
        RunicDust.GetCountAndHash(out runicDust, out runicHash);
        EnderPearls.GetCountAndHash(out enderPearls, out enderPearlHash);
        ArtifactDust.GetCountAndHash(out artDust, out artDustHash);

        prestigeLevel = PrestigeController.Level;
        chestMemory = ChestMemory.instance.Serialize();
        freeChestTimers = ChestController.instance.GetSerializedFreeTimerData();
        chestTimers = ChestController.instance.GetSerializedTimerData();
        chestSizes = ChestController.instance.GetSerializedChestSize();
        chestShuffleSeed = ChestController.instance.chestShuffleSeed;
        chestDiscoverIndex = ChestController.instance.chestDiscoverIndex;
        chestDiscoverProgress = ChestDiscoverController.instance.wallBrokenProgress;
        chestFcycle = GameData.FreeChestRunicCycleIndex;
        easterUIEggsCollected = GameData.easterUIEggsCollected;

        artifactPower = ArtifactController.instance.SerializeArtifactPowerLevels();
        artifactCreateId = ArtifactController.instance.SerializeArtifactRollVersions();
        artifactSeeds = ArtifactController.instance.SerializeArtifactSeeds();
        artifactState = ArtifactController.instance.SerializeArtifactStates();
        artifactSlots = ArtifactController.instance.artifactSlotsUnlocked;
        artifactNew = ArtifactController.instance.SerializeArtifactNew();
        ArtifactAdditionalSlots = ArtifactController.instance.SerializeArtifactSlots();
        AbilityContainers = AbilityController.SerializeAbilityContainers();
        AbilityAdditionalSlots = AbilityController.SerializeAbilitySlots();


        // Empty ability slots are stored as AbilityType.None with a zero cooldown, so both arrays
        // stay aligned.
        for( int i = 0; i < AbilityController.AbilitiesEquipped.Length; i ++)
        {
            if(AbilityController.AbilitiesEquipped[i] != null)
            {
                AbilitiesEquipped[i] = AbilityController.AbilitiesEquipped[i].CurrentAbility;
                AbilityCooldowns[i] = AbilityController.AbilitiesEquipped[i].CoolDown;
            }
            else
            {
                AbilitiesEquipped[i] = AbilityType.None;
                AbilityCooldowns[i] = 0;
            }
        }

        if( AbilityController.LastAbilityUsed != null)
        {
                LastAbilityUsed = AbilityController.LastAbilityUsed.CurrentAbility;
        }
        // Reads the dictionary entries for LightningStrike and Bucket. The Bucket entry must be a
        // BucketAbility; otherwise the 'as' cast yields null, the property read throws, and
        // PrepareSaveDataForPF and GetSaveFileInBytes return null.
        AnvilStackCount = AbilityController.AbilityCollection[AbilityType.LightningStrike].StackableUsageLevel;
        BucketState = ( AbilityController.AbilityCollection[AbilityType.Bucket]  as BucketAbility ).CurrentBucketState;
        // Passes the three record lists by ref so RecordsController can fill or replace them.
        RecordsController.FillSerializedLists(ref RecordIntList, ref RecordDoubleList, ref RecordStringList);

        if (FurnaceController.FurnaceActive) {
            furnaceWasActive = true;
            furnaceBlock = FurnaceController.Instance.CurrentOperation.CraftedBlock;
            furnaceQueueCount = FurnaceController.CraftQueueSize;
            furnaceQueueTotal = FurnaceController.Instance.QueueTotalSize;
            furnaceRemainingSecondsOnOp = FurnaceController.Instance.CurrentOperation.RemainingCraftTime;
        }
        furnaceBoostTime = FurnaceController.Instance.AdBoostDurationSec;

        daysRewardedStreak = GameData.daysRewardedStreak;
        lastDailyDayRewarded = GameData.lastDailyDayRewarded;
        maxRewardStreak = GameData.maxRewardStreak;
        lastGemReward = GameData.lastGemReward;

        SonosTracksListenedTo = PickaxeController.SonosTracksHeard;

        // Must name the topmost case in EncryptSalt so every version segment is hashed. A string
        // with no matching case falls to the default branch, which calls ResetNewVariables on this
        // object.
        SaveVersion = "3.5";
        AppVersion = Fentetix.Common.AppVersion;
        audioEnabled = GameData.audioEnabled;
        vibrate = GameData.vibrateEnabled;
        vibrateCreepEnabled = GameData.vibrateCreepEnabled;
        shadowsEnabled = GameData.shadowsEnabled;
        batterySaverEnabled = GameData.batterySaverEnabled;
        abilityNotifEnabled = GameData.abilityNotifEnabled;
        chestNotifEnabled = GameData.chestNotifEnabled;
        blockBreakEnabled = GameData.isBlockBreakDisabled;
        gfxQualitySetting = GameData.gfxQualitySetting;
        tutorialsCompleted = GameData.tutorialsCompleted;
        BlockInvBiomeTabsExpanded = UIBlockInventoryTab.biomeTabExpanded;
        BlockFurnaceBiomeTabsExpanded = UIFurnaceBlockSelectScreen.biomeTabExpanded;
        pushNotifPermRequested = GameData.pushNotifPermRequested;
        pushTokenRegistered = GameData.pushTokenRegistered;
        lastPushDayOfTheYear = GameData.lastPushDayOfTheYear;
        pushDismissCount = GameData.pushDismissCount;
        lastSyncImportantPopupDay = GameData.lastSyncImportantPopupDay;
        ampCodesPromptShown = GameData.ampCodesPromptShown;
        statsPushed = GameData.statsPushed;
        segmentsChecked = GameData.segmentsChecked;
        rateDisabled = GameData.rateDisabled;
        lastRatePopUpDayOfTheYear = GameData.ratePopUpDayOfYear;
        ratePopupStatus = GameData.RateStatus;
        achievementAuth = GameData.UserAchievementAuth;
        achievementPopup = GameData.AchievementPopUpReply;
        CloudPopupReply = GameData.CloudPopupReply;

        onFireCoolDown = PickaxePowerController.CurrentCooldown;
        offerWallEligible = IronSourceObjectScript.isOfferwallEligible;

        // Runs last, because the hash reads nearly every field assigned above.
        finalHash = EncryptSalt();
    }

    /// <summary>
    /// Sets defaults for a new or deserializing object. It runs from the parameterless constructor
    /// and from EncryptSalt's default branch, where it overwrites fields already read from a save.
    /// Arrays tied to an enum are sized by that enum's member count.
    /// </summary>
    void ResetNewVariables()
    {
        user_guid = null;
        gfxQualitySetting = 2;
        pendingPicks = touchPicks = 0;
        touchPicks = 0;
        // Depends on blockDoublerEnabled as it stands when this runs. From the constructor it is
        // still false, giving 0; from EncryptSalt's default branch on a loaded save it may be
        // true, giving 1.
        iAPsPurchased = blockDoublerEnabled ? 1 : 0;
        validIAPsPurchased = 0;
        timeTravelCount = 0;
        runicDust = 0;
        BlockDoublerLevel = 0;
        prestigeLevel = 0;
        totalAdViews = 0;
        daysRewardedStreak = 0;
        lastDailyDayRewarded = 0;
        maxRewardStreak = 0;
        totalRunicEarned = 0;
        HopperLevel = 0;
        totalRunicEarnedFromOfferwall = 0;
        ocelotsPetted = 0;
        tumbleweedKilled = 0;
        starfishKilled = 0;
        guardianKilled = 0;
        asteroidKilled = 0;
        enderPearls = 0;
        artDust = 0;
        AppVersion = string.Empty;
        skillPointsEarned = 0;
        skillPointsPending = 0;
        potionUsageCounter = 0;
        spellUsageCounter = 0;
        tntUsageCounter = 0;
        drillUsageCounter = 0;
        chestMemPickaxe = 0;
        chestMemUpgrade = 0;
        chestMemPickaxeLg = 0;
        updateRequired = false;
        FestiveEggsOpened = 0;
        GoldFestiveEggsOpened = 0;
        bunnyDefeats = 0;
        totalRunicFound = 0;
        runicFoundInThreshold = 0;
        furnaceRemainingSecondsOnOp = 0;
        furnaceQueueCount = 0;
        furnaceQueueTotal = 0;
        furnaceBoostTime = 0;
        validatedIAPpurchased = false;
        chestNotifEnabled = false;
        runicSaleOffered = false;
        runicSaleEnabled = false;
        offerWallEligible = false;
        customID = string.Empty;
        totalRunicEarnedFromOfferwall = 0;
        daysRewardedStreak = 0;
        lastDailyDayRewarded = 0;
        maxRewardStreak = 0;
        totalRunicFound = 0;
        HopperLevel = 0;
        chestMemPickaxe = 0;
        chestMemUpgrade = 0;
        chestMemPickaxeLg = 0;
        specialEventList = string.Empty;
        spooky2016seen = false;
        harvest2016seen = false;
        winter2016seen = false;
        newyear2017seen = false;
        heartpick2017seen = false;
        easter2017seen = false;
        furnaceWasActive = false;
        magicCrumbs = false;
        chestShuffleSeed = 0;
        chestDiscoverIndex = 0;
        chestDiscoverProgress = 0;
        artifactSlots = 0;
        betaPFSaveBackup = false;
        chestFcycle = 0;
        accountSyncedFB = false;
        potionLevel = 0;
        enchantLevel = 0;
        tntLevel = 0;
        drillLevel = 0;
        potionCoolDown = 0;
        enchantCoolDown = 0;
        tntCoolDown = 0;
        drillCoolDown = 0;
        runicHash = string.Empty;
        enderPearlHash = string.Empty;
        artDustHash = string.Empty;
        

        // Enum.GetNames(...).Length gives one slot per enum member. For example, an enum with 12
        // members yields an int[12] of zeros.
        pickaxeLevels = new int[System.Enum.GetNames(typeof(Pickaxe)).Length];
        biomeItems = new int[System.Enum.GetNames(typeof(BiomeItem)).Length];
        ppsEquipmentLevels = new int[System.Enum.GetNames(typeof(PPSEquipment)).Length];
        ppsCompanionLevels =
            new int[System.Enum.GetNames(typeof(Struts.PPSCompanion)).Length];
        seasonalItemLevels =
            new int[System.Enum.GetNames(typeof(SeasonalItem)).Length];
        chestTreasures =
            new bool[System.Enum.GetNames(typeof(Struts.ChestTreasure)).Length];
        seasonalTreasures =
            new bool[System.Enum.GetNames(typeof(SeasonalTreasure)).Length];
        rareKeyLevels =
            new bool[System.Enum.GetNames(typeof(RareKey)).Length];
        easterUIEggsCollected =
            new bool[System.Enum.GetNames(typeof(Struts.EasterEggUILocations)).Length];

        skillLevels = new int[System.Enum.GetNames(typeof(SkillType)).Length];
        skillTreePrestigeLevels = new int[System.Enum.GetNames(typeof(SkillTree)).Length];

        runicThreshold = new DateTime(0);
        segmentsChecked = new DateTime(0);
        statsPushed = new DateTime(0);

        // Four chest slots are created, and their text enters the hash. With these defaults,
        // chestTimers becomes "-2,-2,-2,-2" and chestSizes becomes "0,0,0,0".
        chestTimers = new int[4];
        chestSizes = new int[4];
        for (int i = 0; i < 4; i++)
        {
            chestTimers[i] = -2;
            chestSizes[i] = 0;
        }
        freeChestTimers = new int[1];

        legacyRelicLevels = new int[4];

        // Empty arrays rather than null, because EncryptSalt passes these to List constructors,
        // which throw on null.
        chestMemory = new int[0];
        artifactPower = new int[0];
        artifactSeeds = new int[0];
        artifactState = new int[0];
        artifactNew = new bool[0];
        artifactCreateId = new int[0];
    }

    /// <summary>
    /// Load the contents of an XML save file and create an EncryptPrefs object from it.
    /// </summary>
    /// <param name="filePath">Path to the xml file to load.</param>
    /// <returns>The loaded prefs, or null if the file was missing, unreadable or failed the hash check.</returns>
    public static EncryptPrefs LoadSingleFileFromDisk(string filePath)
    {
        // Creates a new XmlSerializer on each call.
        XmlSerializer readerD = new XmlSerializer(typeof(EncryptPrefs));
        EncryptPrefs encPref = null;

        try
        {
            if (File.Exists(filePath))
            {
                //Load from local file
                using (FileStream file = new FileStream(filePath, FileMode.Open))
                {
                    // The reader from CreateSafeReader rejects DTDs. Deserialization first runs
                    // the parameterless constructor, then overwrites the fields present in the
                    // file.
                    encPref = readerD.Deserialize(CreateSafeReader(file)) as EncryptPrefs;
                }

                // Compares the stored finalHash with one recomputed from the loaded fields. On a
                // mismatch, the hash failure is logged to Analytics and null is returned.
                if (!checkHash(encPref))
                {
                    encPref = null;
                    Analytics.LogHashFailure("EncryptPrefs");
                    return encPref;
                }

                else
                    return encPref;
            }
            else
            {
                // A missing file returns null without logging, just as the exception path below
                // does.
                return null;
            }
        }
        catch (Exception e)
        {
            // Parse errors, IO errors and exceptions thrown inside checkHash, such as a required
            // array missing from the XML, all end here as null.
            return null;
        }
    }

    /// <summary>
    /// Builds a reader that prohibits DTDs and has no XmlResolver. A document containing a DOCTYPE
    /// makes it throw XmlException, which each caller's catch turns into null.
    /// </summary>
    private static XmlReader CreateSafeReader(Stream stream)
    {
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.DtdProcessing = DtdProcessing.Prohibit;
        settings.XmlResolver = null;
        return XmlReader.Create(stream, settings);
    }

    /// <summary>
    /// Recomputes the hash from the object's own SaveVersion and fields. A null argument throws
    /// rather than returning false.
    /// </summary>
    public static bool checkHash(EncryptPrefs e)
    {
        return (e.EncryptSalt() == e.finalHash);
    }

    /// <summary>
    /// Builds beforeHash from a base block of fields, then enters the switch at SaveVersion's case.
    /// The goto chain appends that version's fields and every older version's fields. For example,
    /// "3.1" adds AnvilStackCount, then the 3.0 block, and so on down to 1.06. The order of appends
    /// is part of the format: moving one field changes every hash.
    /// </summary>
    private string EncryptSalt()
    {
        // Each array becomes comma-joined text. Ints give text such as "3,0,7" and bools give
        // "True,False"; a null array throws ArgumentNullException in the List constructor.
        string activeBlockInventoryString = string.Join(",", new List<int>(this.activeBlockInventory).Select(i => i.ToString()).ToArray());
        string achievementsEarnedString = string.Join(",", new List<bool>(this.achievementsEarned).Select(i => i.ToString()).ToArray());
        string totalBlockInventoryString = string.Join(",", new List<int>(this.totalBlockInventory).Select(i => i.ToString()).ToArray());
        string gAchievementsEarnedString = string.Join(",", new List<bool>(this.GachievementsEarned).Select(i => i.ToString()).ToArray());
        string biomesUnlockedString = string.Join(",", new List<bool>(this.biomesUnlocked).Select(i => i.ToString()).ToArray());
        string biomeItemsString = string.Join(",", new List<int>(this.biomeItems).Select(i => i.ToString()).ToArray());
        string pickAxesUnlockedString = string.Join(",", new List<bool>(this.pickAxesUnlocked).Select(i => i.ToString()).ToArray());
        string pickaxeLevelsString = string.Join(",", new List<int>(this.pickaxeLevels).Select(i => i.ToString()).ToArray());
        string ppsEquipmentLevelsString = string.Join(",", new List<int>(this.ppsEquipmentLevels).Select(i => i.ToString()).ToArray());
        string ppsCompanionLevelsString = string.Join(",", new List<int>(this.ppsCompanionLevels).Select(i => i.ToString()).ToArray());
        string seasonalItemLevelsString = string.Join(",", new List<int>(this.seasonalItemLevels).Select(i => i.ToString()).ToArray());
        string chestTreasuresString = string.Join(",", new List<bool>(this.chestTreasures).Select(i => i.ToString()).ToArray());
        string seasonalTreasuresString = string.Join(",", new List<bool>(this.seasonalTreasures).Select(i => i.ToString()).ToArray());
        string easterUIEggsCollectedString = string.Join(",", new List<bool>(this.easterUIEggsCollected).Select(i => i.ToString()).ToArray());
        // These deprecated arrays may be null in newer saves, so they contribute an empty string
        // instead of throwing.
        string ppsUnlocksLevelsString = string.Empty;
        string upgradeItemsUnlockedString = string.Empty;
        string ppsItemLevelsString = string.Empty;
        if (this.ppsUnlocksLevels != null)
        {
            ppsUnlocksLevelsString = string.Join(",", new List<int>(this.ppsUnlocksLevels).Select(i => i.ToString()).ToArray());
        }
        if (this.upgradeItemsUnlocked != null)
        {
            upgradeItemsUnlockedString = string.Join(",", new List<bool>(this.upgradeItemsUnlocked).Select(i => i.ToString()).ToArray());
        }
        if (this.ppsItemLevels != null)
        {
            ppsItemLevelsString = string.Join(",", new List<int>(this.ppsItemLevels).Select(i => i.ToString()).ToArray());
        }

        // The offsets are part of the hashed text. For example, totalPicks 1000 contributes "878",
        // and picksPS 0 contributes "42". Double and float ToString follow the current culture's
        // number format, and a null string such as currentSMChestCostText adds nothing.
        beforeHash = (totalPicks - 122).ToString() + currentPicks.ToString() + salt + pepper + pepper + salt + truePicks.ToString()
            + activePickaxe.ToString() + ppsItemLevelsString + firstLaunch + (picksPS + 42).ToString() + lastSaveTime + totalBlocks.ToString()
            + lastAdDayOfTheYear.ToString() + activeBlockInventoryString + achievementsEarnedString + lastShareDayOfTheYear.ToString()
        + totalBlockInventoryString + gAchievementsEarnedString + biomesUnlockedString + randPPSitem.ToString() + platformID.ToString() + pickAxesUnlockedString + upgradeItemsUnlockedString + ppsUnlocksLevelsString + randBlockPPSitemIndex.ToString()
        + randPPSitemCost.ToString() + totalBlocksBroken.ToString() + chestsOpened.ToString() + glassPicksBroken.ToString()
        + onFireCount.ToString() + creepersExploded.ToString() + currentSMChestCostText + currentSMChestCost.ToString()
        + IsChestPending.ToString() + blockDoublerEnabled.ToString() + FuelMultiplier.ToString() + LighterMultiplier.ToString() + onFireCoolDown.ToString();

        // Each case appends its version's fields and jumps to the next older case, so a newer save
        // hashes a superset of an older one's fields.
        switch (SaveVersion)
        {
            case "3.5":
                beforeHash += chestFcycle.ToString();
                goto case "3.4";

            case "3.4":
                // Records and Sono tracks are appended only for 3.4 and 3.5.
                beforeHash += RecordsController.GenerateSerializedString(ref RecordIntList, ref RecordDoubleList,
                    ref RecordStringList);
                beforeHash += string.Join(",", new List<SonoPickaxeScript.SonoAudioTracks>(this.SonosTracksListenedTo).Select(i => i.ToString()).ToArray());
                goto case "3.1";

            case "3.1":
                beforeHash += AnvilStackCount.ToString();
                goto case "3.0";

            case "3.0":
                // Arrays added in 3.0 are joined here. For saves older than 3.0 they never enter
                // the hash, so they may be null in those files.
                string skilltree = string.Join(",", new List<int>(this.skillLevels).Select(i => i.ToString()).ToArray());
                string skillTreePrestige = string.Join(",", new List<int>(this.skillTreePrestigeLevels).Select(i => i.ToString()).ToArray());
                string abilityEquipped = string.Join(",", new List<AbilityType>(this.AbilitiesEquipped).Select(i => i.ToString()).ToArray());
                string abilityCoolDowns = string.Join(",", new List<int>(this.AbilityCooldowns).Select(i => i.ToString()).ToArray());

                string legacyRelics = string.Join(",", new List<int>(this.legacyRelicLevels).Select(i => i.ToString()).ToArray());
                string rareKeys = string.Join(",", new List<bool>(this.rareKeyLevels).Select(i => i.ToString()).ToArray());

                string chestMemorys = string.Join(",", new List<int>(chestMemory).Select(i => i.ToString()).ToArray());
                string chestTime = string.Join(",", new List<int>(chestTimers).Select(i => i.ToString()).ToArray());
                string chestSize = string.Join(",", new List<int>(chestSizes).Select(i => i.ToString()).ToArray());
                string freeChest = string.Join(",", new List<int>(freeChestTimers).Select(i => i.ToString()).ToArray());

                string startStates = string.Join(",", new List<int>(artifactSeeds).Select(i => i.ToString()).ToArray());
                string artifactPowerString = string.Join(",", new List<int>(artifactPower).Select(i => i.ToString()).ToArray());
                string artifactStates = string.Join(",", new List<int>(artifactState).Select(i => i.ToString()).ToArray());
                string artifactIDs = string.Join(",", new List<int>(artifactCreateId).Select(i => i.ToString()).ToArray());

                // enderPearls + artDust is summed before concatenation. For example, 3 and 4 add
                // "7", and isBetaSave adds "True" or "False".
                beforeHash = beforeHash + legacyRelics + (enderPearls + artDust) + enderPearlHash + artDustHash + isBetaSave;
                beforeHash += skilltree + skillPointsEarned.ToString() + skillPointsPending.ToString();
                beforeHash += LastAbilityUsed.ToString() + abilityEquipped + abilityCoolDowns + rareKeys;
                beforeHash += AbilityController.GenerateSerializedString(AbilityContainers,
                    AbilityAdditionalSlots, BucketState, ArtifactAdditionalSlots);
                beforeHash += furnaceBlock.ToString() + furnaceQueueCount.ToString() + furnaceRemainingSecondsOnOp.ToString() +
                furnaceWasActive.ToString();
                // Also summed first. Seed 10, index 2, progress 5 and slots 3 contribute the
                // single number "20".
                beforeHash += (chestShuffleSeed + chestDiscoverIndex + 
                    chestDiscoverProgress + artifactSlots).ToString();
                beforeHash += chestMemorys + chestTime + chestSize + freeChest + startStates + artifactPowerString + artifactStates + artifactIDs;
                beforeHash += skillTreePrestige + furnaceBoostTime.ToString() + furnaceQueueTotal.ToString();
                goto case "2.23";
            // 2.23 jumps straight to 2.19. The 2.22 and 2.20 cases add nothing of their own.
            case "2.23":
                beforeHash += easterUIEggsCollectedString + bunnyDefeats.ToString();
                goto case "2.19";
            case "2.22":
                goto case "2.19";
            case "2.20":
                goto case "2.19";
            case "2.19":
                beforeHash += ocelotsPetted.ToString();
                goto case "2.18";
            case "2.18":
                beforeHash += customID + totalRunicEarnedFromOfferwall.ToString();
                // The right side is an int sum before it is appended. For example, a streak of 2,
                // day 5 and max 3 append "10", not "253".
                beforeHash += daysRewardedStreak + lastDailyDayRewarded + maxRewardStreak;
                goto case "2.15";
            case "2.15":
                beforeHash += chestMemPickaxeLg.ToString() + HopperLevel.ToString();
                goto case "2.14";
            case "2.14":
                beforeHash += totalRunicFound.ToString() + runicFoundInThreshold.ToString() + validIAPsPurchased.ToString();
                beforeHash += runicThreshold.ToString();
                beforeHash += chestMemPickaxe.ToString() + chestMemUpgrade.ToString() + totalAdViews.ToString();
                beforeHash += (potionUsageCounter + spellUsageCounter + tntUsageCounter).ToString() + touchPicks.ToString() + critStrikes.ToString();
                goto case "2.00";
            case "2.00":
                beforeHash += runicSaleOffered.ToString() + runicSaleEnabled.ToString();
                beforeHash += critHitPotionCounter.ToString() + drillUsageCounter.ToString();
                // Also summed as ints first, as are the four cooldowns below.
                beforeHash += tumbleweedKilled + starfishKilled + guardianKilled + asteroidKilled;
                beforeHash += pendingPicks.ToString() + pickaxeLevelsString;
                beforeHash += ppsEquipmentLevelsString + ppsCompanionLevelsString + seasonalItemLevelsString + chestTreasuresString + seasonalTreasuresString;
                beforeHash += prestigeLevel.ToString() + BlockDoublerLevel.ToString();
                beforeHash += tntLevel.ToString() + potionLevel.ToString() + enchantLevel.ToString() + drillLevel.ToString();
                beforeHash += tntCoolDown + potionCoolDown + enchantCoolDown + drillCoolDown;
                beforeHash += biomeItemsString + totalRunicEarned.ToString();
                beforeHash += runicDust + runicHash + AppVersion;
                goto case "1.18";
            case "1.18":
                goto case "1.17";
            case "1.17":
                goto case "1.16";
            case "1.16":
                goto case "1.15";
            case "1.15":
                beforeHash += validatedIAPpurchased.ToString() + processingPendingIAPS.ToString();
                goto case "1.14";
            case "1.14":
                goto case "1.13";
            case "1.13":
                // A null user_guid adds nothing. The bool adds "True" or "False".
                beforeHash += user_guid + updateRequired + specialEventList;
                goto case "1.12";
            case "1.12":
                goto case "1.11";
            case "1.11":
                goto case "1.10";
            case "1.10":
                goto case "1.09";
            case "1.09":
                beforeHash += magicCrumbs;
                goto case "1.08";
            case "1.08":
                goto case "1.07";
            case "1.07":
                goto case "1.06";
            case "1.06":
                // The parentheses concatenate text, not add numbers. For example, SaveVersion
                // "3.5" with 2 purchases gives "3.52", then timeTravelCount is appended.
                beforeHash += (SaveVersion + iAPsPurchased) + timeTravelCount;
                break;
            // An unrecognized version hashes only the base block. It also runs ResetNewVariables,
            // changing this object's fields as a side effect.
            default:
                ResetNewVariables();
                break;
        }

        // The accumulated string is handed to SecurityController.SHAEncrypt, and its result is
        // both what capture stores and what checkHash compares.
        return SecurityController.SHAEncrypt(beforeHash);
    }

    /// <summary>
    /// Builds a save from the current game state and serializes it to json
    /// </summary>
    /// <returns>The json the save translates to, or null on failure</returns>
    public static string PrepareSaveDataForPF()
    {
        // Captures the live game state with the bool constructor, then serializes it to JSON.
        try
        {
            EncryptPrefs prefsToSave = new EncryptPrefs(true);
            // JsonConvert writes the public fields, deprecated ones included, under their C#
            // names. The private salt, pepper and beforeHash fields are left out by default.
            return JsonConvert.SerializeObject(prefsToSave);

        }
        catch (Exception e)
        {
            Analytics.LogError("SaveToPlayfab Serialize Error: " + e.Message);
            return null;
        }

    }

    /// <summary>
    /// Unlike LoadSingleFileFromDisk, this does not call checkHash; callers that need verification
    /// must call it on the result. Malformed JSON is logged to Analytics and gives null.
    /// </summary>
    public static EncryptPrefs CreateFromJson(string jsonSave)
    {
        try
        {
            return JsonConvert.DeserializeObject<EncryptPrefs>(jsonSave);
        }
        catch (Exception e)
        {
            Analytics.LogError("Json Deserialize Save: " + e.Message);
            return null;
        }
    }

    //Builds EncryptPrefs from the current game state and serializes it to xml bytes.
    public static byte[] GetSaveFileInBytes()
    {
        // Produces the same XML layout that LoadSingleFileFromDisk and CreateFromBytes read, using
        // the XmlElement names.
        try
        {
            EncryptPrefs prefsToSave = new EncryptPrefs(true);
            XmlSerializer writerD = new XmlSerializer(typeof(EncryptPrefs));
            using (MemoryStream stream = new MemoryStream())
            {
                writerD.Serialize(stream, prefsToSave);
                // ToArray copies the buffer before the using block disposes the stream.
                return stream.ToArray();
            }

        }
        catch (Exception e)
        {
            return null;
        }
    }

    //Takes xml bytes and turns them into an EncryptPrefs object
    public static EncryptPrefs CreateFromBytes(byte[] bytes)
    {
        // Does no hash check. A null byte array makes the MemoryStream constructor throw, which is
        // caught and returned as null, as is a document containing a DTD.
        try
        {
            XmlSerializer reader = new XmlSerializer(typeof(EncryptPrefs));

            using (MemoryStream readStream = new MemoryStream(bytes))
            {

                return reader.Deserialize(CreateSafeReader(readStream)) as EncryptPrefs;
            }
        }
        catch (Exception e)
        {
            return null;
        }
    }


    public static TimeSpan GetTotalPlayTime()
    {
        // Uses GameData.firstLaunchDate, not this instance's firstLaunch string, so no
        // EncryptPrefs object is needed.
        return DateTime.Now - GameData.firstLaunchDate;
    }

    /// <summary>
    /// Matches exact strings only. "1.09" gives true, while "1.9", "2.00" or null give false.
    /// </summary>
    public static bool IsOlderThanV2(string SaveVersion)
    {
        return (SaveVersion == "1.06" || SaveVersion == "1.07" || SaveVersion == "1.08" ||
            SaveVersion == "1.09" || SaveVersion == "1.10" || SaveVersion == "1.11" || SaveVersion == "1.12" ||
            SaveVersion == "1.13" || SaveVersion == "1.14" || SaveVersion == "1.15" || SaveVersion == "1.16" ||
            SaveVersion == "1.17" || SaveVersion == "1.18");
    }

    /// <summary>
    /// Each IsOlderThan check adds the next version group to the one before it. Versions not
    /// listed, including any future version, count as not older.
    /// </summary>
    public static bool IsOlderThanV3(string SaveVersion)
    {
        return (IsOlderThanV2(SaveVersion) || SaveVersion == "2.00" || SaveVersion == "2.14" || SaveVersion == "2.15" || 
            SaveVersion == "2.18" || SaveVersion == "2.19" || SaveVersion == "2.20" || 
            SaveVersion == "2.22" || SaveVersion == "2.23");
    }

    /// <summary>
    /// Covers 1.x, 2.x, 3.0 and 3.1. A "3.4" save gives false here.
    /// </summary>
    public static bool IsOlderThanV34(string SaveVersion)
    {
        return (IsOlderThanV3(SaveVersion) || SaveVersion == "3.0" || SaveVersion == "3.1");
    }

    public static bool IsOlderThanV35(string SaveVersion)
    {
        // Only "3.5" among the known versions returns false. For example, IsOlderThanV35("3.4") is
        // true and IsOlderThanV35("3.5") is false.
        return (IsOlderThanV34(SaveVersion) || SaveVersion == "3.4");
    }
}
