/*
 * PurchasePlugin that needs no store: refreshes and purchases complete immediately, and products
 * are built from their ID.
 */
using Cydalor.Core;
using UnityEngine;

public class PurchasePluginEditor : PurchasePlugin {

    public override void Init() {
    }

    public override void RefreshPurchaseData() {
        purchaseDataRefreshedDelegate();
    }

    public override bool CanPurchase() {
        return true;
    }

    public override void RestorePurchases() {
        Logger.Log("Restore Purchases");
    }

    public override void PerformPurchase(string purchaseID) {
        Debug.Log("PERFORM PURCHASE: " + purchaseID);
        // The completed delegate fires synchronously, inside this call.
        purchaseCompletedDelegate(purchaseID);
    }

    public override PurchaseItem GetProduct(string purchaseID) {
        // The title is the ID and the price is a fixed string, so every ID yields a product.
        return new PurchaseItem(purchaseID) {
            title = purchaseID,
            price = "$0.87",
            description = "Test Purchase Description " + purchaseID
        };
    }
}
