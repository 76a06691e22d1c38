// Stands in for Unity IAP: no store is reached; it reports the configured products and every purchase fails unpaid.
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
            // No store data: a product has its id as title and no price.
            var products = builder.Products.Select(d => new Product(d, new ProductMetadata(string.Empty, d.id, 0m, string.Empty))).ToList();
            listener.OnInitialized(new StandInStoreController(listener, products), new StandInExtensionProvider());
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
            _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public void ConfirmPendingPurchase(Product product)
        {
            // The stand-in store hands the game no transaction, so none is ever pending.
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
