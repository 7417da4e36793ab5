/*
 * Holds the player's entire mutable game state as static fields and static methods. That state
 * covers currency, block inventories, unlock and level arrays sized from their enums, settings,
 * season state and assorted counters. Spending, awarding and chest-opening methods change these
 * arrays and then call updatePPS. updatePPS rebuilds picks-per-second from every array and passes
 * the result on to damage stats, drop chances, idle damage and achievements. LoadData copies a
 * save object into the fields, runs version migrations oldest first, applies special events and
 * then credits time spent away. resetData and ExecutePrestigeDataReset return the fields to
 * starting values, and static events let UI react to changes without polling.
 */
using UnityEngine;

using static Struts;

using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// All gamedata to be serialized with save/load functions.
/// </summary>

public static class GameData
{
    
    //Global Values
    public const float GRAVITY_CONSTANT = 9.8f;
    public const string SAVEVERSION = "3.5";
    public static readonly string latestVersionScreenName = string.Empty;

    //Properties
    public static event System.Action GravityChanged;

	/// <summary>
	/// Every assignment raises OnSpecialEventUpdate, even when the value does not change. The
	/// season icon is loaded from Resources only when the new value is a real event that differs
	/// from the current one. So activeSeasonImage keeps the last event's icon after the season
	/// returns to None.
	/// </summary>
	public static SpecialEvent ACTIVE_SEASON
    {
        get
        {
            return m_activeSeason;
        }
        set
        {
            if (value != SpecialEvent.None && m_activeSeason != value)
            {
               activeSeasonImage = Resources.Load<Sprite>("Textures/SeasonIcons/"+value.ToString());
            }
            m_activeSeason = value;
            if (OnSpecialEventUpdate != null)
            {
                OnSpecialEventUpdate();
            }
            
        }
    }
    /// <summary>
    /// Backing store for ACTIVE_SEASON. Assign through the property so the icon and the update
    /// callback stay in step.
    /// </summary>
    private static SpecialEvent m_activeSeason;

    public static Sprite activeSeasonImage;
    
    public const int MAXHEATUPEFFECTLEVEL = 3;
    public const int MAXHEATUPLEVELS = 3;

    /// <summary>
    /// The id is created lazily. The first read after loadSucceeded becomes true, with no id
    /// stored, mints a GUID in format N: 32 hex digits without hyphens. Reads made before a load
    /// succeeds return the empty value unchanged, so they cannot mint an id ahead of the one the
    /// save is about to supply.
    /// </summary>
    public static string userID
    {
        get
        {
            if (string.IsNullOrEmpty(_userID) && loadSucceeded)
            {
                _userID = System.Guid.NewGuid().ToString("N");
            }
            return _userID;
        }
        private set
        {
            _userID = value;
        }
    }
    private static string _userID = string.Empty;

    //bone drop chance
    public static double BONE_CHANCE_WOLFPPS = 0.005;
    /// <summary>
    /// updatePPS recomputes BONE_CHANCE_WOLFPPS from the Bone companion count through
    /// recalculateDropChance. This base value is the ceiling: a formula result above it becomes
    /// zero, and the chance is left as it was while no Bone companion is owned.
    /// </summary>
    public static double BASE_BONE_CHANCE_WOLFPPS = 0.005;

    //snowflake chance
    public static double SNOWFLAKE_CHANCE_SNOWFLAKEPPS = 0.01;
    /// <summary>
    /// Same scheme as the bone chance, but updatePPS recalculates it only while the active season
    /// is Winter or NewYear. At any other time the last computed value stays in place.
    /// </summary>
    public static double BASE_SNOWFLAKE_CHANCE_SNOWFLAKEPPS = 0.01;

    /// <summary>
    /// Invoked by the ACTIVE_SEASON setter on every assignment, with a null check, so any number of
    /// listeners can be chained onto it.
    /// </summary>
    public static System.Action OnSpecialEventUpdate;

    //gravity
    public static float CurrentGravity = GRAVITY_CONSTANT;
    /// <summary>
    /// UpdateGravity derives CurrentGravity from these two. A value equal to GRAVITY_CONSTANT means
    /// that source sets no override.
    /// </summary>
    public static float CurrentBiomeGravity = GRAVITY_CONSTANT;
    public static float CurrentPickaxeGravity = GRAVITY_CONSTANT;

    
    /****** Primary Currency *******/
    public static double currentPicks { get; private set; }
    
    /// <summary>
    /// Only updatePPS writes picksPS, and it rebuilds picksPStext from it each time. The
    /// constructor and resetData set the text to "0 pps" without touching the number.
    /// </summary>
    public static double picksPS { get; private set; }
    public static string picksPStext { get; private set; }

    public static bool isLoading = false;
    /// <summary>
    /// Loaded from the save and cleared by resetData. While true, ProcessEvents opens the
    /// mandatory-update popup every time it runs.
    /// </summary>
    public static bool updateRequired = false;

    /// <summary>
    /// Loaded from the save. resetData sets it to false, unlike the initial value of true.
    /// </summary>
    public static bool UserAchievementAuth = true;

    
    /// <summary>
    /// Starts as the unbiased current UTC time, both at startup and on reset. LoadData replaces it
    /// with the saved file-time value when that value parses as a number.
    /// </summary>
    public static DateTime firstLaunchDate { get; private set; }
    /*******Block Materials*********/
    /* Array: size = Number of block types
     * Description: Array with a current count of unspent block materials
     * */
    public static int[] activeBlockInventory = new int[Enum.GetNames(typeof(BlockIndex)).Length];

    /* Array: size = Number of block types
     * Description: Array with the total generated block mats.
     * */
    public static int[] totalBlockInventory = new int[Enum.GetNames(typeof(BlockIndex)).Length];

    /* Array: size = Number of pickaxe types
     * Description: Boolan array and each index is if the picaxe is unlocked.
     * */
    public static bool[] pickaxesUnlocked = new bool[Enum.GetNames(typeof(Pickaxe)).Length];

    /* Array: size = Number of pickaxe types
     * Description: Pickaxe level = Damange level
     * */
    public static int[] pickaxeLevels = new int[Enum.GetNames(typeof(Pickaxe)).Length];

    /* Array: size = Number of biome types
     * Description: Boolean array with indexs of unlock state of the biome
     * */
    public static bool[] biomesUnlocked = new bool[Enum.GetNames(typeof(Biomes)).Length];
    
    /* Array: size = Number of biomeItem types
     * Description: Quantity of each in-biome item
     * */
    public static int[] biomeItems = new int[Enum.GetNames(typeof(BiomeItem)).Length];
    
    /* Array: size = Number of ppsItems types
     * Description: You guessed it...items that give PPS.
     * */
    public static int[] ppsEquipmentLevels = new int[Enum.GetNames(typeof(PPSEquipment)).Length];

    /* Array: size = Number of Companion types
     * Description: Quantity of each Companion to be used on PPS equation
     * */
    public static int[] ppsCompanionLevels = new int[Enum.GetNames(typeof(Struts.PPSCompanion)).Length];

    /* Array: size = Number of Seasonal Item types
     * Description: Quantity of each seasonal item to be used on PPS equation
     * */
    public static int[] seasonalItemLevels = new int[Enum.GetNames(typeof(SeasonalItem)).Length];

    /*Array: size = Number of treasure types
     * Description: Boolean true if treasure has been unlocked and is dropable
     * */
    public static bool[] chestTreasures = new bool[Enum.GetNames(typeof(Struts.ChestTreasure)).Length];

    /*Array: size = Number of Seasonal Treasure types
     * Description: Boolean true if Seasonal Treasure has been unlocked and is dropable
     * */
    public static bool[] seasonalTreasures = new bool[Enum.GetNames(typeof(SeasonalTreasure)).Length];

    /*Boolean: True if player has unlocked this version of treasure hunter at least once*/
    public static bool[] rareKeyLevels = new bool[Enum.GetNames(typeof(RareKey)).Length];

    /* Skilltrees */
    public static int[] skillLevels = new int[Enum.GetNames(typeof(SkillType)).Length];
    /// <summary>
    /// Skill levels are indexed by SkillType, while prestige levels are indexed by SkillTree.
    /// resetData replaces both arrays and zeroes both point counters together.
    /// </summary>
    public static int[] skillTreePrestigeLevels = new int[Enum.GetNames(typeof(SkillTree)).Length];
    public static int skillPointsEarned = 0;
    public static int skillPointsPending = 0;
    
    /*Crit abilities unlocks*/
    public static bool critUnlocked = false;
    public static bool hopperUnlocked = false;
    public static bool furnaceUnlocked = false;

    /*Legacy Relic Levels*/
    public static int[] legacyRelicLevels = new int[4];
    
    public static float AbilityPotionCritHitCounter = 0.0f;

    /// <summary>
    /// InitGearData rebuilds this list from scratch. Each entry stores its build position in
    /// originalListIndex, so the build order can still be recovered after the list is sorted.
    /// </summary>
    public static List<GearStoreItem> GearStoreItemList;

    /// <summary>
    /// Both achievement arrays have one slot per AcIds value. LoadData copies both from the save,
    /// and resetData replaces both.
    /// </summary>
    public static bool[] achievementsEarned = new bool[Enum.GetNames(typeof(Achievements.AcIds)).Length];
    public static bool[] GachievementsEarned = new bool[Enum.GetNames(typeof(Achievements.AcIds)).Length];

    //TIMETRAVEL
    public static DateTime lastSaveTime = UnbiasedTime.Instance.UtcNow();
    /// <summary>
    /// Set true only at the end of LoadData, which includes the early return for beta saves.
    /// CloudLoadEncryptPrefs clears it before reloading. The userID getter mints a new id only
    /// while this is true.
    /// </summary>
    public static bool loadSucceeded = false;
    public static bool loadExceptionOccured = false;
    /// <summary>
    /// HandleIdlePPSgain increments this when the current time is not later than the last save
    /// time. resetData zeroes it.
    /// </summary>
    public static int timeTravelCount = 0;
    /// <summary>
    /// Measures the time since the last accepted tap. touchPick restarts it only when it accepts a
    /// tap, and drops taps that arrive within touchSpeedLimit_ms of that tap.
    /// </summary>
    private static Stopwatch touchLimitStopwatch = Stopwatch.StartNew();
    private const int touchSpeedLimit_ms = 50;

    //Rating
    public static bool rateDisabled = false;
    public static int ratePopUpDayOfYear = 0;
    public static bool AchievementPopUpReply = false;
    public static RatePopUp RateStatus = RatePopUp.NotNow;
    public static bool CloudPopupReply = false;

    public const string GoogleRateURL = "http://rateandroid.studio.example";
    public const string iOSRateURL = "itms-apps://itunes.apple.com/app/idYOUR_APP_ID";
    public const string AmazonRateURL = "amzn://apps/android?asin=YOUR_ASIN";
    public const string WindowsPhone10RateURL = "ms-windows-store://pdp/?ProductId=YOUR_PRODUCT_ID";
    public const string WindowsPhone81RateURL = "http://windowsphone.com/s?appid=YOUR_APP_ID";

    //Support
    private const string SupportFormURL = "https://docs.google.com/forms/d/e/YOUR_SUPPORT_FORM_ID/viewform?entry.1440571291&entry.20939079&entry.643581824={0}&entry.824876175={1}&entry.2037718131={2}";
	//Feedback
	private const string FeedbackFormURL = "https://docs.google.com/forms/d/e/YOUR_FEEDBACK_FORM_ID/viewform?entry.1685936727&entry.1440571291&entry.643581824={0}&entry.824876175={1}&entry.2037718131={2}";

    //Settings
	public static bool audioEnabled = true;
	public static bool vibrateEnabled = false;
	public static bool vibrateCreepEnabled = false;
	public static bool shadowsEnabled = false;
    /// <summary>
    /// Read by UpdateFrameRate: true targets 30 frames per second and false targets 60.
    /// </summary>
    public static bool batterySaverEnabled = false;
    public static bool isBlockBreakDisabled = false;
    public static int gearStoreSorting = -1;

    //Tutorials
    public static bool[] tutorialsCompleted = new bool[Enum.GetNames(typeof(TutorialType)).Length];

    //Notifications
	public static bool chestNotifEnabled = false;
	public static bool abilityNotifEnabled = false;
	/// <summary>
	/// CheckForNotifPrompt sets this once, together with chestNotifEnabled. After that the prompt
	/// logic never sets it again.
	/// </summary>
	public static bool pushNotifPermRequested = false;
	public static bool pushTokenRegistered = false;
	public static int lastPushDayOfTheYear = 0;
    public static int pushDismissCount = 0;
    /// <summary>
    /// Daily-reward tracking values. They are loaded from the save and set back to zero by
    /// resetData.
    /// </summary>
    public static int daysRewardedStreak = 0;
    public static int lastDailyDayRewarded = 0;
    public static int maxRewardStreak = 0;
	public static int lastGemReward = 0;
    /// <summary>
    /// Set by CheckForAMPPrompt the first time its conditions hold, so the code popup is scheduled
    /// at most once per saved state.
    /// </summary>
    public static bool ampCodesPromptShown = false;

    /// <summary>
    /// Comma-separated entries of the form code:unixEndSeconds. ProcessEvents ignores this value
    /// when it is empty or the literal "none". resetData clears it.
    /// </summary>
    public static string specialEventList = string.Empty;
    /// <summary>
    /// Event codes applied during the current ProcessEvents pass. The list is cleared at the start
    /// of each pass, and SetActiveEvent uses it to apply each code only once per pass.
    /// </summary>
    private static List<string> specialEventListProcessed = new List<string>();

    public static string playfabID;
    public static string CustomID = string.Empty;

    public static bool accountSyncedFB = false;
	public static int lastSyncImportantPopupDay = 0;
	
    /// <summary>
    /// default(DateTime) here, and again after resetData, stands for "never done". LoadData
    /// overwrites both values from the save.
    /// </summary>
    public static DateTime segmentsChecked = new DateTime();
	public static DateTime statsPushed = new DateTime();


	//Chest
	public static int FreeChestRunicCycleIndex = 0;
	/// <summary>
	/// Loaded and saved along with FreeChestRunicCycleIndex, which resetData zeroes.
	/// </summary>
	public static bool isChestRepeat = false;
	private static GameObject chest_gameObject = null;

    //Holiday
    public static bool spooky2016seen = false;
    public static bool harvest2016seen = false;
    public static bool winter2016seen = false;
    public static bool newyear2017seen = false;
    public static bool heartpick2017seen = false;
    /// <summary>
    /// These seen flags are loaded from the save. Among them, spooky2017seen and harvest2017seen
    /// decide whether SetActiveEvent may show a welcome screen.
    /// </summary>
    public static bool lucky2017seen = false;
    public static bool easter2017seen = false;
    public static bool spooky2017seen = false;
    public static bool harvest2017seen = false;
    public static bool magicCrumbs = false;

