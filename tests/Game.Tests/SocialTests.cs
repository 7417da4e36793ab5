/*
 * Covers settings, sharing and rating, notifications, achievements, ads, analytics and the debug
 * menus. It presses buttons found by name or taps computed screen positions, then checks what the
 * game handed to the platform and plugin layers: opened URLs, Facebook logins and app events, JNI
 * calls, scheduled notifications and reported achievement progress. Two facts run two launches on
 * one data path, so the second launch can check what the first kept after PlayerLoop.Quit. The
 * helpers at the end compute tap points from fractions of Screen.width and Screen.height that
 * mirror each popup's or GUITest's layout, so those fractions change together with the layouts
 * they copy.
 */
using System;
using System.IO;
using System.Linq;
using Area730.Notifications;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Settings, sharing and rating, notifications, achievements, ads, analytics and the debug menus.
/// </summary>
public class SocialTests
{
    [Fact]
    public void SettingsChangeTheGameAndSurviveSaveAndLoad()
    {
        string dataPath = Start.NewDataPath();
        Start.Launch(typeof(SocialTests), nameof(Settings), dataPath);
        Start.Launch(typeof(SocialTests), nameof(SettingsKept), dataPath);
    }

    private static void Settings(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            GameRun.Press(UIHUDController.Instance, "BetaButton");
            Assert.Equal("https://forms.example/beta-signup", URLController.Opened.Last());
            // Full volume and 60 frames per second are the defaults the presses below are expected
            // to change.
            Assert.Equal(1f, AudioListener.volume);
            Assert.Equal(60, Application.targetFrameRate);
            Transform settings = Tab(1);
            Assert.True(settings.Find("VibrateButton").gameObject.activeSelf);
            // Five presses on the settings tab: audio goes off (volume 0), battery saver gives 30
            // fps, GraphicsMed gives quality level 1, and vibrate and shadows end up enabled.
            GameRun.Press(settings, "AudioButton");
            GameRun.Press(settings, "VibrateButton");
            GameRun.Press(settings, "ShadowsButton");
            GameRun.Press(settings, "BatterySaverButton");
            GameRun.Press(settings, "GraphicsMedButton");
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Equal(1, QualitySettings.Level);
            Assert.True(GameData.vibrateEnabled && GameData.shadowsEnabled);

            // FAQ (after asking), about screen and its links.
            GameRun.Press(Tab(0), "FAQButton");
            // The FAQ press asks first; OnGoodButton accepts, and only then is the help page
            // opened.
            UIScreenManager.Instance.GetActiveScreenComponent<UISimplePopup>().OnGoodButton();
            Assert.Equal("https://helpdesk.example/support/home", URLController.Opened.Last());
            GameRun.Press(Tab(0), "AboutButton");
            run.Run(0.5f);
            UIFAQScreen about = UIScreenManager.Instance.GetActiveScreenComponent<UIFAQScreen>();
            Assert.Contains("pickaxe", about.mainText.text);
            GameRun.Press(about.transform, "FeedbackButton");
            Assert.Equal(GameData.FeedbackURL(), URLController.Opened.Last());
            GameRun.Press(about.transform, "ContactButton");
            Assert.Equal(GameData.SupportURL(), URLController.Opened.Last());
            GameRun.Press(about.transform, "RateButton");
            Assert.Equal(GameData.GoogleRateURL, URLController.Opened.Last());
            // Quitting lets the game keep the changed settings in the data path for SettingsKept.
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }

