/*
 * Builds one gear store row from an item type and index. UpdateItem reads the save data for the
 * type to decide whether the row is skipped, what it costs, its next level and its production
 * gain, and fills labels and sprites through Setup. It then works out affordability and the cost
 * label against the currency block held. Callers read the public fields only after UpdateItem has
 * run.
 */
using I2.Loc;
using UnityEngine;

/// <summary>
/// One entry of the gear store: what it is, what it costs and how its row shows it.
/// </summary>
public class GearStoreItem
{
    /// <summary>
    /// Gear is another name for the Equipment item type.
    /// </summary>
    public static class ItemType
    {
        public const Struts.ItemType Gear = Struts.ItemType.Equipment;
    }

    public Struts.ItemType iType;
    public int itemIndex;
    public int originalListIndex;
    public ItemCost iCost;

    public bool useLoc;
    public bool appendLevel;
    public int nextLevel;
    public string nameLocKey;
    public string label;
    public string costLabel;
    public string subLabel;

    public Sprite blockImg;
    public Sprite itemImg;
    public Sprite glowImg;
    public Color GlowColor;

    public bool affordable;
    public bool skipped;
    public bool showGUIpop;

    public GearStoreItem(Struts.ItemType type, int index)
    {
        iType = type;
        itemIndex = index;
    }

    /// <summary>
    /// Reads the item's state: maxed gear, items of a locked biome, owned or out-of-season
    /// treasures and the leaf fall outside the harvest are skipped (not shown).
    /// </summary>
    public void UpdateItem()
    {
        useLoc = true;
        // Every row except a store powerup shows the popup.
        showGUIpop = iType != Struts.ItemType.StorePowerup;
        switch (iType)
        {
            case Struts.ItemType.Equipment:
                PPSEquipment gear = (PPSEquipment)itemIndex;
                int level = GameData.ppsEquipmentLevels[itemIndex];
                // A maxed item is skipped but its cost is still looked up at its current level.
                skipped = level >= PPSGear.FinalLevelForItem(gear);
                iCost = PPSGear.GetCost(gear, level);
                // The gain shown is the rate at the next level less the rate now; rates of 10 and
                // 15 give +5 pps.
                Setup("GEAR/" + gear, true, level + 1, PPSGear.GetPPSrateForItem(gear, level + 1) - PPSGear.GetPPSrateForItem(gear, level));
                itemImg = Resources.Load<Sprite>("Textures/Items/Gear/" + gear);
                break;
            case Struts.ItemType.BiomeSpecific:
                BiomeItem biomeItem = (BiomeItem)itemIndex;
                // A biome item is hidden while the biome its line belongs to is locked.
                skipped = !GameData.biomesUnlocked[(int)PPSBiomeItems.GetLine(biomeItem).Biome];
                iCost = PPSBiomeItems.GetCost(biomeItem);
                Setup("BIOME_ITEMS/" + biomeItem, true, GameData.biomeItems[itemIndex] + 1, PPSBiomeItems.GetLine(biomeItem).PPS);
                itemImg = Resources.Load<Sprite>("Textures/Items/Biome/" + biomeItem);
                break;
            case Struts.ItemType.SeasonalTreasure:
                SeasonalTreasure treasure = (SeasonalTreasure)itemIndex;
                skipped = GameData.seasonalTreasures[itemIndex] || !SeasonalGear.SeasonalTreasure_availableList.Contains(treasure);
                if (skipped)
                {
                    // Returning here skips the cost and affordability steps below, so those fields
                    // keep whatever an earlier call left in them.
                    return;
                }
                iCost = SeasonalGear.GetTreasureCost(treasure);
                Setup("SEASONAL/" + treasure, false, 1, 0.0);
                // The strength is a fraction shown as a percentage: 0.05 gives +5% pps.
                subLabel = "+" + (SeasonalGear.GetSeasonalTreasureStrength(treasure) * 100).ToString("0.#") + "% pps";
                itemImg = SeasonalGear.GetTreasureImg(treasure);
                break;
            case Struts.ItemType.StorePowerup:
                Struts.StorePowerups powerup = (Struts.StorePowerups)itemIndex;
                skipped = powerup == Struts.StorePowerups.LeafFall && GameData.ACTIVE_SEASON != SpecialEvent.Harvest;
                // Powerups are always priced in Runic, at the entry of PowerupCosts with the same
                // index.
                iCost = new ItemCost(BlockIndex.Runic, PPSGear.Table.PowerupCosts[itemIndex]);
                Setup("STORE_POWERUPS/" + powerup, false, 1, 0.0);
                // This replaces the pps line Setup wrote with the localized text under the name
                // key plus _INFO.
                subLabel = ScriptLocalization.Get(nameLocKey + "_INFO");
                itemImg = Resources.Load<Sprite>("Textures/Items/Powerups/" + powerup);
                break;
        }
        // Runic is counted through RunicDust, while every other currency comes from the block
        // inventory.
        int held = iCost.currencyBlock == BlockIndex.Runic ? RunicDust.GetCount() : GameData.activeBlockInventory[(int)iCost.currencyBlock];
        affordable = held >= iCost.cost;
        // The n0 format groups thousands by the current culture, so 12500 reads 12,500 in English.
        costLabel = iCost.cost.ToString("n0");
        blockImg = BlockLevelManager.BlockDataDict[iCost.currencyBlock].Icon;
    }

    /// <summary>
    /// Upper-casing the key before the lookup makes the stored key and the localized label agree.
    /// </summary>
    private void Setup(string p_nameKey, bool p_appendLevel, int p_nextLevel, double p_ppsGain)
    {
        nameLocKey = p_nameKey.ToUpper();
        label = ScriptLocalization.Get(nameLocKey);
        appendLevel = p_appendLevel;
        nextLevel = p_nextLevel;
        // Treasure and powerup rows overwrite this line after Setup returns.
        subLabel = "+" + p_ppsGain.ToString("#,0.##") + " pps";
    }
}
