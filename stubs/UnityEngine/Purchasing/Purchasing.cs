// Stand-in for Unity IAP (UnityEngine.Purchasing): a store with no payment behind it. Initialising
// gives the products the configuration builder was given, with the title and price that the store's
// own catalogue lists for each (StandInStore). A purchase answers unpaid: in the next
// frame the store listener hears that the payment was declined. Only a test's own call,
// StandInStore.Approve(productId), pays for the next purchase of that product, which then reaches
// ProcessPurchase with a receipt signed by the store (see Security/). Bought non-consumables are kept
// for the run, and restoring transactions delivers them again.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable = 0,
        NonConsumable = 1,
        Subscription = 2
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable = 0,
        NoProductsAvailable = 1,
        AppNotKnown = 2
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable = 0,
        ExistingPurchasePending = 1,
        ProductUnavailable = 2,
        SignatureInvalid = 3,
        UserCancelled = 4,
        PaymentDeclined = 5,
        DuplicateTransaction = 6,
        Unknown = 7
    }

    public enum PurchaseProcessingResult
    {
        Complete = 0,
        Pending = 1
    }

    public interface IPurchasingModule
    {
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return s_Instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        // A product added twice is kept once.
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (m_Products.All(p => p.id != id))
                m_Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }
        public ProductType type { get; private set; }
    }

    // What the store tells of a product: its title, description and price as the store lists them
    // (a product the store does not list has its id as the title, and no price).
    public class ProductMetadata
    {
        public ProductMetadata(string title, string description, string priceString)
        {
            localizedTitle = title;
            localizedDescription = description;
            localizedPriceString = priceString;
        }

        public string localizedTitle { get; private set; }
        public string localizedDescription { get; private set; }
        public string localizedPriceString { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            ProductMetadata listed;
            metadata = StandInStore.s_Catalogue.TryGetValue(definition.id, out listed) ? listed : new ProductMetadata(definition.id, "", "");
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        // The receipt of the purchase being delivered, else null.
        public string receipt { get; internal set; }

        public override string ToString()
        {
            return definition.id;
        }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all)
        {
            this.all = all;
        }

        public Product[] all { get; private set; }

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public abstract class UnityPurchasing
    {
        // The store answers in the next frame, as a real store answers later.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.m_Products);
            PlayerLoop.After(0f, () =>
            {
                if (store.products.all.Length == 0)
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else
                    listener.OnInitialized(store, store);
            });
        }
    }

    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        // The store's catalogue, as the game's page in the store lists its products: title and price.
        internal static readonly Dictionary<string, ProductMetadata> s_Catalogue = new Dictionary<string, ProductMetadata>
        {
            { "gems_100", new ProductMetadata("100 Gems", "", "$0.99") },
            { "gems_550", new ProductMetadata("550 Gems", "", "$4.99") }
        };
        private static readonly List<string> s_Approved = new List<string>();
        private static int s_Transactions;

        private readonly IStoreListener m_Listener;
        private readonly List<Product> m_Owned = new List<Product>();

        internal StandInStore(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
        {
            m_Listener = listener;
            products = new ProductCollection(definitions.Select(d => new Product(d)).ToArray());
        }

        // For tests only: pays for the next purchase of the product.
        public static void Approve(string productId)
        {
            s_Approved.Add(productId);
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(string productId)
        {
            var product = products.WithID(productId);
            var paid = product != null && s_Approved.Remove(productId);
            PlayerLoop.After(0f, () =>
            {
                if (product == null)
                    m_Listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable);
                else if (!paid)
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                else
                {
                    if (product.definition.type != ProductType.Consumable)
                        m_Owned.Add(product);
                    var transaction = "standin." + (++s_Transactions).ToString(CultureInfo.InvariantCulture);
                    Deliver(product, Receipts.Sign(product.definition.id, transaction, DateTime.UtcNow, Application.bundleIdentifier));
                }
            });
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (var product in m_Owned.ToArray())
                Deliver(product, product.receipt);
            callback(true);
        }

        private void Deliver(Product product, string receipt)
        {
            product.receipt = receipt;
            m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}
