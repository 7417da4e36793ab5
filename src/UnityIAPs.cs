/*
 * Wraps Unity Purchasing for five consumable products, with one live component reachable through a
 * static instance. Start builds the product catalog and calls UnityPurchasing.Initialize. The
 * store controller it returns is kept statically, and IsInitialized only checks that it is set.
 * Purchases start in InitPurchase, and ProcessPurchase passes them to receipt validation. Each
 * purchase stays Pending until ConfirmPurchase confirms it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class UnityIAPs : MonoBehaviour, IStoreListener {
    /// <summary>
    /// Static so the static helpers can reach it; it is non-null only after OnInitialized has run.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public const string RUNIC_SMALL_PRODUCT_ID  = "com.fentetix.pickcrafterapp.runic_small";
    public const string RUNIC_MED_PRODUCT_ID    = "com.fentetix.pickcrafterapp.runic_med";
    public const string RUNIC_LARGE_PRODUCT_ID  = "com.fentetix.pickcrafterapp.runic_large";
    public const string RUNIC_XLARGE_PRODUCT_ID  = "com.fentetix.pickcrafterapp.runic_xlarge";
    public const string RUNIC_XXLARGE_PRODUCT_ID  = "com.fentetix.pickcrafterapp.runic_xxlarge";

    /// <summary>
    /// Blocks a second Initialize while one is pending; it is cleared on both success and failure.
    /// </summary>
    private bool InitInProgress = false;
    private static UnityIAPs _instance = null;


    public UnityIAPs() { } //empty constructor

    public static UnityIAPs Instance {
        get { return _instance; }
    }

    /// <summary>
    /// The first instance to wake is kept, and any later copy destroys its whole GameObject.
    /// </summary>
    private void Awake() {
        //if _instance has already been assigned...
        if (_instance != null) {
            Destroy (this.gameObject); //...destroy this
            return;
        } else {
            _instance = this;
        }
    }

    void Start() {
        InitController();
    }

    private void InitController() {
        // For example, if InitPurchase runs while Start's Initialize is still pending, this call
        // returns at once instead of starting a second one.
        if (IsInitialized() || InitInProgress) { //already called
            return;
        }

        //build products
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(RUNIC_SMALL_PRODUCT_ID, ProductType.Consumable);
        builder.AddProduct(RUNIC_MED_PRODUCT_ID, ProductType.Consumable);
        builder.AddProduct(RUNIC_LARGE_PRODUCT_ID, ProductType.Consumable);
        builder.AddProduct(RUNIC_XLARGE_PRODUCT_ID, ProductType.Consumable);
        builder.AddProduct(RUNIC_XXLARGE_PRODUCT_ID, ProductType.Consumable);

        // Set right before Initialize so that any call made during startup hits the guard above.
        InitInProgress = true;

        //call api built-in method to initialize Unity IAP
        UnityPurchasing.Initialize(this, builder);
    }

    #region IAP stuff
    public static bool IsInitialized() { //check if initialized
        return m_StoreController != null;
    }

    //called when Unity IAP is initialized, callback from this.Start()
    public void OnInitialized(IStoreController initController, IExtensionProvider initExtensions) {
        m_StoreController = initController;
        m_StoreExtensionProvider = initExtensions;

        bool updated = false;
        foreach (var item in m_StoreController.products.all){
            // Only non-USD prices are copied; USD products keep the prices Struts already has, and
            // store IDs that Struts cannot map (null) are skipped.
            if (item.metadata.isoCurrencyCode != "USD"){
                var iap = Struts.IAPforProductID(item.definition.storeSpecificId);
                if (iap != null) {
                    Struts.UpdateCurrencyData(iap.Value, item.metadata.localizedPriceString);
                    updated = true;
                }
            }
        }
        if (updated){
            // Set only when at least one price was replaced.
            RunicStoreView.updateCurrencyStrings = true;
        }
        InitInProgress = false;
    }

    //called when Unity IAP encounters an unrecoverable initialization error
    public void OnInitializeFailed(InitializationFailureReason error) {
        InitInProgress = false;
        Analytics.LogError("IAP Init: " + error.ToString());
    }

    //Called when a purchase completes
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
        // A purchase outside the flow is logged but still validated like any other.
        if (!IAPController.inPurchaseFlow) {
            Analytics.LogError("IAP out of flow : " + e.purchasedProduct.definition.storeSpecificId);
        }

        IAPController.inPurchaseFlow = false;

        //we're going to validate the receipt
        PFRecieptValidation.VerifyPurchase(e);
        // Pending leaves the transaction open; Unity IAP delivers it again until
        // ConfirmPendingPurchase is called through ConfirmPurchase.
        return PurchaseProcessingResult.Pending;
    }

    //called when an attempted purchase fails
    public void OnPurchaseFailed(Product item, PurchaseFailureReason reason) {
        IAPController.PurchaseFailure(item.definition.storeSpecificId, reason);
        Analytics.LogError("IAP Fail: " + reason.ToString());
    }

    public static void ConfirmPurchase(Product prod) {
        if (IsInitialized()) {
            m_StoreController.ConfirmPendingPurchase(prod);
        } else {
            // When not initialized, nothing is confirmed here; the call only starts
            // initialization, and the caller must confirm again later.
            _instance.InitController();
        }
    }

    public static void InitPurchase(string iapId) {
        if (IsInitialized()) {
            m_StoreController.InitiatePurchase(iapId);
        } else {
            // As above, the purchase is not started; only initialization begins.
            _instance.InitController();
        }
    }
    #endregion

}
