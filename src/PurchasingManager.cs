/*
 * Passes purchases, restores and ownership checks to Billing. Each purchase result goes out
 * through OnPurchased as success and product id.
 */
using System;
using System.Collections.Generic;
using AppStore;

/// <summary>
/// In-app purchases, handed on to the store.
/// </summary>
public class PurchasingManager : GlobalSingletonBehaviour<PurchasingManager>
{
    public const string inappDreamsId = "unlock_dreams";

    public event Action<bool, string> OnPurchased;

    public void BuyProduct(string id)
    {
        // OnPurchased is read when the store answers, so handlers added after BuyProduct still get
        // the result.
        Billing.Purchase(id, (success, productId) =>
        {
            if (OnPurchased != null)
            {
                OnPurchased(success, productId);
            }
        });
    }

    public void RestoreProductsIOS(Action<List<string>> callback)
    {
        Billing.Restore(callback);
    }

    public bool ProductPurchasedAndroid(string id)
    {
        return Billing.IsOwned(id);
    }
}
