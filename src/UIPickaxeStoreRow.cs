using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the pickaxe store: shows a locked pickaxe and its price and buys it. A pickaxe of a
/// biome not reached yet, or one already owned, is skipped (hidden).
/// </summary>
public class UIPickaxeStoreRow : MonoBehaviour
{
    public PickaxeStoreScrollView.PickaxeStoreRow targetItem;
    public UIPickaxeStoreTab parentTab;

    public Image pickaxeIcon;
    public Text nameText;
    public Image costIcon;
    public Text costText;

    public void UpdateView()
    {
        Pickaxe pick = targetItem.pickaxe;
        targetItem.skipped = PickaxeController.IsUnlocked(pick) || !GameData.biomesUnlocked[(int)PickaxeController.GetBiomeAffinity(pick)];
        gameObject.SetActive(!targetItem.skipped);

        pickaxeIcon.sprite = PickaxeController.GetPickaxeSprite(pick);
        nameText.text = PickaxeController.GetName(pick);
        costIcon.sprite = BlockLevelManager.BlockDataDict[PickaxeController.GetPurchaseBlock(pick)].Icon;
        costText.text = PickaxeController.GetBlockCost(pick).ToString();
        costText.color = targetItem.IsAffordable() ? Color.white : Color.red;
    }

    public void OnActivate()
    {
        GameData.BlockAddedEvent += OnBlockAdded;
        UpdateView();
    }

    public void OnDeactivate()
    {
        GameData.BlockAddedEvent -= OnBlockAdded;
    }

    /// <summary>
    /// A runic price is confirmed first; GameData.purchasePickaxeWithBlock spends the price,
    /// unlocks and equips the pickaxe.
    /// </summary>
    public void OnBuyButton()
    {
        Pickaxe pick = targetItem.pickaxe;
        ItemCost cost = new ItemCost(PickaxeController.GetPurchaseBlock(pick), PickaxeController.GetBlockCost(pick));
        if (cost.currencyBlock == BlockIndex.Runic)
        {
            ResourceManager.PopupViewController.ShowPopup(new SpendRunicPopup(PickaxeController.GetName(pick), cost.cost, () => Purchase(cost)));
        }
        else
        {
            Purchase(cost);
        }
    }

    private void Purchase(ItemCost cost)
    {
        GameData.purchasePickaxeWithBlock(targetItem.pickaxe, cost);
        if (parentTab != null)
        {
            parentTab.UpdateView();
        }
    }

    private void OnBlockAdded(BlockIndex block, int count)
    {
        if (block == PickaxeController.GetPurchaseBlock(targetItem.pickaxe))
        {
            UpdateView();
        }
    }
}
