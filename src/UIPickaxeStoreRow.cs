using UnityEngine;
using System;

/// <summary>
/// One row of the pickaxe store: shows a locked pickaxe and its price and buys it.
/// </summary>
public class UIPickaxeStoreRow : MonoBehaviour
{
    public PickaxeStoreScrollView.PickaxeStoreRow targetItem;
    public UIPickaxeStoreTab parentTab;

    public void UpdateView()
    {
        throw new NotImplementedException();
    }

    public void OnActivate()
    {
        throw new NotImplementedException();
    }

    public void OnDeactivate()
    {
        throw new NotImplementedException();
    }
}
