// Stand-in for Unity IAP's set-up calls (StandardPurchasingModule, ConfigurationBuilder,
// ProductType, UnityPurchasing; namespace UnityEngine.Purchasing): plain replacement, no store
// and no network. Initialize hands the products to the stand-in store.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable
    }

    /// <summary>The store module; here always the stand-in store.</summary>
    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return s_Instance;
        }
    }

    /// <summary>The products to set up the store with.</summary>
    public class ConfigurationBuilder
    {
        internal readonly List<string> ProductIds = new List<string>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>Adds a product. The game sells only non-consumables, which a restore gives back.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!ProductIds.Contains(id))
            {
                ProductIds.Add(id);
            }
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Sets up the store; the listener hears OnInitialized before this returns.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore.Initialize(listener, builder.ProductIds);
        }
    }
}
