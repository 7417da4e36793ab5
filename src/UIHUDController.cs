/*
 * Drives the bottom-of-screen HUD menu bar: its tab buttons open or close top-level screens
 * through UIScreenManager, it highlights the tab for the current top-level screen, and it shows
 * notification pips on the inventory, biome and chest tabs. The pips are recomputed from game
 * events (blocks added or spent, pickaxe upgrades or switches, chest readiness, save load), so a
 * subscription made in Start is removed in OnDestroy. A disabled-button bit set both blocks the
 * Toggle methods and tints the matching button images. A single instance is kept in a static
 * field, and later copies destroy themselves in Awake.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIHUDController : UIScreenManager.UIScreen
{
	/// <summary>
	/// Each flag's bit position doubles as an index into buttonImages (Inventory bit 0 is image 0,
	/// Store bit 1 is image 1, and so on up to Settings at image 5), so the image array order must
	/// follow this enum.
	/// </summary>
	[System.Flags]
	public enum MenuButtonDisabledState
	{
		None= 0x0,
		Inventory = 0x1,
		Store = 0x2,
		Player = 0x4,
		Chest = 0x8,
		Biome = 0x10,
		Settings = 0x20,
		All = Inventory | Store | Player | Chest | Biome | Settings,
	}

    private static UIHUDController _instance = null;
    public static UIHUDController Instance { get { return _instance; } }

    /// <summary>
    /// Bits set here make the matching Toggle method a no-op and tint that button with
    /// DisabledButtonColor.
    /// </summary>
    public MenuButtonDisabledState buttonStates;
    public Color DisabledButtonColor;

    public RectTransform invLoc;
    public RectTransform storeLoc;
    public RectTransform playerLoc;
    public RectTransform chestLoc;
    public RectTransform mapLoc;
    public RectTransform settingsLoc;

    public Image[] buttonImages;

    // Highlights:
    public HUDButtonHighlight inventoryHighlight;
    public HUDButtonHighlight storeHighlight;
    public HUDButtonHighlight playerHighlight;
    public HUDButtonHighlight chestHightlight;
    public HUDButtonHighlight mapHighlight;
    public HUDButtonHighlight settingsHighlight;

    public GameObject inventoryPipRoot;
    public GameObject storePipRoot;
    public GameObject biomePipRoot;
    public GameObject chestPipRoot;

    void Awake()
    {
        // The first instance to wake becomes the singleton; any later one destroys its own
        // GameObject and so never registers for events.
        if (_instance != null)
            Destroy(gameObject);
        else
            _instance = this;
    }

    void Start()
    {
        UIScreenManager.Instance.OnScreenChange += OnScreenChange;

        // Events that change call-to-action rules:
        GameData.BlockAddedEvent += GameData_BlockAddedEvent;
        GameData.OnBlockSpentEvent += UpdateCallsToAction;

        // Make sure we're properly formatted!
        OnScreenChange(string.Empty, false);

        ChestController.instance.OnChestReadyEvent += UpdateChestState;
        ChestController.instance.OnChestOpenEvent += UpdateChestState;

        // These events are static and outlive any one HUD instance, so removing the handler before
        // adding it keeps a single subscription if Start runs again on a new instance.
        SaveSystem.LoadCompletedEvent      -= OnGameStateLoaded;
        SaveSystem.LoadCompletedEvent      += OnGameStateLoaded;
        PickaxeController.PickaxeUpgraded  -= UpdateCallsToAction;
        PickaxeController.PickaxeUpgraded  += UpdateCallsToAction;
        PickaxeController.PickaxeSwitched  -= UpdateCallsToAction;
        PickaxeController.PickaxeSwitched  += UpdateCallsToAction;

        // The first pip refresh is delayed one frame, so it runs after other components have
        // finished their own Start.
        StartCoroutine(CoroutineUtility.SimpleWaitFrame(UpdateCallsToAction));
        CheckForLandscapeStartingScreen();
    }

    protected override void OnDestroy ()
    {
        base.OnDestroy ();

        // Each subscription made in Start is removed here, so a destroyed HUD is not called back
        // by the static events.
        UIScreenManager.Instance.OnScreenChange -= OnScreenChange;

        // Events that change call-to-action rules:
        GameData.BlockAddedEvent -= GameData_BlockAddedEvent;
        GameData.OnBlockSpentEvent -= UpdateCallsToAction;

        // The chest controller may be gone first when the whole scene is torn down.
        if (null != ChestController.instance)
        {
            ChestController.instance.OnChestReadyEvent -= UpdateChestState;
            ChestController.instance.OnChestOpenEvent -= UpdateChestState;
        }
        SaveSystem.LoadCompletedEvent      -= OnGameStateLoaded;
        PickaxeController.PickaxeUpgraded  -= UpdateCallsToAction;
        PickaxeController.PickaxeSwitched  -= UpdateCallsToAction;
    }

    private void GameData_BlockAddedEvent(BlockIndex blockIndex, int numOfBlocks)
    {
        UpdateCallsToAction();
    }

    private void UpdateChestState()
    {
        UpdateChestCallToAction ();
    }

    /// <summary>
    /// Runs after a save finishes loading, when inventory and unlock data may have changed
    /// completely, so store items, the landscape starting screen and every pip are refreshed
    /// together.
    /// </summary>
    void OnGameStateLoaded()
    {
        // Refresh Store Case fills:
        var items = GameData.GearStoreItemList;
        for (int i = 0; i < items.Count; ++i)
            items[i].UpdateItem();


        // Inventory:
        if (GUIextensions.IsLandscape)
            // Wait a frame so that Instances of UIScreen Managers can initialize first:
            StartCoroutine(CoroutineUtility.SimpleWaitFrame(() => ToggleScreen ("InventoryMenu")));

        // Call-to-Action:
        UpdateChestCallToAction();
        UpdateCallsToAction();
    }

    void CheckForLandscapeStartingScreen()
    {
        if (GUIextensions.IsLandscape)
            // Wait a frame so that Instances of UIScreen Managers can initialize first:
            StartCoroutine(CoroutineUtility.SimpleWaitFrame(()=>ToggleScreen("InventoryMenu")));
    }

    /// <summary>
    /// The chest pip shows whenever at least one chest is ready, for example 2 ready chests turns
    /// it on and 0 turns it off.
    /// </summary>
    void UpdateChestCallToAction()
    {
        var count = ChestController.instance.GetNumReadyChests();
        chestPipRoot.SetActive(count > 0);
    }

    /// <summary>
    /// Shows the inventory pip when any pickaxe can be upgraded and is affordable, and the biome
    /// pip when the next biome is affordable, prestige is possible, or the top biome is already the
    /// last one.
    /// </summary>
    void UpdateCallsToAction()
	{
        // Inventory:
        //---------------------------
        // Calculate the Cost of Upgrading any Unlocked Item, if not Max:
        var numItems = System.Enum.GetValues(typeof(Pickaxe)).Length;
        bool pipEnabled = false;

        for (int i = 0; i < numItems; ++i)
        {
            // The index is cast straight to Pickaxe, so this relies on the enum values running 0
            // to n-1 in step with GetValues' length.
            var pick =  (Pickaxe)i;
            var upgradable = PickaxeController.IsUpgradableNow(pick);

            var blockType = PickaxeController.GetPurchaseBlock(pick);
            var upgradeCost = PickaxeController.GetBlockCost(pick);
            var currInv = GameData.activeBlockInventory[(int)blockType];

            // Pip when able to upgrade one of the visible pickaxes.
            if (currInv >= upgradeCost && upgradable)
            {
                pipEnabled = true;
                break;
            }    
        }
        
        inventoryPipRoot.SetActive(pipEnabled);

        // Biome:
        //---------------------------
        int topBiomeIx = GameData.TopBiomeIndex();
        // With 5 biomes and the top unlocked index at 2, this checks the cost of Biomes 3; at
        // index 4 there is no next biome, so the else branch keeps the pip on.
        if (topBiomeIx < GameData.biomesUnlocked.Length - 1)
        {
            // When the next biome has no cost entry, this block is skipped and only the prestige
            // check below can change the pip.
            if (GameBalance.gameBalance.BiomeCost.ContainsKey((Biomes)topBiomeIx+1))
            {
                ItemCost biomeCost = GameBalance.gameBalance.BiomeCost[(Biomes)topBiomeIx+1];
                int currInv = GameData.activeBlockInventory[(int)biomeCost.currencyBlock];
                // As in the pickaxe check, holding exactly the biome cost is enough here.
                biomePipRoot.SetActive(currInv >= biomeCost.cost);
            }

            // This comes after the cost check, so being able to prestige turns the pip on even
            // when the next biome is unaffordable.
            if (PrestigeController.CanPrestige())
                biomePipRoot.SetActive(true);
        }
        else
        {
            biomePipRoot.SetActive(true);
        }
    }
    void OnScreenChange(string p_screen, bool p_isModal)
    {
        // Modal screens open over a tab, so the highlights are left showing the tab underneath.
        if (p_isModal)
            return;

        // Reset the highlights:
        if (null == inventoryHighlight || null == storeHighlight || null == mapHighlight || null == settingsHighlight || null == playerHighlight)
            return;

        //===============================================
        // Sets the State of the lower screen icons:
        // Only deacts when it's a true top level screen.
        bool primaryScreen = isPrimaryScreen(p_screen);
        // Screens outside the primary list leave the current highlights untouched; "Main" or an
        // empty name matches no tab and clears every highlight.
        if (primaryScreen)
        {
            inventoryHighlight.SetHighlight (p_screen == "InventoryMenu");
            storeHighlight.SetHighlight (p_screen == "StoreScreen");
            mapHighlight.SetHighlight (p_screen == "BiomeScreen");
            settingsHighlight.SetHighlight (p_screen == "SocialScreen");
            playerHighlight.SetHighlight (p_screen == "PlayerEquipMenu");
            chestHightlight.SetHighlight (p_screen == "ChestScreen");

        }
    }

    //==============================================
    //USED BY SCENE UI BUTTONS: DO NOT CHANGE SIG/NAMES
    public void ToggleInventory()
    {
        if (buttonStates.HasFlag(MenuButtonDisabledState.Inventory))
            return;

        ToggleScreen("InventoryMenu");
    }
    public void ToggleStore()
    {
        if (buttonStates.HasFlag(MenuButtonDisabledState.Store))
            return;

        ToggleScreen("StoreScreen");
    }
	public void ToggleEquip()
	{
        if (buttonStates.HasFlag(MenuButtonDisabledState.Player))
            return;

		ToggleScreen("PlayerEquipMenu");
	}

    public void ToggleChest()
    {
        if (buttonStates.HasFlag(MenuButtonDisabledState.Chest))
            return;

        ToggleScreen("ChestScreen");
    }

    public void ToggleBiome()
    {
        if (buttonStates.HasFlag(MenuButtonDisabledState.Biome))
            return;

        ToggleScreen("BiomeScreen");
    }

    public void ToggleSettings()
    {
        if (buttonStates.HasFlag(MenuButtonDisabledState.Settings))
            return;

        ToggleScreen("SocialScreen");
    }


    /// <summary>
    /// Opens p_screen, or when it is already active returns to "Main" in portrait; in landscape
    /// re-tapping the active tab does nothing. The tab click sound plays only when the shown screen
    /// actually changed.
    /// </summary>
    void ToggleScreen(string p_screen)
    {
        bool playAudio = false;
        string activeScreen = UIScreenManager.Instance.GetActiveScreenName();
        if (p_screen == activeScreen)
        {
            if (!GUIextensions.IsLandscape)
            {
                UIScreenManager.Instance.Show("Main");
                playAudio = true;
            }
        }
        else
        {
            UIScreenManager.Instance.Show(p_screen);
            playAudio = true;
        }
        
        if (playAudio)
        {
            AudioManager.Play(ResourceManager.AudioLabel.TabClick, 0.0f);
        }
    }

    /// <summary>
    /// An empty or null name counts as primary, which is what the startup call in Start relies on.
    /// </summary>
    bool isPrimaryScreen(string p_screen)
	{
		return (p_screen == "InventoryMenu" ||
                       p_screen == "StoreScreen" ||
                       p_screen == "BiomeScreen" ||
                       p_screen == "SocialScreen" ||
                       p_screen == "PlayerEquipMenu" ||
                       p_screen == "Main" ||
                       p_screen == "PlayerEquipMenu" || 
                       p_screen == "ChestScreen")
                      || string.IsNullOrEmpty(p_screen);
	}

    /// <summary>
    /// Replaces the whole bit set, so any flag missing from newState is re-enabled.
    /// </summary>
    public void SetButtonStatus(MenuButtonDisabledState newState)
    {
        buttonStates = newState;
        UpdateButtonColors();
    }

    public void ClearButtonState(MenuButtonDisabledState clear)
    {
		// Clear the state given:
        buttonStates &= ~clear;
        UpdateButtonColors();
    }

    public void ClearAllButtonStates()
    {
        SetButtonStatus(MenuButtonDisabledState.None);
    }

    private void UpdateButtonColors()
    {
        for(int i = 0; i < buttonImages.Length; ++i)
        {
            // With state 0xA (Store and Chest), images 1 and 3 get DisabledButtonColor and the
            // rest go white.
            buttonImages[i].color = ((int)buttonStates & (1 << i)) != 0 ? DisabledButtonColor : Color.white;
        }
    }

    /// <summary>
    /// Opens an external sign-up form page through URLController.
    /// </summary>
    public void ShowBetaMenu()
    {
        URLController.OpenURL("https://forms.example/beta-signup");
    }
}
