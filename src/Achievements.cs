using System;

/// <summary>
/// Tracks the player's achievements, unlocks them from game events and reports them to the platform's achievements and leaderboards.
/// </summary>
public static class Achievements
{
    /// <summary>
    /// GameData.achievementsEarned and GachievementsEarned are indexed by these values.
    /// </summary>
    public enum AcIds
    {
        GETTHEBALL,
        FindRareBlockWithAbility,
        CreateObsidianBucket,
        InfinityScrollUnlock,
        Anvil1000Blocks,
        LegendaryArtifactOf25OrMore
    }

    public enum AchievementState
    {
        NotLoaded
    }

    public enum WorkerTask
    {
        ViewAchievements,
        ViewLeaderboards
    }

    public enum SpecialAchievementEvent
    {
        TNT,
        TNTAbilityOnBedrock,
        CandyPickaxeonCandyBlock
    }

    public static AchievementState AState;
    public static bool ViewCallFromGUI;

    public static void InitPlatform()
    {
        throw new NotImplementedException();
    }

    public static void Authenticate()
    {
        throw new NotImplementedException();
    }

    public static void View(WorkerTask task, string id)
    {
        throw new NotImplementedException();
    }

    public static void GetAchievement(AcIds id, bool notify = true)
    {
        throw new NotImplementedException();
    }

    public static void CompletePendingAC(int index)
    {
        throw new NotImplementedException();
    }

    public static void UnlockSpecial(SpecialAchievementEvent specialEvent, int value = 0)
    {
        throw new NotImplementedException();
    }

    public static void EventTotalPick(double totalPicks)
    {
        throw new NotImplementedException();
    }

    public static void EventTruePick(double trueSwings)
    {
        throw new NotImplementedException();
    }

    public static void AchievementEventBlock(double blocks)
    {
        throw new NotImplementedException();
    }

    public static void BookItemsCheck()
    {
        throw new NotImplementedException();
    }

    public static void PPSUnlock(double picksPS)
    {
        throw new NotImplementedException();
    }

    public static void PickaxeUnlock(Pickaxe pickaxe)
    {
        throw new NotImplementedException();
    }

    public static void EventBiomeUnlock(Biomes biome)
    {
        throw new NotImplementedException();
    }

    public static void EventChest(int chestsOpened)
    {
        throw new NotImplementedException();
    }

    public static void EventSeason()
    {
        throw new NotImplementedException();
    }

    public static void EventPrestigeCheck()
    {
        throw new NotImplementedException();
    }

    public static void EventAbilityUsage()
    {
        throw new NotImplementedException();
    }

    public static void EventAbilityPotionsCheck()
    {
        throw new NotImplementedException();
    }
}
