// Stand-in for the in-app billing store: there is no store here, so every purchase answers "not paid".
using System;
using UnityEngine;

/// <summary>
/// The billing object behind MenuController.UnitIAPManager_GO. The game hooks OnPurchaseSucceeded
/// to its credit callback (IAPManagerController.OnIAPPremiumBuyCallback); nothing here raises it on
/// its own: only a test's explicit SimulatePaidForTests call does.
/// </summary>
public class UnitIAPManager : MonoBehaviour
{
    /// <summary>Raised with the store product id when a purchase is paid.</summary>
    public event Action<string> OnPurchaseSucceeded;

    /// <summary>Raised with the store product id when a purchase is not paid.</summary>
    public event Action<string> OnPurchaseFailed;

    public void BuyProductConsumable(string productId)
    {
        Debug.Log("[Store] purchase of " + productId + ": not paid (no billing store here)");
        OnPurchaseFailed?.Invoke(productId);
    }

    /// <summary>For tests only: acts as if the store had confirmed payment for productId.</summary>
    public void SimulatePaidForTests(string productId)
    {
        Debug.Log("[Store] purchase of " + productId + ": paid (simulated by a test)");
        OnPurchaseSucceeded?.Invoke(productId);
    }
}
