/*
 * Exercises pickaxe buying, upgrading, equipping and the pickaxe power through the game's
 * controllers and UI, each scenario in a fresh launch on a new data path. State is set up with
 * direct calls on GameData and the controllers. The actions themselves go mostly through presses
 * on store and inventory pages, the way a player would. Costs and damage are read from
 * PickaxeController before acting, so the assertions hold whatever numbers the balance data gives.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Pickaxes: buying one in the store tab, upgrading with blocks and with runic, equipping from the
/// inventory tab, and the pickaxe power.
/// </summary>
public class PickaxeTests
{
    [Fact]
    public void BuyingAPickaxeInTheStoreSpendsItsBlocksUnlocksAndEquipsIt()
    {
        Start.Launch(typeof(PickaxeTests), nameof(Buy), Start.NewDataPath());
    }

    private static void Buy(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            // The damage of the pickaxe active at start, kept to show that the bought one hits
            // harder.
            double woodDamage = PickaxeController.GetMaxDamage();
            int cost = PickaxeController.GetBlockCost(Pickaxe.Stone);
            BlockIndex block = PickaxeController.GetPurchaseBlock(Pickaxe.Stone);
            // One block short of the price, so the first press has to leave Stone locked and the
            // block count unchanged.
            GameData.AddBlockToInventory(block, cost - 1);

            // Page 1 of the store is searched including inactive rows, because the Ruby row
            // checked below is inactive and still has to be found. Single also proves each pickaxe
            // has exactly one row.
            UIPickaxeStoreRow row = GameRun.Page<Transform>("StoreScreen", 1).GetComponentsInChildren<UIPickaxeStoreRow>(true).Single(r => r.targetItem != null && r.targetItem.pickaxe == Pickaxe.Stone);
            Assert.True(row.gameObject.activeSelf);
            Assert.False(row.targetItem.IsAffordable());
            GameRun.Press(row.GetComponentInChildren<Button>());
            Assert.True(PickaxeController.IsLocked(Pickaxe.Stone));
            Assert.Equal(cost - 1, GameData.activeBlockInventory[(int)block]);

            // With the missing block added, the same press buys: the blocks are spent to 0, Stone
            // is unlocked and made active, and the screen returns to Main.
            GameData.AddBlockToInventory(block, 1);
            GameRun.Press(row.GetComponentInChildren<Button>());
            run.Run(2f);
            Assert.True(PickaxeController.IsUnlocked(Pickaxe.Stone));
            Assert.Equal(0, GameData.activeBlockInventory[(int)block]);
            Assert.Equal(Pickaxe.Stone, PickaxeController.ActivePickaxe);
            Assert.True(PickaxeController.GetMaxDamage() > woodDamage);
            Assert.Equal("Main", UIScreenManager.Instance.GetActiveScreenName());

            // A pickaxe of a biome not reached is not offered.
            UIPickaxeStoreRow ruby = GameRun.Page<Transform>("StoreScreen", 1).GetComponentsInChildren<UIPickaxeStoreRow>(true).Single(r => r.targetItem != null && r.targetItem.pickaxe == Pickaxe.Ruby);
            Assert.False(ruby.gameObject.activeSelf);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void UpgradingRaisesLevelAndDamageWithinPrestigeAndMaxLevel()
    {
        Start.Launch(typeof(PickaxeTests), nameof(Upgrade), Start.NewDataPath());
    }

    private static void Upgrade(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            GameData.AddBlockToInventory(BlockIndex.Wood, 100);

            // A pickaxe rises one level past the prestige level only.
            Assert.False(GameData.upgradePickaxeWithBlock(Pickaxe.Wood));
            Assert.Equal(1, PickaxeController.GetLevel(Pickaxe.Wood));

            // SetupPrestige(20) raises the ceiling. Reading the cost first makes the inventory
            // check exact: 100 wood minus one upgrade's cost.
            PrestigeController.SetupPrestige(20);
            double damage = PickaxeController.GetMaxDamage();
            int cost = PickaxeController.GetBlockCost(Pickaxe.Wood);
            Assert.True(GameData.upgradePickaxeWithBlock(Pickaxe.Wood));
            Assert.Equal(2, PickaxeController.GetLevel(Pickaxe.Wood));
            Assert.Equal(100 - cost, GameData.activeBlockInventory[(int)BlockIndex.Wood]);
            Assert.True(PickaxeController.GetMaxDamage() > damage);
            // The next level costs more than the one just paid for.
            Assert.True(PickaxeController.GetBlockCost(Pickaxe.Wood) > cost);

            // At MAX_LEVEL the upgrade is refused even with prestige 20, and the wood count stays
            // as it was.
            GameData.pickaxeLevels[(int)Pickaxe.Wood] = PickaxeController.MAX_LEVEL;
            int wood = GameData.activeBlockInventory[(int)BlockIndex.Wood];
            Assert.False(GameData.upgradePickaxeWithBlock(Pickaxe.Wood));
            Assert.Equal(PickaxeController.MAX_LEVEL, PickaxeController.GetLevel(Pickaxe.Wood));
            Assert.Equal(wood, GameData.activeBlockInventory[(int)BlockIndex.Wood]);

            // A runic pickaxe upgrades from the inventory tab through the runic confirmation.
            PickaxeController.UnlockPickaxe(Pickaxe.Glass);
            // Glass is unlocked and made active so the inventory tab's upgrade button targets it.
            // For Glass, GetBlockCost is treated as a runic amount and checked against the 50
            // awarded.
            PickaxeGO_Controller.setActivePickaxe(Pickaxe.Glass);
            RunicDust.Award(50, RunicDust.RunicRewardOrigins.FreeChest);
            int runicCost = PickaxeController.GetBlockCost(Pickaxe.Glass);
            GameRun.Press(GameRun.Page<Transform>("InventoryMenu", 1).GetComponent<UIPickaxeInventoryTab>().upgradeButton);
            // The press only opens SpendRunicPopup. The level stays at 1 until the confirmation is
            // tapped after the half-second run.
            Assert.Equal(typeof(SpendRunicPopup), ResourceManager.PopupViewController.CurrentPopupType());
            Assert.Equal(1, PickaxeController.GetLevel(Pickaxe.Glass));
            run.Run(0.5f);
            GameRun.Confirm(0.3f, 0.7f);
            run.Run(1f);
            Assert.Equal(2, PickaxeController.GetLevel(Pickaxe.Glass));
            // After the confirm, exactly the read cost has left the 50 runic, and no popup
            // remains.
            Assert.Equal(50 - runicCost, RunicDust.GetCount());
            Assert.False(ResourceManager.PopupViewController.PopupActive());
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void TheInventoryTabEquipsAnUnlockedPickaxeAndShowsALockedOne()
    {
        Start.Launch(typeof(PickaxeTests), nameof(Equip), Start.NewDataPath());
    }

    private static void Equip(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            PickaxeController.UnlockPickaxe(Pickaxe.Iron);
            Transform page = GameRun.Page<Transform>("InventoryMenu", 1);
            UIPickaxeInventoryItem[] items = page.GetComponentsInChildren<UIPickaxeInventoryItem>();
            // The tab holds one item per value of the Pickaxe enum, locked ones included.
            Assert.Equal(Enum.GetValues(typeof(Pickaxe)).Length, items.Length);

            // The active pickaxe's info stands over the page until its OK is pressed.
            GameRun.Press(page, "InfoButton");
            run.Run(0.5f);
            Assert.Equal(typeof(PickaxeInfoPopup), ResourceManager.PopupViewController.CurrentPopupType());
            // While the info popup is up, the active screen reports GUIClickBlocker instead of the
            // inventory page.
            Assert.Equal("GUIClickBlocker", UIScreenManager.Instance.GetActiveScreenName());
            GameRun.Confirm(0.25f, 0.75f);
            run.Run(0.1f);
            Assert.False(ResourceManager.PopupViewController.PopupActive());

            // Iron was unlocked above, so its lock is hidden. Pressing it equips Iron and moves
            // the equipped mark off Wood.
            UIPickaxeInventoryItem iron = items.Single(i => i.pickaxe == Pickaxe.Iron);
            Assert.False(iron.lockRoot.activeSelf);
            GameRun.Press(iron.GetComponent<Button>());
            Assert.Equal(Pickaxe.Iron, PickaxeController.ActivePickaxe);
            Assert.True(iron.equippedRoot.activeSelf);
            Assert.False(items.Single(i => i.pickaxe == Pickaxe.Wood).equippedRoot.activeSelf);

            // Diamond is still locked: pressing it keeps Iron active and opens PickaxeLockedPopup
            // instead.
            UIPickaxeInventoryItem diamond = items.Single(i => i.pickaxe == Pickaxe.Diamond);
            Assert.True(diamond.lockRoot.activeSelf);
            GameRun.Press(diamond.GetComponent<Button>());
            Assert.Equal(Pickaxe.Iron, PickaxeController.ActivePickaxe);
            Assert.Equal(typeof(PickaxeLockedPopup), ResourceManager.PopupViewController.CurrentPopupType());
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void ThePowerChargesWithHitsBurnsForItsDurationThenCoolsDownAlsoWhileAway()
    {
        Start.Launch(typeof(PickaxeTests), nameof(Power), Start.NewDataPath());
    }

    private static void Power(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            // A second after start the power is ready, and the base damage is recorded for
            // comparison.
            Assert.Equal(PickaxePowerController.PowerState.CooldownComplete, PickaxePowerController.CurrentPowerState);
            double damage = PickaxeController.GetMaxDamage();
            // 99 true picks leave the power off and the 100th turns it on, so from ready it
            // charges on exactly 100 hits.
            for (int i = 0; i < 99; i++)
            {
                GameData.truePick();
            }
            Assert.False(PickaxePowerController.IsActive);
            GameData.truePick();
            Assert.True(PickaxePowerController.IsActive);
            Assert.True(PickaxeController.GetMaxDamage() > damage);
            // Nothing is bought while the pickaxe burns.
            GameData.AddBlockToInventory(BlockIndex.Clay, 100);
            // The purchase returns false even with 100 clay against a 25-clay cost, because the
            // power is burning.
            Assert.False(GameData.purchasePickaxeWithBlock(Pickaxe.Stone, new ItemCost(BlockIndex.Clay, 25)));

            // Twenty seconds later the burn is over: the state is Cooldown, damage is back to the
            // recorded base, and more than 100 seconds of cooldown remain.
            run.Run(20f);
            Assert.Equal(PickaxePowerController.PowerState.Cooldown, PickaxePowerController.CurrentPowerState);
            Assert.Equal(damage, PickaxeController.GetMaxDamage());
            float cooldown = PickaxePowerController.CurrentCooldown;
            Assert.True(cooldown > 100f);
            // 100 hits during cooldown do not start the power again.
            for (int i = 0; i < 100; i++)
            {
                GameData.truePick();
            }
            Assert.False(PickaxePowerController.IsActive);

            // Sixty seconds away must take 60 to 64 seconds off the cooldown. The extra four
            // seconds allow for time passing in the run itself.
            run.Away(TimeSpan.FromSeconds(60));
            Assert.InRange(PickaxePowerController.CurrentCooldown, cooldown - 64f, cooldown - 60f);

            // An hour away outlasts the remaining cooldown. The record confirms the power was used
            // once over the whole scenario.
            run.Away(TimeSpan.FromHours(1));
            Assert.Equal(PickaxePowerController.PowerState.CooldownComplete, PickaxePowerController.CurrentPowerState);
            Assert.Equal(1, RecordsController.GetIntRecord(Record.PickaxePowerUses));
            Assert.Empty(run.Errors);
        }
    }
}
