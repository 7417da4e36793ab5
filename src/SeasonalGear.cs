/*
 * Holds the seasonal tables in one static place: which items and treasures belong to each season,
 * treasure costs, item and treasure strengths, and lists flagged for chests.
 * populateSeasonalItemAvailability rebuilds the available lists from a season. The strength and
 * cost getters read the dictionaries directly. AttemptTreasurePurchase spends currency and records
 * ownership in GameData. Sprites load lazily from one Resources folder and are cached per enum
 * value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Centralize seasonal data and calculations here to avoid having this scattered.
/// Making this public so no need to change so much code throughout the game.
/// </summary>
public static class SeasonalGear
{
	/// <summary>
	/// All the seasonal items for Harvest season.
	/// </summary>
	public static List<SeasonalItem> SeasonHarvest_Items	= new List<SeasonalItem>() {
		SeasonalItem.CookedTurkey, SeasonalItem.Turkey, SeasonalItem.Pumpkin };
	/// <summary>
	/// All the seasonal items for winter season.
	/// </summary>
	public static List<SeasonalItem> SeasonWinter_Items 	= new List<SeasonalItem>() {
		SeasonalItem.Snowflake, SeasonalItem.Ornament, SeasonalItem.Reindeer };
	/// <summary>
	/// Easter items and treasures are defined here, but populateSeasonalItemAvailability has no
	/// Easter case to add them.
	/// </summary>
	public static List<SeasonalItem> SeasonEaster_Items 	= new List<SeasonalItem>() {
		SeasonalItem.RabbitsFoot };
	
	public static List<SeasonalTreasure> SeasonHarvest_Treasures 	= new List<SeasonalTreasure>() {
		SeasonalTreasure.PumpkinPie, SeasonalTreasure.LeafPile, SeasonalTreasure.FrankenpieMonster, 
		SeasonalTreasure.PecanPie, SeasonalTreasure.PeachPie, SeasonalTreasure.CherryPie, SeasonalTreasure.Cornucopia, SeasonalTreasure.GreaterCornucopia };
	public static List<SeasonalTreasure> SeasonHalloween_Treasures = new List<SeasonalTreasure>() {
		SeasonalTreasure.Gravestone, SeasonalTreasure.CandyCorn, SeasonalTreasure.SkullCandle, SeasonalTreasure.WitchHat };
	public static List<SeasonalTreasure> SeasonWinter_Treasures	= new List<SeasonalTreasure>() {
		SeasonalTreasure.SnowGolem, SeasonalTreasure.MagicCrumbs, SeasonalTreasure.SantaHat };
	/// <summary>
	/// Aliases for the winter hat and pickaxe treasures, usable wherever a constant is required.
	/// </summary>
	public const SeasonalTreasure hat = SeasonalTreasure.SantaHat, pickaxe = SeasonalTreasure.MagicCrumbs;
	public static List<SeasonalTreasure> SeasonLucky_Treasures 	= new List<SeasonalTreasure>() {
		SeasonalTreasure.LuckyAmulet };
	public static List<SeasonalTreasure> SeasonEaster_Treasures = new List<SeasonalTreasure>() {
		SeasonalTreasure.BunnyEars, SeasonalTreasure.CarrotCake };

	/// <summary>
	/// Membership lists only: cooked turkey is marked unstackable, and the blacklists mark entries
	/// excluded from chests; the lookups are done by callers.
	/// </summary>
	public static List<SeasonalItem> SeasonalItem_unstackables 		= new List<SeasonalItem> 	{ SeasonalItem.CookedTurkey 								};
	public static List<SeasonalItem> SeasonalItem_ChestBlacklist 	= new List<SeasonalItem> 	{ SeasonalItem.Snowflake, SeasonalItem.RabbitsFoot		};
	public static List<SeasonalTreasure> SeasonalTreasure_ChestBlacklist 	= new List<SeasonalTreasure>{
		SeasonalTreasure.SnowGolem, SeasonalTreasure.MagicCrumbs, SeasonalTreasure.SantaHat, SeasonalTreasure.CandyCorn, 
		SeasonalTreasure.LuckyAmulet, SeasonalTreasure.CarrotCake, SeasonalTreasure.BunnyEars, SeasonalTreasure.WitchHat, 
		SeasonalTreasure.SkullCandle, SeasonalTreasure.Gravestone, 
		SeasonalTreasure.LeafPile, SeasonalTreasure.FrankenpieMonster, SeasonalTreasure.PecanPie, 
		SeasonalTreasure.PeachPie, SeasonalTreasure.CherryPie, SeasonalTreasure.Cornucopia, SeasonalTreasure.GreaterCornucopia	};

	/// <summary>
	/// Rebuilt by populateSeasonalItemAvailability and empty until it runs.
	/// </summary>
	public static List<SeasonalItem> SeasonalItem_availableList = new List<SeasonalItem>();
	public static List<SeasonalTreasure> SeasonalTreasure_availableList = new List<SeasonalTreasure>();

	/// <summary>
	/// Items and treasures share this folder, and each sprite file is named exactly as its enum
	/// value's ToString().
	/// </summary>
	private static readonly string seasonImgPath = "Textures/Items/Seasonal/";
	/// <summary>
	/// Each cost names the block currency and the amount; the meaning of the third argument lies in
	/// ItemCost. Treasures in skipList have no entry, so GetTreasureCost throws
	/// KeyNotFoundException for them.
	/// </summary>
	private static Dictionary<SeasonalTreasure, ItemCost> treasureCosts = new Dictionary<SeasonalTreasure, ItemCost> {
		{ SeasonalTreasure.PumpkinPie, new ItemCost(BlockIndex.PieSlicePumpkin, 	12, 	true) },
		{ SeasonalTreasure.SnowGolem, 	new ItemCost(BlockIndex.Snow, 				8000, 	true) },
		{ SeasonalTreasure.Gravestone, 	new ItemCost(BlockIndex.SpookyCandyC, 		50, 	false) },
		{ SeasonalTreasure.CandyCorn, 	new ItemCost(BlockIndex.SpookyCandy, 		1000, 	false) },
		{ SeasonalTreasure.SkullCandle, new ItemCost(BlockIndex.SpookyCandyB, 		200, 	false) },
		{ SeasonalTreasure.WitchHat, 	new ItemCost(BlockIndex.SpookyCandyFinal, 	100, 	false) },
		{ SeasonalTreasure.LuckyAmulet, new ItemCost(BlockIndex.Clover, 			2500, 	true) },
		{ SeasonalTreasure.CarrotCake, 	new ItemCost(BlockIndex.Carrot, 			350, 	true) },
		{ SeasonalTreasure.PecanPie, 	new ItemCost(BlockIndex.PieSlicePecan, 	25, true) },
		{ SeasonalTreasure.PeachPie, 	new ItemCost(BlockIndex.PieSlicePeach, 	25, true) },
		{ SeasonalTreasure.CherryPie, 	new ItemCost(BlockIndex.PieSliceCherry, 	25, true) },
		{ SeasonalTreasure.FrankenpieMonster, new ItemCost(BlockIndex.Frankenpie, 25, true) },
		{ SeasonalTreasure.LeafPile, 	new ItemCost(BlockIndex.Leaf, 				500, true) },
		{ SeasonalTreasure.Cornucopia, 	new ItemCost(BlockIndex.HarvestFeast, 		25, true) },
		{ SeasonalTreasure.GreaterCornucopia, new ItemCost(BlockIndex.HarvestFeast, 125, true) }
	};

	/// <summary>
	/// These have stats but are not transferrable - always in the game files so can use them when they are rolled from mobs.
	/// </summary>
	private static List<SeasonalTreasure> skipList = new List<SeasonalTreasure>{ 
		SeasonalTreasure.SantaHat, SeasonalTreasure.MagicCrumbs, SeasonalTreasure.BunnyEars 
	};
	
	//Hard coding strengths here to avoid having every treasure across all seasons in A single season.
	//If designers want to change these - they can.
	private static Dictionary<SeasonalItem, int> seasonalItemStrengths = new Dictionary<SeasonalItem, int> {
		{ SeasonalItem.CookedTurkey, 	10 	},
		{ SeasonalItem.Turkey, 			5 	},
		{ SeasonalItem.Pumpkin,			4 	},
		{ SeasonalItem.Snowflake,		3 	},
		{ SeasonalItem.Ornament,		5 	},
		{ SeasonalItem.Reindeer,		6 	},
		{ SeasonalItem.RabbitsFoot,		10 	}
	};
	/// <summary>
	/// Fractional bonuses per treasure; MagicCrumbs is listed at zero.
	/// </summary>
	private static Dictionary<SeasonalTreasure, double> seasonalTreasureStrengths = new Dictionary<SeasonalTreasure, double> {
		{ SeasonalTreasure.PumpkinPie, 		0.030 },
		{ SeasonalTreasure.SnowGolem, 		0.050 },
		{ SeasonalTreasure.SantaHat, 		0.100 },
		{ SeasonalTreasure.MagicCrumbs,		0.000 },
		{ SeasonalTreasure.CandyCorn, 		0.050 },
		{ SeasonalTreasure.SkullCandle, 	0.075 },
		{ SeasonalTreasure.Gravestone, 		0.025 },
		{ SeasonalTreasure.WitchHat, 		0.100 },
		{ SeasonalTreasure.LuckyAmulet, 	0.050 },
		{ SeasonalTreasure.CarrotCake, 		0.050 },
		{ SeasonalTreasure.BunnyEars, 		0.100 },
		{ SeasonalTreasure.PecanPie, 		0.030 },
		{ SeasonalTreasure.CherryPie, 		0.030 },
		{ SeasonalTreasure.PeachPie, 		0.030 },
		{ SeasonalTreasure.FrankenpieMonster, 0.050 },
		{ SeasonalTreasure.LeafPile, 		0.050 },
		{ SeasonalTreasure.Cornucopia, 		0.080 },
		{ SeasonalTreasure.GreaterCornucopia, 0.150 }
	};
	
	//less garbage generation: caching dictionaries.
	private static Dictionary<SeasonalItem, Sprite> itemImgCache = new Dictionary<SeasonalItem, Sprite>();
	/// <summary>
	/// A failed Resources.Load is cached as null too, so a missing sprite is not reloaded on each
	/// call.
	/// </summary>
	private static Dictionary<SeasonalTreasure, Sprite> treasureImgCache = new Dictionary<SeasonalTreasure, Sprite>();

	/// <summary>
	/// New list instances replace the old ones, so code holding a previous reference keeps the old
	/// contents. NewYear and Winter share the winter sets, Halloween adds treasures only, and any
	/// other season leaves both lists empty.
	/// </summary>
	public static void populateSeasonalItemAvailability(SpecialEvent season) {
		SeasonalItem_availableList = new List<SeasonalItem>();
		SeasonalTreasure_availableList = new List<SeasonalTreasure>();

		switch (season) {
			case SpecialEvent.Harvest:
				SeasonalItem_availableList.AddRange(SeasonHarvest_Items);
				SeasonalTreasure_availableList.AddRange(SeasonHarvest_Treasures);
				break;
			case SpecialEvent.NewYear:
			case SpecialEvent.Winter:
				SeasonalItem_availableList.AddRange(SeasonWinter_Items);
				SeasonalTreasure_availableList.AddRange(SeasonWinter_Treasures);
				break;
			case SpecialEvent.Halloween:
				//no seasonal items, only treasures
				SeasonalTreasure_availableList.AddRange(SeasonHalloween_Treasures);
				break;
		}
	}


	//Accessor for strength of Seasonal items.
	public static int GetSeasonalItemStrength(SeasonalItem item) { return seasonalItemStrengths[item]; }
	//Accessor for strength of Seasonal treasures.
	public static double GetSeasonalTreasureStrength(SeasonalTreasure item) { return seasonalTreasureStrengths[item]; }
	//Accessor for cost of Seasonal treasures.
	public static ItemCost GetTreasureCost(SeasonalTreasure item) { return treasureCosts[item]; }

	/// <summary>
	/// Attempt to unlock a seasonal treasure: returns success-true/failure-false
	/// (but this is not impacted by whether bonuses apply or not: those are controlled by EquipMan isEquipped)
	/// </summary>
	/// <returns><c>true</c>, if treasure purchase was attempted, <c>false</c> otherwise.</returns>
	/// <param name="seasonItemID">Seasonal treasure to unlock.</param>
	public static bool AttemptTreasurePurchase(SeasonalTreasure seasonItemID) {
		// The enum value is used as the index into GameData.seasonalTreasures; on success the
		// ownership flag is set before updatePPS, so the new treasure is included in that update.
		if (GameData.AttemptToSpendCurrency(GetTreasureCost(seasonItemID), Struts.ItemType.SeasonalTreasure.ToString())) {
			GameData.seasonalTreasures[(int)seasonItemID] = true;
			AudioManager.Play(ResourceManager.AudioLabel.ChestItemSpecial);
			GameData.updatePPS();
			return true;
		} else {
			AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds);
			return false;
		}
	}

	/// <summary>
	/// First call loads and caches; for example Pumpkin loads "Textures/Items/Seasonal/Pumpkin" and
	/// later calls return the cached sprite.
	/// </summary>
	public static Sprite GetItemImg(SeasonalItem item) {
		if (!itemImgCache.ContainsKey(item)) {
			String imgName = seasonImgPath + item.ToString();
			itemImgCache[item] = Resources.Load<Sprite>(imgName);
		}
		return itemImgCache[item];
	}

	/// <summary>
	/// Same lazy caching as GetItemImg, keyed by treasure; GingerBreadMobItemRoll uses it to show
	/// MagicCrumbs.
	/// </summary>
	public static Sprite GetTreasureImg(SeasonalTreasure item) {
		if (!treasureImgCache.ContainsKey(item)) {
			String imgName = seasonImgPath + item.ToString();
			treasureImgCache[item] = Resources.Load<Sprite>(imgName);
		}
		return treasureImgCache[item];
	}

	/// <summary>
	/// Debug.Break pauses the editor when a SeasonalItem has no strength, or when a treasure
	/// outside skipList lacks a cost or a strength.
	/// </summary>
	private static void DataValidation() {
		foreach (SeasonalItem item in Enum.GetValues(typeof(SeasonalItem))) {
			if (!seasonalItemStrengths.ContainsKey(item)) { Debug.Break(); }
		}
		foreach (SeasonalTreasure treasure in Enum.GetValues(typeof(SeasonalTreasure))) {
			// Treasures in skipList are exempt from the cost check because they cannot be bought.
			if (skipList.Contains(treasure)) { continue; }
			if (!treasureCosts.ContainsKey(treasure) || !seasonalTreasureStrengths.ContainsKey(treasure)) {
				Debug.Break();
			}
		}
	}


}
