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

    public ArtifactDisplayData[] artifactDisplayData;

    public int artifactSlotsUnlocked { get; private set; }

    public List<ArtifactData> GetAllArtifacts()
    {
        throw new NotImplementedException();
    }

    public ArtifactData GenerateNewArtifact(int powerLevel)
    {
        throw new NotImplementedException();
    }

    public void AddNewArtifact(ArtifactData artifact)
    {
        throw new NotImplementedException();
    }

    public void TrashArtifact(ArtifactData artifact)
    {
        throw new NotImplementedException();
    }

    public void _debugAddArtifact()
    {
        throw new NotImplementedException();
    }

    public void RefreshAffectedStats()
    {
        throw new NotImplementedException();
    }

    public int GetRerollDustCost(int powerLevel)
    {
        throw new NotImplementedException();
    }

    public int GetUpgradeDustCost(int powerLevel)
    {
        throw new NotImplementedException();
    }

    public int GetTrashDustGain(int powerLevel)
    {
        throw new NotImplementedException();
    }

    public void AddArtifactSlot(AbilityController.OriginSlot originSlot, bool shouldUpdateUI = true)
    {
        throw new NotImplementedException();
    }

    public bool IsSpecialSlotUnlocked(AbilityController.OriginSlot originSlot)
    {
        throw new NotImplementedException();
    }

    public void ResetAll()
    {
        throw new NotImplementedException();
    }

    public int[] SerializeArtifactPowerLevels()
    {
        throw new NotImplementedException();
    }

    public int[] SerializeArtifactRollVersions()
    {
        throw new NotImplementedException();
    }

    public int[] SerializeArtifactSeeds()
    {
        throw new NotImplementedException();
    }

    public int[] SerializeArtifactStates()
    {
        throw new NotImplementedException();
    }

    public bool[] SerializeArtifactNew()
    {
        throw new NotImplementedException();
    }

    public List<AbilitySlotStruct> SerializeArtifactSlots()
    {
        throw new NotImplementedException();
    }

    public void Deserialize(int[] artifactPower, int[] artifactState, int[] artifactSeeds, int artifactSlots, List<AbilitySlotStruct> additionalSlots, bool[] artifactNew, int[] artifactCreateId)
    {
        throw new NotImplementedException();
    }
}
