/*
 * Wraps Unity IAP for the package catalogue. InitializePurchasing registers every package that has
 * a product ID as a non-consumable. The store then calls either OnInitialized, which rebuilds the
 * owned-product list and a price cache, or OnInitializeFailed. BuyProductID starts a purchase
 * whose result arrives in ProcessPurchase or OnPurchaseFailed. The store state, owned list, prices
 * and purchase callbacks are static, so all instances and calls share them, and the latest
 * BuyProductID call decides which callbacks hear the result.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;

/// <summary>
/// One owned or bought product: its catalogue ID, its store-specific ID as payId, and the store
/// transaction ID.
/// </summary>
public class StoreData {
    public string productId;
    public string transactionID;
    public string payId;

    public StoreData() {

    }
}



public class Purchaser : IStoreListener {

    static Purchaser _instance;
    private static IStoreController StoreController;
    private static IExtensionProvider ExtensionProvider;
    private static string StoreName
    {
        get
        {
            return "GooglePlay";
        }
    }
    private static List<StoreData> PurchaseData = new List<StoreData>();
    private static Dictionary<string, string> ProductPriceDictionary = new Dictionary<string, string>();
    /// <summary>
    /// Returns the same list that OnInitialized clears and refills, not a copy.
    /// </summary>
    public static List<StoreData> PurchaseDataList
    {
        get
        {
            return PurchaseData;
        }
    }


    public static Purchaser Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Purchaser();
            }
            return _instance;
        }
    }


    System.Action _initSuccCallback = null;
    System.Action<string> _initErrorCallback = null;

    public delegate void PurchaseCallback(string currentProductId, string currentPayId, string currentTransactionID);
    static PurchaseCallback _purchaseCallback = null;
    static System.Action<string> _errorCallback = null;

    /// <summary>
    /// A product is kept as owned only when it has a receipt and both its receipt and transaction
    /// ID are non-empty. Every product's localized price is cached under its catalogue ID, and the
    /// first value is kept.
    /// </summary>
    public void OnInitialized(IStoreController sc, IExtensionProvider ep)
    {
        StoreController = sc;
        ExtensionProvider = ep;
        PurchaseData.Clear();
        ProductPriceDictionary.Clear();

        for (int i = 0; i < sc.products.all.Length; i++)
        {
            Product item = sc.products.all[i];
            if (item != null)
            {
                if (item.hasReceipt)
                {
                    if (!string.IsNullOrEmpty(item.receipt) &&
                        !string.IsNullOrEmpty(item.transactionID))
                    {
                        PurchaseData.Add(new StoreData()
                        {
                            productId = item.definition.id,
                            payId = item.definition.storeSpecificId,
                            transactionID = item.transactionID,
                        });
                    }
                }

                string productId = item.definition.id;
                if (!ProductPriceDictionary.ContainsKey(productId)) {
                    ProductPriceDictionary.Add(productId, item.metadata.localizedPriceString);
                }
            }
        }

        // Runs only after the caches are filled, so the success callback can read PurchaseDataList
        // and GetLocalizePrice.
        _initSuccCallback();
    }

    public void OnInitializeFailed(InitializationFailureReason reason)
    {
        _initErrorCallback(string.Concat("OnInitializeFailed InitializationFailureReason:", reason));
    }

    /// <summary>
    /// A bought product that matches a package has its index saved to offline purchase info before
    /// the caller is told. Returning Complete tells the store the purchase is finished, so it is
    /// not left pending.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        AS.PackageItemCSVData item = AS.PackageItemUtility.GetPackageItemInfo(args.purchasedProduct.definition.id);
        if (item != null) {
            AS.OffLineDataManager.Instance.PurchaseInfo.AddPackageItem(item.Index);
            AS.OffLineDataManager.Instance.SavePurchaseInfoData();
        }

        if (_purchaseCallback != null) {
            _purchaseCallback(args.purchasedProduct.definition.id, args.purchasedProduct.definition.storeSpecificId, args.purchasedProduct.transactionID);
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        if (_errorCallback != null) {
            _errorCallback(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
        }
    }


    public void InitializePurchasing(System.Action succCallback, System.Action<string> errorCallback)
    {

        _initSuccCallback = succCallback;
        _initErrorCallback = errorCallback;

        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);
        List<AS.PackageItemCSVData> list = AS.PackageItemUtility.GetPackageItemList();
        for (int i = 0; i < list.Count; i++) {
            AS.PackageItemCSVData item = list[i];
            if (string.IsNullOrEmpty(item.ProductID))
                continue;

            // The store-specific ID is the same ProductID, registered under the GooglePlay store
            // name.
            builder.AddProduct(item.ProductID, UnityEngine.Purchasing.ProductType.NonConsumable,
                new IDs()
                {
                    { item.ProductID, StoreName },
                });
        }
        UnityPurchasing.Initialize(this, builder);
    }


    public static void BuyProductID(string productId, PurchaseCallback purchaseCallback, System.Action<string> errorCallback)
    {
        _purchaseCallback = purchaseCallback;
        _errorCallback = errorCallback;

        // If this is called before OnInitialized, StoreController is null, and the resulting
        // exception reaches errorCallback through the catch.
        try {
            Product product = StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase) {
                StoreController.InitiatePurchase(product);
            } else {
                _errorCallback("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        } catch (System.Exception e) {
            _errorCallback(e.Message);
        }
    }

    /// <summary>
    /// Only iOS and macOS players restore; on any other platform callback is never invoked.
    /// </summary>
    public static void RestorePurchase(System.Action<bool> callback)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            var apple = ExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                callback(result);
            });
        }
    }

    /// <summary>
    /// Returns an empty string for unknown IDs, and before initialization has filled the cache.
    /// </summary>
    public static string GetLocalizePrice(string productID) {
        if (ProductPriceDictionary.ContainsKey(productID)) {
            return ProductPriceDictionary[productID];
        }
        return string.Empty;
    }

}
