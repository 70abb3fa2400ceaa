// Stand-in for Unity IAP's listener side (IStoreListener, IStoreController, IExtensionProvider,
// IGooglePlayStoreExtensions, PurchaseEventArgs and the result and reason enums; namespace
// UnityEngine.Purchasing): plain replacement, no store and no network.
using System;

namespace UnityEngine.Purchasing
{
    /// <summary>What the game implements to hear from the store.</summary>
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        /// <summary>Never called by the stand-in store, whose set-up cannot fail.</summary>
        void OnInitializeFailed(InitializationFailureReason error);

        /// <summary>Called for each bought or restored product.</summary>
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        /// <summary>Never called by the stand-in store, which sells nothing.</summary>
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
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

    /// <summary>Why set-up failed; the stand-in store never fails, so it names no reason.</summary>
    public enum InitializationFailureReason
    {
    }

    /// <summary>Why a purchase failed; the stand-in store sells nothing, so it names no reason.</summary>
    public enum PurchaseFailureReason
    {
    }
}
