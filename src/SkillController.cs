using System;
using System.Linq;
using Fentetix;
using UnityEngine;
using Random = UnityEngine.Random;


/// <summary>
/// Controls all of the datamodel for the Skill Tree
/// 
/// Handles the addition of currencies, and unlock/cap checking
/// Can you unlock a skill currently?
/// </summary>
public class SkillController : MonoBehaviour
{

    private const string skillDataPath = "ScriptableObjects/SkillData/";

    /// <summary>
    /// Singleton. A duplicate instance destroys its own GameObject in Awake.
    /// </summary>
    private static SkillController _instance = null;
    public static SkillController Instance { get { return _instance; } }

    System.Collections.Generic.Dictionary<SkillType, SkillScriptableObject> m_skills;

    public double NextSkillPointCost;
    public string NextSkillPointCostString;


    private double? LateGameCrossoverCalc = null;


    /// <summary>
    /// Fired when a skill is leveled up
    /// </summary>
    public event Action<SkillType> SkillLevelChanged;

    /// <summary>
    /// Fired when the Skill Point Cost changes, or skill points are reset
    /// </summary>
    public event Action SkillPointsChanged;

    #region Init

    private void Awake()
    {
        if (_instance != null)
        {
            // A duplicate destroys itself and loads nothing.
            Destroy(this.gameObject);
            return;
        }
        else
        {
            _instance = this;
        }

        m_skills = new System.Collections.Generic.Dictionary<SkillType, SkillScriptableObject>();

        SkillScriptableObject nextSkillData;
        foreach (SkillType skill in System.Enum.GetValues (typeof (SkillType)))
        {
            // One asset must exist per SkillType, named after the enum value. A missing asset is
            // stored as null and fails on first use.
            nextSkillData = Resources.Load<SkillScriptableObject>(skillDataPath + skill.ToString());
            m_skills.Add(skill, nextSkillData);
        }

        //Update IsParent and ChildType for all child skills
        //Update the data after references have been made, so we can't accidentally overwrite a property the loop later knows
        foreach (SkillScriptableObject data in m_skills.Values)
        {
            if (data.isChild)
            {
                foreach (SkillType dataParentType in data.parents)
                {
                    m_skills[dataParentType].isParent = true;
                    m_skills[dataParentType].child = data.SkillType;
                }
            }
        }

        SaveSystem.LoadCompletedEvent += RefreshSkillPointCost;

        // Subscribed once here: a new game never loads, so InitSkillControllerData would leave
        // its skills without effect until the next launch.
        SkillLevelChanged += RefreshSkillEffect;
    }

    /// <summary>
    /// Updates the Skill Controller directly from game data values, reloading every skill
    /// </summary>
    public void InitSkillControllerData()
    {
        RefreshSkillPointCost();

        FullSkillRefresh();
    }

    /// <summary>
    /// Does the work to fetch data from game data, and inits all skill effects based on this data.
    /// </summary>
    public void FullSkillRefresh()
    {
        foreach (SkillScriptableObject data in m_skills.Values)
        {
            SkillLevelUpdated(data.SkillType);
        }

        // Legacy boosts are applied after the per-skill refresh, so their events fire last.
        SetupLegacyBoosts();
    }    

    public void ForceSkillPointsUIUpdate()
    {
        SkillPointsChanged?.Invoke();
    }

    #endregion

    #region Getters


    /// <summary>
    /// Is this skill unlocked?
    /// Only value we fetch directly from game data, we want to make sure this is up to date
    /// </summary>
    /// <param name="skill"></param>
    /// <returns></returns>
    public static bool IsSkillUnlocked(SkillType skill)
    {
        // Reads UnlockLevel from the loaded skill object, not directly from GameData.
        return _instance.m_skills[skill].UnlockLevel > 0;
    }

    /// <summary>
    /// Is this skill leveling up the normal way?
    /// </summary>
    /// <param name="skill"></param>
    /// <returns></returns>
    public static bool IsSkillLevelable(SkillType skill)
    {
        return _instance.m_skills[skill].isLevelable;
    }

