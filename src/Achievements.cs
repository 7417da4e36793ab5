using System;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Tracks the player's achievements, unlocks them from game events and reports them to the platform's achievements and leaderboards.
/// </summary>
public static class Achievements
{
    /// <summary>
    /// GameData.achievementsEarned and GachievementsEarned are indexed by these values; the
    /// platform knows each by its name.
    /// </summary>
    public enum AcIds
    {
        GETTHEBALL,
        FindRareBlockWithAbility,
        CreateObsidianBucket,
        InfinityScrollUnlock,
        Anvil1000Blocks,
        LegendaryArtifactOf25OrMore,
        MillionPicks,
        TrueSwings1000,
        Blocks10000,
        AllTreasures,
        PPS1000,
        DiamondPickaxe,
        DesertUnlock,
        MoonUnlock,
        TheEndUnlock,
        FirstChest,
        Chests100,
        SeasonalFind,
        FirstPrestige,
        FirstAbility,
        AllPotions,
        TNTTreasure,
        TNTOnBedrock,
        CandyOnCandy
    }

    public enum AchievementState
    {
        NotLoaded,
        Loading,
        Loaded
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

    public const string PopupScreenName = "AchievementPopup";

    private static readonly AbilityType[] Potions = { AbilityType.PotionOfStrength, AbilityType.LuckPotion, AbilityType.CritChancePotion, AbilityType.AllStatBoostPotion, AbilityType.PPSBoostPotion };

    public static AchievementState AState;
    /// <summary>
    /// Set by the social tab before View, so a refused sign-in it asked for is explained.
    /// </summary>
    public static bool ViewCallFromGUI;

    private static WorkerTask? s_pendingView;

    /// <summary>
    /// Signs in when the player chose to; otherwise, once the first tutorials are done, asks them
    /// once (the AchievementPopup).
    /// </summary>
    public static void InitPlatform()
    {
        if (GameData.UserAchievementAuth)
        {
            if (AState == AchievementState.NotLoaded)
            {
                Authenticate();
            }
        }
        else if (!GameData.AchievementPopUpReply && TutorialController.Instance.IsFTEComplete())
        {
            UIScreenManager.Instance.QueueModal(new UIPopupQueueData(PopupScreenName, () =>
            {
                UIScreenManager.Instance.GetActiveScreenComponent<UISimplePopup>().SetupPopup("UI_POPUP/ACHIEVEMENT_SIGNIN_TITLE", "UI_POPUP/ACHIEVEMENT_SIGNIN_BODY", false,
                    () => { GameData.AchievementPopUpReply = true; Authenticate(); },
                    () => GameData.AchievementPopUpReply = true);
            }), false);
        }
    }

    public static void Authenticate()
    {
        AState = AchievementState.Loading;
        Social.localUser.Authenticate(OnAuthenticated);
    }

    private static void OnAuthenticated(bool p_success)
    {
        AState = p_success ? AchievementState.Loaded : AchievementState.NotLoaded;
        // A refused sign-in is not retried on its own at the next start or resume.
        GameData.UserAchievementAuth = p_success;
        WorkerTask? pending = s_pendingView;
        s_pendingView = null;
        if (p_success && pending.HasValue)
        {
            View(pending.Value, null);
        }
        else if (!p_success && ViewCallFromGUI)
        {
            UISimplePopup.CreatePopup("UI_POPUP/ACHIEVEMENT_LOGIN_TITLE", "UI_POPUP/ACHIEVEMENT_LOGIN_BODY");
        }
        ViewCallFromGUI = false;
    }

    /// <summary>
    /// Opens the platform's achievements or leaderboards, signing in first when needed.
    /// </summary>
    public static void View(WorkerTask task, string id)
    {
        if (AState != AchievementState.Loaded)
        {
            s_pendingView = task;
            Authenticate();
            return;
        }
        ViewCallFromGUI = false;
        if (task == WorkerTask.ViewAchievements)
        {
            Social.ShowAchievementsUI();
            Analytics.LogAchievementsOpen();
        }
        else
        {
            Social.ShowLeaderboardUI();
            Analytics.LogLeaderboardOpen(RecordsController.GetDoubleRecord(Record.LifetimePicks));
        }
    }

