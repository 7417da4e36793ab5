/*
 * Checks the runic store's real-money purchases end to end: a press on a buy button, the Billing
 * layer's answer, receipt validation, and the runic award with its records. Billing is configured
 * through SetPrice, MarkPaid and Redeliver, and its Purchases and Confirmations lists show what
 * the game asked of the store. The popup on screen is read from PopupViewController's private
 * fields by reflection, so the scenarios depend on the field names m_current and m_overlays.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Buying runic with real money: the runic store, the billing stand-ins' answers, the receipt
/// validation through PlayFab and the award, each driven from a start of the game.
/// </summary>
public class PurchaseTests
{
    /// <summary>
    /// The small runic pack's product ID, which every purchase scenario here buys.
    /// </summary>
    private const string SMALL = UnityIAPs.RUNIC_SMALL_PRODUCT_ID;

    [Fact]
    public void RunicStoreShowsThePricesTheStoreGives()
    {
        Start.Launch(typeof(PurchaseTests), nameof(StorePrices), Start.NewDataPath());
    }

    [Fact]
    public void UnpaidPurchaseFailsAndAwardsNothing()
    {
        Start.Launch(typeof(PurchaseTests), nameof(BuyUnpaid), Start.NewDataPath());
    }

    [Fact]
    public void PaidPurchaseIsValidatedAndAwardedOnce()
    {
        Start.Launch(typeof(PurchaseTests), nameof(BuyPaid), Start.NewDataPath());
    }

    [Fact]
    public void PurchaseUncheckedForWantOfNetworkIsKeptAndRetried()
    {
        Start.Launch(typeof(PurchaseTests), nameof(BuyOffline), Start.NewDataPath());
    }

    private static void StorePrices(string p_dataPath)
    {
        // Prices are set before the GameRun is created, so the store already holds them when the
        // game starts.
        Billing.SetPrice(SMALL, "2,79 €", "EUR");
        Billing.SetPrice(UnityIAPs.RUNIC_XXLARGE_PRODUCT_ID, "92,99 €", "EUR");
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            run.Run(1f);
            RunicStoreView store = ShowRunicStore();
            Assert.Equal("2,79 €", store.priceTexts[(int)Struts.IAP.RunicSmall].text);
            Assert.Equal("92,99 €", store.priceTexts[(int)Struts.IAP.RunicXXLarge].text);
            // No price was set for RunicMed, so its label is expected to keep the text it shows
            // without one.
            Assert.Equal("$ 8.99", store.priceTexts[(int)Struts.IAP.RunicMed].text);
            // The amount label is separate from the price: the small pack gives 300 runic, the
            // same 300 that BuyPaid awards.
            Assert.Equal("300", store.amountTexts[(int)Struts.IAP.RunicSmall].text);
            // This platform's button art, and no offerwall button for a player not eligible.
            ChangeSpriteForPlatform art = store.buyButtons[(int)Struts.IAP.RunicSmall].GetComponent<ChangeSpriteForPlatform>();
            Assert.NotNull(art.targetImage.sprite);
            Assert.Same(art.normalSprite, art.targetImage.sprite);
            Assert.False(store.transform.Find("OfferwallButton").gameObject.activeSelf);
            Assert.Empty(run.Errors);
        }
    }

    private static void BuyUnpaid(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            run.Run(1f);
            GameRun.Press(ShowRunicStore().buyButtons[(int)Struts.IAP.RunicSmall]);
            run.Run(1f);
            // The press reaches the store once, but the purchase is unpaid, so the popup ends in
            // Failed and neither runic nor IAPsAwarded move.
            Assert.Equal(new[] { SMALL }, Billing.Purchases);
            Assert.Equal(PurchasePopup.PurchasePopupStates.Failed, CurrentPurchasePopup().state);
            Assert.Equal(0, RunicDust.GetCount());
            Assert.Equal(0, RecordsController.GetIntRecord(Record.IAPsAwarded));

            // Offline, the store is not even asked.
            Application.internetReachability = NetworkReachability.NotReachable;
            // With no network, the second press is stopped before Billing, so Purchases still
            // holds only the earlier request.
            GameRun.Press(ShowRunicStore().buyButtons[(int)Struts.IAP.RunicSmall]);
            run.Run(1f);
            Assert.Single(Billing.Purchases);
            Assert.Empty(run.Errors);
        }
    }

    private static void BuyPaid(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            run.Run(1f);
            // MarkPaid before the press lets the purchase succeed. Confirmations then shows the
            // game confirmed it to the store after validation.
            Billing.MarkPaid(SMALL);
            GameRun.Press(ShowRunicStore().buyButtons[(int)Struts.IAP.RunicSmall]);
            run.Run(1f);
            Assert.Equal(PurchasePopup.PurchasePopupStates.Success, CurrentPurchasePopup().state);
            Assert.Equal(300, RunicDust.GetCount());
            Assert.Equal(300, RecordsController.GetIntRecord(Record.RunicFromIAP));
            Assert.Equal(1, RecordsController.GetIntRecord(Record.IAPsPurchasedValid));
            Assert.Equal(new[] { SMALL }, Billing.Confirmations);

            // The store hands the same purchase back: its receipt was used, nothing more is given.
            Billing.Redeliver(SMALL);
            run.Run(1f);
            Assert.Equal(300, RunicDust.GetCount());
            Assert.Equal(1, RecordsController.GetIntRecord(Record.IAPsPurchasedValid));
            Assert.Empty(run.Errors);
        }
    }

    private static void BuyOffline(string p_dataPath)
    {
        using (var run = new GameRun(p_dataPath))
        {
            run.Begin();
            run.Run(1f);
            Billing.MarkPaid(SMALL);
            GameRun.Press(ShowRunicStore().buyButtons[(int)Struts.IAP.RunicSmall]);
            // The network drops after the press but before any frame runs, so the store is paid
            // but the award does not happen. The purchase is kept and a retry overlay is shown
            // instead.
            Application.internetReachability = NetworkReachability.NotReachable;
            run.Run(1f);
            Assert.Equal(0, RunicDust.GetCount());
            // The retry popup is an overlay, so CurrentPopup(true) reads the top overlay rather
            // than m_current.
            PurchaseRetryPopup retry = Assert.IsType<PurchaseRetryPopup>(CurrentPopup(true));

            // Restoring the network before the tap lets the retry validate and award the 300 runic
            // once.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            GameRun.Tap(retry.retryButton.center);
            run.Run(1f);
            Assert.Equal(300, RunicDust.GetCount());
            Assert.Equal(1, RecordsController.GetIntRecord(Record.IAPsAwarded));
            Assert.Equal(1, RecordsController.GetIntRecord(Record.IAPsPurchasedValid));
            Assert.Empty(run.Errors);
        }
    }

    private static RunicStoreView ShowRunicStore()
    {
        return GameRun.Page<RunicStoreView>("StoreScreen", 2);
    }

    private static PurchasePopup CurrentPurchasePopup()
    {
        return Assert.IsType<PurchasePopup>(CurrentPopup(false));
    }

    /// <summary>
    /// The popup PopupViewController draws in turn, or the last one drawn over the others.
    /// </summary>
    private static PopupView CurrentPopup(bool p_overlay)
    {
        // Reads private fields of the live controller. With p_overlay it returns the last element
        // of m_overlays, which is the one on top; an empty list makes that index -1 and throws.
        // Otherwise it returns m_current, which may be null.
        var controller = typeof(PopupViewController);
        var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        if (p_overlay)
        {
            var overlays = (List<PopupView>)controller.GetField("m_overlays", flags).GetValue(ResourceManager.PopupViewController);
            return overlays[overlays.Count - 1];
        }
        return (PopupView)controller.GetField("m_current", flags).GetValue(ResourceManager.PopupViewController);
    }
}