    /// <summary>
    /// One slot per Easter UI location. IsEasterEggLocationEnabled treats a collected slot as no
    /// longer showing an egg.
    /// </summary>
    public static bool[] easterUIEggsCollected = new bool[Enum.GetNames(typeof(EasterEggUILocations)).Length];
    /// <summary>
    /// Remembers the remaining-day count for which the expiry modal was last shown, so the modal
    /// appears once per count. Starting at -1 lets the first qualifying count always show.
    /// </summary>
    private static int eventExpiringModalDayShown = -1;

    /// <summary>
    /// Set by InitPath to the directory chosen for save files. The fallback is the platform's
    /// persistent data path.
    /// </summary>
    public static string StoragePath = string.Empty;

    /******** Public Events ***********/
    public static event System.Action QualityChange;
    
    /*
     *Delegates and events for detecting block being added to inventory.
     * */
    public delegate void BlockAddedDel(BlockIndex blockIndex, int numOfBlocks);
    /// <summary>
    /// Raised only by AddBlockToInventory. handleChestDrops and the migrations write the inventory
    /// arrays directly, so listeners do not see those additions.
    /// </summary>
    public static event BlockAddedDel BlockAddedEvent;

    /*Event for material visuals on ItemUI to be updated when available map/season materials are earned in version 3.3*/
    public static event System.Action BlockMaterialUpdate;
    /// <summary>
    /// Lets other code trigger BlockMaterialUpdate listeners, since a C# event can only be raised
    /// from inside its declaring type.
    /// </summary>
    public static void SignalBlockMaterialUpdate()
    {
        if (BlockMaterialUpdate != null)
        {
            BlockMaterialUpdate();
        }
    }
	//events for signaling
    public static event System.Action<double, string, bool, double> TouchPickEvent;
    /// <summary>
    /// Both events pass the same values, in this order: picks added, formatted pick string, whether
    /// the hit was critical, and the damage dealt to the block.
    /// </summary>
    public static event System.Action<double, string, bool, double> SwingPickEvent;
    /// <summary>
    /// Raised by updatePPS only when the recomputed value differs from the stored one.
    /// </summary>
    public static event System.Action PPSChangeEvent;
	/// <summary>
	/// Raised after every RemoveBlockFromInventory call, including removals that were clamped at
	/// zero.
	/// </summary>
	public static event System.Action OnBlockSpentEvent;

    /// <summary>
    /// Runs once before GameData is first used. Wood pickaxe and Plain biome start unlocked, with
    /// Wood at level 1. Graphics quality is set to 2 through the private setter, so QualitySettings
    /// and QualityChange are not touched here. The season goes through its property, so its
    /// callback fires.
    /// </summary>
    static GameData()
    {
        ACTIVE_SEASON = SpecialEvent.None;
        currentPicks = 0;
        picksPStext = "0 pps";
        biomesUnlocked[(int)Biomes.Plain] = true;
        pickaxesUnlocked[(int)Pickaxe.Wood] = true;
        pickaxeLevels[(int)Pickaxe.Wood] = 1;
        firstLaunchDate = UnbiasedTime.Instance.UtcNow();
        gfxQualitySetting = 2;
        // Pickaxe power is initialised before the Wood pickaxe is made active, and the call that
        // activates it comes next.
        PickaxePowerController.Init();
        PickaxeGO_Controller.setActivePickaxe(Pickaxe.Wood, false, true, true);
    }
	
	
	/***
	 * Test Data
	 ***/
	
	public static void testingData()
	{
        // Fills the state with random test values. Unity's integer Random.Range excludes its
        // maximum, so picks land between 100 and 123456779. Coded and chest blocks are skipped,
        // and each remaining block type gets the same amount added to both its active and its
        // total count.
        currentPicks = UnityEngine.Random.Range(100, 123456780);
        for (int i = 0; i < Enum.GetNames(typeof(BlockIndex)).Length; i++)
        {
            if (i == (int)BlockIndex.Codedblock
                || i == (int)BlockIndex.Chest || i == (int)BlockIndex.EnderChest)
            {
                continue;
            }
            int testAmount = UnityEngine.Random.Range(1, 123456);
            activeBlockInventory[i] += testAmount;
            totalBlockInventory[i] += testAmount;
        }
        // Awarded with the FreeChest origin, between 5 and 24 runic, again because the integer
        // maximum is excluded.
        RunicDust.Award(UnityEngine.Random.Range(5, 25), RunicDust.RunicRewardOrigins.FreeChest);
	}
	
	/// <summary>
	/// Returns everything to a fresh-account state. The step order matters: the furnace is
	/// cancelled before its state is cleared, and updatePPS runs last so PPS and its text reflect
	/// the emptied arrays.
	/// </summary>
	public static void resetData()
	{
        // Cancels any running furnace operation and zeroes the ad boost first. The furnace's
        // stored block and queue are cleared further down.
        FurnaceController.Instance.CancelOps();
        FurnaceController.Instance.AdBoostDurationSec = 0;

        //reset "scalar"
        PrestigeController.SetupPrestige(0);
        
        // Assigned through the property, so OnSpecialEventUpdate listeners hear that the season is
        // now None.
        ACTIVE_SEASON = SpecialEvent.None;

        //reset push count
        pushDismissCount = 0;

        //reset gem rewards on refund
        lastGemReward = 0;
        maxRewardStreak = 0;
        lastDailyDayRewarded = 0;
        daysRewardedStreak = 0;

        //reset time travel detect if refunded and other in-game trackers
        FreeChestRunicCycleIndex = 0;
        timeTravelCount = 0;
        // Chained assignment that zeroes both pending and earned skill points.
        skillPointsPending = skillPointsEarned = 0;

        //unlock protection for refund
        furnaceUnlocked = false;
        hopperUnlocked = false;
        critUnlocked = false;

        //account setup protection for refund
        accountSyncedFB = false;
        updateRequired = false;
        // Unlike the field's initial value, a reset account starts with achievement authorisation
        // off.
        UserAchievementAuth = false;

        currentPicks = 0;
        picksPStext = "0 pps";

        // Reset Pwer cooldown
        PickaxePowerController.CurrentCooldown = 0.0f;

        // Reset chest memories
        ChestMemory.instance.ResetAllChestMemory();

        //Reset Runic
        RunicDust.Reset();

        //Reset Ender Pearls
        EnderPearls.Reset();

        // Reset and clear all artifacts
        ArtifactDust.Reset();

        //Reset Pickaxe
        PickaxeGO_Controller.setActivePickaxe(Pickaxe.Wood, false, true, true);

        // Reset ability usage
        foreach (Ability ability in AbilityController.AbilitiesEquipped)
        {
            // Empty equipped slots are skipped. Each filled slot gets level 0 and no cooldown.
            if (ability != null)
            {
                ability.SetLevel(0);
                ability.SetCoolDown(0);
            }
        }

        // Moves the player back to Plain. This runs before the unlock array is replaced further
        // down, and that new array keeps Plain unlocked.
        BiomeController.SetBiome(Biomes.Plain, false, false);
        SkillController.Instance.RefreshSkillPointCost();

        //reset the furnace blocks
        FurnaceController.SetupFromLoad(BlockIndex.Wood, 0, 0, 0);

        //reset records
        RecordsController.ResetFreshData();

        //reset player data
        activeBlockInventory = new int[Enum.GetNames(typeof(BlockIndex)).Length];
        totalBlockInventory = new int[Enum.GetNames(typeof(BlockIndex)).Length];

        achievementsEarned = new bool[Enum.GetNames(typeof(Achievements.AcIds)).Length];
        GachievementsEarned = new bool[Enum.GetNames(typeof(Achievements.AcIds)).Length];
        achievementsEarned[(int)Achievements.AcIds.GETTHEBALL] = false;

        biomesUnlocked = new bool[Enum.GetNames(typeof(Biomes)).Length];
        // Restores the same starting unlocks the static constructor grants. The same holds for
        // Wood below, at level 1.
        biomesUnlocked[(int)Biomes.Plain] = true;

        legacyRelicLevels = new int[4];
        
        pickaxeLevels = new int[Enum.GetNames(typeof(Pickaxe)).Length];
        pickaxeLevels[(int)Pickaxe.Wood] = 1;
        pickaxesUnlocked = new bool[Enum.GetNames(typeof(Pickaxe)).Length];
        pickaxesUnlocked[(int)Pickaxe.Wood] = true;

        ppsEquipmentLevels = new int[Enum.GetNames(typeof(PPSEquipment)).Length];
        ppsCompanionLevels = new int[Enum.GetNames(typeof(PPSCompanion)).Length];
        seasonalItemLevels = new int[Enum.GetNames(typeof(SeasonalItem)).Length];
        chestTreasures = new bool[Enum.GetNames(typeof(ChestTreasure)).Length];
        seasonalTreasures = new bool[Enum.GetNames(typeof(SeasonalTreasure)).Length];
        easterUIEggsCollected = new bool[Enum.GetNames(typeof(EasterEggUILocations)).Length];


        biomeItems = new int[Enum.GetNames(typeof(BiomeItem)).Length];
        rareKeyLevels = new bool[Enum.GetNames(typeof(RareKey)).Length];

        skillLevels = new int[Enum.GetNames(typeof(SkillType)).Length];
        skillTreePrestigeLevels = new int[Enum.GetNames(typeof(SkillTree)).Length];

        segmentsChecked = new DateTime();
        statsPushed = new DateTime();

        // A reset counts as a new first launch. Clearing _userID directly skips the getter, so the
        // next read after a successful load mints a new id.
        firstLaunchDate = UnbiasedTime.Instance.UtcNow();
        _userID = string.Empty;
        specialEventList = string.Empty;
        Damage.UpdateCurrentStats();
        CustomID = string.Empty;

        // Reset Chest controller
        ChestController.instance.ResetData();

        // Reset chest discover controller
        ChestDiscoverController.instance.LoadFromSave(0); 

        ArtifactController.instance.ResetAll();

        // Reset ability slot count
        AbilityController.ResetAll();

		// Recomputes PPS and its text from the empty arrays and raises PPSChangeEvent if the value
		// dropped.
		updatePPS();
	}
    /// <summary>
    /// Performs a prestige. Block arrays are reset and ender pearls awarded according to the
    /// prestige level, only Plain stays unlocked, pickaxe power progression restarts and the screen
    /// returns to the default view in Plain.
    /// </summary>
    public static void ExecutePrestigeDataReset()
    {
        FurnaceController.Instance.CancelOps();
        // Runs after furnace operations are cancelled, so nothing keeps processing blocks from the
        // arrays being reset.
        PrestigeController.BlockArrayReset();

        /* Reset chests, abilities and other items left in depreciation list from Prestige III */

        EnderPearls.Award(PrestigeController.EnderPearlsPerPrestige);

        /*Lock wood field, remove plains ender chest, increasing level 10 blocks..*/
        biomesUnlocked = new bool[System.Enum.GetNames(typeof(Biomes)).Length];
        // Plain is the only biome left unlocked, and the prestige ends in Plain further down.
        biomesUnlocked[(int)Biomes.Plain] = true;
        PickaxePowerController.ResetProgressionAndPower();
        // PPS is recomputed right after biomes are relocked, before the pickaxe and damage stats
        // are refreshed.
        updatePPS();

        //throw wood blocks

        if (PrestigeController.Level == 1)
        {
            // On the first prestige the player gets one Wood block, Wood becomes the active
            // pickaxe and the upgrade tutorial starts.
            AddBlockToInventory(BlockIndex.Wood, 1);
            PickaxeGO_Controller.setActivePickaxe(Pickaxe.Wood, true, false, false);
            PickaxeUpgradeTutorial.CreateTutorial();
        }
        else
        {
            // On later prestiges Wood is made active and then replaced by Endstone.
            PickaxeGO_Controller.setActivePickaxe(Pickaxe.Wood, false, false, false);
            PickaxeGO_Controller.setActivePickaxe(Pickaxe.Endstone, true, false, false);
        }
        
        
        Damage.UpdateCurrentStats();

        // Called with only the biome, so the remaining SetBiome parameters take their defaults
        // here, unlike the reset path.
        BiomeController.SetBiome(Biomes.Plain);

        UIScreenManager.Instance.BackToRoot();
        ResourceManager.mainGUI.returnToDefaultGUI();

        // Logs the new prestige level together with the pearl amount for that level.
        Analytics.LogPrestige(PrestigeController.Level, PrestigeController.EnderPearlsPerPrestige);
    }

    /// <summary>
    /// Chooses StoragePath. It collects the persistent path and, on Android, the app's internal and
    /// external files directories. When several of them hold save files named pc*, it keeps the one
    /// whose newest readable save has the most total picks. It then deletes the pc* files from the
    /// others, and any failure falls back to the persistent path.
    /// </summary>
    public static void InitPath()
    {
        string datapath = "";
        string externalPath = "";

        List<string> listofpath = new List<string>();
        // The persistent path is always a candidate. Where the JNI calls below throw, as off
        // Android, the empty catch leaves it as the only candidate.
        listofpath.Add(Application.persistentDataPath);

        try
        {
            // Looks up ContextWrapper.getFilesDir and getExternalFilesDir through JNI, then calls
            // them on the current Unity activity.
            IntPtr contextWrapper = AndroidJNI.FindClass("android/content/ContextWrapper");
            IntPtr getFilesDirMethodID = AndroidJNIHelper.GetMethodID(contextWrapper, "getFilesDir", "()Ljava/io/File;");
            IntPtr getExtFilesDirMethodID = AndroidJNIHelper.GetMethodID(contextWrapper, "getExternalFilesDir", "(Ljava/lang/String;)Ljava/io/File;");

            using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Passing null to getExternalFilesDir asks Android for the app's top-level
                // external files directory rather than a typed subfolder.
                jvalue[] param = AndroidJNIHelper.CreateJNIArgArray(new object[1] { null });

                IntPtr getFilesDirMethodResult = AndroidJNI.CallObjectMethod(activity.GetRawObject(), getFilesDirMethodID, new jvalue[0]);
                IntPtr getExtFilesDirMethodResult = AndroidJNI.CallObjectMethod(activity.GetRawObject(), getExtFilesDirMethodID, param);

                IntPtr classFile = AndroidJNI.FindClass("java/io/File");
                IntPtr getAbsolutePathMethodID = AndroidJNIHelper.GetMethodID(classFile, "getAbsolutePath", "()Ljava/lang/String;");

                // StoragePath and datapath both receive the internal files path here. The second
                // try block below overwrites StoragePath with its own choice.
                StoragePath = AndroidJNI.CallStringMethod(getFilesDirMethodResult, getAbsolutePathMethodID, new jvalue[0]);
                externalPath = AndroidJNI.CallStringMethod(getExtFilesDirMethodResult, getAbsolutePathMethodID, new jvalue[0]);
                datapath = AndroidJNI.CallStringMethod(getFilesDirMethodResult, getAbsolutePathMethodID, new jvalue[0]);
            }


            // Contains skips paths already in the list, so a directory equal to the persistent
            // path is not counted twice.
            if (!listofpath.Contains(externalPath))
                listofpath.Add(externalPath);

            if (!listofpath.Contains(datapath))
                listofpath.Add(datapath);
        }
        catch (Exception)
        {
            
        }

