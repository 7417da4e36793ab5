/*
 * Each fact launches private scenarios on a fresh data path.
 * CurrenciesAreAwardedSpentAndSavedWithTheirHash runs two on the same path so that LoadCurrencies
 * reads what EarnAndSpendCurrencies saved. The scenarios drive the store and inventory pages
 * through GameRun.Page and Press, with helpers at the end of the class. Row finds one store row by
 * item type and index, Group finds an inventory group, and Confirm presses through any
 * confirmation popups. SetSeason feeds an event string to GameData.ProcessEvents. Assertions read
 * GameData arrays, the currency classes, records and label text, mostly right after the call that
 * should change them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Gear, currencies, the ender store, the store powerups and the seasonal events, each driven from
/// a start of the game.
/// </summary>
public class StoreTests
{
    [Fact]
    public void GearIsBoughtAndUpgradedWithBlocks()
    {
        Start.Launch(typeof(StoreTests), nameof(BuyGear), Start.NewDataPath());
    }

    [Fact]
    public void GearInventoryGroupsWhatIsOwnedAndShowsOneItem()
    {
        Start.Launch(typeof(StoreTests), nameof(GearInventory), Start.NewDataPath());
    }

    [Fact]
    public void CurrenciesAreAwardedSpentAndSavedWithTheirHash()
    {
        string dataPath = Start.NewDataPath();
        Start.Launch(typeof(StoreTests), nameof(EarnAndSpendCurrencies), dataPath);
        Start.Launch(typeof(StoreTests), nameof(LoadCurrencies), dataPath);
    }

    [Fact]
    public void EnderStoreSpendsPearlsAndRefusesWhenShort()
    {
        Start.Launch(typeof(StoreTests), nameof(EnderStore), Start.NewDataPath());
    }

    [Fact]
    public void StorePowerupsAreBoughtWithRunic()
    {
        Start.Launch(typeof(StoreTests), nameof(StorePowerups), Start.NewDataPath());
    }

    [Fact]
    public void SeasonalEventsStartWarnAndEnd()
    {
        Start.Launch(typeof(StoreTests), nameof(SeasonalEvents), Start.NewDataPath());
    }

    private static void BuyGear(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            run.Run(1f);
            // The harvest is set 20 days out so that the pumpkin pie treasure is on sale later in
            // this scenario.
            SetSeason("harvest", 20);
            UIGearStoreTab tab = GameRun.Page<UIGearStoreTab>("StoreScreen", 0);
            // The cases shrink to fit three to a row.
            UnityEngine.UI.GridLayoutGroup grid = Assert.IsType<UnityEngine.UI.GridLayoutGroup>(tab.layout);
            // Three cells plus the two gaps between them must measure at least 900 and fit within
            // the grid's own width.
            Assert.InRange(3 * grid.cellSize.x + 2 * grid.spacing.x, 900f, ((RectTransform)grid.transform).rect.width);

            // Boots: 10 dirt for level 1, then 11 for level 2; 15 dirt buys one level only.
            GameData.AddBlockToInventory(BlockIndex.Dirt, 15);
            double pps = GameData.picksPS;
            UIGearStoreItem boots = Row(tab, Struts.ItemType.Equipment, (int)PPSEquipment.Boots);
            // On the first press, 15 minus 10 leaves 5 dirt, reaching level 1, and the price label
            // shows 11. The second press is refused because 5 is under 11, so the level and the
            // dirt stay as they were.
            GameRun.Press(boots.buyButton);
            Assert.Equal(1, GameData.ppsEquipmentLevels[(int)PPSEquipment.Boots]);
            Assert.Equal(5, GameData.activeBlockInventory[(int)BlockIndex.Dirt]);
            Assert.True(GameData.picksPS > pps);
            Assert.Equal("11", boots.priceText.text);
            GameRun.Press(boots.buyButton);
            Assert.Equal(1, GameData.ppsEquipmentLevels[(int)PPSEquipment.Boots]);
            Assert.Equal(5, GameData.activeBlockInventory[(int)BlockIndex.Dirt]);

            // A biome item of the plain (40 wood), then a harvest treasure (12 pumpkin pie slices).
            GameData.AddBlockToInventory(BlockIndex.Wood, 40);
            pps = GameData.picksPS;
            // All 40 wood is spent, leaving 0. A second press adds nothing, since the item counts
            // 1 either way.
            GameRun.Press(Row(tab, Struts.ItemType.BiomeSpecific, (int)BiomeItem.Item0).buyButton);
            Assert.Equal(1, GameData.biomeItems[(int)BiomeItem.Item0]);
            Assert.Equal(0, GameData.activeBlockInventory[(int)BlockIndex.Wood]);
            Assert.True(GameData.picksPS > pps);
            GameRun.Press(Row(tab, Struts.ItemType.BiomeSpecific, (int)BiomeItem.Item0).buyButton);
            Assert.Equal(1, GameData.biomeItems[(int)BiomeItem.Item0]);

            GameData.AddBlockToInventory(BlockIndex.PieSlicePumpkin, 12);
            pps = GameData.picksPS;
            UIGearStoreItem pie = Row(tab, Struts.ItemType.SeasonalTreasure, (int)SeasonalTreasure.PumpkinPie);
            GameRun.Press(pie.buyButton);
            Assert.True(GameData.seasonalTreasures[(int)SeasonalTreasure.PumpkinPie]);
            Assert.True(GameData.picksPS > pps);
            // Once the treasure is owned, its row is hidden.
            Assert.False(pie.gameObject.activeSelf);

            // A biome still locked sells nothing.
            Assert.DoesNotContain(tab.GetComponentsInChildren<UIGearStoreItem>(), r => r.targetItem.iType == Struts.ItemType.BiomeSpecific && r.targetItem.itemIndex == (int)BiomeItem.Item2);

            // With every piece of gear at the top of its tier, the next tier is offered for a prestige.
            for (int i = 0; i < GameData.ppsEquipmentLevels.Length; i++)
            {
                // Each level is set directly to its final level, with no purchase, to reach the
                // top of the tier.
                GameData.ppsEquipmentLevels[i] = PPSGear.FinalLevelForItem((PPSEquipment)i);
            }
            // The page is fetched again so that it rebuilds from the new levels. The old boots row
            // is hidden, and the upsell names the iron tier.
            tab = GameRun.Page<UIGearStoreTab>("StoreScreen", 0);
            Assert.False(boots.gameObject.activeSelf);
            Assert.True(tab.prestigeUpSellRoot.activeSelf);
            Assert.Equal("ITEM_TIERS/IRON", tab.prestigeUpSellLocParam.GetParameterValue("TIER"));
            Assert.Empty(run.Errors);
        }
    }

    private static void GearInventory(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            run.Run(1f);
            // The helmet is set to level 3 directly; the popup below looks for this 3 in its text.
            GameData.ppsEquipmentLevels[(int)PPSEquipment.Helmet] = 3;
            // A biome item bought for the plain.
            GameData.AddBlockToInventory(BlockIndex.Wood, 40);
            GameRun.Press(Row(GameRun.Page<UIGearStoreTab>("StoreScreen", 0), Struts.ItemType.BiomeSpecific, (int)BiomeItem.Item0).buyButton);
            UIGearInventoryTab tab = GameRun.Page<UIGearInventoryTab>("InventoryMenu", 2);
            // A short run gives the inventory page time to lay out its groups.
            run.Run(0.2f);

            UIGearInventoryGroupView armor = Group(tab, GearInventoryScrollView.GearGroup.Armor);
            Assert.True(armor.rowRoot.activeSelf);
            UIGearInventoryGroupView plain = Group(tab, GearInventoryScrollView.GearGroup.BiomePlain);
            Assert.True(plain.rowRoot.activeSelf);
            // The plain group holds the bought item as unlocked, with its lock overlay off.
            Assert.Contains(plain.GetComponentsInChildren<UIGearInventoryItem>(), i => i.gearItem.unlocked && !i.lockedRoot.activeSelf);
            // A group with nothing yet is hidden with its items.
            UIGearInventoryGroupView companions = Group(tab, GearInventoryScrollView.GearGroup.Companions);
            Assert.False(companions.rowRoot.activeSelf);
            // The search includes inactive children so that hidden items are found, and none of
            // them may be active in the hierarchy.
            Assert.DoesNotContain(companions.GetComponentsInChildren<UIGearInventoryItem>(true), i => i.gameObject.activeInHierarchy);
            // Within armor, the first item is the levelled helmet and is unlocked, while the
            // second is still locked.
            UIGearInventoryItem helmet = armor.GetComponentsInChildren<UIGearInventoryItem>()[0];
            Assert.False(helmet.lockedRoot.activeSelf);
            Assert.True(armor.GetComponentsInChildren<UIGearInventoryItem>()[1].lockedRoot.activeSelf);
            // The count starts at 2, for the helmet and the plain item, followed by the total.
            Assert.StartsWith("2 / ", tab.UnlockCountParam.GetParameterValue("UNLOCKS"));

            GameRun.Press(helmet.GetComponentInChildren<Button>());
            UIGearInfoPopup popup = UIScreenManager.Instance.GetActiveScreenComponent<UIGearInfoPopup>();
            Assert.Equal("ITEMS/HELMET", popup.nameLoc.Term);
            // The text holds the level 3 followed by a line that starts with a plus.
            Assert.Contains(" 3\n+", popup.infoText.text);
            Assert.Empty(run.Errors);
        }
    }

    private static void EarnAndSpendCurrencies(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            run.Run(1f);
            // The ender store's and the artifact page's labels follow their currencies.
            TMPro.TextMeshProUGUI pearls = GameRun.Page<UIEnderStore>("StoreScreen", 3).GetComponentInChildren<UIEnderPearl>().displayText;
            Assert.Equal("0", pearls.text);
            // The labels change with no Run in between, so they must update on the award itself.
            RunicDust.Award(50, RunicDust.RunicRewardOrigins.DailyReward);
            EnderPearls.Award(7);
            Assert.Equal("7", pearls.text);
            ArtifactDust.Award(1500);
            TMPro.TextMeshProUGUI dust = GameRun.Page<Transform>("PlayerEquipMenu", 2).GetComponentInChildren<UIArtifactDustCount>().targetText;
            // The expected text uses the same N0 format, which makes it match the current
            // culture's digit grouping.
            Assert.Equal(1500.ToString("N0"), dust.text);
            Assert.True(ArtifactDust.Spend(500));
            Assert.Equal(1000.ToString("N0"), dust.text);
            // Runic goes 50 minus 20 to 30, so a spend of 31 is refused. The pearls stay at 7,
            // since a spend of 8 is refused.
            Assert.True(RunicDust.Spend(20, "test"));
            Assert.False(RunicDust.Spend(31, "test"));
            Assert.False(EnderPearls.Spend(8, "test"));
            Assert.Equal(30, RunicDust.GetCount());
            Assert.Equal("7", EnderPearls.UIstring);
            // The records keep the 50 runic awarded from the daily reward and the 7 pearls earned.
            Assert.Equal(50, RecordsController.GetIntRecord(Record.RunicFromDaily));
            Assert.Equal(7, RecordsController.GetIntRecord(Record.EnderPearlsEarned));
            // This explicit save is what LoadCurrencies reads on the next launch.
            MobileSaveSystem.Save(Application.persistentDataPath, false);
            Assert.Empty(run.Errors);
        }
    }

    private static void LoadCurrencies(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(2f);
            Assert.Equal(30, RunicDust.GetCount());
            Assert.Equal(7, EnderPearls.UIinteger);

            // An EncryptPrefs whose runicDust is set directly to 3000 is loaded. Runic comes out
            // as 0, not 3000 and not the 30 held before, while the pearls keep 7.
            EncryptPrefs tampered = new EncryptPrefs(true);
            tampered.runicDust = 3000;
            GameData.LoadData(tampered);
            run.Run(1f);
            Assert.Equal(0, RunicDust.GetCount());
            Assert.Equal(7, EnderPearls.UIinteger);
            Assert.Empty(run.Errors);
        }
    }

    private static void EnderStore(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            run.Run(1f);
            UIEnderStore store = GameRun.Page<UIEnderStore>("StoreScreen", 3);
            GameBalance balance = GameBalance.gameBalance;

            // Short of pearls: the ability slot, artifact slot and pickaxe are refused.
            EnderPearls.Award(balance.abilitySlotEnderCost - 1);
            Confirm(run, store.OnAbilitySlotButton);
            Confirm(run, store.OnArtifactSlotButton);
            store.OnEyeOfEnderPickaxeButton();
            run.Run(0.5f);
            Assert.Equal(balance.abilitySlotEnderCost - 1, EnderPearls.UIinteger);
            Assert.False(AbilityController.IsSpecialSlotUnlocked(AbilityController.OriginSlot.EnderShop));
            Assert.False(ArtifactController.instance.IsSpecialSlotUnlocked(AbilityController.OriginSlot.EnderShop));
            Assert.True(PickaxeController.IsLocked(Pickaxe.Glitch));

            // The award tops the count up to the four prices plus one, so 1 pearl is left after
            // every purchase below.
            int pearls = balance.abilitySlotEnderCost + balance.artifactSlotEnderCost + balance.eyeEnderPickaxeEnderCost + balance.enderChestCost;
            EnderPearls.Award(pearls + 1 - EnderPearls.UIinteger);
            Confirm(run, store.OnAbilitySlotButton);
            Assert.True(AbilityController.IsSpecialSlotUnlocked(AbilityController.OriginSlot.EnderShop));
            // Reported as a pearl spend.
            Assert.Equal(new float?[] { balance.abilitySlotEnderCost }, Facebook.Unity.FB.AppEvents.Where(e => e.Name == "epearl_spend").Select(e => e.ValueToSum));
            // The page is fetched again after each purchase so that its buttons reflect the new
            // state.
            store = GameRun.Page<UIEnderStore>("StoreScreen", 3);
            Confirm(run, store.OnArtifactSlotButton);
            Assert.True(ArtifactController.instance.IsSpecialSlotUnlocked(AbilityController.OriginSlot.EnderShop));
            store = GameRun.Page<UIEnderStore>("StoreScreen", 3);
            Confirm(run, store.OnEyeOfEnderPickaxeButton);
            Assert.True(PickaxeController.IsUnlocked(Pickaxe.Glitch));
            store = GameRun.Page<UIEnderStore>("StoreScreen", 3);
            store.OnEnderChestButton();
            // The ender chest is opened through the chest popup's runic open-now button.
            UIScreenManager.Instance.GetScreenComponent<UIChestInfoPopup>().OnRunicOpenNowButton();
            Assert.Equal(1, EnderPearls.UIinteger);

            // A transcend needs a prestige; with one, it costs the tree's price.
            store = GameRun.Page<UIEnderStore>("StoreScreen", 3);
            // Without a prestige the transcend is refused, and the tree level stays 0.
            Confirm(run, store.OnPlayerSkillTreeTranscendButton);
            Assert.Equal(0, GameData.skillTreePrestigeLevels[(int)SkillTree.Player]);
            PrestigeController.SetupPrestige(1);
            // All pearls are spent after the prestige, so the next refusal comes from the price
            // alone.
            EnderPearls.Spend(EnderPearls.UIinteger, "test");
            Confirm(run, store.OnPlayerSkillTreeTranscendButton);
            Assert.Equal(0, GameData.skillTreePrestigeLevels[(int)SkillTree.Player]);
            // Exactly the tree's price is awarded. The transcend reaches level 1 and spends the
            // count down to 0.
            EnderPearls.Award(SkillController.Instance.TranscendCostForTree(SkillTree.Player));
            store = GameRun.Page<UIEnderStore>("StoreScreen", 3);
            Confirm(run, store.OnPlayerSkillTreeTranscendButton);
            Assert.Equal(1, GameData.skillTreePrestigeLevels[(int)SkillTree.Player]);
            Assert.Equal(0, EnderPearls.UIinteger);
            Assert.Empty(run.Errors);
        }
    }

    private static void StorePowerups(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            run.Run(1f);
            UIGearStoreTab tab = GameRun.Page<UIGearStoreTab>("StoreScreen", 0);
            // LeafFall is absent outside the harvest.
            Assert.DoesNotContain(tab.GetComponentsInChildren<UIGearStoreItem>(), r => r.targetItem.iType == Struts.ItemType.StorePowerup && r.targetItem.itemIndex == (int)Struts.StorePowerups.LeafFall);

            // Too little runic: nothing is bought.
            RunicDust.Award(5, RunicDust.RunicRewardOrigins.FreeChest);
            GameRun.Press(Row(tab, Struts.ItemType.StorePowerup, (int)Struts.StorePowerups.InstantMob).buyButton);
            run.Run(0.5f);
            Assert.Equal(5, RunicDust.GetCount());
            GameRun.Dismiss();

            // This brings the total to 10 runic. It drops to 0 after the confirmed buy, and the
            // mob starts.
            RunicDust.Award(5, RunicDust.RunicRewardOrigins.FreeChest);
            GameRun.Press(Row(tab, Struts.ItemType.StorePowerup, (int)Struts.StorePowerups.InstantMob).buyButton);
            // "Yes" on the runic spending popup, once it has slid in.
            run.Run(0.5f);
            GameRun.Confirm(0.3f, 0.7f);
            run.Run(0.5f);
            Assert.Equal(0, RunicDust.GetCount());
            Assert.True(MobControllerNew.IsMobActive());

            // The leaf fall is sold during the harvest only; the creep's hint goes first.
            run.Run(2f);
            SetSeason("harvest", 20);
            tab = GameRun.Page<UIGearStoreTab>("StoreScreen", 0);
            Assert.NotNull(Row(tab, Struts.ItemType.StorePowerup, (int)Struts.StorePowerups.LeafFall));
            Assert.Empty(run.Errors);
        }
    }

    private static void SeasonalEvents(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(2f);
            SetSeason("harvest", 20);
            // With 20 days left, the harvest is active with its seasonal items and treasures, and
            // no expiring warning shows.
            Assert.Equal(SpecialEvent.Harvest, GameData.ACTIVE_SEASON);
            Assert.Contains(SeasonalItem.Turkey, SeasonalGear.SeasonalItem_availableList);
            Assert.Contains(SeasonalTreasure.PumpkinPie, SeasonalGear.SeasonalTreasure_availableList);
            Assert.NotEqual("EventExpiringModal", UIScreenManager.Instance.GetActiveScreenName());

            // Five days before its end the lucky event adds clover and warns once.
            SetSeason("lucky", 5);
            run.Run(0.5f);
            Assert.Equal(SpecialEvent.Lucky, GameData.ACTIVE_SEASON);
            Assert.Contains(GameBalance.gameBalance.BiomeDef.Values, blocks => blocks.ContainsKey(BlockIndex.Clover));
            UIEventExpiringModal modal = UIScreenManager.Instance.GetActiveScreenComponent<UIEventExpiringModal>();
            // The modal shows the 5 days passed to SetSeason.
            Assert.Equal("5", modal.daysText.text);
            modal.OnCloseButton();
            run.Run(0.5f);
            // Setting the same event again after closing the modal does not bring it back.
            SetSeason("lucky", 5);
            run.Run(0.5f);
            Assert.Null(UIScreenManager.Instance.GetActiveScreenComponent<UIEventExpiringModal>());

            SetSeason("lucky", -1);
            // Once the end has passed, no season is active and the treasure list is empty.
            Assert.Equal(SpecialEvent.None, GameData.ACTIVE_SEASON);
            Assert.Empty(SeasonalGear.SeasonalTreasure_availableList);

            // A festive egg shows and awards once.
            UIFestiveEggPopup.CreateFestiveEgg();
            run.Run(0.5f);
            Assert.True(UIFestiveEggPopup.EggsShown);
            UIFestiveEggPopup egg = UIScreenManager.Instance.GetActiveScreenComponent<UIFestiveEggPopup>();
            int carrots = GameData.activeBlockInventory[(int)BlockIndex.Carrot];
            // The second press awards nothing. The two egg records add up to 1, and carrots rise
            // by at least 50.
            egg.OnEggButton();
            egg.OnEggButton();
            Assert.Equal(1, RecordsController.GetIntRecord(Record.FestiveEggs) + RecordsController.GetIntRecord(Record.GoldFestiveEggs));
            Assert.True(GameData.activeBlockInventory[(int)BlockIndex.Carrot] - carrots >= 50);
            egg.OnCloseButton();
            run.Run(0.5f);
            // Closing the egg clears EggsShown.
            Assert.False(UIFestiveEggPopup.EggsShown);
            Assert.Empty(run.Errors);
        }
    }

    /// <summary>
    /// The event list as the version check hands it over, processed as a load does.
    /// </summary>
    internal static void SetSeason(string p_event, int p_daysLeft)
    {
        // The string takes the form name:unix-seconds, with the end at now plus p_daysLeft days
        // and one minute. The extra minute keeps the end just past the whole day count while the
        // run advances, so 5 still reads as 5. A value of -1 puts the end about a day in the past.
        GameData.specialEventList = p_event + ":" + DateTimeOffset.UtcNow.AddDays(p_daysLeft).AddMinutes(1).ToUnixTimeSeconds();
        GameData.ProcessEvents();
    }
    private static UIGearStoreItem Row(UIGearStoreTab p_tab, Struts.ItemType p_type, int p_index)
    {
        // Single fails the test when no row or more than one row matches. Only active rows are
        // searched, so hidden rows cannot be found.
        return p_tab.GetComponentsInChildren<UIGearStoreItem>().Single(r => r.targetItem.iType == p_type && r.targetItem.itemIndex == p_index);
    }

    private static UIGearInventoryGroupView Group(UIGearInventoryTab p_tab, GearInventoryScrollView.GearGroup p_group)
    {
        // Inactive groups are included so that hidden ones, such as Companions, can still be
        // found.
        return p_tab.layout.GetComponentsInChildren<UIGearInventoryGroupView>(true).Single(g => g.gearGroup == p_group);
    }

    /// <summary>
    /// Presses the button, then the good button of the confirmation it queues, if any.
    /// </summary>
    private static void Confirm(GameRun p_run, Action p_press)
    {
        // After the press and a short run, a popup is accepted if one showed. The loop then
        // accepts each simple popup that follows, such as a result or a refusal, and returns only
        // when none is active.
        p_press();
        p_run.Run(0.2f);
        UISimplePopup popup = UIScreenManager.Instance.GetActiveScreenComponent<UISimplePopup>();
        if (null != popup)
        {
            popup.OnGoodButton();
        }
        p_run.Run(0.2f);
        while (null != (popup = UIScreenManager.Instance.GetActiveScreenComponent<UISimplePopup>()))
        {
            popup.OnGoodButton();
            p_run.Run(0.2f);
        }
    }
}
