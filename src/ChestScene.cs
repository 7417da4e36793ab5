/*
 * Builds the chest, artifact, furnace, skill and prestige parts of the main scene in code. Each
 * step creates GameObjects through MainScene's Root, Child, Prefab, Screen and Tab helpers, adds
 * components, and fills their fields and button callbacks. Build runs the controllers first and
 * then the screens, tabs and popups. Counts come from this file's constants, the ChestSize and
 * SkillTree enums and ChestController's slot counts. Children and resource paths are named from
 * indexes or enum names, so renaming an enum value renames what is built from it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Part of the main scene (see MainScene): the chest, artifact, furnace, skill and prestige
/// controllers, the chest screen and popups, the chest animation, and the furnace, skill and
/// prestige tabs.
/// </summary>
public static class ChestScene
{
    /// <summary>
    /// Artifact display entries 0 to 11, each pairing "Textures/Artifacts/ArtifactN" with the key
    /// "NAME_N".
    /// </summary>
    private const int ARTIFACT_DISPLAY_COUNT = 12;
    /// <summary>
    /// Children Particles0 to Particles2; each gets a ParticleSystem and a renderer at the same
    /// index of the two arrays.
    /// </summary>
    private const int CHEST_PARTICLE_COUNT = 3;

    /// <summary>
    /// One row per skill tree, cast to SkillTree by index when the trees are built. The rows hold
    /// 10, 9 and 10 skills, and each row's order becomes the order of that tree's buttons and
    /// skills array.
    /// </summary>
    private static readonly SkillType[][] s_trees =
    {
        new[] { SkillType.PickDamage, SkillType.UnlockCrit, SkillType.CritChance, SkillType.CritDamage, SkillType.LuckPercent, SkillType.MobSpawn, SkillType.PickaxePowerDuration, SkillType.PickaxePowerCooldown, SkillType.MobDropAdder, SkillType.AddAbilitySlot },
        new[] { SkillType.ChestRareFind, SkillType.ChestAbilityFind, SkillType.ChestArtifactFind, SkillType.ChestCompanionFind, SkillType.ChestUpgradeFind, SkillType.ChestInstantUnlockChance, SkillType.BlockAdder, SkillType.ChestMobSpawn, SkillType.ChestRareGuarantee },
        new[] { SkillType.UnlockHopper, SkillType.HopperEfficiency, SkillType.OverallPPSBoost, SkillType.ArmorPPSBoost, SkillType.WeaponsPPSBoost, SkillType.CompanionPPSBoost, SkillType.TreasuresPPSBoost, SkillType.UnlockFurnace, SkillType.FurnaceDuping, SkillType.FurnaceDupingChance },
    };

    public static void Build()
    {
        BuildControllers();
        BuildChestScreen();
        BuildChestPopups();
        BuildFurnace();
        BuildSkills();
        BuildPrestige();
    }

    private static void BuildControllers()
    {
        ChestController chests = MainScene.Root("ChestController").AddComponent<ChestController>();
        ChestSize[] sizes = (ChestSize[])Enum.GetValues(typeof(ChestSize));
        // One entry per ChestSize value, in enum order, with the sprite path made from the value's
        // name, e.g. "Textures/Chests/gold_premium".
        chests.chestDisplayData = Array.ConvertAll(sizes, s => new ChestDisplayData() { size = s, sprite = Resources.Load<Sprite>("Textures/Chests/" + s) });
        chests.chestOpenScenePrefab = BuildChestAnimation();

        // The chest's particles, which take the looks of the blocks it drops.
        psChest particles = MainScene.Root("psChest").AddComponent<psChest>();
        particles.ChestParticleSystems = new ParticleSystem[CHEST_PARTICLE_COUNT];
        particles.ChestParticleRenderers = new ParticleSystemRenderer[CHEST_PARTICLE_COUNT];
        for (int i = 0; i < CHEST_PARTICLE_COUNT; i++)
        {
            GameObject system = MainScene.Child(particles.transform, "Particles" + i);
            particles.ChestParticleSystems[i] = system.AddComponent<ParticleSystem>();
            particles.ChestParticleRenderers[i] = system.AddComponent<ParticleSystemRenderer>();
        }
        MainScene.Root("ChestDiscoverController").AddComponent<ChestDiscoverController>();
        MainScene.Root("ChestMemory").AddComponent<ChestMemory>();

        ArtifactController artifacts = MainScene.Root("ArtifactController").AddComponent<ArtifactController>();
        artifacts.artifactDisplayData = new ArtifactController.ArtifactDisplayData[ARTIFACT_DISPLAY_COUNT];
        for (int i = 0; i < ARTIFACT_DISPLAY_COUNT; i++)
        {
            artifacts.artifactDisplayData[i] = new ArtifactController.ArtifactDisplayData() { icon = Resources.Load<Sprite>("Textures/Artifacts/Artifact" + i), localizeNameKey = "NAME_" + i };
        }

        MainScene.Root("FurnaceController").AddComponent<FurnaceController>();
        MainScene.Root("SkillController").AddComponent<SkillController>();
        // Unlike the controllers, UIChestDiscover is placed under the canvas.
        MainScene.Child(MainScene.CanvasRoot, "UIChestDiscover").AddComponent<UIChestDiscover>();
    }

    /// <summary>
    /// The generic chest opening: a tap anywhere opens the chest one drop at a time; light rays turn
    /// behind it.
    /// </summary>
    private static GameObject BuildChestAnimation()
    {
        GameObject animation = MainScene.Prefab("Chests/ChestAnimation");
        ChestAnimationNew chest = animation.AddComponent<ChestAnimationNew>();
        // The intro clip ends by telling the chest that it may open.
        chest.ChestIntroAnimation = animation.AddComponent<Animation>();
        chest.ChestIntroAnimation.clip = new AnimationClip { name = "ChestIntro", length = 1.5f };
        chest.ChestIntroAnimation.clip.AddEvent(new AnimationEvent { functionName = "ChestIntroComplete", time = 1.5f });
        chest.chestItemPrefab = MainScene.Prefab("Chests/ChestItem");
        // Each reward item made from this prefab carries a CanvasGroup and a UIChestRewardItem.
        chest.chestItemPrefab.AddComponent<CanvasGroup>();
        chest.chestItemPrefab.AddComponent<UIChestRewardItem>();
        chest.layoutDummyPrefab = MainScene.Prefab("Chests/ChestItemDummy");
        chest.layout = MainScene.Child(animation.transform, "Layout").AddComponent<UIGridLayout>();
        MainScene.Button(animation.transform, "TapArea", chest.OpenChest);
        GameObject rays = MainScene.Child(animation.transform, "Rays");
        rays.AddComponent<SpriteRenderer>();
        MainScene.Bind(rays.AddComponent<SpriteRotator>(), "rateOfRotation", 30f);
        MainScene.Prefab("Chests/Effects/Confetti_02");
        return animation;
    }

    private static void BuildChestScreen()
    {
        UIChestStoreTab tab = MainScene.Tab(MainScene.TabbedScreen("ChestScreen"), 0, "ChestStoreTab").AddComponent<UIChestStoreTab>();
        // Normal slots come first and free slots after, so the length is the sum of
        // ChestController's two slot counts.
        tab.chestWidgets = new UIChestWidget[ChestController.MAX_CHEST_SLOTS + ChestController.FREE_CHEST_SLOTS];
        for (int i = 0; i < tab.chestWidgets.Length; i++)
        {
            UIChestWidget widget = MainScene.Child(tab.transform, "ChestWidget" + i).AddComponent<UIChestWidget>();
            widget.isFreeChest = i >= ChestController.MAX_CHEST_SLOTS;
            // Free widgets restart chestIndex at 0: if MAX_CHEST_SLOTS is 4, widget 4 is free
            // chest 0.
            widget.chestIndex = widget.isFreeChest ? i - ChestController.MAX_CHEST_SLOTS : i;
            widget.playIntroAnimComponent = widget.gameObject.AddComponent<UIPlayAnimation>();
            widget.playIntroAnimComponent.targetAnimation = widget.gameObject.AddComponent<Animation>();
            // The clip name is the same string given to specificAnimationName below, and the two
            // must stay equal.
            widget.playIntroAnimComponent.targetAnimation.clip = new AnimationClip { name = "ChestWidgetIntro", length = 0.5f };
            widget.playIntroAnimComponent.specificAnimationName = "ChestWidgetIntro";
            MainScene.Button(widget.transform, "TapButton", widget.OnChestTap);
            tab.chestWidgets[i] = widget;
        }
        // Purchase buttons exist for these three premium sizes, each named after its size, e.g.
        // IAP_gold_premium.
        foreach (ChestSize size in new[] { ChestSize.gold_premium, ChestSize.diamond_premium, ChestSize.supermagical_premium })
        {
            UIChestIAPButton iap = MainScene.Child(tab.transform, "IAP_" + size).AddComponent<UIChestIAPButton>();
            iap.chestSize = size;
            MainScene.Button(iap.transform, "BuyButton", iap.OnIAPButton);
        }
    }

    private static void BuildChestPopups()
    {
        UIChestInfoPopup info = MainScene.Screen<UIChestInfoPopup>("ChestOpenPopup", true);
        info.runicOpenNowButton = MainScene.Button(info.transform, "RunicOpenNowButton", info.OnRunicOpenNowButton);
        info.startCountdownButton = MainScene.Button(info.transform, "StartCountdownButton", info.OnStartUnlockButton);
        MainScene.Button(info.transform, "CloseButton", info.Hide);
        // Both areas must be set before the DropLine calls, which parent each line under one of
        // them.
        info.guaranteeDropsArea = MainScene.Child(info.transform, "GuaranteeDropsArea");
        info.maybeDropsArea = MainScene.Child(info.transform, "MaybeDropsArea");
        // Six drop types get a guaranteed line; the maybe area repeats them and adds Pickaxe and
        // Runic.
        info.g_blockLine = DropLine(info, ChestDrops.DropType.Block, true);
        info.g_rareBlockLine = DropLine(info, ChestDrops.DropType.RareBlock, true);
        info.g_abilLine = DropLine(info, ChestDrops.DropType.Ability, true);
        info.g_artLine = DropLine(info, ChestDrops.DropType.Artifact, true);
        info.g_specificBlockLine = DropLine(info, ChestDrops.DropType.SpecificBlock, true);
        info.g_seasonlLine = DropLine(info, ChestDrops.DropType.SeasonalItem, true);
        info.m_blockLine = DropLine(info, ChestDrops.DropType.Block, false);
        info.m_rareBlockLine = DropLine(info, ChestDrops.DropType.RareBlock, false);
        info.m_abilLine = DropLine(info, ChestDrops.DropType.Ability, false);
        info.m_artLine = DropLine(info, ChestDrops.DropType.Artifact, false);
        info.m_specificBlockLine = DropLine(info, ChestDrops.DropType.SpecificBlock, false);
        info.m_seasonlLine = DropLine(info, ChestDrops.DropType.SeasonalItem, false);
        info.m_pickLine = DropLine(info, ChestDrops.DropType.Pickaxe, false);
        info.m_runicLine = DropLine(info, ChestDrops.DropType.Runic, false);

        MainScene.Screen<UIChestDiscoverAnimation>(UIChestDiscoverAnimation.PrefabScreenName, true);
    }

    private static UIChestDropInfoLine DropLine(UIChestInfoPopup p_popup, ChestDrops.DropType p_type, bool p_guarantee)
    {
        GameObject area = p_guarantee ? p_popup.guaranteeDropsArea : p_popup.maybeDropsArea;
        // The name is the drop type plus "Line", e.g. "RareBlockLine", and is the same in both
        // areas; IsInGuaranteeArea tells the two apart.
        UIChestDropInfoLine line = MainScene.Child(area.transform, p_type + "Line").AddComponent<UIChestDropInfoLine>();
        line.dropType = p_type;
        line.IsInGuaranteeArea = p_guarantee;
        return line;
    }

    private static void BuildFurnace()
    {
        // Tab 3 of the InventoryMenu tabbed screen.
        UIFurnaceTab furnace = MainScene.Tab(MainScene.TabbedScreen("InventoryMenu"), 3, "FurnaceTab").AddComponent<UIFurnaceTab>();
        furnace.InputBlockImgs = new FurnaceIngredientWidget[3];
        for (int i = 0; i < furnace.InputBlockImgs.Length; i++)
        {
            furnace.InputBlockImgs[i] = MainScene.Child(furnace.transform, "Ingredient" + i).AddComponent<FurnaceIngredientWidget>();
        }
        // One more location than there are ingredients, four here; the entries start as zero
        // vectors.
        furnace.ConvertIconLocations = new Vector2[furnace.InputBlockImgs.Length + 1];
        furnace.setActiveCraftBtn = MainScene.Button(furnace.transform, "CraftButton", furnace.CraftClicked).gameObject.AddComponent<UISetActive>();
        furnace.setActiveCancelBtn = MainScene.Button(furnace.transform, "CancelButton", furnace.CancelClicked).gameObject.AddComponent<UISetActive>();
        MainScene.Button(furnace.transform, "BoostButton", furnace.AdBoostClicked);
        // Opens the select screen built below by its name, so the two strings must match.
        furnace.BlockInvButton = MainScene.Button<string>(furnace.transform, "BlockInvButton", MainScene.ScreenManager.Show, "UIFurnaceBlockSelectScreen");
        // The batch sizes: the lower set (50 and up, and Max) stays locked until the furnace is.
        Transform upper = MainScene.Child(furnace.transform, "UpperMultiSet").transform;
        // Buttons Size1, Size5 and Size10 each pass their number to SetCraftSize, as Size50 and
        // Size100 do in the lower set.
        foreach (int size in new[] { 1, 5, 10 })
        {
            MainScene.Button<int>(upper, "Size" + size, furnace.SetCraftSize, size);
        }
        Transform lower = MainScene.Child(furnace.transform, "LowerMultiSet").transform;
        foreach (int size in new[] { 50, 100 })
        {
            MainScene.Button<int>(lower, "Size" + size, furnace.SetCraftSize, size);
        }
        MainScene.Button(lower, "SizeMax", furnace.SetCraftSizeMax);
        // One-element arrays holding the lower set's CanvasGroup and its Overlay child.
        furnace.lowerMultiSetCG = new[] { lower.gameObject.AddComponent<CanvasGroup>() };
        furnace.lowerMultiSetOverlay = new[] { MainScene.Child(lower, "Overlay") };

        UIFurnaceBlockSelectScreen select = MainScene.Screen<UIFurnaceBlockSelectScreen>("UIFurnaceBlockSelectScreen", true);
        select.tweenToTarget = select.gameObject.AddComponent<ScrollViewTween>();
        select.tweenToTarget.scrollRect = MainScene.Child(select.transform, "ScrollView").AddComponent<ScrollRect>();
        select.layout = select.tweenToTarget.scrollRect.content.gameObject.AddComponent<GridLayoutGroup>();
        MainScene.Button(select.transform, "CloseButton", select.Hide);
        select.biomePrototype = MainScene.Prefab("Furnace/BiomeGroup");
        UIBlockBiomeGroup group = select.biomePrototype.AddComponent<UIBlockBiomeGroup>();
        group.mainButton = MainScene.Button(group.transform, "Header", group.OnButtonClick);
        group.isFurnace = true;
        group.showBlocksNoRecipe = false;
        group.layout = MainScene.Child(group.transform, "Layout").AddComponent<UIGridLayout>();
        group.blockSelectPrototype = MainScene.Prefab("Furnace/BlockWidget");
        UIBlockWidget widget = group.blockSelectPrototype.AddComponent<UIBlockWidget>();
        MainScene.Button(widget.transform, "SelectButton", widget.OnSelectBlock);
    }

    private static void BuildSkills()
    {
        // Tab 0 of PlayerEquipMenu; the prestige tab is tab 3 of the same screen.
        UISkillTab skills = MainScene.Tab(MainScene.TabbedScreen("PlayerEquipMenu"), 0, "SkillTab").AddComponent<UISkillTab>();
        skills.UnlockButton = MainScene.Button(skills.transform, "UnlockButton", skills.UnlockSkillPointClick);
        skills.ResetButtonRoot = MainScene.Child(skills.transform, "ResetButtonRoot");
        skills.resetbuttonCG = MainScene.Button(skills.ResetButtonRoot.transform, "ResetButton", skills.ResetButtonClicked).gameObject.AddComponent<CanvasGroup>();
        skills.SkillPointProgressBar = MainScene.Child(skills.transform, "SkillPointProgressBar").AddComponent<UIBarFill>();
        skills.skillPointsCountPopAni = MainScene.Child(skills.transform, "SkillPointsCount").AddComponent<UIPopColorAnimation>();
        skills.TreeTabButtons = new Button[s_trees.Length];
        skills.trees = new UISkillTree[s_trees.Length];
        for (int t = 0; t < s_trees.Length; t++)
        {
            skills.TreeTabButtons[t] = MainScene.Child(skills.transform, "TreeTab" + t).AddComponent<Button>();
            // The name comes from the SkillTree value with the same index, so the rows of s_trees
            // and the SkillTree values must line up.
            UISkillTree tree = MainScene.Child(skills.transform, "Tree" + (SkillTree)t).AddComponent<UISkillTree>();
            tree.skills = s_trees[t];
            // One button per skill, named after its SkillType and kept in the same order as
            // tree.skills, so index i in both arrays is the same skill.
            tree.skillButtons = Array.ConvertAll(s_trees[t], s => MainScene.Child(tree.transform, s.ToString()).AddComponent<Button>());
            skills.trees[t] = tree;
        }

        UISkillInfoPopup popup = MainScene.Screen<UISkillInfoPopup>(UISkillInfoPopup.PrefabScreenName, true);
        popup.upgradeButton = MainScene.Button(popup.transform, "UpgradeButton", popup.OnUpgradeClick);
        MainScene.Button(popup.transform, "CloseButton", popup.Hide);
    }

    private static void BuildPrestige()
    {
        UIPrestigeTab prestige = MainScene.Tab(MainScene.TabbedScreen("PlayerEquipMenu"), 3, "PrestigeTab").AddComponent<UIPrestigeTab>();
        prestige.mapButton = MainScene.Child(prestige.transform, "MapButton").AddComponent<UITriggerButton>();
        // Four corner images and four sprites, EndFrame0 to EndFrame3, matched by index.
        prestige.EndFrameCorners = new Image[4];
        prestige.EndFrameAnimtions = new Sprite[4];
        for (int i = 0; i < 4; i++)
        {
            prestige.EndFrameCorners[i] = MainScene.Child(prestige.transform, "Corner" + i).AddComponent<Image>();
            prestige.EndFrameAnimtions[i] = Resources.Load<Sprite>("Textures/Prestige/EndFrame" + i);
        }
        MainScene.Button(prestige.transform, "PrestigeButton", prestige.OnPrestigeClick);
        MainScene.Button(prestige.transform, "UnavailableButton", prestige.OnUnavailableClick);
        MainScene.Prefab("Prefabs/Biomes/PrestigeEffect").AddComponent<PrestigeEffectScript>();
    }
}
