/*
 * Shows one collapsible group of block tiles for a biome, or for the special or seasonal set,
 * inside the furnace or block inventory screens. Expanding fills the group from the "Furnace"
 * object pool. SpawnChildren picks the blocks to show and binds them to reused or new
 * UIBlockWidget tiles, UpdateView sorts them and sets the heading, and ResizeToContentSize makes
 * the ContentSizeFitter recompute the height a frame later. Contracting returns every tile to the
 * pool. OnActivate subscribes to GameData.BlockAddedEvent so tiles are rebuilt when stock changes,
 * and OnDeactivate unsubscribes; clicks also record the expanded state in a static array on the
 * owning screen.
 */
using UnityEngine;
using UnityEngine.UI;
using M8;
using System.Collections.Generic;
using TMPro;
using I2.Loc;
using UnityEngine.EventSystems;
using System;

public class UIBlockBiomeGroup : MonoBehaviour {
    /// <summary>
    /// Biome whose affiliated blocks fill the group and whose term titles it; also the slot index
    /// in the expanded-state array when the group is neither special nor seasonal.
    /// </summary>
    public Biomes targetBiome;
    [Sirenix.OdinInspector.ReadOnly]
    public float origLayoutHeight = 80;
    /// <summary>
    /// Seconds the main button stays non-interactable after a click, so a second tap can't toggle
    /// the group again before the timer re-enables it.
    /// </summary>
    public float buttonReenableTime = 0.25f;

    public RectTransform layoutTransform;
    public GameObject blockSelectPrototype;
    public Localize biomeNameLocalizer;

    public UIGridLayout layout;
    public Button mainButton;
    /// <summary>
    /// Chooses which screen's static expanded-state array UpdateExpandStatus writes into: the
    /// furnace select screen's when true, otherwise the inventory tab's.
    /// </summary>
    public bool isFurnace;
    public bool startExpanded;
    public bool showBlocksNoRecipe = true;
    /// <summary>
    /// The special and seasonal flags replace both the biome's block list and its heading; special
    /// takes priority when both are set.
    /// </summary>
    public bool showSpecialBlocks = false;
    public bool hideSpecialBiomeAffinity = false;
    public bool showSeasonalBlocks = false;
    /// <summary>
    /// Only matters for seasonal blocks: when false, blocks whose season differs from
    /// GameData.ACTIVE_SEASON are skipped.
    /// </summary>
    public bool showOutOfSeasonBlocks = true;
    public bool autoShrinkOnDisable = true;

    public EventTrigger.TriggerEvent OnContractEvent;
    public EventTrigger.TriggerEvent OnExpandEvent;
    public ResourceManager.AudioLabel openAudio;
    public ResourceManager.AudioLabel closeAudio;

    /// <summary>
    /// Tiles currently taken from the pool; SpawnChildren reuses them in place and UpdateView puts
    /// them in display order.
    /// </summary>
    private List<UIBlockWidget> m_children = new List<UIBlockWidget>();
    private bool m_expanded = false;

    /// <summary>
    /// Orders tiles by OrderRank, then by BlockType; two blocks equal on both keys compare as 0.
    /// </summary>
    private static Comparison<UIBlockWidget> comparison = delegate (UIBlockWidget x, UIBlockWidget y)
    {
        int orderX = BlockLevelManager.BlockDataDict[x.selectedBlock].OrderRank;
        int orderY = BlockLevelManager.BlockDataDict[y.selectedBlock].OrderRank;
        if (orderX == orderY)
        {
            int typeX = (int)BlockLevelManager.BlockDataDict[x.selectedBlock].BlockType;
            int typeY = (int)BlockLevelManager.BlockDataDict[y.selectedBlock].BlockType;
            return typeX.CompareTo(typeY);
        }
        return orderX.CompareTo(orderY);
    };

    private bool m_poolSpawned;
    
    private const string specialKey = "BIOMES/SPECIAL";
    private const string seasonalKey = "BIOMES/SEASONAL";

    private void Awake()
    {
        // Adds the tile prototype to the pool that SpawnBlockChild spawns from; the flag keeps
        // this to one registration per component.
        if (!m_poolSpawned)
        {
            PoolController.CreatePool("Furnace").AddType(blockSelectPrototype.transform, 50, 50);
            m_poolSpawned = true;
        }

        if (startExpanded)
        {
            StartCoroutine(CoroutineUtility.SimpleWaitFrame(() =>
            {
                ExpandView();
            }));
        }
    }

    public void OnActivate()
    {
        GameData.BlockAddedEvent += GameData_BlockAddedEvent;
        for(int i=0; i < m_children.Count; i++)
        {
            m_children[i].OnActivate();
        }
    }

