/*
 * Build wires the store side of the main scene. It first gives the in-app purchase components
 * their root objects and attaches the runic purchase effect to its prefab. It then fills three
 * pages of StoreScreen (gear, runic and ender), page 2 of InventoryMenu with the gear inventory,
 * page 2 of PlayerEquipMenu with the artifact dust counter, and several popups. Each page builder
 * receives the tab object from MainScene.Tab and adds the page component plus its children's
 * components and button bindings. Templates for store items, inventory rows and gear cells are
 * wired first and then left inactive, and the owning tab keeps a reference to them.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Part of the main scene (see MainScene): the gear, runic and ender store pages of "StoreScreen"
/// (pages 0, 2, 3), the gear page of "InventoryMenu" (page 2), the artifact page of
/// "PlayerEquipMenu" (page 2), the gear info popup, the seasonal event modals, the festive egg
/// popup, the in-app purchase objects and the runic purchase effect.
/// </summary>
public static class StoreScene
{
    public static void Build()
    {
        MainScene.Root("UnityIAPs").AddComponent<UnityIAPs>();
        MainScene.Root("IAPController").AddComponent<IAPController>();
        MainScene.Prefab("Prefabs/RunicPurchased").AddComponent<RunicPurchasedParticleSystem>();

        UITabbedWindow store = MainScene.TabbedScreen("StoreScreen");
        BuildGearStore(MainScene.Tab(store, 0, "GearStoreTab"));
        BuildRunicStore(MainScene.Tab(store, 2, "RunicStoreTab"));
        BuildEnderStore(MainScene.Tab(store, 3, "EnderStoreTab"));
        // InventoryMenu and PlayerEquipMenu are looked up here only to reach their page 2. Neither
        // screen's other pages are touched.
        BuildGearInventory(MainScene.Tab(MainScene.TabbedScreen("InventoryMenu"), 2, "GearInventoryTab"));
        GameObject artifacts = MainScene.Tab(MainScene.TabbedScreen("PlayerEquipMenu"), 2, "ArtifactTab");
        MainScene.Child(artifacts.transform, "DustCount").AddComponent<UIArtifactDustCount>();

        // Each popup's CloseButton is bound to that popup's own OnCloseButton.
        UIGearInfoPopup info = MainScene.Screen<UIGearInfoPopup>("GearInfoPopup", true);
        MainScene.Button(info.transform, "CloseButton", info.OnCloseButton);
        UIEventExpiringModal expiring = MainScene.Screen<UIEventExpiringModal>(UIEventExpiringModal.PrefabScreenName, true);
        MainScene.Button(expiring.transform, "CloseButton", expiring.OnCloseButton);
        UIVersion35Harvest2017 harvest = MainScene.Screen<UIVersion35Harvest2017>(UIVersion35Harvest2017.PrefabScreenName, true);
        MainScene.Button(harvest.transform, "CloseButton", harvest.OnCloseButton);
        UIWelcomeToV33Modal halloween = MainScene.Screen<UIWelcomeToV33Modal>(UIWelcomeToV33Modal.PrefabScreenName, true);
        MainScene.Button(halloween.transform, "CloseButton", halloween.OnCloseButton);
        // The festive egg popup has an EggButton bound to OnEggButton. It is also the only popup
        // that keeps its close button's object, in closeButton.
        UIFestiveEggPopup egg = MainScene.Screen<UIFestiveEggPopup>(UIFestiveEggPopup.PrefabScreenName, true);
        MainScene.Button(egg.transform, "EggButton", egg.OnEggButton);
        egg.closeButton = MainScene.Button(egg.transform, "CloseButton", egg.OnCloseButton).gameObject;
    }

    private static void BuildGearStore(GameObject p_tab)
    {
        UIGearStoreTab tab = p_tab.AddComponent<UIGearStoreTab>();
        // The cases keep at least three to a row, shrinking when the page is narrower than that.
        GridLayoutGroup grid = MainScene.Child(tab.transform, "Grid").AddComponent<GridLayoutGroup>();
        ((RectTransform)grid.transform).sizeDelta = new Vector2(960f, 1600f);
        // Three 320-unit cells with two 20-unit gaps take 1000 units, while the grid is set 960
        // wide. The layout is adjusted to the page by the helper's CheckLayoutSize, which runs
        // each time the grid object is enabled.
        grid.cellSize = new Vector2(320f, 320f);
        grid.spacing = new Vector2(20f, 20f);
        GridLayoutHelper helper = grid.gameObject.AddComponent<GridLayoutHelper>();
        helper.target = grid;
        grid.gameObject.AddComponent<OnEnableEventTrigger>().ResponseCallback = MainScene.Trigger(helper.CheckLayoutSize);
        tab.layout = grid;
        GameObject template = MainScene.Child(tab.transform, "GearStoreItem");
        // The item component and its buy button are wired on the template before it is hidden, so
        // the tab's itemTemplate already carries both.
        UIGearStoreItem item = template.AddComponent<UIGearStoreItem>();
        item.buyButton = MainScene.Button(template.transform, "BuyButton", item.OnBuyButton);
        template.SetActive(false);
        tab.itemTemplate = template;
    }

    private static void BuildRunicStore(GameObject p_tab)
    {
        RunicStoreView view = p_tab.AddComponent<RunicStoreView>();
        // There is one row per Struts.IAP member, found by the child named after that member. The
        // loop casts 0 to count-1 back to the enum, so the members must be numbered from 0 with no
        // gaps. For example, with four members, rows 0 to 3 fill index 0 to 3 of all three arrays.
        int count = System.Enum.GetValues(typeof(Struts.IAP)).Length;
        view.amountTexts = new TextMeshProUGUI[count];
        view.priceTexts = new TextMeshProUGUI[count];
        view.buyButtons = new Button[count];
        for (int i = 0; i < count; i++)
        {
            Transform row = MainScene.Child(view.transform, ((Struts.IAP)i).ToString()).transform;
            view.amountTexts[i] = MainScene.Child(row, "Amount").AddComponent<TextMeshProUGUI>();
            view.priceTexts[i] = MainScene.Child(row, "Price").AddComponent<TextMeshProUGUI>();
            view.buyButtons[i] = MainScene.Child(row, "BuyButton").AddComponent<Button>();
            // Each buy button gets an Image, and a ChangeSpriteForPlatform pointed at that same
            // image.
            view.buyButtons[i].gameObject.AddComponent<ChangeSpriteForPlatform>().targetImage = view.buyButtons[i].gameObject.AddComponent<Image>();
        }

        // The offerwall's button shows only while the player may use the offerwall.
        GameObject offerwall = MainScene.Child(view.transform, "OfferwallButton");
        // The click calls ShowOfferwall on a UIOfferwallHelper added to the same button object.
        offerwall.AddComponent<Button>().onClick.AddPersistentListener(offerwall.AddComponent<UIOfferwallHelper>().ShowOfferwall);
        UISetActive show = view.gameObject.AddComponent<UISetActive>();
        show.target = offerwall;
        // Each time the page is enabled, the gate's ExecuteTrigger runs. The gate picks which
        // trigger to fire: the default trigger shows the offerwall button through UISetActive, and
        // the Windows Store trigger hides it. includeOfferWallAvailability is passed to the gate
        // as part of that choice.
        UIWindowsStoreGate gate = view.gameObject.AddComponent<UIWindowsStoreGate>();
        gate.includeOfferWallAvailability = true;
        gate.defaultTrigger = MainScene.Trigger(show.SetTargetActive);
        gate.windowsStoreTrigger = MainScene.Trigger(show.SetTargetDisabled);
        view.gameObject.AddComponent<OnEnableEventTrigger>().ResponseCallback = MainScene.Trigger(gate.ExecuteTrigger);
    }

    private static void BuildEnderStore(GameObject p_tab)
    {
        UIEnderStore store = p_tab.AddComponent<UIEnderStore>();
        Transform t = store.transform;
        MainScene.Child(t, "PearlCount").AddComponent<UIEnderPearl>();
        MainScene.Button(t, "EnderChestButton", store.OnEnderChestButton);
        MainScene.Button(t, "AbilitySlotButton", store.OnAbilitySlotButton);
        MainScene.Button(t, "ArtifactSlotButton", store.OnArtifactSlotButton);
        // There are three transcend buttons, one for each SkillTree member: Player, Chest and
        // Idle.
        MainScene.Button(t, "PlayerTreeButton", store.OnPlayerSkillTreeTranscendButton);
        MainScene.Button(t, "ChestTreeButton", store.OnChestSkillTreeTranscendButton);
        MainScene.Button(t, "IdleTreeButton", store.OnIdleSkillTreeTranscendButton);
        // The Eye of Ender row is kept on the store. Its BuyButton is bound to the store's
        // handler, not to the row component.
        store.eyeOfEnderPickaxeRow = MainScene.Child(t, "EyeOfEnderRow").AddComponent<UIPickaxeStoreRow>();
        MainScene.Button(store.eyeOfEnderPickaxeRow.transform, "BuyButton", store.OnEyeOfEnderPickaxeButton);
    }

    private static void BuildGearInventory(GameObject p_tab)
    {
        UIGearInventoryTab tab = p_tab.AddComponent<UIGearInventoryTab>();
        GameObject row = MainScene.Child(tab.transform, "GearRow");
        UIGearInventoryGroupView group = row.AddComponent<UIGearInventoryGroupView>();
        group.uiGrid = MainScene.Child(row.transform, "Grid").AddComponent<UIGridLayout>();
        // The Grid object carries both a UIGridLayout and a GridLayoutGroup, and the group view
        // holds both.
        group.layout = group.uiGrid.gameObject.AddComponent<GridLayoutGroup>();
        group.rowRoot = row;
        group.layourRebuilder = row.AddComponent<UILayoutRebuilder>();
        // The rebuilder targets the row's own RectTransform.
        group.layourRebuilder.target = (RectTransform)row.transform;
        GameObject cell = MainScene.Child(row.transform, "GearItem");
        UIGearInventoryItem item = cell.AddComponent<UIGearInventoryItem>();
        MainScene.Button(cell.transform, "Button", item.OnItemClick);
        // The gear cell template sits inside the row template. Both are left inactive, and the row
        // becomes inventoryRowTemplate.
        cell.SetActive(false);
        group.gearItemTemplate = cell;
        row.SetActive(false);
        tab.inventoryRowTemplate = row;
    }
}
