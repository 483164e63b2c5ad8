// Stand-in for Unity IAP (UnityEngine.Purchasing): an unpaid store. Every product is available at "$0.99" with no receipt and purchases fail;
// only tests set StandInStore to approve purchases or to own products.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public static class StandInStore
    {
        public static bool ApprovePurchases;
        public static HashSet<string> OwnedProducts = new HashSet<string>();
    }

    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);

        internal void Own()
        {
            transactionID = "GPA.stand-in." + definition.id;
            receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"" + transactionID + "\",\"Payload\":\"stand-in\"}";
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public interface IPurchasingModule { }
    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => _instance;
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly List<KeyValuePair<string, string>> _ids = new List<KeyValuePair<string, string>>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) _ids.Add(new KeyValuePair<string, string>(s, id)); }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => _ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> _products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule first) => new ConfigurationBuilder();
        /// <summary>
        /// The ProductType argument is ignored, so a consumable is handled like any other product:
        /// once bought it stays in OwnedProducts and carries a receipt on every later
        /// initialization and restore.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The device is Android, so the Google Play id applies.
            string store = storeIDs?.FirstOrDefault(p => p.Key == "GooglePlay").Value ?? id;
            _products.RemoveAll(p => p.id == id);
            _products.Add(new ProductDefinition { id = id, storeSpecificId = store });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInController(listener, builder);
            // Unity IAP initializes asynchronously and calls the listener later, but this stub
            // calls OnInitialized before Initialize returns.
            listener.OnInitialized(store, store);
        }
    }

    class StandInController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener _listener;
        public ProductCollection products { get; }

        public StandInController(IStoreListener listener, ConfigurationBuilder builder)
        {
            _listener = listener;
            products = new ProductCollection
            {
                all = builder._products.Select(d =>
                {
                    var p = new Product { definition = d, metadata = new ProductMetadata { localizedPriceString = "$0.99" }, availableToPurchase = true };
                    if (StandInStore.OwnedProducts.Contains(d.id)) p.Own();
                    return p;
                }).ToArray()
            };
        }

        public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default;

        public void InitiatePurchase(Product product)
        {
            if (product == null || !product.availableToPurchase) { _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable); return; }
            if (!StandInStore.ApprovePurchases) { _listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled); return; }
            product.Own();
            StandInStore.OwnedProducts.Add(product.definition.id);
            // ProcessPurchase runs synchronously inside InitiatePurchase, and its
            // PurchaseProcessingResult is ignored, so a Pending result leaves nothing to confirm,
            // unlike Unity IAP.
            _listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (var p in products.all)
                if (StandInStore.OwnedProducts.Contains(p.definition.id)) { p.Own(); _listener.ProcessPurchase(new PurchaseEventArgs(p)); }
            callback?.Invoke(true);
        }
    }
}