    public void OnDeactivate()
    {
        GameData.BlockAddedEvent -= GameData_BlockAddedEvent;
        // ContractView deactivates and releases every tile and clears m_children, so when
        // auto-shrink is on the loop below finds no tiles left.
        if(autoShrinkOnDisable)
        {
            ContractView();
        }
        for (int i = 0; i < m_children.Count; i++)
        {
            m_children[i].OnDeactivate();
        }
    }

    private void OnDestroy()
    {
        // Unsubscribes again in case the object is destroyed while still active; removing a
        // handler that isn't attached does nothing.
        GameData.BlockAddedEvent -= GameData_BlockAddedEvent;
    }

    public void UpdateView()
    {
        m_children.Sort(comparison);

        if(null != layout)
        {
            for (int i = 0; i < m_children.Count; i++)
            {
                // Moving each tile to its sorted index makes the on-screen order match m_children
                // before the rows are balanced.
                layout.SetSiblingIndex(m_children[i].transform, i);
            }
            layout.BalanceRows();
        }
        // The heading term follows the same priority as SpawnChildren: special, then seasonal,
        // then the biome's own term.
        if (showSpecialBlocks)
        {
            biomeNameLocalizer.SetTerm(specialKey);
        }
        else if (showSeasonalBlocks)
        {
            biomeNameLocalizer.SetTerm(seasonalKey);
        }
        else
        {
            biomeNameLocalizer.SetTerm(Localizer.GetTermKey(targetBiome));
        }
        if (m_expanded && isActiveAndEnabled)
        {
            // The size is refit a frame later so the fitter sees the reordered rows; coroutines
            // can only start on an active object, hence the isActiveAndEnabled check.
            StartCoroutine(CoroutineUtility.SimpleWaitFrame(ResizeToContentSize));
        }
    }

    public void OnButtonClick()
    {
        if(m_expanded)
        {
            ContractView();
        }
        else
        {
            ExpandView();
        }
        // The remembered state is written only here, so ToggleView and the startExpanded expansion
        // don't change it.
        UpdateExpandStatus();
        if(null != mainButton)
        {
            mainButton.interactable = false;
            StartCoroutine(CoroutineUtility.SimpleTimer(buttonReenableTime, ReenableButton));
        }
    }

    public void ToggleView(bool expanded, bool suppressAnimation)
    {
        if(expanded)
        {
            ExpandView(suppressAnimation);
        }
        else
        {
            ContractView(suppressAnimation);
        }
    }

    public void ExpandView(bool suppressAnimation = false)
    {
        // Order matters: tiles exist before the resize, and m_expanded is set before UpdateView so
        // that UpdateView schedules its own refit for the next frame.
        SpawnChildren();
        ResizeToContentSize();
        m_expanded = true;
        UpdateView();
        BaseEventData data = new BaseEventData(EventSystem.current);
        data.selectedObject = gameObject;
        // Listeners receive this group's GameObject as the selected object.
        OnExpandEvent.Invoke(data);
    }

    public void ContractView(bool suppressAnimation = false)
    {
        ReleaseChildren();
        m_expanded = false;
        BaseEventData data = new BaseEventData(EventSystem.current);
        data.selectedObject = gameObject;
        OnContractEvent.Invoke(data);
        ResizeToContentSize();
    }

    private void UpdateExpandStatus()
    {
        //NOTE: This code ties into static members on the UIBlockInventoryTab & UIFurnaceBlockSelectScreen to
        //      enable remembering which biome groups were expanded when you exit the block inventory or select
        //      screens.  Watch out for how you structure these calls in the editor.
        bool[] expandedStates = (isFurnace) ? UIFurnaceBlockSelectScreen.biomeTabExpanded : UIBlockInventoryTab.biomeTabExpanded;

        if (showSpecialBlocks)
        {
            // Special and seasonal groups use the last two slots, after the per-biome slots; with
            // a 10-entry array the special group writes index 8 and the seasonal group index 9.
            expandedStates[expandedStates.Length - 2] = m_expanded;
        }
        else if (showSeasonalBlocks)
        {
            expandedStates[expandedStates.Length - 1] = m_expanded;
        }
        else
        {
            // A biome whose index falls outside the array is simply not remembered.
            if ((int)targetBiome < expandedStates.Length)
                expandedStates[(int)targetBiome] = m_expanded;
        }
    }

    private void ReenableButton()
    {
        if (null != mainButton)
        {
            mainButton.interactable = true;
        }
    }
    
