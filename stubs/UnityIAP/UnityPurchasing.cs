// Stand-in for Unity IAP's UnityEngine.Purchasing.UnityPurchasing, ConfigurationBuilder and
// StandardPurchasingModule: the catalogue is built and the store initialised at once.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule
    {
        // The test hook: while true the store takes payment; nothing in the game or host sets it.
        public static bool TestPays;

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                Console.WriteLine("[iap] init failed: no products");
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            Console.WriteLine("[iap] init " + builder.products.Count + " products");
            Store store = new Store(listener, builder.products.ConvertAll(d => new Product(d)));
            listener.OnInitialized(store, store);
        }
    }
}
