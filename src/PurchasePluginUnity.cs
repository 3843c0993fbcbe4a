/*
 * PurchasePlugin built on Unity IAP. Init builds a product catalogue from app config and starts
 * initialization; the result arrives through this class's IStoreListener callbacks. OnInitialized
 * stores the controller and extensions, which the other operations check before acting, and
 * reports purchase data as refreshed. Purchases go through the controller, and their outcomes come
 * back through ProcessPurchase or OnPurchaseFailed, which raise the matching base-class delegates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchasePluginUnity : PurchasePlugin, IStoreListener {

    private IStoreController controller;
    private IExtensionProvider extensions;

    public override void Init() {
        UnityPurchasing.Initialize(this, BuildStoreConfig());
    }

    private ConfigurationBuilder BuildStoreConfig() {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        var storeItems = AppConfig.Get<Config>("Store.StoreItems", null);
        if (storeItems != null) {
            foreach (KeyValuePair<string, object> kvp in storeItems) {
                // Entries under Store.StoreItems that are not nested Config sections are skipped;
                // each remaining key becomes the product ID.
                if (!(kvp.Value is Config)) continue;
                var productKey = kvp.Key;

                var productData = (Config)kvp.Value;
                var androidKey = productData.Get("Platform.Android.ProductKey", string.Empty);
                var iosKey = productData.Get("Platform.IOS.ProductKey", string.Empty);
                // A product is registered only when both store keys are present. Missing either
                // logs a warning and leaves the product out, so GetProduct for it returns null.
                if (string.IsNullOrEmpty(androidKey) || string.IsNullOrEmpty(iosKey)) {
                    Debug.LogWarningFormat("Could not find iOS key or android key for {0}", productKey);
                    continue;
                }

                var ids = new IDs();
                ids.Add(androidKey, GooglePlay.Name);
                ids.Add(iosKey, AppleAppStore.Name);

                // Every configured product is registered as non-consumable.
                builder.AddProduct(productKey, ProductType.NonConsumable, ids);
            }
        }

        return builder;
    }

    public override void RefreshPurchaseData() {
        // no need to refresh purchase data with unity IAP
    }

    public override bool CanPurchase() {
        return controller != null && extensions != null;
    }

    public override void RestorePurchases() {
        if (controller == null || extensions == null) {
            purchaseRestoreFailedDelegate("Store not initialized");
            return;
        }
        // Once the store is initialized, restoration is reported at once; no store request is made
        // here.
        purchaseRestoredDelegate();
    }

    public override void PerformPurchase(string purchaseID) {
        if (controller == null || extensions == null) {
            Debug.LogErrorFormat("Could not perform purchase, controller null: {0}, extensions null: {1}", controller == null, extensions == null);
            purchaseFailedDelegate(purchaseID, "Store not initialized");
            return;
        }
        // Nothing is returned here; the outcome arrives later through ProcessPurchase or
        // OnPurchaseFailed.
        controller.InitiatePurchase(purchaseID);
    }

    public override PurchaseItem GetProduct(string purchaseID) {
        if (controller == null || extensions == null) {
            return null;
        }
        var product = controller.products.WithID(purchaseID);
        if (product == null) {
            return null;
        }

        return new PurchaseItem(purchaseID) {
            title = product.metadata.localizedTitle,
            description = product.metadata.localizedDescription,
            price = product.metadata.localizedPriceString,
            priceAlt = string.Format("{1} {0}", product.metadata.localizedPrice, product.metadata.isoCurrencyCode)
        };
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        this.controller = controller;
        this.extensions = extensions;
        purchaseDataRefreshedDelegate();
    }

    public void OnInitializeFailed(InitializationFailureReason error) {
        var errorMessage = error.ToString();
        Debug.LogErrorFormat("IAP Init Error: {0}", errorMessage);
        errorRefreshingPurchaseDataDelegate(errorMessage);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
        purchaseCompletedDelegate(e.purchasedProduct.definition.id);
        // Returning Complete tells Unity IAP the transaction is finished as soon as the completed
        // delegate has run.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason failReason) {
        // A user cancel raises the cancelled delegate; any other reason raises the failed delegate
        // with the reason's name.
        if (failReason != PurchaseFailureReason.UserCancelled) {
            purchaseFailedDelegate(i.definition.id, failReason.ToString());
        } else {
            purchaseCancelledDelegate(i.definition.id);
        }
    }
}