    /// <summary>
    /// Is this a skill that can be boosted?
    /// </summary>
    /// <param name="skill"></param>
    /// <returns></returns>
    public static bool IsSkillBoostable(SkillType skill)
    {
        return _instance.m_skills[skill].isBoostable;
    }

    /// <summary>
    /// Gets the unlocked level of the skill
    /// </summary>
    /// <param name="skill"></param>
    /// <returns></returns>
    public static int GetSkillLevel(SkillType skill)
    {
        return _instance.m_skills[skill].UnlockLevel;
    }

    /// <summary>
    /// The current state of the player's data on this skill, fully calculated
    /// Try to reuse this container, and not fetch it multiple times
    /// </summary>
    /// <param name="skill"></param>
    /// <returns></returns>
    public static SkillScriptableObject GetSkillData(SkillType skill)
    {
        return _instance.m_skills[skill];
    }



    #endregion

    #region Setters

    /// <summary>
    /// Adds or subtracts boosts from this boostable skill, and refreshes its effect
    /// </summary>
    /// <param name="skill"></param>
    /// <param name="newBoostLevels"></param>
    public void ModifySkillBoost(SkillType skill, int newBoostLevels, bool p_doFireEvent = true)
    {
        if (IsSkillBoostable(skill))
        {
            m_skills[skill].BoostedLevels = newBoostLevels;

            if (p_doFireEvent)
            {
                SkillLevelChanged?.Invoke(skill);
            }
        }
    }

    /// <summary>
    /// Populates the skill controller with the boosts from legacy relics, initializing with a save load
    /// </summary>
    private void SetupLegacyBoosts()
    {
        // The relic array position maps to a skill. Positions beyond 3 have no skill and are
        // skipped.
        for (int i = 0; i < GameData.legacyRelicLevels.Length; i++)
        {
            if (GameData.legacyRelicLevels[i] > 0)
            {
                SkillType? skillToModify = null;
                switch (i)
                {
                    case 0:
                        skillToModify = SkillType.BlockAdder;
                        break;
                    case 1:
                        skillToModify = SkillType.PickaxePowerDuration;
                        break;
                    case 2:
                        skillToModify = SkillType.PickaxePowerCooldown;
                        break;
                    case 3:
                        skillToModify = SkillType.HopperEfficiency;
                        break;
                }

                if (skillToModify != null)
                {
                    m_skills[(SkillType)skillToModify].LegacyLevels = GameData.legacyRelicLevels[i];
                    SkillLevelChanged?.Invoke((SkillType)skillToModify);
                }

            }
        }
    }

    #endregion

    #region Skill Points

