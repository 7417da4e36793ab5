/*
 * Wraps one inventory entry as an item type plus an index and derives its display state on demand.
 * UpdateItem picks the GameData array, enum and sprite folder for the type, reads the owned count,
 * works out production per second where the type has one, and sets the unlocked, skipped, name key
 * and info text fields. GetNumUnlocked and GetNumUnlockable both call UpdateItem first, so totals
 * built from them use current save data rather than an earlier read.
 */
using I2.Loc;
using UnityEngine;

/// <summary>
/// One gear entry of the inventory: its icon, name and effect, and whether it is unlocked, hidden
/// or skipped. Each entry counts once toward the unlocked / unlockable total.
/// </summary>
public class GearItem
{
    public bool hidden;
    public bool skipped;
    public bool unlocked;
    public Sprite Img;
    public string nameLocKey;
    public string infoText;

    /// <summary>
    /// The type chooses which enum and GameData array the index is read against, so the index must
    /// be in range for that type's array.
    /// </summary>
    private Struts.ItemType m_type;
    private int m_index;

    public GearItem(Struts.ItemType p_type, int p_index)
    {
        m_type = p_type;
        m_index = p_index;
    }

    /// <summary>
    /// Treasures past the chest's own (kept from old saves) and legacy relics show only once owned.
    /// </summary>
    public void UpdateItem()
    {
        // These defaults stand for a type with no case below: count 0 leaves the entry locked and
        // not skipped, with an empty name.
        string name = string.Empty;
        int count = 0;
        double pps = 0.0;
        switch (m_type)
        {
            case Struts.ItemType.Equipment:
                name = ((PPSEquipment)m_index).ToString();
                count = GameData.ppsEquipmentLevels[m_index];
                pps = PPSGear.GetPPSrateForItem((PPSEquipment)m_index, count);
                Img = Resources.Load<Sprite>("Textures/Items/Gear/" + name);
                break;
            case Struts.ItemType.BiomeSpecific:
                name = ((BiomeItem)m_index).ToString();
                count = GameData.biomeItems[m_index];
                pps = PPSBiomeItems.GetPPSrateForItem((BiomeItem)m_index, count);
                Img = Resources.Load<Sprite>("Textures/Items/Biome/" + name);
                break;
            case Struts.ItemType.Companion:
                name = ((Struts.PPSCompanion)m_index).ToString();
                count = GameData.ppsCompanionLevels[m_index];
                // Companion output is its base strength times its level, and stays 0 while none
                // are owned.
                pps = count > 0 ? Struts.getPPSCompanionStrength((Struts.PPSCompanion)m_index) * count : 0.0;
                Img = Resources.Load<Sprite>("Textures/Items/Companions/" + name);
                break;
            case Struts.ItemType.SeasonalItem:
                name = ((SeasonalItem)m_index).ToString();
                count = GameData.seasonalItemLevels[m_index];
                pps = SeasonalGear.GetSeasonalItemStrength((SeasonalItem)m_index) * count;
                Img = SeasonalGear.GetItemImg((SeasonalItem)m_index);
                break;
            case Struts.ItemType.Treasure:
                name = ((Struts.ChestTreasure)m_index).ToString();
                // Treasures are owned-or-not flags, so their count is only ever 1 or 0.
                count = GameData.chestTreasures[m_index] ? 1 : 0;
                Img = Resources.Load<Sprite>("Textures/Items/Treasures/" + name);
                break;
            case Struts.ItemType.SeasonalTreasure:
                name = ((SeasonalTreasure)m_index).ToString();
                count = GameData.seasonalTreasures[m_index] ? 1 : 0;
                Img = SeasonalGear.GetTreasureImg((SeasonalTreasure)m_index);
                break;
            case Struts.ItemType.Legacy:
                name = "LegacyRelics";
                // Every relic's level is summed into a single entry, so levels 2, 0 and 3 give a
                // count of 5; the index is never read for this type.
                foreach (int level in GameData.legacyRelicLevels)
                {
                    count += level;
                }
                Img = Resources.Load<Sprite>("Textures/Items/Legacy/" + name);
                break;
            case Struts.ItemType.RareKey:
                name = ((RareKey)m_index).ToString();
                count = GameData.rareKeyLevels[m_index] ? 1 : 0;
                Img = Resources.Load<Sprite>("Textures/Items/RareKeys/" + name);
                break;
        }
        unlocked = count > 0;
        // Only entries that are not owned can be skipped: legacy with no relic levels, or a
        // treasure whose index is past TNT. Once owned they show and count like any other.
        skipped = !unlocked && (m_type == Struts.ItemType.Legacy || (m_type == Struts.ItemType.Treasure && m_index > (int)Struts.ChestTreasure.TNT));
        // The key is the enum name upper-cased behind the ITEMS prefix, so a name Foo gives
        // ITEMS/FOO.
        nameLocKey = ("ITEMS/" + name).ToUpper();
        // The pps line is added only when pps is above 0, which never happens for treasures,
        // seasonal treasures, legacy or rare keys since they leave pps at 0.
        infoText = ScriptLocalization.Get("UI_MENUS/GEAR_OWNED") + " " + count + (pps > 0.0 ? "\n+" + pps.ToString("#,0.##") + " pps" : string.Empty);
    }

    public int GetNumUnlocked()
    {
        // Each call reloads the sprite and re-reads the save data before answering.
        UpdateItem();
        // A skipped entry counts toward neither total.
        return !skipped && unlocked ? 1 : 0;
    }

    public int GetNumUnlockable()
    {
        UpdateItem();
        return skipped ? 0 : 1;
    }
}
