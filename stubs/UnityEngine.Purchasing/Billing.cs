// The host's part of the billing stand-ins (Unity IAP, its receipt validator, Kongregate), used by
// tests and runs. Billing answers unpaid: a purchase fails as declined and a receipt is invalid
// unless a test marks that product paid here. It records what the game asked of the stores, and
// runs the stores' answers on the next player-loop frame (dropped on PlayerLoop.Reset). A test may
// also give a product a local price (SetPrice) and have the store hand a purchase back (Redeliver).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class Billing
    {
        private static readonly HashSet<string> s_Paid = new HashSet<string>();
        private static readonly List<string> s_Purchases = new List<string>();
        private static readonly List<string> s_Confirmations = new List<string>();
        private static readonly List<string> s_KongregateRequests = new List<string>();
        private static readonly List<Action> s_Pending = new List<Action>();
        private static readonly Dictionary<string, string[]> s_Prices = new Dictionary<string, string[]>();
        private static int s_LastTransaction;

        static Billing()
        {
            PlayerLoop.Updated += RunPending;
            PlayerLoop.Cleared += ClearPending;
        }

        // Product ids asked for through IStoreController.InitiatePurchase, in order.
        public static IReadOnlyList<string> Purchases
        {
            get { return s_Purchases; }
        }

        // Product ids passed to IStoreController.ConfirmPendingPurchase, in order.
        public static IReadOnlyList<string> Confirmations
        {
            get { return s_Confirmations; }
        }

        // Item ids passed to KongregateAPIBehaviour.PurchaseItem, in order.
        public static IReadOnlyList<string> KongregateRequests
        {
            get { return s_KongregateRequests; }
        }

        // From now on a purchase of this product succeeds with a receipt that validates.
        public static void MarkPaid(string productId)
        {
            s_Paid.Add(productId);
        }

        // The store's local price for the product (e.g. "2,99 €", "EUR"), read as the store
        // initializes.
        public static void SetPrice(string productId, string localizedPrice, string isoCurrencyCode)
        {
            s_Prices[productId] = new[] { localizedPrice, isoCurrencyCode };
        }

        // The store hands the product's last purchase (same receipt) to ProcessPurchase again on the
        // next frame, as a store does when a confirmation was lost.
        public static void Redeliver(string productId)
        {
            StoreController.Current.Redeliver(productId);
        }

        public static bool IsPaid(string productId)
        {
            return productId != null && s_Paid.Contains(productId);
        }

        // Forgets the paid marks, the records and the answers not yet given.
        public static void Reset()
        {
            s_Paid.Clear();
            s_Prices.Clear();
            s_Purchases.Clear();
            s_Confirmations.Clear();
            s_KongregateRequests.Clear();
            s_Pending.Clear();
            s_LastTransaction = 0;
        }

        internal static string[] PriceOf(string productId)
        {
            string[] price;
            return s_Prices.TryGetValue(productId, out price) ? price : new[] { "", "USD" };
        }

        internal static void RecordPurchase(string productId)
        {
            s_Purchases.Add(productId);
        }

        internal static void RecordConfirmation(string productId)
        {
            s_Confirmations.Add(productId);
        }

        internal static void RecordKongregateRequest(string itemId)
        {
            s_KongregateRequests.Add(itemId);
        }

        internal static string NextTransactionId()
        {
            s_LastTransaction++;
            return "GPA.0000-" + s_LastTransaction.ToString("D4");
        }

        // Runs the action on the next frame, after that frame's coroutines.
        internal static void Post(Action action)
        {
            s_Pending.Add(action);
        }

        private static void RunPending()
        {
            if (s_Pending.Count == 0)
            {
                return;
            }
            var due = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (var action in due)
            {
                action();
            }
        }

        private static void ClearPending()
        {
            s_Pending.Clear();
        }
    }
}
