using System;
using UnityEngine;

/// <summary>
/// The data asset of one skill (Resources/ScriptableObjects/SkillData/&lt;SkillType&gt;): its kind,
/// tree links and the stat it modifies, plus the player's levels on it.
/// </summary>
public class SkillScriptableObject : ScriptableObject
{
    public SkillType SkillType;

    public bool isChild;
    public SkillType[] parents;
    public bool isParent;
    public SkillType child;

    public bool isLevelable;
    public bool isBoostable;
    public bool isSingleUnlock;

    public bool isStatModifier;
    public Stat statType;

    public int BoostedLevels { get; set; }
    public int LegacyLevels { get; set; }
    public bool UIDirty { get; set; }

    public int UnlockLevel
    {
        get
        {
            throw new NotImplementedException();
        }
    }

    public float StatValue()
    {
        throw new NotImplementedException();
    }
}
