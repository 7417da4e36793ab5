/*
 * Attaches behaviours to the main scene's objects and prefabs and wires their fields and click
 * listeners. Build first puts PickaxeScript and WavySprite on their root objects, then runs five
 * build steps in turn. Each step fetches objects by name through MainScene, adds the component
 * that drives them, fills its references and registers persistent listeners, so the runtime
 * behaviours find their buttons, templates and child views already set. Templates and parts that
 * appear later (the inventory item, store row, ability entry, TNT block, empty bottles and
 * sparkle) are left inactive once wired.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using I2.Loc;
using TMPro;

/// <summary>
/// Part of the main scene (see MainScene): the pickaxe and the abilities. The pickaxe on screen
/// (PickaxeScript), the bucket's liquid (WavySprite), the HUD ability buttons (UIAbilityScreen),
/// the pickaxe tabs ("InventoryMenu" page 1, "StoreScreen" page 1), the ability tab
/// ("PlayerEquipMenu" page 1), the "AbilityInfoPopup", "UIBlockRoulette" and "SpendRunicPopup"
/// screens, the prefabs that abilities load and the floor that their thrown objects fall onto.
/// </summary>
public static class ToolScene
{
    /// <summary>
    /// Number of stat lines in the ability info popup. BuildPopups puts two lines in each row, so 8
    /// lines fill the rows StatRow0 to StatRow3.
    /// </summary>
    private const int STAT_LINES = 8;

    /// <summary>
    /// Each entry is a folder/prefab path under "Abilities/", and every one gets the same bottle
    /// wiring in BuildAbilityPrefabs.
    /// </summary>
    private static readonly string[] s_potions = { "PotionCrit/PotionCrit", "PotionLuck/PotionLuck", "PotionPPS/PotionPPS", "AllStatBoostPotion/PotionAllStat", "PotionStrength/PotionStrength" };
    /// <summary>
    /// These are full prefab paths with no prefix added. Each receives only a ParticleSystem; the
    /// crit effect is wired separately because it also needs CritParticleEffectScript.
    /// </summary>
    private static readonly string[] s_particles = { "Abilities/PotionLuck/LuckEffect", "Abilities/PotionPPS/PPSBoostEffect", "Abilities/AllStatBoostPotion/AllStatPotionEffect", "Abilities/PotionStrength/StrengthEffect", "Prefabs/Abilities/TransmuteSmoke" };

    public static void Build()
    {
        MainScene.Root("PickaxeScript").AddComponent<PickaxeScript>();
        MainScene.Root("WavySprite").AddComponent<WavySprite>();
        BuildAbilityButtons();
        BuildPickaxeTabs();
        BuildAbilityTab();
        BuildPopups();
        BuildAbilityPrefabs();
    }

    private static void BuildAbilityButtons()
    {
        UIAbilityScreen screen = MainScene.Child(MainScene.CanvasRoot, "UIAbilityScreen").AddComponent<UIAbilityScreen>();
        // The array length comes from AbilityController.MAX_ABILITY_SLOTS, so the scene needs
        // children AbilityButton0 up to one less than that count.
        screen.abilitybuttons = new UIAbilityButton[AbilityController.MAX_ABILITY_SLOTS];
        for (int i = 0; i < screen.abilitybuttons.Length; i++)
        {
            UIAbilityButton button = MainScene.Child(screen.transform, "AbilityButton" + i).AddComponent<UIAbilityButton>();
            // abilityIndex equals the array index, so abilitybuttons[i] and slot i always name the
            // same slot.
            button.abilityIndex = i;
            button.cooldownView = MainScene.Child(button.transform, "CooldownView").AddComponent<UIAbilityCooldownView>();
            button.gameObject.AddComponent<Button>().onClick.AddPersistentListener(button.Activate);
            screen.abilitybuttons[i] = button;
        }
    }

    private static void BuildPickaxeTabs()
    {
        UIPickaxeInventoryTab inventory = MainScene.Tab(MainScene.TabbedScreen("InventoryMenu"), 1, "PickaxeInventoryTab").AddComponent<UIPickaxeInventoryTab>();
        GameObject item = MainScene.Child(inventory.transform, "PickaxeItem");
        // The component is created inside the same expression, so the click listener targets this
        // item's own UIPickaxeInventoryItem.
        item.AddComponent<Button>().onClick.AddPersistentListener(item.AddComponent<UIPickaxeInventoryItem>().OnClick);
        // The item stays inactive and is kept only as pickaxeItemTemplate.
        item.SetActive(false);
        inventory.pickaxeItemTemplate = item;
        // The rarity text colours the TextMeshPro beside its Localize.
        GameObject rarity = MainScene.Child(inventory.transform, "Rarity");
        inventory.pickaxeRarityLocalizer = rarity.AddComponent<Localize>();
        rarity.AddComponent<TextMeshProUGUI>();
        // The upgrade button is kept on the tab, but the info button only gets its listener and is
        // not stored.
        inventory.upgradeButton = MainScene.Button(inventory.transform, "UpgradeButton", inventory.OnUpgradeButton);
        MainScene.Button(inventory.transform, "InfoButton", inventory.OnInfoButton);

        UIPickaxeStoreTab store = MainScene.Tab(MainScene.TabbedScreen("StoreScreen"), 1, "PickaxeStoreTab").AddComponent<UIPickaxeStoreTab>();
        GameObject row = MainScene.Child(store.transform, "PickaxeStoreRow");
        // The listener targets a component inside the row. A copy of the row made with Instantiate
        // therefore calls its own copy's OnBuyButton.
        MainScene.Button(row.transform, "BuyButton", row.AddComponent<UIPickaxeStoreRow>().OnBuyButton);
        row.SetActive(false);
        store.itemTemplate = row;
    }

    private static void BuildAbilityTab()
    {
        UIAbilityTab tab = MainScene.Tab(MainScene.TabbedScreen("PlayerEquipMenu"), 1, "AbilityTab").AddComponent<UIAbilityTab>();
        // This has one slot entry per ability slot. UIAbilityTab.UpdateView hides the slots past
        // AbilityController.CurrentAbilitySlotsUnlocked.
        tab.slotButtons = new UIAbilityButtonv3[AbilityController.MAX_ABILITY_SLOTS];
        for (int i = 0; i < tab.slotButtons.Length; i++)
        {
            tab.slotButtons[i] = AbilityEntry(tab, "Slot" + i);
        }
        // The list template is built by the same AbilityEntry as the slots, so list entries share
        // their cooldown, replace, click and lock wiring. It stays hidden; UIAbilityTab.UpdateView
        // instantiates copies of it under listRoot and activates them.
        tab.abilityButtonTemplate = AbilityEntry(tab, "AbilityEntry");
        tab.abilityButtonTemplate.gameObject.SetActive(false);
        tab.listRoot = MainScene.Child(tab.transform, "List").transform;
    }

    /// <summary>
    /// A slot or list entry of the ability tab; a swap into it shows the new ability.
    /// </summary>
    private static UIAbilityButtonv3 AbilityEntry(UIAbilityTab p_tab, string p_name)
    {
        // p_name must name a child of the tab that is distinct from the others, and each entry
        // gets its own CooldownView child.
        UIAbilityButtonv3 entry = MainScene.Child(p_tab.transform, p_name).AddComponent<UIAbilityButtonv3>();
        entry.parentTab = p_tab;
        entry.cooldownView = MainScene.Child(entry.transform, "CooldownView").AddComponent<UIAbilityCooldownView>();
        entry.OnButtonReplaceTrigger = new EventTrigger.TriggerEvent();
        entry.OnButtonReplaceTrigger.AddPersistentListener(entry.UpdateView);
        entry.gameObject.AddComponent<Button>().onClick.AddPersistentListener(entry.OnButtonClick);
        // A locked entry's lock lies over it and takes the tap.
        entry.lockRoot = MainScene.Button(entry.transform, "LockRoot", entry.OnErrorClick).gameObject;
        return entry;
    }

    private static void BuildPopups()
    {
        UIAbilityInfoPopup info = MainScene.Screen<UIAbilityInfoPopup>("AbilityInfoPopup", true);
        info.abilityLine = MainScene.Child(info.transform, "AbilityLine").AddComponent<UIAbilityUpgradeLine>();
        // The upgrade line has its own InfoButton and UpgradeButton children. These are separate
        // from the popup's UpgradeButton below, which hangs under the popup itself.
        MainScene.Button(info.abilityLine.transform, "InfoButton", info.abilityLine.OnInfoButton);
        MainScene.Button(info.abilityLine.transform, "UpgradeButton", info.abilityLine.OnUpgradeButton);
        info.equipButton = MainScene.Button(info.transform, "EquipButton", info.OnUseButton);
        info.upgradeButton = MainScene.Button(info.transform, "UpgradeButton", info.OnUpgradeButton);
        // The lines sit two to a row; the popup shows and hides the rows.
        info.statLines = new AbilityStatLine[STAT_LINES];
        Transform statRow = null;
        for (int i = 0; i < STAT_LINES; i++)
        {
            if (i % 2 == 0)
            {
                statRow = MainScene.Child(info.transform, "StatRow" + i / 2).transform;
            }
            info.statLines[i] = MainScene.Child(statRow, "StatLine" + i).AddComponent<AbilityStatLine>();
        }

        // A linear curve from (0,0) to (1,1) evaluates to t at every t between 0 and 1.
        MainScene.Screen<UIBlockRoullettePopup>("UIBlockRoulette", true).lerpCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

        UISpendRunicPopup spend = MainScene.Screen<UISpendRunicPopup>("SpendRunicPopup", true);
        MainScene.Button(spend.transform, "ConfirmButton", spend.OnConfirmButton);
        MainScene.Button(spend.transform, "CancelButton", spend.OnCancelButton);
    }

    /// <summary>
    /// The prefabs have no animations here: a potion starts drinking as it appears and throws its
    /// empty bottle to the floor, the anvil lands (its Callback) once its delay and clip have played,
    /// and the TNT block waits inactive until TNTAbility throws it in an arc onto the block (a block
    /// that reaches the floor is put away).
    /// </summary>
    private static void BuildAbilityPrefabs()
    {
        MainScene.Prefab("Abilities/Drill/Drill").AddComponent<DrillObject>();

        // The floor is a slab 20 wide, 20 deep and 0.1 thick, centred 4 units down at z -5.
        GameObject floor = MainScene.Root("Quad_Floor");
        floor.transform.position = new Vector3(0f, -4f, -5f);
        floor.transform.localScale = new Vector3(20f, 0.1f, 20f);
        floor.AddComponent<Collider>();
        floor.AddComponent<QuadFloorScript>();

        GameObject tnt = MainScene.Prefab("Abilities/TNT/TNT");
        tnt.tag = "ExplodeBlocks";
        tnt.AddComponent<Rigidbody>();
        tnt.AddComponent<Collider>();
        tnt.AddComponent<Renderer>();
        MainScene.Child(tnt.transform, "Sparks").AddComponent<Renderer>();
        GameObject explode = MainScene.Child(tnt.transform, "ExplodeEffect");
        explode.AddComponent<ParticleSystem>();
        explode.AddComponent<ParticleSystemRenderer>();
        TNTBlock tntBlock = tnt.AddComponent<TNTBlock>();
        // These are the per-axis force values that TNTBlock uses for its arc: -180 on x, 500 on y
        // and 340 on z.
        tntBlock.xForce = -180f;
        tntBlock.yForce = 500f;
        tntBlock.zForce = 340f;
        tnt.SetActive(false);

        foreach (string potion in s_potions)
        {
            GameObject bottle = MainScene.Prefab("Abilities/" + potion);
            // triggerOnStart makes the intro fire when the bottle starts. Its callback is
            // Potion.IntroAnimationComplete on the Potion added just below.
            OnEnableEventTrigger intro = bottle.AddComponent<OnEnableEventTrigger>();
            intro.triggerOnStart = true;
            intro.ResponseCallback = new EventTrigger.TriggerEvent();
            Potion drink = bottle.AddComponent<Potion>();
            intro.ResponseCallback.AddPersistentListener(drink.IntroAnimationComplete);
            drink.FullBottle = MainScene.Child(bottle.transform, "FullBottle").transform;
            drink.EmptyBottle = MainScene.Child(bottle.transform, "EmptyBottle").transform;
            // The empty bottle has a body, and its collider is a trigger, so it passes through
            // other colliders and only reports overlaps.
            drink.EmptyBottle.gameObject.AddComponent<Rigidbody>();
            drink.EmptyBottle.gameObject.AddComponent<Collider>().isTrigger = true;
            PotionEmpty empty = drink.EmptyBottle.gameObject.AddComponent<PotionEmpty>();
            // The empty bottle is pushed 75 sideways and 150 up, and it shrinks towards half scale
            // at speed 1.
            empty.xForce = 75f;
            empty.yForce = 150f;
            empty.targetScale = 0.5f;
            empty.shrinkSpeed = 1f;
            // It starts inactive, so only the full bottle is visible when the prefab appears.
            drink.EmptyBottle.gameObject.SetActive(false);
        }
        foreach (string particles in s_particles)
        {
            MainScene.Prefab(particles).AddComponent<ParticleSystem>();
        }
        // The crit effect needs both a ParticleSystem and its own CritParticleEffectScript, so it
        // is left out of s_particles.
        GameObject crit = MainScene.Prefab("Abilities/PotionCrit/CritParticleEffect");
        crit.AddComponent<ParticleSystem>();
        crit.AddComponent<CritParticleEffectScript>();

        // The teleport's sparkle spins and grows.
        TeleportEffect teleport = MainScene.Prefab("Prefabs/Abilities/TeleportEffect").AddComponent<TeleportEffect>();
        teleport.TeleportSparkleEffect = MainScene.Child(teleport.transform, "Sparkle");
        teleport.TeleportSparkleEffect.AddComponent<ParticleSystem>();
        // The sparkle turns 180 degrees per second about z, which is one full turn every 2
        // seconds.
        teleport.TeleportSparkleEffect.AddComponent<RotateOverTime>().rotatePerSecond = new Vector3(0f, 0f, 180f);
        ScaleOverTime grow = teleport.TeleportSparkleEffect.AddComponent<ScaleOverTime>();
        // It grows towards three times its size on every axis, at speed 2.
        grow.targetScale = new Vector3(3f, 3f, 3f);
        grow.speed = 2f;
        teleport.TeleportSparkleEffect.SetActive(false);

        GameObject anvil = MainScene.Prefab("Abilities/MagicAnvil/MagicAnvil");
        MagicalAnvilEffect anvilEffect = anvil.AddComponent<MagicalAnvilEffect>();
        anvilEffect.DelaySecondsAnimation = 0.5f;
        // The clip shakes the camera as the anvil lands.
        anvilEffect.AnvilAnimation = anvil.AddComponent<Animation>();
        // The clip is built in code with only a name and a 1-second length; it carries no curves,
        // only the event added next.
        anvilEffect.AnvilAnimation.clip = new AnimationClip { name = "MagicAnvil", length = 1f };
        // CameraShake sits at time 1, the clip's last moment.
        anvilEffect.AnvilAnimation.clip.AddEvent(new AnimationEvent { functionName = "CameraShake", time = 1f });
        UIDelayTrigger landing = anvil.AddComponent<UIDelayTrigger>();
        // The delay is 0.5 + 1 = 1.5 seconds. Because it is read from both fields, changing either
        // one keeps the landing in step.
        landing.delay = anvilEffect.DelaySecondsAnimation + anvilEffect.AnvilAnimation.clip.length;
        landing.trigger = new EventTrigger.TriggerEvent();
        landing.trigger.AddPersistentListener(anvilEffect.Callback);
        // When the anvil starts, this trigger starts the landing timer. The chain is start, then a
        // 1.5 s wait, then MagicalAnvilEffect.Callback.
        OnEnableEventTrigger drop = anvil.AddComponent<OnEnableEventTrigger>();
        drop.triggerOnStart = true;
        drop.ResponseCallback = new EventTrigger.TriggerEvent();
        drop.ResponseCallback.AddPersistentListener(landing.StartTimerTrigger);

        // The status effect prefab records that it comes from StatusEffectStrength.
        MainScene.Prefab("Abilities/StatusEffectStrength/StatusEffectStrength").AddComponent<StatusEffect>().AbilityOrigin = AbilityType.StatusEffectStrength;
    }
}
