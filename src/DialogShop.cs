/*
 * Coin shop dialog. Purchases go through Purchaser and close the dialog only when the result
 * reports success. A rewarded video tagged Shop grants 30 coins and closes the dialog. Restore
 * asks Purchaser to restore previous purchases.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogShop : Dialog
{
    public GameObject restoreBtn;

    protected override void Awake()
    {
        base.Awake();

        AdsManager.Instance.onRewardVideoComplete += onRewardVideoComplete;
    }

    private void OnDestroy()
    {
        AdsManager.Instance.onRewardVideoComplete -= onRewardVideoComplete;
    }

    public void onBuySingle(int productIndex)
    {
        Purchaser.instance.BuyProduct(productIndex, onPurchaseResult);
    }

    public void onBuy(string index)
    {
        // Expects two product indices separated by '|'. With ads removed the first is bought,
        // otherwise the second. For example, "3|4" buys 3 or 4.
        string[] sku = index.Split('|');
        if (AdsManager.isAdsRemoved())
        {
            Purchaser.instance.BuyProduct(int.Parse(sku[0]), onPurchaseResult);
        }
        else
        {
            Purchaser.instance.BuyProduct(int.Parse(sku[1]), onPurchaseResult);
        }
    }

    public void restore()
    {
        Purchaser.instance.RestorePurchases();
    }

    private void onPurchaseResult(bool success)
    {
        // A failed purchase leaves the shop open for another try.
        if (success)
        {
            Close();
        }
    }

    private void onRewardVideoComplete(string from)
    {
        // Only Shop-tagged video completions are handled; other sources are ignored.
        if (from == VideoFrom.Shop.ToString())
        {
            CoinManager.Instance.increaseCoin(30, CoinAddFrom.shop_video, true);
            Close();
        }
	}
}
