// Stand-in for the in-app billing store: there is no store here, so every purchase answers "not paid".
using System;
using UnityEngine;

/// <summary>
/// The billing object behind MenuController.UnitIAPManager_GO. The game hooks OnPurchaseSucceeded
/// to its credit callback (IAPManagerController.OnIAPPremiumBuyCallback); nothing here raises it on
/// its own: only a test's explicit SimulatePaidForTests call does (internal: the tests alone reach it).
/// </summary>
public class UnitIAPManager : MonoBehaviour
{
    /// <summary>Raised with the store product id when a purchase is paid.</summary>
    public event Action<string> OnPurchaseSucceeded;

    public void BuyProductConsumable(string productId)
    {
        Debug.Log("[Store] purchase of " + productId + ": not paid (no billing store here)");
    }

    /// <summary>For tests only: acts as if the store had confirmed payment for productId.</summary>
    internal void SimulatePaidForTests(string productId)
    {
        Debug.Log("[Store] purchase of " + productId + ": paid (simulated by a test)");
        OnPurchaseSucceeded?.Invoke(productId);
    }
}
