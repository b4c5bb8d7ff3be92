// Stand-in for the store (Unity IAP): a plain one that knows the catalog's products and answers
// every purchase unpaid. Only a test's own call to BillingStandIn makes a product paid or owned.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Imitates Unity IAP with one in-memory store that answers listener calls synchronously. The
    /// products come from the bundled JSON catalog through ConfigurationBuilder. Purchase outcomes
    /// follow the static paid and owned sets.
    /// </summary>
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public class ProductDefinition
    {
        public string id;
    }

    public class Product
    {
        public ProductDefinition definition;
        public override string ToString() => definition.id;
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
    }

    // src/Assets/Resources/IAPProductCatalog.json, copied beside the build output
    public class ProductCatalog
    {
        public List<ProductDefinition> products = new List<ProductDefinition>();

        public static ProductCatalog LoadDefaultCatalog() => JsonSerializer.Deserialize<ProductCatalog>(
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "IAPProductCatalog.json")), new JsonSerializerOptions { IncludeFields = true });
    }

    public static class IAPConfigurationHelper
    {
        public static void PopulateConfigurationBuilder(ref ConfigurationBuilder builder, ProductCatalog catalog) => builder.products.AddRange(catalog.products);
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// OnInitialized is called at once and never fails, unlike Unity IAP, which initializes
        /// asynchronously.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            BillingStandIn store = new BillingStandIn(listener, builder.products);
            listener.OnInitialized(store, store);
        }
    }

    public class BillingStandIn : IStoreController, IExtensionProvider, IAppleExtensions
    {
        // Set only by a test's own call
        public static readonly HashSet<string> paid = new HashSet<string>(), owned = new HashSet<string>();

        readonly IStoreListener listener;
        readonly List<ProductDefinition> products;

        internal BillingStandIn(IStoreListener listener, List<ProductDefinition> products)
        {
            this.listener = listener;
            this.products = products;
        }

        Product Find(string id) => products.Where(p => p.id == id).Select(p => new Product { definition = p }).FirstOrDefault();

        public void InitiatePurchase(string productId)
        {
            Product product = Find(productId);
            if (product == null)
                listener.OnPurchaseFailed(new Product { definition = new ProductDefinition { id = productId } }, PurchaseFailureReason.ProductUnavailable);
            else if (owned.Contains(productId))
                listener.OnPurchaseFailed(product, PurchaseFailureReason.DuplicateTransaction);
            else if (paid.Remove(productId))
            {
                owned.Add(productId);
                // The returned Pending or Complete result is ignored in this stub.
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }
            else
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

        // Hands owned products to ProcessPurchase
        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (Product product in owned.Select(Find).Where(p => p != null).ToList())
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            callback(true);
        }
    }
}
