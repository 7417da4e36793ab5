/*
 * Shows the active pickaxe's details (name, rarity, stats, icons, level, glow) with a grid of one
 * pooled item per pickaxe, and an upgrade area whose visibility follows whether the active pickaxe
 * can be upgraded now. Activate and Deactivate pair up: Activate subscribes to pickaxe-change and
 * block-added events, starts a glow-alpha coroutine and activates the items, and Deactivate undoes
 * each of these. OnPickaxeChange is the central refresh: it redraws the details, tweens the layout
 * between two anchor heights, refreshes the fill bar and re-sorts the grid. The upgrade button
 * spends blocks directly or, for runic costs, through a confirmation popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using M8;

public class UIPickaxeInventoryTab : UISubcanvas
{
    public GameObject           pickaxeItemTemplate;
    public LayoutGroup          layout;
    public Localize             pickaxeName;
    public TextMeshProUGUI      pickaxeStrength;
    public TextMeshProUGUI      pickaxeCritChance;
    public Image                powerIcon;
	public Image                pickaxeIcon;
    public RawImage             glowImg;
    public Localize             pickaxeRarityLocalizer;
    public GameObject           levelText;

    public LocalizationParamsManager    levelTextParam;
    // const strings that should match I2 localizer elements
    private const string levelParamKey = "LEVEL";

    public GameObject           upgradeButtonRoot;
    public Image                resourceTypeImage;
    public Image                upgradeProgressBar;
    public TextMeshProUGUI      resourceTypeText;
    public TextMeshProUGUI      upgradeCost;
    public CanvasGroup          upgradeRootFade;
    public Button               upgradeButton;
    public RectTransform        statDisplayRect;
    public RectTransform        gridAreaRect;

    // caches for use with LeanTween ScaleAreasForUpgradeButton()
    private LTRect              statDisplayLTRect;
    private LTRect              gridAreaLTRect;

    /// <summary>
    /// Counts failed upgrade attempts; on the fifth one a flyby popup is shown and the count resets
    /// to 0.
    /// </summary>
    private int                 errorCount;
    private const float         ANI_SPEED = 0.4f;

    private List<UIPickaxeInventoryItem> m_items = new List<UIPickaxeInventoryItem>();
    private bool                m_init;

	private Coroutine m_glowAlphaCoroutine = null;

    protected override void Activate ()
    {
        base.Activate();

        PickaxeGO_Controller.PickaxeChange     += OnPickaxeChange;
        GameData.BlockAddedEvent += GameData_BlockAddedEvent;

        if (!m_init)
        {
            // The grid is built once, on first activation, with one item per entry in
            // pickaxeLevels, and item i is given (Pickaxe)i; the pool is sized to that exact
            // count.
            int numItems = GameData.pickaxeLevels.Length;

            PoolController.CreatePool("UIPickaxeInventoryItem").AddType(pickaxeItemTemplate.transform, numItems, numItems, null);

            // Keep a List:
            for (int i = 0; i < numItems; ++i)
            {
                Transform trans = PoolController.Spawn("UIPickaxeInventoryItem", pickaxeItemTemplate.name, pickaxeItemTemplate.name, layout.transform);
                UIPickaxeInventoryItem item = trans.GetComponent<UIPickaxeInventoryItem>();

                item.pickaxe = (Pickaxe)i;
                item.UpdateData();

                m_items.Add(item);
            }

            // cache the LeanTween-related anchor modifications
            statDisplayLTRect = statDisplayRect.RectTransformToLTRect();
            // The LTRect heights start at the current anchors so the first tween starts from the
            // layout as it stands.
            statDisplayLTRect.height  = statDisplayRect.anchorMin.y;
            gridAreaLTRect = gridAreaRect.RectTransformToLTRect();
            gridAreaLTRect.height  = gridAreaRect.anchorMax.y;

            m_init = true;
        }

		// Stopped in Deactivate, so each activation runs exactly one glow coroutine.
		m_glowAlphaCoroutine = StartCoroutine(UpdateGlowAlpha());

        // Setup the screen prior to initializing the ScrollRect objects:
        bool upgradable = PickaxeController.IsUpgradableNow(PickaxeController.ActivePickaxe);
        //show level text if it's not the initial lvl 1
        bool showLevelText = (upgradable || PickaxeController.GetLevel(PickaxeController.ActivePickaxe) > 1);
        levelText.SetActive(false);

        // cache off the upgradable status since we're legacy tweening now.
        bool hasUpgradeOption = PickaxeController.IsUpgradableNow(PickaxeController.ActivePickaxe);

        // Initial location of anchored elements
        float upgradeButtonAnchor      = (upgradable) ? 0.685f : 0.76f;
        // The anchors are set directly because the instant call below skips its copy loop, so
        // nothing else would move them on activation.
        gridAreaRect.anchorMax         = new Vector2 (1f, upgradeButtonAnchor);
        statDisplayRect.anchorMin      = new Vector2 (0.0f, upgradeButtonAnchor);
        // The upgrade area starts fully visible when upgradable and fully transparent otherwise;
        // the instant tween then pins it at that alpha.
        upgradeRootFade.alpha          = (upgradable) ? 1f : 0;


        StartCoroutine(ScaleAreasForUpgradeButton(upgradable, true));

        // OnPickaxeChange already re-sorts the grid, so SortAndUpdate runs twice on activation.
        OnPickaxeChange();
        SortAndUpdate();

        for (int i = 0; i < m_items.Count; i++)
        {
            m_items[i].Activate();
        }
	}

	protected override void Deactivate()
	{
        base.Deactivate();

        PickaxeGO_Controller.PickaxeChange     -= OnPickaxeChange;
        GameData.BlockAddedEvent -= GameData_BlockAddedEvent;

		if (m_glowAlphaCoroutine != null)
		{
			StopCoroutine(m_glowAlphaCoroutine);
			m_glowAlphaCoroutine = null;
		}

        for (int i = 0; i < m_items.Count; i++)
        {
            m_items[i].Deactivate();
        }
	}

	public void OnInfoButton()
	{
        ResourceManager.PopupViewController.ShowPopup(new PickaxeInfoPopup(PickaxeController.ActivePickaxe));
        UIScreenManager.Instance.QueueModal(new UIPopupQueueData("GUIClickBlocker"));
	}

    public void OnUpgradeButton()
    {
        Pickaxe currPick = PickaxeController.ActivePickaxe;
        int currLevel = PickaxeController.GetLevel(currPick);
        int upgradeCost = PickaxeController.GetBlockCost(currPick);
        BlockIndex currType = PickaxeController.GetPurchaseBlock(currPick);
        string name = PickaxeController.GetName(currPick);

        // If its runic, use the Spend Runic Popup instead:
        if (PickaxeController.GetPurchaseBlock(currPick) == BlockIndex.Runic)
        {
            // The upgrade only happens if the player confirms the popup; the OnPickaxeChange call
            // below runs straight away and shows the state before spending.
            ResourceManager.PopupViewController.ShowPopup(new SpendRunicPopup(name + " Level " + (currLevel +1), upgradeCost, () => { GameData.upgradePickaxeWithBlock(currPick); }));
        }
        else
        {
            if (!GameData.upgradePickaxeWithBlock(currPick))
            {
                errorCount++;
            }

            // For example five failed taps in a row show the flyby for the missing block type and
            // the counter starts over.
            if (errorCount >= 5)
            {
                errorCount = 0;
                ResourceManager.PopupViewController.ShowPopup(new FlybyPopup(currType, 2.5f));
            }
        }

        OnPickaxeChange();
    }

    void SortAndUpdate()
    { 
        // Unlocked pickaxes come first, then the rest in render order; equal items compare as 0.
        m_items.Sort((x, y) =>
        {
            bool xUnlocked = PickaxeController.IsUnlocked(x.pickaxe);
            bool yUnlocked = PickaxeController.IsUnlocked(y.pickaxe);

            if (xUnlocked == yUnlocked)
            {
                // sort by renderOrder
                return PickaxeController.GetRenderOder(x.pickaxe).CompareTo(PickaxeController.GetRenderOder(y.pickaxe));
            }
            // List all Unlocked items first:
            else if (xUnlocked && !yUnlocked)
            {
                return -1;
            }
            else if (!xUnlocked && yUnlocked)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        });

        for (int i = 0; i < m_items.Count; i++)
        {
            // Sibling order drives the layout group, so the sorted list order becomes the
            // on-screen order.
            m_items[i].transform.SetSiblingIndex(i);
            m_items[i].UpdateData();
        }
    }
    void OnPickaxeChange()
	{
		string strength = string.Empty;
		string critChance = string.Empty;
		// Strength and crit text come back as ready-made strings for the active pickaxe.
		PickaxeController.GetStrAndCritStrings(PickaxeController.ActivePickaxe, out strength, out critChance);
		pickaxeStrength.text = strength;
		pickaxeCritChance.text = critChance;

        // Name:
        pickaxeName.SetTerm(Localizer.GetTermKey(PickaxeController.ActivePickaxe));
        // Rarity:
        pickaxeRarityLocalizer.SetTerm(Localizer.GetTermKey(PickaxeController.GetRarity(PickaxeController.ActivePickaxe)));
        // Rarity Text color:
        TextMeshProUGUI textMeshText = pickaxeRarityLocalizer.gameObject.GetComponent<TextMeshProUGUI>();
        textMeshText.color = ResourceManager.GetColorForRarity(PickaxeController.GetRarity(PickaxeController.ActivePickaxe));

        // Vanity text color:
        bool vanityActive = PickaxeController.isVanity(PickaxeController.ActivePickaxe);
        // Vanity pickaxes show their stats in orange instead of white.
        Color orange = new Color(1f, 0.5f, 0f, 1.0f);
        pickaxeStrength.color   = (vanityActive) ? orange : Color.white;
        pickaxeCritChance.color = (vanityActive) ? orange : Color.white;

        // Icons handled individually since they are no longer individual Image Assets:
        powerIcon.sprite    = PickaxeController.GetPowIconSprite (PickaxeController.ActivePickaxe);
        pickaxeIcon.sprite  = PickaxeController.GetPickaxeSprite (PickaxeController.ActivePickaxe);

        // Level:
        var currLevel = (PickaxeController.GetLevel(PickaxeController.ActivePickaxe));
        levelTextParam.SetParameterValue(levelParamKey, currLevel.ToString(), true);

        // Upgradable Area:
        bool upgradable = PickaxeController.IsUpgradableNow(PickaxeController.ActivePickaxe);
        // A new tween coroutine starts on every change, moving the layout to the upgradable or
        // non-upgradable anchor.
        StartCoroutine(ScaleAreasForUpgradeButton(upgradable));

		// Glow:
        bool glow = PickaxeController.HasGlow(PickaxeController.ActivePickaxe);
		// Only the color's alpha is overridden later by UpdateGlowAlpha; texture and tint come
		// from the pickaxe here.
		if (glow && null != glowImg)
		{
			Texture2D tex = PickaxeController.GetGlowTexture(PickaxeController.ActivePickaxe);
			Color color = PickaxeController.GetGlowColor(PickaxeController.ActivePickaxe);
			glowImg.texture = tex;
			glowImg.color = color;		
		}
        if (null != glowImg)
            glowImg.enabled = glow;

        // Progress of Upgrade:
        UpdateFillBar();

        SortAndUpdate();
    }

    /// <summary>
    /// Tweens the stats and grid areas to a shared anchor line (0.685 with the upgrade button, 0.76
    /// without) and fades the upgrade area in or out. The level text shows when the button is shown
    /// or the level is above 1.
    /// </summary>
    IEnumerator ScaleAreasForUpgradeButton(bool p_showButton, bool p_instant = false)
    {
        float tweenTime = ANI_SPEED;
        if(p_instant)
        {
            // With p_instant the tweens run with zero duration and the copy loop below is skipped
            // entirely.
            tweenTime = 0;
        }

        // scale the anchors of the grid box and the stats area to fit with or without the upgrade button area filling the bottom
        float anchorLimit = (p_showButton) ? 0.685f : 0.76f;

        LeanTween.scale(statDisplayLTRect, new Vector2(0f, anchorLimit), tweenTime);

        LeanTween.scale(gridAreaLTRect, new Vector2(0f, anchorLimit), tweenTime);

        LeanTween.alphaCanvas(upgradeRootFade, (p_showButton) ? 1f : 0f, tweenTime);
        levelText.SetActive(p_showButton || PickaxeController.GetLevel(PickaxeController.ActivePickaxe) > 1);    

        float timeStart = Time.unscaledTime;
        // The copy loop runs for 0.5 s of unscaled time, covering the 0.4 s tween, and keeps
        // working when Time.timeScale is 0.
        while (Time.unscaledTime - timeStart < 0.5f && !p_instant)
        {
            //lock anchors to values in LTRect
            Vector2 statDisplayRectAnchMin = statDisplayRect.anchorMin;
            // Each frame the tweened LTRect height is written into the y anchor, the only route
            // from the tween to the actual layout.
            statDisplayRectAnchMin.y = statDisplayLTRect.height;
            statDisplayRect.anchorMin = statDisplayRectAnchMin;

            Vector2 gridAreaRectAnchMax = gridAreaRect.anchorMax;
            gridAreaRectAnchMax.y = gridAreaLTRect.height;
            gridAreaRect.anchorMax = gridAreaRectAnchMax;
            yield return new WaitForEndOfFrame();
        }
    }
   
    void GameData_BlockAddedEvent(BlockIndex blockIndex, int numOfBlocks)
    {
        // The bar is refreshed only when the added block is the type the active pickaxe's upgrade
        // is bought with.
        if (PickaxeController.GetPurchaseBlock(PickaxeController.ActivePickaxe) == blockIndex)
        {
            UpdateFillBar();
        }
    }
    
    /// <summary>
    /// When the active pickaxe cannot be upgraded the bar is left as is, since the upgrade area is
    /// faded out.
    /// </summary>
    void UpdateFillBar()
    {
        bool canUpgrade = PickaxeController.IsUpgradableNow(PickaxeController.ActivePickaxe);

        if (canUpgrade)
        {
            var currBlock = PickaxeController.GetPurchaseBlock(PickaxeController.ActivePickaxe);
            int blockCost = PickaxeController.GetBlockCost(PickaxeController.ActivePickaxe);
            var currInv = GameData.activeBlockInventory[(int)currBlock];

            if(currBlock == BlockIndex.Runic)
            {
                // Runic upgrades are paid from the runic dust count, not the block inventory.
                currInv = RunicDust.GetCount();
            }
            resourceTypeImage.sprite = BlockLevelManager.BlockDataDict[currBlock].Icon;
            resourceTypeText.text = Localizer.GetLocalString(currBlock);
            upgradeCost.text = blockCost.ToString();

            // For example 30 held against a cost of 60 gives a fill of 0.5.
            float fillPercentage = (float)currInv / (float)blockCost;
            upgradeProgressBar.fillAmount = fillPercentage;
        }
    }

	/// <summary>
	/// Runs until stopped in Deactivate, copying the shared GlowAlphaLerp into the glow image's
	/// alpha at the end of each frame so its pulse stays in step with other glows.
	/// </summary>
	IEnumerator UpdateGlowAlpha()
	{
		WaitForEndOfFrame waitFrame = new WaitForEndOfFrame();
		while (true)
		{
			if (null != glowImg)
			{
				Color col = glowImg.color;
				col.a = ResourceManager.mainGUI.GlowAlphaLerp;
				glowImg.color = col;
			}
			yield return waitFrame;
		}
	}
}
