/*
 * Drives the game through GameRun to check the daily reward screen against a faked server clock,
 * the new player's five tutorials, and the pickaxe upgrade tutorial after a first prestige. Each
 * fact hands private bodies to Start.Launch by name. Where two bodies share one data path, the
 * second launch asserts what the first left behind, such as the reward streak or the finished
 * tutorials. The order for each daily check is: set the clock, press the button, read the screen.
 * Current, Tap and BreakBlocks step through the tutorials and assert as they go.
 */
using System;
using System.Linq;
using Fentetix;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The daily reward from the server's time, and the tutorials a new player goes through.
/// </summary>
public class DailyTutorialTests
{
    /// <summary>
    /// Unix seconds that the "UnixCheck" cloud script replies with. The lambda reads this field on
    /// each call, so AskDaily can move the server's day between presses without registering the
    /// script again.
    /// </summary>
    private static long s_serverTime;

    [Fact]
    public void DailyRewardFollowsTheServerDayAndKeepsTheStreak()
    {
        string dataPath = Start.NewDataPath();
        // Both bodies get the same data path, so StreakKept checks the streak that this first
        // launch left behind.
        Start.Launch(typeof(DailyTutorialTests), nameof(DailyRewards), dataPath);
        Start.Launch(typeof(DailyTutorialTests), nameof(StreakKept), dataPath);
    }

    private static void DailyRewards(string p_dataPath)
    {
        DateTime day = new DateTime(2024, 3, 10, 12, 0, 0, DateTimeKind.Utc);
        PlayFabBackend.RegisterCloudScript("UnixCheck", p => new { unixtime = s_serverTime });
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            run.Run(4f);

            // Day 1: a chest.
            UIDailyRewards screen = AskDaily(run, day);
            Assert.True(DailyRewardsGUI.DailyRewardActive);
            UIDailyRewardsItem[] items = Items(screen);
            // The seven items come in the grid's child order and are labelled "Day 1" to "Day 7".
            // None of them is checked before the first claim.
            Assert.Equal(new[] { "Day 1", "Day 2", "Day 3", "Day 4", "Day 5", "Day 6", "Day 7" }, items.Select(i => i.dayText.text));
            Assert.DoesNotContain(items, i => i.checkMark.enabled);
            int chests = RecordsController.GetIntRecord(Record.ChestsOpened);
            // Claiming day 1 opens exactly one chest, sets the streak to 1 and records this day of
            // year as the last one rewarded.
            GameRun.Press(screen, "MainButton");
            run.Run(1f);
            Assert.Equal(chests + 1, RecordsController.GetIntRecord(Record.ChestsOpened));
            Assert.Equal(1, GameData.daysRewardedStreak);
            Assert.Equal(day.DayOfYear, GameData.lastDailyDayRewarded);
            Assert.False(DailyRewardsGUI.DailyRewardActive);

            // The same day again: the server's check shows nothing, the button a screen to dismiss.
            DailyRewardsGUI.ShowDailyReward(Common.ToUnixTime(day.AddHours(6)));
            run.Run(0.5f);
            Assert.False(DailyRewardsGUI.DailyRewardActive);
            screen = AskDaily(run, day.AddHours(6));
            Assert.True(Items(screen)[0].checkMark.enabled);
            GameRun.Press(screen, "MainButton");
            run.Run(1f);
            Assert.Equal(chests + 1, RecordsController.GetIntRecord(Record.ChestsOpened));
            Assert.Equal(1, GameData.daysRewardedStreak);

            // Day 2: runic.
            int runic = RunicDust.GetCount();
            // One day on, item 1 shows "x5". The claim adds exactly 5 runic and lifts both the
            // streak and its max to 2.
            screen = AskDaily(run, day.AddDays(1));
            Assert.Equal("x5", Items(screen)[1].countText.text);
            GameRun.Press(screen, "MainButton");
            run.Run(1f);
            Assert.Equal(runic + 5, RunicDust.GetCount());
            Assert.Equal(2, GameData.daysRewardedStreak);
            Assert.Equal(2, GameData.maxRewardStreak);

            // A missed day starts again at day 1.
            screen = AskDaily(run, day.AddDays(3));
            Assert.DoesNotContain(Items(screen), i => i.checkMark.enabled);
            GameRun.Press(screen, "MainButton");
            run.Run(1f);
            Assert.Equal(1, GameData.daysRewardedStreak);
            Assert.Equal(2, GameData.maxRewardStreak);
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }

