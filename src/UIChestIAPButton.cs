/*
 * Button for one premium chest size: it shows the chest's icon, name and cost, and on tap opens
 * the chest info popup set to this size.
 */
using M8;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using I2.Loc;

public class UIChestIAPButton : MonoBehaviour
{
    public ChestSize chestSize;
    public Image icon = null;
    public TextMeshProUGUI costText = null;
    public TextMeshProUGUI nameText = null;
    public Localize nameLocalizer;

    private void OnEnable()
    {
        // The refresh waits one frame after enabling before reading chest display data.
        StartCoroutine(CoroutineUtility.SimpleWaitFrame(UpdateView));
    }

    public void UpdateView()
    {
        ChestDisplayData displayData = SingletonBehaviour<ChestController>.instance.GetDisplayDataForSize(chestSize);
        if (null != icon)
        {
            this.icon.sprite = displayData.sprite;
        }
        if(null != costText)
        {
            costText.text = GetCostForChest().ToString();
        }
        if(null != nameLocalizer)
        {
            // The term key is built from the upper-cased enum name, e.g. gold_premium gives
            // CHEST_OPEN/CHEST_GOLD_PREMIUM.
            nameLocalizer.SetTerm("CHEST_OPEN/CHEST_" + chestSize.ToString().ToUpper());
        }
    }

    public void OnIAPButton()
    {
        // While pickaxe power is active, a notice popup opens instead and the chest popup is not
        // shown.
        if(PickaxePowerController.IsActive)
        {
            UISimplePopup.CreatePopup("UI_POPUP/PICKAXE_POWER_ACTIVE_TITLE", "UI_POPUP/PICKAXE_POWER_ACTIVE_BODY", true);
            return;
        }
        UIScreenManager.Instance.Show("ChestOpenPopup");
        // The screen is shown before its component is fetched; if none is found, the size is not
        // passed on.
        var popup = UIScreenManager.Instance.GetScreenComponent<UIChestInfoPopup>();
        if(null != popup)
        {
            popup.SetIAPChestSize(chestSize);
        }
    }

    private int GetCostForChest()
    {
        int returnValue = 0;
        // Only the five premium sizes have costs; any other size shows 0.
        switch (chestSize)
        {
            case ChestSize.pumpkin_premium:
                returnValue = GameBalance.gameBalance.PumpkinPremiumChestCost;
                break;
            case ChestSize.diamond_premium:
                returnValue = GameBalance.gameBalance.DiamondPremiumChestCost;
                break;
            case ChestSize.gold_premium:
                returnValue = GameBalance.gameBalance.GoldPremiumChestCost;
                break;
            case ChestSize.supermagical_premium:
                returnValue = GameBalance.gameBalance.SuperMagicalPremiumChestCost;
                break;
            case ChestSize.harvest_premium:
                returnValue = GameBalance.gameBalance.HarvestPremiumChestCost;
                break;

        }
        return returnValue;
    }

}
