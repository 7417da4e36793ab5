using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main scene's mining and biome part (see MainScene): the block being mined, the pickaxe with
/// the tap surface, the biome effects and their prefabs, the mobs, and the screens of the block
/// inventory, the biome map, the return reward and the boss win.
/// </summary>
public static class WorldScene
{
    public static void Build()
    {
        MainScene.Root("BlockLevelManager").AddComponent<BlockLevelManager>();
        PickaxeGO_Controller pickaxe = MainScene.Root("PickaxeGO_Controller").AddComponent<PickaxeGO_Controller>();
        MainScene.Button(MainScene.CanvasRoot, "TapSurface", pickaxe.OnScreenTap).gameObject.AddComponent<UITouchable>();
        psBiomeChange biomeChange = BuildBiomeEffects();
        BuildMobs();
        BuildBlockInventory();
        BuildBiomeMap(biomeChange);
        BuildPopups();
    }

    /// <summary>
    /// "InventoryMenu" page 0: a group per biome, then the special and the seasonal group.
    /// </summary>
    private static void BuildBlockInventory()
    {
        UIBlockInventoryTab tab = ChestScene.Tab(ChestScene.TabbedScreen("InventoryMenu"), 0, "BlockInventoryTab").AddComponent<UIBlockInventoryTab>();
        GameObject widget = MainScene.Child(tab.transform, "BlockWidget");
        widget.AddComponent<UIBlockWidget>().instantAlpha = true;
        widget.SetActive(false);
        tab.biomeGroups = new UIBlockBiomeGroup[UIBlockInventoryTab.biomeTabExpanded.Length];
        for (int i = 0; i < tab.biomeGroups.Length; i++)
        {
            UIBlockBiomeGroup group = MainScene.Child(tab.transform, "BiomeGroup" + i).AddComponent<UIBlockBiomeGroup>();
            group.targetBiome = i < tab.biomeGroups.Length - 2 ? (Biomes)i : Biomes.Plain;
            group.showSpecialBlocks = i == tab.biomeGroups.Length - 2;
            group.showSeasonalBlocks = i == tab.biomeGroups.Length - 1;
            group.blockSelectPrototype = widget;
            group.mainButton = MainScene.Button(group.transform, "Header", group.OnButtonClick);
            tab.biomeGroups[i] = group;
        }
    }

    /// <summary>
    /// "BiomeScreen", the HUD's biome tab: a button per biome that can be unlocked, and the
    /// "BiomeUnlockPopup" it opens.
    /// </summary>
    private static void BuildBiomeMap(psBiomeChange p_biomeChange)
    {
        UIScreenManager.UIScreen map = MainScene.Screen<UIScreenManager.UIScreen>("BiomeScreen");
        foreach (Biomes biome in Enum.GetValues(typeof(Biomes)))
        {
            if (!BiomeController.IsBiomeSpecialNonCannon(biome))
            {
                UIBiomeMapButton button = MainScene.Child(map.transform, biome.ToString()).AddComponent<UIBiomeMapButton>();
                button.biome = biome;
                button.biomeChange = p_biomeChange;
                button.gameObject.AddComponent<Button>().onClick.AddPersistentListener(button.OnClick);
            }
        }
        UIBiomeUnlockPopup popup = MainScene.Screen<UIBiomeUnlockPopup>("BiomeUnlockPopup", true);
        MainScene.Button(popup.transform, "UnlockButton", popup.UnlockBiome);
        MainScene.Button(popup.transform, "CloseButton", popup.RemoveModal);
    }

    private static void BuildPopups()
    {
        UIReturnRewardScreen reward = MainScene.Screen<UIReturnRewardScreen>("UIReturnRewardScreen", true);
        reward.rewardItemTemplate = MainScene.Child(reward.transform, "RewardItem");
        reward.rewardItemTemplate.AddComponent<UIReturnRewardItem>();
        reward.rewardItemTemplate.SetActive(false);
        reward.gridLayout = MainScene.Child(reward.transform, "Grid").AddComponent<UIGridLayout>();
        MainScene.Button(reward.transform, "CloseButton", reward.OnCloseClick);

        MainScene.Screen<UIBossWinModal>("UIBossWinModal", true);

        UIBlockDiscoveryPopup discovery = MainScene.Screen<UIBlockDiscoveryPopup>("UIBlockDiscoveryPopup", true);
        discovery.popupAnimation = discovery.gameObject.AddComponent<UIPopupAnimation>();
        discovery.blockSpawnPrototype = MainScene.Child(discovery.transform, "BlockChoice");
        UIBlockDiscoveryWidget choice = discovery.blockSpawnPrototype.AddComponent<UIBlockDiscoveryWidget>();
        MainScene.Button(choice.transform, "SelectButton", choice.OnSelectBlockDiscovery);
        discovery.blockSpawnPrototype.SetActive(false);
    }

    /// <summary>
    /// One mob template that MobControllerNew gives each mob's data, and the end effects that
    /// carry a creep variant's drop.
    /// </summary>
    private static void BuildMobs()
    {
        MainScene.Root("MobControllerNew").AddComponent<MobControllerNew>();
        GameObject mob = MainScene.Prefab("Mobs/Mob");
        mob.transform.localScale = new Vector3(200f, 200f, 1f);
        MobGameObject mobScript = mob.AddComponent<MobGameObject>();
        mobScript.MobSpriteRenderer = mob.AddComponent<SpriteRenderer>();
        mobScript.thisCollider = mob.AddComponent<Collider2D>();
        mobScript.startPositionRanges = new[] { new Vector3(300f, 800f, 0f) };
        mobScript.endPositionRanges = new[] { new Vector3(900f, 800f, 0f) };
        mobScript.StartRotationAngles = new[] { Vector3.zero, new Vector3(0f, 180f, 0f) };
        MainScene.Prefab("Mobs/CreepChestEnd").AddComponent<CreepChestMobItemRoll>();
        MainScene.Prefab("Mobs/CreepBunnyEnd").AddComponent<CreepBunnyMobItemRoll>();
        MainScene.Prefab("Mobs/CreepGingerEnd").AddComponent<GingerBreadMobItemRoll>();
    }

    /// <summary>
    /// The biome effect controller with the biome change effect, and each biome's effect and
    /// transition.
    /// </summary>
    private static psBiomeChange BuildBiomeEffects()
    {
        GameObject effects = MainScene.Root("BiomeEffectController");
        effects.AddComponent<BiomeEffectController>();
        foreach (Biomes biome in Enum.GetValues(typeof(Biomes)))
        {
            MainScene.Prefab("Biomes/" + biome + "/BiomeEffect");
            BiomeEffectTransitionChild transition = MainScene.Prefab("Biomes/" + biome + "/TransitionEffect").AddComponent<BiomeEffectTransitionChild>();
            transition.StartUpTime = 0.5f;
        }
        MainScene.Prefab("Prefabs/Biomes/MesaBiomeEffect");
        return effects.AddComponent<psBiomeChange>();
    }
}