    private static void StreakKept(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            // A fresh launch on the same data path. After 1 s the streak of 1, the max of 2 and
            // the day of year of the offset-3 claim are all still there.
            run.Run(1f);
            Assert.Equal(1, GameData.daysRewardedStreak);
            Assert.Equal(2, GameData.maxRewardStreak);
            Assert.Equal(new DateTime(2024, 3, 13).DayOfYear, GameData.lastDailyDayRewarded);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void ANewPlayerGoesThroughTheFiveTutorialsInOrder()
    {
        string dataPath = Start.NewDataPath();
        // NoTutorialAgain reuses this data path to check that the finished tutorials do not come
        // back.
        Start.Launch(typeof(DailyTutorialTests), nameof(Tutorials), dataPath);
        Start.Launch(typeof(DailyTutorialTests), nameof(NoTutorialAgain), dataPath);
    }

    private static void Tutorials(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(2f);

            // 1: tap, break two blocks, open the inventory, back, swing.
            Current<FTETutorial_1>();
            // Tutorial 1 runs in this order: a tap, two broken blocks, a tap that must land on
            // InventoryMenu, a tap back to Main, then a pick through truePick that marks
            // FTE1_swing done.
            Tap(run);
            BreakBlocks(run, 2);
            run.Run(1.5f);
            Tap(run);
            Assert.Equal("InventoryMenu", UIScreenManager.Instance.GetActiveScreenName());
            run.Run(1.5f);
            Tap(run);
            Assert.Equal("Main", UIScreenManager.Instance.GetActiveScreenName());
            GameData.truePick();
            run.Run(0.5f);
            Assert.True(GameData.tutorialsCompleted[(int)TutorialType.FTE1_swing]);
            run.Run(4f);

            // 2: collect dirt, then the store and the boots' buy button.
            Current<FTETutorial_2>();
            // Breaks one block at a time until 10 dirt are held. Each BreakBlocks call fails the
            // test if no block breaks within its 100 hits.
            while (GameData.activeBlockInventory[(int)BlockIndex.Dirt] < 10)
            {
                BreakBlocks(run, 1);
            }
            run.Run(1.5f);
            Tap(run);
            Assert.Equal("StoreScreen", UIScreenManager.Instance.GetActiveScreenName());
            run.Run(1.5f);
            Tap(run);
            Assert.True(GameData.tutorialsCompleted[(int)TutorialType.FTE2_buy]);
            // The second tap buys the boots, which leaves them at level 1.
            Assert.Equal(1, GameData.ppsEquipmentLevels[(int)PPSEquipment.Boots]);
            GameRun.Home();
            run.Run(4f);

            // 3: earn picks, then a skill point and the hopper skill.
            // The picks bar fills toward the goal, then shows full in the full colour.
            UIBarFill bar = Current<FTETutorial_3>().ProgressBarFill;
            // 10 picks must leave the bar only part filled, strictly between 0.01 and 0.99, in the
            // midway colour. 1e6 picks then fill it to exactly 1 in the full colour.
            GameData.EarnPicks(10);
            run.Run(0.2f);
            Assert.InRange(bar.barImage.fillAmount, 0.01f, 0.99f);
            Assert.Equal(ResourceManager.progressBarMidway, bar.barImage.color);
            GameData.EarnPicks(1e6);
            run.Run(1.5f);
            Assert.Equal(1f, bar.barImage.fillAmount);
            Assert.Equal(ResourceManager.progressBarFull, bar.barImage.color);
            // Taps up to five times and stops as soon as FTE3_skill is done. The asserts after the
            // loop fail if five taps were not enough.
            for (int i = 0; i < 5 && !GameData.tutorialsCompleted[(int)TutorialType.FTE3_skill]; i++)
            {
                Tap(run);
                run.Run(1.5f);
            }
            Assert.True(GameData.tutorialsCompleted[(int)TutorialType.FTE3_skill]);
            Assert.True(GameData.hopperUnlocked);
            // The skill info popup is still open after the last tap, so it is closed before going
            // home.
            GameRun.Press(UIScreenManager.Instance.GetActiveScreenComponent<UISkillInfoPopup>(), "CloseButton");
            GameRun.Home();
            run.Run(4f);

            // 4: break walls until the tutorial chest is found, then start its unlock.
            Current<FTETutorial_4>();
            run.Run(3f);
            // Breaks walls one block at a time until any chest of the tutorial size is in the
            // controller's list.
            while (!Array.Exists(ChestController.instance.chests, c => c.chestSize == ChestSize.tutorial))
            {
                BreakBlocks(run, 1);
            }
            run.Run(1.5f);
            // Taps up to three times. Afterwards the tutorial chest must be in its Timer state.
            for (int i = 0; i < 3 && !GameData.tutorialsCompleted[(int)TutorialType.FTE4_chest]; i++)
            {
                Tap(run);
                run.Run(1.5f);
            }
            Assert.True(GameData.tutorialsCompleted[(int)TutorialType.FTE4_chest]);
            Assert.Contains(ChestController.instance.chests, c => c.chestSize == ChestSize.tutorial && c.chestState == ChestData.ChestState.Timer);
            GameRun.Home();
            run.Run(3f);

            // 5: once the drill is unlocked, the ability tab.
            Current<FTETutorial_5>();
            // The fifth tutorial waits for the drill unlock. After 7 s a tap must open
            // PlayerEquipMenu, complete FTE5_ability and with it the whole FTE.
            AbilityController.AbilityCollection[AbilityType.Drill].UnlockAbility();
            run.Run(7f);
            Tap(run);
            Assert.Equal("PlayerEquipMenu", UIScreenManager.Instance.GetActiveScreenName());
            Assert.True(GameData.tutorialsCompleted[(int)TutorialType.FTE5_ability]);
            Assert.True(TutorialController.Instance.IsFTEComplete());
            run.Run(0.1f);
            // Only analytics events whose names start with "FTE" are compared. They must be
            // exactly the five tutorial names, in completion order.
            Assert.Equal(new[] { "FTE1_swing", "FTE2_buy", "FTE3_skill", "FTE4_chest", "FTE5_ability" }, Amplitude.Events.Select(e => e.Name).Where(n => n.StartsWith("FTE")));
            // Single fails unless exactly one TutorialComplete event was tracked. Its level names
            // the last tutorial.
            Assert.Equal("FTE5_ability", Kochava.Tracker.Events.Single(e => e.eventType == Kochava.EventType.TutorialComplete).level);
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }

    private static void NoTutorialAgain(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(10f);
            // After 10 s on the same data path, no tutorial is shown.
            Assert.True(UITutorialManager.Instance.currentTutorial == null);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void ThePickaxeUpgradeTutorialRunsAfterTheFirstPrestige()
    {
        Start.Launch(typeof(DailyTutorialTests), nameof(PickaxeUpgrade), Start.NewDataPath());
    }

    private static void PickaxeUpgrade(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(2f);
            // Marks every tutorial index from 0 through FTE5_ability as complete, which relies on
            // those five coming first in TutorialType. DestroyTutorials then removes the tutorial
            // already on screen.
            for (int i = 0; i <= (int)TutorialType.FTE5_ability; i++)
            {
                GameData.tutorialsCompleted[i] = true;
            }
            UITutorialManager.Instance.DestroyTutorials();
            run.Run(1f);
            Assert.True(UITutorialManager.Instance.currentTutorial == null);

            // The first prestige brings up the pickaxe upgrade tutorial. Its second tap must raise
            // the wood pickaxe by one level and end the tutorial.
            PrestigeController.ExecutePrestige();
            run.Run(1.5f);
            Current<PickaxeUpgradeTutorial>();
            int level = PickaxeController.GetLevel(Pickaxe.Wood);
            Tap(run);
            Assert.Equal("InventoryMenu", UIScreenManager.Instance.GetActiveScreenName());
            run.Run(1.5f);
            Tap(run);
            Assert.True(GameData.tutorialsCompleted[(int)TutorialType.PickaxeUpgrade]);
            Assert.Equal(level + 1, PickaxeController.GetLevel(Pickaxe.Wood));
            run.Run(1f);
            Assert.True(UITutorialManager.Instance.currentTutorial == null);
            Assert.Empty(run.Errors);
        }
    }

    private static T Current<T>() where T : Component
    {
        // Fails the test if no tutorial is shown or it lacks a T component. Callers use the
        // returned component to read its fields, as with the third tutorial's progress bar.
        GameObject current = UITutorialManager.Instance.currentTutorial;
        Assert.NotNull(current);
        T tutorial = current.GetComponent<T>();
        Assert.NotNull(tutorial);
        return tutorial;
    }

    /// <summary>
    /// A tap on the tutorial's overlay.
    /// </summary>
    private static void Tap(GameRun p_run)
    {
        // Runs 0.1 s after the press so it takes effect before the caller asserts.
        GameRun.Press(UITutorialManager.Instance.currentTutorial.transform, "ScreenButton");
        p_run.Run(0.1f);
    }

    private static void BreakBlocks(GameRun p_run, int p_count)
    {
        // Counts breaks through OnBlockBreak and hits with 1e15 damage every 0.1 s, at most 100
        // times (10 s of game time), stopping once p_count blocks have broken. The handler is
        // removed before the assert, so a failure leaves nothing subscribed. The count may exceed
        // p_count, which the >= allows.
        int broken = 0;
        Action<BlockIndex> onBreak = b => broken++;
        BlockLevelManager.Instance.OnBlockBreak += onBreak;
        for (int i = 0; i < 100 && broken < p_count; i++)
        {
            BlockLevelManager.Instance.BlockLevelHit(1e15);
            p_run.Run(0.1f);
        }
        BlockLevelManager.Instance.OnBlockBreak -= onBreak;
        Assert.True(broken >= p_count);
    }

    /// <summary>
    /// The social tab's daily button with the server at p_now: its reply opens the screen.
    /// </summary>
    private static UIDailyRewards AskDaily(GameRun p_run, DateTime p_now)
    {
        // Sets the time the cloud script reports, then presses DailyButton on page 0 of the social
        // screen. It waits 1 s for the reply before taking the active UIDailyRewards screen, and
        // fails if none opened.
        s_serverTime = Common.ToUnixTime(p_now);
        GameRun.Press(GameRun.Page<Transform>("SocialScreen", 0), "DailyButton");
        p_run.Run(1f);
        UIDailyRewards screen = UIScreenManager.Instance.GetActiveScreenComponent<UIDailyRewards>();
        Assert.NotNull(screen);
        return screen;
    }

    private static UIDailyRewardsItem[] Items(UIDailyRewards p_screen)
    {
        // Returns the items in the grid's child order, the order the "Day 1" to "Day 7" labels are
        // asserted in.
        return p_screen.gridLayout.GetComponentsInChildren<UIDailyRewardsItem>();
    }
}
