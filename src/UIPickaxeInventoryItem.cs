using UnityEngine;
using System;

/// <summary>
/// One pickaxe in the inventory grid: shows it (locked or not) and equips it when tapped.
/// </summary>
public class UIPickaxeInventoryItem : MonoBehaviour
{
    public Pickaxe pickaxe;

    public void UpdateData()
    {
        throw new NotImplementedException();
    }

    public void Activate()
    {
        throw new NotImplementedException();
    }

    public void Deactivate()
    {
        throw new NotImplementedException();
    }
}