    /// <summary>
    /// Marks the achievement earned the first time, tells the player when p_notify, and reports it
    /// at once when signed in (else GameLogic's check reports it later).
    /// </summary>
    public static void GetAchievement(AcIds id, bool notify = true)
    {
        int index = (int)id;
        if (GameData.achievementsEarned[index])
        {
            return;
        }
        GameData.achievementsEarned[index] = true;
        Analytics.LogAchievement(id);
        if (notify)
        {
            ResourceManager.PopupViewController.ShowPopup(new FlybyPopup(ScriptLocalization.Get("UI_POPUP/ACHIEVEMENT_TITLE"), ScriptLocalization.Get("ACHIEVEMENTS/" + id), 2.5f));
        }
        CompletePendingAC(index);
    }

    /// <summary>
    /// Reports an earned achievement to the platform; it counts as reported once the platform
    /// accepts it.
    /// </summary>
    public static void CompletePendingAC(int index)
    {
        if (AState != AchievementState.Loaded || GameData.GachievementsEarned[index])
        {
            return;
        }
        Social.ReportProgress(((AcIds)index).ToString(), 100.0, p_success =>
        {
            if (p_success)
            {
                GameData.GachievementsEarned[index] = true;
            }
        });
    }

    public static void UnlockSpecial(SpecialAchievementEvent specialEvent, int value = 0)
    {
        switch (specialEvent)
        {
            case SpecialAchievementEvent.TNT:
                GetAchievement(AcIds.TNTTreasure);
                break;
            case SpecialAchievementEvent.TNTAbilityOnBedrock:
                GetAchievement(AcIds.TNTOnBedrock);
                break;
            case SpecialAchievementEvent.CandyPickaxeonCandyBlock:
                GetAchievement(AcIds.CandyOnCandy);
                break;
        }
    }

    public static void EventTotalPick(double totalPicks)
    {
        Milestone(totalPicks, 1000, AcIds.GETTHEBALL);
        Milestone(totalPicks, 1e6, AcIds.MillionPicks);
    }

    public static void EventTruePick(double trueSwings)
    {
        Milestone(trueSwings, 1000, AcIds.TrueSwings1000);
    }

    public static void AchievementEventBlock(double blocks)
    {
        Milestone(blocks, 10000, AcIds.Blocks10000);
    }

    /// <summary>
    /// Every chest treasure (the book of treasures) found.
    /// </summary>
    public static void BookItemsCheck()
    {
        if (Array.TrueForAll(GameData.chestTreasures, p_found => p_found))
        {
            GetAchievement(AcIds.AllTreasures);
        }
    }

    public static void PPSUnlock(double picksPS)
    {
        Milestone(picksPS, 1000, AcIds.PPS1000);
    }

    public static void PickaxeUnlock(Pickaxe pickaxe)
    {
        if (pickaxe == Pickaxe.Diamond)
        {
            GetAchievement(AcIds.DiamondPickaxe);
        }
    }

    public static void EventBiomeUnlock(Biomes biome)
    {
        switch (biome)
        {
            case Biomes.Desert:
                GetAchievement(AcIds.DesertUnlock);
                break;
            case Biomes.Moon:
                GetAchievement(AcIds.MoonUnlock);
                break;
            case Biomes.TheEnd:
                GetAchievement(AcIds.TheEndUnlock);
                break;
        }
    }

    public static void EventChest(int chestsOpened)
    {
        Milestone(chestsOpened, 1, AcIds.FirstChest);
        Milestone(chestsOpened, 100, AcIds.Chests100);
    }

    /// <summary>
    /// Called when a seasonal item or treasure is found.
    /// </summary>
    public static void EventSeason()
    {
        GetAchievement(AcIds.SeasonalFind);
    }

    public static void EventPrestigeCheck()
    {
        Milestone(PrestigeController.Level, 1, AcIds.FirstPrestige);
    }

    /// <summary>
    /// Called when a used ability starts its cooldown.
    /// </summary>
    public static void EventAbilityUsage()
    {
        GetAchievement(AcIds.FirstAbility);
    }

    /// <summary>
    /// Every potion ability used at least once.
    /// </summary>
    public static void EventAbilityPotionsCheck()
    {
        if (Array.TrueForAll(Potions, p_potion => AbilityController.AbilityCollection[p_potion].Usages > 0))
        {
            GetAchievement(AcIds.AllPotions);
        }
    }

    private static void Milestone(double p_value, double p_target, AcIds p_id)
    {
        if (p_value >= p_target)
        {
            GetAchievement(p_id);
        }
    }
}