    private static void SettingsKept(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            // No Begin here. The second launch only runs a second and expects every setting to
            // come back from the data path.
            run.Run(1f);
            Assert.False(GameData.audioEnabled);
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Equal(1, QualitySettings.Level);
            Assert.True(GameData.vibrateEnabled && GameData.shadowsEnabled);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void SharingAndRatingAndARefusedFacebookLogin()
    {
        string dataPath = Start.NewDataPath();
        Start.Launch(typeof(SocialTests), nameof(ShareAndRate), dataPath);
        Start.Launch(typeof(SocialTests), nameof(RatedStaysRated), dataPath);
    }

    private static void ShareAndRate(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            run.Run(2f);
            // Facebook: the login for posting is refused, and nothing else happens.
            double picks = GameData.currentPicks;
            OpenShare(run);
            // Button 0 of the three share choices goes to Facebook. Only publish_actions is
            // requested, and once it is refused the popup closes back to Main.
            PopupButton(0, 3);
            Assert.Equal(new[] { "publish_actions" }, FB.LoginRequests.Single());
            Assert.Null(ResourceManager.PopupViewController.CurrentPopupType());
            Assert.Equal("Main", UIScreenManager.Instance.GetActiveScreenName());
            Assert.Equal(picks, GameData.currentPicks, 3);

            // The share sheet: a screenshot file handed to the native share, and thanks.
            string[] before = Directory.GetFiles(Application.temporaryCachePath, "*.png");
            // The PNG files already in the cache are listed first, so Except picks out the one
            // screenshot this share writes.
            OpenShare(run);
            PopupButton(2, 3);
            run.Run(0.5f);
            // A PNG of the screen's size.
            byte[] png = File.ReadAllBytes(Directory.GetFiles(Application.temporaryCachePath, "*.png").Except(before).Single());
            // The width and height are read from the IHDR chunk as big-endian 32-bit integers at
            // byte offsets 16 and 20, and IEND is expected as the type of the last chunk, eight
            // bytes from the end.
            Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
            Assert.Equal("IHDR", System.Text.Encoding.ASCII.GetString(png, 12, 4));
            Assert.Equal(Screen.width, System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)));
            Assert.Equal(Screen.height, System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));
            Assert.Equal("IEND", System.Text.Encoding.ASCII.GetString(png, png.Length - 8, 4));
            Assert.Contains(AndroidJNI.Calls, c => c.StartsWith("Call com.unity3d.player.NativeSharePlugin.share("));
            // One share_init event per share path, in order: the Facebook path first, then Other
            // from button 2.
            Assert.Equal(new[] { "Facebook", "Other" }, FbEvents("share_init").Select(p => p["fb_content_id"]));
            Assert.Equal("UI_POPUP/SHARE_THANKS", UIScreenManager.Instance.GetActiveScreenComponent<UISimplePopup>().messageText.text);
            GameRun.Dismiss();

            // After enough play (a biome) the third biome switch asks for a rating: yes, rate.
            GameData.biomesUnlocked[(int)Biomes.Desert] = true;
            RateChecks(run);
            Assert.Equal(typeof(RatePopup), ResourceManager.PopupViewController.CurrentPopupType());
            // The first of two buttons is pressed twice, once for each step of the rate popup. The
            // flow ends with the rate URL opened, RateStatus at HasRated and a single rate event.
            PopupButton(0, 2);
            PopupButton(0, 2);
            Assert.Null(ResourceManager.PopupViewController.CurrentPopupType());
            Assert.Equal(GameData.GoogleRateURL, URLController.Opened.Last());
            Assert.Equal(Struts.RatePopUp.HasRated, GameData.RateStatus);
            Assert.Equal("HasRated", FbEvents("fb_mobile_rate").Single()["fb_content_id"]);
            PlayerLoop.Quit();
            Assert.Empty(run.Errors);
        }
    }

    private static void RatedStaysRated(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(1f);
            // HasRated is read back from the first launch's data, and the same three switches then
            // bring no popup.
            Assert.Equal(Struts.RatePopUp.HasRated, GameData.RateStatus);
            RateChecks(run);
            Assert.Null(ResourceManager.PopupViewController.CurrentPopupType());
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void NotificationsAreScheduledOnPauseWhenEnabledAndClearedOnResume()
    {
        Start.Launch(typeof(SocialTests), nameof(Notifications), Start.NewDataPath());
    }

    private static void Notifications(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            // An iron chest with a running timer and a drill on cooldown give the pause something
            // to remind about once the switches are on.
            Assert.True(ChestController.instance.TryAddChest(ChestSize.iron));
            ChestData chest = Array.Find(ChestController.instance.chests, c => c.chestSize == ChestSize.iron);
            chest.StartChestTimer();
            Ability drill = AbilityController.AbilityCollection[AbilityType.Drill];
            drill.UnlockAbility();
            AbilityController.EquipAbility(AbilityType.Drill, AbilityType.None);
            // The drill is activated by its slot index in AbilitiesEquipped. Running past its
            // duration leaves it OnCoolDown.
            AbilityController.ActivateAbility(Array.IndexOf(AbilityController.AbilitiesEquipped, drill));
            run.Run(drill.Duration + 1f);
            Assert.Equal(Ability.AbilityState.OnCoolDown, drill.CurrentAbilityState);

            // Off: only the reminders for staying away.
            PlayerLoop.SendApplicationPause(true);
            // With the chest and ability switches still off, the pause schedules 5 notifications.
            Assert.Equal(5, AndroidNotifications.Scheduled.Count);
            PlayerLoop.SendApplicationPause(false);
            run.Run(2f);

            GameRun.Press(Tab(1), "IdleProductionNotifButton");
            GameRun.Press(Tab(1), "AbilityNotifButton");
            // Pressing the two switches also records that push permission was requested.
            Assert.True(GameData.chestNotifEnabled && GameData.abilityNotifEnabled && GameData.pushNotifPermRequested);
            PlayerLoop.SendApplicationPause(true);
            Notification chestReady = AndroidNotifications.Scheduled.Single(n => n.Body.EndsWith("is ready to open!"));
            // The chest reminder fires at its remaining time plus about 15 seconds. With 600
            // seconds left, the delay has to fall between 614000 and 616000 ms, which allows a
            // second either way.
            Assert.InRange(chestReady.DelayMilliseconds, (chest.remainDurationSeconds + 14) * 1000L, (chest.remainDurationSeconds + 16) * 1000L);
            Notification ability = AndroidNotifications.Scheduled.Single(n => n.Body.StartsWith("Ability cooldowns refreshed!"));
            // The ability reminder has no tolerance: exactly the cooldown plus 15 seconds, in
            // milliseconds.
            Assert.Equal((drill.CoolDown + 15) * 1000L, ability.DelayMilliseconds);

            // The resume clears notifications exactly once, counted from the value before it, and
            // leaves nothing scheduled.
            int cleared = AndroidNotifications.ClearAllCount;
            PlayerLoop.SendApplicationPause(false);
            Assert.Equal(cleared + 1, AndroidNotifications.ClearAllCount);
            Assert.Empty(AndroidNotifications.Scheduled);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void AnAchievementIsMarkedAndReportedOnceWhenSignedIn()
    {
        Start.Launch(typeof(SocialTests), nameof(AchievementsEarned), Start.NewDataPath());
    }

    private static void AchievementsEarned(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            run.Run(1f);
            // Signed out: unlocking the desert marks it, tells the player, reports nothing.
            UnlockDesert(run);
            Assert.True(GameData.achievementsEarned[(int)Achievements.AcIds.DesertUnlock]);
            Assert.Equal(typeof(FlybyPopup), ResourceManager.PopupViewController.CurrentPopupType());
            // Nothing reaches Social while signed out, though the achievement is marked and a
            // FlybyPopup tells the player.
            Assert.Empty(Social.ReportedProgress);

            // Once the first tutorials are done, a resume asks once whether to sign in: not now.
            for (int i = 0; i <= (int)TutorialType.FTE5_ability; i++)
            {
                GameData.tutorialsCompleted[i] = true;
            }
            Resume(run);
            UISimplePopup prompt = UIScreenManager.Instance.GetActiveScreenComponent<UISimplePopup>();
            Assert.Equal("UI_POPUP/ACHIEVEMENT_SIGNIN_TITLE", prompt.titleText.text);
            prompt.OnCancelButton();
            // A second resume after Cancel shows no prompt and stays on Main.
            Resume(run);
            Assert.Equal("Main", UIScreenManager.Instance.GetActiveScreenName());

            // The achievements button, with this platform's image, signs in: refused, then granted.
            GameRun.Press(Tab(0), "AchievementsButton");
            run.Run(0.2f);
            Assert.Equal(Achievements.AchievementState.NotLoaded, Achievements.AState);
            Assert.Equal("UI_POPUP/ACHIEVEMENT_LOGIN_TITLE", UIScreenManager.Instance.GetActiveScreenComponent<UISimplePopup>().titleText.text);
            GameRun.Dismiss();
            Transform social = Tab(0);
            run.Run(0.1f);
            // Once the refused login is dismissed, the button shows this platform's achievements
            // sprite.
            Assert.Equal("Textures/GUI/achieve-gplay", social.Find("AchievementsButton").GetComponent<Image>().sprite.name);
            // With LoginGranted set, the next press signs in, opens the achievements UI once and
            // sets UserAchievementAuth.
            Social.LoginGranted = true;
            GameRun.Press(Tab(0), "AchievementsButton");
            run.Run(0.2f);
            Assert.Equal(1, Social.AchievementsUIShown);
            Assert.True(GameData.UserAchievementAuth);

            // The pending one is reported by the minute check, a new one at once; each only once.
            run.Run(61f);
            Assert.Equal(("DesertUnlock", 100.0), Social.ReportedProgress.Single());
            Assert.True(GameData.GachievementsEarned[(int)Achievements.AcIds.DesertUnlock]);
            // Opening a chest earns FirstChest, which is reported at once as the last entry.
            ChestController.instance.StartChestOpen(ChestSize.iron);
            Assert.Equal("FirstChest", Social.ReportedProgress.Last().Id);
            // Firing the desert unlock again and running two more minutes still leaves only 2
            // reports, so neither achievement is sent twice.
            Achievements.EventBiomeUnlock(Biomes.Desert);
            run.Run(121f);
            Assert.Equal(2, Social.ReportedProgress.Count);
            Assert.Empty(run.Errors);
        }
    }

    private static void Resume(GameRun p_run)
    {
        // A pause followed at once by a resume, then two seconds for whatever the resume starts.
        PlayerLoop.SendApplicationPause(true);
        PlayerLoop.SendApplicationPause(false);
        p_run.Run(2f);
    }

    [Fact]
    public void WithNoAdReadyTheAdButtonsSaySoAndGrantNothing()
    {
        Start.Launch(typeof(SocialTests), nameof(NoAds), Start.NewDataPath());
    }

    private static void NoAds(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            UIFurnaceTab furnace = GameRun.Page<UIFurnaceTab>("InventoryMenu", 3);
            run.Run(0.5f);
            // With no ad ready, the furnace boost shows the unavailable popup, grants no boost and
            // leaves the click blocker off.
            GameRun.Press(furnace.transform, "BoostButton");
            Assert.Equal("UI_POPUP/AD_UNAVAILABLE_TITLE", UIScreenManager.Instance.GetActiveScreenComponent<UISimplePopup>().titleText.text);
            Assert.False(FurnaceController.Instance.FurnaceAdBoosted);
            Assert.False(UIScreenManager.Instance.clickBlocker.activeSelf);
            GameRun.Dismiss();

            // The free chest's doubler: the chest stays ready, unopened.
            ChestController.instance.UpdateTimersFromResume(UnbiasedTime.Instance.UtcNow().AddDays(-1));
            // The chest timers were moved to a resume a day back, so the first widget flagged
            // isFreeChest is expected to be Ready.
            UIChestWidget free = GameRun.Page<UIChestStoreTab>("ChestScreen", 0).chestWidgets.First(w => w.isFreeChest);
            run.Run(1.5f);
            int opened = RecordsController.GetIntRecord(Record.ChestsOpened);
            GameRun.Press(free.transform, "TapButton");
            // Accepting the doubler needs an ad, which is unavailable, so no chest is opened and
            // the free chest stays Ready.
            UIScreenManager.Instance.GetActiveScreenComponent<UISimplePopup>().OnGoodButton();
            Assert.Equal("UI_POPUP/AD_UNAVAILABLE_TITLE", UIScreenManager.Instance.GetActiveScreenComponent<UISimplePopup>().titleText.text);
            Assert.Equal(opened, RecordsController.GetIntRecord(Record.ChestsOpened));
            Assert.Equal(ChestData.ChestState.Ready, ChestController.instance.freeChests[0].chestState);
            GameRun.Dismiss();

            PluginController.ShowOfferwall();
            Assert.Equal("UI_POPUP/OFFERWALL_UNAVAILABLE_TITLE", UIScreenManager.Instance.GetActiveScreenComponent<UISimplePopup>().titleText.text);
            // The offerwall is refused as well, without any show call reaching IronSource.
            Assert.DoesNotContain(IronSource.Calls, c => c.StartsWith("show"));
            run.Run(0.1f);
            // Each failed ad placement is logged once under ad_failed, in the order the buttons
            // were pressed.
            Assert.Equal(new[] { "FurnaceBoost", "ChestIncreaser" }, FbEvents("ad_failed").Select(p => p["fb_content_id"]));
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void TheLoggedEventsReachTheAnalyticsServices()
    {
        Start.Launch(typeof(SocialTests), nameof(AnalyticsEvents), Start.NewDataPath());
    }

    private static void AnalyticsEvents(string p_dataPath)
    {
        // VersionCheck is registered before the run to throw, so the start-up check fails and the
        // game logs an error event beginning PFVersionCheck-Error:.
        PlayFab.PlayFabBackend.RegisterCloudScript("VersionCheck", p => throw new InvalidOperationException("down"));
        using (var run = new GameRun(p_dataPath))
        {
            run.Run(5f);
            Assert.True(Kochava.Tracker.Initialized);
            Assert.NotNull(Amplitude.ApiKey);
            Assert.Contains(FbEvents("error"), p => ((string)p["fb_content_id"]).StartsWith("PFVersionCheck-Error:"));

            // A pick milestone, on the half-minute check.
            GameData.EarnPicks(5000);
            // Current and lifetime picks both rise by 5000 before the 31-second run that covers
            // the half-minute milestone check.
            RecordsController.AddToRecord(Record.LifetimePicks, 5000);
            run.Run(31f);
            Assert.Contains(FbEvents("fb_mobile_achievement_unlocked"), p => (string)p["fb_content_id"] == "GETTHEBALL");

            UnlockDesert(run);
            // The desert is the first biome reached, so its event carries level 1 and content type
            // biome.
            var biome = FbEvents("fb_mobile_level_achieved").Single();
            Assert.Equal("Desert", biome["fb_content_id"]);
            Assert.Equal("1", biome["fb_level"]);
            Assert.Equal("biome", biome["fb_content_type"]);

            // Purchase is called directly rather than from the store page, and the checkout event
            // still names the market location.
            IAPController.Purchase(Struts.IAP.RunicSmall);
            run.Run(1f);
            var checkout = FbEvents("fb_mobile_initiated_checkout").Single();
            Assert.Equal("RunicSmall", checkout["fb_content_id"]);
            Assert.Equal("market", checkout["location"]);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void TheDebugMenusRunTheirActions()
    {
        Start.Launch(typeof(SocialTests), nameof(DebugMenus), Start.NewDataPath());
    }

    private static void DebugMenus(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            run.Run(1f);
            // Hidden until a tap with three fingers.
            double picks = GameData.currentPicks;
            // Before the three-finger touch the grid is hidden, so this tap changes nothing, as
            // the unchanged picks show.
            GuiButton(2);
            Assert.Equal(picks, GameData.currentPicks, 3);
            // touchCount is 3 for a single 0.1-second run and then reset, which is enough to
            // reveal the GUITest grid.
            Input.touchCount = 3;
            run.Run(0.1f);
            Input.touchCount = 0;
            GuiButton(2);
            GuiButton(0);
            Assert.True(GameData.currentPicks >= picks + 10000);
            GuiButton(18);

            // Counts the chest slots that are not Empty, so the menu action below is expected to
            // fill exactly one more.
            int chests = ChestController.instance.chests.Count(c => c.chestState != ChestData.ChestState.Empty);
            GuiButton(8);
            GuiButton(0);
            Assert.Equal(chests + 1, ChestController.instance.chests.Count(c => c.chestState != ChestData.ChestState.Empty));
            GuiButton(18);

            GuiButton(10);
            GuiButton(1);
            Assert.True(GameData.biomesUnlocked[(int)Biomes.Desert]);
            GuiButton(13);
            run.Run(3f);
            Assert.Equal(Biomes.Wasteland, BiomeController.CurrentBiome.biomeLocation);
            GuiButton(18);

            // Saved to the copy buffer, changed, loaded back.
            GuiButton(7);
            GuiButton(1);
            Assert.NotEmpty(GUIUtility.systemCopyBuffer);
            picks = GameData.currentPicks;
            GameData.EarnPicks(123456);
            GuiButton(0);
            run.Run(3f);
            Assert.Equal(picks, GameData.currentPicks, 0);
            GuiButton(18);

            GuiButton(9);
            GuiButton(2);
            Assert.True(MobControllerNew.IsMobActive());

            // The uGUI debug menu, which its Awake keeps hidden: its button called as the editor would.
            Transform menu = GameObject.Find("UIDebugMenu").GetComponent<UIDebugMenu>().menuRoot.transform;
            int opened = RecordsController.GetIntRecord(Record.ChestsOpened);
            menu.Find("OpenPumpkinChest").GetComponent<Button>().onClick.Invoke();
            Assert.Equal(opened + 1, RecordsController.GetIntRecord(Record.ChestsOpened));

            // Reset, from the test menu.
            RightClick();
            GuiButton(18);
            GuiButton(6);
            run.Run(5f);
            Assert.Equal(0, GameData.currentPicks, 3);
            Assert.False(GameData.biomesUnlocked[(int)Biomes.Desert]);
            Assert.Equal(Biomes.Plain, BiomeController.CurrentBiome.biomeLocation);
            Assert.Empty(run.Errors);
        }
    }

    private static void UnlockDesert(GameRun p_run)
    {
        // Exactly the desert's balance cost is added, in its own block type, before the unlock
        // popup is shown.
        ItemCost cost = GameBalance.gameBalance.BiomeCost[Biomes.Desert];
        GameData.AddBlockToInventory(cost.currencyBlock, cost.cost);
        ResourceManager.PopupViewController.ShowPopup(new BiomePopup(Biomes.Desert));
        p_run.Run(0.5f);
        // The unlock button: centred, under the title (BiomePopup's layout).
        float h = Screen.height;
        // The y is 0.325 of the height plus 0.35 of it times 0.425, the sum of the row fractions
        // above the button. On a 1920-pixel-high screen: 624 + 672 × 0.425 = 909.6.
        GameRun.Tap(new Vector2(Screen.width / 2f, h * (0.325f + 0.35f * (0.05f + 0.15f + 0.05f + 0.175f))));
        Assert.True(GameData.biomesUnlocked[(int)Biomes.Desert]);
    }

    private static void OpenShare(GameRun p_run)
    {
        GameRun.Press(Tab(0), "ShareButton");
        p_run.Run(0.5f);
        Assert.Equal(typeof(SharePopup), ResourceManager.PopupViewController.CurrentPopupType());
    }

    private static void RateChecks(GameRun p_run)
    {
        // Desert, Plain, Desert: three switches through BiomeTests' map button, with two seconds
        // after each.
        foreach (Biomes biome in new[] { Biomes.Desert, Biomes.Plain, Biomes.Desert })
        {
            BiomeTests.ClickMapButton(biome);
            p_run.Run(2f);
        }
    }

    /// <summary>
    /// A tab of the social screen (0 social, 1 settings), shown.
    /// </summary>
    private static Transform Tab(int p_index)
    {
        return GameRun.Page<Transform>("SocialScreen", p_index);
    }
    private static System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> FbEvents(string p_name)
    {
        // Parameters of every recorded Facebook app event with that name, in the order logged; the
        // list is empty when there are none.
        return FB.AppEvents.Where(e => e.Name == p_name).Select(e => e.Parameters).ToList();
    }

    /// <summary>
    /// Button p_index of p_count in a ChoicePopup's row (its layout on the screen).
    /// </summary>
    private static void PopupButton(int p_index, int p_count)
    {
        // The row spans 0.8 of the width from 0.1 in, with margins of 0.35 × 0.05 of the height.
        // On 1080 × 1920 with p_count 3 and p_index 2: margin 33.6, width (864 − 134.4) / 3 =
        // 243.2, x = 108 + 33.6 + 2 × 276.8 + 121.6 = 816.8, y = 1920 × 0.6225 = 1195.2.
        float w = Screen.width;
        float h = Screen.height;
        float margin = h * 0.35f * 0.05f;
        float width = (w * 0.8f - margin * (p_count + 1)) / p_count;
        float x = w * 0.1f + margin + p_index * (width + margin) + width / 2f;
        GameRun.Tap(new Vector2(x, h * (0.325f + 0.35f * 0.85f)));
    }

    /// <summary>
    /// Button p_index of GUITest's grid: columns of six from the top left, 18 below them.
    /// </summary>
    private static void GuiButton(int p_index)
    {
        // Integer division gives the column and the remainder the row. On 1080 × 1920, index 8 is
        // column 1, row 2: corner (21.6 + 297.6, 326.4 + 345.6) = (319.2, 672), tapped at (448.8,
        // 739.2). Index 18 is centred instead: corner (410.4, 1363.2), tapped at (540, 1430.4).
        float w = Screen.width;
        float h = Screen.height;
        Vector2 size = new Vector2(w * 0.24f, h * 0.07f);
        float step = h * 0.02f;
        Vector2 corner = p_index == 18 ? new Vector2(w / 2f - size.x / 2f, h * 0.8f - size.y - step)
            : new Vector2(w * 0.02f + p_index / 6 * (size.x + step), h * 0.17f + p_index % 6 * (size.y + step));
        GameRun.Tap(corner + size / 2f);
    }

    private static void RightClick()
    {
        // Taps the centre of the screen, passing 1 as Tap's second argument.
        GameRun.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f), 1);
    }
}
