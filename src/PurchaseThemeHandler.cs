/*
 * Handles theme purchases. Fulfilment turns ads off and unlocks the theme named in the purchase
 * data, which GetPurchaseData derives from the purchase ID.
 */
using Cydalor.Core;
using System;
using System.Collections.Generic;

public class PurchaseThemeHandler : PurchaseHandler {
    public override void FulfillPurchase(PurchaseItem purchase) {
        // disable ads when a theme is purchased
        GetContext().GetEventDispatcher().DispatchEvent(new AdsDisabledEvent());
        PlayerConfig.Set("AdsEnabled", false);

        // Ads are already disabled at this point, so a purchase with no string ThemeId still
        // removes ads but unlocks nothing.
        if(purchase.purchaseData == null) {
            return;
        }
        object themeData;
        if(!purchase.purchaseData.TryGetValue("ThemeId", out themeData)) {
            return;
        }
        var value = themeData as string;
        if (value != null) {
            var us = GetContext().GetService<UnlockablesService>();
            us.UnlockTheme(value);
        }
    }

    public override Dictionary<string, object> GetPurchaseData(string purchaseID) {
        string[] names = Enum.GetNames(typeof (Theme));
        // Every "Theme" substring is removed, so ThemeX gives X, which must exactly match a Theme
        // enum name or null is returned.
        var themeName = purchaseID.Replace("Theme", string.Empty);

        if (Array.IndexOf(names, themeName) == -1) {
            return null;
        }

        return new Dictionary<string, object>{
            {"ThemeId", themeName}
        };
    }
}
