/*
 * Unity component for one store entry. Start fills whichever tk2d text meshes are assigned with
 * placeholder text, then overwrites them with the product's price, title, subtitle and description
 * when PurchaseManager returns the product. Purchase shows the activity spinner, starts a purchase
 * for purchaseID, and hides the spinner in whichever callback fires before forwarding to the
 * matching public delegate.
 */
using UnityEngine;
using System;

public class StoreItem : MonoBehaviour {
    public string purchaseID;
    public tk2dTextMesh priceText;
    public tk2dTextMesh titleText;
    public tk2dTextMesh subtitleText;
    public tk2dTextMesh descriptionText;

    /// <summary>
    /// Empty defaults let the callbacks in Purchase call these without null checks.
    /// </summary>
    public PurchaseManager.PurchaseCompletedDelegate onPurchaseCompletedDelegate = (PurchaseItem item) => {};
    public PurchaseManager.PurchaseCancelledDelegate onPurchaseCancelledDelegate = (PurchaseItem item) => {};
    public PurchaseManager.PurchaseFailedDelegate onPurchaseFailedDelegate = (PurchaseItem item, string errorMessage) => {};

	void Start () {
        // Read once in Start, so a product that becomes available later is not shown by this
        // component.
        var product = PurchaseManager.Main.GetProduct(purchaseID);

		if(priceText != null) {
			priceText.text = "--";
		}
		if(titleText != null) {
			titleText.text = "No Connection!";
		}
		if(subtitleText != null) {
			subtitleText.text = "--";
		}
		if(descriptionText != null) {
			descriptionText.text = String.Empty;
		}

		if(product != null) {
            if(priceText != null) {
				var displayPrice = product.GetDisplayPrice(priceText.font);
				// A null or empty display price keeps the "--" placeholder.
				if(!String.IsNullOrEmpty(displayPrice)) {
					priceText.text = displayPrice;
				}
			}

			if(titleText != null && product.title != null) {
				titleText.text = product.title;
			}
			if(subtitleText != null && product.subtitle != null) {
				subtitleText.text = product.subtitle;
			}
			if(descriptionText != null && product.description != null) {
				descriptionText.text = product.description;
			}
		}
	}

	public void Purchase () {
        // Nothing happens when purchaseID is null, and calling again while a purchase of the same
        // ID is pending makes PurchaseManager.Purchase throw ArgumentException.
        if(purchaseID != null) {
            Platform.Main.ShowActivitySpinner();
            PurchaseManager.Main.Purchase(purchaseID, (item) => {
                Platform.Main.HideActivitySpinner();
                onPurchaseCompletedDelegate(item);
            }, (item) => {
                Platform.Main.HideActivitySpinner();
                onPurchaseCancelledDelegate(item);
            }, (item, errorMessage) => {
                Platform.Main.HideActivitySpinner();
                onPurchaseFailedDelegate(item, errorMessage);
            });
        }
    }
}