    /// <summary>
    /// Update the cost of the next skill point based on the amount of points earned. Should be called if a point is earned, or GameData is changed
    /// </summary>
    public void RefreshSkillPointCost()
    {
        //Calc the Late crossover, with caching. This value is used as if it is constant through-out the entire program.
        if (LateGameCrossoverCalc == null)
        {
            //Late/Mid crossover = (mid)^(mid exp) == (late)^(late exp)
            //We need to determine the crossover point between these two equations, for it to be a seamless transition
            //We do this by finding the crossover point between mid and late functions, with the addition of their respective offsets
            //Use Max(x, 1), just in case the game design lowered their break points low enough to cause an exception
            double midCrossover = System.Math.Pow(System.Math.Max(1, GameBalance.gameBalance.LateGameCrossover + GameBalance.gameBalance.MidOffset), GameBalance.gameBalance.MidExp);
            double lateCrossover = System.Math.Pow(System.Math.Max(1, GameBalance.gameBalance.LateGameCrossover + GameBalance.gameBalance.LateOffset), GameBalance.gameBalance.LateExp);

            // The crossover cost is the midpoint between the mid and late curves at the crossover
            // point. For example, with mid 1000 and late 1400 it gives 1000 + 200 = 1200. It is
            // cached, so later balance changes are ignored for this instance.
            LateGameCrossoverCalc = System.Math.Min(midCrossover, lateCrossover) + ((System.Math.Max(midCrossover, lateCrossover) - System.Math.Min(midCrossover, lateCrossover)) / 2d);
        }

        // The first point always costs 100, whatever the early curve would give.
        if (GameData.skillPointsEarned == 0)
        {
            NextSkillPointCost = 100d;
        }
        else if (GameData.skillPointsEarned < GameBalance.gameBalance.EarlyGameCrossover)
        {
            NextSkillPointCost = GameBalance.gameBalance.EarlyScalar * System.Math.Pow((GameData.skillPointsEarned + GameBalance.gameBalance.EarlyOffset), GameBalance.gameBalance.EarlyExp);
        }
        else if (GameData.skillPointsEarned < GameBalance.gameBalance.LateGameCrossover)
        {
            NextSkillPointCost = System.Math.Pow(System.Math.Max(1, GameData.skillPointsEarned + GameBalance.gameBalance.MidOffset), GameBalance.gameBalance.MidExp);
        }
        else if (GameData.skillPointsEarned == GameBalance.gameBalance.LateGameCrossover)
        {
            // Exactly at the crossover the cached midpoint is used, which smooths the jump between
            // the curves.
            NextSkillPointCost = LateGameCrossoverCalc.Value;
        }
        else //late game calc
        {
            NextSkillPointCost = System.Math.Pow(System.Math.Max(1, GameData.skillPointsEarned + GameBalance.gameBalance.LateOffset), GameBalance.gameBalance.LateExp);
        }

        NextSkillPointCostString = UIPickCount.CreatePicksString(NextSkillPointCost);
    }

