/*
 * Holds the player's artifacts in one list whose order is the save order, plus the unlocked
 * special slots. The Serialize methods write parallel arrays indexed by that list, and Deserialize
 * reads them back at the same index to rebuild each artifact. Adding, trashing, resetting or
 * loading artifacts can change which boosts apply, so RefreshAffectedStats recomputes ability
 * boosted levels and skill boosts from the equipped artifacts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the player's artifacts, their display data, slots and dust prices, and their save arrays.
/// </summary>
public class ArtifactController : M8.SingletonBehaviour<ArtifactController>
{
    /// <summary>
    /// One boost an artifact gives: the boosted skill, ability or stat and its amount.
    /// </summary>
    public class ArtifactBoostData<T>
    {
        public T boostType;
        public int amount;
    }

    /// <summary>
    /// An icon and the localization key of the name it goes with.
    /// </summary>
    [Serializable]
    public class ArtifactDisplayData
    {
        public Sprite icon;
        public string localizeNameKey;
    }

    /// <summary>
    /// ResetAll and Deserialize never set artifactSlotsUnlocked below this value.
    /// </summary>
    private const int DEFAULT_ARTIFACT_SLOTS = 3;

    public ArtifactDisplayData[] artifactDisplayData;

    public int artifactSlotsUnlocked { get; private set; } = DEFAULT_ARTIFACT_SLOTS;

    private readonly List<ArtifactData> m_artifacts = new List<ArtifactData>();
    /// <summary>
    /// A saved entry may be false, so a slot counts as unlocked only when its key is present and
    /// its value is true.
    /// </summary>
    private readonly Dictionary<AbilityController.OriginSlot, bool> m_specialSlots = new Dictionary<AbilityController.OriginSlot, bool>();

    public List<ArtifactData> GetAllArtifacts()
    {
        return m_artifacts;
    }

    public ArtifactData GenerateNewArtifact(int powerLevel)
    {
        ArtifactData artifact = new ArtifactData();
        artifact.SetBasePowerLevel(powerLevel);
        // The seed drawn here is the one Deserialize later passes back into RollArtifactStats,
        // read from randomSeedValue.
        artifact.RollArtifactStats(UnityEngine.Random.Range(0, int.MaxValue));
        artifact.isNew = true;
        return artifact;
    }

    public void AddNewArtifact(ArtifactData artifact)
    {
        // The index is the list position at the moment of adding, since it is read before Add; it
        // is not renumbered when an earlier artifact is removed.
        artifact.originalListIndex = m_artifacts.Count;
        m_artifacts.Add(artifact);
    }

    /// <summary>
    /// Gives the artifact's dust back; an equipped artifact takes its boosts with it.
    /// </summary>
    public void TrashArtifact(ArtifactData artifact)
    {
        // Remove returns false for an artifact that is not in the list, so no dust is given twice
        // for the same artifact.
        if (m_artifacts.Remove(artifact))
        {
            ArtifactDust.Award(artifact.TrashDustGain);
            if (artifact.currState == ArtifactState.Equipped)
            {
                // The artifact has already left the list, so the recompute drops its boosts.
                RefreshAffectedStats();
            }
        }
    }

    public void _debugAddArtifact()
    {
        AddNewArtifact(GenerateNewArtifact(UnityEngine.Random.Range(1, 26)));
    }

    /// <summary>
    /// Sums the boosts of the equipped artifacts into skill boosts and ability boosted levels.
    /// </summary>
    public void RefreshAffectedStats()
    {
        // Boosted levels are zeroed first so each call sums from scratch; without this, repeated
        // calls would pile up boosts.
        Dictionary<SkillType, int> skills = new Dictionary<SkillType, int>();
        foreach (Ability ability in AbilityController.AbilityCollection.Values)
        {
            ability.BoostedLevel = 0;
        }
        foreach (ArtifactData artifact in m_artifacts)
        {
            if (artifact.currState != ArtifactState.Equipped)
            {
                continue;
            }
            foreach (KeyValuePair<SkillType, int> boost in artifact.skillBoostDict)
            {
                // A missing key reads as 0, so two equipped artifacts giving +2 and +3 to one
                // skill total 5.
                skills.TryGetValue(boost.Key, out int amount);
                skills[boost.Key] = amount + boost.Value;
            }
            foreach (KeyValuePair<AbilityType, int> boost in artifact.abilityBoost)
            {
                if (AbilityController.AbilityCollection.ContainsKey(boost.Key))
                {
                    AbilityController.AbilityCollection[boost.Key].BoostedLevel += boost.Value;
                }
            }
        }
        // Every SkillType is visited, so a skill no equipped artifact boosts is set back to 0.
        // ModifySkillBoost runs only when the value changed.
        foreach (SkillType skill in Enum.GetValues(typeof(SkillType)))
        {
            skills.TryGetValue(skill, out int amount);
            if (SkillController.GetSkillData(skill).BoostedLevels != amount)
            {
                SkillController.Instance.ModifySkillBoost(skill, amount);
            }
        }
    }

    public int GetRerollDustCost(int powerLevel)
    {
        // At power level 10, a reroll costs 50 dust, an upgrade costs 110 and trashing gives back
        // 20.
        return 5 * powerLevel;
    }

    public int GetUpgradeDustCost(int powerLevel)
    {
        return 10 * powerLevel + 10;
    }

    public int GetTrashDustGain(int powerLevel)
    {
        return 2 * powerLevel;
    }

    /// <summary>
    /// This marks only the special slot; artifactSlotsUnlocked stays the same.
    /// </summary>
    public void AddArtifactSlot(AbilityController.OriginSlot originSlot, bool shouldUpdateUI = true)
    {
        m_specialSlots[originSlot] = true;
    }

    public bool IsSpecialSlotUnlocked(AbilityController.OriginSlot originSlot)
    {
        return m_specialSlots.ContainsKey(originSlot) && m_specialSlots[originSlot];
    }

    public void ResetAll()
    {
        m_artifacts.Clear();
        m_specialSlots.Clear();
        artifactSlotsUnlocked = DEFAULT_ARTIFACT_SLOTS;
        RefreshAffectedStats();
    }

    /// <summary>
    /// Each of these arrays follows m_artifacts order, so index i in every array describes the same
    /// artifact.
    /// </summary>
    public int[] SerializeArtifactPowerLevels()
    {
        return m_artifacts.ConvertAll(a => a.basePowerLevel).ToArray();
    }

    public int[] SerializeArtifactRollVersions()
    {
        return m_artifacts.ConvertAll(a => a.creationVersion).ToArray();
    }

    public int[] SerializeArtifactSeeds()
    {
        return m_artifacts.ConvertAll(a => a.randomSeedValue).ToArray();
    }

    public int[] SerializeArtifactStates()
    {
        return m_artifacts.ConvertAll(a => a.currState).ToArray();
    }

    public bool[] SerializeArtifactNew()
    {
        return m_artifacts.ConvertAll(a => a.isNew).ToArray();
    }

    public List<AbilitySlotStruct> SerializeArtifactSlots()
    {
        List<AbilitySlotStruct> slots = new List<AbilitySlotStruct>();
        foreach (KeyValuePair<AbilityController.OriginSlot, bool> slot in m_specialSlots)
        {
            slots.Add(new AbilitySlotStruct() { originSlot = slot.Key, IsUnlocked = slot.Value });
        }
        return slots;
    }

    /// <summary>
    /// Each artifact is rebuilt from its seed, power and roll version; saves older than the roll
    /// versions array roll with version 1, and the slot count never drops below the default.
    /// </summary>
    public void Deserialize(int[] artifactPower, int[] artifactState, int[] artifactSeeds, int artifactSlots, List<AbilitySlotStruct> additionalSlots, bool[] artifactNew, int[] artifactCreateId)
    {
        m_artifacts.Clear();
        m_specialSlots.Clear();
        // A saved count of 0 loads as 3, and a saved count of 5 loads as 5.
        artifactSlotsUnlocked = Math.Max(DEFAULT_ARTIFACT_SLOTS, artifactSlots);
        // A null power array loads no artifacts. The seed and state arrays are indexed without a
        // length check, so they must be at least as long as the power array.
        for (int i = 0; artifactPower != null && i < artifactPower.Length; i++)
        {
            ArtifactData artifact = new ArtifactData();
            // The roll version is set before RollArtifactStats so the roll uses it.
            artifact.SetCreationVersion(artifactCreateId != null && i < artifactCreateId.Length ? artifactCreateId[i] : 1);
            artifact.SetBasePowerLevel(artifactPower[i]);
            artifact.RollArtifactStats(artifactSeeds[i]);
            artifact.currState = artifactState[i];
            // A missing or short new-flag array loads as not new.
            artifact.isNew = artifactNew != null && i < artifactNew.Length && artifactNew[i];
            AddNewArtifact(artifact);
        }
        if (additionalSlots != null)
        {
            foreach (AbilitySlotStruct slot in additionalSlots)
            {
                m_specialSlots[slot.originSlot] = slot.IsUnlocked;
            }
        }
        // Boosts are applied once, after every artifact and slot is loaded.
        RefreshAffectedStats();
    }
}
