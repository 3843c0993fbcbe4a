/*
 * Base for per-product purchase logic: granting a purchase and building its data.
 */
using Cydalor.Core;
using System.Collections.Generic;

public abstract class PurchaseHandler : CoreObject {

    public abstract void FulfillPurchase(PurchaseItem purchase);
    public abstract Dictionary<string, object> GetPurchaseData(string purchaseID);
}