    /// <summary>
    /// Executes player spending skill points point to unlock or level up a skill. 
    /// Checks if this spending is valid. 
    /// Also refreshes skill costs, and toggles skill priority if this is the first point spent on a skill.
    /// </summary>
    /// <returns></returns>
    public bool SpendPointOnSkill(SkillType skill)
    {
        // Non-levelable skills can only go from 0 to 1.
        if (GameData.skillLevels[(int)skill] == 0 || m_skills[skill].isLevelable)
        { 
            if (GameData.skillPointsPending > 0)
            {
                GameData.skillPointsPending--;
                GameData.skillLevels[(int)skill]++;
                SkillLevelUpdated(skill);
                SkillPointsChanged?.Invoke();
                if (skill == SkillType.AddAbilitySlot)
                    Achievements.GetAchievement(Achievements.AcIds.InfinityScrollUnlock, false);
                // The logged first value is the number of points spent so far.
                Analytics.LogSkillPointSpend(GameData.skillPointsEarned - GameData.skillPointsPending, skill, GameData.skillLevels[(int)skill]);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Spends resources to earn another skill point
    /// </summary>
    /// <returns></returns>
    public bool PurchaseSkillPoint()
    {
        // Cost is taken before the point is counted and the cost is refreshed, so the refresh
        // prices the following point.
        if (GameData.currentPicks >= NextSkillPointCost)
        {
            GameData.SpendPicks(NextSkillPointCost);
            GameData.skillPointsEarned++;
            GameData.skillPointsPending++;
            RefreshSkillPointCost();
            SkillPointsChanged?.Invoke();
            Analytics.LogSkillPointUnlock(GameData.skillPointsEarned);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Can the player spend the resources needed to get the next skill point?
    /// </summary>
    /// <returns></returns>
    public bool CanPurchaseSkillPoint()
    {
        return GameData.currentPicks >= NextSkillPointCost;
    }

    private void SkillLevelUpdated(SkillType skill)
    {
        SkillLevelChanged?.Invoke(skill);
        m_skills[skill].UIDirty = true;
    }



    /// <summary>
    /// Force skill level. Used by legacy relics.
    /// Only forces if this level is higher than the current
    /// </summary>
    /// <param name="level"></param>
    public void ForceSkillUpgrade(SkillType skill, int level)
    {
        // This never lowers a level. It also changes no pending points.
        if (level > GameData.skillLevels[(int)skill])
        {
            GameData.skillLevels[(int)skill] = level;

            SkillLevelUpdated(skill);
        }

    }

    /// <summary>
    /// Refresh the effect of the skill provided on the game state. Used to wrap cascading events
    /// </summary>
    /// <param name="skill"></param>
    public void RefreshSkillEffect(SkillType skill)
    {
        RefreshSkillEffect(m_skills[skill]);
    }

    /// <summary>
    /// Refresh the effect of the skill provided on the game state. Consolidated code for cascading events
    /// </summary>
    /// <param name="skill"></param>
    private void RefreshSkillEffect(SkillScriptableObject skill)
    {
        if (skill.isStatModifier)
        {
            StatController.UpdatePlayerStat(skill.statType, skill.SkillType, skill.StatValue());
        }

        if (skill.isSingleUnlock)
        {
            HandleSingleUnlock(skill.SkillType);
        }
    }

    /// <summary>
    /// This hooks into the effects of skills that provide a single unlock that the player cannot boost. 
    /// Crit and Hopper come to mind as unboostable skills (especially since Hopper has its popup doutbe save on skill unlock)
    /// </summary>
    /// <param name="skill"></param>
    private void HandleSingleUnlock(SkillType skill)
    {
        switch (skill)
        {
            case SkillType.UnlockCrit:
                GameData.critUnlocked = IsSkillUnlocked(skill);
                break;
            case SkillType.UnlockHopper:
                GameData.hopperUnlocked = IsSkillUnlocked(skill);
                break;
            case SkillType.UnlockFurnace:
                GameData.furnaceUnlocked = IsSkillUnlocked(skill);
                break;
            case SkillType.AddAbilitySlot:
                if (IsSkillUnlocked(skill))
                {
                    AbilityController.AddAbilitySlot(AbilityController.OriginSlot.SkillTree, true);
                }
                else
                {
                    AbilityController.RemoveAbilitySlot(AbilityController.OriginSlot.SkillTree, true);
                }
                break;
        }
    }
    #endregion

    #region Transcend

    public int TranscendCostForTree(SkillTree tree)
    {
        // Cost is the tree's transcend count times the scalar, floored, with a minimum of 1 and
        // capped at SkillTranscendCostCap. For example, 5 × 0.5 gives 2.
        return Math.Min(Math.Max(1, Mathf.FloorToInt(GameData.skillTreePrestigeLevels[(int)tree] *
                                                     GameBalance.gameBalance.SkillTranscendScalar)), GameBalance.gameBalance.SkillTranscendCostCap);
    }

    public bool TreeIsTranscendable(SkillTree tree)
    {
        // A tree can transcend only while its transcend count is below the prestige level.
        return GameData.skillTreePrestigeLevels[(int) tree] < PrestigeController.Level;
    }

    


    #endregion

    public void ResetSkillPoints()
    {
        //Cancel furnace dupe
        FurnaceController.Instance.CancelOps();

        // Pull back any skill points
        int pointsUsed = 0;
        // Each skill level counts as one spent point, so refunds assume every level cost exactly
        // one point.
        for (int x = 0; x < GameData.skillLevels.Length; x++)
        {
            pointsUsed += GameData.skillLevels[x];
        }

        //Reset skill levels
        for (int x = 0; x < GameData.skillLevels.Length; x++)
        {
            if (GameData.skillLevels[x] > 0)
            {
                GameData.skillLevels[x] = 0;
                m_skills[(SkillType)x].UIDirty = true;
            }
        }

        GameData.skillPointsPending += pointsUsed;

        RefreshSkillPointCost();
        FullSkillRefresh();
        SkillPointsChanged?.Invoke();
    }

}
