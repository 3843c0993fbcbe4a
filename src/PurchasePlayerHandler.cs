using Cydalor.Core;
using System.Collections.Generic;

public class PurchasePlayerHandler : PurchaseHandler {
    public override void FulfillPurchase(PurchaseItem purchase) {
        // disable ads when a player is purchased, as the store's no-ads mark promises
        GetContext().GetEventDispatcher().DispatchEvent(new AdsDisabledEvent());
        PlayerConfig.Set("AdsEnabled", false);

        object playerId;
        if (purchase.purchaseData != null && purchase.purchaseData.TryGetValue("PlayerId", out playerId)) {
            GetContext().GetService<UnlockablesService>().UnlockPlayer((string)playerId);
        }
    }

    /// <summary>
    /// The player whose ProductId is purchaseID, under "PlayerId"; null when no player is sold under it.
    /// </summary>
    public override Dictionary<string, object> GetPurchaseData(string purchaseID) {
        var player = GetContext().GetService<UnlockablesService>().GetUnlockablePlayers().Find(p => p.ProductId == purchaseID);
        if (player == null) {
            return null;
        }

        return new Dictionary<string, object>{
            {"PlayerId", player.Id}
        };
    }
}
