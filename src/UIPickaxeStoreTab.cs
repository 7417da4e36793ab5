/*
 * Lists the pickaxes that are locked but purchasable as pooled rows, ordered with affordable rows
 * first, and shows a localized explanation when no row is visible. Rows are built once on first
 * activation and kept afterwards; later activations re-sort and refresh them and forward activate
 * or deactivate calls to each row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using M8;
using TMPro;

public class UIPickaxeStoreTab : UISubcanvas
{
    public LayoutGroup      layout;
    public GameObject       itemTemplate;
    public Localize         emptyTextLoc;
    private bool            m_init;

    /// <summary>
    /// Maps each data row to its widget so the sorted data order can be applied to widget sibling
    /// order.
    /// </summary>
    private Dictionary<PickaxeStoreScrollView.PickaxeStoreRow, UIPickaxeStoreRow> m_pickToWidgetDict = new Dictionary<PickaxeStoreScrollView.PickaxeStoreRow, UIPickaxeStoreRow>();
    private List<PickaxeStoreScrollView.PickaxeStoreRow> m_pickItems = new List<PickaxeStoreScrollView.PickaxeStoreRow>();

    private const string emptyNeedBiome     = "UI_MENUS/PICKAXE_STORE_EMPTY_BIOME";
    private const string emptyNeedSpecial   = "UI_MENUS/PICKAXE_STORE_EMPTY_SPECIAL";
    private const string emptyNeedChest     = "UI_MENUS/PICKAXE_STORE_EMPTY_CHEST";
    private const string emptyAllUnlocked   = "UI_MENUS/PICKAXE_STORE_EMPTY_DONE";

    /// <summary>
    /// Public so rows given parentTab can reach it.
    /// </summary>
    public int errorCount = 0;

    protected override void Activate ()
    {
        base.Activate ();

        if (!m_init)
        {
            initPickStoreData();

            m_init = true;
        }

        UpdateView();

        // Update all the items now:
        foreach (UIPickaxeStoreRow row in m_pickToWidgetDict.Values)
        {
            row.OnActivate();
        }
    }

    protected override void Deactivate()
	{
		base.Deactivate();

        foreach (UIPickaxeStoreRow row in m_pickToWidgetDict.Values)
        {
            row.OnDeactivate();
        }
	}

    void initPickStoreData()
    {
        // Create a list of Item entries, describing their layout position.
        var entries = new List<PickaxeStoreScrollView.PickaxeStoreRow>();

        // Add Locked, Purchasable Items - One row per Pickaxe:
        var numPickaxe = GameData.pickaxeLevels.Length;
        // Walks pickaxes in render order, so originalListIndex below records each row's render
        // position.
        for (int i = 0; i < numPickaxe; i++)
        {
            Pickaxe thisPick = PickaxeController.PickaxeRenderOrder[i];
            if(PickaxeController.IsLocked(thisPick) && PickaxeController.IsPurchasable(thisPick))
            {
                entries.Add(new PickaxeStoreScrollView.PickaxeStoreRow(thisPick));
            }
        }

        // Create view widgets
        int numElems = entries.Count;
        // With no locked purchasable pickaxes the pool gets zero entries and no rows are spawned,
        // leaving the empty text to show.
        PoolController.CreatePool("UIPickaxeStoreRow").AddType(itemTemplate.transform, numElems, numElems, null);

        for (int i = 0; i < numElems; i++)
        {
            Transform trans = PoolController.Spawn("UIPickaxeStoreRow", itemTemplate.name, itemTemplate.name, layout.transform);
            UIPickaxeStoreRow item = trans.GetComponent<UIPickaxeStoreRow>();

            item.targetItem = entries[i];
            // Saved so UpdateView can restore render order among rows of equal affordability.
            item.targetItem.originalListIndex = i;
            item.UpdateView();

            item.parentTab = this;

            m_pickToWidgetDict.Add(item.targetItem, item);
        }

        m_pickItems = entries;
        UpdateView();
    }

  
    public void UpdateView()
    {
        m_pickItems.Sort((x, y) =>
        {
            bool xAffordable = x.IsAffordable();
            bool yAffordable = y.IsAffordable();

            if (xAffordable == yAffordable)
            {

                // Rows with the same affordability keep the order they were created in, i.e.
                // render order.
                return x.originalListIndex < y.originalListIndex ? -1 : 1;
            }
            else if (xAffordable && !yAffordable)
            {
                return -1;
            }
            else if (!xAffordable && yAffordable)
            {
                return 1;
            }

            return 0;
        }); 

        for (int i = 0; i < m_pickItems.Count; i++)
        {
            var currItem = m_pickItems[i];
            var currWidget = m_pickToWidgetDict[currItem];
            currWidget.transform.SetSiblingIndex(i);
        }

        var showTitle = false;
        foreach(var item in m_pickToWidgetDict.Keys) {
            var widget = m_pickToWidgetDict[item];
            widget.UpdateView();

            // The empty text is hidden as soon as one row is not skipped; when every row is
            // skipped, or none exist, it is shown.
            if(item.skipped == false) {
                showTitle = true;
            }
        }

        emptyTextLoc.gameObject.SetActive(!showTitle);
        if(!showTitle) {
            emptyTextLoc.SetTerm(GetEmptyTextTerm());
        }
    }

    /// <summary>
    /// Checks in a fixed order and returns the first unmet goal: biome pickaxes while Runic
    /// Entrance is locked, then store pickaxes, then normal chest pickaxes, and otherwise the
    /// all-unlocked text.
    /// </summary>
    public string GetEmptyTextTerm()
    {
        if(!PickaxeController.AllBiomePickaxesUnlocked() && !GameData.biomesUnlocked[(int)Biomes.RunicEntrance]) {
            return emptyNeedBiome;
        }
        else if(!PickaxeController.AllStorePickaxesUnlocked()) {
            return emptyNeedSpecial;
        }
        else if(!PickaxeController.AllNormalChestPickaxesUnlocked()) {
            return emptyNeedChest;
        }
        else {
            return emptyAllUnlocked;
        }
    }
}
