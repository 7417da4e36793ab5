/*
 * Each scenario runs in its own GameRun launch and drives chests and artifacts through the game's
 * UI. It finds chests by breaking walls or adds them with TryAddChest, opens them from slot
 * widgets or the store, and pays in runic or ender pearls. After an open it reads
 * GameBalance.gameBalance.ChestDef and compares its size and generated lists with the inventory,
 * the records and the names shown in the opening. ShowTab, Widget, Popup and PlayOpening are
 * shared helpers; ShowTab, Popup and PlayOpening are internal so other test classes can reuse
 * them. Scenarios end with PlayerLoop.Quit and an empty run.Errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Chests and artifacts: finding chests by mining, unlocking and opening them, paying to open or
/// buy them, the odds shown for them, and the artifacts they give.
/// </summary>
public class ChestTests
{
    /// <summary>
    /// The page of a HUD tab's screen, shown by its tab and header.
    /// </summary>
    internal static T ShowTab<T>(GameRun p_run, string p_screen, int p_index) where T : Component
    {
        // GameRun.Page picks the page at p_index of the named screen; the 0.2 seconds let it show
        // before the caller reads its widgets.
        T page = GameRun.Page<T>(p_screen, p_index);
        p_run.Run(0.2f);
        return page;
    }

    private static UIChestWidget Widget(GameRun p_run, int p_slot)
    {
        // Widgets are indexed by slot; the index MAX_CHEST_SLOTS, one past the regular slots, is
        // the free chest's widget.
        return ShowTab<UIChestStoreTab>(p_run, "ChestScreen", 0).chestWidgets[p_slot];
    }

    /// <summary>
    /// The queued popup with that title; popups queued before it (a sign-in offer) are dismissed.
    /// </summary>
    internal static UISimplePopup Popup(GameRun p_run, string p_title)
    {
        // Up to five tries, 0.2 seconds apart, for about a second in all; each popup with another
        // title is cancelled so the next queued one can show.
        for (int i = 0; i < 5; i++)
        {
            p_run.Run(0.2f);
            UISimplePopup popup = UIScreenManager.Instance.GetScreenComponent<UISimplePopup>();
            if (popup != null && popup.titleText.text == p_title)
            {
                return popup;
            }
            if (popup != null)
            {
                popup.OnCancelButton();
            }
        }
        // Throwing XunitException fails the calling test when no popup with that title appeared.
        throw new Xunit.Sdk.XunitException("No popup " + p_title);
    }

    /// <summary>
    /// Plays the opening to its end: the intro's end (an animation event in the game), then a tap
    /// per drop. Returns the names shown on the drops.
    /// </summary>
    internal static List<string> PlayOpening(GameRun p_run)
    {
        // Uses Unity's null comparison, so opening turns null once the animation object is
        // destroyed, which ends the loop below.
        ChestAnimationNew opening = UnityEngine.Object.FindObjectOfType<ChestAnimationNew>();
        Assert.NotNull(opening);
        // The intro clip's end lets the chest open.
        p_run.Run(2f);
        // A set, because the same reward items stay visible across several taps and must be
        // counted once.
        HashSet<UIChestRewardItem> shown = new HashSet<UIChestRewardItem>();
        // At most 40 taps, two seconds apart.
        for (int tap = 0; tap < 40 && opening != null; tap++)
        {
            GameRun.Press(opening, "TapArea");
            p_run.Run(2f);
            if (opening != null)
            {
                shown.UnionWith(opening.canvasRoot.GetComponentsInChildren<UIChestRewardItem>());
            }
        }
        Assert.Null(UnityEngine.Object.FindObjectOfType<ChestAnimationNew>());
        // The names come out in the set's order, which is not defined, so callers compare counts
        // and membership only.
        return shown.Select(i => i.nameText.text).ToList();
    }

    [Fact]
    public void MiningFindsChestsIntoFreeSlotsOnly()
    {
        Start.Launch(typeof(ChestTests), nameof(Discover), Start.NewDataPath());
    }

    private static void Discover(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            ChestDiscoverController discover = ChestDiscoverController.instance;
            // With no temporary goal, a chest takes 1000 broken walls.
            Assert.Equal(1000, discover.wallBrokenRequired);
            for (int slot = 1; slot <= ChestController.MAX_CHEST_SLOTS; slot++)
            {
                discover.SetTempWallGoal(3);
                for (int i = 0; i < 3; i++)
                {
                    BlockLevelManager.Instance.BlockLevelHit();
                }
                // A goal of 3 means three hits find one chest; each find fills the next slot, sets
                // it Active and resets progress to 0.
                Assert.Equal(slot, ChestController.instance.GetNumActiveChests());
                Assert.Equal(0, discover.wallBrokenProgress);
                Assert.Equal(ChestData.ChestState.Active, ChestController.instance.chests[slot - 1].chestState);
            }
            // The discover animation is up half a second later and gone three seconds after that.
            run.Run(0.5f);
            Assert.NotNull(UIScreenManager.Instance.GetScreenComponent<UIChestDiscoverAnimation>());
            run.Run(3f);
            Assert.Null(UIScreenManager.Instance.GetScreenComponent<UIChestDiscoverAnimation>());

            // All slots full: progress stops at the goal and no chest is found.
            discover.SetTempWallGoal(3);
            // Five hits against a goal of 3 with every slot full leave progress held at 3.
            for (int i = 0; i < 5; i++)
            {
                BlockLevelManager.Instance.BlockLevelHit();
            }
            Assert.Equal(ChestController.MAX_CHEST_SLOTS, ChestController.instance.GetNumActiveChests());
            Assert.Equal(3, discover.wallBrokenProgress);
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void UnlockRunsOnGameTimeAndAcrossAPauseThenOpeningAddsTheDrops()
    {
        Start.Launch(typeof(ChestTests), nameof(Unlock), Start.NewDataPath());
    }

    private static void Unlock(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            ChestController.instance.TryAddChest(ChestSize.iron);
            ChestData chest = ChestController.instance.chests[0];
            UIChestWidget widget = Widget(run, 0);
            GameRun.Press(widget, "TapButton");
            run.Run(0.2f);
            UIChestInfoPopup info = UIScreenManager.Instance.GetScreenComponent<UIChestInfoPopup>();
            // Iron unlocks in 7200 seconds, which is 120 minutes; at one runic per 12 minutes,
            // opening it early costs 120 / 12 = 10 runic.
            Assert.Equal("10", info.runicCostText.text);
            GameRun.Press(info.startCountdownButton);
            Assert.Equal(ChestData.ChestState.Timer, chest.chestState);
            Assert.Equal(7200, chest.remainDurationSeconds);

            // A second chest may not unlock while one is unlocking.
            ChestController.instance.TryAddChest(ChestSize.silver);
            // The silver chest takes a slot, but its timer cannot start while the iron chest
            // counts down.
            Assert.False(ChestController.instance.CanStartChestTimer());

            // freeChests[0] counts down on its own, from the start of the run.
            int freeLeft = ChestController.instance.freeChests[0].remainDurationSeconds;
            run.Run(60f, 0.5f);
            // 60 seconds of game time take 7200 to 7140; the range allows one second either way
            // for step timing.
            Assert.InRange(chest.remainDurationSeconds, 7139, 7141);
            // The free chest, counting down since the start, ticks once a second as well.
            Assert.InRange(freeLeft - ChestController.instance.freeChests[0].remainDurationSeconds, 59, 61);
            // 7140 seconds is 1 h 59 min, so the first seven characters read "01:59:0"; the last
            // digit of the seconds is not compared.
            Assert.Equal("01:59:0", Widget(run, 0).timerText.text.Substring(0, 7));

            // Two hours away exceed the 7140 seconds left, so the chest is Ready after the
            // three-second run.
            run.Away(TimeSpan.FromHours(2), 3f);
            Assert.Equal(ChestData.ChestState.Ready, chest.chestState);

            int blocks = GameData.totalBlockInventory.Sum();
            int opened = RecordsController.GetIntRecord(Record.ChestsOpened);
            widget = Widget(run, 0);
            GameRun.Press(widget, "TapButton");
            ChestDrops drops = GameBalance.gameBalance.ChestDef;
            Assert.Equal(ChestSize.iron, drops.size);
            // The open adds every block in blockQuantity to the total.
            Assert.Equal(blocks + drops.blockQuantity.Sum(), GameData.totalBlockInventory.Sum());
            foreach (var drop in drops.generatedAbilities.Zip(drops.abilityQuantity, (a, q) => new { a, q }))
            {
                // Uses >= because the player may already hold some of each ability.
                Assert.True(AbilityController.AbilityCollection[drop.a].Quantity >= drop.q);
            }
            // Opening counts in ChestsOpened and empties the slot.
            Assert.Equal(opened + 1, RecordsController.GetIntRecord(Record.ChestsOpened));
            Assert.Equal(ChestData.ChestState.Empty, chest.chestState);
            // The chest's particles take the looks of its blocks; rays turn behind the opening chest.
            Assert.Same(BlockLevelManager.Instance.GetBlockResource(drops.generatedBlocks[0]).BlockBreakMaterial[0], psChest.Instance.ChestParticleRenderers[0].sharedMaterial);
            // One second after the open, the rays' z angle is near 30 degrees.
            Transform rays = UnityEngine.Object.FindObjectOfType<ChestAnimationNew>().transform.Find("Rays");
            run.Run(1f);
            Assert.InRange(rays.eulerAngles.z, 29f, 31f);

            // The opening shows one item per generated item, and the first block's localized name
            // is among them.
            int items = drops.numGenereatedItems;
            string firstBlock = Localizer.GetLocalString(drops.generatedBlocks[0]);
            List<string> shown = PlayOpening(run);
            Assert.Equal(items, shown.Count);
            Assert.Contains(firstBlock, shown);
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void RunicOpensEarlyAndPearlsBuyTheEnderChestWhenThereIsEnough()
    {
        Start.Launch(typeof(ChestTests), nameof(PayToOpen), Start.NewDataPath());
    }

    private static void PayToOpen(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            int opened = RecordsController.GetIntRecord(Record.ChestsOpened);

            // 5 hours left at one runic per 12 minutes: 25 runic.
            ChestController.instance.TryAddChest(ChestSize.silver);
            GameRun.Press(Widget(run, 0), "TapButton");
            run.Run(0.2f);
            UIChestInfoPopup info = UIScreenManager.Instance.GetScreenComponent<UIChestInfoPopup>();
            Assert.Equal("25", info.runicCostText.text);
            // 24 runic is one short of 25: the not-enough popup shows, nothing is spent and no
            // chest opens.
            RunicDust.Award(24, RunicDust.RunicRewardOrigins.IAP);
            GameRun.Press(info.runicOpenNowButton);
            Popup(run, "UI_POPUP/NOT_ENOUGH_RUNIC_TITLE").OnCancelButton();
            Assert.Equal(24, RunicDust.GetCount());
            Assert.Equal(opened, RecordsController.GetIntRecord(Record.ChestsOpened));

            // The 25th runic makes the price exact, so the open leaves 0 runic and counts one
            // chest.
            RunicDust.Award(1, RunicDust.RunicRewardOrigins.IAP);
            GameRun.Press(Widget(run, 0), "TapButton");
            run.Run(0.2f);
            GameRun.Press(UIScreenManager.Instance.GetScreenComponent<UIChestInfoPopup>().runicOpenNowButton);
            Assert.Equal(0, RunicDust.GetCount());
            Assert.Equal(opened + 1, RecordsController.GetIntRecord(Record.ChestsOpened));
            Assert.Equal(ChestData.ChestState.Empty, ChestController.instance.chests[0].chestState);
            PlayOpening(run);

            // The ender chest costs pearls.
            GameRun.Press(ShowTab<UIEnderStore>(run, "StoreScreen", 3), "EnderChestButton");
            info = UIScreenManager.Instance.GetScreenComponent<UIChestInfoPopup>();
            // The ender price is shown in the same runicCostText field that runic chests use.
            Assert.Equal(GameBalance.gameBalance.enderChestCost.ToString(), info.runicCostText.text);
            GameRun.Press(info.runicOpenNowButton);
            Popup(run, "UI_POPUP/NOT_ENOUGH_ENDER_TITLE").OnCancelButton();
            // The failed attempt's info popup is closed, and exactly the price in pearls is
            // awarded before trying again.
            GameRun.Press(info, "CloseButton");
            EnderPearls.Award(GameBalance.gameBalance.enderChestCost);
            GameRun.Press(ShowTab<UIEnderStore>(run, "StoreScreen", 3), "EnderChestButton");
            info = UIScreenManager.Instance.GetScreenComponent<UIChestInfoPopup>();
            GameRun.Press(info.runicOpenNowButton);
            Assert.Equal(0, EnderPearls.UIinteger);
            // An ender open counts both in EnderChestsOpened and in ChestsOpened, hence opened +
            // 2.
            Assert.Equal(1, RecordsController.GetIntRecord(Record.EnderChestsOpened));
            Assert.Equal(opened + 2, RecordsController.GetIntRecord(Record.ChestsOpened));
            PlayOpening(run);
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void ChestInfoShowsThePossibleDropsAndTheirChances()
    {
        Start.Launch(typeof(ChestTests), nameof(ChestInfo), Start.NewDataPath());
    }

    private static void ChestInfo(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            // A premium chest from the chest screen: guaranteed drops, its runic price.
            UIChestStoreTab tab = ShowTab<UIChestStoreTab>(run, "ChestScreen", 0);
            // Premium store entries are found by name, as "IAP_" plus the chest size.
            GameRun.Press(tab.transform.Find("IAP_" + ChestSize.diamond_premium), "BuyButton");
            run.Run(0.5f);
            UIChestInfoPopup info = UIScreenManager.Instance.GetScreenComponent<UIChestInfoPopup>();
            ChestDropData data = GameBalance.gameBalance.ChestDef.diamondPremium;
            Assert.True(info.guaranteeDropsArea.activeSelf);
            Assert.Equal(GameBalance.gameBalance.DiamondPremiumChestCost.ToString(), info.runicCostText.text);
            // The guaranteed block line is min drops times common min, then max drops times common
            // max; with 2 * 3 and 4 * 5 it reads "6-20".
            Assert.Equal(data.BLOCK_DROP_MIN * data.BLOCK_COMMON_MIN + "-" + data.BLOCK_DROP_MAX * data.BLOCK_COMMON_MAX, info.g_blockLine.textComponent.text);
            Assert.Contains(Localizer.GetLocalString(UIDropChance.High), info.g_artLine.textComponent.text);
            Assert.Contains(Localizer.GetLocalString(UIDropChance.High), info.m_pickLine.textComponent.text);
            Assert.False(info.m_runicLine.gameObject.activeSelf);
            Assert.False(info.m_blockLine.gameObject.activeSelf);
            // A premium chest has no countdown to start, and the popup is fully opaque.
            Assert.False(info.startCountdownButton.gameObject.activeSelf);
            Assert.Equal(1f, info.rootCanvas.alpha);
            GameRun.Press(info, "CloseButton");

            // The free chest: no guarantees, runic odds, its own chances.
            GameRun.Press(Widget(run, ChestController.MAX_CHEST_SLOTS), "TapButton");
            run.Run(0.5f);
            info = UIScreenManager.Instance.GetScreenComponent<UIChestInfoPopup>();
            // The free chest shows no guarantee area and no open-now button; its artifact line
            // shows its own chance term.
            Assert.False(info.guaranteeDropsArea.activeSelf);
            Assert.True(info.m_runicLine.gameObject.activeSelf);
            Assert.Contains(Localizer.GetLocalString(GameBalance.gameBalance.ChestDef.free.ARTIFACT_UI_CHANCE), info.m_artLine.textComponent.text);
            Assert.False(info.runicOpenNowButton.gameObject.activeSelf);
            // Its countdown shows, though the premium chest before it had no unlock time.
            Assert.NotEqual(Localizer.EMPTY_TERM, info.unlockTimeLoc.Term);
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void SeasonalFreeChestGivesItsSeasonalBlocksOnTopOfTheRolledOnes()
    {
        Start.Launch(typeof(ChestTests), nameof(SeasonalFreeChest), Start.NewDataPath());
    }

    private static void SeasonalFreeChest(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            // Sets the harvest season, then spends three hours away before the free chest is
            // tapped.
            StoreTests.SetSeason("harvest", 20);
            run.Away(TimeSpan.FromHours(3), 3f);
            // The dice fall so that the chest holds a seasonal gear drop.
            UnityEngine.Random.InitState(2);
            // Both Unity's and the game's random sources are seeded, so the same drops come out on
            // each run.
            ResourceManager.rand = new System.Random(2);
            GameRun.Press(Widget(run, ChestController.MAX_CHEST_SLOTS), "TapButton");
            // No ad doubles it: the plain open.
            GameRun.Press(UIScreenManager.Instance.GetActiveScreenComponent<UISimplePopup>().cancelButton.GetComponent<Button>());
            // The free chest's open first offers an ad; pressing cancel takes the plain open.
            ChestDrops drops = GameBalance.gameBalance.ChestDef;
            // The drops generated are for the harvest free chest.
            Assert.Equal(ChestSize.harvest_free, drops.size);
            // Every block slot is rolled; the rolls never pick Dirt while a slot is left at its
            // default (Dirt).
            Assert.DoesNotContain(BlockIndex.Dirt, drops.generatedBlocks);
            Assert.Contains(drops.generatedBlocks, b => BlockLevelManager.BlockDataDict[b].IsSeasonal);
            // The opening shows the gear as well as the blocks.
            SeasonalItem gear = Assert.Single(drops.specificSeasonalGearDrops).itemEnum;
            // Assert.Single fails unless there is exactly one gear drop, and returns it; its
            // localized name must appear in the opening.
            Assert.Contains(Localizer.GetLocalString(gear), PlayOpening(run));
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void ArtifactsJoinEquipUpgradeRerollAndTrashAndSurviveSaveAndLoad()
    {
        string dataPath = Start.NewDataPath();
        Start.Launch(typeof(ChestTests), nameof(Artifacts), dataPath);
        Start.Launch(typeof(ChestTests), nameof(ArtifactsLoaded), dataPath);
    }

    private static void Artifacts(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            // A bought gold chest always holds an artifact.
            RunicDust.Award(GameBalance.gameBalance.GoldPremiumChestCost, RunicDust.RunicRewardOrigins.IAP);
            // Exactly the gold premium price in runic, so the purchase goes through.
            GameRun.Press(ShowTab<UIChestStoreTab>(run, "ChestScreen", 0).transform.Find("IAP_" + ChestSize.gold_premium), "BuyButton");
            UIChestInfoPopup info = UIScreenManager.Instance.GetScreenComponent<UIChestInfoPopup>();
            GameRun.Press(info.runicOpenNowButton);
            List<ArtifactData> artifacts = ArtifactController.instance.GetAllArtifacts();
            Assert.NotEmpty(artifacts);
            // The new artifact is the first one held, and its name must be shown in the opening.
            ArtifactData artifact = artifacts[0];
            Assert.Contains(artifact.artifactName, PlayOpening(run));

            // Equipped, its boosts reach the skills and abilities; unequipped, they leave.
            artifact.currState = ArtifactState.Equipped;
            // RefreshAffectedStats applies the state just set; without it the skill and ability
            // boosts would not change.
            ArtifactController.instance.RefreshAffectedStats();
            AssertBoosts(artifact);
            artifact.currState = ArtifactData.STATE_INACTIVE;
            ArtifactController.instance.RefreshAffectedStats();
            // Once the artifact is inactive, every skill it boosted is back to 0 boosted levels.
            Assert.All(artifact.skillBoostDict.Keys, s => Assert.Equal(0, SkillController.GetSkillData(s).BoostedLevels));
            artifact.currState = ArtifactState.Equipped;
            ArtifactController.instance.RefreshAffectedStats();

            // Without dust nothing changes; trashing another artifact gives its dust.
            int level = artifact.basePowerLevel;
            // No dust is held yet, so both upgrade and reroll return false and the level stays.
            Assert.False(artifact.TryUpgradeLevel());
            Assert.False(artifact.TryRerollStats());
            Assert.Equal(level, artifact.basePowerLevel);
            ArtifactData spare = ArtifactController.instance.GenerateNewArtifact(100);
            ArtifactController.instance.AddNewArtifact(spare);
            // Trashing removes the spare artifact and leaves 200 dust.
            ArtifactController.instance.TrashArtifact(spare);
            Assert.DoesNotContain(spare, ArtifactController.instance.GetAllArtifacts());
            Assert.Equal(200, Dust());

            // The cost is read before the upgrade, and dust must fall by exactly that amount.
            int cost = artifact.UpgradeDustCost;
            Assert.True(artifact.TryUpgradeLevel());
            Assert.Equal(level + 1, artifact.basePowerLevel);
            Assert.Equal(200 - cost, Dust());
            // A reroll changes the seed, takes its cost on top of the upgrade's, and the new
            // boosts must be applied at once.
            int seed = artifact.randomSeedValue;
            int rerollCost = artifact.RerollDustCost;
            Assert.True(artifact.TryRerollStats());
            Assert.NotEqual(seed, artifact.randomSeedValue);
            Assert.Equal(200 - cost - rerollCost, Dust());
            AssertBoosts(artifact);
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }

    private static void ArtifactsLoaded(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            // The second launch on the same data path loads what the first saved.
            run.Run(1f);
            ArtifactData artifact = ArtifactController.instance.GetAllArtifacts()[0];
            Assert.Equal(ArtifactState.Equipped, artifact.currState);
            // A loaded artifact carries the current creation version, keeps its Equipped state and
            // has its boosts applied again.
            Assert.Equal(ArtifactData.CURR_CREATION_VERSION, artifact.creationVersion);
            AssertBoosts(artifact);
            // Dust left after the upgrade and reroll survives the reload.
            Assert.True(Dust() > 0);
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }

    private static int Dust()
    {
        int count;
        string hash;
        // Only the count is used; the hash is discarded.
        ArtifactDust.GetCountAndHash(out count, out hash);
        return count;
    }

    private static void AssertBoosts(ArtifactData p_artifact)
    {
        // The boosts split the base power level: a level of 5 might be 3 in skills and 2 in
        // abilities, and the two sums must add up to 5.
        Assert.Equal(p_artifact.basePowerLevel, p_artifact.skillBoostDict.Values.Sum() + p_artifact.abilityBoost.Values.Sum());
        // Each skill and ability the artifact lists must show exactly its boost as the boosted
        // level in the game.
        foreach (KeyValuePair<SkillType, int> boost in p_artifact.skillBoostDict)
        {
            Assert.Equal(boost.Value, SkillController.GetSkillData(boost.Key).BoostedLevels);
        }
        foreach (KeyValuePair<AbilityType, int> boost in p_artifact.abilityBoost)
        {
            Assert.Equal(boost.Value, AbilityController.AbilityCollection[boost.Key].BoostedLevel);
        }
    }
}
