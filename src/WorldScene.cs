using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main scene's mining and biome part (see MainScene): the block being mined with its sparkle,
/// the pickaxe with the tap surface, the biome effects and their prefabs, the mobs, and the screens
/// of the block inventory, the biome map, the return reward and the boss win.
/// </summary>
public static class WorldScene
{
    private const int CAUSTIC_FRAMES = 8;

    public static void Build()
    {
        GameObject blocks = MainScene.Root("BlockLevelManager");
        blocks.AddComponent<BlockLevelManager>();
        // A rare block's sparkle, off until one is drawn.
        psSparkle sparkle = MainScene.Child(blocks.transform, "Sparkle").AddComponent<psSparkle>();
        sparkle.pEmitter = sparkle.gameObject.AddComponent<ParticleEmitter>();
        sparkle.pEmitter.emit = false;
        sparkle.pRenderer = sparkle.gameObject.AddComponent<ParticleRenderer>();
        sparkle.pRenderer.enabled = false;
        sparkle.pAnimator = sparkle.gameObject.AddComponent<ParticleAnimator>();
        MainScene.Root("ParticleSystemManager").AddComponent<ParticleSystemManager>();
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
        UIBlockInventoryTab tab = MainScene.Tab(MainScene.TabbedScreen("InventoryMenu"), 0, "BlockInventoryTab").AddComponent<UIBlockInventoryTab>();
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
            // The header's arrow turns down while the group is open.
            UITweenRotation arrow = MainScene.Child(group.mainButton.transform, "Arrow").AddComponent<UITweenRotation>();
            arrow.target = (RectTransform)arrow.transform;
            arrow.targetRotation = -90f;
            group.OnExpandEvent = MainScene.Trigger(arrow.DoRotation);
            group.OnContractEvent = MainScene.Trigger(arrow.DoRotationGameObject);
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
        // The choice fades in when shown and out when one is picked.
        choice.viewRoot = MainScene.Child(choice.transform, "View");
        UITweenColor fade = choice.viewRoot.AddComponent<UITweenColor>();
        fade.targetGraphic = choice.viewRoot.AddComponent<Image>();
        fade.colors = new[] { new Color(1f, 1f, 1f, 0f), Color.white };
        fade.animCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        fade.duration = 0.3f;
        fade.playOnEnable = false;
        choice.tweenColors = new[] { fade };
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
        // A petted ocelot leaves its crit boost behind.
        GameObject ocelot = MainScene.Prefab("Mobs/OcelotEnd");
        ocelot.AddComponent<ParticleSystem>();
        ocelot.AddComponent<OcelotActivated>().critparticlEffectScript = ocelot.AddComponent<CritParticleEffectScript>();
    }

    /// <summary>
    /// The biome effect controller with the biome change effect, and each biome's effect and
    /// transition: the biome's particles (a lighter set on low-end devices, the full set from medium
    /// quality up), the moon's arrival by UFO and its asteroids on pickaxe power, the ocean's
    /// caustics and the aliens' rain. A transition fades the screen instead at low quality.
    /// </summary>
    private static psBiomeChange BuildBiomeEffects()
    {
        GameObject effects = MainScene.Root("BiomeEffectController");
        effects.AddComponent<BiomeEffectController>();
        foreach (Biomes biome in Enum.GetValues(typeof(Biomes)))
        {
            GameObject effect = MainScene.Prefab("Biomes/" + biome + "/BiomeEffect");
            ParticleSystemSpecialDeviceChange device = effect.AddComponent<ParticleSystemSpecialDeviceChange>();
            device.SpecialDeviceParticleSystemEnable = Particles(effect, "LowEndParticles");
            device.RegularDeviceParticleSystemEnable = Particles(effect, "Particles");
            ParticleQualityGate gate = device.RegularDeviceParticleSystemEnable.AddComponent<ParticleQualityGate>();
            MainScene.Bind(gate, "MediumQuality", true);
            MainScene.Bind(gate, "HighQuality", true);
            MainScene.Bind(gate, "particleSystemTarget", device.RegularDeviceParticleSystemEnable.GetComponent<ParticleSystem>());

            BiomeEffectTransitionChild transition = MainScene.Prefab("Biomes/" + biome + "/TransitionEffect").AddComponent<BiomeEffectTransitionChild>();
            transition.StartUpTime = 0.5f;
            transition.UseFadeForLowQuality = true;
            transition.LowQualityFadeColor = Color.white;
            transition.GameObjectEffect = Particles(transition.gameObject, "Effect");
            if (biome == Biomes.Moon)
            {
                BuildMoon(effect, transition);
            }
            else if (biome == Biomes.Ocean)
            {
                BuildCaustics(effect);
            }
            else if (biome == Biomes.Aliens)
            {
                effect.AddComponent<AlienPickaxeEffectScript>();
            }
        }
        MainScene.Prefab("Prefabs/Biomes/MesaBiomeEffect");
        return effects.AddComponent<psBiomeChange>();
    }

    /// <summary>
    /// An inactive child with a particle system that its owner turns on.
    /// </summary>
    private static GameObject Particles(GameObject p_parent, string p_name)
    {
        GameObject particles = MainScene.Child(p_parent.transform, p_name);
        particles.AddComponent<ParticleSystem>();
        particles.SetActive(false);
        return particles;
    }

    /// <summary>
    /// The moon's transition: a UFO rises for two seconds and its beam bursts as the biome changes.
    /// In the moon, the pickaxe's power calls down asteroids.
    /// </summary>
    private static void BuildMoon(GameObject p_effect, BiomeEffectTransitionChild p_transition)
    {
        p_transition.StartUpTime = 2f;
        p_transition.DelayBeforeDestroy = 1.5f;
        MoonBiomeEffect moon = p_transition.gameObject.AddComponent<MoonBiomeEffect>();
        GameObject ufo = MainScene.Child(p_transition.transform, "UFO");
        ufo.AddComponent<ParticleSystem>();
        MainScene.Bind(moon, "childParticleSystem", ufo);
        MainScene.Bind(moon, "transitionParticleSystem", Particles(p_transition.gameObject, "Beam"));

        AsteroidPickaxeScript asteroids = p_effect.AddComponent<AsteroidPickaxeScript>();
        MainScene.Bind(asteroids, "AsteroidToSpawn", 3);
        MainScene.Bind(asteroids, "DelayBetweenAsteroidInSeconds", 0.5f);
    }

    private static void BuildCaustics(GameObject p_ocean)
    {
        GameObject caustics = MainScene.Child(p_ocean.transform, "Caustics");
        caustics.AddComponent<Projector>();
        AnimatedProjector projector = caustics.AddComponent<AnimatedProjector>();
        projector.frames = new Texture2D[CAUSTIC_FRAMES];
        for (int i = 0; i < CAUSTIC_FRAMES; i++)
        {
            projector.frames[i] = Resources.Load<Texture2D>("Textures/Caustics/Caustic" + i);
        }
    }
}
