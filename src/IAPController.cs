/*
 * Starts in-app purchases from a static entry point. Purchase maps an IAP enum to a product ID,
 * shows the spinner and purchase popup, then raises PurchaseEvent, whose subscriber PurchaseMobile
 * passes the ID to UnityIAPs. The static inPurchaseFlow flag marks a purchase in progress so that
 * PurchaseFailure can send the failure reason to the popup; PurchaseFailure then clears the flag.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Facebook.Unity;

public class IAPController : MonoBehaviour
{
    private const string PlayFabAPIEndpoint = "https://TITLE_ID.playfabapi.com/OpenGraphProduct/TITLE_ID/default/1/";
    public static IAPController IAPInstance;
    public static event Action<Struts.IAP, string> PurchaseEvent;
    private static event Action PurchaseCancelled;

    /// <summary>
    /// Set by Purchase and cleared by PurchaseFailure.
    /// </summary>
    public static bool inPurchaseFlow = false;

    /// <summary>
    /// The first live instance subscribes PurchaseMobile in Awake and drops it on destroy. Until
    /// one has, Purchase does nothing at all, not even logging.
    /// </summary>
    private void Awake()
    {
        if (IAPInstance == null)
        {
            IAPInstance = this;
            PurchaseEvent += PurchaseMobile;
        }
    }

    private void OnDestroy()
    {
        PurchaseEvent -= PurchaseMobile;
    }

    public static void Purchase(Struts.IAP iapToPurchase)
    {
        if (PurchaseEvent != null)
        {
            string iapId = Struts.ProductIDforIAP(iapToPurchase);
            if (!string.IsNullOrEmpty(iapId))
            {
                inPurchaseFlow = true;

                // Without a result the spinner turns itself off after the default 5 seconds.
                InputController.StartActivityIndicatorWithTimeout();
                ResourceManager.mainGUI.returnToDefaultGUI();
                ResourceManager.PopupViewController.ShowPopup(new PurchasePopup(iapToPurchase));

                // Runs each subscriber, such as PurchaseMobile, which starts the store purchase;
                // the popup is already on screen by this point.
                PurchaseEvent.Invoke(iapToPurchase, iapId);
                Analytics.LogPurchaseInitiated(iapToPurchase, "market");
            }
            else
            {
                Analytics.LogError("IAP Error: No ID for IAP type");
            }
        }
    }

    public static void PurchaseFailure(string productId, PurchaseFailureReason reason)
    {
        InputController.StopActivityIndicator();
        // A purchase popup still on screen gets the reason even if the flag has already been
        // cleared.
        if (inPurchaseFlow || ResourceManager.PopupViewController.CurrentPopupType() == typeof(PurchasePopup))
        {
            ResourceManager.PopupViewController.SignalPurchasePopup(reason);
        }

        inPurchaseFlow = false;
    }

    private void PurchaseMobile(Struts.IAP iapToPurchase, string iapId)
    {
        UnityIAPs.InitPurchase(iapId);
    }

    private void PurchaseKongregate(Struts.IAP iapToPurchase, string iapId)
    {
        KongregateAPIBehaviour.PurchaseItem(iapId);
    }

}