        try
        {
            Dictionary<string, KeyValuePair<string, double>> newestSaveByPath = new Dictionary<string, KeyValuePair<string, double>>();
            // With a single candidate there is nothing to compare, and no files are read or
            // deleted.
            if (listofpath.Count == 1)
            {
                StoragePath = listofpath[0];
            }
            else if (listofpath.Count == 0)
            {
                StoragePath = Application.persistentDataPath;
            }
            else
            {
                //special case where data is saved once on external and once in data. Why Android .. why..
                if (listofpath.Count == 2)
                {
                    // With exactly two candidates, a directory that holds saves while the other
                    // holds none is taken at once. The return skips the comparison and the
                    // deletion below.
                    DirectoryInfo dir0 = new DirectoryInfo(listofpath[0]);
                    DirectoryInfo dir1 = new DirectoryInfo(listofpath[1]);

                    FileInfo[] info0 = dir0.GetFiles("pc*");
                    FileInfo[] info1 = dir1.GetFiles("pc*");

                    if (info1.Length == 0 && info0.Length > 0)
                    {
                        StoragePath = listofpath[0];
                        return;
                    }

                    if (info0.Length == 0 && info1.Length > 0)
                    {
                        StoragePath = listofpath[1];
                        return;
                    }
                }

                // The general case: each directory with pc* files adds one entry to
                // newestSaveByPath. Directories without such files are skipped.
                for (int i = 0; i < listofpath.Count; i++)
                {
                    DirectoryInfo dir = new DirectoryInfo(listofpath[i]);
                    FileInfo[] info = dir.GetFiles("pc*");
                    if (info.Length == 0)
                        continue;


                    //Order them by last modified
                    Array.Sort(info, (f1, f2) =>  f2.LastWriteTimeUtc.CompareTo(f1.LastWriteTimeUtc));

                    // Files are sorted newest first. The first one that loads decides that
                    // directory's pick total; files that fail to load are passed over, and a
                    // directory where none load adds no entry.
                    for (int a = 0; a < info.Length; a++)
                    {
                        EncryptPrefs item = EncryptPrefs.LoadSingleFileFromDisk(info[a].FullName);
                        if (item != null)
                        {
                            newestSaveByPath.Add(listofpath[i], new KeyValuePair<string, double>(info[a].FullName, item.totalPicks));
                            break;
                        }
                    }
                }

                // No readable save in any directory falls back to the persistent path and deletes
                // nothing.
                if (newestSaveByPath.Count == 0)
                {
                    StoragePath = Application.persistentDataPath;
                }
                else
                {
                    List<string> keyList = newestSaveByPath.Keys.ToList();

                    // Keeps the entry with the highest totalPicks. Because the comparison is
                    // strictly greater, an equal total does not replace the entry already held.
                    // For example, totals of 500 and 12000 pick the second directory.
                    KeyValuePair<string, double> topPicks = new KeyValuePair<string, double>(keyList[0], newestSaveByPath[keyList[0]].Value);
                    
                    for (int i=1; i < keyList.Count; i++)
                    {
                        if (newestSaveByPath[keyList[i]].Value > topPicks.Value)
                        {
                            topPicks = new KeyValuePair<string, double>(keyList[i], newestSaveByPath[keyList[i]].Value);
                        }
                    }

                    StoragePath = topPicks.Key;

                    //Clean up the file system for now until we figure out a better way
                    for (int i = 0; i < listofpath.Count; i++)
                    {
                        // Deletes every pc* file outside the chosen directory. This cannot be
                        // undone, and it runs only after a winner was found.
                        if (StoragePath != listofpath[i])
                        {
                            DirectoryInfo dir = new DirectoryInfo(listofpath[i]);
                            FileInfo[] info = dir.GetFiles("pc*");
                            for (int a = 0; a < info.Length; a++)
                            {
                                File.Delete(info[a].FullName);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
            // Any exception, including one thrown part-way through the deletion loop, sets the
            // persistent path as the storage path.
            StoragePath = Application.persistentDataPath;
        }

    }
	
	/***
	 * Helper data Methods
	 ***/
	public static void updatePPS(){
		//go through all of our levels and build up PPS
		double upgradePPS = 0.0;
		// Builds picksPS in two layers. Base PPS is equipment plus biome items, companions and
		// seasonal items, each group boosted by its own positive percent stat. A multiplier is
		// then built from chest treasures, seasonal treasures and the overall percent stat.
		// Example: base 100, treasure strengths summing to 0.5 and overall 20% give 100 +
		// round(100 × 0.7, 2) = 170.
		double achievementPPS = 0.0;
        
        double ppsItems = 0;
        double ppsArmor = 0.0;
        double ppsWeapon = 0.0;
        for (int i = 0; i < ppsEquipmentLevels.Length; i++)
        {
            // Equipment indices below PPSArmorWeaponSplit count as armour and the rest as weapons,
            // so each half gets its own percent bonus.
            if (i < PPSGear.PPSArmorWeaponSplit)
            {
                ppsArmor += PPSGear.GetPPSrateForItem((PPSEquipment)i, ppsEquipmentLevels[i]);
            }
            else
            {
                ppsWeapon += PPSGear.GetPPSrateForItem((PPSEquipment)i, ppsEquipmentLevels[i]);
            }
        }

        // A percent stat applies only when it is positive. For example, 25 turns an armour total
        // of 40 into 40 × 1.25 = 50.
        if (StatController.CalculatedStats[Stat.ArmorPPSPercent] > 0)
        {
            ppsArmor = ppsArmor * (1 + StatController.CalculatedStats[Stat.ArmorPPSPercent] * 0.01f);
        }
        if (StatController.CalculatedStats[Stat.WeaponPPSPercent] > 0)
        {
            ppsWeapon = ppsWeapon * (1 + StatController.CalculatedStats[Stat.WeaponPPSPercent] * 0.01f);
        }

        ppsItems = ppsItems + ppsArmor + ppsWeapon;

        double ppsBiomeItems = 0.0;
        for (int i = 0; i < biomeItems.Length; i++)
        {
            ppsBiomeItems += PPSBiomeItems.GetPPSrateForItem((BiomeItem)i, biomeItems[i]);
        }

        if (StatController.CalculatedStats[Stat.BiomeItemPPSPercent] > 0)
        {
            ppsBiomeItems = ppsBiomeItems * (1 + StatController.CalculatedStats[Stat.BiomeItemPPSPercent] * 0.01f);
        }
        // Biome items, companions and seasonal items all add into achievementPPS. Together with
        // ppsItems this forms the flat base.
        achievementPPS = achievementPPS + ppsBiomeItems;

        double ppsCompanions = 0.0;
        for (int i = 0; i < ppsCompanionLevels.Length; i++)
        {
            if (ppsCompanionLevels[i] > 0)
            {
                // Companion strength is multiplied by the number owned. Counts of zero are
                // skipped.
                ppsCompanions += Struts.getPPSCompanionStrength((PPSCompanion)i) * ppsCompanionLevels[i];
            }
        }
        
        if (StatController.CalculatedStats[Stat.CompanionPPSPercent] > 0)
        {
            ppsCompanions = ppsCompanions * (1 + StatController.CalculatedStats[Stat.CompanionPPSPercent] * 0.01f);
        }
        achievementPPS = achievementPPS + ppsCompanions;

        for (int i = 0; i < seasonalItemLevels.Length; i++)
        {
            if (seasonalItemLevels[i] > 0)
            {
                achievementPPS = achievementPPS + SeasonalGear.GetSeasonalItemStrength((SeasonalItem)i) * seasonalItemLevels[i];
            }
        }
        
        // Treasure strengths add to upgradePPS, which scales the base instead of adding to it. One
        // treasure of strength 0.1 is worth +10% of base PPS.
        double ppsTreasures = 0.0;
        for (int i = 0; i < chestTreasures.Length; i++)
        {
            if (chestTreasures[i])
            {
                ppsTreasures = ppsTreasures + Struts.getTreasureStrength((ChestTreasure)i);
            }
        }
        
        if (StatController.CalculatedStats[Stat.TreasurePPSPercent] > 0)
        {
            ppsTreasures = ppsTreasures * (1 + StatController.CalculatedStats[Stat.TreasurePPSPercent] * 0.01f);
        }
        upgradePPS += ppsTreasures;

        for (int i = 0; i < seasonalTreasures.Length; i++)
        {
            if (seasonalTreasures[i])
            {
                upgradePPS += SeasonalGear.GetSeasonalTreasureStrength((SeasonalTreasure)i);
            }
        }

        if (StatController.CalculatedStats[Stat.OverallPPSPercent] > 0)
        {
            // The overall percent joins the multiplier as a fraction: a stat of 20 adds 0.2.
            upgradePPS += StatController.CalculatedStats[Stat.OverallPPSPercent] * 0.01f;
        }
		
		double newPPS = achievementPPS + ppsItems;
		// Only the bonus part is rounded, to two decimal places. The base keeps its full
		// precision.
		newPPS = newPPS + System.Math.Round(newPPS * upgradePPS, 2);
		
		//If PPS changes, signal for UI to update
		if(picksPS != newPPS){
			picksPS = newPPS;
			if(PPSChangeEvent!= null)
				PPSChangeEvent();
		}

        Damage.UpdateCurrentStats();
		
		//recalc textString
		string addOnStr = string.Empty;
		// Takes the first decimal digit by truncation. For 12.37 PPS, 123.7 − 120 = 3.7 truncates
		// to 3 and gives ".3 pps"; for 12.04 the digit is 0, so only " pps" is appended.
		int remainder = (int)(10*picksPS - 10*System.Math.Truncate(picksPS));
		if(remainder > 0)
		{
			addOnStr = "." + remainder.ToString();
		}
		addOnStr += " pps";
		picksPStext = GUIUtil.SuffixifyDoubleWithComma(picksPS) + addOnStr;

        // Drop chances follow the new counts right away. The snowflake chance is touched only
        // while its season is active.
        recalculateDropChance(ItemType.Companion, (int)PPSCompanion.Bone, ref BONE_CHANCE_WOLFPPS, BASE_BONE_CHANCE_WOLFPPS);
        if (ACTIVE_SEASON == SpecialEvent.Winter || ACTIVE_SEASON == SpecialEvent.NewYear)
        {
            recalculateDropChance(ItemType.SeasonalItem, (int)SeasonalItem.Snowflake, ref SNOWFLAKE_CHANCE_SNOWFLAKEPPS, BASE_SNOWFLAKE_CHANCE_SNOWFLAKEPPS);
        }
        
        // Idle damage and the PPS achievements are refreshed last, from the final picksPS.
        IdleDamageController.RecalcIdleDamage();

        //Achievements
        Achievements.PPSUnlock(picksPS);		
	}

    public static void InitStructData()
    {
        // Only delegates to InitGearData, which rebuilds the gear store list.
        InitGearData();
    }

    /// <summary>
    /// Fills GearStoreItemList in display order: equipment not yet at its final level, then every
    /// biome item for every biome index whether unlocked or not, then seasonal treasures in a fixed
    /// hand-picked order, then one entry per store powerup.
    /// </summary>
    private static void InitGearData()
    {
        //Init normal store items
        GearStoreItemList = new List<GearStoreItem>();

        //Init general PPS/comps/seasonal
        for (int i = 0; i < ppsEquipmentLevels.Length; i++)
        {
            // Equipment already at its final level gets no store entry.
            if (ppsEquipmentLevels[i] < PPSGear.FinalLevelForItem((PPSEquipment)i))
            {
                GearStoreItemList.Add(new GearStoreItem(ItemType.Equipment, i));
            }
        }

        for (int i = 0; i < biomesUnlocked.Length; i++)
        {
            List<int> indexesForBiome = PPSBiomeItems.GetIntIndexesForBiome((Biomes)i);
            foreach (int index in indexesForBiome)
            {
                GearStoreItemList.Add(new GearStoreItem(ItemType.BiomeSpecific, index));
            }
        }

        //Oh the sorting is so annoying
        GearStoreItemList.Add(new GearStoreItem(ItemType.SeasonalTreasure, 5));
        GearStoreItemList.Add(new GearStoreItem(ItemType.SeasonalTreasure, 8));
        GearStoreItemList.Add(new GearStoreItem(ItemType.SeasonalTreasure, 4));
        GearStoreItemList.Add(new GearStoreItem(ItemType.SeasonalTreasure, 9));
        GearStoreItemList.Add(new GearStoreItem(ItemType.SeasonalTreasure, 10));
        GearStoreItemList.Add(new GearStoreItem(ItemType.SeasonalTreasure, 0));
        GearStoreItemList.Add(new GearStoreItem(ItemType.SeasonalTreasure, 13));
        GearStoreItemList.Add(new GearStoreItem(ItemType.SeasonalTreasure, 14));
        GearStoreItemList.Add(new GearStoreItem(ItemType.SeasonalTreasure, 12));
        GearStoreItemList.Add(new GearStoreItem(ItemType.SeasonalTreasure, 11));
        GearStoreItemList.Add(new GearStoreItem(ItemType.SeasonalTreasure, 15));
        GearStoreItemList.Add(new GearStoreItem(ItemType.SeasonalTreasure, 16));
        GearStoreItemList.Add(new GearStoreItem(ItemType.SeasonalTreasure, 17));
        GearStoreItemList.Add(new GearStoreItem(ItemType.SeasonalTreasure, 1));

        for (int i = 0; i < Enum.GetValues(typeof(StorePowerups)).Length; i++)
        {
            GearStoreItemList.Add(new GearStoreItem(ItemType.StorePowerup, i));
        }

        //setup original index's
        for (int i = 0; i < GearStoreItemList.Count; i++)
        {
            GearStoreItemList[i].originalListIndex = i;
        }
    }

    /// <summary>
    /// Updates globalChance, passed by reference, from the number of the given companion or
    /// seasonal item owned. Other item types leave the count at 0, which leaves the chance
    /// unchanged.
    /// </summary>
    public static void recalculateDropChance(ItemType type, int index, ref double globalChance, double baseChance)
    {
        int quant = 0;
        if (type == ItemType.Companion)
        {
            quant = ppsCompanionLevels[index];
        }
        else if (type == ItemType.SeasonalItem)
        {
            quant = seasonalItemLevels[index];
        }

        if (quant > 0)
        {
            // The drop chance is e^(-0.05*quant - 5.3). With one companion that is e^-5.35 ≈
            // 0.00475, and with 10 it is e^-5.8 ≈ 0.0030. If quant is 0, globalChance is left as
            // it was.
            double exponent = -0.05 * quant - 5.3;
            globalChance = System.Math.Pow(System.Math.E, exponent);
            // A result above baseChance is set to zero rather than clamped to the base. With the
            // current formula a single item already gives about 0.00475, under the bone base of
            // 0.005.
            if (globalChance > baseChance)
            {
                globalChance = 0;
            }

            if (globalChance < 0)
            {
                globalChance = 0;
            }
        }
    }

    /// <summary>
    /// Biome gravity wins whenever it differs from GRAVITY_CONSTANT. Otherwise a differing pickaxe
    /// gravity applies, and otherwise the constant. GravityChanged fires on every call, even when
    /// nothing changed.
    /// </summary>
    public static void UpdateGravity()
    {
        float gravity = CurrentBiomeGravity;
        if (CurrentBiomeGravity != GameData.GRAVITY_CONSTANT)
        {
            gravity = CurrentBiomeGravity;
        }
        else if (CurrentPickaxeGravity != GameData.GRAVITY_CONSTANT)
        {
            gravity = CurrentPickaxeGravity;
        }

        CurrentGravity = gravity;

        if (GravityChanged != null)
            GravityChanged();
    }

	/***
	 * Backend GUI attempts For Spending / Acquiring
	 ***/

    public static bool AttemptToSpendCurrency(ItemCost iCost, string itemName)
    {
        // Succeeds only when the full cost can be paid. Runic costs are checked and paid through
        // RunicDust, and any other currency through the block inventory.
        int checkValue = activeBlockInventory[(int)iCost.currencyBlock];

        if (iCost.currencyBlock == BlockIndex.Runic)
        {
            // Runic is held by RunicDust, not in the block array, so the block slot read above is
            // replaced by RunicDust's count.
            checkValue = RunicDust.GetCount();
        }

        if (checkValue >= iCost.cost)
        {
			if (iCost.currencyBlock == BlockIndex.Runic)
            {
                // Returns RunicDust's own result, so a refused Spend still reports failure after
                // the count check passed.
                return RunicDust.Spend(iCost.cost, itemName);
            }
            else
            {
				// The count check above means this removal never needs its clamp at zero.
				RemoveBlockFromInventory(iCost.currencyBlock, iCost.cost);
            }
            
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Unlocks a locked pickaxe for a block or runic cost and saves to the cloud. It refuses while
    /// pickaxe power is active, after sending the UI back to its root view.
    /// </summary>
    public static bool purchasePickaxeWithBlock(Pickaxe newPick, ItemCost iCost)
    {
        if (PickaxePowerController.IsActive)
        {
            UIScreenManager.Instance.BackToRoot();
            UISimplePopup.CreatePopup("UI_POPUP/PICKAXE_POWER_ACTIVE_TITLE", "UI_POPUP/PICKAXE_POWER_ACTIVE_BODY");
            ResourceManager.mainGUI.returnToDefaultGUI();
            return false;
        }

        // Because of the short-circuit, nothing is spent for an already unlocked pickaxe, and that
        // case also plays the insufficient-funds sound.
        if (PickaxeController.IsLocked(newPick) && AttemptToSpendCurrency(iCost, newPick.ToString()))
        {
            PickaxeController.UnlockPickaxe(newPick);
            PickaxeSpinInAnimation(newPick);
            Analytics.LogPickaxeUnlock(newPick, "block_purchase");

            // Only the success path saves to the cloud.
            PFCloudSave.AttemptSave();
            return true;
        }
        else
        {
            AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds);
            return false;
        }
    }

    /// <summary>
    /// Raises a pickaxe's level by one when PickaxeController allows it. The cost currency and
    /// amount come from PickaxeController rather than from the caller.
    /// </summary>
    public static bool upgradePickaxeWithBlock(Pickaxe pick)
    {
        if (PickaxePowerController.IsActive)
        {
            UIScreenManager.Instance.BackToRoot();
            UISimplePopup.CreatePopup("UI_POPUP/PICKAXE_POWER_ACTIVE_TITLE", "UI_POPUP/PICKAXE_POWER_ACTIVE_BODY");
            ResourceManager.mainGUI.returnToDefaultGUI();
            return false;
        }

        if (PickaxeController.IsUpgradableNow(pick))
        {
            BlockIndex blockCostType = PickaxeController.GetPurchaseBlock(pick);
            int blockCostVal = PickaxeController.GetBlockCost(pick);
            // The name logs the level being bought: an Iron pickaxe at level 3 gives "Iron:4".
            string itemName = pick.ToString() + ":" + (PickaxeController.GetLevel(pick) + 1);

            if (AttemptToSpendCurrency(new ItemCost(blockCostType, blockCostVal), itemName))
            {
                PickaxeController.UpgradePickaxe(pick);
                PickaxeScript.Instance.UpgradeSpin();
                Analytics.LogPickaxeUpgrade(pick, PickaxeController.GetLevel(pick), "block_purchase");

                PFCloudSave.AttemptSave();
                return true;
            }
        }

        // Reached both when the pickaxe cannot be upgraded now and when payment failed, so both
        // cases play the insufficient-funds sound.
        AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds);
        return false;
    }

    /// <summary>
    /// Returns the UI to the default view, plays the unlock sounds and spin-out animation, reports
    /// the unlock to achievements and restarts pickaxe power progression.
    /// </summary>
    public static void PickaxeSpinInAnimation(Pickaxe newPick)
    {
        ResourceManager.mainGUI.returnToDefaultGUI();
        UIScreenManager.Instance.BackToRoot();
        AudioManager.Play(ResourceManager.AudioLabel.PreUpgradePick);
        AudioManager.Play(ResourceManager.AudioLabel.UpgradePick);

        PickaxeScript.Instance.UnlockSpinOut(newPick);

        Achievements.PickaxeUnlock(newPick);
        PickaxePowerController.ResetProgressionAndPower();
    }

    /// <summary>
    /// InstantMob is available only with no mob active, CooldownRefresh always and LeafFall only
    /// during Harvest. Any other powerup reports unavailable.
    /// </summary>
    public static bool StorePowerup_available(StorePowerups item)
    {
        switch (item)
        {
            case StorePowerups.InstantMob:
                return (!MobControllerNew.IsMobActive());

            case StorePowerups.CooldownRefresh:
                return true;

            case StorePowerups.LeafFall:
                return ACTIVE_SEASON == SpecialEvent.Harvest;

            default:
                return false;
        }
    }

    /// <summary>
    /// Checks availability and, for CooldownRefresh, that the refresh would do something, before
    /// anything is spent. Each refusal shows its own popup and returns false without charging.
    /// </summary>
    public static bool attemptStorePowerupPurchase(StorePowerups item, ItemCost iCost)
    {
        if (!StorePowerup_available(item))
        {
            return false;
        }

        if (item == StorePowerups.CooldownRefresh)
        {
            
            if (PickaxePowerController.IsActive)
            {
                UISimplePopup.CreatePopup("UI_POPUP/PICKAXE_POWER_ACTIVE_TITLE", "UI_POPUP/PICKAXE_POWER_ACTIVE_BODY");
                return false;
            }

            // Refuses when no ability and no pickaxe power is cooling down, since there would be
            // nothing to refresh.
            if (!AbilityController.AnyAbilityOnCooldown()
                && PickaxePowerController.CurrentPowerState != PickaxePowerController.PowerState.Cooldown)
            {
                UISimplePopup.CreatePopup("UI_POPUP/NO_COOLDOWNS_TITLE", "UI_POPUP/NO_COOLDOWNS_BODY");
                return false;
            }

            // Refuses while any equipped ability is in use.
            for (int i = 0; i < AbilityController.AbilitiesEquipped.Length; ++i)
            {
                if (AbilityController.AbilitiesEquipped[i] != null && AbilityController.AbilitiesEquipped[i].CurrentAbilityState == Ability.AbilityState.InUse)
                {
                    UISimplePopup.CreatePopup("UI_POPUP/ABILITY_ACTIVE_TITLE", "UI_POPUP/ABILITY_ACTIVE_BODY");
                    return false;
                }
            }

        }

        // Spending comes after every precondition, so a refused purchase costs nothing.
        if (AttemptToSpendCurrency(iCost, item.ToString()))
        {
            StorePowerup_Purchase(item);
            AudioManager.Play(ResourceManager.AudioLabel.ChestItemSpecial);
            UIScreenManager.Instance.BackToRoot();
            return true;
        }
        {
            // The braced block has no else keyword but runs only when spending failed, because the
            // success branch returns.
            AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds);
            return false;
        }
    }

    /// <summary>
    /// Applies a bought powerup. CooldownRefresh clears ability cooldowns and marks pickaxe power's
    /// cooldown complete, InstantMob summons a store mob and LeafFall summons five Leaf mobs.
    /// </summary>
    public static void StorePowerup_Purchase(StorePowerups item)
    {
        switch (item)
        {
            case StorePowerups.CooldownRefresh:
                AudioManager.Play(ResourceManager.AudioLabel.RefreshCooldowns);
                AbilityController.RefreshAllCooldowns();
                PickaxePowerController.SetState(PickaxePowerController.PowerState.CooldownComplete);
                break;

            case StorePowerups.InstantMob:
                UIScreenManager.Instance.BackToRoot();
                ResourceManager.mainGUI.returnToDefaultGUI();
                MobControllerNew.Instance.SummonMobFromStore();
                break;
            case StorePowerups.LeafFall:
                UIScreenManager.Instance.BackToRoot();
                ResourceManager.mainGUI.returnToDefaultGUI();
                MobControllerNew.SummonMob(MobType.Leaf, 5, true);
                break;
        }
    }

    /// <summary>
    /// Opens the chest without charging anything and always reports success.
    /// </summary>
    public static bool AwardIAPChest(ChestSize size)
    {
        ChestController.instance.StartChestOpen(size, false);
        return true;
    }

    /// <summary>
    /// Only the three premium sizes have a runic cost and an item name. Any other size keeps cost
    /// at -1 and returns false without spending.
    /// </summary>
    public static bool PurchaseIAPChest(ChestSize size)
    {
        int cost = -1;
        string itemName = string.Empty;
        switch (size)
        {
            case ChestSize.gold_premium:
                cost = GameBalance.gameBalance.GoldPremiumChestCost;
                itemName = "lg-chest";
            break;
            case ChestSize.diamond_premium:
                cost = GameBalance.gameBalance.DiamondPremiumChestCost;
                itemName = "mag-chest";
                break;
            case ChestSize.supermagical_premium:
                cost = GameBalance.gameBalance.SuperMagicalPremiumChestCost;
                itemName = "supmag-chest";
                break;
        }

        if (cost != -1 && !string.IsNullOrEmpty(itemName))
        {
            // The chest opens only when RunicDust accepts the payment.
            if (RunicDust.Spend(cost, itemName))
            {
                ChestController.instance.StartChestOpen(size, false);
                return true;
            }
            return false;       
        }
        return false;
    }
	
    /// <summary>
    /// Grants the runic amount for the purchase, plays feedback, adds an inventory pop after 7.5
    /// seconds and forces a cloud save.
    /// </summary>
    public static void IAP_Purchase(IAP iap)
    {
        RunicDust.Award(Struts.RunicRewardForIAP(iap), RunicDust.RunicRewardOrigins.IAP);

		AudioManager.Play(ResourceManager.AudioLabel.IAPBuy);
		// At quality 0 a plain indicator is shown instead of the particle effect.
		if (gfxQualitySetting == 0)
		{
			ResourceManager.imagePulse.showIndicator(Resources.Load<Texture2D>("Textures/GUI/RunicPile"));
		}
		else
		{
			GameObject particle = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/RunicPurchased") as GameObject);
			RunicPurchasedParticleSystem beam = particle.GetComponent<RunicPurchasedParticleSystem>();
			beam.StartRunicFlow(iap);
			// The particle object is destroyed after ten seconds, which is longer than the
			// 7.5-second pop delay below.
			UnityEngine.Object.Destroy(particle, 10.0f);
		}

            GameLogic.Instance.StartCoroutineWithDelay(() => {
                ResourceManager.inventoryPop.AddPop(Resources.Load<Texture2D>("Textures/GUI/RunicPile"), 1, true);
            }, 7.5f);
        PFCloudSave.ForceSave();
	}
    

    //return true if purchase can be made, false if insufficient funds.
	public static bool upgradePPSItem(PPSEquipment itemToUpgrade, ItemCost iCost)
	{
        // Refuses without charging once the item is at its final level. Otherwise it pays, raises
        // the level by one and recomputes PPS.
        if (ppsEquipmentLevels[(int)itemToUpgrade] >= PPSGear.FinalLevelForItem(itemToUpgrade))
        {
            return false;
        }
        // Names the level being bought, such as "Helmet:5" for an item at level 4, using the enum
        // name.
        string itemName = itemToUpgrade + ":" + (ppsEquipmentLevels[(int)itemToUpgrade] + 1);

		if (AttemptToSpendCurrency(iCost, itemName))
		{
			ppsEquipmentLevels[(int)itemToUpgrade]++;
			AudioManager.Play(ResourceManager.AudioLabel.PPSGearBuy);
			updatePPS();
            Analytics.LogGearUnlock(itemToUpgrade, ppsEquipmentLevels[(int)itemToUpgrade]);
			return true;
		}
		else
		{
			AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds);
			return false;
		}
	}
	
	/// <summary>
	/// Adds one to the companion count and recomputes PPS. There is no upper bound check.
	/// </summary>
	public static void AwardUnlockablePPSItem(PPSCompanion item)
    {
		ppsCompanionLevels[(int)item]++;
		updatePPS();
	}
	public static void AwardUnlockableSeasonalItem(SeasonalItem item)
    {
        seasonalItemLevels[(int)item]++;
		updatePPS();
	}

    /***
     * Generic methods for block manipulation
     * */
    
	public static void AddBlockToInventory(BlockIndex block, int numOfBlocks = 1, bool broken = false)
    {
        // Active and total counts grow together. Spending later lowers only the active count.
        activeBlockInventory[(int)block] += numOfBlocks;
        totalBlockInventory[(int)block] += numOfBlocks;
        if (BlockAddedEvent != null)
        {
            BlockAddedEvent(block, numOfBlocks);
        }
        // The lifetime record always grows by the full amount. The broken-blocks record grows by
        // one per call, however many blocks were added.
        RecordsController.AddToRecord(Record.LifetimeBlocks, (double)numOfBlocks);
		if (broken)
		{
			RecordsController.IncrementRecord(Record.LifetimeBlocksBroken);
		}
    }

    /// <summary>
    /// Lowers only the active count and clamps it at zero, so the total stays a lifetime figure.
    /// </summary>
    public static void RemoveBlockFromInventory(BlockIndex block, int numOfBlocks = 1)
    {
        activeBlockInventory[(int)block] -= numOfBlocks;

        if (activeBlockInventory[(int)block] < 0)
        {
            activeBlockInventory[(int)block] = 0;
        }
        if (OnBlockSpentEvent != null)
            OnBlockSpentEvent();
    }

    /***
     * Pick Point Methods
     ***/
	public static void EarnPicks(double newPicks)
    {
		// Zero and negative amounts are ignored, so neither the balance nor the lifetime record
		// can be lowered here.
		if(newPicks > 0)
        {
			currentPicks += newPicks;
            RecordsController.AddToRecord(Record.LifetimePicks, newPicks);
		}
	}
	
	public static void SpendPicks(double cost)
    {
		// Subtracts unconditionally. Any check that enough picks are held has to happen before the
		// call.
		currentPicks -= cost;
	}
	
    /// <summary>
    /// Handles a tap. A tap counts only if at least touchSpeedLimit_ms passed since the last
    /// accepted one, because rejected taps do not restart the stopwatch. With taps every 30 ms,
    /// those at 0, 60 and 120 ms count and those at 30 and 90 ms are dropped.
    /// </summary>
    public static void touchPick()
    {
        //Ability Potion crit still isn't twitchy because of touchlimitstopwatch
        if (touchLimitStopwatch.ElapsedMilliseconds < touchSpeedLimit_ms)
        {
            if (touchLimitStopwatch.ElapsedMilliseconds < 0)
            {
                touchLimitStopwatch.Reset();
                touchLimitStopwatch.Start();
            }
            return;
        }
        else
        {
            touchLimitStopwatch.Reset();
            touchLimitStopwatch.Start();
        }

        string newPickStr;
        double damageNumber;
        double addedPS;
        // Damage works out whether the hit is critical, how much block damage it does, how many
        // picks it adds and what string to show.
        bool isCrit = Damage.GetTapHitStats(out damageNumber, out addedPS, out newPickStr);

        // The block takes the damage before picks are credited and listeners are told.
        BlockLevelManager.Instance.BlockLevelHit(damageNumber);

        EarnPicks(addedPS);
		ResourceManager.GUI_pointsHUD.displayPickPlus(newPickStr, false, isCrit);
        if (TouchPickEvent != null)
        {
            TouchPickEvent(addedPS, newPickStr, isCrit, damageNumber);
        }

        RecordsController.IncrementRecord(Record.LifetimeTouches);
        if (isCrit)
            RecordsController.IncrementRecord(Record.LifetimeCriticals);
    }

    /// <summary>
    /// Credits the damage module's current special hit value and shows its prepared string. It
    /// records nothing and raises no event.
    /// </summary>
    public static void laserPick()
    {
        EarnPicks(Damage.currentPickHitSpecial);
        ResourceManager.GUI_pointsHUD.displayPickPlus(Damage.pickHitSpecialStr, false);
    }

    /// <summary>
    /// Same flow as touchPick but with swing stats and no rate limit. It shows the swing style and
    /// counts a true swing instead of a touch.
    /// </summary>
    public static void truePick()
    {
        string newPickStr;
        double damageNumber;
        double addedPS;
        bool isCrit = Damage.GetSwingStats(out damageNumber, out addedPS, out newPickStr);
        
        BlockLevelManager.Instance.BlockLevelHit(damageNumber);

		EarnPicks(addedPS);
		ResourceManager.GUI_pointsHUD.displayPickPlus(newPickStr, true, isCrit);
        if (SwingPickEvent != null)
        {
            SwingPickEvent(addedPS, newPickStr, isCrit, damageNumber);
        }
        RecordsController.IncrementRecord(Record.LifetimeTrueSwings);
        if (isCrit)
            RecordsController.IncrementRecord(Record.LifetimeCriticals);
    }
	
    /// <summary>
    /// Applies every reward in an opened chest, then recomputes PPS once before the chest is
    /// recorded and logged.
    /// </summary>
    public static void handleChestDrops(ChestDrops newChest)
    {
        //blocks
        for (int i = 0; i < newChest.generatedBlocks.Length; i++)
        {
            // Chest blocks go straight into the arrays, so BlockAddedEvent is not raised for them,
            // unlike AddBlockToInventory.
            activeBlockInventory[(int)newChest.generatedBlocks[i]] += newChest.blockQuantity[i];
            totalBlockInventory[(int)newChest.generatedBlocks[i]] += newChest.blockQuantity[i];
            RecordsController.AddToRecord(Record.LifetimeBlocks, (double)newChest.blockQuantity[i]);
         }

        // A chest grants a companion or a seasonal item, never both. When both are set, the
        // companion wins.
        if (newChest.genPPScompanion != null)
        {
            ppsCompanionLevels[(int)newChest.genPPScompanion]++;
        }
        else if (newChest.genSeasonalItem != null)
        {
            seasonalItemLevels[(int)newChest.genSeasonalItem]++;
            Achievements.EventSeason();
        }

        // Likewise, a chest treasure takes precedence over a seasonal treasure.
        if (newChest.genChestTreasure != null)
        {
            chestTreasures[(int)newChest.genChestTreasure] = true;
            if (newChest.genChestTreasure == ChestTreasure.TNT)
                Achievements.UnlockSpecial(Achievements.SpecialAchievementEvent.TNT);
        }
        else if (newChest.genSeasonalTreasure != null)
        {
            seasonalTreasures[(int)newChest.genSeasonalTreasure] = true;
            Achievements.EventSeason();
        }

        // Finding a pickaxe resets that chest size's pickaxe memory, and any other opening
        // increments it.
        if (newChest.genPickaxe != null)
        {
            PickaxeController.UnlockPickaxe((Pickaxe)newChest.genPickaxe);
            Achievements.PickaxeUnlock((Pickaxe)newChest.genPickaxe);
            Analytics.LogPickaxeUnlock((Pickaxe)newChest.genPickaxe, newChest.IsIAP ? "large_chest" : "small_chest");
            ChestMemory.instance.ResetPickaxeMemForChest(newChest.size);
        }
        else
        {
            ChestMemory.instance.IncrementPickaxeMemForChest(newChest.size);
        }

        if (newChest.runicDrop != null)
        {
            RunicDust.Award((int)newChest.runicDrop, RunicDust.RunicRewardOrigins.FreeChest);
        }

        if (newChest.genArtifacts != null)
        {
            for (int i = 0; i < newChest.genArtifacts.Length; ++i)
                ArtifactController.instance.AddNewArtifact(newChest.genArtifacts[i]);
        }

        //ability item
        for (int i = 0; i < newChest.abilityQuantity.Length; i++)
        {
            AbilityType type = newChest.generatedAbilities[i];
            Ability ability = AbilityController.AbilityCollection[type];
            ability.Quantity += newChest.abilityQuantity[i]; //ability quantity
        }

        // Specific seasonal drops are applied in addition to the single companion, item or
        // treasure above.
        for (int i = 0; i < newChest.specificSeasonalGearDrops.Length; i++)
        {
            ChestSeasonalGearDropData seasonalGear = newChest.specificSeasonalGearDrops[i];
            if (seasonalGear.isItem)
            {
                seasonalItemLevels[(int)seasonalGear.itemEnum]++;
                Achievements.EventSeason();
            }
            else
            {
                seasonalTreasures[(int)seasonalGear.treasureEnum] = true;
                Achievements.EventSeason();
            }

        }
            //update pps before charting it.

        updatePPS();
        // The chest count is raised after PPS is recomputed, and achievements receive the updated
        // total.
        RecordsController.IncrementRecord(Record.ChestsOpened);
        Achievements.EventChest(RecordsController.GetIntRecord(Record.ChestsOpened));
        Analytics.LogChestOpen(newChest);
    }

    //Taken from Old code base
	public static void OpenAppStore()
    {
        // Opens the store link for this platform family through URLController.
        URLController.OpenURL(GameData.GoogleRateURL);
	}

    public static string SupportURL()
    {
        // Fills the form placeholders with the operating system, the account id and the packed
        // version string. Spaces then become '+' so the values survive in the query string.
        return string.Format(SupportFormURL, SystemInfo.operatingSystem, playfabID, PackedAppVersion()).Replace(' ', '+');
    }

	//Feedback form
	public static string FeedbackURL()
	{
		return string.Format(FeedbackFormURL, SystemInfo.operatingSystem, playfabID, PackedAppVersion()).Replace(' ', '+');
	}


    //AppVersion:quality:IAP
    private static string PackedAppVersion()
    {
        // Version, graphics quality and a paid flag, joined by colons. With quality 2 and at least
        // one valid purchase recorded, the string ends in ":2:1".
        return (Fentetix.Common.AppVersion + ":" + gfxQualitySetting + ":" + (RecordsController.GetIntRecord(Record.IAPsPurchasedValid) > 0 ? "1" : "0") );
    }

	/// <summary>
	/// Does nothing once chest notifications are on. Otherwise the first call marks permission as
	/// requested and turns chest notifications on, and later calls change nothing.
	/// </summary>
	public static void CheckForNotifPrompt()
    {
		if (chestNotifEnabled) { return; }

		if (!pushNotifPermRequested)
		{
			pushNotifPermRequested = true;
			chestNotifEnabled = true;
		}
	}
    
	//Modifies global
	private static bool CheckForAMPPrompt ()
    {
		//amp code popup handling
		if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer) return false;
		// Needs at least two opened chests, Pond unlocked and no earlier prompt, and never applies
		// on iPhone. When shown, the popup is scheduled two seconds later and the flag stops it
		// from repeating.
		if (RecordsController.GetIntRecord(Record.ChestsOpened) < 2 || !biomesUnlocked[(int)Biomes.Pond] || ampCodesPromptShown) return false;
		ampCodesPromptShown = true;
        ResourceManager.PopupViewController.ShowPopupAfterDelay(new AMPPopup(), 2f);
		return true;
	}

    /******
     * Serialization/Deserialization Methods
     * ****/
	 
    public static void ProcessEvents()
    {
        // Shows the mandatory-update popup when required, then reads specialEventList. Every
        // unexpired event is applied through SetActiveEvent. The season is cleared if none of the
        // applied codes is a season, and seasonal item availability is rebuilt for whatever season
        // remains.
        if (updateRequired)
        {
            PFVersionCheck.ShowVersionPopup(true, "Now", "A required update to PickCrafter is now available. You must update to continue playing.");
        }

        // An empty list or "none" returns before the season reset and availability rebuild, so the
        // current season stays as it is.
        if (string.IsNullOrEmpty(specialEventList) || specialEventList == "none")
        {
            return;
        }
        else
        {
            // Clearing the list lets each code apply again on this pass.
            specialEventListProcessed.Clear();
            
            DateTime current = DateTime.UtcNow;

            //break up into individual enevts, then break up into name+expireTime
            string[] events = specialEventList.Split(',');
            Dictionary<string, string> eventDict = new Dictionary<string, string>();
            foreach (string eventTagValue in events)
            {
                // Entries without exactly one colon or with a non-digit end time are logged and
                // skipped, and the remaining entries still apply.
                string[] seasonDetail = eventTagValue.Split(':');
                if (seasonDetail.Length != 2)
                {
                    Analytics.LogError("ProcessEvents-malformed");
                    continue;
                }
                else if (!Fentetix.Common.IsDigitsOnly(seasonDetail[1]))
                {
                    Analytics.LogError("ProcessEvents-nondigits");
                    continue;
                }
                // Dictionary.Add throws if the same code appears twice in the list.
                eventDict.Add(seasonDetail[0], seasonDetail[1]);
            }

            foreach (string eventTag in eventDict.Keys)
            {
                long currentUnixTime = Fentetix.Common.ToUnixTime(current);
                // The end time is parsed as Unix seconds. Codes whose end time is not later than
                // now are ignored.
                long eventEndUnixTime = Int64.Parse(eventDict[eventTag]);
                if (eventEndUnixTime > currentUnixTime)
                {
                    TimeSpan daysLeft = Fentetix.Common.FromUnixTime(eventEndUnixTime).Subtract(current);
                    // Convert.ToInt32 rounds to the nearest whole number, with halves going to the
                    // even number, so 4.6 days left counts as 5 and 4.4 as 4.
                    int remainingDays = Convert.ToInt32(daysLeft.TotalDays);
                    bool showExpireModal = false;
                    // The expiry modal shows only at exactly 10 days and from 5 down to 1, and
                    // only once per count.
                    if (eventExpiringModalDayShown != remainingDays && remainingDays <= 10 && remainingDays >= 1)
                    {
                        if (remainingDays == 10 
                            || remainingDays <= 5 && remainingDays >= 1)                
                        {
                            showExpireModal = true;
                            eventExpiringModalDayShown = remainingDays;
                        }
                    }
                    SetActiveEvent(eventTag, showExpireModal, remainingDays);
                }
            }

            // Clears a season only when a season is active and no code from
            // EventController.SEASON_LIST was applied on this pass.
            if (ACTIVE_SEASON != SpecialEvent.None)
            {
                bool seasonEventActive = false;
                foreach (string seasonEvent in EventController.SEASON_LIST)
                {
                    if (specialEventListProcessed.Contains(seasonEvent))
                    {
                        seasonEventActive = true;
                    }
                }
                if (!seasonEventActive)
                {
                    ResetSeasons();
                }
            }

            SeasonalGear.populateSeasonalItemAvailability(ACTIVE_SEASON);
        }
    }

    /// <summary>
    /// Switches straight to a given season for testing. It clears the current season and snowfall
    /// first, then marks that season's code as applied so ProcessEvents' check finds it.
    /// </summary>
    public static void SetActiveEventTest(SpecialEvent season)
    {
        ResetSeasons();
        ACTIVE_SEASON = season;
        // Indexes SEASON_LIST by the enum's integer value, so the list has to follow the
        // SpecialEvent order.
        specialEventListProcessed.Add(EventController.SEASON_LIST[(int)season]);

        SeasonalGear.populateSeasonalItemAvailability(ACTIVE_SEASON);

        PickaxeController.UpdatePickaxeStats();

        EventController.Init(season);
    }

    /// <summary>
    /// Applies an event code once per ProcessEvents pass. An unknown code leaves the season
    /// unchanged, but it is still recorded and still triggers the pickaxe stat refresh and
    /// EventController.Init with the current season.
    /// </summary>
    private static void SetActiveEvent(string eventCode, bool showExpireModal = false, int daysRemaining = -1)
    {
        if (!specialEventListProcessed.Contains(eventCode))
        {
            switch (eventCode)
            {
                case "winter":
                    ACTIVE_SEASON = SpecialEvent.Winter;
                    // Snowfall is started only when the player is in Snow and it is not already
                    // playing.
                    if (BiomeController.CurrentBiome.biomeLocation == Biomes.Snow && ResourceManager.particleSnowFall.isStopped)
                        ResourceManager.particleSnowFall.Play();
                    break;
                case "harvest":
                    ACTIVE_SEASON = SpecialEvent.Harvest;

                    if (!harvest2017seen)
                    {
                        // The welcome screen appears only if it has not been seen, the current UTC
                        // year matches the one in the check, and the FTE3 skill tutorial is not
                        // enabled.
                        if (DateTime.UtcNow.Year == 2017 && !TutorialController.IsTutorialEnabled(TutorialType.FTE3_skill))
                        {
                            UIScreenManager.Instance.Show(UIVersion35Harvest2017.PrefabScreenName);
                        }
                    }
                    break;
                case "halloween":
                    ACTIVE_SEASON = SpecialEvent.Halloween;

                    if (!spooky2017seen)
                    {
                        if (DateTime.UtcNow.Year == 2017 && !TutorialController.IsTutorialEnabled(TutorialType.FTE3_skill))
                        {
                            UIScreenManager.Instance.Show("WelcomeToV33");
                        }
                    }
                    break;
                case "newyear":
                    ACTIVE_SEASON = SpecialEvent.NewYear;
                    if (BiomeController.CurrentBiome.biomeLocation == Biomes.Snow && ResourceManager.particleSnowFall.isStopped)
                        ResourceManager.particleSnowFall.Play();
                    break;
                case "lucky":
                    ACTIVE_SEASON = SpecialEvent.Lucky;
                    break;
                case "easter":
                    ACTIVE_SEASON = SpecialEvent.Easter;
                    break;
            }
            // Recorded after the switch so the same code is skipped for the rest of this pass.
            specialEventListProcessed.Add(eventCode);

            PickaxeController.UpdatePickaxeStats();

            // The modal is created only when a season is actually active.
            if (showExpireModal && ACTIVE_SEASON != SpecialEvent.None)
            {
                UIEventExpiringModal.CreateModal(ACTIVE_SEASON, daysRemaining);
            }
            
            EventController.Init(ACTIVE_SEASON);
        }
    }
    /// <summary>
    /// Stops snowfall if it is playing, then clears the season through its property so listeners
    /// are told.
    /// </summary>
    private static void ResetSeasons()
    {
        if (ResourceManager.particleSnowFall != null && ResourceManager.particleSnowFall.isPlaying)
            ResourceManager.particleSnowFall.Stop();
        ACTIVE_SEASON = SpecialEvent.None;
    }

    //Easter
    public static bool IsEasterEggLocationEnabled(EasterEggUILocations loc)
    {
        // An egg shows at a location only during Easter and only until it is collected there.
        return ACTIVE_SEASON == SpecialEvent.Easter && !easterUIEggsCollected[(int)loc];
    }
    

    /// <summary>
    /// Scans biomes in enum order, skipping special biomes, and returns the last unlocked index
    /// before the first locked one. With unlock states [T, T, F, T] and none special, the result is
    /// 1, and index 3 is ignored.
    /// </summary>
    public static int TopBiomeIndex()
    {
        int topInd = 0;
        for (int i = 0; i < biomesUnlocked.Length; i++)
        {
            if (BiomeController.IsBiomeSpecialNonCannon((Biomes)i))
            {
                continue;
            }
            if (biomesUnlocked[i])
            {
                topInd = i;
            }
            else
            {
                return topInd;
            }
        }
        return topInd;
    }
    
    /***
     * SAVE STUFF
     ***/
    /** GFX **/
    public static int gfxQualitySetting { get; private set; }
    /// <summary>
    /// Low-end devices are always forced to level 0. The click sound plays even when the level is
    /// rejected.
    /// </summary>
    public static void SetGFXQualityLevel(int newLevel)
    {
        if (PlatformController.IsLowEndGraphicsDevice())
        {
            newLevel = 0;
        }
        AudioManager.Play(ResourceManager.AudioLabel.TabSmallClick);
        // Only levels 0 to 2 are accepted. Anything else leaves the setting unchanged and raises
        // no QualityChange.
        if (newLevel >= 0 && newLevel <= 2)
        {
            gfxQualitySetting = newLevel;
            QualitySettings.SetQualityLevel(newLevel);

            if (QualityChange != null)
                QualityChange();
        }
    }

    public static int chestRepeatRemaining { get; set; }
    public static int chestMultiplier { get; set; }

    //Modifies global variables
    public static void UpdateFrameRate()
    {
        // Called on demand, so changing batterySaverEnabled alone does not change the frame rate.
        if (batterySaverEnabled)
        {
            Application.targetFrameRate = 30;
        }
        else
        {
            Application.targetFrameRate = 60;
        }
    }

    /// <summary>
    /// Copies a loaded save into the game state in a fixed order. Settings and controllers come
    /// first, then the arrays, then migrations that may overwrite those arrays, then events and the
    /// active pickaxe and biome. updatePPS runs next, so the idle-gain credit that follows uses
    /// current PPS. A null save does nothing.
    /// </summary>
    public static void LoadData(EncryptPrefs encprefs, bool fromRecovery = false)
    {
        if (encprefs != null)
        {
            // Prevent importing beta data for now.
            if (encprefs.isBetaSave)
            {
                // Beta saves are skipped, but the load still counts as successful, so the id
                // getter and SaveSystem proceed as normal.
                loadSucceeded = true;
                SaveSystem.LoadCompleted();
                return;
            }

            updateRequired = encprefs.updateRequired;
            // A negative saved pick count is raised to zero.
            currentPicks = encprefs.currentPicks < 0 ? 0 : encprefs.currentPicks; //Handle S3
            audioEnabled = encprefs.audioEnabled;
            AudioListener.volume = encprefs.audioEnabled ? 1.0f : 0.0f;

            vibrateEnabled = encprefs.vibrate;
            shadowsEnabled = encprefs.shadowsEnabled;
            batterySaverEnabled = encprefs.batterySaverEnabled;
            // Shadows are applied later through the dispatcher rather than immediately.
            DeferredDispatcher.Schedule(() => MasterLightScript.Instance.SetShadows(shadowsEnabled));

            vibrateCreepEnabled = encprefs.vibrateCreepEnabled;
            chestNotifEnabled = encprefs.chestNotifEnabled;
            abilityNotifEnabled = encprefs.abilityNotifEnabled;

            // Goes through SetGFXQualityLevel, so the device limit and the 0 to 2 range both apply
            // to the saved value.
            SetGFXQualityLevel(encprefs.gfxQualitySetting);
            rateDisabled = encprefs.rateDisabled;
            accountSyncedFB = encprefs.accountSyncedFB;
            lastSyncImportantPopupDay = encprefs.lastSyncImportantPopupDay;


            UserAchievementAuth = encprefs.achievementAuth;
            AchievementPopUpReply = encprefs.achievementPopup;
            spooky2016seen = encprefs.spooky2016seen;
            harvest2016seen = encprefs.harvest2016seen;
            winter2016seen = encprefs.winter2016seen;
            newyear2017seen = encprefs.newyear2017seen;
            heartpick2017seen = encprefs.heartpick2017seen;
            lucky2017seen = encprefs.lucky2017seen;
            easter2017seen = encprefs.easter2017seen;
            spooky2017seen = encprefs.spooky2017seen;
            harvest2017seen = encprefs.harvest2017seen;
            CloudPopupReply = encprefs.CloudPopupReply;

            PickaxePowerController.SetCoolDown(encprefs.onFireCoolDown);
            
            ratePopUpDayOfYear = encprefs.lastRatePopUpDayOfTheYear;
            RateStatus = encprefs.ratePopupStatus;

            //build from data
            //create the array of saved chest type and timers.
            //create array with index of diff chest types
            ChestMemory.instance.Deserialize(encprefs.chestMemory);

            FreeChestRunicCycleIndex = encprefs.chestFcycle;

            daysRewardedStreak = encprefs.daysRewardedStreak;
            lastDailyDayRewarded = encprefs.lastDailyDayRewarded;
            maxRewardStreak = encprefs.maxRewardStreak;
            lastGemReward = encprefs.lastGemReward;

            timeTravelCount = encprefs.timeTravelCount;

            pushNotifPermRequested = encprefs.pushNotifPermRequested;
            pushTokenRegistered = encprefs.pushTokenRegistered;
            lastPushDayOfTheYear = encprefs.lastPushDayOfTheYear;
            pushDismissCount = encprefs.pushDismissCount;
            ampCodesPromptShown = encprefs.ampCodesPromptShown;
            segmentsChecked = encprefs.segmentsChecked;
            statsPushed = encprefs.statsPushed;
            specialEventList = encprefs.specialEventList;
            // Set through the private setter before loadSucceeded becomes true. An empty saved id
            // stays empty until the getter mints one after the load.
            userID = encprefs.user_guid;
            CustomID = encprefs.customID;

            //Skillpoints
            skillPointsEarned = encprefs.skillPointsEarned;
            skillPointsPending = encprefs.skillPointsPending;

            //blockbreaking
		    isBlockBreakDisabled = encprefs.blockBreakEnabled;

            // Artifacts
            ArtifactController.instance.Deserialize(encprefs.artifactPower, encprefs.artifactState, encprefs.artifactSeeds, encprefs.artifactSlots, encprefs.ArtifactAdditionalSlots, encprefs.artifactNew, encprefs.artifactCreateId);

            // Prestige
            PrestigeController.SetupPrestige(encprefs.prestigeLevel);

            // Runic
            RunicDust.Setup(encprefs.runicDust, encprefs.runicHash);

            // Ender Pearl
            EnderPearls.Setup(encprefs.enderPearls, encprefs.enderPearlHash);

            // Dust
            ArtifactDust.Setup(encprefs.artDust, encprefs.artDustHash);

            // Abilities
            AbilityController.Deserialize(encprefs.AbilityContainers, encprefs.AbilitiesEquipped, encprefs.AbilityCooldowns, encprefs.LastAbilityUsed, encprefs.AbilityAdditionalSlots, encprefs.BucketState);

            // Specialized Serialized Variables
            AbilityController.AbilityCollection[AbilityType.LightningStrike].StackableUsageLevel = encprefs.AnvilStackCount;

            //Deserialize Usage Stats here
            AbilityController.UpdateUsageStatsForAbility(AbilityType.EnchantSpell, encprefs.spellUsageCounter);
            AbilityController.UpdateUsageStatsForAbility(AbilityType.CritChancePotion, encprefs.potionUsageCounter);
            AbilityController.UpdateUsageStatsForAbility(AbilityType.TNT, encprefs.tntUsageCounter);
            AbilityController.UpdateUsageStatsForAbility(AbilityType.Drill, encprefs.drillUsageCounter);

            PickaxeController.SonosTracksHeard = encprefs.SonosTracksListenedTo;

            // Biome Unlockables
            Fentetix.Common.SafeArrayCopy(encprefs.biomesUnlocked, biomesUnlocked);
            
            // Blocks
            Fentetix.Common.SafeArrayCopy(encprefs.activeBlockInventory, activeBlockInventory);
            // Total blocks
            Fentetix.Common.SafeArrayCopy(encprefs.totalBlockInventory, totalBlockInventory);

            // Picks
            Fentetix.Common.SafeArrayCopy(encprefs.pickAxesUnlocked, pickaxesUnlocked);
            // SafeArrayCopy moves saved values into the existing arrays, whose lengths come from
            // the current enums.
            Fentetix.Common.SafeArrayCopy(encprefs.pickaxeLevels, pickaxeLevels);

            // PPS Equipments
            Fentetix.Common.SafeArrayCopy(encprefs.ppsEquipmentLevels, ppsEquipmentLevels);

            // Rarekeys
            Fentetix.Common.SafeArrayCopy(encprefs.rareKeyLevels, rareKeyLevels);

            // Companions
            Fentetix.Common.SafeArrayCopy(encprefs.ppsCompanionLevels, ppsCompanionLevels);

            // Seasonal Item 
            Fentetix.Common.SafeArrayCopy(encprefs.seasonalItemLevels, seasonalItemLevels);

            // Chestrun
            Fentetix.Common.SafeArrayCopy(encprefs.chestTreasures, chestTreasures);

            // Season Item
            Fentetix.Common.SafeArrayCopy(encprefs.seasonalTreasures, seasonalTreasures);

            // Granular Biome Unlock
            Fentetix.Common.SafeArrayCopy(encprefs.biomesUnlocked, biomesUnlocked);

            // Biomeitems
            Fentetix.Common.SafeArrayCopy(encprefs.biomeItems, biomeItems);

            // Achievements
            Fentetix.Common.SafeArrayCopy(encprefs.achievementsEarned, achievementsEarned);
            Fentetix.Common.SafeArrayCopy(encprefs.GachievementsEarned, GachievementsEarned);

            // Tutorials
            Fentetix.Common.SafeArrayCopy(encprefs.tutorialsCompleted, tutorialsCompleted);

            //Easter
            Fentetix.Common.SafeArrayCopy(encprefs.easterUIEggsCollected, easterUIEggsCollected);

            //Skillpoints
            Fentetix.Common.SafeArrayCopy(encprefs.skillLevels, skillLevels);
            Fentetix.Common.SafeArrayCopy(encprefs.skillTreePrestigeLevels, skillTreePrestigeLevels);

            //Legacy Relics
            Fentetix.Common.SafeArrayCopy(encprefs.legacyRelicLevels, legacyRelicLevels);
            
            // The furnace is restored only when it was running at save time.
            if (encprefs.furnaceWasActive)
            {
                FurnaceController.SetupFromLoad(encprefs.furnaceBlock, encprefs.furnaceRemainingSecondsOnOp, encprefs.furnaceQueueCount, encprefs.furnaceQueueTotal);
            }
					
			// Tab-expansion states are copied only when the save actually contains some.
			if (encprefs.BlockInvBiomeTabsExpanded != null && encprefs.BlockInvBiomeTabsExpanded.Length > 0)
			{
				Fentetix.Common.SafeArrayCopy(encprefs.BlockInvBiomeTabsExpanded, UIBlockInventoryTab.biomeTabExpanded);
			}

			if (encprefs.BlockFurnaceBiomeTabsExpanded != null && encprefs.BlockFurnaceBiomeTabsExpanded.Length > 0)
			{
				Fentetix.Common.SafeArrayCopy(encprefs.BlockFurnaceBiomeTabsExpanded, UIFurnaceBlockSelectScreen.biomeTabExpanded);
			}


            ChestController.instance.LoadFromSave(encprefs.chestTimers, encprefs.chestSizes, encprefs.freeChestTimers, encprefs.chestShuffleSeed, encprefs.chestDiscoverIndex);
            ChestDiscoverController.instance.LoadFromSave(encprefs.chestDiscoverProgress);
            // Skill data is set up after the skill arrays above were filled.
            SkillController.Instance.InitSkillControllerData();
            RecordsController.DeserializeData(encprefs.RecordIntList, encprefs.RecordDoubleList, encprefs.RecordStringList);
            
            // Migrations run after the plain copies, so their converted values replace what was
            // copied from an older layout.
            NewVersionMigrations(encprefs);
            

            // Events are processed before the saved pickaxe is activated and PPS recomputed, so
            // season effects are in place for both.
            ProcessEvents();
            PluginController.SetOfferwallEligibility(encprefs.offerWallEligible);
            PickaxeGO_Controller.setActivePickaxe(encprefs.activePickaxe, false, false, true);
            BiomeController.SetBiome(encprefs.activeBiome);            
            updatePPS();


            long fileTime;

            // Recovery loads, and saves without a parsable time, skip the idle gain and the resume
            // of cooldowns, chest timers and furnace boost.
            if (!fromRecovery && Int64.TryParse(encprefs.lastSaveTime, out fileTime))
            {
                if (encprefs.AppVersion != Fentetix.Common.AppVersion && !TutorialController.IsTutorialEnabled(TutorialType.FTE1_swing))
                {
                    UIScreenManager.Instance.ShowLatestVersionPopup();
                }
                
                // The save time is stored as a Windows file time, in 100-nanosecond ticks, and
                // read back as UTC.
                lastSaveTime = DateTime.FromFileTimeUtc(fileTime);
                // Credits time away using the saved biome, before pickaxe power, chest, ability
                // and furnace timers catch up from the same time.
                HandleIdlePPSgain(lastSaveTime, encprefs.activeBiome);
                PickaxePowerController.UpdateCooldownFromResume(lastSaveTime);
                ChestController.instance.UpdateTimersFromResume(lastSaveTime);
                AbilityController.UpdateCoolDownTimers(lastSaveTime);

                FurnaceController.Instance.SetupBoostFromResume(lastSaveTime, encprefs.furnaceBoostTime);
                
            }



            mainGUI.ClearGUIState();

            if (Int64.TryParse(encprefs.firstLaunch, out fileTime))
            {
                firstLaunchDate = DateTime.FromFileTimeUtc(fileTime);
            }

            // A version change brings rating prompts back, unless the player chose Never.
            if (encprefs.AppVersion != Fentetix.Common.AppVersion && encprefs.ratePopupStatus != RatePopUp.Never)
            {
                rateDisabled = false;
            }

            //Workaround; Force render pickaxe sprite and cache
            PickaxeController.PreCachePickaxeSprites();
            // Marks success only after every step above, so the id getter and SaveSystem see a
            // finished load.
            loadSucceeded = true;
            SaveSystem.LoadCompleted();
        }

    }

    /// <summary>
    /// Each check compares the save's version to one format boundary. The steps run oldest first,
    /// so an old save passes through every later migration in turn.
    /// </summary>
    private static void NewVersionMigrations(EncryptPrefs encPrefs)
    {
        if (EncryptPrefs.IsOlderThanV2(encPrefs.SaveVersion))
        {
            V2Migrations(encPrefs);
        }
        if (EncryptPrefs.IsOlderThanV3(encPrefs.SaveVersion))
        {
            V3Migrations(encPrefs);
        }
        if (EncryptPrefs.IsOlderThanV34(encPrefs.SaveVersion))
        {
            V34Migrations(encPrefs);
        }
        if (EncryptPrefs.IsOlderThanV35(encPrefs.SaveVersion))
        {
            V35Migrations(encPrefs);
        }
    }

    /// <summary>
    /// Converts the oldest save layout. It rebuilds tutorial flags, resets rating choices, remaps
    /// pickaxe unlocks through pickMap, shifts old equipment levels onto the newer level scale and
    /// splits the old unlock and treasure arrays into their current arrays.
    /// </summary>
    private static void V2Migrations(EncryptPrefs encPrefs)
    {
        var pickMap = new Dictionary<int, Pickaxe>()
        {
            {0, Pickaxe.Wood},
            {1, Pickaxe.Stone},
            {2, Pickaxe.Iron},
            {3, Pickaxe.Gold},
            {4, Pickaxe.Diamond},
            {5, Pickaxe.Emerald},
            {6, Pickaxe.Ruby},
            {7, Pickaxe.Glass},
            {8, Pickaxe.Bone},
            {9, Pickaxe.Cactus},
            {10, Pickaxe.BlackAndWhite},
            {11, Pickaxe.Chest},
            {12, Pickaxe.Fire},
            {13, Pickaxe.Pumpkin},
            {14, Pickaxe.Obsidian},
            {15, Pickaxe.CookieStaff},
            {16, Pickaxe.Torch},
            {17, Pickaxe.Candy},
        };

        //Tutorial hack to make sure tutorial is prefalled with saved data.
        if (encPrefs.tutorialStates == null || encPrefs.tutorialStates.Length < 4)
        {
            // A missing or short tutorial array is rebuilt with everything marked true, and then
            // four entries are taken from the old separate flags.
            encPrefs.tutorialStates = new bool[Enum.GetNames(typeof(TutorialType)).Length];
            for (int i = 0; i < encPrefs.tutorialStates.Length; ++i)
                encPrefs.tutorialStates[i] = true;  //We mark everything else as complete
            encPrefs.tutorialStates[(int)TutorialType.FTE1_swing] = encPrefs.tutorialEnabled;
            encPrefs.tutorialStates[(int)TutorialType.SwingStaminaMeter] = encPrefs.ppsTutorialEnabled;
            encPrefs.tutorialStates[(int)TutorialType.HowToOpenChests] = encPrefs.chestTutorialEnabled;
            encPrefs.tutorialStates[(int)TutorialType.ClickBioming] = encPrefs.biomeMenuTutEnabled;
        }

        // Never, NotNow and RateDisabled all become Pending and rating is enabled again.
        if (encPrefs.ratePopupStatus == RatePopUp.Never || encPrefs.ratePopupStatus == RatePopUp.NotNow
            || encPrefs.ratePopupStatus == RatePopUp.RateDisabled)
        {
            encPrefs.ratePopupStatus = RatePopUp.Pending;
            encPrefs.rateDisabled = false;
        }

        if (encPrefs.glassPicksBroken > 0 && PickaxeController.IsLocked(Pickaxe.Glass))
        {
            PickaxeController.UnlockPickaxe(Pickaxe.Glass);
        }
        
        //Update pick array;
        int[] oldEquipmentLevels = encPrefs.ppsItemLevels;
        // Both pickaxe arrays are rebuilt from scratch, discarding the levels LoadData just
        // copied. Wood is granted, and each old unlocked index is mapped through pickMap; indices
        // missing from the map are dropped.
        pickaxesUnlocked = new bool[Enum.GetNames(typeof(Pickaxe)).Length];
        pickaxeLevels = new int[Enum.GetNames(typeof(Pickaxe)).Length];
        pickaxesUnlocked[(int)Pickaxe.Wood] = true; //wood unlocked by default
        for (int i = 0; i < encPrefs.pickAxesUnlocked.Length; ++i)
        {
            if (encPrefs.pickAxesUnlocked[i])
            {
                Pickaxe pick = Pickaxe.Wood;
                if (pickMap.TryGetValue(i, out pick)) pickaxesUnlocked[(int)pick] = true;    //New casting works
            }
        }
        for (int i = 0; i < pickaxesUnlocked.Length; ++i)
        {
            // Every unlocked pickaxe without a level gets level 1.
            if (pickaxesUnlocked[i] && pickaxeLevels[i] == 0)
            {
                pickaxeLevels[i] = 1;
            }
        }
        
        //Update equip array
        if (oldEquipmentLevels != null && oldEquipmentLevels.Length == 8)
        {
            // Armour levels move to the newer scale: 2 becomes 3, 3 to 7 gain 3 (3 becomes 6, 7
            // becomes 10) and 8 becomes 12. Levels 0 and 1 stay as they are.
            for (int a = 0; a < 4; ++a) //armor
            {
                if (oldEquipmentLevels[a] == 2)
                {
                    oldEquipmentLevels[a] += 1;
                }
                else if (oldEquipmentLevels[a] > 2 && oldEquipmentLevels[a] <= 7)
                {
                    oldEquipmentLevels[a] += 3;
                }
                else if (oldEquipmentLevels[a] == 8)
                {
                    oldEquipmentLevels[a] += 4;
                }
            }
            // Weapon levels 2 to 6 gain 4 and level 7 becomes 12. Levels 0 and 1 stay as they are.
            for (int w = 4; w < 8; ++w) //weapons
            {
                if (oldEquipmentLevels[w] > 1 && oldEquipmentLevels[w] <= 6)
                {
                    oldEquipmentLevels[w] += 4;
                }
                else if (oldEquipmentLevels[w] == 7)
                {
                    oldEquipmentLevels[w] += 5;
                }
            }
            // This overwrite runs only when the old array had exactly eight entries.
            for (int a = 0; a < 8; ++a) //overwriting update
            {
                ppsEquipmentLevels[a] = oldEquipmentLevels[a];
            }
        }

        //update the unlocks array
        int[] oldUnlockLevels = encPrefs.ppsUnlocksLevels;
        if (oldUnlockLevels != null)
        {
            // The old combined array held companions first and then seasonal items. Indices past
            // both ranges are dropped.
            for (int i = 0; i < oldUnlockLevels.Length; ++i)
            {
                if (i < ppsCompanionLevels.Length)
                {
                    ppsCompanionLevels[i] = oldUnlockLevels[i];
                }
                else if (i < (ppsCompanionLevels.Length  + seasonalItemLevels.Length) 
                    && i >= ppsCompanionLevels.Length)
                {
                    seasonalItemLevels[i - ppsCompanionLevels.Length] = oldUnlockLevels[i];
                }
            }
        }

        //update treasures
        bool[] oldTreasureList = encPrefs.upgradeItemsUnlocked;

        // Old treasure positions 0 to 8 map to named chest treasures. Later positions fill
        // seasonal treasures only when the old array is long enough.
        if (oldTreasureList != null && oldTreasureList.Length >= 9)
        {
            chestTreasures[(int)ChestTreasure.Apron] = oldTreasureList[0];
            chestTreasures[(int)ChestTreasure.PulaxAmulet] = oldTreasureList[1];
            chestTreasures[(int)ChestTreasure.GearRings] = oldTreasureList[2];
            chestTreasures[(int)ChestTreasure.Grappling] = oldTreasureList[3];
            chestTreasures[(int)ChestTreasure.SatchelBelt] = oldTreasureList[4];
            chestTreasures[(int)ChestTreasure.RangerGloves] = oldTreasureList[5];
            chestTreasures[(int)ChestTreasure.SilverChalice] = oldTreasureList[6];
            chestTreasures[(int)ChestTreasure.GoldenSkull] = oldTreasureList[7];
            chestTreasures[(int)ChestTreasure.TNT] = oldTreasureList[8];
            if (oldTreasureList.Length > 9)
            {
                seasonalTreasures[(int)SeasonalTreasure.SpookyCookie] = oldTreasureList[9];
            }
            if (oldTreasureList.Length > 11)
            {
                seasonalTreasures[(int)SeasonalTreasure.MutantCarrot] = oldTreasureList[10];
                seasonalTreasures[(int)SeasonalTreasure.AngryCarrot] = oldTreasureList[11];
            }
            if (encPrefs.magicCrumbs)
            {
                seasonalTreasures[(int)SeasonalTreasure.Matches] = true;
            }
        }
    }

    /// <summary>
    /// Converts saves older than the third format. It moves the old per-ability levels into the
    /// ability collection, remaps tutorial flags, rebuilds block inventories from old array
    /// positions, re-bases high equipment levels, fills the legacy relic slots and moves the old
    /// Biome3 item into a rare key.
    /// </summary>
    private static void V3Migrations(EncryptPrefs encPrefs)
    {
        // Only positive old levels are applied, so abilities the save never leveled keep their
        // current levels.
        if (encPrefs.tntLevel > 0)
        {
            AbilityController.AbilityCollection[AbilityType.TNT].SetLevel(encPrefs.tntLevel);
        }
        if (encPrefs.enchantLevel > 0)
        {
            AbilityController.AbilityCollection[AbilityType.EnchantSpell].SetLevel(encPrefs.enchantLevel);
        }
        if (encPrefs.drillLevel > 0)
        {
            AbilityController.AbilityCollection[AbilityType.Drill].SetLevel(encPrefs.drillLevel);
        }
        if (encPrefs.potionLevel > 0)
        {
            AbilityController.AbilityCollection[AbilityType.CritChancePotion].SetLevel(encPrefs.potionLevel);
        }

        if (encPrefs.tutorialStates != null)
        {
            //3.3 tutorial migrations
            if (encPrefs.tutorialStates.Length > 0)
            {
                // Old tutorial flags meant still to do, so a false flag marks the tutorial
                // completed. The index mapping is 0→0, 1→1, 4→5 and 5→6.
                if (!encPrefs.tutorialStates[0])
                {
                    tutorialsCompleted[0] = true;
                }
            }
            if (encPrefs.tutorialStates.Length > 1)
            {
                if (!encPrefs.tutorialStates[1])
                {
                    tutorialsCompleted[1] = true;
                }
            }
            if (encPrefs.tutorialStates.Length > 4)
            {
                if (!encPrefs.tutorialStates[4])
                {
                    tutorialsCompleted[5] = true;
                }
            }
            if (encPrefs.tutorialStates.Length > 5)
            {
                if (!encPrefs.tutorialStates[5])
                {
                    tutorialsCompleted[6] = true;
                }
            }
        }
                
        // Maps each current block to its position in the old inventory arrays. A block missing
        // from the map, or whose position is past the end of the old array, ends up at zero.
        var blockOffsetMap = new Dictionary<BlockIndex, int>
                {
                    {BlockIndex.Dirt, 2},
                    {BlockIndex.Wood, 3},
                    {BlockIndex.Clay, 19},
                    {BlockIndex.Pumpkin, 4},
                    {BlockIndex.Sand, 6},
                    {BlockIndex.Sandstone, 8},
                    {BlockIndex.Cactus, 7},
                    {BlockIndex.Glass, 12},
                    {BlockIndex.Ice, 13},
                    {BlockIndex.Snow, 14},
                    {BlockIndex.WinterCandy, 42},
                    {BlockIndex.Gravel, 18},
                    {BlockIndex.Stone, 17},
                    {BlockIndex.Coal, 20},
                    {BlockIndex.Iron, 21},
                    {BlockIndex.Gold, 22},
                    {BlockIndex.Redstone, 26},
                    {BlockIndex.Lapis, 25},
                    {BlockIndex.Diamond, 23},
                    {BlockIndex.Emerald, 24},
                    {BlockIndex.Bedrock, 34},
                    {BlockIndex.Obsidian, 27},
                    {BlockIndex.Netherrack, 35},
                    {BlockIndex.Soulsand, 36},
                    {BlockIndex.Netherbrick, 37},
                    {BlockIndex.Netherquartz, 38},
                    {BlockIndex.Glowstone, 40},
                    {BlockIndex.Endstone, 39},
                    {BlockIndex.Ruby, 41},
                    {BlockIndex.Redsand, 44},
                    {BlockIndex.Redsandstone, 45},
                    {BlockIndex.Hardenedclay, 49},
                    {BlockIndex.Tumbleweed, 76},
                    {BlockIndex.Topaz, 50},
                    {BlockIndex.Orchid, 51},
                    {BlockIndex.Coffeebeans, 54},
                    {BlockIndex.Dandelion, 55},
                    {BlockIndex.Junglelog, 58},
                    {BlockIndex.Podzol, 59},
                    {BlockIndex.Jade, 61},
                    {BlockIndex.Sponge, 62},
                    {BlockIndex.Coral, 63},
                    {BlockIndex.Liverock, 68},
                    {BlockIndex.Starfishshard, 77},
                    {BlockIndex.Prismarine, 64},
                    {BlockIndex.Pearl, 69},
                    {BlockIndex.Moonrock, 70},
                    {BlockIndex.Aluminum, 71},
                    {BlockIndex.Diorite, 72},
                    {BlockIndex.Meteor, 75},
                    {BlockIndex.Asteroidshard, 78},
                    {BlockIndex.Alienooze, 73},
                    {BlockIndex.Cheese, 74},
                    {BlockIndex.Gunpowder, 79},
                    {BlockIndex.SpookyCandy, 80},
                    {BlockIndex.Clover, 81},
                    {BlockIndex.Carrot, 82}
        };
        if (activeBlockInventory.Length != totalBlockInventory.Length)
        {
            Analytics.LogError("Critcal error: Block count arrays not equal size");
        }
        else
        {
            // Both arrays are cleared and refilled here, replacing what LoadData copied from the
            // old layout.
            for (int i = 0; i < activeBlockInventory.Length; ++i)
            {
                activeBlockInventory[i] = 0;
                totalBlockInventory[i] = 0;
                if (blockOffsetMap.ContainsKey((BlockIndex)i)
                    && encPrefs.activeBlockInventory.Length > blockOffsetMap[(BlockIndex)i])
                {
                    activeBlockInventory[i] = encPrefs.activeBlockInventory[blockOffsetMap[(BlockIndex)i]];
                    totalBlockInventory[i] = encPrefs.totalBlockInventory[blockOffsetMap[(BlockIndex)i]];
                }
            }
        }
        // Old equipment levels of 20 or more are re-expressed as whole tiers plus a remainder. A
        // remainder equal to 20 is carried into one more whole tier.
        int sharpnessLevel = 20;
        for (int i = 0; i < encPrefs.ppsEquipmentLevels.Length; ++i)
        {
            if (encPrefs.ppsEquipmentLevels[i] >= sharpnessLevel)
            {
                int wholeTierCount;
                int partialTier;
                ItemTiers.GetTierTailForLevel(sharpnessLevel, encPrefs.ppsEquipmentLevels[i],
                                                    out wholeTierCount, out partialTier);
                if (partialTier == sharpnessLevel)
                {
                    wholeTierCount += 1;
                    partialTier = 0;
                }
                ppsEquipmentLevels[i] = (wholeTierCount * PPSGear.maxPPSTierLevel) + partialTier;
            }
        }

        // Slot 0 holds the block doubler, slot 1 fuel, slot 2 lighter and slot 3 hopper, and any
        // loaded relic values are discarded here.
        legacyRelicLevels = new int[4];

        // The old boolean flag alone gives level 1. A positive old level gives that level.
        if (encPrefs.blockDoublerEnabled || encPrefs.BlockDoublerLevel > 0)
        {
            ////BlockDoublerTime: bool 1st release, BlockDoublerEnabled: int 2nd release, BlockDoublerLevel: int 3rd release
            legacyRelicLevels[0] = Math.Max(1, encPrefs.BlockDoublerLevel);
        }

        if (encPrefs.FuelMultiplier > 0.0f)
        {
            // One level per 0.1 of multiplier, capped at 20. A multiplier of 1.25 gives
            // floor(12.5) = 12.
            int nLevel = Mathf.FloorToInt((encPrefs.FuelMultiplier)/0.1f);
            nLevel = Math.Min(nLevel, 20);
            legacyRelicLevels[1] = nLevel;

        }
        if (encPrefs.LighterMultiplier > 0.0f)
        {
            // Same rule as fuel, but capped at 5.
            int nLevel = Mathf.FloorToInt((encPrefs.LighterMultiplier) / 0.1f);
            nLevel = Math.Min(nLevel, 5);
            legacyRelicLevels[2] = nLevel;
        }
        if (encPrefs.HopperLevel > 0)
        {
            legacyRelicLevels[3] = encPrefs.HopperLevel;
        }

        // A positive old count at biome item 38 becomes the Biome3 rare key, and that count is
        // cleared.
        if (encPrefs.biomeItems.Length > 38 && encPrefs.biomeItems[38] > 0)
        {
            rareKeyLevels[(int)RareKey.Biome3] = true;
            biomeItems[38] = 0;
        }
    }

    /// <summary>
    /// Moves lifetime counters from old save fields into RecordsController. Zero or negative old
    /// values leave the records as they are.
    /// </summary>
    private static void V34Migrations(EncryptPrefs encPrefs)
    {
        //Migrate appRecords
        if (encPrefs.totalPicks > 0)
            RecordsController.SetRecord(Record.LifetimePicks, encPrefs.totalPicks);
        if (encPrefs.touchPicks > 0)
            RecordsController.SetRecord(Record.LifetimeTouches, encPrefs.touchPicks);
        if (encPrefs.critStrikes > 0)
            RecordsController.SetRecord(Record.LifetimeCriticals, encPrefs.critStrikes);
        if (encPrefs.truePicks > 0)
            RecordsController.SetRecord(Record.LifetimeTrueSwings, encPrefs.truePicks);
        if (encPrefs.totalBlocks > 0)
            RecordsController.SetRecord(Record.LifetimeBlocks, encPrefs.totalBlocks);
        if (encPrefs.totalBlocksBroken > 0)
            RecordsController.SetRecord(Record.LifetimeBlocksBroken, encPrefs.totalBlocksBroken);
        if (encPrefs.onFireCount > 0)
            RecordsController.SetRecord(Record.PickaxePowerUses, encPrefs.onFireCount);

        if (encPrefs.chestsOpened > 0)
            RecordsController.SetRecord(Record.ChestsOpened, encPrefs.chestsOpened);
        if (encPrefs.enderChestsOpened > 0)
            RecordsController.SetRecord(Record.EnderChestsOpened, encPrefs.enderChestsOpened);
        if (encPrefs.totalAdViews > 0)
            RecordsController.SetRecord(Record.AdViews, encPrefs.totalAdViews);
        if (encPrefs.glassPicksBroken > 0)
            RecordsController.SetRecord(Record.GlassPicksBroken, encPrefs.glassPicksBroken);

        if (encPrefs.totalRunicEarned > 0)
            RecordsController.SetRecord(Record.LifetimeRunic, encPrefs.totalRunicEarned);
        if (encPrefs.totalRunicEarnedFromOfferwall > 0)
            RecordsController.SetRecord(Record.RunicFromOfferwall, encPrefs.totalRunicEarnedFromOfferwall);
        if (encPrefs.totalRunicFound > 0)
            RecordsController.SetRecord(Record.RunicFromOther, encPrefs.totalRunicFound);
        // Valid purchases seed both the valid and the awarded record. A larger raw purchase count
        // then replaces the awarded one.
        if (encPrefs.validIAPsPurchased > 0)
        {
            RecordsController.SetRecord(Record.IAPsPurchasedValid, encPrefs.validIAPsPurchased);
            RecordsController.SetRecord(Record.IAPsAwarded, encPrefs.validIAPsPurchased);
        }
        if (encPrefs.iAPsPurchased > 0 && encPrefs.iAPsPurchased > encPrefs.validIAPsPurchased)
            RecordsController.SetRecord(Record.IAPsAwarded, encPrefs.iAPsPurchased);
        // A save with only the old validated flag gets one valid purchase recorded.
        if (encPrefs.validIAPsPurchased <= 0 && encPrefs.validatedIAPpurchased)
            RecordsController.IncrementRecord(Record.IAPsPurchasedValid);

        if (encPrefs.bunnyDefeats > 0)
            RecordsController.SetRecord(Record.BunnyBossWins, encPrefs.bunnyDefeats);
        if (encPrefs.FestiveEggsOpened > 0)
            RecordsController.SetRecord(Record.FestiveEggs, encPrefs.FestiveEggsOpened);
        if (encPrefs.GoldFestiveEggsOpened > 0)
            RecordsController.SetRecord(Record.GoldFestiveEggs, encPrefs.GoldFestiveEggsOpened);
        if (encPrefs.creepersExploded > 0)
            RecordsController.SetRecord(Record.MobCreepWins, encPrefs.creepersExploded);
        if (encPrefs.ocelotsPetted > 0)
            RecordsController.SetRecord(Record.MobOcelotWins, encPrefs.ocelotsPetted);
        if (encPrefs.tumbleweedKilled > 0)
            RecordsController.SetRecord(Record.MobTumbleweedWins, encPrefs.tumbleweedKilled);
        if (encPrefs.starfishKilled > 0)
            RecordsController.SetRecord(Record.MobStarfishWins, encPrefs.starfishKilled);
        if (encPrefs.guardianKilled > 0)
            RecordsController.SetRecord(Record.MobGuardianWins, encPrefs.guardianKilled);
        if (encPrefs.asteroidKilled > 0)
            RecordsController.SetRecord(Record.MobAsteroidWins, encPrefs.asteroidKilled);
    }

    private static void V35Migrations(EncryptPrefs encPrefs)
    {
        //The enum index for seasonalTreasures magicCrumbs changed
        if (encPrefs.seasonalItemLevels[1] > 0)
        {
            // The old item at index 1 has become seasonal treasure 16.
            seasonalTreasures[16] = true;
        }

        // Old item indices from 2 upward each move down by one slot. Index 0 keeps the value
        // LoadData copied.
        for (int i = 0; i < encPrefs.seasonalItemLevels.Length; ++i)
        {
            if (i < 2)
                continue;
            seasonalItemLevels[i-1] = encPrefs.seasonalItemLevels[i];
        }

    }

    /// <summary>
    /// Reloads the game from a cloud save. When checkHash is set and the hash fails, it stops, with
    /// a popup only for recovery loads. Otherwise it stops the furnace, resets the UI and runs
    /// LoadData and a save inside the fade animation.
    /// </summary>
    public static void CloudLoadEncryptPrefs(EncryptPrefs encPrefs, bool checkHash = false, bool recovery = false)
    {
        if (encPrefs != null)
        {
            if (checkHash)
            {
                bool passedCheck = EncryptPrefs.checkHash(encPrefs);
                if (!passedCheck)
                {
                    if (recovery)
                    {
                        UISimplePopup.CreatePopup("UI_POPUP/CLOUD_LOAD_ERROR_TITLE", "UI_POPUP/CLOUD_LOAD_ERROR_BODY");
                    }
                    return;
                }
            }
            // Cleared before LoadData so the id getter cannot mint an id while the cloud data
            // loads.
            loadSucceeded = false;
            FurnaceController.Instance.CancelOps();
            UIScreenManager.Instance.BackToRoot();
            UIScreenManager.Instance.DestroyAllScreens();
            UIScreenManager.Instance.DelayShow("Main");
            FadeGUI.Instance.LoadWithAnimation(() =>
            {
                // The recovery flag goes to LoadData as fromRecovery, so a recovery load credits
                // no idle gain.
                LoadData(encPrefs, recovery);
                GameLogic.Instance.SaveRoutine();
                if (recovery)
                {
                    //Force registration of push token at next saving
                    pushTokenRegistered = false;
                }
            });
        }
        else
        {
            if (recovery)
            {
                UISimplePopup.CreatePopup("UI_POPUP/CLOUD_LOAD_ERROR_TITLE", "UI_POPUP/CLOUD_LOAD_ERROR_BODY");
            }
        }
    }

    /// <summary>
    /// Credits time away. Every gain is capped, and the furnace always receives the time. With
    /// enough PPS, the player gets a return-reward screen, background blocks plus picks, or picks
    /// alone, depending on the length of the absence.
    /// </summary>
    public static void HandleIdlePPSgain(DateTime lastSave, Biomes rewardBiome)
    {
        DateTime now = UnbiasedTime.Instance.UtcNow();
        // Only forward time is credited. A clock at or before the last save counts as time travel
        // instead.
        if (now > lastSave)
        {
            TimeSpan timeAway = now.Subtract(lastSave);

            int secondsAway = System.Math.Max(0, (int)timeAway.TotalSeconds);
            // Absences longer than 360 days credit nothing, not even to the furnace.
            if (timeAway.TotalDays > 360)
            {
                return;
            }

            // The balance limit applies first. On the system clock a one-hour cap follows: two
            // hours away gives 3600 seconds, so 12.5 PPS earns 45,000 picks.
            if (secondsAway > GameBalance.gameBalance.MaxBackgroundProductionSeconds)
            {
                secondsAway = GameBalance.gameBalance.MaxBackgroundProductionSeconds;
            }

            //Prevent cheating by changing device time
            if (UnbiasedTime.Instance.IsUsingSystemTime())
            {
                secondsAway = (secondsAway > 3600 ? 3600 : secondsAway);
            }

            // The furnace gets the capped time before the PPS check, so it runs even when no picks
            // will be credited.
            FurnaceController.Instance.HandleIdleReturnTime(secondsAway);

            // Below 0.1 PPS no picks, blocks or screens are given.
            if (picksPS < 0.1)
            {
                return;
            }

            // Long absences go to the return-reward screen, which creates its own reward, so
            // nothing is credited here for that case.
            if (UIReturnRewardScreen.EnoughSecondsToShow(secondsAway))
            {
                UIReturnRewardScreen.CreateReward(secondsAway, rewardBiome);
            }
            else if (secondsAway >= 300)
            {
                //Update and add PPS
                BiomeController.CurrentBiome.BackgroundBlocks(secondsAway, blockDict =>
                {
                    // Each kind of block is added through AddBlockToInventory. Its pop is
                    // staggered by half a second more than the one before.
                    if (blockDict != null)
                    {
                        float delayOffset = 0.5f;
                        int counter = 1;
                       foreach (BlockIndex blockIndex in blockDict.Keys)
                        {
                            AddBlockToInventory(blockIndex, blockDict[blockIndex]);
                            ResourceManager.inventoryPop.AddPopWithDelay(BlockLevelManager.BlockDataDict[blockIndex].Icon, counter * delayOffset);
                            ++counter;
                        }
                    }
                });

                // Absences of 300 seconds or more also receive background blocks. Picks are
                // seconds times PPS in both branches.
                double newPicks = (secondsAway * picksPS);
                ResourceManager.GUI_pointsHUD.displayPickPlus(string.Format("{0:n0}", newPicks), true);
                EarnPicks(newPicks);
            }
            else
            {
                /*
                What it does:
                1) Add PPS Gain.
                */
                double newPicks = secondsAway * picksPS;
                ResourceManager.GUI_pointsHUD.displayPickPlus(string.Format("{0:n0}", newPicks), true);
                EarnPicks(newPicks); 
            }
        }
        else
        {
            //timetraveler achievement
            timeTravelCount++;
            Analytics.LogTimeTraveler();
        }
    }
}
