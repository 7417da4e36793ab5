using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rolls and summons mobs, awards the blocks a beaten mob drops and keeps the mob records.
/// </summary>
public class MobControllerNew : MonoBehaviour
{
    private static MobControllerNew _instance = null;
    public static MobControllerNew Instance { get { return _instance; } }

    void Awake()
    {
        _instance = this;
    }

    public static void SummonMob(MobType mobType, int quantity = 1, bool forced = false, float delay = 0f)
    {
        throw new NotImplementedException();
    }

    public static void SummonRandomMobFromBiome(Biomes biome)
    {
        throw new NotImplementedException();
    }

    public static void IntervalMobRoll()
    {
        throw new NotImplementedException();
    }

    public static bool IsMobActive()
    {
        throw new NotImplementedException();
    }

    public static Dictionary<MobType, MobData> GetAllMobData()
    {
        throw new NotImplementedException();
    }

    public void SummonMobFromStore()
    {
        throw new NotImplementedException();
    }

    public static int AwardBlocksFromMob(BlockIndex block, int quantity)
    {
        throw new NotImplementedException();
    }

    public static void BlockDropAnimation(BlockIndex block, int quantity, Vector2 location)
    {
        throw new NotImplementedException();
    }

    public static void UpdateMobTrackers(MobType mobType)
    {
        throw new NotImplementedException();
    }
}
