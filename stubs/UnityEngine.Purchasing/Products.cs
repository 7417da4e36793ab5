// Stand-in for Unity IAP's products (UnityEngine.Purchasing): Product with its definition,
// metadata and receipt, the controller's product collection, and the purchase event arguments.
// Prices are the store's defaults in US dollars (the game keeps its own price strings), unless a
// test gives a product a local price (Billing.SetPrice) before the store initializes.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable = 0
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            storeSpecificId = id;
        }

        public string storeSpecificId { get; private set; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string id)
        {
            string[] price = Billing.PriceOf(id);
            localizedPriceString = price[0];
            isoCurrencyCode = price[1];
        }

        public string localizedPriceString { get; private set; }
        public string isoCurrencyCode { get; private set; }
    }

    public class Product
    {
        internal Product(string id)
        {
            definition = new ProductDefinition(id);
            metadata = new ProductMetadata(id);
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }

        // The store's receipt (JSON: Store, TransactionID, Payload) once the product is bought.
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        private readonly Product[] m_Products;

        internal ProductCollection(IEnumerable<string> ids)
        {
            var list = new List<Product>();
            foreach (var id in ids)
            {
                list.Add(new Product(id));
            }
            m_Products = list.ToArray();
        }

        public Product[] all
        {
            get { return m_Products; }
        }

        internal Product Find(string id)
        {
            foreach (var product in m_Products)
            {
                if (product.definition.storeSpecificId == id)
                {
                    return product;
                }
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }

        public Product purchasedProduct { get; private set; }
    }
}
