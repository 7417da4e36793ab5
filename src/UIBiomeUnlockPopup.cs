/*
 * Shows the cost to unlock one biome and performs the unlock. SetBiome reads the cost from the
 * balance table, checks that every lower-numbered biome is already unlocked, and fills in the
 * title and cost display. UnlockBiome then spends the currency block and records the unlock, or
 * plays error feedback. While the popup is enabled, UpdateData reruns on each block inventory
 * change, so the cost text follows the player's holdings. The currency checks all read the cost
 * that SetBiome stores.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBiomeUnlockPopup : UIScreenManager.UIScreen
{
    public Image costIcon;
    public TextMeshProUGUI titleText, costText;
    public Localize titleLocalization;

    private ItemCost iCost;
    private Biomes biome;
    private bool havePrevBiomes;
    private int errorCount = 0;

    public bool isUnlockable => enoughCurrency && havePrevBiomes;


    private bool enoughCurrency
    {
        get
        {
            int blocksOwned = GameData.activeBlockInventory[(int)iCost.currencyBlock];
            return (blocksOwned >= iCost.cost);
        }
    }


    public void SetBiome(Biomes p_biome)
    {
        // A biome with no cost entry returns early and leaves whatever the popup held before
        // unchanged.
        if (!GameBalance.gameBalance.BiomeCost.ContainsKey(p_biome))
            return;

        iCost = GameBalance.gameBalance.BiomeCost[p_biome];
        costIcon.sprite = BlockLevelManager.BlockDataDict[iCost.currencyBlock].Icon;
        costText.text = iCost.cost.ToString();

        havePrevBiomes = true;
        // Biomes are checked by enum position: for a biome at index 3, entries 2, 1 and 0 must all
        // be unlocked, and the first biome has nothing to check.
        int lastBiome = (int)p_biome - 1;
        for (int i = lastBiome; i >= 0; i--)
        {
            if (!GameData.biomesUnlocked[i])
                havePrevBiomes = false;
        }

        //String builder not allowed with localization
        titleLocalization.SetTerm(Localizer.GetTermKey(p_biome));
        UpdateData();
        biome = p_biome;
    }


    void OnEnable()
    {
        // Paired with OnDisable, so UpdateData only follows inventory changes while the popup is
        // enabled.
        BlockLevelManager.Instance.BlockChange += UpdateData;
    }

    void OnDisable()
    {
        BlockLevelManager.Instance.BlockChange -= UpdateData;
    }

    public void UnlockBiome()
    {
        if (isUnlockable)
        {
            if (GameData.AttemptToSpendCurrency(iCost, Struts.ItemType.BiomeUnlock.ToString()))
            {
                GameData.biomesUnlocked[(int)biome] = true;
                AudioManager.Play(ResourceManager.AudioLabel.BiomeUnlock);
                Achievements.EventBiomeUnlock(biome);
                Analytics.LogBiomeUnlock(biome);
                PFCloudSave.AttemptSave(false);

                BiomeController.SetBiome(biome, true);

                UIScreenManager.Instance.BackToRoot();
                return;
            }
        }

        // With enough currency, the only reason left is a locked earlier biome, which gets an
        // ordering message; every other failure, including a rejected spend, counts toward
        // errorCount.
        if(!havePrevBiomes && enoughCurrency)
        {
            ResourceManager.PopupViewController.ShowPopup(new FlybyPopup(
             ScriptLocalization.Get("UI_POPUP/BIOMEUNLOCK_ORDER_ERROR_TITLE"),
              ScriptLocalization.Get("UI_POPUP/BIOMEUNLOCK_ORDER_ERROR_BODY"), 2.5f), false);
            AudioManager.Play(ResourceManager.AudioLabel.GenericError);
        }
        else
        {
            errorCount++;
            // Every fourth such failure, such as the 4th and 8th tap, also shows a popup for the
            // currency block and resets the count.
            if (errorCount >= 4)
            {
                errorCount = 0;
                ResourceManager.PopupViewController.ShowPopup(new FlybyPopup(iCost.currencyBlock, 2.5f), true);
            }
            AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds);
        }
    }

    public void RemoveModal()
    {
        RemoveSelf();
    }

    void UpdateData()
    {
        int blocksOwned = GameData.activeBlockInventory[(int)iCost.currencyBlock];
        // When the player is short, owned over cost is shown in dark red; for example, 40 owned
        // against a cost of 100 gives "40/100".
        costText.text = (enoughCurrency) ? iCost.cost.ToString() : (blocksOwned.ToString() + "/" + iCost.cost.ToString());
        costText.color = (enoughCurrency) ? Color.white : ResourceManager.darkred;
    }
}
