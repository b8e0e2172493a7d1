// Stand-in for the app store's in-app purchases: the store answers unpaid, so nothing is bought
// or restored and onPurchaseSuccess is not raised. Only a test's own call (PayForTest) pays.
using System;
using UnityEngine;

public class IAPManager : MonoBehaviour
{
    public event Action<string> onPurchaseSuccess;

    public void Purchase(string sku)
    {
        Debug.Log("Store: purchase of " + sku + " not paid");
    }

    public void RestorePurchasedItem()
    {
        Debug.Log("Store: nothing to restore");
    }

    internal void PayForTest(string sku)
    {
        if (onPurchaseSuccess != null) onPurchaseSuccess(sku);
    }
}
