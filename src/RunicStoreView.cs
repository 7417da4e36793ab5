using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Store view selling runic dust: one row per package (indexed by Struts.IAP) with its runic
/// amount, its price and a buy button. Refreshes its price strings when flagged, as the store's
/// prices arrive after it initializes.
/// </summary>
public class RunicStoreView : MonoBehaviour
{
    public static bool updateCurrencyStrings;

    public TextMeshProUGUI[] amountTexts;
    public TextMeshProUGUI[] priceTexts;
    public Button[] buyButtons;

    private void Awake()
    {
        for (int i = 0; i < buyButtons.Length; i++)
        {
            Struts.IAP iap = (Struts.IAP)i;
            buyButtons[i].onClick.AddListener(() => OnBuyButton(iap));
        }
    }

    private void OnEnable()
    {
        UpdateCurrencyStrings();
    }

    private void Update()
    {
        if (updateCurrencyStrings)
        {
            UpdateCurrencyStrings();
        }
    }

    private void UpdateCurrencyStrings()
    {
        updateCurrencyStrings = false;
        for (int i = 0; i < priceTexts.Length; i++)
        {
            amountTexts[i].text = Struts.RunicRewardForIAP((Struts.IAP)i).ToString("n0");
            priceTexts[i].text = Struts.CostStringForIAP((Struts.IAP)i);
        }
    }

    /// <summary>
    /// A purchase needs the network; without it the player is told so and nothing is bought.
    /// </summary>
    public void OnBuyButton(Struts.IAP p_iap)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            UISimplePopup.CreatePopup("UI_POPUP/ERROR_NET_TITLE", "UI_POPUP/ERROR_NET_BODY");
            return;
        }
        IAPController.Purchase(p_iap);
    }
}
