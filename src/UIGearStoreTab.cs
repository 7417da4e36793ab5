/*
 * Shows the gear store list. Each activation spawns a pooled widget for every store item that has
 * none yet and is not skipped after UpdateItem, refreshes all widgets, shows a prestige upsell
 * when no gear item remains, and reorders widgets by the chosen sort mode. Widgets receive
 * OnActivate and OnDeactivate along with the tab.
 */
using System;
using System.Collections.Generic;
using M8;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class UIGearStoreTab : UISubcanvas
{
	public LayoutGroup layout;
	public GameObject itemTemplate;
	public GameObject prestigeUpSellRoot;
	public LocalizationParamsManager prestigeUpSellLocParam;

	/// <summary>
	/// Buy button of the widget whose item is Boots gear, captured while spawning.
	/// </summary>
	[HideInInspector]
	public Button bootsBuyButton;

	Dictionary<GearStoreItem, UIGearStoreItem> m_gearToWidgetDict = new Dictionary<GearStoreItem, UIGearStoreItem>();
	List<GearStoreItem> m_gearItems = new List<GearStoreItem>();
	const string upsellKey = "TIER";

	protected override void Activate()
	{
		base.Activate();

		initGearStoreData();
		UpdateView();
		UpdateSortOrder();

		foreach (var widget in m_gearToWidgetDict.Values)
		{
			widget.OnActivate();
		}
	}

	protected override void Deactivate()
	{
		base.Deactivate();

		foreach (var widget in m_gearToWidgetDict.Values)
		{
			widget.OnDeactivate();
		}
	}

	private void initGearStoreData()
	{
		m_gearItems = GameData.GearStoreItemList;
		M8.PoolController.CreatePool ("UIGearStoreItems").AddType (itemTemplate.transform, m_gearItems.Count, m_gearItems.Count, null);

		for (int i = 0; i < m_gearItems.Count; ++i) 
		{
			// Items that already have a widget are passed over, so repeated activations add only
			// new ones; skipped items get no widget and are rechecked next time.
			if (m_gearToWidgetDict.ContainsKey (m_gearItems [i]))
			{
                continue;
            }
            m_gearItems[i].UpdateItem();

            if (m_gearItems[i].skipped)
            {
                continue;
            }

            var newItem = M8.PoolController.Spawn ("UIGearStoreItems", 
                                                   itemTemplate.name, 
                                                   itemTemplate.name, 
                                                   layout.transform);
			var iItem = newItem.GetComponent<UIGearStoreItem> ();
			iItem.targetItem = m_gearItems [i];
			iItem.parentTab = this;

			if (iItem.targetItem.iType == GearStoreItem.ItemType.Gear && iItem.targetItem.itemIndex == (int)PPSEquipment.Boots) 
			{
				bootsBuyButton = iItem.buyButton;
			}
			m_gearToWidgetDict.Add (m_gearItems [i], iItem);
		}
	}

	public void UpdateView()
	{
		// Set by any non-skipped gear-type widget, not only boots.
		bool playerHasAvailableBoots = false;
		foreach (GearStoreItem key in m_gearToWidgetDict.Keys)
		{
			var item = m_gearToWidgetDict [key];
			item.UpdateView ();
			if (item.targetItem.iType == GearStoreItem.ItemType.Gear) 
			{
				if (!item.targetItem.skipped) 
				{
					playerHasAvailableBoots = true;
				}
			}
		}

		// With no gear left and prestige below max, the upsell names the next tier and moves to
		// the top; otherwise it is hidden.
		if (!playerHasAvailableBoots && PrestigeController.Level < PrestigeController.MaxLevel)
		{
			prestigeUpSellLocParam.SetParameterValue (upsellKey, ItemTiers.GetTierName (PrestigeController.Level + 1), true);
			prestigeUpSellRoot.transform.SetSiblingIndex (0);
			prestigeUpSellRoot.SetActive (true);
		}
        else if (prestigeUpSellRoot.activeInHierarchy)
		{
			prestigeUpSellRoot.SetActive (false);
		}
	}

	void UpdateSortOrder()
	{
		var keyList = new List<GearStoreItem>(m_gearToWidgetDict.Keys);
		// Mode -1 puts runic-cost items after others and keeps original order within each group.
		if (GameData.gearStoreSorting == -1)
		{
            keyList.Sort((GearStoreItem x, GearStoreItem y) =>
            {
                if ((x.iCost != null) && (y.iCost != null))
                {
                    var xRunic = (x.iCost.currencyBlock == BlockIndex.Runic);
                    var yRunic = (y.iCost.currencyBlock == BlockIndex.Runic);
                    if ((xRunic) && (!yRunic)) return 1;
                    else if ((!xRunic) && (yRunic)) return -1;
                }
                // Equal indexes, an item with itself, compare as 0.
                return x.originalListIndex.CompareTo(y.originalListIndex);
            });
        }
		else
		{
            // Both costed with equal affordability keeps original order; with differing
            // affordability the runic check comes first, so an affordable runic item still sorts
            // after an unaffordable non-runic one; affordable items lead only when that check
            // doesn't decide.
            keyList.Sort((GearStoreItem x, GearStoreItem y) =>
            {
                if ((x.iCost != null) && (y.iCost != null))
                {
                    var xRunic = (x.iCost.currencyBlock == BlockIndex.Runic);
                    var yRunic = (y.iCost.currencyBlock == BlockIndex.Runic);
                    if (x.affordable == y.affordable)
                    {
                        return x.originalListIndex.CompareTo(y.originalListIndex);
                    }
                    else if ((xRunic) && (!yRunic)) return 1;
                    else if ((!xRunic) && (yRunic)) return -1;
                }

                if ((x.affordable) && (!y.affordable)) return -1;
                else if ((!x.affordable) && (y.affordable)) return 1;
                return x.originalListIndex.CompareTo(y.originalListIndex);
            });
        }
		// Sibling index follows sorted position and every widget but the last shows its divider;
		// the upsell is then forced to index 0, shifting the rest down by one.
		for (int i = 0; i < keyList.Count; ++i) 
		{
			var key = keyList [i];
			var item = m_gearToWidgetDict [key];
			item.transform.SetSiblingIndex (i);
			bool isEnd = (i == keyList.Count - 1);
			if ((null != item.dividerObject) && 
                (!isEnd) != item.dividerObject.activeSelf)
            {
				item.dividerObject.SetActive (!isEnd);
			}
		}
		prestigeUpSellRoot.transform.SetSiblingIndex (0);
	}

}
