/*
 * Tracks each ability's level, owned quantity, state and timers, and keeps the static set of all
 * abilities, the equipped slots, and their save and load. Each ability type has one shared Ability
 * instance in AbilityController.AbilityCollection, and the equipped slots point at those same
 * instances, so a change made through a slot is seen everywhere. Activating a slot calls
 * Ability.ActivateAbility, which moves the ability to InUse and subscribes a per-tick handler to
 * the single one-second timer named by timerName. When the duration runs out, that handler
 * unsubscribes, switches to OnCoolDown and subscribes a second handler that counts CoolDown down
 * to Ready. Loading must restore slot unlocks before levels and equipped abilities, as Deserialize
 * does, because the slot count decides which saved slots are kept.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using I2.Loc;

/// <summary>
/// Saved form of one ability's progress; SerializeAbilityContainers fills it from RawLevel, so
/// boosted and buffed levels are not part of it.
/// </summary>
public struct AbilityContainerStruct
{
    public int level;
    public int quantity;
    public int usages;
    public AbilityType abilityType;
    public bool isNew;

    public string StringConcat()
    {
        // Joins level, quantity, type name and usages with no separators and leaves out isNew;
        // level 2, quantity 15, Drill and 3 usages give "215Drill3".
        return level.ToString() + quantity.ToString() + abilityType.ToString() + usages.ToString();
    }
}

/// <summary>
/// Saved form of one extra slot source and whether it counts as unlocked.
/// </summary>
public struct AbilitySlotStruct
{
    public AbilityController.OriginSlot originSlot;
    public bool IsUnlocked;
    public string StringConcat()
    {
        // IsUnlocked true with SkillTree gives "TrueSkillTree".
        return IsUnlocked.ToString() + originSlot.ToString();
    }
}

public class Ability
{
    #region Vars/Delegates/Events
    public int dropTier;

    public delegate void OnStackableLevelChangeDel(int oldLevel, int newLevel);
    public delegate void OnAbilityStateChangeDel(AbilityState oldState, AbilityState newState);
    public event OnStackableLevelChangeDel OnStackableLevelChange;
    public event OnAbilityStateChangeDel OnAbilityStateChange;
    public event Action OnAbilityUnlock;
    public event Action OnAbilityUpgrade;
    public event Action OnAbilityIconUpdate;
    public event Action<int> OnAbilityCooldownReduced;
    public event Action<string> OnAbilityActivateFail;//localizeKey

    private AbilityState m_currentAbilityState;
    /// <summary>
    /// BuffedLevel is taken from the pending AbilityController.NextAbilityBuffedLevel on activation
    /// and cleared when the state turns to OnCoolDown, so it lasts for one use.
    /// </summary>
    public int BoostedLevel;
    public int BuffedLevel;
    public bool IsNew;
    /// <summary>
    /// Per-level stats and upgrade costs keyed by level; lookups clamp the level to at most the
    /// table's Count, so the top entry also serves any higher level.
    /// </summary>
    public Dictionary<int, AbilityLevelStruct> AbilityLevelCollection = new Dictionary<int, AbilityLevelStruct>();

    /// <summary>
    /// Cost of the next raw level, refreshed by SetLevel and UpgradeAbility; at max level it
    /// repeats the top entry's cost.
    /// </summary>
    public int NextLevelQuantityCost;

    private int m_quantity;
    private int m_StackableUsageLevel;
    private Sprite m_AbilityIcon;

    public Sprite DefaultAbilityIcon;

    public const string AbilityIconPathPrefix = "Textures/Abilities/icons/";

    public enum AbilityState
    {
        Locked,
        Ready,
        OnCoolDown,
        InUse
    };

    #endregion
    #region Common Stats
    /// <summary>
    /// Stays 0 until SetMaxLevel is called, and SetLevel refuses any level above it, so no level
    /// above 0 can be set before then.
    /// </summary>
    private int MaxLevel;
    public int Usages;
    public AbilityType CurrentAbility { get; set; }
    public AbilityState CurrentAbilityState
    {
        get { return m_currentAbilityState; }
        set
        {
            // Handlers run before the field changes, so reading CurrentAbilityState inside one
            // still gives the old state; the event also fires when the new state equals the old
            // one.
            if (OnAbilityStateChange != null)
            {
                OnAbilityStateChange(m_currentAbilityState, value);
            }
            m_currentAbilityState = value;
        }
    }

    public int RawLevel { get; private set; }
    /// <summary>
    /// Raw 2, boosted 1 and buffed 1 give 4; the setter discards its value.
    /// </summary>
    public int CalculatedLevel { get { return BoostedLevel + RawLevel + BuffedLevel; } private set { } }

    public bool IsComingSoon { get; protected set; }
    /// <summary>
    /// Whole seconds, since the shared timer ticks once a second; RestoreCoolDown and SetInUseState
    /// copy it into CoolDown.
    /// </summary>
    public int BaseCoolDown { get; set; }
    public float BaseDuration { get; set; }
    public int CoolDown { get; set; }
    public float Duration { get; set; }
    public int Quantity
    {
        get { return m_quantity; }
        set
        {
            m_quantity = value;

            // A positive quantity on a locked ability unlocks it through UnlockAbility, which sets
            // level 1 and IsNew.
            if (CurrentAbilityState == AbilityState.Locked && m_quantity > 0)
            {
                UnlockAbility();
            }
        }
    }
    public int StackableUsageLevel
    {
        get { return m_StackableUsageLevel; }
        set
        {
            int oldLevel = m_StackableUsageLevel;
            m_StackableUsageLevel = value;

            // Fires on every set, even when the value is unchanged.
            if (OnStackableLevelChange != null)
            {
                OnStackableLevelChange(oldLevel, value);
            }
        }
    }
    public bool IsStackableAbility { get; protected set; }
    public Rarity Rarity { get; protected set; }

    public string AbilityNameKey { get; set; }
    public string AbilityShortNameKey { get; set; }
    public string AbilityDescriptionKey { get; set; }

    public string DurationText { get; private set; }
    public string CoolDownText { get; private set; }
    public bool CoolDownTextBig { get; private set; }
    public string CurrentLevelAbilityStat { get; private set; }
    public string NextLevelAbilityStat { get; private set; }

    #endregion

    public Sprite AbilityIcon
    {
        get
        {
            return m_AbilityIcon;
        }
        protected set
        {
            m_AbilityIcon = value;
            if (OnAbilityIconUpdate != null)
            {
                OnAbilityIconUpdate();
            }
        }
    }

    /// <summary>
    /// Locked is set before CheckAbilityState is attached, so that first state change reaches no
    /// handler.
    /// </summary>
    public Ability(int baseCoolDownInSeconds)
    {
        DurationText = string.Empty;
        BaseCoolDown = baseCoolDownInSeconds;
        CoolDown = 0;
        CurrentAbilityState = AbilityState.Locked;
        RawLevel = 0;

        OnAbilityStateChange += CheckAbilityState;
    }

    #region Virtuals
    public virtual bool ActivateAbility()
    {
        // Activation needs CoolDown at 0, state Ready and RawLevel above 0; otherwise it returns
        // false without raising OnAbilityActivateFail.
        if (IsInCoolDown() == false && CurrentAbilityState == AbilityState.Ready && RawLevel > 0)
        {
            // A pending buff is spent by the first ability that activates successfully, then reset
            // to 0 for all.
            if (AbilityController.NextAbilityBuffedLevel > 0)
            {
                BuffedLevel = AbilityController.NextAbilityBuffedLevel;
                AbilityController.NextAbilityBuffedLevel = 0;
            }

            // The duration is read after the buff is applied, so a buffed use takes its duration
            // from the higher clamped level; SetInUseState then copies BaseDuration into Duration.
            UpdateDurationFromLevelTable();
            SetInUseState();
            return true;
        }
        return false;
    }

    public float GetAbilityStatTypeValue(AbilityStatType statToFind)
    {
        // Reads the entry for the clamped level and returns 0 when that entry has no such stat.
        int level = GetClampedLevel();
        foreach (var abilityStat in AbilityLevelCollection[level].AbilityStat)
        {
            if (abilityStat.Key == statToFind)
            {
                return abilityStat.Value;
            }
        }

        return 0;
    }

    public void RestoreCoolDown()
    {
        if (CurrentAbilityState == AbilityState.Locked)
        {
            return;
        }

        // ActivateCoolDown sets OnCoolDown again, so state handlers get a second
        // OnCoolDown-to-OnCoolDown call before the tick handler is subscribed.
        CurrentAbilityState = AbilityState.OnCoolDown;
        CoolDown = BaseCoolDown;
        ActivateCoolDown();
    }

    /// <summary>
    /// Only zeroes CoolDown and leaves the state alone; a subscribed UpdateCoolDownEvent sees
    /// CoolDown at most 1 on its next tick, unsubscribes and turns OnCoolDown into Ready.
    /// </summary>
    public void ResetCoolDown()
    {
        CoolDown = 0;
    }

    /// <summary>
    /// percent is a fraction: CoolDown 300 with 0.25 gives 225, and the cast drops any fraction; a
    /// result of 0 or less ends the cooldown through SetCoolDown.
    /// </summary>
    public void ReduceCoolDownByPercent(float percent)
    {
        SetCoolDown((int)(CoolDown - (CoolDown * percent)));
    }

    public void ReduceCoolDownBySeconds(int seconds)
    {
        SetCoolDown(CoolDown - seconds);

        // Reports the requested seconds, even when CoolDown was smaller and got clamped to 0.
        if (OnAbilityCooldownReduced != null)
        {
            OnAbilityCooldownReduced(seconds);
        }
    }

    public int GetClampedLevel()
    {
        // With 3 table entries, a calculated level of 4 gives 3.
        return Mathf.Clamp(CalculatedLevel,0,AbilityLevelCollection.Count);
    }
    #endregion

    #region NoVirtuals
    private void SetInUseState()
    {
        if (CurrentAbilityState == AbilityState.Locked)
        {
            return;
        }

        // CoolDown gets its full value when use starts, so IsInCoolDown blocks another activation
        // while InUse; the countdown itself starts only when the duration ends.
        Duration = BaseDuration;
        CoolDown = BaseCoolDown;
        CurrentAbilityState = AbilityState.InUse;
        TimerController.SubscribeToTimer(AbilityController.timerName, UpdateDurationEvent);
        Usages++;
        Achievements.EventAbilityPotionsCheck();
    }

    public virtual void ActivateCoolDown()
    {
        // A locked ability gets no subscription; otherwise UpdateCoolDownEvent joins the shared
        // timer.
        if (CurrentAbilityState != AbilityState.Locked)
        {
            CurrentAbilityState = AbilityState.OnCoolDown;
            TimerController.SubscribeToTimer(AbilityController.timerName, UpdateCoolDownEvent);
            Achievements.EventAbilityUsage();
        }
    }

    public virtual void UpdateCoolDownEvent()
    {
        // Runs once per tick: CoolDown 3 goes to 2, then 1, and on the third tick the handler
        // unsubscribes, sets Ready and stores 0; a Ready state, as SetCoolDown sets for
        // non-positive values, also ends it.
        if (CoolDown <= 1 || CurrentAbilityState == AbilityState.Ready)
        {
            TimerController.UnsubscribeToTimer(AbilityController.timerName, UpdateCoolDownEvent);
            // Only OnCoolDown is turned into Ready, so a Locked or InUse state set meanwhile
            // stays.
            if (CurrentAbilityState == AbilityState.OnCoolDown)
            {
                CurrentAbilityState = AbilityState.Ready;
            }

            CoolDown = 0;
        }
        else
        {
            CoolDown--;
            UpdateStatusText(CoolDown);
        }
    }

    void UpdateDurationEvent()
    {
        // With Duration 5 the ability stays InUse for five ticks; EndAbilityDuration's -1 makes
        // the next tick end it.
        if (Duration <= 1)
        {
            TimerController.UnsubscribeToTimer(AbilityController.timerName, UpdateDurationEvent);
            
            // Texts go back to the base values for the next use, then RestoreCoolDown starts the
            // full cooldown.
            UpdateStatusText(BaseCoolDown);
            UpdateDurationText(BaseDuration);
            RestoreCoolDown();
        }
        else
        {
            Duration--;
            UpdateDurationText(Duration);
        }
    }

    public void PopulateLocalization()
    {
        // All three keys share one term key, with "_SHORT" and "_DESC" appended for the last two.
        AbilityNameKey = Localizer.GetTermKey(CurrentAbility);
        AbilityShortNameKey = Localizer.GetTermKey(CurrentAbility) + "_SHORT";
        AbilityDescriptionKey = Localizer.GetTermKey(CurrentAbility) + "_DESC";
    }

    void UpdateStatusText(int cooldown)
    {
        CoolDownText = GUIUtil.SecondsToMinutesPrettyString(cooldown);
        // 60 seconds or more marks the text as big; 59 does not.
        if (cooldown > 59)
            CoolDownTextBig = true;
        else
            CoolDownTextBig = false;
    }
    void UpdateDurationText(float duration)
    {
        // The cast truncates, so 4.7 shows "4".
        DurationText = ((int)duration).ToString();
    }
    public void EndAbilityDuration()
    {
        Duration = -1;
    }

    #region Ability Upgrade Functions
    public bool HaveQuantityToUpgradeUI()
    {
        // At max level this answers false at once; otherwise Quantity is compared with the cost in
        // the entry for RawLevel + 1, clamped to Count. Raw level 2, entry 3 costing 10 and
        // quantity 12 give true.
        if (IsMaxLevel())
        {
            return false;
        }

        int nextLevelStat = Mathf.Clamp(RawLevel + 1, 0, AbilityLevelCollection.Count);

        return Quantity >= AbilityLevelCollection[nextLevelStat].AmountToUpgrade;
    }

    public AbilityLevelStruct GetAbilityStatsForCurrentLevel()
    {
        // Uses CalculatedLevel but at least 1, so a level-0 ability shows its level 1 stats.
        int currentLevelStat = Mathf.Clamp(CalculatedLevel, 1, AbilityLevelCollection.Count);
        return AbilityLevelCollection[currentLevelStat];
    }

    public AbilityLevelStruct GetAbilityStatsForNextLevel()
    {
        // Uses RawLevel only, so boosts and buffs don't shift the next level shown.
        int nextLevelStat = Mathf.Clamp(RawLevel + 1, 1, AbilityLevelCollection.Count);
        return AbilityLevelCollection[nextLevelStat];
    }

    //This is for the UI to call.
    public void UpgradeAbilityWithQuantityDecrement()
    {
        // Subtracts the next level's cost through the Quantity setter, then raises the level by
        // one.
        int nextLevelStat = Mathf.Clamp(RawLevel + 1, 0, AbilityLevelCollection.Count);
        Quantity -= AbilityLevelCollection[nextLevelStat].AmountToUpgrade;

        UpgradeAbility();
    }
    /// <summary>
    /// This is used for debugging, and is the subset of what the UI generally does.
    /// </summary>
    public virtual void UpgradeAbility()
    {
        // SetLevel ignores levels above MaxLevel, but the cooldown reset, price refresh and
        // OnAbilityUpgrade still follow.
        SetLevel(RawLevel + 1);
        // Clearing CoolDown lets a cooling ability become Ready on its next tick.
        ResetCoolDown();
        CalculatePricesForNextLevel();

        if (OnAbilityUpgrade != null)
        {
            OnAbilityUpgrade();
        }
    }

    public virtual void UpdateAbilityDescriptionLevels(Dictionary<int, string> abilityDescription)
    {
        // Text for the next level, or "MAX" when the dictionary has no entry for it.
        if (abilityDescription.ContainsKey(RawLevel + 1))
        {
            NextLevelAbilityStat = abilityDescription[RawLevel + 1];
        }
        else
        {
            NextLevelAbilityStat = "MAX";
        }

        // Level 0 uses the level 1 text; the dictionary must hold that key, or the lookup throws
        // KeyNotFoundException.
        CurrentLevelAbilityStat = abilityDescription[Math.Max(1, RawLevel)];
    }

    public virtual void SetLevel(int level)
    {
        // Levels above MaxLevel are dropped without notice, and setting 0 doesn't lock, which is
        // why ResetAll sets Locked itself.
        if (level <= MaxLevel)
        {
            RawLevel = level;
            if (RawLevel > 0 && CurrentAbilityState == AbilityState.Locked)
            {
                CurrentAbilityState = AbilityState.Ready;
            }

            // Refreshes BaseDuration and the next-level cost for the new level.
            UpdateDurationFromLevelTable();
            CalculatePricesForNextLevel();
        }
    }

    public void UpdateDurationFromLevelTable()
    {
        int level = GetClampedLevel();
        // A clamped level of 0 leaves BaseDuration as it is; only BaseDuration changes here, never
        // a running Duration.
        if (level > 0)
        {
            foreach (var abilityStat in AbilityLevelCollection[level].AbilityStat)
            {
                if (abilityStat.Key == AbilityStatType.Duration)
                {
                    BaseDuration = abilityStat.Value;
                    UpdateDurationText(BaseDuration);
                }
            }
        }
    }

    /// <summary>
    /// A positive value starts the tick handler if none runs for this ability; zero or less ends
    /// the cooldown at once, even during use, giving Ready, or Locked at level 0. A locked ability
    /// with a positive value gets no handler, yet the value is stored.
    /// </summary>
    public void SetCoolDown(int seconds)
    {
        if (seconds > 0)
        {
            // The state changes before CoolDown is stored. An ability already cooling down or in
            // use keeps its one tick subscription.
            if (CurrentAbilityState != AbilityState.OnCoolDown && CurrentAbilityState != AbilityState.InUse)
            {
                ActivateCoolDown();
            }
        }
        else
        {
            seconds = 0;
            CurrentAbilityState = (RawLevel > 0 ? AbilityState.Ready : AbilityState.Locked);
        }

        CoolDown = seconds;
    }

    public void SetMaxLevel(int maxLevel)
    {
        MaxLevel = maxLevel;
    }

    public virtual void UnlockAbility()
    {
        // Only a level-0 ability is raised to level 1 and marked new; OnAbilityUnlock fires either
        // way.
        if (RawLevel < 1)
        {
            SetLevel(1);
            CurrentAbilityState = AbilityState.Ready;
            IsNew = true;
        }

        if (OnAbilityUnlock != null)
        {
            OnAbilityUnlock();
        }
    }
    #endregion

    public bool IsMaxLevel()
    {
        // Before SetMaxLevel both values are 0, so a level-0 ability counts as max level and
        // offers no upgrade.
        return (RawLevel == MaxLevel);
    }

    public bool IsUnlocked()
    {
        // Needs both a non-Locked state and a level above 0.
        return CurrentAbilityState != AbilityState.Locked && RawLevel != 0;
    }

    public Color GetRarityColor()
    {
        // Rarity values other than the four listed give white.
        Color value = Color.white;
        switch(Rarity)
        {
            case Rarity.Common: value = ResourceManager.qualityCommon; break;
            case Rarity.Rare: value = ResourceManager.qualityRare; break;
            case Rarity.Epic: value = ResourceManager.qualityEpic; break;
            case Rarity.Legendary: value = ResourceManager.qualityLegendary; break;
        }
        return value;
    }
    #endregion

    #region Private
    /// <summary>
    /// For subclasses to report a failed activation with a localization key.
    /// </summary>
    protected virtual void RaiseFailureEvent(string localizeKey)
    {
        if (OnAbilityActivateFail != null)
        {
            OnAbilityActivateFail(localizeKey);
        }
    }
    #endregion

    #region Private
    private bool IsInCoolDown()
    {
        return CoolDown > 0;
    }

    private void CalculatePricesForNextLevel()
    {
        // At max level the index clamps to Count, so the top entry's cost is kept.
        int nextLevelStat = Mathf.Clamp(RawLevel + 1, 0, AbilityLevelCollection.Count);
        NextLevelQuantityCost = AbilityLevelCollection[nextLevelStat].AmountToUpgrade;
    }

    /// <summary>
    /// Attached in the constructor; clearing BuffedLevel when the cooldown starts limits a buff to
    /// one use.
    /// </summary>
    private void CheckAbilityState(AbilityState previousState, AbilityState newState)
    {
        if(newState == AbilityState.OnCoolDown)
        {
            BuffedLevel = 0;
        }
    }
    #endregion
}

/// <summary>
/// Static owner of all abilities, the equipped slots and the shared cooldown timer; its static
/// constructor creates and starts the timer and sets up empty slots.
/// </summary>
public static class AbilityController
{
    #region Vars
    public enum OriginSlot
    {
        SkillTree,
        EnderShop
    }

    /// <summary>
    /// Extra slot sources; only entries holding true add a slot.
    /// </summary>
    private static Dictionary<OriginSlot, bool> AdditionalSlotsUnlocked = new Dictionary<OriginSlot, bool>();

    /// <summary>
    /// Name of the one-second timer that every ability tick handler subscribes to.
    /// </summary>
    public const string timerName = "PlayerController";

    /// <summary>
    /// MAX_ABILITY_SLOTS entries; CalculateSlotUnlocks keeps slots at or past
    /// CurrentAbilitySlotsUnlocked null.
    /// </summary>
    public static Ability[] AbilitiesEquipped;

    /// <summary>
    /// Per-slot CoolDown snapshot from SetupResumeCooldowns; UpdateCooldownsFromResume works only
    /// once it exists with MAX_ABILITY_SLOTS entries.
    /// </summary>
    private static int[] AbilityResumeCooldowns;

    public delegate void OnAbilityChangeDel(Ability oldAbility, Ability newAbility);
    public static event OnAbilityChangeDel OnAbilityChange;

    public delegate void OnAbilityActivatedDel(int abilityEquippedSlot);
    public static event OnAbilityActivatedDel OnAbilityActivated;

    /// <summary>
    /// Pending buff level, applied to and cleared by the next ability that activates successfully.
    /// </summary>
    public static int NextAbilityBuffedLevel;
    public static event Action OnAbilityControllerDeserialize;

    public const int MAX_ABILITY_SLOTS = 5;
    public const int DEFAULT_ABILITY_SLOTS = 3;
    /// <summary>
    /// 3 plus one per true source; with both sources it reaches MAX_ABILITY_SLOTS, 5.
    /// </summary>
    public static int CurrentAbilitySlotsUnlocked = DEFAULT_ABILITY_SLOTS;

    public static event Action OnAbilitySlotChange;

    public static Ability LastAbilityUsed;

    #region SKILL TREE
    /// <summary>
    /// One instance per type, built with its base cooldown in seconds, for example 900 for Drill;
    /// equipped slots and loaded data refer to these.
    /// </summary>
    public static Dictionary<AbilityType, Ability> AbilityCollection = new Dictionary<AbilityType, Ability>
    {
        {AbilityType.Drill, new Drill(900)},
        {AbilityType.EnchantSpell, new EnchantSpell(300)},
        {AbilityType.CritChancePotion, new PotionCritAbility(180)},
        {AbilityType.BlockRandomizer, new BlockRandomizerAbility(300)},
        {AbilityType.TNT, new TNTAbility(150)},
        {AbilityType.Bucket, new BucketAbility(90)},
        {AbilityType.LuckPotion, new LuckPotionAbility(600)},
        {AbilityType.PPSBoostPotion, new PPSBoostAbility(600)},
        {AbilityType.PotionOfStrength, new DamageBoostAbility(600)},
        {AbilityType.Reload, new ReloadAbility(250)},
        {AbilityType.Buffer, new BuffAbility(150)},
        {AbilityType.LightningStrike, new LightningStrikeAbility(600)},
        {AbilityType.Potato, new ExpandingExplosionAbility(500)},
        {AbilityType.BlockDiscovery, new BlockDiscoveryAbility(600)},
        {AbilityType.AllStatBoostPotion, new AllStatPotionAbility(600)},
        {AbilityType.Teleport, new TeleportAbility(600)},
        {AbilityType.MobDiscovery, new MobDiscoveryAbility(600)},
        {AbilityType.StatusEffectStrength, new StatusEffectStrengthAbility(120)},
    };

    #endregion
    #endregion
    #region Logic
    /// <summary>
    /// Static field initializers run before this body, so AdditionalSlotsUnlocked exists when
    /// ResetAbilitySlots uses it.
    /// </summary>
    static AbilityController()
    {
        SetUpCoolDownTimer();
        ResetAbilitySlots();
    }

    public static void AddAbilitySlot(OriginSlot originSlot, bool shouldUpdateUI = true)
    {
        // Adding a source twice changes nothing, but the count is still recalculated and the event
        // raised.
        if (!AdditionalSlotsUnlocked.ContainsKey(originSlot))
        {
            AdditionalSlotsUnlocked.Add(originSlot, true);
        }

        CalculateSlotUnlocks(shouldUpdateUI);
    }

    public static void RemoveAbilitySlot(OriginSlot originSlot, bool shouldUpdateUI = true)
    {
        // Losing a source can lower the count, and CalculateSlotUnlocks then empties slots past
        // it.
        if (AdditionalSlotsUnlocked.ContainsKey(originSlot))
        {
            AdditionalSlotsUnlocked.Remove(originSlot);
        }

        CalculateSlotUnlocks(shouldUpdateUI);
    }

    public static void ResetAbilitySlots()
    {
        // Unequips everything by replacing the array, and always fires OnAbilitySlotChange.
        AbilitiesEquipped = new Ability[MAX_ABILITY_SLOTS];
        AdditionalSlotsUnlocked.Clear();
        CalculateSlotUnlocks(true);
    }

    public static bool IsSpecialSlotUnlocked(OriginSlot originSlot)
    {
        if (AdditionalSlotsUnlocked.ContainsKey(originSlot))
        {
            return AdditionalSlotsUnlocked[originSlot];
        }
        return false;
    }

    static void CalculateSlotUnlocks(bool shouldUpdateUI)
    {
        CurrentAbilitySlotsUnlocked = DEFAULT_ABILITY_SLOTS;
        foreach (bool slotUnlocked in AdditionalSlotsUnlocked.Values)
        {
            if (slotUnlocked)
            {
                CurrentAbilitySlotsUnlocked++;
            }
        }
        // With one true source the count is 4, so only slot 4 is emptied; emptying a slot here
        // raises no OnAbilityChange.
        for (int i = 0; i < AbilitiesEquipped.Length; i++)
        {
            if (i >= CurrentAbilitySlotsUnlocked)
            {
                AbilitiesEquipped[i] = null;
            }
        }

        if(shouldUpdateUI && OnAbilitySlotChange != null)
        {
            OnAbilitySlotChange();
        }
    }

    public static void UnlockAbility(AbilityType abilityToUnlock)
    {
        // Unknown types and abilities already unlocked are ignored.
        if (AbilityCollection.ContainsKey(abilityToUnlock) && !AbilityCollection[abilityToUnlock].IsUnlocked())
        {
            AbilityCollection[abilityToUnlock].UnlockAbility();
        }
    }

    public static void ActivateAbility(int abilityIndex)
    {
        // abilityIndex must lie within 0 to 4; an empty slot or failed activation does nothing,
        // and LastAbilityUsed is set only after OnAbilityActivated.
        var ability = AbilitiesEquipped[abilityIndex];
        if (ability == null)
        {
            return;
        }

        if(ability.ActivateAbility())
        {
            if(OnAbilityActivated != null)
            {
                OnAbilityActivated(abilityIndex);
            }

            LastAbilityUsed = ability;
        }
    }

    public static void EquipAbility(AbilityType abilityToEquip, AbilityType abilityToUnequip)
    {
        // Slots are checked in order and the first matching case wins; with AbilityType.None as
        // the outgoing type, the ability fills the first empty slot and the change is reported as
        // coming from null. If no case matches, nothing changes.
        for (int i = 0; i < AbilitiesEquipped.Length; i++)
        {
            if (AbilitiesEquipped[i] == null && abilityToUnequip == AbilityType.None)
            {
                AbilitiesEquipped[i] = AbilityCollection[abilityToEquip];
                if (OnAbilityChange != null)
                {
                    OnAbilityChange(null, AbilityCollection[abilityToEquip]);
                }
                return;
            }
            // An outgoing type that is not equipped fills the first empty slot; one that is
            // equipped is looked for past empty slots and replaced in its own slot.
            if (AbilitiesEquipped[i] == null && Array.IndexOf(AbilitiesEquipped, AbilityCollection[abilityToUnequip]) < 0)
            {
                AbilitiesEquipped[i] = AbilityCollection[abilityToEquip];
                if (OnAbilityChange != null)
                {
                    OnAbilityChange(AbilityCollection[abilityToUnequip], AbilityCollection[abilityToEquip]);
                }
                return;
            }
            // Replaces the ability in the slot that holds the outgoing type.
            if (AbilitiesEquipped[i] != null && AbilitiesEquipped[i].CurrentAbility == abilityToUnequip)
            {
                AbilitiesEquipped[i] = AbilityCollection[abilityToEquip];
                if (OnAbilityChange != null)
                {
                    OnAbilityChange(AbilityCollection[abilityToUnequip], AbilityCollection[abilityToEquip]);
                }
                return;
            }
        }
    }

    public static void RefreshAllCooldowns()
    {
        // Only zeroes CoolDown; each running tick handler makes its ability Ready on the next
        // tick.
        for (int i = 0; i < AbilitiesEquipped.Length; i++)
        {
            if (AbilitiesEquipped[i] != null)
            {
                AbilitiesEquipped[i].ResetCoolDown();
            }
        }
    }

    public static bool AnyAbilityOnCooldown()
    {
        return TimerController.IsRunning(timerName);
    }

    public static void SetupResumeCooldowns()
    {
        // Empty slots stay 0, and the array always matches AbilitiesEquipped in length.
        AbilityResumeCooldowns = new int[AbilitiesEquipped.Length];
        for (int i = 0; i < AbilitiesEquipped.Length; i++)
        {
            if (AbilitiesEquipped[i] != null)
            {
                AbilityResumeCooldowns[i] = AbilitiesEquipped[i].CoolDown;
            }
        }
    }

    public static void UpdateCooldownsFromResume(DateTime lastResume)
    {
        if (AbilityResumeCooldowns != null && AbilityResumeCooldowns.Length == MAX_ABILITY_SLOTS) // If this is null, then the game was probably closed off a fresh save
        {
            int timeDifference = 0;
            DateTime curTime = UnbiasedTime.Instance.UtcNow();
            // Elapsed whole seconds from the unbiased clock; a clock behind lastResume counts as
            // 0.
            if (curTime > lastResume)
            {
                TimeSpan diff = curTime.Subtract(lastResume);
                timeDifference = (int)diff.TotalSeconds;
            }
            foreach (Ability a in AbilitiesEquipped)
            {
                // Only abilities still cooling down change: CoolDown 100 after 30 seconds becomes
                // 70, and after 250 seconds SetCoolDown gets -150, stores 0 and sets Ready.
                if (a != null && a.CurrentAbilityState == Ability.AbilityState.OnCoolDown && a.CoolDown > 0)
                {
                    a.SetCoolDown(a.CoolDown - timeDifference);
                }
            }
        }
    }

    public static void UpdateCoolDownTimers(DateTime lastSave)
    {
        DateTime curTime = UnbiasedTime.Instance.UtcNow();
        if (curTime > lastSave)
        {
            TimeSpan diff = curTime.Subtract(lastSave);
            int seconds = (int)diff.TotalSeconds;
            // Unlike the resume path, this changes every equipped ability whatever its state; an
            // idle ability at 0 gets a negative value and stays at 0, Ready or, at level 0,
            // Locked.
            for (int i = 0; i < AbilitiesEquipped.Length; i++)
            {
                if (AbilitiesEquipped[i] != null)
                {
                    AbilitiesEquipped[i].SetCoolDown(AbilitiesEquipped[i].CoolDown - seconds);
                }
            }
        }
    }
    #endregion

    #region Timer
    static void SetUpCoolDownTimer()
    {
        // The 1-second interval makes each tick one second of cooldown or duration.
        TimerController.AddTimer(timerName, 1f, false);
        TimerController.StartTimer(timerName);
    }
    #endregion

    #region UI
    public static bool HasAbilityUpgrade()
    {
        // True as soon as any ability, equipped or not, can pay for its next level.
        foreach (AbilityType type in AbilityCollection.Keys)
        {
            Ability ab = AbilityCollection[type];

            if (ab.HaveQuantityToUpgradeUI())
            {
                return true;
            }
        }
        return false;
    }

    public static bool AttemptAbilityUpgrade(Ability ability)
    {
        if (ability.HaveQuantityToUpgradeUI())
        {
            ability.UpgradeAbilityWithQuantityDecrement();

            // Logs the level reached after the upgrade, with the localized ability name.
            Analytics.LogAbilityUpgrade(ability.RawLevel, ScriptLocalization.Get(ability.AbilityNameKey));

            return true;
        }
        return false;
    }

    #endregion

    #region Serializer
    public static string GenerateSerializedString(List<AbilityContainerStruct> listOfAbilityContainers, List<AbilitySlotStruct> listofAbilitySlots, BucketAbility.BucketState bucketState, List<AbilitySlotStruct> listOfArtifactSlots)
    {
        // Joins containers, then ability slots, then artifact slots, then the bucket state, in
        // that order and with no separators.
        string returnString = string.Empty;
        foreach (AbilityContainerStruct AbilityContainer in listOfAbilityContainers)
        {
            returnString += AbilityContainer.StringConcat();
        }
        foreach (AbilitySlotStruct AbilitySlot in listofAbilitySlots)
        {
            returnString += AbilitySlot.StringConcat();
        }
        foreach (AbilitySlotStruct ArtifactSlot in listOfArtifactSlots)
        {
            returnString += ArtifactSlot.StringConcat();
        }
        returnString += bucketState.ToString();
        return returnString;
    }

    public static List<AbilityContainerStruct> SerializeAbilityContainers()
    {
        List<AbilityContainerStruct> abilityContainerList = new List<AbilityContainerStruct>();

        // Follows the collection's order and stores RawLevel only.
        foreach (Ability a in AbilityCollection.Values)
        {
            AbilityContainerStruct container = new AbilityContainerStruct()
            {
                quantity = a.Quantity,
                abilityType = a.CurrentAbility,
                level = a.RawLevel,
                usages = a.Usages,
                isNew = a.IsNew
            };
            abilityContainerList.Add(container);
        }

        return abilityContainerList;

    }

    public static List<AbilitySlotStruct> SerializeAbilitySlots()
    {
        List<AbilitySlotStruct> list = new List<AbilitySlotStruct>();

        // One entry per stored source, each true as added by AddAbilitySlot.
        foreach (var kp in AdditionalSlotsUnlocked)
        {
            list.Add(new AbilitySlotStruct()
            {
                originSlot = kp.Key,
                IsUnlocked = kp.Value
            });
        }

        return list;
    }

    public static void Deserialize(List<AbilityContainerStruct> abilityContainers, AbilityType[] abilitiesEquippedFromSaveFile, int[] abilityCooldowns, AbilityType lastAbilityUsed, List<AbilitySlotStruct> additionalSlotsUnlocked, BucketAbility.BucketState bucketState)
    {
        // Starts from reset slots and restores slot unlocks without UI events, so the unlocked
        // count is known before slots are filled; then come levels, quantities and equipped slots.
        // abilityCooldowns needs an entry for every saved slot that gets filled.
        bool foundNull = false;
        List<AbilityType> equippedAbilities = new List<AbilityType>();

        ResetAbilitySlots();

        if (additionalSlotsUnlocked != null)
        {
            foreach (AbilitySlotStruct savedSlot in additionalSlotsUnlocked)
            {
                // false holds back OnAbilitySlotChange until the final CalculateSlotUnlocks.
                AddAbilitySlot(savedSlot.originSlot, false);
            }
        }

        if (abilityContainers != null)
        {
            foreach (AbilityContainerStruct ability in abilityContainers)
            {
                if (AbilityCollection.ContainsKey(ability.abilityType))
                {
                    // When SetLevel accepts a positive level the ability becomes Ready, so the
                    // Quantity setter won't unlock it again; a saved level 0 with a positive
                    // quantity is unlocked by the setter, and IsNew is then overwritten from the
                    // save.
                    AbilityCollection[ability.abilityType].SetLevel(ability.level);
                    AbilityCollection[ability.abilityType].Quantity = ability.quantity;
                    AbilityCollection[ability.abilityType].Usages = ability.usages;
                    AbilityCollection[ability.abilityType].IsNew = ability.isNew;
                }
            }
        }

        // Iterate through saved equipped abilities
        for (int i = 0; i < abilitiesEquippedFromSaveFile.Length; i++)
        {
            // foundNull records whether the save held any empty slot; it only matters for the
            // empty-slot check below.
            if (abilitiesEquippedFromSaveFile[i] == AbilityType.None && !foundNull)
            {
                foundNull = true;
            }
            // If the same ability type shows up twice in the saved slots, every slot is cleared
            // and the rest of the list is skipped. Abilities already equipped in earlier slots are
            // dropped too, and each one keeps the cooldown it was given. The restored slot unlocks
            // stay.
            if (equippedAbilities.Contains(abilitiesEquippedFromSaveFile[i])) //ERROR!!
            {
                AbilitiesEquipped = new Ability[MAX_ABILITY_SLOTS];
                break;
            }
            // Saved slots at or past the unlocked count are left empty.
            if (AbilityCollection.ContainsKey(abilitiesEquippedFromSaveFile[i]) && CurrentAbilitySlotsUnlocked > i)
            {
                // The ability goes into its saved slot i, so an empty slot saved before it stays
                // empty, and the change is announced as EquipAbility does for an empty slot.
                AbilitiesEquipped[i] = AbilityCollection[abilitiesEquippedFromSaveFile[i]];
                if (OnAbilityChange != null)
                {
                    OnAbilityChange(null, AbilitiesEquipped[i]);
                }
                if (AbilitiesEquipped[i] != null)
                {
                    // For a positive saved value this starts the tick handler; for 0 the ability
                    // becomes Ready, or Locked at level 0.
                    AbilitiesEquipped[i].SetCoolDown(abilityCooldowns[i]);
                    equippedAbilities.Add(abilitiesEquippedFromSaveFile[i]);
                }
            }
            else
            {
                AbilitiesEquipped[i] = null;
            }
        }

        // Unknown types leave LastAbilityUsed as it was.
        if (AbilityCollection.ContainsKey(lastAbilityUsed))
        {
            LastAbilityUsed = AbilityCollection[lastAbilityUsed];
        }

        // Assumes the Bucket entry is a BucketAbility.
        var bucketAbility = (AbilityCollection[AbilityType.Bucket] as BucketAbility);
        bucketAbility.CurrentBucketState = bucketState;

        //=========
        // The following if statement is for the players that are caught in the ender ability freeze bug.  Their abilities have all been reset
        int count = 0;
        foreach (Ability a in AbilitiesEquipped)
        {
            if (a == null && foundNull == false)
                count++;
        }
        // count holds empty slots only when the save had no None entry, and more than three means
        // at least four of five are empty. Saved slots [Drill, Drill] clear every slot through the
        // duplicate check, leaving five empty, so slots 0 to 2 get CritChancePotion, EnchantSpell
        // and TNT where those have a level.
        if (count > DEFAULT_ABILITY_SLOTS)
        {
            if (AbilityCollection[AbilityType.CritChancePotion].RawLevel > 0)
                AbilitiesEquipped[0] = AbilityCollection[AbilityType.CritChancePotion];
            if (AbilityCollection[AbilityType.EnchantSpell].RawLevel > 0)
                AbilitiesEquipped[1] = AbilityCollection[AbilityType.EnchantSpell];
            if (AbilityCollection[AbilityType.TNT].RawLevel > 0)
                AbilitiesEquipped[2] = AbilityCollection[AbilityType.TNT];
        }
        //=========
        CalculateSlotUnlocks(true);

        if (OnAbilityControllerDeserialize != null)
        {
            OnAbilityControllerDeserialize();
        }
    }

    public static void ResetAll()
    {
        // Slots are reset before the levels, and every ability is then unequipped.
        ResetAbilitySlots();

        foreach (Ability a in AbilityCollection.Values)
        {
            // SetLevel(0) leaves the state alone and a quantity of 0 doesn't unlock, so Locked is
            // set explicitly last.
            a.SetLevel(0);
            a.Quantity = 0;
            a.CurrentAbilityState = Ability.AbilityState.Locked;
        }

        // Listeners refresh through the same event that a load raises.
        if (OnAbilityControllerDeserialize != null)
        {
            OnAbilityControllerDeserialize();
        }
    }

    public static void UpdateUsageStatsForAbility(AbilityType abilityToUse, int usages)
    {
        // Overwrites the count instead of adding to it; values of 0 or less and unknown types are
        // ignored.
        if (usages > 0 && AbilityCollection.ContainsKey(abilityToUse))
        {
            AbilityCollection[abilityToUse].Usages = usages;
        }
    }
    #endregion
}
