// Stand-in for Unity IAP: the store knows the products the game configures but has no prices, and every
// purchase ends unpaid (OnPurchaseFailed with PaymentDeclined). Only a test may complete one, through
// UnityPurchasing.CompletePurchaseForTest, which hands the listener a receipt as the real store would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    // The product's id in each store.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> idByStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) idByStore[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return idByStore.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = string.Empty;
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; } = string.Empty;
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();
        public Product[] all { get { return list.ToArray(); } }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // storeIDs is ignored here, while Unity IAP uses it to map the product id to each
            // store's own id.
            definitions.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static IStoreListener listener;
        static Store store;

        class Store : IStoreController, IExtensionProvider
        {
            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(string productId)
            {
                // The failure reaches the listener before InitiatePurchase returns, whereas Unity
                // IAP reports the outcome later, once the store flow ends.
                listener.OnPurchaseFailed(products.list.FirstOrDefault(p => p.definition.id == productId), PurchaseFailureReason.PaymentDeclined);
            }
        }

        public static void Initialize(IStoreListener storeListener, ConfigurationBuilder builder)
        {
            listener = storeListener;
            store = new Store();
            foreach (ProductDefinition definition in builder.definitions)
            {
                store.products.list.Add(new Product { definition = definition, metadata = new ProductMetadata() });
            }
            // OnInitialized runs before Initialize returns; Unity IAP calls it later, once the
            // store has answered.
            listener.OnInitialized(store, store);
        }

        // For tests only: completes a purchase of productId with the given receipt, as a paid store would.
        public static PurchaseProcessingResult CompletePurchaseForTest(string productId, string receipt, string transactionID)
        {
            Product product = store.products.list.First(p => p.definition.id == productId);
            var paid = new Product { definition = product.definition, metadata = product.metadata, receipt = receipt, transactionID = transactionID };
            return listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = paid });
        }
    }
}
