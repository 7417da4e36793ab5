using UnityEngine;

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

        /// <summary>
        /// Runic prices are paid from RunicDust, the others from the block inventory.
        /// </summary>
        public bool IsAffordable()
        {
            BlockIndex block = PickaxeController.GetPurchaseBlock(pickaxe);
            int held = block == BlockIndex.Runic ? RunicDust.GetCount() : GameData.activeBlockInventory[(int)block];
            return held >= PickaxeController.GetBlockCost(pickaxe);
        }
    }
}
