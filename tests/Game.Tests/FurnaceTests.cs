/*
 * Tests the furnace, the skill trees and prestige by opening their tabs through ChestTests.ShowTab
 * and pressing named buttons. The asserted counts and times are worked back from inputs, outputs
 * and seconds per block. Time passes either in small steps through run.Run or in one jump through
 * Away. A smelt in progress and a boost both keep counting while away. Each fact launches one body
 * on its own new data path.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The furnace, the skill trees and prestige.
/// </summary>
public class FurnaceTests
{
    private static int Held(BlockIndex p_block)
    {
        // Returns the count of p_block in the active inventory, indexed by the enum value.
        return GameData.activeBlockInventory[(int)p_block];
    }

    private static void Away(GameRun p_run, int p_seconds)
    {
        // Jumps p_seconds ahead through GameRun.Away, then calls GameRun.Dismiss. Every test here
        // that leaves the game pairs the two calls.
        p_run.Away(TimeSpan.FromSeconds(p_seconds));
        GameRun.Dismiss();
    }

    private static void Launch(string p_body)
    {
        // Uses a fresh data path per call, so no test sees another's save.
        Start.Launch(typeof(FurnaceTests), p_body, Start.NewDataPath());
    }

    [Fact]
    public void SmeltingTakesTheInputsAndMakesTheOutputOnGameTimeAndAcrossAPause()
    {
        Launch(nameof(Smelt));
    }

    private static void Smelt(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            // Desert is unlocked before the tab opens. Its group in the select screen is expanded
            // through its header before the glass widget is pressed.
            GameData.biomesUnlocked[(int)Biomes.Desert] = true;
            GameData.AddBlockToInventory(BlockIndex.Sand, 23);
            UIFurnaceTab tab = ChestTests.ShowTab<UIFurnaceTab>(run, "InventoryMenu", 3);

            // Glass is picked in the block select screen's desert group.
            GameRun.Press(tab, "BlockInvButton");
            run.Run(0.5f);
            UIFurnaceBlockSelectScreen select = UIScreenManager.Instance.GetActiveScreenComponent<UIFurnaceBlockSelectScreen>();
            UIBlockBiomeGroup desert = select.GetComponentsInChildren<UIBlockBiomeGroup>().First(g => g.targetBiome == Biomes.Desert);
            GameRun.Press(desert, "Header");
            run.Run(0.5f);
            UIBlockWidget glass = desert.GetComponentsInChildren<UIBlockWidget>().First(w => w.selectedBlock == BlockIndex.Glass);
            GameRun.Press(glass, "SelectButton");
            GameRun.Press(select, "CloseButton");
            run.Run(0.2f);
            Assert.Equal(BlockIndex.Glass, tab.outputBlock);

            // The sizes from 50 up wait for the furnace skill; too few inputs for ten: refused.
            Assert.True(tab.lowerMultiSetOverlay[0].activeSelf);
            Assert.False(tab.lowerMultiSetCG[0].blocksRaycasts);
            GameRun.Press(tab, "UpperMultiSet/Size10");
            Assert.True(tab.CraftButtonOverlay.activeSelf);
            GameRun.Press(tab, "CraftButton");
            Assert.False(FurnaceController.FurnaceActive);
            Assert.Equal(23, Held(BlockIndex.Sand));

            // Size 5 takes 20 sand and leaves 3, so each glass costs 4 sand. "2m 30s" for five
            // means 30 s per glass. After 10.5 s the current glass is about 10.5/30 = 0.35 done
            // with 0:20 left, and by 30.5 s the first glass is out with 4 to go.
            GameRun.Press(tab, "UpperMultiSet/Size5");
            Assert.False(tab.CraftButtonOverlay.activeSelf);
            Assert.Equal("2m 30s", tab.craftTimeText.text);
            GameRun.Press(tab, "CraftButton");
            Assert.True(FurnaceController.FurnaceActive);
            Assert.Equal(3, Held(BlockIndex.Sand));
            Assert.Equal("5", tab.progressRemainingCount.text);
            run.Run(10.5f, 0.5f);
            Assert.InRange(FurnaceController.CurrentOpFloatProgress(), 0.3f, 0.37f);
            Assert.Equal("0:20", tab.progressText.text);
            run.Run(20f, 0.5f);
            Assert.Equal(1, Held(BlockIndex.Glass));
            Assert.Equal("4", tab.progressRemainingCount.text);

            // 120 s away is exactly the 4 × 30 s still left, so all five glass are held and the
            // furnace is idle on return.
            Away(run, 120);
            Assert.Equal(5, Held(BlockIndex.Glass));
            Assert.False(FurnaceController.FurnaceActive);
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void CancellingGivesBackTheInputsAndTheDupeSkillDoublesSomeOutputs()
    {
        Launch(nameof(CancelAndDupe));
    }

    private static void CancelAndDupe(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            GameData.AddBlockToInventory(BlockIndex.Sand, 400);
            FurnaceController.SelectedBlock = BlockIndex.Glass;
            UIFurnaceTab tab = ChestTests.ShowTab<UIFurnaceTab>(run, "InventoryMenu", 3);
            // Size 10 takes 40 of the 400 sand. After 31 s one glass is done, and cancelling gives
            // back the other nine's 36 sand: 360 + 36 = 396.
            GameRun.Press(tab, "UpperMultiSet/Size10");
            GameRun.Press(tab, "CraftButton");
            run.Run(31f, 0.5f);
            GameRun.Press(tab, "CancelButton");
            Assert.False(FurnaceController.FurnaceActive);
            Assert.Equal(1, Held(BlockIndex.Glass));
            Assert.Equal(396, Held(BlockIndex.Sand));

            // One level of duping and nine of its chance must give a dupe chance of exactly 10.
            SkillController.Instance.ForceSkillUpgrade(SkillType.FurnaceDuping, 1);
            SkillController.Instance.ForceSkillUpgrade(SkillType.FurnaceDupingChance, 9);
            Assert.Equal(10f, StatController.CalculatedStats[Stat.FurnaceDupeChance]);
            // With the furnace skill, Max smelts all the sand holds.
            SkillController.Instance.ForceSkillUpgrade(SkillType.UnlockFurnace, 1);
            // Showing tab 0 and then the furnace tab again brings the furnace tab back up after
            // the skill unlock, before SizeMax is pressed.
            ChestTests.ShowTab<Transform>(run, "InventoryMenu", 0);
            ChestTests.ShowTab<UIFurnaceTab>(run, "InventoryMenu", 3);
            // Max uses all 396 sand at 4 each, so 99 outputs, and 99 × 30 s away finishes them.
            // Glass is then the 1 from before, the 99 made and one per dupe: 100 + dupes, with
            // dupes required to be between 1 and 40.
            GameRun.Press(tab, "LowerMultiSet/SizeMax");
            Assert.Equal("99", tab.outputCount.text);
            GameRun.Press(tab, "CraftButton");
            Away(run, 99 * 30);
            int dupes = RecordsController.GetIntRecord(Record.FurnaceDupes);
            Assert.InRange(dupes, 1, 40);
            Assert.Equal(100 + dupes, Held(BlockIndex.Glass));
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void TheBoostDoublesTheSmeltingSpeedWhileItLasts()
    {
        Launch(nameof(Boost));
    }

    private static void Boost(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            GameData.AddBlockToInventory(BlockIndex.Sand, 20);
            FurnaceController.SelectedBlock = BlockIndex.Glass;
            UIFurnaceTab tab = ChestTests.ShowTab<UIFurnaceTab>(run, "InventoryMenu", 3);

            // No ad is ready, so the ad button gives no boost.
            GameRun.Press(tab, "BoostButton");
            run.Run(1f);
            Assert.False(FurnaceController.Instance.FurnaceAdBoosted);
            GameRun.Dismiss();

            // A 40 s boost halves the time per glass to 15 s, so "1m 15s" for five. At 30.5 s two
            // glass are made and 10 s of boost remain.
            FurnaceController.Instance.ActivateBoost(40);
            GameRun.Press(tab, "UpperMultiSet/Size5");
            Assert.Equal("1m 15s", tab.craftTimeText.text);
            GameRun.Press(tab, "CraftButton");
            run.Run(30.5f, 0.5f);
            Assert.Equal(2, Held(BlockIndex.Glass));
            Assert.Equal(10, FurnaceController.Instance.AdBoostDurationSec);

            // The boost runs out 10 s later, two thirds into the third block; its last third
            // takes 10 s.
            run.Run(10f, 0.5f);
            Assert.False(FurnaceController.Instance.FurnaceAdBoosted);
            // Halfway through the unboosted last third, no new glass exists yet; the third appears
            // within the next 5 s.
            run.Run(5f, 0.5f);
            Assert.Equal(2, Held(BlockIndex.Glass));
            run.Run(5f, 0.5f);
            Assert.Equal(3, Held(BlockIndex.Glass));

            // Time away counts down the boost too: a 100 s boost after 60 s away must have between
            // 37 and 39 s left.
            FurnaceController.Instance.ActivateBoost(100);
            Away(run, 60);
            Assert.InRange(FurnaceController.Instance.AdBoostDurationSec, 37, 39);
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void SkillPointsRaiseUnlockedSkillsAndTranscendRaisesTheCap()
    {
        Launch(nameof(Skills));
    }

    private static void Skills(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            GameData.EarnPicks(100);
            UISkillTab tab = ChestTests.ShowTab<UISkillTab>(run, "PlayerEquipMenu", 0);
            // 100 picks pay for one skill point through the unlock button. The cost text then
            // shows the next point's price.
            GameRun.Press(tab.UnlockButton);
            Assert.Equal(1, GameData.skillPointsPending);
            Assert.Equal(SkillController.Instance.NextSkillPointCostString, tab.SkillPointCost.text);

            // CritChance waits for UnlockCrit.
            UISkillTree player = tab.trees[(int)SkillTree.Player];
            Assert.False(player.transform.Find("CritChance").GetComponent<Button>().interactable);

            // The player tree's top middle skill is PickDamage. Its popup's upgrade spends the
            // only point, giving level 1, 10 active damage and "1/10".
            GameRun.Press(player.GetTopMiddleSkillButton());
            run.Run(0.2f);
            UISkillInfoPopup popup = UIScreenManager.Instance.GetScreenComponent<UISkillInfoPopup>();
            GameRun.Press(popup.upgradeButton);
            Assert.Equal(1, GameData.skillLevels[(int)SkillType.PickDamage]);
            Assert.Equal(0, GameData.skillPointsPending);
            Assert.Equal(10f, StatController.CalculatedStats[Stat.ActiveDamage]);
            Assert.Equal("1/10", popup.levelText.text);

            // No point left: the button is off.
            Assert.False(popup.upgradeButton.interactable);
            GameRun.Press(popup, "CloseButton");

            // Transcending the tree costs pearls once the prestige level allows it, and raises the cap.
            PrestigeController.SetupPrestige(1);
            // One pearl is awarded. Confirming the spend popup puts the player tree at prestige
            // level 1, uses up that pearl and lifts PickDamage's cap from 10 to 20, and the tree
            // cannot be transcended again.
            EnderPearls.Award(1);
            UIEnderStore store = ChestTests.ShowTab<UIEnderStore>(run, "StoreScreen", 3);
            GameRun.Press(store, "PlayerTreeButton");
            ChestTests.Popup(run, "UI_POPUP/SPEND_ENDER_TITLE").OnGoodButton();
            Assert.Equal(1, GameData.skillTreePrestigeLevels[(int)SkillTree.Player]);
            Assert.Equal(0, EnderPearls.UIinteger);
            Assert.Equal(20, SkillController.GetSkillData(SkillType.PickDamage).MaxLevel);
            Assert.False(SkillController.Instance.TreeIsTranscendable(SkillTree.Player));
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void AResetRefundsEverySpentSkillPointForRunicAndTakesBackTheSkillsAbilitySlot()
    {
        Launch(nameof(SkillReset));
    }

    private static void SkillReset(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            GameData.EarnPicks(1e6);
            UISkillTab tab = ChestTests.ShowTab<UISkillTab>(run, "PlayerEquipMenu", 0);
            UISkillTree player = tab.trees[(int)SkillTree.Player];
            // The reset is offered from five points earned; five are spent down to the ability slot.
            Assert.False(tab.ResetButtonRoot.activeSelf);
            // Each pass buys one point with the unlock button and spends it on the next skill in
            // the list. AddAbilitySlot is last and adds one slot above the default.
            foreach (SkillType skill in new[] { SkillType.PickDamage, SkillType.LuckPercent, SkillType.PickaxePowerDuration, SkillType.PickaxePowerCooldown, SkillType.AddAbilitySlot })
            {
                GameRun.Press(tab.UnlockButton);
                GameRun.Press(player.transform.Find(skill.ToString()).GetComponent<Button>());
                run.Run(0.2f);
                UISkillInfoPopup popup = UIScreenManager.Instance.GetScreenComponent<UISkillInfoPopup>();
                GameRun.Press(popup.upgradeButton);
                GameRun.Press(popup, "CloseButton");
            }
            Assert.Equal(AbilityController.DEFAULT_ABILITY_SLOTS + 1, AbilityController.CurrentAbilitySlotsUnlocked);
            // With 80 runic held the reset goes through and leaves none. Confirming it returns all
            // five points, clears AddAbilitySlot and takes the extra slot back.
            RunicDust.Award(80, RunicDust.RunicRewardOrigins.IAP);
            run.Run(0.2f);
            GameRun.Press(tab.ResetButtonRoot.transform, "ResetButton");
            run.Run(0.2f);
            GameRun.Press(UIScreenManager.Instance.GetScreenComponent<UISpendRunicPopup>(), "ConfirmButton");
            Assert.Equal(5, GameData.skillPointsPending);
            Assert.Equal(0, GameData.skillLevels[(int)SkillType.AddAbilitySlot]);
            Assert.Equal(AbilityController.DEFAULT_ABILITY_SLOTS, AbilityController.CurrentAbilitySlotsUnlocked);
            Assert.Equal(0, RunicDust.GetCount());
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void PrestigeIsRefusedBelowTheRequirementAndOtherwiseResetsAndAwardsPearls()
    {
        Launch(nameof(Prestige));
    }

    private static void Prestige(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            UIPrestigeTab tab = ChestTests.ShowTab<UIPrestigeTab>(run, "PlayerEquipMenu", 3);
            Assert.True(tab.LowerUnavail.activeSelf);
            // While the tab shows LowerUnavail, the prestige button brings a FlybyPopup and the
            // prestige level stays 0.
            GameRun.Press(tab, "PrestigeButton");
            run.Run(0.2f);
            Assert.Equal(typeof(FlybyPopup), ResourceManager.PopupViewController.CurrentPopupType());
            Assert.Equal(0, PrestigeController.Level);

            // Unlocks every biome up to TheEnd, goes there, unlocks and equips the Endstone
            // pickaxe, and adds 50 sand for the reset to clear. After 3 s the reopened tab shows
            // LowerAvail.
            for (int i = 0; i <= (int)Biomes.TheEnd; i++)
            {
                GameData.biomesUnlocked[i] = true;
            }
            BiomeController.SetBiome(Biomes.TheEnd);
            PickaxeController.UnlockPickaxe(Pickaxe.Endstone);
            PickaxeGO_Controller.setActivePickaxe(Pickaxe.Endstone, false, false, true);
            GameData.AddBlockToInventory(BlockIndex.Sand, 50);
            run.Run(3f);
            tab = ChestTests.ShowTab<UIPrestigeTab>(run, "PlayerEquipMenu", 3);
            Assert.True(tab.LowerAvail.activeSelf);
            GameRun.Press(tab, "PrestigeButton");
            // Confirming the ready popup and running 10 s gives prestige level 1 and that level's
            // pearls. It also relocks Desert, returns to Plain, empties the sand and removes the
            // prestige effect.
            ChestTests.Popup(run, "UI_POPUP/PRESTIGE_READY_TITLE").OnGoodButton();
            run.Run(10f);
            Assert.Equal(1, PrestigeController.Level);
            Assert.Equal(PrestigeController.EnderPearlsPerPrestige, EnderPearls.UIinteger);
            Assert.False(GameData.biomesUnlocked[(int)Biomes.Desert]);
            Assert.Equal(Biomes.Plain, BiomeController.CurrentBiome.biomeLocation);
            Assert.Equal(0, Held(BlockIndex.Sand));
            Assert.Null(UnityEngine.Object.FindObjectOfType<PrestigeEffectScript>());
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }
}
