// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security): the obfuscated
// store keys (blank: no key is made here) and CrossPlatformValidator. Validate accepts a Google
// Play receipt only when its product was marked paid by a test (Billing.MarkPaid); any other
// receipt throws IAPSecurityException.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing.Security
{
    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public class CrossPlatformValidator
    {
        /// <summary>
        /// The stub ignores the keys and bundle id, whereas Unity IAP's validator uses them to
        /// check each receipt's signature and app id.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        /// <summary>
        /// Here neither the signature nor the package name is checked. A readable receipt passes
        /// only on Billing's paid mark, whereas Unity IAP verifies the signature against the Google
        /// key.
        /// </summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            JObject purchase = ReadPurchase(unityIAPReceipt);
            string productId = purchase == null ? null : purchase.Value<string>("productId");
            if (productId == null)
            {
                throw new IAPSecurityException("The receipt could not be read.");
            }
            if (!Billing.IsPaid(productId))
            {
                throw new IAPSecurityException("The receipt for " + productId + " is not valid.");
            }
            var date = DateTimeOffset.FromUnixTimeMilliseconds(purchase.Value<long?>("purchaseTime") ?? 0).UtcDateTime;
            return new IPurchaseReceipt[] { new PaidReceipt(productId, date, purchase.Value<string>("orderId")) };
        }

        // The purchase json inside the receipt's Payload, or null.
        private static JObject ReadPurchase(string receipt)
        {
            if (string.IsNullOrEmpty(receipt))
            {
                return null;
            }
            try
            {
                var outer = JObject.Parse(receipt);
                var payload = outer["Payload"];
                if (payload == null || payload.Type != JTokenType.String)
                {
                    return null;
                }
                var inner = JObject.Parse((string)payload);
                var json = inner["json"];
                if (json == null || json.Type != JTokenType.String)
                {
                    return null;
                }
                return JObject.Parse((string)json);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private sealed class PaidReceipt : IPurchaseReceipt
        {
            public PaidReceipt(string productId, DateTime date, string transactionId)
            {
                productID = productId;
                purchaseDate = date;
                transactionID = transactionId;
            }

            public string productID { get; private set; }
            public DateTime purchaseDate { get; private set; }
            public string transactionID { get; private set; }
        }
    }
}
