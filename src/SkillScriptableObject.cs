using UnityEngine;

/// <summary>
/// The data asset of one skill (Resources/ScriptableObjects/SkillData/&lt;SkillType&gt;): its kind,
/// tree links and the stat it modifies, plus the player's levels on it.
/// </summary>
public class SkillScriptableObject : ScriptableObject
{
    public SkillType SkillType;
    public SkillTree tree;

    public bool isChild;
    public SkillType[] parents;
    public bool isParent;
    public SkillType child;

    public bool isLevelable;
    public bool isBoostable;
    public bool isSingleUnlock;

    public bool isStatModifier;
    public Stat statType;
    public float statPerLevel;

    /// <summary>
    /// Levels a point can buy before the tree transcends; each transcend of the tree adds as many
    /// again.
    /// </summary>
    public int maxLevel = 1;

    public int BoostedLevels { get; set; }
    public int LegacyLevels { get; set; }
    public bool UIDirty { get; set; }

    /// <summary>
    /// Bought levels plus the levels artifacts and legacy relics add.
    /// </summary>
    public int UnlockLevel
    {
        get
        {
            return GameData.skillLevels[(int)SkillType] + BoostedLevels + LegacyLevels;
        }
    }

    public int MaxLevel
    {
        get
        {
            return isLevelable ? maxLevel * (1 + GameData.skillTreePrestigeLevels[(int)tree]) : 1;
        }
    }

    public float StatValue()
    {
        return statPerLevel * UnlockLevel;
    }
}
