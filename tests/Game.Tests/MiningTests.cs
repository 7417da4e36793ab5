/*
 * Every case starts the game in a fresh launch with its own data folder and drives it through
 * GameRun, then checks GameData, the records kept by RecordsController and the current block. Taps
 * are spaced by real sleeps, because the game counts its touch limit in real time, not game time.
 * Time-based sums give the player picks per second first, through GiveGear. The return reward is
 * counted on a worker thread, so those checks wait with GameRun.WaitFor. The statistics case runs
 * twice on one folder, and only saved data links the two launches.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Mining: tapping and swinging at the block, idle picks and damage, the reward for time away, the
/// block inventory and the statistics.
/// </summary>
public class MiningTests
{
    // Taps closer together than the game's touch limit (50 ms of real time) are ignored.
    private const int TOUCH_GAP_MS = 60;

    /// <summary>
    /// Read on each use, so after a break it gives the block now drawn; a local copy such as block
    /// in TapToMine still refers to the one that broke.
    /// </summary>
    private static Block CurrentBlock
    {
        get { return BiomeController.CurrentBiome.currentBlock; }
    }

    /// <summary>
    /// Gives the player picks per second through their gear.
    /// </summary>
    private static void GiveGear()
    {
        // Level 25 of the chestplate raises picksPS once updatePPS has recomputed it; the tests
        // that follow need picksPS above 1 so that their sums over time can be measured.
        GameData.ppsEquipmentLevels[(int)PPSEquipment.Chestplate] = 25;
        GameData.updatePPS();
        Assert.True(GameData.picksPS > 1);
    }

    [Fact]
    public void TapsBreakTheBlockIntoTheInventoryAndDrawTheNext()
    {
        Start.Launch(typeof(MiningTests), nameof(TapToMine), Start.NewDataPath());
    }

    private static void TapToMine(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            Button tapSurface = GameObject.Find("TapSurface").GetComponent<Button>();
            Block block = CurrentBlock;
            BlockIndex type = block.BlockType;
            double damage = PickaxeController.GetMaxDamage();
            // Each of these two presses comes 60 ms after the one before, so both count; the press
            // that follows comes right after the second one, inside the 50 ms limit, and is
            // ignored. The result is two touches, health down by 2 * damage and picks up by the
            // same amount.
            for (int i = 0; i < 2; i++)
            {
                Thread.Sleep(TOUCH_GAP_MS);
                GameRun.Press(tapSurface);
            }
            GameRun.Press(tapSurface);
            Assert.Equal(block.BlockBaseHealth - 2 * damage, block.BlockCurrentHealth, 6);
            Assert.Equal(2d, RecordsController.GetDoubleRecord(Record.LifetimeTouches));
            Assert.Equal(2 * damage, GameData.currentPicks, 6);

            // taps starts at the two counted presses; the loop keeps pressing until the first
            // break. With base health 10 and damage 3, for example, it ends at Ceiling(10 / 3) = 4
            // taps.
            int taps = 2;
            while (RecordsController.GetDoubleRecord(Record.LifetimeBlocksBroken) < 1)
            {
                Thread.Sleep(TOUCH_GAP_MS);
                GameRun.Press(tapSurface);
                taps++;
            }
            Assert.Equal((int)Math.Ceiling(block.BlockBaseHealth / damage), taps);
            // The broken block is added to activeBlockInventory at the index of its type, and the
            // next block is drawn from the Plain biome's definition at full health.
            Assert.Equal(1, GameData.activeBlockInventory[(int)type]);
            Assert.Equal(1d, RecordsController.GetDoubleRecord(Record.LifetimeBlocks));
            Assert.Equal(taps * damage, GameData.currentPicks, 6);
            Assert.Contains(CurrentBlock.BlockType, GameBalance.gameBalance.BiomeDef[Biomes.Plain].Keys);
            Assert.Equal(CurrentBlock.BlockBaseHealth, CurrentBlock.BlockCurrentHealth);

            // A rare block sparkles when it comes up; a common one does not.
            psSparkle sparkle = UnityEngine.Object.FindObjectOfType<psSparkle>();
            // The sparkle's emitter follows the new block's rarity, whatever block was drawn.
            Assert.Equal(BlockLevelManager.IsBlockRare(CurrentBlock.BlockType), sparkle.pEmitter.emit);
            // A pumpkin is added to the stack, and the test expects it as the block drawn after
            // the next break, with the sparkle emitting and shown.
            BlockLevelManager.AddBlocksToStack(BlockIndex.Pumpkin, 1);
            while (RecordsController.GetDoubleRecord(Record.LifetimeBlocksBroken) < 2)
            {
                Thread.Sleep(TOUCH_GAP_MS);
                GameRun.Press(tapSurface);
            }
            Assert.Equal(BlockIndex.Pumpkin, CurrentBlock.BlockType);
            Assert.True(sparkle.pEmitter.emit && sparkle.pRenderer.enabled);
            // Changing the block straight to Dirt turns off both the emitter and the renderer.
            BlockLevelManager.ChangeCurrentBlock(BlockIndex.Dirt);
            Assert.False(sparkle.pEmitter.emit || sparkle.pRenderer.enabled);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void ASwingOfThePhoneHitsTheBlockAndASmallShakeDoesNot()
    {
        Start.Launch(typeof(MiningTests), nameof(SwingToMine), Start.NewDataPath());
    }

    private static void SwingToMine(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            // A block with 1000 health cannot break from one swing, so the health it loses can be
            // compared.
            BlockLevelManager.ChangeCurrentBlock(new Block { BlockType = BlockIndex.Dirt, BlockBaseHealth = 1000 });

            // Half of AccelImpactMin along x, held for 0.1 s and then set back to zero, must count
            // no swing and leave the health at 1000.
            Input.acceleration = new Vector3(PickaxeGO_Controller.AccelImpactMin * 0.5f, 0f, 0f);
            run.Run(0.1f);
            Input.acceleration = Vector3.zero;
            run.Run(1f);
            Assert.Equal(0d, RecordsController.GetDoubleRecord(Record.LifetimeTrueSwings));
            Assert.Equal(1000d, CurrentBlock.BlockCurrentHealth);

            // Three times the threshold along -y counts as one true swing. The block then loses
            // more than one GetMaxDamage, and picks grow by more than one GetMaxDamage.
            Input.acceleration = new Vector3(0f, -PickaxeGO_Controller.AccelImpactMin * 3f, 0f);
            run.Run(0.1f);
            Input.acceleration = Vector3.zero;
            run.Run(1f);
            Assert.Equal(1d, RecordsController.GetDoubleRecord(Record.LifetimeTrueSwings));
            Assert.True(CurrentBlock.BlockCurrentHealth < 1000d - PickaxeController.GetMaxDamage());
            Assert.True(GameData.currentPicks > PickaxeController.GetMaxDamage());
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void IdlePicksAccrueEveryFrameAndIdleDamageHitsTheBlock()
    {
        Start.Launch(typeof(MiningTests), nameof(Idle), Start.NewDataPath());
    }

    private static void Idle(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            // With no gear the idle hit does no damage.
            Assert.Equal(0d, IdleDamageController.currentIdleHitDamage);
            GiveGear();
            double idleHit = IdleDamageController.currentIdleHitDamage;
            Assert.True(idleHit > 0);
            // A billion health means two seconds of idle hits cannot break the block, so the
            // health it loses measures those hits.
            BlockLevelManager.ChangeCurrentBlock(new Block { BlockType = BlockIndex.Dirt, BlockBaseHealth = 1e9 });
            double picks = GameData.currentPicks;

            // Two seconds in frames of 0.05 s makes 40 frames; picks must grow by picksPS per
            // second, to 2 * picksPS at three decimals.
            run.Run(2f, 0.05f);
            Assert.Equal(2 * GameData.picksPS, GameData.currentPicks - picks, 3);
            // Health lost divided by the damage of one hit gives the number of idle hits; 7 to 9
            // are accepted.
            double hits = (1e9 - CurrentBlock.BlockCurrentHealth) / idleHit;
            Assert.InRange(hits, 7, 9);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void TimeAwayGrantsPicksAndAfterLongAbsencesTheRewardScreensBlocks()
    {
        Start.Launch(typeof(MiningTests), nameof(TimeAway), Start.NewDataPath());
    }

    private static void Away(GameRun p_run, double p_seconds)
    {
        // p_seconds is the clock time away; it is followed by 1.5 s of play instead of the default
        // 2.
        p_run.Away(TimeSpan.FromSeconds(p_seconds), 1.5f);
    }

    private static void TimeAway(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            GiveGear();
            GameData.hopperUnlocked = true;

            double picks = GameData.currentPicks;
            // A 3 s absence adds only the 1.5 s of play after the return (1.5 * picksPS), so time
            // this short is not rewarded.
            Away(run, 3);
            Assert.Equal(1.5 * GameData.picksPS, GameData.currentPicks - picks, 3);

            picks = GameData.currentPicks;
            // A 100 s absence gives 100 to 102 times picksPS: the time away plus the 1.5 s of play
            // fall in that range.
            Away(run, 100);
            Assert.InRange(GameData.currentPicks - picks, 100 * GameData.picksPS, 102 * GameData.picksPS);

            // Idle damage keeps breaking blocks meanwhile; those are counted apart.
            Func<double> heldNotBroken = () => GameData.activeBlockInventory.Sum() - RecordsController.GetDoubleRecord(Record.LifetimeBlocksBroken);
            // Blocks held minus blocks broken leaves out the blocks that idle damage breaks during
            // the absence.
            double blocks = heldNotBroken();
            picks = GameData.currentPicks;
            Away(run, 1200);
            // The blocks are counted on a worker thread, once for the screen and once for its items.
            UIReturnRewardScreen screen = null;
            // WaitFor steps frames on the clock, so the worker thread's count can arrive; screen
            // keeps the found screen for the checks that follow.
            GameRun.WaitFor(() => (screen = UIScreenManager.Instance.GetActiveScreenComponent<UIReturnRewardScreen>()) != null);
            Assert.True(UIReturnRewardScreen.RewardGUIActive);
            GameRun.WaitFor(() => screen.GetComponentsInChildren<UIReturnRewardItem>().Length > 0);
            run.Run(3f);
            UIReturnRewardItem[] items = screen.GetComponentsInChildren<UIReturnRewardItem>();
            Assert.NotEmpty(items);
            Assert.All(items, item => Assert.StartsWith("BLOCKINDEX/", item.blockText.text));
            // The reward is the sum of the item counts, each parsed as an integer from its text.
            int rewardBlocks = items.Sum(item => int.Parse(item.countText.text));
            // While the screen is open, the blocks have not yet been added to the inventory.
            Assert.Equal(blocks, heldNotBroken());

            // Closing adds exactly the counts shown, and the picks for the 1200 s are at least
            // 1200 * picksPS.
            GameRun.Press(screen, "CloseButton");
            run.Run(3f);
            Assert.False(UIReturnRewardScreen.RewardGUIActive);
            Assert.Equal(blocks + rewardBlocks, heldNotBroken());
            Assert.True(GameData.currentPicks - picks >= 1200 * GameData.picksPS);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void TheInventoryListsTheBlocksHeldByUnlockedBiome()
    {
        Start.Launch(typeof(MiningTests), nameof(BlockInventory), Start.NewDataPath());
    }

    private static void BlockInventory(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            // Begin completes the tutorials, so they cannot cover the tab bar or the screens that
            // are pressed next.
            run.Begin();
            GameData.AddBlockToInventory(BlockIndex.Dirt, 5);
            GameData.AddBlockToInventory(BlockIndex.Pumpkin, 2);
            GameData.AddBlockToInventory(BlockIndex.Gunpowder, 3);
            // Page 0 of the inventory tab; the three blocks are in the inventory before it opens.
            UIBlockInventoryTab tab = GameRun.Page<UIBlockInventoryTab>("InventoryMenu", 0);
            run.Run(0.5f);
            Assert.True(tab.gameObject.activeSelf);
            // On a fresh data folder the Plain group is shown and the Desert group is hidden.
            Assert.True(tab.biomeGroups[(int)Biomes.Plain].gameObject.activeSelf);
            Assert.False(tab.biomeGroups[(int)Biomes.Desert].gameObject.activeSelf);

            UIBlockBiomeGroup plain = tab.biomeGroups[(int)Biomes.Plain];
            GameRun.Press(plain.mainButton);
            run.Run(0.5f);
            UIBlockWidget[] widgets = plain.GetComponentsInChildren<UIBlockWidget>();
            // Pressing a group's button expands it; its widgets list Dirt, then Pumpkin, and Dirt
            // shows the 5 added. The expansion is kept in the static biomeTabExpanded.
            Assert.Equal(new[] { BlockIndex.Dirt, BlockIndex.Pumpkin }, widgets.Select(w => w.selectedBlock));
            Assert.Equal("5", widgets[0].countText.text);
            Assert.True(UIBlockInventoryTab.biomeTabExpanded[(int)Biomes.Plain]);

            // The group second from the end lists Gunpowder, a block outside the biome groups
            // checked above.
            UIBlockBiomeGroup special = tab.biomeGroups[tab.biomeGroups.Length - 2];
            GameRun.Press(special.mainButton);
            run.Run(0.5f);
            Assert.Equal(new[] { BlockIndex.Gunpowder }, special.GetComponentsInChildren<UIBlockWidget>().Select(w => w.selectedBlock));
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void TheStatisticsTabListsTheRecordsWhichSurviveSaveAndLoad()
    {
        string dataPath = Start.NewDataPath();
        // The same folder for both launches: true records and saves, false checks what was loaded.
        Start.Launch(typeof(MiningTests), nameof(Statistics), dataPath, true);
        Start.Launch(typeof(MiningTests), nameof(Statistics), dataPath, false);
    }

    private static string StatisticsLine(GameRun p_run, Record p_record)
    {
        // Page 2 of the tab opened by the settings button; Single throws unless exactly one line
        // shows p_record.
        Transform page = GameRun.Page<Transform>("SocialScreen", 2);
        p_run.Run(0.5f);
        StatsLineView line = page.GetComponentsInChildren<StatsLineView>().Single(l => l.statLine.record == p_record);
        // The title is shown as its term key, so a line reads, for example,
        // "RECORD/LIFETIMEBLOCKSBROKEN 3".
        return line.titleText.text + " " + line.valueText.text;
    }

    private static void Statistics(string p_dataPath, bool p_firstLaunch)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            if (p_firstLaunch)
            {
                Assert.Equal("RECORD/LIFETIMEBLOCKSBROKEN 0", StatisticsLine(run, Record.LifetimeBlocksBroken));
                for (int i = 0; i < 3; i++)
                {
                    // Each BlockLevelHit call adds one to the blocks broken: three calls make the
                    // line read 3.
                    BlockLevelManager.Instance.BlockLevelHit();
                }
                run.Run(0.5f);
                Assert.Equal("RECORD/LIFETIMEBLOCKSBROKEN 3", StatisticsLine(run, Record.LifetimeBlocksBroken));
                // Quit ends the first launch; the second launch, with fresh statics, must still
                // find 3, so that value comes from the data folder.
                PlayerLoop.Quit();
            }
            else
            {
                // The record is checked before the tab is opened, so its value comes from loading
                // and not from the screen.
                Assert.Equal(3d, RecordsController.GetDoubleRecord(Record.LifetimeBlocksBroken));
                Assert.Equal("RECORD/LIFETIMEBLOCKSBROKEN 3", StatisticsLine(run, Record.LifetimeBlocksBroken));
            }
            Assert.Empty(run.Errors);
        }
    }
}
