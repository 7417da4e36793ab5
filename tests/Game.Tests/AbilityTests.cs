/*
 * Checks the game's abilities end to end. Each public test passes Start.Launch this class, the
 * name of a private static scenario method, a data path from Start.NewDataPath and any theory
 * arguments. The scenario opens a GameRun on that path, drives the game through AbilityController
 * and button presses on its screens, and advances game time with run.Run or run.Away. Get and Use
 * both read the static AbilityController.AbilityCollection, so a scenario works with one Ability
 * object per type, and every scenario ends by asserting that run.Errors is empty. The slot test
 * launches three scenarios in order on one data path, and each later one reads back what the one
 * before left when it called PlayerLoop.Quit.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Abilities: unlocking and equipping, using each kind, cooldowns, upgrades and slots.
/// </summary>
public class AbilityTests
{
    /// <summary>
    /// Returns the controller's own Ability object for the type. Scenarios compare it with
    /// Assert.Same, so they rely on that object staying the same through unlocking, equipping and
    /// loading.
    /// </summary>
    private static Ability Get(AbilityType p_type)
    {
        return AbilityController.AbilityCollection[p_type];
    }

    /// <summary>
    /// Unlocks the ability at p_level, equips it if it is not and uses it from its HUD button.
    /// </summary>
    private static Ability Use(AbilityType p_type, int p_level = 1)
    {
        Ability ability = Get(p_type);
        AbilityController.UnlockAbility(p_type);
        // The level is set before the press so the use runs at p_level. Breaker passes 3; every
        // other caller takes the default of 1.
        ability.SetLevel(p_level);
        // Equips only when the ability is in no slot yet. A second Use of the same type therefore
        // presses the same HUD button again instead of taking another slot, which is how the
        // potion and cooldown scenarios try a refused second use.
        if (Array.IndexOf(AbilityController.AbilitiesEquipped, ability) < 0)
        {
            AbilityController.EquipAbility(p_type, AbilityType.None);
        }
        // The HUD button is picked by the ability's index in AbilitiesEquipped, so this relies on
        // HUD buttons and equip slots sharing indices.
        GameRun.Press(UIAbilityScreen.Instance.abilitybuttons[Array.IndexOf(AbilityController.AbilitiesEquipped, ability)].GetComponent<Button>());
        return ability;
    }

    /// <summary>
    /// Adds up the per-block counts in totalBlockInventory. Scenarios compare it before and after
    /// an ability, so blocks mined by any other means in between are counted too.
    /// </summary>
    private static int BlocksMined()
    {
        return GameData.totalBlockInventory.Sum();
    }
    [Fact]
    public void AnUnlockedAbilityEquipsIntoASlotAndTheTabAndHudShowIt()
    {
        Start.Launch(typeof(AbilityTests), nameof(Equip), Start.NewDataPath());
    }

    private static void Equip(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            Ability tnt = Get(AbilityType.TNT);
            // A fresh data path starts with TNT locked.
            Assert.False(tnt.IsUnlocked());
            AbilityController.UnlockAbility(AbilityType.TNT);
            AbilityController.EquipAbility(AbilityType.TNT, AbilityType.None);
            Assert.True(tnt.IsUnlocked());
            // On a fresh run nothing is equipped, so this first equip is expected in slot 0.
            Assert.Same(tnt, AbilityController.AbilitiesEquipped[0]);
            UIAbilityButton hud = UIAbilityScreen.Instance.abilitybuttons[0];
            Assert.Same(tnt.AbilityIcon, hud.abilityIcon.sprite);

            Ability drill = Get(AbilityType.Drill);
            AbilityController.UnlockAbility(AbilityType.Drill);
            // Opens PlayerEquipMenu on its page 1, the ability tab. The same tab object is read
            // again later, after the menu has been closed and reopened.
            UIAbilityTab tab = GameRun.Page<UIAbilityTab>("PlayerEquipMenu", 1);
            Assert.Same(tnt, tab.slotButtons[0].targetAbility);
            Assert.Same(tnt.AbilityIcon, tab.slotButtons[0].icon.sprite);

            // The tab's way: an ability of the list, its info popup's equip button, then a slot.
            UIAbilityButtonv3 entry = tab.GetComponentsInChildren<UIAbilityButtonv3>().Single(b => b.targetAbility == drill);
            // Drill was unlocked just above, so its entry's lock cover is hidden.
            Assert.False(entry.lockRoot.activeSelf);

            // Every sixth tap on a locked ability tells that it is locked.
            UIAbilityButtonv3 locked = tab.GetComponentsInChildren<UIAbilityButtonv3>().First(b => b.targetAbility != null && !b.targetAbility.IsUnlocked());
            // Five taps leave the menu as the active screen. The sixth press, below, opens the
            // simple popup, whose title text is compared with its key as written.
            for (int i = 0; i < 5; i++)
            {
                GameRun.Press(locked.lockRoot.GetComponent<Button>());
            }
            Assert.Equal("PlayerEquipMenu", UIScreenManager.Instance.GetActiveScreenName());
            GameRun.Press(locked.lockRoot.GetComponent<Button>());
            Assert.Equal("UI_POPUP/ABILITY_LOCKED_TITLE", UIScreenManager.Instance.GetActiveScreenComponent<UISimplePopup>().titleText.text);
            // Closes the locked popup so the next press reaches the tab again.
            GameRun.Dismiss();

            GameRun.Press(entry.GetComponent<Button>());
            UIAbilityInfoPopup info = UIScreenManager.Instance.GetScreenComponent<UIAbilityInfoPopup>();
            GameRun.Press(info.equipButton);
            // The equip button leaves the tab in Replacing, waiting for a slot to be chosen.
            // Choosing slot 1 puts it back to Normal and hides the drill's list entry.
            Assert.Equal(UIAbilityTab.AbilityTabState.Replacing, tab.state);
            GameRun.Press(tab.slotButtons[1].GetComponent<Button>());
            Assert.Same(drill, AbilityController.AbilitiesEquipped[1]);
            Assert.Same(drill, tab.slotButtons[1].targetAbility);
            Assert.False(entry.gameObject.activeSelf);
            Assert.Equal(UIAbilityTab.AbilityTabState.Normal, tab.state);

            // Back in the game, the HUD slot shows it.
            GameRun.Home();
            UIAbilityButton slot = UIAbilityScreen.Instance.abilitybuttons[1];
            Assert.Same(drill.AbilityIcon, slot.abilityIcon.sprite);
            // With an ability in the slot, the HUD's empty-slot cover is hidden.
            Assert.False(slot.emptyRoot.activeSelf);

            // Used from the HUD, then the menu opened again on its ability page: the slot's rings
            // follow the drill from in use to cooling down.
            GameRun.Press(slot.GetComponent<Button>());
            GameRun.Tab("PlayerEquipMenu");
            UIAbilityCooldownView rings = tab.slotButtons[1].cooldownView;
            // The rings are read from the tab found before Home, so this relies on the menu
            // reusing that tab. Running one second past BaseDuration lets the drill finish its
            // use, and the rings then show the cooldown.
            Assert.True(rings.inUseRoot.activeSelf);
            run.Run(drill.BaseDuration + 1f);
            Assert.True(rings.cooldownRoot.activeSelf);
            Assert.Empty(run.Errors);
        }
    }

    /// <summary>
    /// Each row pairs an ability with one stat it must raise. AllStatBoostPotion is checked only on
    /// ActiveDamage and EnchantSpell only on PassiveDamage.
    /// </summary>
    [Theory]
    [InlineData(AbilityType.PotionOfStrength, Stat.ActiveDamage)]
    [InlineData(AbilityType.CritChancePotion, Stat.CriticalChance)]
    [InlineData(AbilityType.LuckPotion, Stat.Luck)]
    [InlineData(AbilityType.PPSBoostPotion, Stat.OverallPPSPercent)]
    [InlineData(AbilityType.AllStatBoostPotion, Stat.ActiveDamage)]
    [InlineData(AbilityType.EnchantSpell, Stat.PassiveDamage)]
    public void APotionRaisesItsStatForItsDurationThenCoolsDown(AbilityType p_type, Stat p_stat)
    {
        Start.Launch(typeof(AbilityTests), nameof(Potion), Start.NewDataPath(), p_type, p_stat);
    }

    private static void Potion(string p_dataPath, AbilityType p_type, Stat p_stat)
    {
        using (var run = new GameRun(p_dataPath))
        {
            // One second of play runs before the base value is read, so the value compared later
            // is the one the game had just before the use.
            run.Run(1f);
            float before = StatController.CalculatedStats[p_stat];
            Ability potion = Use(p_type);
            Assert.Equal(Ability.AbilityState.InUse, potion.CurrentAbilityState);
            // A potion's bottle is drunk, and its empty bottle is thrown and shrinks until it breaks
            // on the floor; the spell has none.
            Potion bottle = UnityEngine.Object.FindObjectOfType<Potion>();
            // Exactly the potions leave a Potion object in the scene; EnchantSpell must leave
            // none.
            Assert.Equal(p_type != AbilityType.EnchantSpell, bottle != null);
            // 2.5 seconds after the use the empty bottle is expected mid-fall: shown in place of
            // the full one, scaled between 0.5 and 0.9 on x, with its glass-break clip playing on
            // some AudioSource.
            run.Run(2.5f);
            if (bottle != null)
            {
                PotionEmpty empty = bottle.EmptyBottle.GetComponent<PotionEmpty>();
                Assert.True(empty.gameObject.activeSelf && !bottle.FullBottle.gameObject.activeSelf);
                Assert.InRange(empty.transform.localScale.x, 0.5f, 0.9f);
                Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.clip == empty.GlassBreakSound && s.isPlaying);
            }
            // The boost is compared three seconds after the use, in total, so a stat that rises
            // only after the bottle's animation still counts.
            run.Run(0.5f);
            float boosted = StatController.CalculatedStats[p_stat];
            Assert.True(boosted > before);

            // A second use while it runs or cools down is refused.
            Use(p_type);
            // A refused use leaves the stat exactly as it was and keeps Usages at 1.
            Assert.Equal(boosted, StatController.CalculatedStats[p_stat]);
            Assert.Equal(1, potion.Usages);

            // One second past BaseDuration the stat is back to exactly its value from before the
            // use, and no potion object is left.
            run.Run(potion.BaseDuration + 1f);
            Assert.Equal(before, StatController.CalculatedStats[p_stat]);
            Assert.Null(UnityEngine.Object.FindObjectOfType<Potion>());
            Assert.Equal(Ability.AbilityState.OnCoolDown, potion.CurrentAbilityState);
            // CoolDown counts down from BaseCoolDown, and the range lets up to four of its seconds
            // already be gone. For example, with a BaseCoolDown of 60 it must read 56 to 60.
            Assert.InRange(potion.CoolDown, potion.BaseCoolDown - 4, potion.BaseCoolDown);
            // A use during the cooldown is refused: the state and Usages are unchanged.
            Use(p_type);
            Assert.Equal(Ability.AbilityState.OnCoolDown, potion.CurrentAbilityState);
            Assert.Equal(1, potion.Usages);
            Assert.Empty(run.Errors);
        }
    }

    [Theory]
    [InlineData(AbilityType.TNT)]
    [InlineData(AbilityType.Potato)]
    [InlineData(AbilityType.LightningStrike)]
    [InlineData(AbilityType.Drill)]
    public void ABlockBreakingAbilityMinesBlocks(AbilityType p_type)
    {
        // Each block-breaking ability is used at level 3, and its mining is counted four seconds
        // later.
        Start.Launch(typeof(AbilityTests), nameof(Breaker), Start.NewDataPath(), p_type);
    }

    private static void Breaker(string p_dataPath, AbilityType p_type)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            int mined = BlocksMined();
            Ability ability = Use(p_type, 3);
            run.Run(4f);
            // TNT throws 5 blocks at level 3, the explosion breaks 7, the anvil its stack of 1.
            int expected = p_type == AbilityType.TNT ? 5 : (p_type == AbilityType.Potato ? 7 : 1);
            // This is a lower bound, since any other mining during the four seconds also adds to
            // the total.
            Assert.True(BlocksMined() - mined >= expected);
            // The anvil shakes the camera as it lands.
            Assert.Equal(p_type == AbilityType.LightningStrike ? 1 : 0, EZCameraShake.CameraShaker.Shakes.Count);
            // The drill's object is expected four seconds after the use and gone after a further
            // BaseDuration.
            if (p_type == AbilityType.Drill)
            {
                Assert.NotNull(UnityEngine.Object.FindObjectOfType<DrillObject>());
                run.Run(ability.BaseDuration);
                Assert.Null(UnityEngine.Object.FindObjectOfType<DrillObject>());
            }
            // One more second lets every type end its use, so each one is then on a cooldown above
            // zero.
            run.Run(1f);
            Assert.Equal(Ability.AbilityState.OnCoolDown, ability.CurrentAbilityState);
            Assert.True(ability.CoolDown > 0);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void TheBucketScoopsTheBiomesLiquidAndPoursItIntoAnotherAsObsidian()
    {
        Start.Launch(typeof(AbilityTests), nameof(Bucket), Start.NewDataPath());
    }

    private static void Bucket(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            BucketAbility bucket = (BucketAbility)Get(AbilityType.Bucket);
            // In the starting biome the use leaves the bucket empty and the ability Ready, so a
            // use with nothing to scoop starts no cooldown.
            Use(AbilityType.Bucket);
            Assert.Equal(BucketAbility.BucketState.Empty, bucket.CurrentBucketState);
            Assert.Equal(Ability.AbilityState.Ready, bucket.CurrentAbilityState);

            // After moving to the ocean and one second of play, a use fills the bucket with water,
            // and the ability stays Ready between the scoop and the pour.
            BiomeController.SetBiome(Biomes.Ocean, false, true);
            run.Run(1f);
            Use(AbilityType.Bucket);
            Assert.Equal(BucketAbility.BucketState.Water, bucket.CurrentBucketState);
            Assert.Equal(Ability.AbilityState.Ready, bucket.CurrentAbilityState);

            BiomeController.SetBiome(Biomes.Volcano, false, true);
            run.Run(1f);
            // Pouring in the volcano empties the bucket and makes the current block obsidian. Only
            // after that, two seconds on, does the cooldown start.
            Use(AbilityType.Bucket);
            Assert.Equal(BucketAbility.BucketState.Empty, bucket.CurrentBucketState);
            Assert.Equal(BlockIndex.Obsidian, BiomeController.CurrentBiome.currentBlock.BlockType);
            run.Run(2f);
            Assert.Equal(Ability.AbilityState.OnCoolDown, bucket.CurrentAbilityState);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void TeleportVisitsAnotherBiomeForItsDurationAndComesBack()
    {
        Start.Launch(typeof(AbilityTests), nameof(Teleport), Start.NewDataPath());
    }

    private static void Teleport(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            Ability teleport = Use(AbilityType.Teleport);
            // Three seconds after the use the biome is expected to be anything but Plain, the
            // biome a fresh run starts in.
            run.Run(3f);
            Assert.NotEqual(Biomes.Plain, BiomeController.CurrentBiome.biomeLocation);
            // The flash's sparkle spins and grows towards its size.
            Transform sparkle = UnityEngine.Object.FindObjectOfType<TeleportEffect>().TeleportSparkleEffect.transform;
            // The sparkle's x scale must be between 2.9 and 3 and its z rotation nonzero by then.
            Assert.InRange(sparkle.localScale.x, 2.9f, 3f);
            Assert.NotEqual(0f, sparkle.eulerAngles.z);
            // Three seconds past BaseDuration the run must be back in Plain, with Teleport cooling
            // down.
            run.Run(teleport.BaseDuration + 3f);
            Assert.Equal(Biomes.Plain, BiomeController.CurrentBiome.biomeLocation);
            Assert.Equal(Ability.AbilityState.OnCoolDown, teleport.CurrentAbilityState);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void BuffRaisesTheNextAbilitysLevelAndReloadShortensTheLastOnesCooldown()
    {
        Start.Launch(typeof(AbilityTests), nameof(BuffAndReload), Start.NewDataPath());
    }

    private static void BuffAndReload(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            // Reload has nothing to reload yet.
            Ability reload = Use(AbilityType.Reload);
            // With no ability used yet, Reload stays Ready, so it started no cooldown.
            Assert.Equal(Ability.AbilityState.Ready, reload.CurrentAbilityState);

            Use(AbilityType.Buffer);
            // Buffer leaves a pending bonus that the next ability used takes up. TNT at level 1
            // with a bonus of b reaches CalculatedLevel 1 + b, and the pending bonus drops to 0.
            int buffed = AbilityController.NextAbilityBuffedLevel;
            Assert.True(buffed > 0);
            Ability tnt = Use(AbilityType.TNT);
            Assert.Equal(buffed, tnt.BuffedLevel);
            Assert.Equal(1 + buffed, tnt.CalculatedLevel);
            Assert.Equal(0, AbilityController.NextAbilityBuffedLevel);

            // Three seconds later the bonus has left TNT.
            run.Run(3f);
            Assert.Equal(0, tnt.BuffedLevel);
            int cooldown = tnt.CoolDown;
            // With TNT cooling down, Reload now has a target: TNT's cooldown drops, and Reload
            // itself goes InUse.
            Use(AbilityType.Reload);
            Assert.True(tnt.CoolDown < cooldown);
            Assert.Equal(Ability.AbilityState.InUse, reload.CurrentAbilityState);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void DiscoveryAndRandomizerAbilitiesChangeTheBlocksAndMobDiscoverySummons()
    {
        Start.Launch(typeof(AbilityTests), nameof(Discovery), Start.NewDataPath());
    }

    private static void Discovery(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            Use(AbilityType.BlockDiscovery);
            // Waits 1.5 seconds for the discovery popup, then selects its first widget by calling
            // its handler directly. After one more second, that widget's block is the biome's
            // block.
            run.Run(1.5f);
            UIBlockDiscoveryWidget choice = UIScreenManager.Instance.GetScreenComponent<UIBlockDiscoveryPopup>().GetComponentsInChildren<UIBlockDiscoveryWidget>().First();
            choice.OnSelectBlockDiscovery();
            run.Run(1f);
            Assert.Equal(choice.targetBlock, BiomeController.CurrentBiome.currentBlock.BlockType);

            Ability randomizer = Use(AbilityType.BlockRandomizer);
            Assert.Equal("UIBlockRoulette", UIScreenManager.Instance.GetActiveScreenName());
            // The roulette's final block is read as soon as the popup opens. After eight seconds
            // the popup is expected closed, with that block set.
            BlockIndex rolled = UIScreenManager.Instance.GetActiveScreenComponent<UIBlockRoullettePopup>().finalBlock;
            run.Run(8f);
            Assert.NotEqual("UIBlockRoulette", UIScreenManager.Instance.GetActiveScreenName());
            Assert.Equal(rolled, BiomeController.CurrentBiome.currentBlock.BlockType);
            Assert.Equal(Ability.AbilityState.OnCoolDown, randomizer.CurrentAbilityState);

            // No mob is active before the use. Five seconds after it one is, with exactly one
            // MobGameObject in the scene.
            Assert.False(MobControllerNew.IsMobActive());
            Use(AbilityType.MobDiscovery);
            run.Run(5f);
            Assert.True(MobControllerNew.IsMobActive());
            // Level 1 summons one.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<MobGameObject>());
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void TheStatusEffectStacksItsStrengthUpToItsCap()
    {
        Start.Launch(typeof(AbilityTests), nameof(StatusEffectStrength), Start.NewDataPath());
    }

    private static void StatusEffectStrength(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            // One value is kept for each of five rounds. Each round uses the ability, waits one
            // second, reads ActiveDamage, refreshes all cooldowns so the next use is accepted, and
            // waits two more seconds.
            float[] strength = new float[5];
            for (int i = 0; i < strength.Length; i++)
            {
                Use(AbilityType.StatusEffectStrength);
                run.Run(1f);
                strength[i] = StatController.CalculatedStats[Stat.ActiveDamage];
                AbilityController.RefreshAllCooldowns();
                run.Run(2f);
            }
            // Level 1 adds 1 a use, up to 3.
            Assert.Equal(new float[] { 1f, 2f, 3f, 3f, 3f }, strength);
            // Stacking five times still leaves exactly one StatusEffect in the scene.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<StatusEffect>());
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void CooldownsRefreshAndAdvanceByTheTimeAway()
    {
        Start.Launch(typeof(AbilityTests), nameof(Cooldowns), Start.NewDataPath());
    }

    private static void Cooldowns(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            Ability tnt = Use(AbilityType.TNT);
            run.Run(5f);
            Assert.True(AbilityController.AnyAbilityOnCooldown());
            // After a refresh and two seconds, TNT is Ready again.
            AbilityController.RefreshAllCooldowns();
            run.Run(2f);
            Assert.Equal(Ability.AbilityState.Ready, tnt.CurrentAbilityState);

            Use(AbilityType.TNT);
            run.Run(5f);
            int cooldown = tnt.CoolDown;
            // Five seconds after the second use, three to six seconds of the cooldown are gone.
            // The window allows for when the count starts within those seconds.
            Assert.InRange(cooldown, tnt.BaseCoolDown - 6, tnt.BaseCoolDown - 3);
            // Time away is taken off the cooldown with up to three seconds of slack. For example,
            // from 200 it must land between 97 and 100.
            run.Away(TimeSpan.FromSeconds(100));
            Assert.InRange(tnt.CoolDown, cooldown - 103, cooldown - 100);
            // After the resume it still counts down one second a second.
            cooldown = tnt.CoolDown;
            run.Run(10f);
            Assert.InRange(tnt.CoolDown, cooldown - 11, cooldown - 9);

            // An hour away, far past any cooldown here, leaves CoolDown at exactly 0 and TNT
            // Ready, so the countdown stops at zero.
            run.Away(TimeSpan.FromHours(1));
            Assert.Equal(Ability.AbilityState.Ready, tnt.CurrentAbilityState);
            Assert.Equal(0, tnt.CoolDown);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void UpgradingSpendsDuplicatesForALevelUntilTheMaxLevel()
    {
        Start.Launch(typeof(AbilityTests), nameof(Upgrade), Start.NewDataPath());
    }

    private static void Upgrade(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            Ability tnt = Get(AbilityType.TNT);
            AbilityController.UnlockAbility(AbilityType.TNT);
            AbilityController.EquipAbility(AbilityType.TNT, AbilityType.None);
            // One duplicate short of NextLevelQuantityCost, the attempt is refused and the level
            // stays 1.
            tnt.Quantity = tnt.NextLevelQuantityCost - 1;
            Assert.False(AbilityController.AttemptAbilityUpgrade(tnt));
            Assert.Equal(1, tnt.RawLevel);

            // From the slot's info popup.
            tnt.Quantity++;
            // Tapping the slot of an equipped ability opens its info popup with the upgrade button
            // shown and the equip button hidden.
            GameRun.Press(GameRun.Page<UIAbilityTab>("PlayerEquipMenu", 1).slotButtons[0].GetComponent<Button>());
            UIAbilityInfoPopup info = UIScreenManager.Instance.GetScreenComponent<UIAbilityInfoPopup>();
            Assert.Same(tnt, info.targetAbility);
            Assert.False(info.equipButton.gameObject.activeSelf);
            Assert.True(info.upgradeButton.gameObject.activeSelf);
            // Line 0 is the cooldown, line 1 the throws with the next level's.
            Assert.Equal("1 > 3", info.statLines[1].abilityStatValueText.text);
            GameRun.Press(info.upgradeButton);
            Assert.Equal(2, tnt.RawLevel);
            // Exactly NextLevelQuantityCost duplicates were held, so spending them leaves 0. The
            // upgrade button is then hidden.
            Assert.Equal(0, tnt.Quantity);
            Assert.Equal(3f, tnt.GetAbilityStatTypeValue(AbilityStatType.TNTThrow));
            Assert.False(info.upgradeButton.gameObject.activeSelf);
            Assert.Equal("3", info.statLines[1].abilityStatValueText.text);

            // The line's info, closed with its OK; the line's upgrade, once confirmed.
            GameRun.Press(info.abilityLine, "InfoButton");
            run.Run(0.5f);
            Assert.True(ResourceManager.PopupViewController.PopupActive());
            GameRun.Confirm(0.25f, 0.75f);
            Assert.False(ResourceManager.PopupViewController.PopupActive());
            // Holding the cost again, pressing UpgradeButton does not raise the level until the
            // popup is confirmed.
            tnt.Quantity = tnt.NextLevelQuantityCost;
            GameRun.Press(info.abilityLine, "UpgradeButton");
            Assert.Equal(2, tnt.RawLevel);
            run.Run(0.5f);
            GameRun.Confirm(0.3f, 0.7f);
            Assert.Equal(3, tnt.RawLevel);
            // After the confirmed upgrade the line's level text reads Level 3.
            Assert.Equal("Level 3", info.abilityLine.abilityLevel.text);

            // At level 10 the attempt is refused even with 100000 duplicates, and none are spent.
            tnt.SetLevel(10);
            tnt.Quantity = 100000;
            Assert.False(AbilityController.AttemptAbilityUpgrade(tnt));
            Assert.Equal(10, tnt.RawLevel);
            Assert.Equal(100000, tnt.Quantity);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void ExtraSlotsHoldAbilitiesThatSurviveSaveAndLoad()
    {
        // The three scenarios share this one data path, so each later scenario starts from the
        // state the one before it left.
        string dataPath = Start.NewDataPath();
        Start.Launch(typeof(AbilityTests), nameof(FillSlots), dataPath);
        Start.Launch(typeof(AbilityTests), nameof(SlotsLoaded), dataPath);
        Start.Launch(typeof(AbilityTests), nameof(DuplicateLoaded), dataPath);
    }

    /// <summary>
    /// Four types, so they fill slots 0 to 3 once the fourth slot is bought.
    /// </summary>
    private static readonly AbilityType[] s_equipped = { AbilityType.TNT, AbilityType.Drill, AbilityType.LuckPotion, AbilityType.Teleport };

    private static void FillSlots(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            // Adding the EnderShop slot must bring the count to 4, so DEFAULT_ABILITY_SLOTS is
            // taken to be 3 here. The SkillTree slot stays locked.
            Assert.Equal(AbilityController.DEFAULT_ABILITY_SLOTS, AbilityController.CurrentAbilitySlotsUnlocked);
            AbilityController.AddAbilitySlot(AbilityController.OriginSlot.EnderShop);
            Assert.True(AbilityController.IsSpecialSlotUnlocked(AbilityController.OriginSlot.EnderShop));
            Assert.False(AbilityController.IsSpecialSlotUnlocked(AbilityController.OriginSlot.SkillTree));
            Assert.Equal(4, AbilityController.CurrentAbilitySlotsUnlocked);
            foreach (AbilityType type in s_equipped)
            {
                AbilityController.UnlockAbility(type);
                AbilityController.EquipAbility(type, AbilityType.None);
            }
            Assert.Same(Get(AbilityType.Teleport), AbilityController.AbilitiesEquipped[3]);
            // TNT is used so that it is still cooling down when the game quits; the next scenario
            // expects OnCoolDown after loading.
            Use(AbilityType.TNT);
            // A slot emptied before the save, as an older game's save may hold, stays empty.
            AbilityController.AbilitiesEquipped[1] = null;
            // The game quits before the run is disposed. The next scenario reads back its slots,
            // cooldowns and bought slot.
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }

    private static void SlotsLoaded(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            run.Run(1f);
            Assert.Equal(4, AbilityController.CurrentAbilitySlotsUnlocked);
            Assert.True(AbilityController.IsSpecialSlotUnlocked(AbilityController.OriginSlot.EnderShop));
            // Null slots map to null through a?.CurrentAbility, so slot 1 must load empty while
            // slots 0, 2 and 3 keep TNT, LuckPotion and Teleport.
            Assert.Equal(new AbilityType?[] { AbilityType.TNT, null, AbilityType.LuckPotion, AbilityType.Teleport }, AbilityController.AbilitiesEquipped.Take(4).Select(a => a?.CurrentAbility));
            Assert.Equal(Ability.AbilityState.OnCoolDown, Get(AbilityType.TNT).CurrentAbilityState);
            Assert.Same(Get(AbilityType.Teleport).AbilityIcon, UIAbilityScreen.Instance.abilitybuttons[3].abilityIcon.sprite);

            // Removing the EnderShop slot empties slot 3, where Teleport was.
            AbilityController.RemoveAbilitySlot(AbilityController.OriginSlot.EnderShop);
            Assert.Null(AbilityController.AbilitiesEquipped[3]);

            // The ability after the empty slot is replaced in its own slot.
            UIAbilityTab tab = GameRun.Page<UIAbilityTab>("PlayerEquipMenu", 1);
            GameRun.Press(tab.GetComponentsInChildren<UIAbilityButtonv3>().Single(b => b.targetAbility == Get(AbilityType.Drill)).GetComponent<Button>());
            GameRun.Press(UIScreenManager.Instance.GetScreenComponent<UIAbilityInfoPopup>().equipButton);
            GameRun.Press(tab.slotButtons[2].GetComponent<Button>());
            Assert.Null(AbilityController.AbilitiesEquipped[1]);
            Assert.Same(Get(AbilityType.Drill), AbilityController.AbilitiesEquipped[2]);
            // Back in the game, the EnderShop slot is bought again, and TNT is put into slot 1 as
            // well. That makes the save hold TNT twice for the last scenario.
            GameRun.Home();

            // A save that holds one ability twice keeps its bought slot.
            AbilityController.AddAbilitySlot(AbilityController.OriginSlot.EnderShop);
            AbilityController.AbilitiesEquipped[1] = Get(AbilityType.TNT);
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }

    private static void DuplicateLoaded(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            // Loading the save that holds TNT twice still gives four slots, with EnderShop
            // unlocked.
            run.Run(2f);
            Assert.Equal(4, AbilityController.CurrentAbilitySlotsUnlocked);
            Assert.True(AbilityController.IsSpecialSlotUnlocked(AbilityController.OriginSlot.EnderShop));
            Assert.Empty(run.Errors);
        }
    }
}
