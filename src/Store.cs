/*
 * Starts in-app billing and, each frame, moves any coins reported by the purchase side into the
 * player's saved balance. BuyFromStore passes a purchase ID straight through.
 */
using UnityEngine;

public class Store : MonoBehaviour
{
    private void Start()
    {
        AndroidPurchases.StartInAppBilling();
    }

    private void Update()
    {
        // CoinsToAdd is cleared right after being added, so one purchase counts only once.
        if (AndroidPurchases.CoinsToAdd > 0)
        {
            GlobalVariables.Coins += AndroidPurchases.CoinsToAdd;
            AndroidPurchases.CoinsToAdd = 0;
            GlobalVariables.SetCoins();
        }
    }

    public void TuningTab()
    {
    }

    public void AccessoriesTab()
    {
    }

    public void StoreTab()
    {
    }

    public void PacksTab()
    {
    }

    public void BuyFromStore(string purchaseID)
    {
        AndroidPurchases.PurchaseItem(purchaseID);
    }

    private void AddCoins(int Coins)
    {
    }
}
