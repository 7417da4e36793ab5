using System;
using UnityEngine;

/// <summary>
/// One entry of the gear store: what it is, what it costs and how its row shows it.
/// </summary>
public class GearStoreItem
{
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

    public void UpdateItem()
    {
        throw new NotImplementedException();
    }
}
