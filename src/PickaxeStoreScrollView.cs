using UnityEngine;
using System;

/// <summary>
/// The pickaxe store's list; PickaxeStoreRow is the data behind one row (a UIPickaxeStoreRow).
/// </summary>
public class PickaxeStoreScrollView : MonoBehaviour
{
    public class PickaxeStoreRow
    {
        public Pickaxe pickaxe;
        public int originalListIndex;
        public bool skipped;

        public PickaxeStoreRow(Pickaxe pick)
        {
            pickaxe = pick;
        }

        public bool IsAffordable()
        {
            throw new NotImplementedException();
        }
    }
}
