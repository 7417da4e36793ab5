// Stand-in for Kongregate's API behaviour. A purchase is never granted: PurchaseItem only records
// the request (UnityEngine.Purchasing.Billing.KongregateRequests); no answer comes back.
using UnityEngine;
using UnityEngine.Purchasing;

public class KongregateAPIBehaviour : MonoBehaviour
{
    public static void PurchaseItem(string itemId)
    {
        Billing.RecordKongregateRequest(itemId);
    }
}
