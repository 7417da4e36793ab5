/*
 * Each fact launches one or more private static scenarios through Start.Launch, each scenario with
 * a data path from Start.NewDataPath. Where a fact launches two scenarios on the same path, the
 * second starts from whatever the first left on disk; this is how continuing and a tampered save
 * are tested. Every scenario wraps a GameRun in a using block and advances it with Run, Away or
 * Begin. It then reads GameData, the controllers and the screen singletons directly. Most
 * scenarios end by asserting that run.Errors is empty.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The start and the save: a new player, continuing, when the game saves, a wipe, resuming after a
/// pause, and the screens.
/// </summary>
public class StartTests
{
    /// <summary>
    /// The save sits directly under the scenario's data path. Saving reads it back through
    /// EncryptPrefs.LoadSingleFileFromDisk to see what actually reached disk, not what is held in
    /// memory.
    /// </summary>
    private static string SaveFile(string p_dataPath)
    {
        return Path.Combine(p_dataPath, "pcsave.xml");
    }

    [Fact]
    public void StartRunsTwoMinutesAndQuitsWithoutErrors()
    {
        // The scenario is passed by type and by method name; nameof keeps the name in step with
        // the method if it is renamed.
        Start.Launch(typeof(StartTests), nameof(RunTwoMinutes), Start.NewDataPath());
    }

    private static void RunTwoMinutes(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            // The run advances 120 of Run's seconds with no input, long enough for the timed work
            // that the other scenarios see within 36.
            run.Run(120f);
            // Quit happens inside the using block, so anything logged while quitting is still
            // counted by the Errors check that follows.
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void NewPlayerGetsASavedGameAndTheFirstTutorialThenContinuesFromIt()
    {
        string dataPath = Start.NewDataPath();
        // Both launches share dataPath, so Continue loads the save that NewPlayer left behind.
        Start.Launch(typeof(StartTests), nameof(NewPlayer), dataPath);
        Start.Launch(typeof(StartTests), nameof(Continue), dataPath);
    }

    private static void NewPlayer(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            // After one second a save file already exists and the load succeeded with zero picks,
            // which marks a fresh player.
            Assert.True(File.Exists(SaveFile(p_dataPath)));
            Assert.True(GameData.loadSucceeded);
            Assert.Equal(0, GameData.currentPicks);

            // Ten more seconds give the first tutorial time to appear.
            run.Run(10f);
            Assert.NotNull(UITutorialManager.Instance.currentTutorial);
            Assert.NotNull(UITutorialManager.Instance.currentTutorial.GetComponent<FTETutorial_1>());

            // These distinct values (4321 picks, 7 dirt, the desert unlocked) are what Continue
            // looks for after the next launch.
            GameData.EarnPicks(4321);
            GameData.AddBlockToInventory(BlockIndex.Dirt, 7);
            GameData.biomesUnlocked[(int)Biomes.Desert] = true;
            // The changes are still unsaved when Quit is called, so Continue passes only if
            // quitting writes them.
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }

    private static void Continue(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            // This is at least rather than equal, because picks can keep rising while the second
            // run advances.
            Assert.True(GameData.currentPicks >= 4321);
            Assert.Equal(7, GameData.activeBlockInventory[(int)BlockIndex.Dirt]);
            Assert.True(GameData.biomesUnlocked[(int)Biomes.Desert]);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void SavesOnTheTimerAndOnPause()
    {
        Start.Launch(typeof(StartTests), nameof(Saving), Start.NewDataPath());
    }

    private static void Saving(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            GameData.EarnPicks(111);
            // Picks are earned at about one second in. At 26 seconds the file still holds 0, and
            // by 36 seconds it holds at least 111, so the timed save falls between those two
            // points.
            run.Run(25f);
            Assert.Equal(0, EncryptPrefs.LoadSingleFileFromDisk(SaveFile(p_dataPath)).currentPicks, 0);
            run.Run(10f);
            Assert.True(EncryptPrefs.LoadSingleFileFromDisk(SaveFile(p_dataPath)).currentPicks >= 111);

            GameData.EarnPicks(1000);
            // No Run call sits between the pause and the read, so the pause itself must write the
            // file, matching the in-memory picks to zero decimals.
            PlayerLoop.SendApplicationPause(true);
            Assert.Equal(GameData.currentPicks, EncryptPrefs.LoadSingleFileFromDisk(SaveFile(p_dataPath)).currentPicks, 0);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void ASaveThatFailsItsHashIsNotLoaded()
    {
        string dataPath = Start.NewDataPath();
        Start.Launch(typeof(StartTests), nameof(SaveWithPicks), dataPath);
        // Every file whose name starts with "pc" is rewritten, both the save and its backup, so
        // neither can be loaded in place of the other with the original picks.
        foreach (string file in Directory.GetFiles(dataPath, "pc*"))
        {
            File.WriteAllText(file, Regex.Replace(File.ReadAllText(file), "<CurrentPicks>[^<]*</CurrentPicks>", "<CurrentPicks>9999999</CurrentPicks>"));
        }
        Start.Launch(typeof(StartTests), nameof(TamperedSaveIsRefused), dataPath);
    }

    private static void SaveWithPicks(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            GameData.EarnPicks(5000);
            // Saved twice, so the backup holds the same picks and both files are tampered alike.
            PlayerLoop.SendApplicationPause(true);
            PlayerLoop.Quit();
        }
    }

    private static void TamperedSaveIsRefused(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(2f);
            // The refused load sets loadExceptionOccured, keeps picks below the forged value, and
            // shows a simple popup titled with the save error term.
            Assert.True(GameData.loadExceptionOccured);
            Assert.True(GameData.currentPicks < 9999999);
            Assert.NotNull(UIScreenManager.Instance.GetActiveScreenComponent<UISimplePopup>());
            Assert.Equal("UI_POPUP/SAVE_ERROR_808229_TITLE", UIScreenManager.Instance.GetActiveScreenComponent<UISimplePopup>().titleText.text);
        }
    }

    [Fact]
    public void ResetWipesToANewGameWithTheFirstTutorial()
    {
        Start.Launch(typeof(StartTests), nameof(Reset), Start.NewDataPath());
    }

    private static void Reset(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            GameData.EarnPicks(999);
            GameData.AddBlockToInventory(BlockIndex.Dirt, 5);
            // This is progress of three kinds, each of which the reset must clear.
            GameData.tutorialsCompleted[0] = true;

            SaveSystem.DestructiveGameReset();
            // Five seconds give the new game time to build and start the first tutorial again.
            run.Run(5f);
            Assert.Equal(0, GameData.currentPicks, 0);
            Assert.Equal(0, GameData.activeBlockInventory[(int)BlockIndex.Dirt]);
            Assert.False(GameData.tutorialsCompleted[0]);
            Assert.NotNull(UITutorialManager.Instance.currentTutorial.GetComponent<FTETutorial_1>());
            // The HUD went with the screens: only the new one still listens to the chests, loads and pickaxes.
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            // Reflection reads the private event fields. The flags cover both kinds because the
            // chest event is read from the instance, while the other two are read as statics with
            // a null target. Assert.Single with a predicate requires exactly one handler whose
            // target is a UIHUDController.
            Assert.Single(((Delegate)typeof(ChestController).GetField("OnChestReadyEvent", flags).GetValue(ChestController.instance)).GetInvocationList(), d => d.Target is UIHUDController);
            Assert.Single(((Delegate)typeof(SaveSystem).GetField("LoadCompletedEvent", flags).GetValue(null)).GetInvocationList(), d => d.Target is UIHUDController);
            Assert.Single(((Delegate)typeof(PickaxeController).GetField("PickaxeUpgraded", flags).GetValue(null)).GetInvocationList(), d => d.Target is UIHUDController);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void ResumeAfterTimeTravelReloadsAndANormalResumeRunsTheTimers()
    {
        Start.Launch(typeof(StartTests), nameof(Resume), Start.NewDataPath());
    }

    private static void Resume(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            Assert.True(ChestController.instance.TryAddChest(ChestSize.iron));
            ChestData chest = Array.Find(ChestController.instance.chests, c => c.chestSize == ChestSize.iron);
            chest.StartChestTimer();
            // The remaining time is taken only after the timer starts, so the countdown below is
            // measured from this point.
            int remaining = chest.remainDurationSeconds;

            // Ten minutes away is 600 seconds, and the range allows a few seconds of slack. For
            // example, 3600 remaining must fall between 2997 and 3002. Time moved forward, so no
            // time travel is counted.
            run.Away(TimeSpan.FromMinutes(10));
            Assert.InRange(chest.remainDurationSeconds, remaining - 603, remaining - 598);
            Assert.Equal(0, GameData.timeTravelCount);

            // The pause saves first. The 12345 picks earned afterward and a clock set back two
            // days mean that the resume counts one time travel and reloads, leaving picks at the
            // saved value.
            PlayerLoop.SendApplicationPause(true);
            double saved = GameData.currentPicks;
            GameData.EarnPicks(12345);
            UnbiasedTime.Instance.Advance(TimeSpan.FromDays(-2));
            PlayerLoop.SendApplicationPause(false);
            run.Run(2f);
            Assert.Equal(1, GameData.timeTravelCount);
            Assert.Equal(saved, GameData.currentPicks, 0);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void TheTabBarOpensEachScreenAndItsPagesAndPopupsCloseOnTheirButtons()
    {
        Start.Launch(typeof(StartTests), nameof(Screens), Start.NewDataPath());
    }

    private static void Screens(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            UIScreenManager screens = UIScreenManager.Instance;
            // The bar stays under a tab's screen: Store, Inventory, then Inventory again is the game.
            GameRun.Tab("StoreScreen");
            GameRun.Tab("InventoryMenu");
            HUDButtonHighlight inventory = UIHUDController.Instance.inventoryHighlight;
            // While the inventory tab is open, its button shows the highlight sprite and the
            // store's button is back to normal; going home restores the inventory button too.
            Assert.Same(inventory.highlight, inventory.buttonImage.sprite);
            Assert.Same(UIHUDController.Instance.storeHighlight.normal, UIHUDController.Instance.storeHighlight.buttonImage.sprite);
            GameRun.Home();
            Assert.False(screens.HasActiveNonRootScreen());
            Assert.Same(inventory.normal, inventory.buttonImage.sprite);

            // Every page of each tabbed screen by its header.
            foreach (string name in new[] { "InventoryMenu", "StoreScreen", "PlayerEquipMenu", "ChestScreen", "SocialScreen" })
            {
                UITabbedWindow window = (UITabbedWindow)GameRun.Tab(name);
                // For each page opened by its header, m_lastIndex must follow, down to page 0.
                for (int i = window.tabChildren.Length - 1; i >= 0; i--)
                {
                    GameRun.Page<Transform>(name, i);
                    Assert.Equal(i, window.m_lastIndex);
                }
            }

            // A closed chest popup leaves the store beneath it: a swipe to the right turns its page.
            GameRun.Press(GameRun.Page<UIEnderStore>("StoreScreen", 3), "EnderChestButton");
            Assert.Equal("ChestOpenPopup", screens.GetActiveScreenName());
            GameRun.Press(screens.GetActiveScreenComponent<UIChestInfoPopup>(), "CloseButton");
            Assert.Equal("StoreScreen", screens.GetActiveScreenName());
            // The pointer goes down at x 100 and is released 0.1 s later at x 900 on the same
            // height, a rightward swipe that moves the store from page 3 to page 2.
            Input.SetPointer(new Vector2(100f, 800f), true);
            run.Run(0.1f);
            Input.SetPointer(new Vector2(900f, 800f), false);
            run.Run(0.1f);
            Assert.Equal(2, screens.GetActiveScreenComponent<UITabbedWindow>().m_lastIndex);
            GameRun.Home();

            bool pressed = false;
            // Two popups are queued, and only the first shows. Its good button runs the callback,
            // and the second appears only after it closes; closing that one returns to Main.
            UISimplePopup.CreatePopup_TwoButton("TITLE", "BODY", false, () => pressed = true);
            UISimplePopup.CreatePopup("SECOND", "BODY", false);
            UISimplePopup popup = screens.GetActiveScreenComponent<UISimplePopup>();
            Assert.Equal("TITLE", popup.titleText.text);
            GameRun.Press(popup.goodButton.GetComponent<UnityEngine.UI.Button>());
            Assert.True(pressed);
            run.Run(0.1f);
            Assert.Equal("SECOND", screens.GetActiveScreenComponent<UISimplePopup>().titleText.text);
            screens.GetActiveScreenComponent<UISimplePopup>().OnGoodButton();
            run.Run(0.1f);
            Assert.Equal("Main", screens.GetActiveScreenName());

            // The flyby is active 0.1 s after it is shown and gone after three more seconds.
            ResourceManager.PopupViewController.ShowPopup(new FlybyPopup("FLY", "BY", 1f));
            run.Run(0.1f);
            Assert.True(ResourceManager.PopupViewController.PopupActive());
            run.Run(3f);
            Assert.False(ResourceManager.PopupViewController.PopupActive());
            Assert.Empty(run.Errors);
        }
    }
}
