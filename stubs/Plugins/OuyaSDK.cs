// Stand-in for the OUYA billing plug-in: listeners register for its answers; every purchase answers unpaid, through the purchase listeners.
using System.Collections.Generic;

public static class OuyaSDK
{
    private const int ERROR_NO_STORE = 1;

    public interface IMenuAppearingListener
    {
    }

    public interface IPauseListener
    {
    }

    public interface IResumeListener
    {
    }

    public interface IFetchGamerInfoListener
    {
    }

    public interface IGetProductsListener
    {
    }

    public interface IPurchaseListener
    {
        void OuyaPurchaseOnFailure(int errorCode, string errorMessage);
    }

    public interface IGetReceiptsListener
    {
    }

    public class Purchasable
    {
        public string productId;
    }

    public class Product
    {
    }

    public class Receipt
    {
    }

    private static readonly List<IPurchaseListener> _purchaseListeners = new List<IPurchaseListener>();

    /// <summary>
    /// This register and those for the pause, resume, gamer info, product and receipt listeners
    /// keep nothing in this stub, so those listeners are never called back, unlike the real SDK,
    /// which calls them on its events.
    /// </summary>
    public static void registerMenuAppearingListener(IMenuAppearingListener listener)
    {
    }

    public static void unregisterMenuAppearingListener(IMenuAppearingListener listener)
    {
    }

    public static void registerPauseListener(IPauseListener listener)
    {
    }

    public static void unregisterPauseListener(IPauseListener listener)
    {
    }

    public static void registerResumeListener(IResumeListener listener)
    {
    }

    public static void unregisterResumeListener(IResumeListener listener)
    {
    }

    public static void registerFetchGamerInfoListener(IFetchGamerInfoListener listener)
    {
    }

    public static void unregisterFetchGamerInfoListener(IFetchGamerInfoListener listener)
    {
    }

    public static void registerGetProductsListener(IGetProductsListener listener)
    {
    }

    public static void unregisterGetProductsListener(IGetProductsListener listener)
    {
    }

    public static void registerPurchaseListener(IPurchaseListener listener)
    {
        _purchaseListeners.Add(listener);
    }

    public static void unregisterPurchaseListener(IPurchaseListener listener)
    {
        _purchaseListeners.Remove(listener);
    }

    public static void registerGetReceiptsListener(IGetReceiptsListener listener)
    {
    }

    public static void unregisterGetReceiptsListener(IGetReceiptsListener listener)
    {
    }

    // There is no store to pay, so every registered purchase listener hears of a failure.
    public static void requestPurchase(Purchasable purchasable)
    {
        string message = "No store: " + purchasable.productId + " was not bought";
        // The listeners are called at once, inside this call, rather than later as an answer from
        // a store would come.
        foreach (IPurchaseListener listener in _purchaseListeners.ToArray())
        {
            listener.OuyaPurchaseOnFailure(ERROR_NO_STORE, message);
        }
    }
}
