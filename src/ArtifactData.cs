/*
 * Holds one artifact's power level and its randomly rolled boosts, and rebuilds them from a stored
 * seed. RollArtifactStats seeds a System.Random, picks the icon and localized name, then
 * dispatches on creationVersion to a roll routine. That routine clears every boost dictionary and
 * list, makes one skill or ability roll per power level, and calls FinalizeArtifactRoll to copy
 * the dictionaries into amount-sorted lists and raise OnArtifactChange. Rerolling and upgrading
 * spend artifact dust first: a reroll takes a fresh seed, while an upgrade keeps the seed and adds
 * a level. Rarity helpers map the level to a tier, label and color, and ArtifactRollConstants
 * supplies the pools.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ArtifactData
{
    public bool isNew;
    private const string TAB_ARTIFACT = "ARTIFACT/";

    public int originalListIndex = -1;

    /// <summary>
    /// New artifacts use the current roll scheme (version 2, RollV3_1) until SetCreationVersion
    /// says otherwise; the name is a placeholder until RollArtifactStats picks a localized one.
    /// </summary>
    public ArtifactData()
    {
        creationVersion = CURR_CREATION_VERSION;
        artifactName = "Artifact";
    }

    /// <summary>
    /// Number of boost rolls the artifact gets, and the key for its rarity tier and dust costs; set
    /// only through SetBasePowerLevel.
    /// </summary>
    public int basePowerLevel { get; private set; }

    /// <summary>
    /// Chooses the roll routine in RollArtifactStats: 1 runs RollV3, 2 runs RollV3_1, and any other
    /// value falls back to RollV3.
    /// </summary>
    public const int CURR_CREATION_VERSION = 2;

    /// <summary>
    /// Meant to hold STATE_INACTIVE or STATE_ACTIVE; this class never sets or checks it.
    /// </summary>
    public int currState { get; set; }

    public const int STATE_INACTIVE = 0;

    public const int STATE_ACTIVE = 1;

    /// <summary>
    /// Seed of the last roll; keeping it lets UpgradeArtifactLevel rebuild the same artifact at the
    /// next level.
    /// </summary>
    public int randomSeedValue { get; private set; }
    /// <summary>
    /// Shared by all roll helpers, so the order and number of their draws decides every result;
    /// RollArtifactStats and each roll routine reset it from the seed.
    /// </summary>
    private System.Random m_randomGen;
    public int creationVersion { get; private set; }

    public Sprite artifactIcon { get; private set; }

    public string artifactName { get; private set; }

    /// <summary>
    /// Each boost kind is kept twice: the dictionary counts how many rolls landed on each type, and
    /// the list is its sorted copy built by FinalizeArtifactRoll. Both are cleared at the start of
    /// each roll, and the properties below hand out these live collections themselves.
    /// </summary>
    Dictionary<SkillType, int> m_skillBoostDict = new Dictionary<SkillType, int>();
    List<ArtifactController.ArtifactBoostData<SkillType>> m_skillBoostList = new List<ArtifactController.ArtifactBoostData<SkillType>>();
    Dictionary<AbilityType, int> m_abilityBoostDict = new Dictionary<AbilityType, int>();
    List<ArtifactController.ArtifactBoostData<AbilityType>> m_abilityBoostList = new List<ArtifactController.ArtifactBoostData<AbilityType>>();
    Dictionary<Stat, int> m_statBoostDict = new Dictionary<Stat, int>();
    List<ArtifactController.ArtifactBoostData<Stat>> m_statBoostList = new List<ArtifactController.ArtifactBoostData<Stat>>();
    public Dictionary<SkillType, int> skillBoostDict
    {
        get
        {
            return m_skillBoostDict;
        }
    }

    public List<ArtifactController.ArtifactBoostData<SkillType>> skillBoostList
    {
        get
        {
            return m_skillBoostList;
        }
    }

    public Dictionary<AbilityType, int> abilityBoost
    {
        get
        {
            return m_abilityBoostDict;
        }
    }

    public List<ArtifactController.ArtifactBoostData<AbilityType>> abilityBoostList
    {
        get
        {
            return m_abilityBoostList;
        }
    }

    public Dictionary<Stat, int> statBoost
    {
        get
        {
            return m_statBoostDict;
        }
    }

    public List<ArtifactController.ArtifactBoostData<Stat>> statBoostList
    {
        get
        {
            return m_statBoostList;
        }
    }

    /// <summary>
    /// Raised by FinalizeArtifactRoll once the sorted lists have been rebuilt.
    /// </summary>
    public event Action OnArtifactChange;

    /// <summary>
    /// Only changes which routine the next RollArtifactStats uses; it does not reroll.
    /// </summary>
    public void SetCreationVersion(int p_version)
    {
        creationVersion = p_version;
    }

    /// <summary>
    /// Stores the level without rerolling; reaching 25 or more also reports the legendary-artifact
    /// achievement.
    /// </summary>
    public void SetBasePowerLevel(int p_level)
    {
        basePowerLevel = p_level;

        if(p_level >= 25)
        {
            Achievements.GetAchievement(Achievements.AcIds.LegendaryArtifactOf25OrMore, false);
        }
    }
    /// <summary>
    /// Returns false and changes nothing when the dust for the current level cannot be spent; on
    /// success the artifact moves to the current roll version and gets a new seed.
    /// </summary>
    public bool TryRerollStats()
    {
        if(ArtifactDust.Spend((RerollDustCost)))
        {
            RerollArtifactStats();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Draws a fresh seed from Unity's random, then asks the controller to recompute stats that
    /// depend on artifacts.
    /// </summary>
    void RerollArtifactStats()
    {
        creationVersion = CURR_CREATION_VERSION;
        RollArtifactStats(UnityEngine.Random.Range(0, int.MaxValue));
        ArtifactController.instance.RefreshAffectedStats();
    }

    /// <summary>
    /// The cost is read before the level rises, so the price is the one for the current level.
    /// </summary>
    public bool TryUpgradeLevel()
    {
        if (ArtifactDust.Spend((UpgradeDustCost)))
        {
            UpgradeArtifactLevel();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Keeps the old seed, so with unchanged game data the icon, name and, under version 2, the
    /// earlier rolls repeat and the new level adds one more roll; under version 1 the ability pool
    /// depends on the whole level, so earlier picks can change.
    /// </summary>
    void UpgradeArtifactLevel()
    {
        SetBasePowerLevel(basePowerLevel+1);
        RollArtifactStats(randomSeedValue);
    }

    /// <summary>
    /// Same seed, version and game data give the same artifact. The icon and name drawn here are
    /// drawn again inside the roll routine from a new generator with the same seed, so both land on
    /// the same display entry.
    /// </summary>
    public void RollArtifactStats(int seed)
    {
        m_randomGen = new System.Random(seed);

        randomSeedValue = seed;

        int displayIndex = m_randomGen.Next(0, ArtifactController.instance.artifactDisplayData.Length);
        artifactIcon = ArtifactController.instance.artifactDisplayData[displayIndex].icon;
        artifactName = I2.Loc.ScriptLocalization.Get(TAB_ARTIFACT + ArtifactController.instance.artifactDisplayData[displayIndex].localizeNameKey);
        
        switch(creationVersion)
        {
        case 1:
            RollV3(seed);
            break;
        case 2:
            RollV3_1(seed);
            break;
        default:
            RollV3(seed);
            break;
        }
    }

    /// <summary>
    /// Fixed test roll: ignores the seed and gives a single Drill boost of 200.
    /// </summary>
    void RollTest(int seed)
    {
        m_skillBoostDict.Clear();
        m_skillBoostList.Clear();

        m_statBoostDict.Clear();
        m_abilityBoostDict.Clear();

        m_statBoostList.Clear();
        m_abilityBoostList.Clear();
        var abilityBoostData = new ArtifactController.ArtifactBoostData<AbilityType>();
        abilityBoostData.boostType = AbilityType.Drill;
        abilityBoostData.amount = 200;
        m_abilityBoostDict.Add(AbilityType.Drill, 200);
        FinalizeArtifactRoll();
    }
    /// <summary>
    /// Version 1 scheme: one roll per power level, each a coin flip between an ability and a skill.
    /// Example: level 3 makes three rolls, such as ability, skill, ability, which gives counts of 1
    /// each, or a count of 2 where a type repeats.
    /// </summary>
    void RollV3(int seed)
    {
        m_randomGen = new System.Random(seed);

        randomSeedValue = seed;

        int displayIndex = m_randomGen.Next(0, ArtifactController.instance.artifactDisplayData.Length);
        artifactIcon = ArtifactController.instance.artifactDisplayData[displayIndex].icon;
        artifactName = I2.Loc.ScriptLocalization.Get(TAB_ARTIFACT + ArtifactController.instance.artifactDisplayData[displayIndex].localizeNameKey);

        m_skillBoostDict.Clear();
        m_skillBoostList.Clear();

        m_statBoostDict.Clear();
        m_abilityBoostDict.Clear();

        m_statBoostList.Clear();
        m_abilityBoostList.Clear();


        int powerLevelToRollThrough = basePowerLevel;

        // The coin flips come from a second generator seeded once by the main one, so the flip
        // sequence does not shift when skill or ability rolls take extra draws from m_randomGen.
        System.Random rollRandomStatAbility = new System.Random(m_randomGen.Next(0, int.MaxValue));
        while (powerLevelToRollThrough > 0)
        {
            switch(rollRandomStatAbility.Next(0, 2))
            {
                case 0:
                    RollAbilityV3();
                    break;
                case 1:
                    RollSkillV3();
                    break;
            }
            powerLevelToRollThrough--;
        }
        FinalizeArtifactRoll();
    }

    /// <summary>
    /// Version 2 scheme: same flow as RollV3, but the ability pool widens with the roll's position
    /// instead of the artifact's level, so a high-level artifact still spends its first rolls on
    /// Common abilities.
    /// </summary>
    void RollV3_1(int seed)
    {
        m_randomGen = new System.Random(seed);

        randomSeedValue = seed;

        int displayIndex = m_randomGen.Next(0, ArtifactController.instance.artifactDisplayData.Length);
        artifactIcon = ArtifactController.instance.artifactDisplayData[displayIndex].icon;
        artifactName = I2.Loc.ScriptLocalization.Get(TAB_ARTIFACT + ArtifactController.instance.artifactDisplayData[displayIndex].localizeNameKey);

        m_skillBoostDict.Clear();
        m_skillBoostList.Clear();

        m_statBoostDict.Clear();
        m_abilityBoostDict.Clear();

        m_statBoostList.Clear();
        m_abilityBoostList.Clear();


        int powerLevelToRollThrough = basePowerLevel;
        // Counts every roll from 1, skill rolls included, so the tier bounds fall at fixed roll
        // positions.
        int rollNum = 1;

        System.Random rollRandomStatAbility = new System.Random(m_randomGen.Next(0, int.MaxValue));
        while (powerLevelToRollThrough > 0)
        {
            switch(rollRandomStatAbility.Next(0, 2))
            {
                case 0:
                    RollAbilityV3_1(rollNum);
                    break;
                case 1:
                    RollSkillV3();
                    break;
            }
            powerLevelToRollThrough--;
            rollNum++;
        }
        FinalizeArtifactRoll();
    }


    /// <summary>
    /// Only appends to the lists, so the caller must have cleared them first. Each list is sorted
    /// by amount, largest first; for example, counts Drill 1 and TNT 3 become [TNT 3, Drill 1].
    /// </summary>
    void FinalizeArtifactRoll()
    {
        foreach (var v in m_abilityBoostDict)
        {
            var boostData = new ArtifactController.ArtifactBoostData<AbilityType>();
            boostData.boostType = v.Key;
            boostData.amount = v.Value;
            m_abilityBoostList.Add(boostData);
        }
        m_abilityBoostList.Sort((x, y) =>
        {
            return (x.amount > y.amount) ? -1 : 1;
        });

        foreach(var v in m_statBoostDict)
        {
            var boostData = new ArtifactController.ArtifactBoostData<Stat>();
            boostData.boostType = v.Key;
            boostData.amount = v.Value;
            m_statBoostList.Add(boostData);
        }
        m_statBoostList.Sort((x, y) =>
        {
            return (x.amount > y.amount) ? -1 : 1;
        });
        foreach (var v in m_skillBoostDict)
        {
            var boostData = new ArtifactController.ArtifactBoostData<SkillType>();
            boostData.boostType = v.Key;
            boostData.amount = v.Value;
            m_skillBoostList.Add(boostData);
        }
        m_skillBoostList.Sort((x, y) =>
        {
            return (x.amount > y.amount) ? -1 : 1;
        });
        if (OnArtifactChange != null)
        {
            OnArtifactChange();
        }
    }

    /// <summary>
    /// Level 5 or less is Common, 6 to 10 Rare, 11 to 20 Epic, above 20 Legendary; for example,
    /// level 12 reads Epic. GetRarityForLevel and GetRarityColor use the same bounds.
    /// </summary>
    public string GetRarityString()
    {
        if(basePowerLevel <= 5)
        {
            return Localizer.GetLocalString(Rarity.Common);
        }
        else if(basePowerLevel <= 10)
        {
            return Localizer.GetLocalString(Rarity.Rare);
        }
        else if(basePowerLevel <= 20)
        {
            return Localizer.GetLocalString(Rarity.Epic);
        }

        return Localizer.GetLocalString(Rarity.Legendary);
    }

    /// <summary>
    /// Same thresholds as GetRarityString, taking any level rather than this artifact's.
    /// </summary>
    static public Rarity GetRarityForLevel(int p_level)
    {
        if(p_level <= 5)
        {
            return Rarity.Common;
        }
        else if(p_level <= 10)
        {
            return Rarity.Rare;
        }
        else if(p_level <= 20)
        {
            return Rarity.Epic;
        }

        return Rarity.Legendary;
    }

    public Color GetRarityColor()
    {
        if (basePowerLevel <= 5)
        {
            return ResourceManager.qualityCommon;
        }
        else if (basePowerLevel <= 10)
        {
            return ResourceManager.qualityRare;
        }
        else if (basePowerLevel <= 20)
        {
            return ResourceManager.qualityEpic;
        }

        return ResourceManager.qualityLegendary;
    }


    /// <summary>
    /// Ability-pool bounds for the roll helpers. They are compared with &lt;, so level 5 already
    /// passes the first one, unlike the &lt;= bounds of the rarity helpers.
    /// </summary>
    private const int POWER_LEVEL_COMMON = 5;
    private const int POWER_LEVEL_UNCOMMON = 10;
    private const int POWER_LEVEL_RARE = 20;

    /// <summary>
    /// Weighted pick from skillV3 using the weights in GameBalance, followed by a boostability
    /// check.
    /// </summary>
    void RollSkillV3()
    {
        var skillArray = new List<SkillType>(ArtifactRollConstants.skillV3);
        var skillArrayLength = skillArray.Count;
        int totalWeight = 0;
        for (int j = 0; j < skillArray.Count; j++)
        {
            totalWeight += GetSkillWeightV3(skillArray[j]);
        }

        // Starting value, kept only if the loop below never breaks.
        SkillType skillType = (SkillType)m_randomGen.Next(0, skillArrayLength);
        // The walk adds weights in list order and takes the first skill whose running total
        // reaches the draw. Example: with weights 2, 5 and 3 the total is 10; a draw of 6 passes 2
        // and stops at 7, so it picks the second skill.
        int weightRoll = m_randomGen.Next(0, totalWeight);
        int cumulative = 0;
        for (int i = 0; i < skillArray.Count; i++)
        {

            cumulative += GetSkillWeightV3(skillArray[i]);
            if (weightRoll <= cumulative)
            {
                skillType = skillArray[i];
                break;
            }
        }
        // Redraws uniformly from the whole pool, with no retry cap, until SkillController reports
        // the skill boostable.
        while (!SkillController.IsSkillBoostable(skillType))
        {
            skillType = skillArray[m_randomGen.Next(0, skillArrayLength)];
        }
        // Each roll adds one point, and repeat picks stack on the same type.
        if (!m_skillBoostDict.ContainsKey(skillType))
        {
            m_skillBoostDict.Add(skillType, 1);
        }
        else
        {
            m_skillBoostDict[skillType]++;
        }
    }
    /// <summary>
    /// Skills with no entry in ArtifactSkillWeight use DefaultArtifactSkillWeight.
    /// </summary>
    int GetSkillWeightV3(SkillType skillType)
    {
        if (GameBalance.gameBalance.ArtifactSkillWeight.ContainsKey(skillType))
            return GameBalance.gameBalance.ArtifactSkillWeight[skillType];
        return GameBalance.gameBalance.DefaultArtifactSkillWeight;
    }

    /// <summary>
    /// Ability pool by artifact level: below 5 only Common abilities, below 10 those at or below
    /// Common in Rarity's order, below 20 those at or below Rare, and from 20 the whole abilityV3
    /// list. Abilities with no entry in abilityV3Rarity drop out of every filtered pool.
    /// </summary>
    void RollAbilityV3()
    {
        var abilities = ArtifactRollConstants.abilityV3;
        var possibleAbilities = new List<AbilityType>(abilities);
        if (basePowerLevel < POWER_LEVEL_COMMON)
        {
            abilities = possibleAbilities.Where((t) => ArtifactRollConstants.abilityV3Rarity.ContainsKey(t) && ArtifactRollConstants.abilityV3Rarity[t] == Rarity.Common).ToArray();
        }
        else if (basePowerLevel < POWER_LEVEL_UNCOMMON)
        {
            abilities = possibleAbilities.Where((t) => ArtifactRollConstants.abilityV3Rarity.ContainsKey(t) && ArtifactRollConstants.abilityV3Rarity[t] <= Rarity.Common).ToArray();
        }
        else if (basePowerLevel < POWER_LEVEL_RARE)
        {
            abilities = possibleAbilities.Where((t) => ArtifactRollConstants.abilityV3Rarity.ContainsKey(t) && ArtifactRollConstants.abilityV3Rarity[t] <= Rarity.Rare).ToArray();
        }
        var abilitiesLength = abilities.Length;
        // Picks uniformly. Abilities not in AbilityController.AbilityCollection are redrawn up to
        // 25 times, after which the last pick is kept.
        AbilityType abilityType = abilities[m_randomGen.Next(0, abilitiesLength)];
        int counter = 0;
        while (!AbilityController.AbilityCollection.ContainsKey(abilityType) && counter < 25)
        {
            abilityType = abilities[m_randomGen.Next(0, abilitiesLength)];
            counter++;
        }
        if (!m_abilityBoostDict.ContainsKey(abilityType))
        {
            m_abilityBoostDict.Add(abilityType, 1);
        }
        else
        {
            m_abilityBoostDict[abilityType]++;
        }
    }

    /// <summary>
    /// Same as RollAbilityV3, but the tier comes from rollNum. For example, in a level 12 artifact,
    /// ability rolls 1 to 4 use the Common pool, 5 to 9 the second pool and 10 to 12 the pool up to
    /// Rare.
    /// </summary>
    void RollAbilityV3_1(int rollNum)
    {
        var abilities = ArtifactRollConstants.abilityV3;
        var possibleAbilities = new List<AbilityType>(abilities);
        if (rollNum < POWER_LEVEL_COMMON)
        {
            abilities = possibleAbilities.Where((t) => ArtifactRollConstants.abilityV3Rarity.ContainsKey(t) && ArtifactRollConstants.abilityV3Rarity[t] == Rarity.Common).ToArray();
        }
        else if (rollNum < POWER_LEVEL_UNCOMMON)
        {
            abilities = possibleAbilities.Where((t) => ArtifactRollConstants.abilityV3Rarity.ContainsKey(t) && ArtifactRollConstants.abilityV3Rarity[t] <= Rarity.Common).ToArray();
        }
        else if (rollNum < POWER_LEVEL_RARE)
        {
            abilities = possibleAbilities.Where((t) => ArtifactRollConstants.abilityV3Rarity.ContainsKey(t) && ArtifactRollConstants.abilityV3Rarity[t] <= Rarity.Rare).ToArray();
        }
        var abilitiesLength = abilities.Length;
        AbilityType abilityType = abilities[m_randomGen.Next(0, abilitiesLength)];
        int counter = 0;
        while (!AbilityController.AbilityCollection.ContainsKey(abilityType) && counter < 25)
        {
            abilityType = abilities[m_randomGen.Next(0, abilitiesLength)];
            counter++;
        }
        if (!m_abilityBoostDict.ContainsKey(abilityType))
        {
            m_abilityBoostDict.Add(abilityType, 1);
        }
        else
        {
            m_abilityBoostDict[abilityType]++;
        }
    }

    /// <summary>
    /// Casts a position in 0 to count-1 to Stat, so it hits every member only while the enum values
    /// run consecutively from 0.
    /// </summary>
    void RollStat()
    {
        int enumLength = Enum.GetValues(typeof(Stat)).Length;
        Stat statType = (Stat)m_randomGen.Next(0, enumLength);

        if (!m_statBoostDict.ContainsKey(statType))
        {
            m_statBoostDict.Add(statType, 1);
        }
        else
        {
            m_statBoostDict[statType]++;
        }
    }

    /// <summary>
    /// Dust prices come from ArtifactController for the current level, so they change after an
    /// upgrade.
    /// </summary>
    public int RerollDustCost
    {
        get
        {
            return ArtifactController.instance.GetRerollDustCost(basePowerLevel);
        }
    }
    public int UpgradeDustCost
    {
        get
        {
            return ArtifactController.instance.GetUpgradeDustCost(basePowerLevel);
        }
    }
    public int TrashDustGain
    {
        get
        {
            return ArtifactController.instance.GetTrashDustGain(basePowerLevel);
        }
    }
}

/// <summary>
/// Pools for the V3 roll routines. The order of skillV3 matters because the weighted walk adds
/// weights in this order, so reordering or adding entries changes what a given seed produces.
/// </summary>
public class ArtifactRollConstants
{
    public static SkillType[] skillV3 = new SkillType[]
    {
        SkillType.PickDamage,
        SkillType.CritChance,
        SkillType.CritDamage,
        SkillType.LuckPercent,
        SkillType.MobSpawn,
        SkillType.PickaxePowerDuration,
        SkillType.PickaxePowerCooldown,
        SkillType.BlockAdder,
        SkillType.ChestAbilityFind,
        SkillType.ChestArtifactFind,
        SkillType.ChestCompanionFind,
        SkillType.ChestRareFind,
        SkillType.ChestUpgradeFind,
        SkillType.ChestInstantUnlockChance,

        SkillType.OverallPPSBoost,
        SkillType.ArmorPPSBoost,
        SkillType.WeaponsPPSBoost,
        SkillType.CompanionPPSBoost,
        SkillType.TreasuresPPSBoost,

        SkillType.ChestMobSpawn,
        SkillType.FurnaceDupingChance,
        SkillType.MobDropAdder,
    };

    public static AbilityType[] abilityV3 = new AbilityType[]
    {
        AbilityType.Drill,
        AbilityType.TNT,
        AbilityType.CritChancePotion,
        AbilityType.EnchantSpell,
        AbilityType.LuckPotion,

        AbilityType.BlockDiscovery,
        AbilityType.Teleport,
        AbilityType.PotionOfStrength,
        AbilityType.LightningStrike,
        AbilityType.Bucket,

        AbilityType.Potato,
        AbilityType.BlockRandomizer,
        AbilityType.Buffer,
        AbilityType.Reload,
    };

    /// <summary>
    /// Every ability in abilityV3 has an entry here; five are Common (Drill, TNT, CritChancePotion,
    /// EnchantSpell, BlockRandomizer), so the Common-only pool has five choices.
    /// </summary>
    public static Dictionary<AbilityType, Rarity> abilityV3Rarity = new Dictionary<AbilityType, Rarity>()
    {
        { AbilityType.Drill, Rarity.Common },
        { AbilityType.TNT, Rarity.Common },
        { AbilityType.CritChancePotion, Rarity.Common },
        { AbilityType.EnchantSpell, Rarity.Common },
        { AbilityType.LuckPotion, Rarity.Rare },

        { AbilityType.BlockDiscovery, Rarity.Legendary },
        { AbilityType.Teleport, Rarity.Legendary },
        { AbilityType.PotionOfStrength, Rarity.Rare },
        { AbilityType.LightningStrike, Rarity.Epic },
        { AbilityType.Bucket, Rarity.Rare },

        { AbilityType.Potato, Rarity.Epic },
        { AbilityType.BlockRandomizer, Rarity.Common },
        { AbilityType.Buffer, Rarity.Epic },
        { AbilityType.Reload, Rarity.Rare },
    };
}
