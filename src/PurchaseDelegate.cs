/// <summary>
/// A store back end for PurchaseManager (PurchaseAmazon is the one the game uses). This base has no
/// store behind it: it never becomes active and refuses every purchase.
/// </summary>
public class PurchaseDelegate
{
    /// <summary>
    /// Connects to the store and registers the products that can be sold.
    /// </summary>
    public virtual void Start(string[] productIDs)
    {
    }

    public virtual void Shutdown()
    {
    }

    public virtual bool CanMakePurchases()
    {
        return false;
    }

    public virtual bool IsServiceActive()
    {
        return false;
    }

    /// <summary>
    /// Starts a purchase; the store's answer comes later through `callback`. Returns false when the
    /// request could not be sent.
    /// </summary>
    public virtual bool PurchaseProduct(string productID, PurchaseManager.PurchaseStatusRemote callback)
    {
        return false;
    }
}
