// Stand-in for the app store behind Unity IAP (namespace UnityEngine.Purchasing): plain
// replacement, no network. It answers as for a player who paid nothing: nothing is owned and a
// restore finds nothing. It prints `[iap] ...` lines to standard output for what happens.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class StandInStore
    {
        private static readonly HashSet<string> s_Owned = new HashSet<string>();

        /// <summary>
        /// Only a test calls it (not in real Unity IAP): the player owns productId from now on, so
        /// the next set-up or restore finds it. Nothing else makes a product owned.
        /// </summary>
        public static void MarkOwned(string productId)
        {
            s_Owned.Add(productId);
        }

        internal static void Initialize(IStoreListener listener, List<string> productIds)
        {
            Session session = new Session(listener);
            foreach (string id in productIds)
            {
                session.products.All.Add(new Product(id, s_Owned.Contains(id)));
            }
            Console.WriteLine("[iap] initialized");
            foreach (Product product in session.products.All)
            {
                if (product.hasReceipt)
                {
                    Console.WriteLine("[iap] owned " + product.definition.id);
                }
            }
            listener.OnInitialized(session, session);
        }

        /// <summary>The set-up store as the listener sees it: its products and its restore call.</summary>
        private class Session : IStoreController, IExtensionProvider, IGooglePlayStoreExtensions
        {
            private readonly IStoreListener _listener;

            public Session(IStoreListener listener)
            {
                _listener = listener;
                products = new ProductCollection();
            }

            public ProductCollection products { get; private set; }

            public T GetExtension<T>()
            {
                return (T)(object)this;
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                bool found = false;
                foreach (Product product in products.All)
                {
                    if (s_Owned.Contains(product.definition.id))
                    {
                        found = true;
                        product.hasReceipt = true;
                        Console.WriteLine("[iap] restored " + product.definition.id);
                        _listener.ProcessPurchase(new PurchaseEventArgs(product));
                    }
                }
                if (!found)
                {
                    Console.WriteLine("[iap] restore: nothing to restore");
                }
                callback(true);
            }
        }
    }
}
