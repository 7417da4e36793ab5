using System;
using UnityEngine;

/// <summary>
/// One gear entry of the inventory: its icon and whether it is unlocked, hidden or skipped.
/// </summary>
public class GearItem
{
    public bool hidden;
    public bool skipped;
    public bool unlocked;
    public Sprite Img;

    private Struts.ItemType m_type;
    private int m_index;

    public GearItem(Struts.ItemType p_type, int p_index)
    {
        m_type = p_type;
        m_index = p_index;
    }

    public void UpdateItem()
    {
        throw new NotImplementedException();
    }

    public int GetNumUnlocked()
    {
        throw new NotImplementedException();
    }

    public int GetNumUnlockable()
    {
        throw new NotImplementedException();
    }
}