    private void SpawnChildren()
    {
        int count = 0;
        // Starts from the biome's affiliated blocks; the special or seasonal list replaces them
        // when that flag is set.
        List<BlockIndex> biomeBlocks = BiomeController.Instance.GetBlockAffiliationsForBiome(targetBiome) ;

        if (showSpecialBlocks)
        {
            biomeBlocks = BiomeController.SpecialBlocks;
        }
        else if (showSeasonalBlocks)
        {
            biomeBlocks = BiomeController.SeasonalBlocks;
        }
        
        foreach(BlockIndex b in biomeBlocks)
        {
            // Each check below skips a block: special blocks outside the special group, special
            // blocks whose affinity biome is still locked when hideSpecialBiomeAffinity is set,
            // seasonal blocks outside the seasonal group or out of season while out-of-season
            // display is off, blocks without a recipe when showBlocksNoRecipe is off, and three
            // fixed block types.
            if (BlockLevelManager.BlockDataDict[b].isSpecialBlock && !showSpecialBlocks)
            {
                continue;
            }
            if (BlockLevelManager.BlockDataDict[b].isSpecialBlock && showSpecialBlocks && hideSpecialBiomeAffinity)
            {
                Biomes affinityBiome = BlockLevelManager.BlockDataDict[b].BiomeAffinity;

                if (GameData.biomesUnlocked[(int)affinityBiome] == false)
                    continue;

            }
            if (BlockLevelManager.BlockDataDict[b].IsSeasonal)
            {
                if (!showSeasonalBlocks || (GameData.ACTIVE_SEASON != BlockLevelManager.BlockDataDict[b].Season && !showOutOfSeasonBlocks))
                {
                    continue;
                }
            }
            if (!BlockLevelManager.BlockDataDict[b].HasRecipe && !showBlocksNoRecipe)
            {
                continue;
            }
            int inventoryCount = GameData.activeBlockInventory[(int)b];
            // With showBlocksNoRecipe on, a block with zero or negative stock is also skipped, so
            // that group lists only blocks held in inventory.
            if(inventoryCount <= 0 && showBlocksNoRecipe)
            {
                continue;
            }
            if(b == BlockIndex.Runic || b == BlockIndex.EnderPearl || b == BlockIndex.ArtifactDust)
            {
                continue;
            }
            UIBlockWidget child = null;
            // Tiles are reused by position: the n-th shown block rebinds the n-th existing tile,
            // and only the overflow spawns new ones.
            if(count < m_children.Count)
            {
                child = m_children[count];
            }
            else
            {
                child = SpawnBlockChild();
            }

            child.SetBlock(b);
            count++;
        }
        // Release any leftover blocks if the pool is too big.
        for(int i=count; i<m_children.Count; i++)
        {
            var block = m_children[i];
            m_children.RemoveAt(i);
            // RemoveAt shifts the list down, so i steps back to read the same index again; with 5
            // tiles and 3 shown blocks, index 3 is removed twice, leaving 3 tiles.
            i--;
            if (null != layout)
            {
                layout.RemoveChild(block.transform, true);
            }
            PoolController.ReleaseAuto(block.transform);
        }
        //Once we spawn our child views, make sure they are all activated.
        for(int i=0; i < m_children.Count; i++)
        {
            // Every kept or new tile is activated, which subscribes it to block-added updates and
            // fades it in.
            m_children[i].OnActivate();
        }
    }

    public void ReleaseChildren()
    {
        // Each tile is deactivated first so it unsubscribes from GameData before going back to the
        // pool.
        for (int i = 0; i < m_children.Count; i++)
        {
            m_children[i].OnDeactivate();
            PoolController.ReleaseAuto(m_children[i].transform);
            if (null != layout)
            {
                layout.RemoveChild(m_children[i].transform, true);
            }
        }
        m_children.Clear();
    }

    private UIBlockWidget SpawnBlockChild()
    {
        // Spawned under layoutTransform from the Furnace pool, using the prototype's name as the
        // type; the widget is appended to m_children here, so callers must not add it again.
        var go = PoolController.Spawn("Furnace", blockSelectPrototype.name, blockSelectPrototype.name, layoutTransform);
        var widget = go.GetComponent<UIBlockWidget>();
        m_children.Add(widget);
        if (null != layout)
        {
            layout.AddObject(go, false, -1);
        }
        return widget;
    }

    private void GameData_BlockAddedEvent(BlockIndex blockIndex, int numOfBlocks)
    {
        // Blocks whose affinity is this biome trigger a refresh, and special or seasonal blocks for
        // the special or seasonal group; an expanded group first rebinds its tiles to the stock.
        BlockData data = BlockLevelManager.BlockDataDict[blockIndex];
        if(data.BiomeAffinity == targetBiome || (showSpecialBlocks && data.isSpecialBlock) || (showSeasonalBlocks && data.IsSeasonal))
        {
            if (m_expanded)
            {
                SpawnChildren();
            }
            UpdateView();
        }
    }

    private void ResizeToContentSize()
    {
        // Turning the fitter off and back on a frame later makes it recalculate the group's size
        // from its current children; nothing happens while the object is inactive or has no
        // fitter.
        if(isActiveAndEnabled)
        { // Disable and enable the content size fitter to resize.
            var fitter = GetComponent<ContentSizeFitter>();
            if (null != fitter)
            {
                fitter.enabled = false;
                StartCoroutine(CoroutineUtility.SimpleWaitFrame(() =>
                {
                    fitter.enabled = true;
                }));
            }
        }
    }
}
