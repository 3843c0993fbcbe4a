/*
 * Fulfils the remove-ads purchase: it dispatches AdsDisabledEvent, stores AdsEnabled as false, and
 * confirms new purchases with a message.
 */
using Cydalor.Core;
using Cydalor.Core.UI;
using System.Collections.Generic;

public class RemoveAdsHandler : PurchaseHandler {

    public override void FulfillPurchase(PurchaseItem purchase) {
        GetContext().GetEventDispatcher().DispatchEvent(new AdsDisabledEvent());
        PlayerConfig.Set("AdsEnabled", false);
        // Restored purchases skip the message. The title and body come from app config, with
        // built-in defaults.
        if (!purchase.restored) {
            var title = AppConfig.Get<string>("Store.PurchaseCompleteMessageTitle", "Purchase Complete");
            var body = AppConfig.Get<string>("Store.PurchaseFailedMessageTitle", "Your purchase has been\ncompleted successfully.");
            if(title != null && body != null) {
                MessageMenu.Main.ShowMessage(title, body);
            }
        }
    }

    public override Dictionary<string, object> GetPurchaseData(string purchaseID) {
        return new Dictionary<string, object>();
    }
}
