/*
 * Draws an in-game test menu with Unity's immediate-mode GUI and wires each button to a game
 * system so states can be forced by hand. On each OnGUI pass the component either calls the
 * current page held in ActiveUIMenu or, while the menu is hidden, watches for the reveal gesture
 * and draws a hint. Each page is a method that calls TutButton with fixed slot indices: 0–17 form
 * a 3x6 grid and 18 is a lone Back or Hide button. SwitchMenu swaps the page and clears cached
 * label styles, and CalcGUILocations builds the slot rectangles at Start and again on every
 * ScreenRescaled event. Coroutines drive the timed parts: repeated block hits, delayed popups and
 * screenshots. The save tests move the save object as Base64-encoded UTF-8 JSON, either through
 * the system clipboard or through PlayFab user data under one key.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using PlayFab;
using PlayFab.ClientModels;
using Newtonsoft.Json;
using MiniJSON;
using UnityEngine.Purchasing;
using Facebook.Unity;
using M8;
using static Struts;
using Fentetix;

/// <summary>
/// MonoBehaviour holding the menu layout and state. Pages are private methods redrawn from scratch
/// on every OnGUI pass, so a page has no state of its own beyond what these fields keep.
/// </summary>
public class GUITest : MonoBehaviour
{
    #region Config
    /// <summary>
    /// Read in OnGUI whenever hidefps is false, so it has to be assigned in the inspector for the
    /// FPS label to draw.
    /// </summary>
    public HUDFPS fpsScript;

    [SerializeField] private bool PUBLIC_BETA_BUILD;
    private Rect FPSlocation;
    private GUIStyle FPStextStyle;
    /// <summary>
    /// Only takeScreenshot changes this. It hides the FPS label for the capture frame and then
    /// shows it again.
    /// </summary>
    private bool hidefps;
    /// <summary>
    /// Toggled by BlockBreakCycleWrapper and checked by cycleBreak on every loop, so clearing it
    /// also ends a running loop at its next check.
    /// </summary>
    private bool blockBreakCycle = false;

    /// <summary>
    /// Starts true, so the menu begins hidden and only the hint label shows until the player
    /// right-clicks or touches with three fingers.
    /// </summary>
    private bool hidebuttons = true;
    /// <summary>
    /// -1 means no test date has been chosen yet. Both daily reward tests share this value, so a
    /// press of either one moves the same date forward.
    /// </summary>
    private long rewardUnix = -1;

    /// <summary>
    /// Static, so one value is shared by every instance. ResetGame clears it, and DebugMenu draws
    /// the reset button disabled while it is false.
    /// </summary>
    public static bool resetGameEnabled = true;

    /// <summary>
    /// Slot rectangles for indices 0–17 of the grid plus slot 18. Rebuilt as a whole by
    /// CalcGUILocations.
    /// </summary>
    private Rect[] buttonLocations;
    /// <summary>
    /// Per-slot label styles that TutButton builds lazily; a null entry means not yet built.
    /// SwitchMenu and CalcGUILocations replace the whole array so that font sizes are fitted again.
    /// </summary>
    private GUIStyle[] buttonStyles;

    private Rect bugLocRect;
    private Texture2D bugTexture;

    private Rect tutRect;
    private GUIStyle tutText;
    private string tutorialString;

    /// <summary>
    /// Current page, called by OnGUI on each pass while the menu is shown. Set to DebugMenu in
    /// Start and afterwards changed only through SwitchMenu.
    /// </summary>
    private Action ActiveUIMenu;

    private AndroidJavaObject currentActivity;
    #endregion

    /// <summary>
    /// Shared with the static AutoTestChangeBiome. CycleAllBlocks sets it, AutoTestHitBlock loops
    /// while it holds, and reaching Moon clears it.
    /// </summary>
    public static bool IsTesting = false;
    public static int BlockCounterTracker = 0;

    /// <summary>
    /// Logs a set of UI and game state checks in one press, then opens a two-button popup. The IS
    /// DEFAULT line prints the negation of isDefaultGUI, so true there means the main GUI is not in
    /// its default state.
    /// </summary>
    private void testFunc()
    {
        Debug.Log("IS MOB ACTIVE " + MobControllerNew.IsMobActive());
        Debug.Log("REWARD ACTIVE " + UIReturnRewardScreen.RewardGUIActive);
        Debug.Log("DREWARD ACTIVE " + DailyRewardsGUI.DailyRewardActive);
        Debug.Log("EGG ACTIVE " + UIFestiveEggPopup.EggsShown);
        Debug.Log("IS DEFAULT " + !ResourceManager.mainGUI.isDefaultGUI());
        Debug.Log("POPUP ACTIVE " + ResourceManager.PopupViewController.PopupActive());
        Debug.Log("TUTORIAL ACTIVE " + TutorialController.IsTutorialEnabled(TutorialType.FTE4_chest));
        Debug.Log("NONACTIVE ROOT ACTIVE " + UIScreenManager.Instance.HasActiveNonRootScreen());

        UISimplePopup.CreatePopup_TwoButton("UI_POPUP/ARTIFACT_TRASH_TITLE", "UI_POPUP/ARTIFACT_TRASH_BODY", false, null);
    }

    void Update()
    {
        // Space starts the same screenshot coroutine as the More page button. It works at any
        // time, including while the menu is hidden.
        if (Input.GetKeyDown(KeyCode.Space))
            StartCoroutine(takeScreenshot());
    }

    void OnGUI()
    {
        // OnGUI can run several times per frame for layout and repaint events, so every label and
        // button is redrawn from the fields on each pass.
        if (!hidefps)
            GUI.Label(FPSlocation, fpsScript.fps.ToString("F0"), FPStextStyle);
        // The reveal check runs only while the menu is hidden. A right-click press or exactly
        // three touches shows the menu; otherwise the hint label is drawn. The hint never draws
        // while the menu is visible.
        if (!hidebuttons)
            ActiveUIMenu();
        else if (Input.GetMouseButtonDown(1) || Input.touchCount == 3)
            hidebuttons = false;
        else
            GUI.Label(tutRect, tutorialString, tutText);
    }

    void Start()
    {
        var encryptscript = new EncryptPrefs();
        string serializedData = JsonConvert.SerializeObject(encryptscript);

        // Start opens on the root page. Because hidebuttons starts true, that page is first drawn
        // only after the reveal gesture.
        ActiveUIMenu = DebugMenu;

        bugTexture = (Texture2D)Resources.Load("Textures/GUI/bug");

        // Must run before the menu is ever drawn, since TutButton indexes into the buttonLocations
        // and buttonStyles arrays this call creates.
        CalcGUILocations();
        // Keeps the slots matched to the screen after each ScreenRescaled event. Each call
        // rebuilds both arrays, which also drops all cached styles.
        GUIextensions.ScreenRescaled += CalcGUILocations;
    }

    /// <summary>
    /// Works out every rectangle and font size from the current Screen size. In landscape the left
    /// 40% of the width counts as the game area, and the menu, hint and slot 18 go into the
    /// remaining 60%; in portrait the whole screen is used.
    /// </summary>
    void CalcGUILocations()
    {
        Rect safeArea = GUIextensions.IsLandscape ?
            new Rect(0, 0, Screen.width * 0.4f, Screen.height):
            new Rect(0, 0, Screen.width, Screen.height);
        // Both the width and the height come from safeArea.width, so the rectangle is square.
        bugLocRect = new Rect(safeArea.width * 0.08f, safeArea.height * 0.07f, safeArea.width * 0.13f, safeArea.width * 0.13f);

        // The rect is 1x1, and its style centres the text and lets it overflow, so the hint is
        // centred on this point. In landscape that is the middle of the right-hand area, e.g. 768
        // + (1920 - 768) / 2 = 1344 on a 1920x1080 screen; in portrait it is the screen centre.
        tutRect = new Rect((GUIextensions.IsLandscape ? safeArea.xMax : safeArea.width / 2f) + (Screen.width - safeArea.width) / 2f,
            GUIextensions.IsLandscape ? Screen.height * 0.9f : Screen.height * 0.85f, 1, 1);

        tutText = new GUIStyle(GUIUtil.baseTextStyle);
        // Font sizes scale linearly with screen height against a base of 1137. A 1920-high
        // portrait screen gives 1920 / 1137 * 20 ≈ 33.8, which is truncated to 33.
        tutText.fontSize = (int)(Screen.height / 1137f * (GUIextensions.IsLandscape ? 24 : 20));
        tutText.alignment = TextAnchor.MiddleCenter;
        tutText.clipping = TextClipping.Overflow;
        tutorialString = Application.isEditor ? "Right Click to bring back Test Menu" : "Tap with three fingers to bring back Test Menu";

        // The rect starts at 90% of the width and is 10% wide, and the text is right-aligned, so
        // the FPS number ends at the right screen edge.
        FPSlocation = new Rect(Screen.width * 0.9f, Screen.height * 0.15f, Screen.width * 0.1f, Screen.width * 0.05f);
        FPStextStyle = new GUIStyle();
        FPStextStyle.alignment = TextAnchor.MiddleRight;
        FPStextStyle.fontSize = (int)(Screen.height / 1137f * 26f);

        // Each button takes 24% of the menu area's width. On a 1080x1920 portrait screen that
        // gives a width of 259.2, a height of 134.4 and a margin of 38.4.
        float buttonWidth = GUIextensions.IsLandscape ? (Screen.width - safeArea.width) * 0.24f : Screen.width * 0.24f;
        float buttonHeight = Screen.height * 0.07f;
        float buttonMargin = Screen.height * 0.02f;

        // In landscape the grid starts 2% of the menu area's width past the game area, e.g. 768 +
        // 1152 * 0.02 = 791.04 on 1920x1080; in portrait it starts at 2% of the screen width.
        float buttonStartX = GUIextensions.IsLandscape ? safeArea.xMax + (Screen.width - safeArea.width) * 0.02f : Screen.width * 0.02f;

        float buttonStartY = Screen.height * 0.17f;

        int totalColumns = 3;
        int totalRows = 6;
        
        // The array has one slot more than the 3x6 grid. Index 18 (totalColumns * totalRows) is the extra
        // Back/Hide button, placed on its own below the grid.
        buttonLocations = new Rect[totalColumns * totalRows + 1];
        buttonStyles = new GUIStyle[totalColumns * totalRows + 1];

        for (int col = 0; col < totalColumns; col++)
        {
            for (int row = 0; row < totalRows; row++)
            {
                // The index is col * totalRows + row, so indices run down each column first: 0–5
                // are the first column from top to bottom, 6–11 the second and 12–17 the third.
                buttonLocations[col * totalRows + row] = new Rect(buttonStartX, 
                    buttonStartY, 
                    buttonWidth, 
                    buttonHeight);
                // The margin comes from the screen height, not the width, so vertical and
                // horizontal gaps are equal in pixels.
                buttonStartY += buttonHeight + buttonMargin;
            }
            // Goes back to the top row and moves one column right. In the portrait example the
            // second column starts at 21.6 + 259.2 + 38.4 = 319.2.
            buttonStartY = Screen.height * 0.17f;
            buttonStartX += buttonWidth + buttonMargin;
        }

        // Slot 18 is centred horizontally in the menu area. In portrait it is raised one button
        // height plus a margin above 80% of the height, e.g. 1536 - 134.4 - 38.4 = 1363.2 on a
        // 1920-high screen.
        buttonLocations[totalColumns * totalRows] = GUIextensions.IsLandscape ? 
            new Rect(safeArea.xMax + (Screen.width - safeArea.width) / 2f - buttonWidth / 2f, 
                Screen.height * 0.8f, 
                buttonWidth, 
                buttonHeight) :
            new Rect(Screen.width / 2f - buttonWidth / 2f, Screen.height * 0.8f - buttonHeight - buttonMargin, 
                buttonWidth, 
                buttonHeight);
    }

    /// <summary>
    /// helper func to create a tutorial button with a given text that runs a callback, and automatically
    /// updates its styling
    /// </summary>
    /// <param name="index">the index of the button in the menu, and its array of styles and locations</param>
    /// <param name="text">the text that the button should display</param>
    /// <param name="callback">the function to be invoked when the button is pressed</param>
    void TutButton(int index, string text, Action callback)
    {
        // The style is built once per slot, and its font size is fitted to the text passed on that
        // first draw, within 90% of the button width. Later draws at the same slot reuse it even
        // if the text changes, until SwitchMenu or CalcGUILocations replaces the array.
        if (buttonStyles[index] == null)
        {
            buttonStyles[index] = new GUIStyle();
            buttonStyles[index].alignment = TextAnchor.MiddleCenter;
            buttonStyles[index].normal.textColor = Color.white;
            buttonStyles[index].fontSize = GUIUtil.FontSizeCalc(buttonStyles[index], text, new Vector2(buttonLocations[index].width * 0.9f, buttonLocations[index].height));
        }
        // The button is drawn with empty text and the label is drawn over it with the cached
        // style. The default button skin supplies the background and the click, while the text
        // uses the fitted size. The callback runs inside OnGUI, in the event where the click
        // registers.
        if (GUI.Button(buttonLocations[index], string.Empty))
            callback();
        if (buttonStyles[index] != null)
            GUI.Label(buttonLocations[index], text, buttonStyles[index]);
    }

    void SwitchMenu(Action newMenu)
    {
        // A fresh array is needed because pages put different text at the same slots; keeping the
        // old styles would keep font sizes fitted to the previous page's labels. The new page is
        // first drawn on the next OnGUI pass.
        buttonStyles = new GUIStyle[buttonLocations.Length];
        ActiveUIMenu = newMenu;
    }

    /// <summary>
    /// Root page. Slots 0–17 fill the grid and slot 18 hides the menu; sub-pages come back here
    /// through their slot 18 Back button.
    /// </summary>
    void DebugMenu()
    {
        TutButton(0, "RandData", RandData);
        TutButton(1, "Ability Menu", () => SwitchMenu(AbilityDebugMenu));
        TutButton(2, "Picks Menu", () => SwitchMenu(PicksDebugMenu));
        TutButton(3, "Pickaxe Menu", () => SwitchMenu(PickaxeDebugMenu));
        TutButton(4, "Popup Menu", () => SwitchMenu(PopupDebugMenu));
        TutButton(5, "Tutorial Menu", () => SwitchMenu(TutorialDebugMenu));

        if (!resetGameEnabled)
        {
            // GUI.enabled is set back to true straight after the disabled button, so the buttons
            // drawn after it stay clickable.
            GUI.enabled = false;
            TutButton(6, "ResetGame", ResetGame);
            GUI.enabled = true;
        }
        else
            TutButton(6, "ResetGame", ResetGame);

        TutButton(7, "Save Menu", () => SwitchMenu(SaveDebugMenu));
        TutButton(8, "Chest Menu", () => SwitchMenu(ChestDebugMenu));
        TutButton(9, "Mob Menu", () => SwitchMenu(MobDebugMenu));
        TutButton(10, "Biome Menu", () => SwitchMenu(BiomeMenu));
        TutButton(11, "Prestige Menu", () => SwitchMenu(PrestigeDebugMenu));
        TutButton(12, "TestFunc", testFunc);
        TutButton(13, "BreakCycle", BlockBreakCycleWrapper);
        TutButton(14, "GameBalance", () => SwitchMenu(GameBalanceMenu));
        TutButton(15, "Test Menu", () => SwitchMenu(AutoTestsMenu));
        TutButton(16, "Events", () => SwitchMenu(EventMenu));
        TutButton(17, "More Menu", () => SwitchMenu(MoreMenu));
        // Hiding only sets hidebuttons and leaves ActiveUIMenu as it is, so the menu reopens on
        // this same page.
        TutButton(18, "Hide Test", () => hidebuttons = true);
    }

    void SyncMenu()
    {
        TutButton(0, "Start Sync", DeviceSync.FBLoginForSync);
        // Reached from MoreMenu, but its Back button returns to the root page rather than to
        // MoreMenu.
        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void TutorialDebugMenu()
    {
        // The argument is the completed flag written to every tutorial, so Enable passes false and
        // Disable passes true.
        TutButton(0, "Enable Tutorials", () => tutorialToggle(false));
        TutButton(1, "Disable Tutorials", () => tutorialToggle(true));
        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void AbilityDebugMenu()
    {
        // Each ability sub-page offers the same Unlock, Upgrade and Equip actions for one
        // AbilityType, and its Back button returns here rather than to the root page.
        TutButton(0, "Crit Potion", () => SwitchMenu(CritPotionDebugMenu));
        TutButton(1, "Enchant", () => SwitchMenu(EnchantmentSpellDebugMenu));
        TutButton(2, "TNT", () => SwitchMenu(TNTDebugMenu));
        TutButton(3, "Drill", () => SwitchMenu(DrillDebugMenu));
        TutButton(4, "Block Discover", () => SwitchMenu(BlockDiscoveryDebugMenu));
        TutButton(5, "Teleport", () => SwitchMenu(TeleportDebugMenu));
        TutButton(6, "Damage Booster", () => SwitchMenu(DamageBoosterDebugMenu));
        TutButton(7, "Lightning Strike", () => SwitchMenu(LightningDebugMenu));
        TutButton(8, "Expanding Explosion", () => SwitchMenu(ExpandingExplosionDebugMenu));
        TutButton(9, "Luck Potion", () => SwitchMenu(LuckPotionDebugMenu));
        TutButton(10, "Buff Ability", () => SwitchMenu(BuffDebugMenu));
        TutButton(11, "Block Randomizer", () => SwitchMenu(BlockRandomizer));
        TutButton(12, "Unlock All", UnlockAllAbilities);
        TutButton(13, "Reset Abilities", ResetAbilities);
        TutButton(14, "Reset Cooldowns", ResetCoolDowns);
        TutButton(15, "Add Slot Skill", () => AbilityController.AddAbilitySlot(AbilityController.OriginSlot.SkillTree, true));
        TutButton(16, "Add slot Ender", () => AbilityController.AddAbilitySlot(AbilityController.OriginSlot.EnderShop, true));

        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void CritPotionDebugMenu()
    {
        // The Unlock and Upgrade method groups are bound each time the page is drawn, so the
        // AbilityCollection lookup runs on every pass and the key must be present. The Equip
        // lambda looks the ability up only when it is pressed.
        TutButton(0, "Unlock", AbilityController.AbilityCollection[AbilityType.CritChancePotion].UnlockAbility);
        TutButton(1, "Upgrade", AbilityController.AbilityCollection[AbilityType.CritChancePotion].UpgradeAbility);
        // The second AbilityType passed to EquipAbility is EnchantSpell on every sub-page except
        // BlockRandomizer, which passes TNT.
        TutButton(2, "Equip", () => AbilityController.EquipAbility(AbilityType.CritChancePotion, AbilityType.EnchantSpell));
        TutButton(18, "Back", () => SwitchMenu(AbilityDebugMenu));
    }

    void EnchantmentSpellDebugMenu()
    {
        TutButton(0, "Unlock", AbilityController.AbilityCollection[AbilityType.EnchantSpell].UnlockAbility);
        TutButton(1, "Upgrade", AbilityController.AbilityCollection[AbilityType.EnchantSpell].UpgradeAbility);
        TutButton(2, "Equip", () => AbilityController.EquipAbility(AbilityType.EnchantSpell, AbilityType.EnchantSpell));
        TutButton(18, "Back", () => SwitchMenu(AbilityDebugMenu));
    }

    void TNTDebugMenu()
    {
        TutButton(0, "Unlock", AbilityController.AbilityCollection[AbilityType.TNT].UnlockAbility);
        TutButton(1, "Upgrade", AbilityController.AbilityCollection[AbilityType.TNT].UpgradeAbility);
        TutButton(2, "Equip", () => AbilityController.EquipAbility(AbilityType.TNT, AbilityType.EnchantSpell));
        TutButton(18, "Back", () => SwitchMenu(AbilityDebugMenu));
    }

    void DrillDebugMenu()
    {
        TutButton(0, "Unlock", AbilityController.AbilityCollection[AbilityType.Drill].UnlockAbility);
        TutButton(1, "Upgrade", AbilityController.AbilityCollection[AbilityType.Drill].UpgradeAbility);
        TutButton(2, "Equip", () => AbilityController.EquipAbility(AbilityType.Drill, AbilityType.EnchantSpell));
        TutButton(18, "Back", () => SwitchMenu(AbilityDebugMenu));
    }

    void BlockDiscoveryDebugMenu()
    {
        TutButton(0, "Unlock", AbilityController.AbilityCollection[AbilityType.BlockDiscovery].UnlockAbility);
        TutButton(1, "Upgrade", AbilityController.AbilityCollection[AbilityType.BlockDiscovery].UpgradeAbility);
        TutButton(2, "Equip", () => AbilityController.EquipAbility(AbilityType.BlockDiscovery, AbilityType.EnchantSpell));
        TutButton(18, "Back", () => SwitchMenu(AbilityDebugMenu));
    }

    void TeleportDebugMenu()
    {
        TutButton(0, "Unlock", AbilityController.AbilityCollection[AbilityType.Teleport].UnlockAbility);
        TutButton(1, "Upgrade", AbilityController.AbilityCollection[AbilityType.Teleport].UpgradeAbility);
        TutButton(2, "Equip", () => AbilityController.EquipAbility(AbilityType.Teleport, AbilityType.EnchantSpell));
        TutButton(18, "Back", () => SwitchMenu(AbilityDebugMenu));
    }

    void DamageBoosterDebugMenu()
    {
        TutButton(0, "Unlock", AbilityController.AbilityCollection[AbilityType.PotionOfStrength].UnlockAbility);
        TutButton(1, "Upgrade", AbilityController.AbilityCollection[AbilityType.PotionOfStrength].UpgradeAbility);
        TutButton(2, "Equip", () => AbilityController.EquipAbility(AbilityType.PotionOfStrength, AbilityType.EnchantSpell));
        TutButton(18, "Back", () => SwitchMenu(AbilityDebugMenu));
    }

    void LightningDebugMenu()
    {
        TutButton(0, "Unlock", AbilityController.AbilityCollection[AbilityType.LightningStrike].UnlockAbility);
        TutButton(1, "Upgrade", AbilityController.AbilityCollection[AbilityType.LightningStrike].UpgradeAbility);
        TutButton(2, "Equip", () => AbilityController.EquipAbility(AbilityType.LightningStrike, AbilityType.EnchantSpell));
        TutButton(18, "Back", () => SwitchMenu(AbilityDebugMenu));
    }

    void ExpandingExplosionDebugMenu()
    {
        TutButton(0, "Unlock", AbilityController.AbilityCollection[AbilityType.Potato].UnlockAbility);
        TutButton(1, "Upgrade", AbilityController.AbilityCollection[AbilityType.Potato].UpgradeAbility);
        // This page does not call EquipAbility. It writes the Potato ability straight into slot 0
        // of AbilitiesEquipped, replacing whatever was there.
        TutButton(2, "Equip", () => AbilityController.AbilitiesEquipped[0] = AbilityController.AbilityCollection[AbilityType.Potato]);
        TutButton(18, "Back", () => SwitchMenu(AbilityDebugMenu));
    }

    void LuckPotionDebugMenu()
    {
        TutButton(0, "Unlock", AbilityController.AbilityCollection[AbilityType.LuckPotion].UnlockAbility);
        TutButton(1, "Upgrade", AbilityController.AbilityCollection[AbilityType.LuckPotion].UpgradeAbility);
        TutButton(2, "Equip", () => AbilityController.EquipAbility(AbilityType.LuckPotion, AbilityType.EnchantSpell));
        TutButton(18, "Back", () => SwitchMenu(AbilityDebugMenu));
    }

    void BuffDebugMenu()
    {
        TutButton(0, "Unlock", AbilityController.AbilityCollection[AbilityType.Buffer].UnlockAbility);
        TutButton(1, "Upgrade", AbilityController.AbilityCollection[AbilityType.Buffer].UpgradeAbility);
        TutButton(2, "Equip", () => AbilityController.EquipAbility(AbilityType.Buffer, AbilityType.EnchantSpell));
        TutButton(18, "Back", () => SwitchMenu(AbilityDebugMenu));
    }

    void BlockRandomizer()
    {
        TutButton(0, "Unlock", AbilityController.AbilityCollection[AbilityType.BlockRandomizer].UnlockAbility);
        TutButton(1, "Upgrade", AbilityController.AbilityCollection[AbilityType.BlockRandomizer].UpgradeAbility);
        TutButton(2, "Equip", () => AbilityController.EquipAbility(AbilityType.BlockRandomizer, AbilityType.TNT));
        TutButton(18, "Back", () => SwitchMenu(AbilityDebugMenu));
    }

    void PrestigeDebugMenu()
    {
        // The label shows the current level and is rebuilt on every draw, but the cached style
        // keeps the font size fitted to the text from when the page opened.
        TutButton(0, "PLevel:" + PrestigeController.Level, PrestigeController.ExecutePrestige);
        // These call ExecutePrestige 10 or 100 times within a single click event.
        TutButton(1, "+10 levels", () => { for (int i = 0; i < 10; i++) PrestigeController.ExecutePrestige(); });
        TutButton(2, "+100 levels", () => { for (int i = 0; i < 100; i++) PrestigeController.ExecutePrestige(); });
        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void MobDebugMenu()
    {
        TutButton(0, "Mob Roll", () => MobControllerNew.IntervalMobRoll());
        // The summon buttons hide the menu after summoning; Mob Roll leaves it shown.
        TutButton(1, "Biome Summon", () => {
            MobControllerNew.SummonRandomMobFromBiome(BiomeController.CurrentBiome.biomeLocation);
            hidebuttons = true;
        });
        TutButton(2, "Creep", () => { MobControllerNew.SummonMob(MobType.Creep); hidebuttons = true; });
        TutButton(3, "Tumbleweed", () => { MobControllerNew.SummonMob(MobType.Tumbleweed); hidebuttons = true; });
        TutButton(4, "Starfish", () => { MobControllerNew.SummonMob(MobType.Starfish, 1); hidebuttons = true; });
        TutButton(5, "Guardian", () => { MobControllerNew.SummonMob(MobType.Guardian); hidebuttons = true; });
        TutButton(6, "Asteroid", () => { MobControllerNew.SummonMob(MobType.Asteroid); hidebuttons = true; });
        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void BiomeMenu()
    {
        TutButton(0, "Unlock All Biomes", () =>
        {
            Biomes[] values = (Biomes[])Enum.GetValues(typeof(Biomes));
            foreach (Biomes value in values)
            {
                // Unlock All skips Wasteland, HerobrineLair and Sky, and UnlockBiome itself skips
                // Plain, so every other Biomes value is marked unlocked.
                if (value == Biomes.Wasteland || value == Biomes.HerobrineLair || value == Biomes.Sky)
                    continue;

                UnlockBiome(value);
            }
        });

        TutButton(1, "Desert", () => UnlockBiome(Biomes.Desert));
        TutButton(2, "Tundra", () => UnlockBiome(Biomes.Snow));
        TutButton(3, "Cave", () => UnlockBiome(Biomes.Cave));
        TutButton(4, "Nether", () => UnlockBiome(Biomes.Nether));
        TutButton(5, "Mesa", () => UnlockBiome(Biomes.Mesa));
        TutButton(6, "Jungle", () => UnlockBiome(Biomes.Jungle));
        TutButton(7, "Ocean", () => UnlockBiome(Biomes.Ocean));
        TutButton(8, "Moon", () => UnlockBiome(Biomes.Moon));
        // From Mars onward, the buttons switch the current biome with SetBiome instead of setting
        // an unlocked flag. The last three pass two extra true arguments.
        TutButton(9, "Mars", () => BiomeController.SetBiome(Biomes.Mars));
        TutButton(10, "Volcano", () => BiomeController.SetBiome(Biomes.Volcano));
        TutButton(11, "Twilight Forest", () => BiomeController.SetBiome(Biomes.TwilightForest));
        TutButton(12, "The End", () => BiomeController.SetBiome(Biomes.TheEnd));
        TutButton(13, "Waste Land", () => BiomeController.SetBiome(Biomes.Wasteland, true, true));
        TutButton(14, "Sky", () => BiomeController.SetBiome(Biomes.Sky, true, true));
        TutButton(15, "Herobrine", () => BiomeController.SetBiome(Biomes.HerobrineLair, true, true));
        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void ChestDebugMenu()
    {
        TutButton(0, "Discover Chest", () => {
            // Sets the temporary goal to 1, then calls the block-break handler once directly with
            // Dirt, without any real block being broken.
            ChestDiscoverController.instance.SetTempWallGoal(1);
            ChestDiscoverController.instance.BlockLevelManager_instance_OnBlockBreak(BlockIndex.Dirt);
        });
        TutButton(1, "Iron Chest Test", () => ChestTest(ChestSize.iron));
        // Passes a resume time one day before the current UTC time to UpdateTimersFromResume.
        TutButton(2, "Reset Free", () => ChestController.instance.UpdateTimersFromResume(DateTime.UtcNow.AddDays(-1)));
        TutButton(3, "Dust Uneqip Arts", DustUnequippedArtifacts);
        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void SaveDebugMenu()
    {
        // Slot 2 is left empty. The clipboard and PlayFab buttons share one format, Base64 over
        // UTF-8 JSON of EncryptPrefs, so text copied by PF Save can be pasted into either
        // clipboard load button.
        TutButton(0, "PF Load\nfrom Clipboard", LoadFromPFSavePaste);
        TutButton(1, "PF Save\nto Clipboard", SaveToClipboardForPF);
        TutButton(3, "PF Load Clip\nwith ID", LoadFromPFSavePasteRetainID);
        TutButton(4, "Load from PF", LoadFromPF);
        TutButton(5, "Save to PF", SaveToPF);
        TutButton(6, "Send Save Event", SendSaveEvent);
        TutButton(7, "Send Load Event", SendLoadEvent);
        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void PicksDebugMenu()
    {
        // The float overload of UnityEngine.Random.Range picks a value between the two bounds:
        // 10,000 to 100,000, or 1,000,000 to 100,000,000.
        TutButton(0, "10K+", () => GameData.EarnPicks(UnityEngine.Random.Range(10000f, 100000f)));
        TutButton(1, "1M+", () => GameData.EarnPicks(UnityEngine.Random.Range(1000000f, 100000000f)));
        // Half of the balance at the moment of the click is earned or spent, and Zero spends the
        // whole balance.
        TutButton(2, "+50%", () => GameData.EarnPicks(GameData.currentPicks / 2));
        TutButton(3, "-50%", () => GameData.SpendPicks(GameData.currentPicks / 2));
        TutButton(4, "Zero", () => GameData.SpendPicks(GameData.currentPicks));
        TutButton(5, "TruePick", GameData.truePick);
        // The arguments are in seconds: 21600 is 6 hours and 86400 is 24 hours.
        TutButton(6, "Idle Reward\n6 hr", () => IdlePicksTest(21600));
        TutButton(7, "Idle Reward\n24 hr (max)", () => IdlePicksTest(86400));
        TutButton(9, "AllGear", UnlockAllGear);
        TutButton(10, "1dayPPS", () => EarnPPSDays(1));
        TutButton(11, "Full-Treasure", UnlockPPSTreasure);
        TutButton(12, "MaxLegacyRelic", MaxLegacyRelic);
        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void PickaxeDebugMenu()
    {
        TutButton(0, "Unlock All", PickaxeUnlocks);
        TutButton(1, "Reset All", ResetPickaxes);
        TutButton(2, "Level+ Current", PickLevelUp);
        TutButton(3, "Random Drop", RandPickaxeDrop);
        TutButton(4, "Random Lvl+", RandPickaxeLevelup);
        TutButton(5, "TierExample", GoTierPickaxes);
        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void PopupDebugMenu()
    {
        TutButton(0, "Rate Test", RateTest);
        TutButton(1, "All Popups", AllPopups);
        // The delay runs as a coroutine on this component, so it stops if this GameObject is
        // deactivated or destroyed before the two seconds pass.
        TutButton(2, "Delayed Popup", () => StartCoroutine(delayedPopup()));
        TutButton(3, "Rate Popup", () => ResourceManager.PopupViewController.ShowPopup(new RatePopup()));
        TutButton(4, "Test Popup", testPopup);
        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void GameBalanceMenu()
    {
        // The save buttons fill the first column and write gb.json under persistentDataPath. The
        // load buttons start the second column and hand over to GameBalance.CheckLocalBalance and
        // CheckCloudBalance.
        TutButton(0, "Save Local GB", () => SaveGB());
        TutButton(1, "Save Empty GB", () => SaveEmptyGB());
        TutButton(2, "Save Bad Hash GB", () => SaveBadHashGB());
        TutButton(6, "Load Local GB", () => LoadLocalGB());
        TutButton(7, "Load Cloud GB", () => LoadCloudGB());
        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void EventMenu()
    {
        // Each button sets the active special event through SetActiveEventTest; None is passed as
        // an ordinary value.
        TutButton(0, "Halloween", () => GameData.SetActiveEventTest(SpecialEvent.Halloween));
        TutButton(1, "Harvest", () => GameData.SetActiveEventTest(SpecialEvent.Harvest));
        TutButton(2, "Winter", () => GameData.SetActiveEventTest(SpecialEvent.Winter));
        TutButton(3, "NewYear", () => GameData.SetActiveEventTest(SpecialEvent.NewYear));
        TutButton(4, "Lucky", () => GameData.SetActiveEventTest(SpecialEvent.Lucky));
        TutButton(5, "Egg", () => GameData.SetActiveEventTest(SpecialEvent.Easter));
        TutButton(6, "None", () => GameData.SetActiveEventTest(SpecialEvent.None));
        TutButton(7, "Egg Bundle", UIFestiveEggPopup.CreateFestiveEgg);
        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void AutoTestsMenu()
    {
        TutButton(0, "Run Validation", () => GameBalance.gameBalance.IsGameBalanceValidator());
        TutButton(1, "Block Cycle\nThrough All", CycleAllBlocks);

        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void MoreMenu()
    {
        TutButton(0, "Screenshot", () => StartCoroutine(takeScreenshot()));
        TutButton(1, "Reset Views", ResourceManager.mainGUI.signalResetScrollViews);
        // These call the IronSource agent directly, so the ad SDK must already be set up for them
        // to act.
        TutButton(2, "Ad Verification", IronSource.Agent.validateIntegration);
        TutButton(3, "Offer Wall", IronSource.Agent.showOfferwall);
        TutButton(4, "Sync Menu", () => SwitchMenu(SyncMenu));
        TutButton(6, "Daily Test 1day", DailyRewardTest);
        TutButton(7, "Daily Test 1hour", DailyRewardTestOneHour);
        TutButton(9, "Test1", Test1);
        TutButton(10, "Test2", Test2);
        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void DailyRewardTest()
    {
        // On the first press of either daily test, the date starts from DailyRewardsGUI.PFUnix and
        // lastDailyDayRewarded is set to the day before it. Example: a PFUnix on day 100 sets it
        // to 99; 100 differs from 99, so the reward shows. A date on day 1 gives 0, which no
        // DayOfYear equals.
        if (rewardUnix == -1)
        {
            rewardUnix = DailyRewardsGUI.PFUnix;
            GameData.lastDailyDayRewarded = Common.FromUnixTime(rewardUnix).DayOfYear - 1;
        }

        // Once lastDailyDayRewarded equals the test date's day, a press moves the date forward one
        // day without showing anything, and the next press shows the reward for that new day.
        if (Common.FromUnixTime(rewardUnix).DayOfYear != GameData.lastDailyDayRewarded)
            DailyRewardsGUI.ShowDailyReward(rewardUnix);
        else
        {
            rewardUnix = Common.ToUnixTime(Common.FromUnixTime(rewardUnix).AddDays(1));
        }
            
    }

    void DailyRewardTestOneHour()
    {
        if (rewardUnix == -1)
        {
            rewardUnix = DailyRewardsGUI.PFUnix;
            GameData.lastDailyDayRewarded = Common.FromUnixTime(rewardUnix).DayOfYear - 1;
        }

        // Same first-press setup as DailyRewardTest. When the day already matches, the date moves
        // forward one hour and the reward is shown in the same press, so the day only changes once
        // enough presses cross midnight.
        if (Common.FromUnixTime(rewardUnix).DayOfYear != GameData.lastDailyDayRewarded)
            DailyRewardsGUI.ShowDailyReward(rewardUnix);
        else
        {
            rewardUnix = Common.ToUnixTime(Common.FromUnixTime(rewardUnix).AddHours(1));
            DailyRewardsGUI.ShowDailyReward(rewardUnix);
        }
    }

    void Test1()
    {
    }

    void Test2()
    {
    }

    void UnlockBiome(Biomes biome)
    {
        // Plain is never written. Any other value indexes biomesUnlocked by its enum integer, so
        // the array has to reach the largest Biomes value.
        if (biome == Biomes.Plain)
            return;

        GameData.biomesUnlocked[(int)biome] = true;
    }

    IEnumerator takeScreenshot()
    {
        // Saves the menu's visibility so the capture can leave it as it was. The FPS label, by
        // contrast, is always turned back on afterwards.
        bool buttonsHidden = hidebuttons;
        hidebuttons = true;
        hidefps = true;
        // yield return 0 waits one frame, so OnGUI draws once without the menu or FPS label before
        // the capture call.
        yield return 0;
        // ToFileTimeUtc counts 100-nanosecond intervals since 1601, so captures taken at different
        // instants get different file names.
        Application.CaptureScreenshot("pickcraft-screenshot" + DateTime.UtcNow.ToFileTimeUtc().ToString() + ".png");
        // Waits a frame before restoring the menu as it was, so the capture is taken before the
        // menu is redrawn.
        yield return 0;
        hidebuttons = buttonsHidden;
        hidefps = false;
    }
    IEnumerator delayScreenCap(int seconds)
    {
        yield return new WaitForSeconds(seconds);
        Application.CaptureScreenshot("Screenshot_" + DateTime.UtcNow.ToFileTimeUtc() + ".png");
        yield return new WaitForSeconds(2.0f);
        hidebuttons = false;
        yield break;
    }

    void ChestTest(ChestSize size)
    {
        GameBalance.gameBalance.ChestDef.CalculateRolls(size);
    }

    void DustUnequippedArtifacts()
    {
        // Artifacts are gathered first and trashed in a second loop, so the trashing starts only
        // after the enumeration of GetAllArtifacts has finished.
        var artsToDust = new List<ArtifactData>();
        foreach (ArtifactData data in ArtifactController.instance.GetAllArtifacts())
        {
            // Any artifact not in the Equipped state is trashed, whatever its other state.
            if (data.currState != ArtifactState.Equipped)
                artsToDust.Add(data);
        }

        foreach (ArtifactData data in artsToDust)
            ArtifactController.instance.TrashArtifact(data);
    }

    void UnlockAllAbilities()
    {
        // UnlockAbility is called on every ability, including those already unlocked.
        foreach(Ability ability in AbilityController.AbilityCollection.Values)
        {
            ability.UnlockAbility();
        }
    }
    void ResetAbilities()
    {
        AbilityController.ResetAll();
    }
    void ResetCoolDowns()
    {
        // An active power is moved to End first and then to CooldownComplete, so the power goes
        // through its end state instead of jumping straight to ready.
        if (PickaxePowerController.CurrentPowerState == PickaxePowerController.PowerState.Active)
            PickaxePowerController.SetState(PickaxePowerController.PowerState.End);
        PickaxePowerController.SetState(PickaxePowerController.PowerState.CooldownComplete);

        for (int i = 0; i < AbilityController.AbilitiesEquipped.Length; i++)
        {
            // Empty equip slots hold null and are skipped.
            if (AbilityController.AbilitiesEquipped[i] != null)
                AbilityController.AbilitiesEquipped[i].ResetCoolDown();
        }

    }

    void tutorialToggle(bool state)
    {
        for (int i = 0; i < GameData.tutorialsCompleted.Length; i++)
            GameData.tutorialsCompleted[i] = state;

        // The achievement reply flag is set to the opposite of the tutorial flag, and
        // UserAchievementAuth is cleared in both cases.
        GameData.AchievementPopUpReply = !state;
        GameData.UserAchievementAuth = false;
    }

    void RandData()
    {
        // Fills GameData with test values, then unlocks all abilities and resets the scroll views.
        GameData.testingData();
        UnlockAllAbilities();
        ResourceManager.mainGUI.signalResetScrollViews();
    }

    void ResetGame()
    {
        if (resetGameEnabled)
        {
            // The flag is cleared before the reset call, so further clicks do nothing while it
            // stays false, and DebugMenu draws the button disabled.
            resetGameEnabled = false;
            PFCloudSave.ResetPFCloudSave(true);
        }
    }

    void BlockBreakCycleWrapper()
    {
        // A second press flips the flag off and stops the running cycleBreak loop, so a press on
        // again starts the only one. The coroutine is started and stopped by name, so the method
        // name must stay "cycleBreak".
        blockBreakCycle = blockBreakCycle ? false : true;
        StopCoroutine("cycleBreak");
        if (blockBreakCycle)
            StartCoroutine("cycleBreak");
    }

    IEnumerator cycleBreak()
    {
        // Hits the current block about ten times a second. The flag is checked before each hit, so
        // once the flag is cleared during a wait, no further hit happens.
        while (blockBreakCycle)
        {
            BlockLevelManager.Instance.BlockLevelHit();
            yield return new WaitForSeconds(0.1f);
        }
    }

    void EarnPPSDays(int days)
    {
        // A day is 60 * 60 * 24 = 86,400 seconds; with picksPS at 5 and days at 1, 432,000 picks
        // are earned.
        double DayToEarn = GameData.picksPS * 60 * 60 * 24 * days;
        GameData.EarnPicks(DayToEarn);
    }

    void UnlockPPSTreasure()
    {
        for (int i = 0; i < GameData.chestTreasures.Length; i++)
            GameData.chestTreasures[i] = true;
        // updatePPS is called once, after all the treasure flags are set.
        GameData.updatePPS();
    }

    void MaxLegacyRelic()
    {
        // Replaces the array with a new fixed four-element array of levels.
        GameData.legacyRelicLevels = new int[] { 4, 20, 5, 9 };
    }

    void UnlockAllGear()
    {
        for (int i = 0; i < GameData.ppsEquipmentLevels.Length; i++)
        {
            // Index i is cast to PPSEquipment, so ppsEquipmentLevels has to follow the enum's
            // order. Each slot is set to FinalLevelForItem for that item.
            GameData.ppsEquipmentLevels[i] = PPSGear.FinalLevelForItem((PPSEquipment)i);
        }
        GameData.updatePPS();
    }

    void IdlePicksTest(int secondsToAward)
    {
        // Passes the duration in seconds together with the current biome to CreateReward.
        UIReturnRewardScreen.CreateReward(secondsToAward, BiomeController.CurrentBiome.biomeLocation);
    }

    void earthquake()
    {
        ResourceManager.camAnimation.TNTQuake(0.1f, 0.05f);
    }

    void RateTest()
    {
        // Sets the rating state back to Pending, sets its day to 0 and clears rateDisabled; it
        // also marks Desert as unlocked.
        GameData.RateStatus = RatePopUp.Pending;
        GameData.ratePopUpDayOfYear = 0;
        GameData.rateDisabled = false;
        GameData.biomesUnlocked[(int)Biomes.Desert] = true;

    }

    void AllPopups()
    {
        // The menu is hidden first. The achievement popup goes through UIScreenManager's modal
        // queue, and the rest go through PopupViewController in the order listed.
        hidebuttons = true;

        UIScreenManager.Instance.QueueModal(new UIPopupQueueData("AchievementPopup", null), false);
        ResourceManager.PopupViewController.ShowPopup(new AMPPopup());
        ResourceManager.PopupViewController.ShowPopup(new BiomePopup(Biomes.Cave));
        ResourceManager.PopupViewController.ShowPopup(new NotifPermPopup());
        ResourceManager.PopupViewController.ShowPopup(new PickaxeInfoPopup(Pickaxe.Diamond));
        ResourceManager.PopupViewController.ShowPopup(new PickaxeLockedPopup(Pickaxe.Diamond, PickaxeController.GetPickaxeTexture(Pickaxe.Diamond, false, true)));
        ResourceManager.PopupViewController.ShowPopup(new PurchaseRetryPopup(Struts.IAP.RunicLarge));
        ResourceManager.PopupViewController.ShowPopup(new RatePopup());
        ResourceManager.PopupViewController.ShowPopup(new RedeemCodePopup());
        ResourceManager.PopupViewController.ShowPopup(new VersionPopup(null, null, false));
        ResourceManager.PopupViewController.ShowPopup(new SharePopup());
        ResourceManager.PopupViewController.ShowPopup(new FBPostPopup());
    }

    IEnumerator delayedPopup()
    {
        yield return new WaitForSeconds(2f);
        UISimplePopup.CreatePopup("UI_POPUP/TIME_TRAVELER_TITLE", "UI_POPUP/TIME_TRAVELER_BODY", false, null);
    }

    void testPopup()
    {
        ResourceManager.PopupViewController.ShowPopup(new NotifPermPopup());
    }
    
    void SaveGB()
    {
        string path = System.IO.Path.Combine(Application.persistentDataPath, "gb.json");
        // SetHashAndVersion runs before serialising, so the written file carries the hash and
        // version.
        GameBalance.gameBalance.SetHashAndVersion();
        System.IO.File.WriteAllText(path, JsonConvert.SerializeObject(GameBalance.gameBalance));
    }
    
    void SaveEmptyGB()
    {
        string path = System.IO.Path.Combine(Application.persistentDataPath, "gb.json");
        // Writes the JSON literal null, which JsonConvert reads back as a null object.
        System.IO.File.WriteAllText(path, "null");
    }
    
    void SaveBadHashGB()
    {
        string path = System.IO.Path.Combine(Application.persistentDataPath, "gb.json");
        // The hash and version are set before PICKAXE_CHANCE is changed, so the file is written
        // with values set before that edit.
        GameBalance.gameBalance.SetHashAndVersion();
        GameBalance.gameBalance.ChestDef.silver.PICKAXE_CHANCE = 1;
        System.IO.File.WriteAllText(path, JsonConvert.SerializeObject(GameBalance.gameBalance));
        // The in-memory balance is then replaced by a new default GameBalance, so the following
        // load test starts from that object.
        GameBalance.gameBalance = new GameBalance();
    }

    void LoadLocalGB()
    {
        GameBalance.CheckLocalBalance();
    }

    void LoadCloudGB()
    {
        GameBalance.CheckCloudBalance();
    }

    #region Pickaxe Tests
    void PickaxeUnlocks()
    {
        // The loop bound comes from pickaxeLevels, so pickaxesUnlocked must be at least as long.
        // Levels below 1 are raised to 1; higher levels are kept.
        for (int i = 0; i < GameData.pickaxeLevels.Length; i++)
        {
            GameData.pickaxesUnlocked[i] = true;
            if (GameData.pickaxeLevels[i] < 1)
                GameData.pickaxeLevels[i] = 1;
        }
    }

    void ResetPickaxes()
    {
        // Wood is made active before the others are locked. Index 0 keeps its state and level,
        // while every index from 1 is locked and set to level 0.
        PickaxeGO_Controller.setActivePickaxe(Pickaxe.Wood);
        for (int i = 1; i < GameData.pickaxeLevels.Length; i++)
        {
            GameData.pickaxesUnlocked[i] = false;
            GameData.pickaxeLevels[i] = 0;
        }
    }

    void PickLevelUp()
    {
        // Upgrades the active pickaxe only when IsUpgradableNow allows it.
        if (PickaxeController.IsUpgradableNow(PickaxeController.ActivePickaxe))
        {
            PickaxeController.UpgradePickaxe(PickaxeController.ActivePickaxe);
        }
        else
        {
            string reasoning = "UNKNOWN";
            if (PickaxeController.IsMaxLevel(PickaxeController.ActivePickaxe))
                reasoning = "MAX LEVEL";
            else if (PrestigeController.Level < PickaxeController.GetLevel(PickaxeController.ActivePickaxe))
                reasoning = "MUST PRESTIGE";
            else
                reasoning = "VANITY PICKAXE NEEDS HIGHER LEVEL CORE PICKAXE";
        }
    }

    void RandPickaxeLevelup()
    {
        List<Pickaxe> levelableList = new List<Pickaxe>();

        for (int i = 0; i < GameData.pickaxeLevels.Length; i++)
        {
            // Only pickaxes that are both unlocked and upgradable now become candidates. The
            // integer Random.Range excludes its upper bound, so each candidate is equally likely;
            // with no candidates nothing happens.
            if (PickaxeController.IsUnlocked((Pickaxe)i) && PickaxeController.IsUpgradableNow((Pickaxe)i))
                levelableList.Add((Pickaxe)i);
        }

        if (levelableList.Count > 0)
        {
            int listId = UnityEngine.Random.Range(0, levelableList.Count);
            Pickaxe pickaxe = levelableList.ElementAt(listId);
            PickaxeController.UpgradePickaxe(pickaxe);
        }
    }

    void RandPickaxeDrop()
    {
        // Picks one entry at random from GetDropables and unlocks it; an empty list does nothing.
        List<Pickaxe> dropableList = PickaxeController.GetDropables();
        if (dropableList.Count > 0)
        {
            int listId = UnityEngine.Random.Range(0, dropableList.Count);
            Pickaxe pickaxe = dropableList.ElementAt(listId);
            PickaxeController.UnlockPickaxe(pickaxe);
        }
    }

    void GoTierPickaxes()
    {
        // Example: with PrestigeController.MaxLevel at 49 the threshold is 50, so indices 1 to 5
        // are unlocked at levels 10, 20, 30, 40 and 50. The maximum across all indices, including
        // index 0, is then 50, and ExecutePrestige runs 51 times.
        ResetPickaxes();
        for(int i = 1; i < GameData.pickaxeLevels.Length; i++)
        {
            if(i * 10 <= PrestigeController.MaxLevel + 1)
            {
                GameData.pickaxesUnlocked[i] = true;
                GameData.pickaxeLevels[i] = i * 10;
            }
        }
        int max = 0;
        for(int i = 0; i < GameData.pickaxeLevels.Length; i++)
            if (GameData.pickaxeLevels[i] > max)
                max = GameData.pickaxeLevels[i];
        for (int i = 0; i < max + 1; i++)
            PrestigeController.ExecutePrestige();
    }

    #endregion

    #region CloudSavingTests

    void LoadFromPFSavePaste()
    {
        try
        {
            // Reverses SaveToClipboardForPF: Base64 text from the clipboard becomes UTF-8 JSON and
            // then EncryptPrefs. Bad Base64 or bad JSON throws, and the catch ends the press with
            // nothing loaded.
            byte[] saveBytes = System.Convert.FromBase64String(GUIUtility.systemCopyBuffer);
            string saveJson = System.Text.Encoding.UTF8.GetString(saveBytes);
            EncryptPrefs encryptPrefs = JsonConvert.DeserializeObject<EncryptPrefs>(saveJson);
            // Called here with one argument, while the other load paths pass false as a second
            // one. Two seconds later CustomID is set to EDITOR and PlayFab authentication runs
            // again.
            GameData.CloudLoadEncryptPrefs(encryptPrefs);
            //wait two seconds, so that UI will be loaded
            GameLogic.Instance.StartCoroutineWithDelay(() => { GameData.CustomID = "EDITOR"; PFAuthController.PlayFabAuth(true); }, 2f);
        }
        catch (Exception) { }
    }

    void LoadFromPFSavePasteRetainID()
    {
        try
        {
            // Same decoding as LoadFromPFSavePaste, but without the delayed CustomID change and
            // re-authentication.
            byte[] saveBytes = System.Convert.FromBase64String(GUIUtility.systemCopyBuffer);
            string saveJson = System.Text.Encoding.UTF8.GetString(saveBytes);
            EncryptPrefs encryptPrefs = JsonConvert.DeserializeObject<EncryptPrefs>(saveJson);
            GameData.CloudLoadEncryptPrefs(encryptPrefs, false);
        }
        catch (Exception) { }
    }

    void SaveToClipboardForPF()
    {
        try
        {
            // EncryptPrefs(true) captures the current save. The clipboard is only assigned in the
            // last step, so a failure earlier leaves it unchanged.
            EncryptPrefs saving = new EncryptPrefs(true);

            string serializedData = JsonConvert.SerializeObject(saving);
            byte[] bytesToEncode = System.Text.Encoding.UTF8.GetBytes(serializedData);
            string encodedText = System.Convert.ToBase64String(bytesToEncode);
            GUIUtility.systemCopyBuffer = encodedText;
        }
        catch(Exception) { }
        
    }

    void LoadFromPF()
    {
        // Requests only the saveData key, the same key that SaveToPF writes.
        PlayFab.ClientModels.GetUserDataRequest request = new PlayFab.ClientModels.GetUserDataRequest
        {
            Keys = new List<string> { "saveData" },
        };

        PlayFabClientAPI.GetUserData(request, userResult =>
        {
            // A player with no save on the server has no "saveData" key: nothing to load.
            if (!userResult.Data.ContainsKey("saveData")) return;
            // Decoding matches the clipboard format, so data written by SaveToPF loads the same
            // way a pasted string does.
            byte[] saveBytes = System.Convert.FromBase64String(userResult.Data["saveData"].Value);
            string saveJson = System.Text.Encoding.UTF8.GetString(saveBytes);
            EncryptPrefs encryptPrefs = JsonConvert.DeserializeObject<EncryptPrefs>(saveJson);
            GameData.CloudLoadEncryptPrefs(encryptPrefs, false);
        }, (PlayFabError e) =>
        {
            // On a request error nothing is loaded, and the error is logged under GetSaveData.
            Analytics.LogPFError("GetSaveData", e);
        });

    }

    void SaveToPF()
    {
        EncryptPrefs saving = new EncryptPrefs(true);
        string serializedData = JsonConvert.SerializeObject(saving);
        byte[] bytesToEncode = System.Text.Encoding.UTF8.GetBytes(serializedData);
        string encodedText = System.Convert.ToBase64String(bytesToEncode);

        Dictionary<string, string> Data = new Dictionary<string, string>()
        {
            { "saveData", encodedText }
        };

        // Stored with Private permission under saveData. Success needs no action, and errors are
        // logged under UpdateSaveData.
        PlayFab.ClientModels.UpdateUserDataRequest request = new PlayFab.ClientModels.UpdateUserDataRequest
        {
            Data = Data,
            Permission = UserDataPermission.Private
        };

        PlayFabClientAPI.UpdateUserData(request, resultData =>
        {
        }, (PlayFabError e) =>
        {
            Analytics.LogPFError("UpdateSaveData", e);
        });
    }
    #endregion

    void SendSaveEvent()
    {
        // Saves to persistentDataPath, passing false as the second argument.
        SaveSystem.Save(Application.persistentDataPath, false);
    }

    void SendLoadEvent()
    {
        SaveSystem.Load();
    }

    #region Test Menu

    void CycleAllBlocks()
    {       
        // Unlocks every biome except Plain, which UnlockBiome skips, then starts from Plain.
        Biomes[] values = (Biomes[])Enum.GetValues(typeof(Biomes));
        foreach (Biomes value in values)
        {
            UnlockBiome(value);
        }

        BiomeController.SetBiome(Biomes.Plain);
        // IsTesting must be set before the coroutine starts, because AutoTestHitBlock leaves its
        // loop as soon as the flag is false.
        IsTesting = true;
        StartCoroutine(AutoTestHitBlock());
    }

    IEnumerator AutoTestHitBlock()
    {
        while (IsTesting)
        {
            // The wait comes before the hit, so the first hit lands 0.3 s after the start.
            yield return new WaitForSeconds(0.3f);
            // CurrentBiome is read at each hit, so after a biome change the damage follows the new
            // block: half its base health per hit.
            BlockLevelManager.Instance.BlockLevelHit(BiomeController.CurrentBiome.currentBlock.BlockBaseHealth / 2);
        }
    }

    /// <summary>
    /// Called when the currentBlock in a biome has been destroyed and the game has activated the next block.
    /// Used in the test, to automatically change the biome.
    /// </summary>
    public static void AutoTestChangeBiome()
    {
        // Stops the run once the current biome is Moon. Otherwise it moves to the next Biomes
        // value by enum arithmetic, so biomes are visited in declaration order from wherever the
        // run currently is.
        if (BiomeController.CurrentBiome.biomeLocation == Biomes.Moon)
        {
            IsTesting = false;
            return;
        }
            
        BiomeController.SetBiome(BiomeController.CurrentBiome.biomeLocation + 1);

    }
    #endregion

    void getAchievement()
    {
        Achievements.PickaxeUnlock(Pickaxe.Diamond);
    }

    void buyFire()
    {
    }

    #region TestFunctions
    void FBResultTestFunc()
    {
        string permissionsJson = @"{""data"":[{""permission"":""publish_actions"",""status"":""granted""},{""permission"":""public_profile"",""status"":""granted""},{""permission"":""installed"",""status"":""granted""}]}";
        // MiniJSON returns JSON objects as Dictionary<string, object> and arrays as List<object>,
        // which is why the code casts to those types.
        Dictionary<string, object> resultDictionary = MiniJSON.Json.Deserialize(permissionsJson) as Dictionary<string, object>;

        object data;

        if (resultDictionary.TryGetValue("data", out data))
        {
            List<object> dataList = data as List<object>;
            foreach (Dictionary<string, object> permissionObj in dataList)
            {
                object permission, status;
                // Iterate your required permissions available in the bundle
                if ((permissionObj.TryGetValue("permission", out permission)) && ((string)permission).Equals("publish_actions"))
                {
                    if ((permissionObj.TryGetValue("status", out status)) && ((string)status).Equals("granted"))
                    {
                    }
                }
            }
        }
    }

    void MethodProfiling()
    {

        var stopwatch = new System.Diagnostics.Stopwatch();

        stopwatch.Start();

        for (int i = 0; i < 10000; i++)
        {
        }

        stopwatch.Stop();
        stopwatch.Reset();
        stopwatch.Start();

        for (int i = 0; i < 10000; i++)
        {
        }

        stopwatch.Stop();
    }
    #endregion
}
