// Stand-in for the OUYA billing plug-in: listeners register for its answers; every purchase answers unpaid, through them.
using System.Collections.Generic;

public static class OuyaSDK
{
    private const int ERROR_NO_STORE = 1;

    public interface IMenuAppearingListener
    {
        void OuyaMenuAppearing();
    }

    public interface IPauseListener
    {
        void OuyaOnPause();
    }

    public interface IResumeListener
    {
        void OuyaOnResume();
    }

    public interface IFetchGamerInfoListener
    {
        void OuyaFetchGamerInfoOnSuccess(string gamerUUID, string gamerUserName);
        void OuyaFetchGamerInfoOnFailure(int errorCode, string errorMessage);
        void OuyaFetchGamerInfoOnCancel();
    }

    public interface IGetProductsListener
    {
        void OuyaGetProductsOnSuccess(List<Product> products);
        void OuyaGetProductsOnFailure(int errorCode, string errorMessage);
        void OuyaGetProductsOnCancel();
    }

    public interface IPurchaseListener
    {
        void OuyaPurchaseOnSuccess(Product product);
        void OuyaPurchaseOnFailure(int errorCode, string errorMessage);
        void OuyaPurchaseOnCancel();
    }

    public interface IGetReceiptsListener
    {
        void OuyaGetReceiptsOnSuccess(List<Receipt> receipts);
        void OuyaGetReceiptsOnFailure(int errorCode, string errorMessage);
        void OuyaGetReceiptsOnCancel();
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

    private static readonly List<IMenuAppearingListener> _menuAppearingListeners = new List<IMenuAppearingListener>();
    private static readonly List<IPauseListener> _pauseListeners = new List<IPauseListener>();
    private static readonly List<IResumeListener> _resumeListeners = new List<IResumeListener>();
    private static readonly List<IFetchGamerInfoListener> _fetchGamerInfoListeners = new List<IFetchGamerInfoListener>();
    private static readonly List<IGetProductsListener> _getProductsListeners = new List<IGetProductsListener>();
    private static readonly List<IPurchaseListener> _purchaseListeners = new List<IPurchaseListener>();
    private static readonly List<IGetReceiptsListener> _getReceiptsListeners = new List<IGetReceiptsListener>();

    public static void registerMenuAppearingListener(IMenuAppearingListener listener)
    {
        _menuAppearingListeners.Add(listener);
    }

    public static void unregisterMenuAppearingListener(IMenuAppearingListener listener)
    {
        _menuAppearingListeners.Remove(listener);
    }

    public static void registerPauseListener(IPauseListener listener)
    {
        _pauseListeners.Add(listener);
    }

    public static void unregisterPauseListener(IPauseListener listener)
    {
        _pauseListeners.Remove(listener);
    }

    public static void registerResumeListener(IResumeListener listener)
    {
        _resumeListeners.Add(listener);
    }

    public static void unregisterResumeListener(IResumeListener listener)
    {
        _resumeListeners.Remove(listener);
    }

    public static void registerFetchGamerInfoListener(IFetchGamerInfoListener listener)
    {
        _fetchGamerInfoListeners.Add(listener);
    }

    public static void unregisterFetchGamerInfoListener(IFetchGamerInfoListener listener)
    {
        _fetchGamerInfoListeners.Remove(listener);
    }

    public static void registerGetProductsListener(IGetProductsListener listener)
    {
        _getProductsListeners.Add(listener);
    }

    public static void unregisterGetProductsListener(IGetProductsListener listener)
    {
        _getProductsListeners.Remove(listener);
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
        _getReceiptsListeners.Add(listener);
    }

    public static void unregisterGetReceiptsListener(IGetReceiptsListener listener)
    {
        _getReceiptsListeners.Remove(listener);
    }

    // There is no store to pay, so every registered purchase listener hears of a failure.
    public static void requestPurchase(Purchasable purchasable)
    {
        string message = "No store: " + purchasable.productId + " was not bought";
        foreach (IPurchaseListener listener in _purchaseListeners.ToArray())
        {
            listener.OuyaPurchaseOnFailure(ERROR_NO_STORE, message);
        }
    }
}
