using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The shop's Unity IAP store listener. A bought item pays its coins and a non-consumable one also
/// removes the ads.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    public static Purchaser instance;

    public List<IAPItem> items;

    private IStoreController controller;
    private IExtensionProvider extensions;
    private Action<bool> onResult;

    void Awake()
    {
        instance = this;
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (IAPItem item in items)
        {
            builder.AddProduct(getID(item), item.productType);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProduct(int index, Action<bool> onResult)
    {
        buy(getID(items[index]), onResult);
    }

    public void BuyProductID(string productID)
    {
        buy(productID, null);
    }

    /// <summary>
    /// Restored purchases come back through ProcessPurchase.
    /// </summary>
    public void RestorePurchases()
    {
        if (extensions != null)
        {
            extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result => Debug.Log("restore purchases: " + result));
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("store init failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Product product = args.purchasedProduct;
        foreach (IAPItem item in items)
        {
            if (getID(item) == product.definition.id)
            {
                CoinManager.Instance.increaseCoin(item.value, CoinAddFrom.shop_purchase, true);
                if (item.productType == ProductType.NonConsumable)
                {
                    AdsManager.setAdsRemoved();
                }
                FBAnalytics.LogPurchase((float)product.metadata.localizedPrice, product.metadata.isoCurrencyCode);
            }
        }
        finish(true);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.LogError("purchase failed: " + product.definition.id + " " + reason);
        finish(false);
    }

    private void buy(string productID, Action<bool> onResult)
    {
        this.onResult = onResult;
        Product product = controller == null ? null : controller.products.WithID(productID);
        if (product == null)
        {
            finish(false);
            return;
        }
        controller.InitiatePurchase(product);
    }

    private void finish(bool success)
    {
        Action<bool> result = onResult;
        onResult = null;
        if (result != null)
        {
            result(success);
        }
    }

    private static string getID(IAPItem item)
    {
#if UNITY_IOS
        return item.productID_ios;
#else
        return item.productID;
#endif
    }
}
