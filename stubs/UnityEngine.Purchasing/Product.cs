// Stands in for Unity IAP: a store product, its definition, its store data and the collection of them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
    }

    /// <summary>What the store says about a product: its title and price in the player's currency.</summary>
    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, decimal price, string currencyCode)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedPrice = price;
            isoCurrencyCode = currencyCode;
        }

        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public decimal localizedPrice { get; private set; }
        public string isoCurrencyCode { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; internal set; }

        /// <summary>The store's receipt of the last purchase; null while the product was never bought.</summary>
        public string receipt { get; private set; }
    }

    public class ProductCollection
    {
        private readonly List<Product> _products;

        internal ProductCollection(IEnumerable<Product> products)
        {
            _products = products.ToList();
        }

        /// <summary>The product with that id, or null when the store has none.</summary>
        public Product WithID(string id)
        {
            return _products.FirstOrDefault(p => p.definition.id == id);
        }
    }
}
