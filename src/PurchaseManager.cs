/*
 * Connects the game to an in-app purchase plugin. It forwards init, refresh, restore and purchase
 * requests to a PurchasePluginUnity instance and routes the plugin's events back to callbacks
 * given per request. Each purchase waits in pendingPurchases under its ID until the plugin reports
 * completion, cancellation or failure, so each ID can have one purchase in flight at a time. On
 * completion, the handler configured for that ID fulfils the purchase before the caller's callback
 * runs. Product details come from the plugin, are merged with handler data and configured text,
 * and are cached until the next successful refresh.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// Callbacks for one in-flight purchase; any of them may be null, and the manager checks each one
/// before calling it.
/// </summary>
public class PendingPurchase {
    public PurchaseManager.PurchaseCompletedDelegate completedDelegate;
    public PurchaseManager.PurchaseCancelledDelegate cancelledDelegate;
    public PurchaseManager.PurchaseFailedDelegate failedDelegate;
}

public class PurchaseManager : SingletonMonoBehaviour<PurchaseManager> {

    /// <summary>
    /// Callbacks for the current restore: a second RestorePurchases before the result replaces
    /// them, and either outcome clears both.
    /// </summary>
    Action restoreSuccessAction;
    Action<string> restoreFailedAction;

    /// <summary>
    /// Start as empty lambdas, so they can be invoked without null checks.
    /// </summary>
    public Action purchaseManagerInitialized = () => { };
    public Action purchaseManagerFailedToInitialize = () => { };

    PurchasePlugin mPlugin;
    /// <summary>
    /// Keyed by handler name, not by purchase ID; GetHandlerForPurchaseID maps an ID to a name
    /// through config.
    /// </summary>
    Dictionary<string, PurchaseHandler> registeredHandlers = new Dictionary<string, PurchaseHandler>();

    Dictionary<string, PendingPurchase> pendingPurchases = new Dictionary<string, PendingPurchase>();

	Dictionary<string, PurchaseItem> cachedProducts = new Dictionary<string, PurchaseItem>();

	/// <summary>
	/// Unity runs Awake before OnEnable, so the plugin exists by the time OnEnable subscribes to
	/// it.
	/// </summary>
	protected void Awake () {
        mPlugin = new PurchasePluginUnity();
    }

    void Update () {
        mPlugin.Update();
    }

    protected void OnEnable () {
        mPlugin.purchaseDataRefreshedDelegate += OnPurchaseDataRefreshed;
        mPlugin.errorRefreshingPurchaseDataDelegate += OnErrorRefreshingPurchaseData;
        mPlugin.purchaseCompletedDelegate += OnPurchaseCompleted;
        mPlugin.purchaseCancelledDelegate += OnPurchaseCancelled;
        mPlugin.purchaseFailedDelegate += OnPurchaseFailed;
        mPlugin.purchaseRestoredDelegate += OnPurchasesRestoredSuccessfully;
        mPlugin.purchaseRestoreFailedDelegate += OnPurchasesRestoreFailed;
    }

    protected void OnDisable () {
        mPlugin.purchaseDataRefreshedDelegate -= OnPurchaseDataRefreshed;
        mPlugin.errorRefreshingPurchaseDataDelegate -= OnErrorRefreshingPurchaseData;
        mPlugin.purchaseCompletedDelegate -= OnPurchaseCompleted;
        mPlugin.purchaseFailedDelegate -= OnPurchaseFailed;
        mPlugin.purchaseRestoredDelegate -= OnPurchasesRestoredSuccessfully;
        mPlugin.purchaseRestoreFailedDelegate -= OnPurchasesRestoreFailed;
    }

	// Initialization

    public void Init () {
        // Refresh results arrive later, through purchaseManagerInitialized or
        // purchaseManagerFailedToInitialize.
        mPlugin.Init();
        mPlugin.RefreshPurchaseData();
    }

    void OnPurchaseDataRefreshed () {
        // Dropping the cache makes the next GetProduct read the refreshed plugin data again.
        cachedProducts.Clear();
        purchaseManagerInitialized();
        Logger.Log("Purchase Data Successfully Refreshed");
    }

    void OnErrorRefreshingPurchaseData (string errorMessage) {
        purchaseManagerFailedToInitialize();
        Logger.Log("Error Loading Purchase Data: " + errorMessage);
    }

	// Restore Purchases

	public void RestorePurchases(Action restoreSuccessDelegate, Action<string> restoreFailedDelegate) {
        // Only one pair is held, so overlapping restores report to the latest caller.
        restoreSuccessAction = restoreSuccessDelegate;
        restoreFailedAction = restoreFailedDelegate;
        mPlugin.RestorePurchases();
    }

    void OnPurchasesRestoredSuccessfully () {
        if(restoreSuccessAction != null) {
            restoreSuccessAction();
        }

        // Clearing both after either outcome means each restore call reports at most once, and a
        // stray later event finds null and calls nothing.
        restoreSuccessAction = null;
        restoreFailedAction = null;
    }

    void OnPurchasesRestoreFailed (string error) {
        if(restoreFailedAction != null) {
            restoreFailedAction(error);
        }
        restoreSuccessAction = null;
        restoreFailedAction = null;
    }

	// Purchasing

	public bool CanPurchase () {
		return mPlugin.CanPurchase();
	}

    public delegate void PurchaseCompletedDelegate (PurchaseItem purchase);
    public delegate void PurchaseCancelledDelegate (PurchaseItem purchase);
    public delegate void PurchaseFailedDelegate (PurchaseItem purchase, string errorMessage);

    public void Purchase (string purchaseID) {
        // Even with no callbacks, the configured handler still fulfils the purchase on completion.
        Purchase(purchaseID, null, null, null);
    }

    public void Purchase (string purchaseID, PurchaseCompletedDelegate purchaseComplete, PurchaseCancelledDelegate purchaseCancelled, PurchaseFailedDelegate purchaseFailed) {
        
        // A second request for an ID that is still pending throws instead of overwriting the first
        // request's callbacks.
        if(pendingPurchases.ContainsKey(purchaseID)) {
            throw new ArgumentException(String.Format("Purchase currently pending for purchaseID '{0}'", purchaseID));
        }

        var pending = new PendingPurchase();
        pending.completedDelegate = purchaseComplete;
        pending.cancelledDelegate = purchaseCancelled;
        pending.failedDelegate = purchaseFailed;

        // Recorded before the plugin call, so an outcome raised during PerformPurchase still finds
        // the entry.
        pendingPurchases[purchaseID] = pending;
        mPlugin.PerformPurchase(purchaseID);

    }

    /// <summary>
    /// A missing handler throws before anything else happens. Otherwise the handler fulfils the
    /// purchase first, and only then is the pending entry checked, so a completion with no pending
    /// entry is fulfilled and then throws.
    /// </summary>
    void OnPurchaseCompleted (string purchaseID) {

        var handler = GetHandlerForPurchaseID(purchaseID);

        if(handler == null) {
            throw new ArgumentException(String.Format("Could not find handler for purchaseID '{0}'", purchaseID));
        }

        handler.FulfillPurchase(GetProduct(purchaseID));

        if(!pendingPurchases.ContainsKey(purchaseID)) {
            throw new ArgumentException(String.Format("Purchase complete called for purchaseID '{0}' but no purchase was pending.", purchaseID));
        }

        var pendingPurchase = pendingPurchases[purchaseID];
        var callback = pendingPurchase.completedDelegate;
        // Removed before the callback runs, so the callback can start a new purchase of the same
        // ID without hitting the pending check.
        pendingPurchases.Remove(purchaseID);
        if(callback != null) {
            callback(GetProduct(purchaseID));
        }

    }

    /// <summary>
    /// Calls the cancel callback only if one is pending and set, then removes any entry; no handler
    /// is involved.
    /// </summary>
    void OnPurchaseCancelled (string purchaseID) {
        if(pendingPurchases.ContainsKey(purchaseID)) {
            var pendingPurchase = pendingPurchases[purchaseID];
            if(pendingPurchase.cancelledDelegate != null) {
                pendingPurchase.cancelledDelegate(GetProduct(purchaseID));
            }
        }
        pendingPurchases.Remove(purchaseID);
    }

    /// <summary>
    /// Same pattern as cancellation, passing the plugin's error text on.
    /// </summary>
    void OnPurchaseFailed (string purchaseID, string errorMessage) {
        if(pendingPurchases.ContainsKey(purchaseID)) {
            var pendingPurchase = pendingPurchases[purchaseID];
            if(pendingPurchase.failedDelegate != null) {
                pendingPurchase.failedDelegate(GetProduct(purchaseID), errorMessage);
            }
        }
        pendingPurchases.Remove(purchaseID);
    }

	// Products

	public PurchaseItem GetProduct (string purchaseID) {

		// A cached item is returned as is. When the plugin has no product, null is returned and
		// nothing is cached, so later calls ask the plugin again.
		if(cachedProducts.ContainsKey(purchaseID)) {
			return cachedProducts[purchaseID];
		}

		var product = mPlugin.GetProduct(purchaseID);

		if(product == null) {
			return null;
		}

        var handler = GetHandlerForPurchaseID(purchaseID);
        // A missing handler only leaves purchaseData unset here, whereas completion throws.
        if (handler != null) {
            product.purchaseData = handler.GetPurchaseData(purchaseID);
        }

		// Each text is looked up under Store.StoreItems.<id>.Text.*, and the plugin's own value is
		// passed as the fallback.
		product.title = AppConfig.Get<string>(string.Format("Store.StoreItems.{0}.Text.Title", purchaseID), product.title);
        product.subtitle = AppConfig.Get<string>(string.Format("Store.StoreItems.{0}.Text.Subtitle", purchaseID), product.subtitle);
        product.description = AppConfig.Get<string>(string.Format("Store.StoreItems.{0}.Text.Description", purchaseID), product.description);

        cachedProducts[purchaseID] = product;
		return product;
	}

    public void RegisterPurchaseHandler (PurchaseHandler handler, string handlerID) {
        // Registering an existing handlerID replaces the earlier handler.
        registeredHandlers[handlerID] = handler;
    }

    public void UnregisterPurchaseHandler (string handlerID) {
        // Removing an ID that isn't registered does nothing.
        registeredHandlers.Remove(handlerID);
    }

    /// <summary>
    /// The config key Store.StoreItems.&lt;id&gt;.PurchaseHandler gives a handler name, which must
    /// match an ID passed to RegisterPurchaseHandler; a miss at either step logs and returns null.
    /// </summary>
    PurchaseHandler GetHandlerForPurchaseID (string purchaseID) {
        var purchaseItemName = AppConfig.Get<string>(string.Format("Store.StoreItems.{0}.PurchaseHandler", purchaseID), null);
        if(purchaseItemName == null) {
            Logger.Log("Purchase item '" + purchaseID + "' does not have a handler configured. Please add it to Config.json");
            return null;
        }

        if(!registeredHandlers.ContainsKey(purchaseItemName)) {
            Logger.Log("Handler ID '" + purchaseItemName + "' is not registered. Please register it by calling RegisterPurchaseHandler");
            return null;
        }

        return registeredHandlers[purchaseItemName];
    }

}
