using BallsNBricksFall;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Sets up the store with the ad-off product. The product owned at set-up, or found again by a
/// restore, turns the ads off.
/// </summary>
public class PurchaseManager : MonoBehaviour, IStoreListener
{
    private const string AdOffProductId = "ad_off";

    private IStoreController _storeController;
    private IExtensionProvider _storeExtensions;

    void Start()
    {
        if (_storeController == null)
        {
            InitializePurchasing();
        }
    }

    private void InitializePurchasing()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(AdOffProductId, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Asks the store for what the player owns; each product it finds comes back through
    /// ProcessPurchase.
    /// </summary>
    public void RestorePurchase()
    {
        if (_storeController == null || _storeExtensions == null)
        {
            Debug.LogWarning("Restore failed: the store is not initialized");
            return;
        }
        _storeExtensions.GetExtension<IGooglePlayStoreExtensions>().RestoreTransactions(result =>
        {
            Debug.Log("Restore finished: " + result);
        });
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _storeController = controller;
        _storeExtensions = extensions;

        // A non-consumable the player owns carries its receipt from the start.
        Product adOff = controller.products.WithID(AdOffProductId);
        if (adOff != null && adOff.hasReceipt)
        {
            GameManagerBehaviour.TurnAdOff(true);
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        if (e.purchasedProduct.definition.id == AdOffProductId)
        {
            GameManagerBehaviour.TurnAdOff(true);
        }
        return PurchaseProcessingResult.Complete;
    }
}
