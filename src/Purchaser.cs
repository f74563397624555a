using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases: registers the game's products, buys them and grants what they contain.
/// </summary>
public class Purchaser : SingletonMonoBehaviour<Purchaser>, IStoreListener
{
    public event Action<PurchaseEventArgs> onPurchase;

    IStoreController controller;
    Action onSuccess;
    Action onFailure;

    /// <summary>
    /// True once the store has initialized.
    /// </summary>
    public bool UseIAPs => controller != null;

    public void InitializePurchasing()
    {
        if (controller != null)
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance();
        foreach (var pack in IAPs.Packs)
        {
            builder.AddProduct(pack.ProductId, ProductType.Consumable);
        }
        builder.AddProduct(IAPs.StarterPack.ProductId, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Empty until the store has initialized.
    /// </summary>
    public string ProductPrice(string productId)
    {
        return controller == null ? "" : controller.products.WithID(productId).metadata.localizedPriceString;
    }

    public void BuyProduct(string productId, Action onSuccess, Action onFailure)
    {
        if (controller == null)
        {
            Gui.Views.StoreProcessing.ShowError();
            onFailure?.Invoke();
            return;
        }

        this.onSuccess = onSuccess;
        this.onFailure = onFailure;
        Gui.Views.StoreProcessing.Show();
        controller.InitiatePurchase(productId);
    }

    /// <summary>
    /// Android restores owned products by itself when the store initializes; the button for this
    /// shows only on Apple platforms.
    /// </summary>
    public void RestorePurchases()
    {
        Debug.Log("RestorePurchases: nothing to restore on " + Application.platform);
    }

    public void OnInitialized(IStoreController controller)
    {
        this.controller = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Purchasing failed to initialize: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Gui.Views.StoreProcessing.Hide();
        Grant(e.purchasedProduct.definition.id);
        onPurchase?.Invoke(e);
        var callback = onSuccess;
        onSuccess = onFailure = null;
        callback?.Invoke();
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase failed: " + reason);
        Gui.Views.StoreProcessing.ShowError();
        var callback = onFailure;
        onSuccess = onFailure = null;
        callback?.Invoke();
    }

    void Grant(string productId)
    {
        foreach (var pack in IAPs.Packs)
        {
            if (pack.ProductId == productId)
            {
                SaveManager.Current.HardCurrency += pack.Amount;
            }
        }

        if (productId == IAPs.StarterPack.ProductId)
        {
            // The pack's items cost nothing, so buying them only applies them.
            SaveManager.Current.HardCurrency += IAPs.StarterPack.HardCurrency;
            IAPs.StarterPack.Multiplier.Buy();
            IAPs.StarterPack.TimeWarp.Buy(true);
        }

        SaveManager.Save(immediate: true);
    }
}
