// Stand-in for the billing service behind Unity IAP (no such public class in Unity IAP): it answers
// unpaid, so every purchase fails and restore finds nothing, unless a test sets
// StandardPurchasingModule.TestPays; then purchases are paid and restore brings back the paid
// non-consumables of this run.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;
        readonly List<Product> owned = new List<Product>();

        public ProductCollection products { get; }

        internal Store(IStoreListener listener, List<Product> all)
        {
            this.listener = listener;
            products = new ProductCollection(all);
        }

        public void InitiatePurchase(Product product)
        {
            if (!StandardPurchasingModule.TestPays)
            {
                Console.WriteLine("[iap] purchase " + product.definition.id + ": unpaid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            Console.WriteLine("[iap] purchase " + product.definition.id + ": paid");
            if (product.definition.type == ProductType.NonConsumable && !owned.Contains(product)) owned.Add(product);
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            Console.WriteLine("[iap] restore: " + owned.Count + " purchases");
            foreach (Product product in owned.ToArray()) listener.ProcessPurchase(new PurchaseEventArgs(product));
            callback(owned.Count > 0);
        }
    }
}
