// Stand-in for Unity IAP's listener side (IStoreListener, IStoreController, IExtensionProvider,
// IGooglePlayStoreExtensions, PurchaseEventArgs and the result enum; namespace
// UnityEngine.Purchasing): plain replacement, no store and no network.
using System;

namespace UnityEngine.Purchasing
{
    /// <summary>What the game implements to hear from the store.</summary>
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        /// <summary>Called for each bought or restored product.</summary>
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
    }

    public interface IExtensionProvider
    {
        /// <summary>The store-specific calls of type T.</summary>
        T GetExtension<T>();
    }

    public interface IGooglePlayStoreExtensions
    {
        /// <summary>
        /// Asks the store for the products the player owns; each one found reaches the listener's
        /// ProcessPurchase, then the callback gets whether the request succeeded.
        /// </summary>
        void RestoreTransactions(Action<bool> callback);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }
}
