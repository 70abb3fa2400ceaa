// Stand-in for Unity IAP's products (Product, ProductDefinition, ProductCollection; namespace
// UnityEngine.Purchasing): plain replacement, no store and no network.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }

    public class Product
    {
        internal Product(string id, bool hasReceipt)
        {
            definition = new ProductDefinition(id);
            this.hasReceipt = hasReceipt;
        }

        public ProductDefinition definition { get; private set; }

        /// <summary>True when the player owns the product.</summary>
        public bool hasReceipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> All = new List<Product>();

        /// <summary>The product with this id, or null.</summary>
        public Product WithID(string id)
        {
            return All.Find(product => product.definition.id == id);
        }
    }
}
