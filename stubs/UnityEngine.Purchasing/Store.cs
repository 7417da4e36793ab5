// Stand-in for Unity IAP's store (UnityEngine.Purchasing): the configuration builder, Initialize,
// the listener and controller interfaces, and the store controller. Initialize answers
// OnInitialized on the next frame. InitiatePurchase answers on the next frame: OnPurchaseFailed
// with PaymentDeclined, unless a test marked the product paid (Billing.MarkPaid), then
// ProcessPurchase with the product carrying a Google Play receipt. A purchase stays pending until
// ConfirmPendingPurchase (recorded: Billing.Confirmations) reaches the store, which it does not
// while the device is offline (Application.internetReachability): buying a product that is still
// pending hands the same purchase (same receipt) to ProcessPurchase again instead of charging anew.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PaymentDeclined = 0
    }

    public enum PurchaseProcessingResult
    {
        Pending = 0
    }

    // Initialization never fails here, so no reason is ever given.
    public enum InitializationFailureReason
    {
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product item, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return s_Instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> m_ProductIds = new List<string>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public void AddProduct(string id, ProductType type)
        {
            if (!m_ProductIds.Contains(id))
            {
                m_ProductIds.Add(id);
            }
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController(listener, new ProductCollection(builder.m_ProductIds));
            StoreController.Current = controller;
            Billing.Post(() => listener.OnInitialized(controller, new ExtensionProvider()));
        }
    }

    internal sealed class ExtensionProvider : IExtensionProvider
    {
    }

    internal sealed class StoreController : IStoreController
    {
        private readonly IStoreListener m_Listener;
        private readonly List<Product> m_Pending = new List<Product>();

        internal static StoreController Current;

        internal StoreController(IStoreListener listener, ProductCollection products)
        {
            m_Listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(string productId)
        {
            Billing.RecordPurchase(productId);
            Product product = products.Find(productId);
            if (product != null && m_Pending.Contains(product))
            {
                Redeliver(productId);
                return;
            }
            if (product == null || !Billing.IsPaid(productId))
            {
                Product failed = product ?? new Product(productId);
                Billing.Post(() => m_Listener.OnPurchaseFailed(failed, PurchaseFailureReason.PaymentDeclined));
                return;
            }
            product.receipt = MakeReceipt(productId);
            m_Pending.Add(product);
            Billing.Post(() => m_Listener.ProcessPurchase(new PurchaseEventArgs(product)));
        }

        internal void Redeliver(string productId)
        {
            Product product = products.Find(productId);
            Billing.Post(() => m_Listener.ProcessPurchase(new PurchaseEventArgs(product)));
        }

        public void ConfirmPendingPurchase(Product product)
        {
            Billing.RecordConfirmation(product.definition.storeSpecificId);
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                m_Pending.Remove(product);
            }
        }

        // A Google Play receipt: the Payload holds the purchase json and its signature. No key
        // exists here, so the signature is a fixed placeholder.
        private static string MakeReceipt(string productId)
        {
            string transactionId = Billing.NextTransactionId();
            var purchase = new JObject
            {
                ["orderId"] = transactionId,
                ["packageName"] = Application.bundleIdentifier,
                ["productId"] = productId,
                ["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                ["purchaseState"] = 0,
                ["purchaseToken"] = "token." + transactionId
            };
            var payload = new JObject
            {
                ["json"] = purchase.ToString(Newtonsoft.Json.Formatting.None),
                ["signature"] = "unsigned"
            };
            var receipt = new JObject
            {
                ["Store"] = "GooglePlay",
                ["TransactionID"] = transactionId,
                ["Payload"] = payload.ToString(Newtonsoft.Json.Formatting.None)
            };
            return receipt.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
