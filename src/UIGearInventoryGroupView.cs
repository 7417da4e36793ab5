/*
 * Fills one inventory group with pooled item views and decides whether the group's row is shown.
 * SpawnChildren runs once, creating the UIGearItems pool and choosing items for gearGroup; each
 * item is spawned into layout, added to uiGrid and stored in m_gearDict, which the count and
 * refresh methods later iterate. UpdateView keeps the row hidden until the group has something to
 * show, judged by biome unlock state, the rules in groupNeedsUnlocks and each item's unlocked
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using I2.Loc;
using M8;

public class UIGearInventoryGroupView : MonoBehaviour {

	public GameObject gearItemTemplate;
	public GameObject rowRoot;
	public GearInventoryScrollView.GearGroup gearGroup;
	public Localize titleText;

	public UIGridLayout uiGrid;
	public LayoutGroup layout;
	public UILayoutRebuilder layourRebuilder;

	/// <summary>
	/// Guards SpawnChildren so the group's items are spawned only once.
	/// </summary>
	private bool m_spawnedChildren;

	/// <summary>
	/// Maps each spawned GearItem to its view; the keys are the group's items for counting and
	/// refreshing.
	/// </summary>
	private Dictionary<GearItem, UIGearInventoryItem> m_gearDict = new Dictionary<GearItem, UIGearInventoryItem>();

	public void SpawnChildren()
	{
		if(m_spawnedChildren) return;

		PoolController.CreatePool("UIGearItems").AddType(gearItemTemplate.transform, 50, 50);
		SpawnForGearGroup();
		m_spawnedChildren = true;
	}

	/// <summary>
	/// Sums the per-item counts; before SpawnChildren the dictionary is empty and this returns 0.
	/// </summary>
	public int GetNumUnlocked()
	{
		var unlockedCount = 0;
		foreach(GearItem gear in m_gearDict.Keys)
		{
			unlockedCount += gear.GetNumUnlocked();
		}
		return unlockedCount;
	}

	public int GetNumUnlockable()
	{
		var unlockableCount = 0;
		foreach(GearItem gear in m_gearDict.Keys)
		{
			unlockableCount += gear.GetNumUnlockable();
		}
		return unlockableCount;
	}

	public void UpdateView()
	{
		//Check if we have at least one item to show.
		var showGroupRow = false;
		var biomeUnlocked = true;
		var hasUnlockedItem = false;

		var groupString = gearGroup.ToString();
		if(groupString.Contains("Biome"))
		{
			// The group's enum value minus 2 serves as the biome index, e.g. a group value of 7
			// reads biomesUnlocked[5]; SpawnForGearGroup uses the same offset.
			var biomeType = (int)gearGroup - 2;
			biomeUnlocked = GameData.biomesUnlocked[biomeType];

			//These biomes are always unlocked.
			if(biomeType == 15 ||
				biomeType == 14 ||
				biomeType == 13)
			{
				biomeUnlocked = true;
			}
		}

		foreach(GearItem gear in m_gearDict.Keys)
		{
			gear.UpdateItem();
			if(!gear.hidden && !gear.skipped)
			{
				showGroupRow = true;
			}

			if(gear.unlocked)
			{
				hasUnlockedItem = true;
			}
		}

		//For non-PPS groups, we want to wait until one item is unlocked.

		var outstandingUnlocks = groupNeedsUnlocks() && !hasUnlockedItem;

		// An unlocked item always shows the row; otherwise the row needs a visible item, an
		// unlocked biome and no pending unlock. E.g. a Treasures group whose items are visible but
		// all locked stays hidden until its first item unlocks.
		showGroupRow = (showGroupRow && biomeUnlocked && !outstandingUnlocks) || hasUnlockedItem;
		rowRoot.SetActive(showGroupRow);

		if(showGroupRow)
		{
			//Update items.
			foreach(GearItem gear in m_gearDict.Keys)
			{
				// Each view is activated first and its UpdateView may then deactivate it again for
				// a hidden or skipped item, since the item view never reactivates itself.
				m_gearDict[gear].gameObject.SetActive(showGroupRow);
				m_gearDict[gear].UpdateView();
			}

			//Update group display.
			titleText.SetTerm(Localizer.GetTermKey(gearGroup));
			layourRebuilder.MarkTargetForRebuild();
		}
	}

	private void SpawnForGearGroup()
	{
		// Group values not listed here and without Biome in their name spawn no items.
		switch(gearGroup)
		{
			case GearInventoryScrollView.GearGroup.Armor:
				GetArmor();
				break;
			case GearInventoryScrollView.GearGroup.Weapons:
				GetWeapons();
				break;
			case GearInventoryScrollView.GearGroup.Treasures:
				GetTreasures();
				break;
			case GearInventoryScrollView.GearGroup.SeasonLucky:
				SpawnTreasuresForSeason(SeasonalGear.SeasonLucky_Treasures);
				break;
			case GearInventoryScrollView.GearGroup.SeasonHalloween:
				SpawnTreasuresForSeason(SeasonalGear.SeasonHalloween_Treasures);
				break;
			case GearInventoryScrollView.GearGroup.SeasonHarvest:
				SpawnTreasuresForSeason(SeasonalGear.SeasonHarvest_Treasures);
				SpawnItemsForSeason(SeasonalGear.SeasonHarvest_Items);
				break;
			case GearInventoryScrollView.GearGroup.SeasonWinter:
				SpawnTreasuresForSeason(SeasonalGear.SeasonWinter_Treasures);
				SpawnItemsForSeason(SeasonalGear.SeasonWinter_Items);
				break;
			case GearInventoryScrollView.GearGroup.Companions:
				GetCompanion();
				break;
			case GearInventoryScrollView.GearGroup.Legacy:
				GetLegacy();
				break;
			case GearInventoryScrollView.GearGroup.RareKeys:
				GetRarekeys();
				break;
		}

		//See if we need biome stuff.
		var groupString = gearGroup.ToString();
		// Biome groups are recognized by their enum name and take their items from PPSBiomeItems
		// for the derived biome index.
		if(groupString.Contains("Biome"))
		{
			var biomeType = (int)gearGroup - 2;
			GetBiome(biomeType);
		}

		// Rows are balanced once, after every item of the group has been added.
		uiGrid.BalanceRows();
	}

	private void GetArmor()
	{
		for(int equipCount = 0; equipCount < GameData.ppsEquipmentLevels.Length; equipCount++)
		{
			// Equipment indexes below PPSArmorWeaponSplit go to armor and GetWeapons takes the
			// rest, so each index lands in exactly one of the two groups.
			if(equipCount < PPSGear.PPSArmorWeaponSplit)
			{
				GearItem gearItem = new GearItem(Struts.ItemType.Equipment, equipCount);
				SpawnItem(gearItem);
			}
		}
	}

	private void GetWeapons()
	{
		for(int equipCount = 0; equipCount < GameData.ppsEquipmentLevels.Length; equipCount++)
		{
			if(equipCount >= PPSGear.PPSArmorWeaponSplit)
			{
				GearItem gearItem = new GearItem(Struts.ItemType.Equipment, equipCount);
				SpawnItem(gearItem);
			}
		}
	}

	private void GetTreasures()
	{
		for(int treasureCount = 0; treasureCount < GameData.chestTreasures.Length; treasureCount++)
		{
			var gearItem = new GearItem(Struts.ItemType.Treasure, treasureCount);
			SpawnItem(gearItem);
		}
	}

	private void GetBiome(int index)
	{
		var itemIndexes = PPSBiomeItems.GetIntIndexesForBiome((Biomes)index);

		foreach(var itemIndex in itemIndexes)
		{
			var gearItem = new GearItem(Struts.ItemType.BiomeSpecific, itemIndex);
			SpawnItem(gearItem);
		}
	}

	private void GetCompanion()
	{
		for(int companionCount = 0; companionCount < GameData.ppsCompanionLevels.Length; companionCount++)
		{
			GearItem gearItem = new GearItem(Struts.ItemType.Companion, companionCount);
			SpawnItem(gearItem);
		}
	}

	private void GetLegacy()
	{
		GearItem gearItem = new GearItem(Struts.ItemType.Legacy, 0);
		SpawnItem(gearItem);
	}

	private void GetRarekeys()
	{
		for(int rareCount = 0; rareCount < GameData.rareKeyLevels.Length; rareCount++)
		{
			GearItem gearItem = new GearItem(Struts.ItemType.RareKey, rareCount);
			SpawnItem(gearItem);
		}
	}

	private void SpawnItem(GearItem gear)
	{
		// Spawns from the shared pool under layout.transform; the view gets its gear and is
		// refreshed before the grid receives it. Dictionary.Add throws ArgumentException if an
		// equal key is already present.
		var spawnedObject = PoolController.Spawn("UIGearItems", gearItemTemplate.name, gearItemTemplate.name, layout.transform);
		var inventoryItem = spawnedObject.GetComponent<UIGearInventoryItem>();
		inventoryItem.gearItem = gear;
		inventoryItem.UpdateView();
		uiGrid.AddObject(spawnedObject, false);
		m_gearDict.Add(gear, inventoryItem);
	}

	private void SpawnTreasuresForSeason(List<SeasonalTreasure> p_list)
	{
		for(int i = 0; i < p_list.Count; i++)
		{
			var gear = new GearItem(Struts.ItemType.SeasonalTreasure, (int)p_list[i]);
			SpawnItem(gear);
		}
	}

	private void SpawnItemsForSeason(List<SeasonalItem> p_list)
	{
		for(int i = 0; i < p_list.Count; i++)
		{
			var gear = new GearItem(Struts.ItemType.SeasonalItem, (int)p_list[i]);
			SpawnItem(gear);
		}
	}

	/// <summary>
	/// Seasonal groups need an unlock only outside their own season, so during the active season
	/// they show like PPS groups.
	/// </summary>
	private bool groupNeedsUnlocks()
	{
		//Everything but PPS.
		return gearGroup == GearInventoryScrollView.GearGroup.Treasures
		|| gearGroup == GearInventoryScrollView.GearGroup.Companions
		|| gearGroup == GearInventoryScrollView.GearGroup.Legacy
		|| gearGroup == GearInventoryScrollView.GearGroup.RareKeys
		|| (gearGroup == GearInventoryScrollView.GearGroup.SeasonHalloween && GameData.ACTIVE_SEASON != SpecialEvent.Halloween)
		|| (gearGroup == GearInventoryScrollView.GearGroup.SeasonHarvest && GameData.ACTIVE_SEASON != SpecialEvent.Harvest)
		|| (gearGroup == GearInventoryScrollView.GearGroup.SeasonLucky && GameData.ACTIVE_SEASON != SpecialEvent.Lucky)
		|| (gearGroup == GearInventoryScrollView.GearGroup.SeasonWinter && GameData.ACTIVE_SEASON != SpecialEvent.Winter)
		|| gearGroup == GearInventoryScrollView.GearGroup.BiomeHerobrineLair
		|| gearGroup == GearInventoryScrollView.GearGroup.BiomeSky
		|| gearGroup == GearInventoryScrollView.GearGroup.BiomeWasteland;
	}
}
