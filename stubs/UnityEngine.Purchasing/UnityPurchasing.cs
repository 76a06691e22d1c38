// Stands in for Unity IAP: no store is reached; it reports the configured products and every purchase fails unpaid unless a test approves it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        /// <summary>
        /// Answers at once: the listener gets the configured products, or NoProductsAvailable when
        /// none were added.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.Products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var products = builder.Products.Select(d => new Product(d, StoreStandIn.MetadataFor(d.id))).ToList();
            listener.OnInitialized(new StandInStoreController(listener, products), new StandInExtensionProvider());
        }
    }

    /// <summary>
    /// Test hook of the stand-in store; the game never calls it. Purchases are declined
    /// (PaymentDeclined) unless ApprovePurchases is set.
    /// </summary>
    public static class StoreStandIn
    {
        /// <summary>Store data per product id; a product not listed has its id as title and no price.</summary>
        public static readonly Dictionary<string, ProductMetadata> Metadata = new Dictionary<string, ProductMetadata>();

        /// <summary>When true a purchase is paid and handed to ProcessPurchase with a receipt.</summary>
        public static bool ApprovePurchases { get; set; }

        /// <summary>Transactions handed to the game and not yet confirmed, by product id.</summary>
        public static readonly List<string> PendingTransactions = new List<string>();

        public static void Reset()
        {
            Metadata.Clear();
            ApprovePurchases = false;
            PendingTransactions.Clear();
        }

        internal static ProductMetadata MetadataFor(string id)
        {
            ProductMetadata metadata;
            return Metadata.TryGetValue(id, out metadata) ? metadata : new ProductMetadata(string.Empty, id, 0m, string.Empty);
        }
    }

    internal class StandInStoreController : IStoreController
    {
        private readonly IStoreListener _listener;
        private readonly List<Product> _productList;

        public StandInStoreController(IStoreListener listener, List<Product> products)
        {
            _listener = listener;
            _productList = products;
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            if (product == null || !_productList.Contains(product) || !product.availableToPurchase)
            {
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (StoreStandIn.PendingTransactions.Contains(product.definition.id))
            {
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
                return;
            }
            if (!StoreStandIn.ApprovePurchases)
            {
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") + "\",\"Payload\":\"" + product.definition.id + "\"}";
            StoreStandIn.PendingTransactions.Add(product.definition.id);
            if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
            {
                ConfirmPendingPurchase(product);
            }
        }

        public void ConfirmPendingPurchase(Product product)
        {
            if (product != null)
            {
                StoreStandIn.PendingTransactions.Remove(product.definition.id);
            }
        }
    }

    internal class StandInExtensionProvider : IExtensionProvider
    {
        public T GetExtension<T>() where T : IStoreExtension
        {
            IStoreExtension extension = new StandInAppleExtensions();
            return extension is T ? (T)extension : default(T);
        }
    }

    /// <summary>No store to restore from: the restore reports failure and delivers nothing.</summary>
    internal class StandInAppleExtensions : IAppleExtensions
    {
        public void RestoreTransactions(Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }
    }
}
