/*
 * Build wires the social side of the main scene. It first attaches controller components to root
 * objects: the tutorial controller, the tutorial manager and the ads SDK object. It then builds
 * the tutorial prefabs, the daily reward screen, the social screen's three tabs, the about screen,
 * the achievement popup and the debug menus. Each builder finds objects by name through MainScene
 * helpers, adds a component and binds button clicks to that component's methods. Row templates get
 * their component before they are hidden, and each owning screen keeps a reference to its
 * template.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Part of the main scene (see MainScene): tutorials, daily reward, the social and settings screen,
/// the about screen, the achievement popup, the ads SDK object and the debug menus.
/// </summary>
public static class SocialScene
{
    public static void Build()
    {
        MainScene.Root("TutorialController").AddComponent<TutorialController>();
        // The scene leaves currentTutorial empty: a destroyed object reads as none and gets no placeholder.
        GameObject none = new GameObject("None");
        Object.DestroyImmediate(none);
        MainScene.Root("UITutorialManager").AddComponent<UITutorialManager>().currentTutorial = none;
        MainScene.Root("IronSourceObject").AddComponent<IronSourceObjectScript>();
        BuildTutorials();
        BuildDailyRewards();
        BuildSocialScreen();
        BuildAboutScreen();
        BuildAchievementPopup();
        BuildDebugMenus();
    }

    private static void BuildTutorials()
    {
        // Every tutorial's full-screen button is bound to that tutorial's own ScreenClick handler.
        Tutorial<FTETutorial_1>("FTETutorial_1", t => t.ScreenClick);
        Tutorial<FTETutorial_2>("FTETutorial_2", t => t.ScreenClick);
        FTETutorial_3 fte3 = Tutorial<FTETutorial_3>("FTETutorial_3", t => t.ScreenClick);
        // FTETutorial_3 is the only tutorial with extra wiring. Its ProgressBar child gets a
        // UIBarFill, which is kept in ProgressBarFill.
        fte3.ProgressBarFill = MainScene.Child(fte3.transform, "ProgressBar").AddComponent<UIBarFill>();
        Tutorial<FTETutorial_4>("FTETutorial_4", t => t.ScreenClick);
        Tutorial<FTETutorial_5>("FTETutorial_5", t => t.ScreenClick);
        Tutorial<PickaxeUpgradeTutorial>("PickaxeUpgradeTutorial", t => t.ScreenClick);
    }

    /// <summary>
    /// A tutorial prefab: the tutorial script with a full-screen button that forwards taps to it.
    /// </summary>
    private static T Tutorial<T>(string p_name, System.Func<T, UnityEngine.Events.UnityAction> p_screenClick) where T : MonoBehaviour
    {
        // The prefab path is "UI/Tutorials/" plus the name. For example, "FTETutorial_2" loads
        // "UI/Tutorials/FTETutorial_2".
        T tutorial = MainScene.Prefab("UI/Tutorials/" + p_name).AddComponent<T>();
        // p_screenClick is evaluated on the component just added, so the listener is bound to this
        // instance and not to another tutorial of the same type. The component is returned so
        // callers can wire more parts.
        MainScene.Button(tutorial.transform, "ScreenButton", p_screenClick(tutorial));
        return tutorial;
    }

    private static void BuildDailyRewards()
    {
        UIDailyRewards daily = MainScene.Screen<UIDailyRewards>(DailyRewardsGUI.ScreenName, true);
        // DayItem is the row template. It gets its UIDailyRewardsItem before it is hidden, and the
        // screen reaches it through itemTemplate.
        daily.itemTemplate = MainScene.Child(daily.transform, "DayItem");
        daily.itemTemplate.AddComponent<UIDailyRewardsItem>();
        daily.itemTemplate.SetActive(false);
        daily.gridLayout = MainScene.Child(daily.transform, "Grid").AddComponent<UIGridLayout>();
        // Tapping the background and tapping the main button go to two separate handlers on the
        // screen.
        MainScene.Button(daily.transform, "Background", daily.OnBackgroundPress);
        MainScene.Button(daily.transform, "MainButton", daily.OnMainButtonPress);
    }

    private static void BuildSocialScreen()
    {
        // The tab indexes are 0 for the social tab, 1 for settings and 2 for statistics.
        UITabbedWindow window = MainScene.TabbedScreen("SocialScreen");

        UISocialTab social = MainScene.Tab(window, 0, "SocialTab").AddComponent<UISocialTab>();
        // The achievement and leaderboard buttons take this platform's images when the tab starts.
        social.achieveImages = new[] { MainScene.Button(social.transform, "AchievementsButton", social.AchievementAction).gameObject.AddComponent<Image>() };
        social.leaderboardImages = new[] { MainScene.Button(social.transform, "LeaderboardsButton", social.LeaderboardAction).gameObject.AddComponent<Image>() };
        OnEnableEventTrigger images = social.gameObject.AddComponent<OnEnableEventTrigger>();
        // With triggerOnStart set, the image setup runs when the tab starts, as well as on the
        // enable events the trigger answers.
        images.triggerOnStart = true;
        images.ResponseCallback = MainScene.Trigger(social.SetupPlatformSpecificSocialImages);
        MainScene.Button(social.transform, "ShareButton", social.ShareAction);
        MainScene.Button(social.transform, "InviteButton", social.InviteAction);
        MainScene.Button(social.transform, "AboutButton", social.AboutAction);
        MainScene.Button(social.transform, "FAQButton", social.FAQAction);
        MainScene.Button(social.transform, "DailyButton", social.DailyAction);
        MainScene.Button(social.transform, "SeasonalButton", social.SeasonalAction);

        UISettingsScreen settings = MainScene.Tab(window, 1, "SettingsTab").AddComponent<UISettingsScreen>();
        MainScene.Button(settings.transform, "AudioButton", settings.ToggleAudio);
        // The vibrate and creep-vibrate buttons go through MobileOnly. Each call leaves one
        // SetActiveForPlatform on the settings page, so the page ends up with two.
        MobileOnly(settings, MainScene.Button(settings.transform, "VibrateButton", settings.ToggleVibrate).gameObject);
        MobileOnly(settings, MainScene.Button(settings.transform, "CreepVibrateButton", settings.ToggleCreepVibrate).gameObject);
        MainScene.Button(settings.transform, "ShadowsButton", settings.ToggleShadows);
        MainScene.Button(settings.transform, "BatterySaverButton", settings.ToggleBatterySaver);
        MainScene.Button(settings.transform, "BreakAnimationButton", settings.ToggleBreakAnimation);
        MainScene.Button(settings.transform, "IdleProductionNotifButton", settings.ToggleIdleProductionNotif);
        MainScene.Button(settings.transform, "AbilityNotifButton", settings.ToggleAbilityNotif);
        MainScene.Button(settings.transform, "GraphicsLowButton", settings.SetGraphicsLow);
        MainScene.Button(settings.transform, "GraphicsMedButton", settings.SetGraphicsMed);
        MainScene.Button(settings.transform, "GraphicsHighButton", settings.SetGraphicsHigh);
        MainScene.Button(settings.transform, "AmpCodesButton", settings.AmpCodesAction);
        // The device sync button is the only settings control whose object the screen keeps, in
        // deviceSyncButton.
        settings.deviceSyncButton = MainScene.Button(settings.transform, "DeviceSyncButton", settings.DeviceSync).gameObject;

        UIStatisticsTab statistics = MainScene.Tab(window, 2, "StatisticsTab").AddComponent<UIStatisticsTab>();
        // The statistics tab uses the same template pattern: StatLine gets a StatsLineView and is
        // then hidden.
        statistics.statLineTemplate = MainScene.Child(statistics.transform, "StatLine");
        statistics.statLineTemplate.AddComponent<StatsLineView>();
        statistics.statLineTemplate.SetActive(false);
    }

    /// <summary>
    /// A control that only phones have: hidden until its platform check shows it.
    /// </summary>
    private static void MobileOnly(Component p_page, GameObject p_target)
    {
        // The target is deactivated first. Its visibility then depends only on the
        // SetActiveForPlatform added here, with activeMobile set.
        p_target.SetActive(false);
        SetActiveForPlatform platform = p_page.gameObject.AddComponent<SetActiveForPlatform>();
        platform.activeMobile = true;
        platform.targetObject = p_target;
    }

    private static void BuildAboutScreen()
    {
        UIFAQScreen about = MainScene.Screen<UIFAQScreen>("AboutScreen");
        // The about text is loaded from Resources/Text/About into the screen's textAsset.
        about.textAsset = Resources.Load<TextAsset>("Text/About");
        MainScene.Button(about.transform, "FeedbackButton", about.FeedbackAction);
        MainScene.Button(about.transform, "ContactButton", about.ContantUsAction);
        // The rate button has no MainScene.Button call. A UIOpenURL holding GameData.GoogleRateURL
        // and a Button are added to the same object, and the click is a persistent listener on
        // OpenURL.
        UIOpenURL rate = MainScene.Child(about.transform, "RateButton").AddComponent<UIOpenURL>();
        rate.url = GameData.GoogleRateURL;
        rate.gameObject.AddComponent<Button>().onClick.AddPersistentListener(rate.OpenURL);
    }

    private static void BuildAchievementPopup()
    {
        UISimplePopup popup = MainScene.Screen<UISimplePopup>(Achievements.PopupScreenName, true);
        // Both popup buttons are kept as GameObjects, which are taken from the Button that
        // MainScene.Button returns.
        popup.goodButton = MainScene.Button(popup.transform, "GoodButton", popup.OnGoodButton).gameObject;
        popup.cancelButton = MainScene.Button(popup.transform, "CancelButton", popup.OnCancelButton).gameObject;
    }

    /// <summary>
    /// The IMGUI test menu and the uGUI debug menu with its action buttons (hidden until shown).
    /// </summary>
    private static void BuildDebugMenus()
    {
        GUITest guiTest = MainScene.Root("GUITest").AddComponent<GUITest>();
        UIDebugMenu debug = MainScene.Root("UIDebugMenu").AddComponent<UIDebugMenu>();
        // The uGUI debug menu keeps a reference to the IMGUI test menu created just above.
        debug.guiTest = guiTest;
        debug.menuRoot = MainScene.Child(debug.transform, "MenuRoot");
        Transform menu = debug.menuRoot.transform;
        // The action buttons are looked up under MenuRoot, not under the debug menu's own object.
        MainScene.Button(menu, "AddArtifact", debug.AddArtifact);
        MainScene.Button(menu, "TestInventoryPop", debug.TestInventoryPop);
        MainScene.Button(menu, "TestInventoryPopCanvas", debug.TestInventoryPopCanvas);
        MainScene.Button(menu, "TestKillFeed", debug.TestKillFeed);
        MainScene.Button(menu, "LogChestOrderRoll", debug.LogChestOrderRoll);
        MainScene.Button(menu, "DiscoverChest", debug.DiscoverChest);
        MainScene.Button(menu, "OpenPumpkinChest", debug.OpenPumpkinChest);
        MainScene.Button(menu, "TestArtifactLoading", debug.TestArtifactLoading);
        MainScene.Button(menu, "ClearLog", debug.ClearLog);
        MainScene.Button(menu, "LogLoginDetails", debug.LogLoginDetails);
    }
}
