/// <summary>
/// Abstract store backend. The manager calls Init, RefreshPurchaseData, RestorePurchases and
/// PerformPurchase, and an implementation reports results by invoking the public delegate fields,
/// which name purchases by string ID. CanPurchase and GetProduct answer directly, and Update is a
/// per-frame hook with an empty default, called from the manager's Update.
/// </summary>
public abstract class PurchasePlugin {

    /// <summary>
    /// Each delegate starts as an empty lambda, so the plugin can invoke it before anyone
    /// subscribes, and subscribers add themselves with +=.
    /// </summary>
    public RefreshPurchaseDataDelegate purchaseDataRefreshedDelegate = () => { };
    public RefreshPurchaseDataFailedDelegate errorRefreshingPurchaseDataDelegate = (errorMessage) => { };
    public PurchasesRestoredDelegate purchaseRestoredDelegate = () => { };
    public PurchaseRestoreFailedDelegate purchaseRestoreFailedDelegate = (errorMessage) => { };
    public PurchaseCompletedDelegate purchaseCompletedDelegate = (purchaseID) => { };
    public PurchaseFailedDelegate purchaseFailedDelegate = (purchaseID, errorMessage) => { };
    public PurchaseCancelledDelegate purchaseCancelledDelegate = (purchaseID) => { };

    public delegate void RefreshPurchaseDataDelegate ();
    public delegate void RefreshPurchaseDataFailedDelegate (string errorMessage);
    public delegate void PurchasesRestoredDelegate ();
    public delegate void PurchaseRestoreFailedDelegate (string errorMessage);
    public delegate void PurchaseCompletedDelegate (string purchaseID);
    public delegate void PurchaseFailedDelegate (string purchaseID, string errorMessage);
    public delegate void PurchaseCancelledDelegate (string purchaseID);

    public abstract void Init ();
    public abstract void RefreshPurchaseData ();
    public abstract bool CanPurchase ();
    public abstract void RestorePurchases ();
    public abstract void PerformPurchase (string purchaseID);
    public abstract PurchaseItem GetProduct (string purchaseID);

    public virtual void Update () {
    }
}
