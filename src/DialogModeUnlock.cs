/*
 * Offers to unlock a locked game mode for coins or to try it through a rewarded video. Start reads
 * the coin price for the mode from remote config and shows it. Coin unlocking opens the shop when
 * the balance is too low. Otherwise it deducts the price, stores the unlock and publishes
 * MODE_UNLOCKED. A completed ModeFreeTrail video stores a free try and publishes MODE_FREE_TRAIL.
 * Each button logs a popup_modeunlock analytics event.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class DialogModeUnlock : Dialog
{
    public Text coin;

    /// <summary>
    /// Must be set by the caller before Start runs, since the price is chosen from it.
    /// </summary>
    [HideInInspector]
    public GameMode mode;

    int unlockCoins;

    protected override void Awake()
    {
        base.Awake();

        AdsManager.Instance.onRewardVideoComplete += onRewardVideoComplete;
    }

    private void OnDestroy()
    {
        AdsManager.Instance.onRewardVideoComplete -= onRewardVideoComplete;
    }

    protected override void Start()
    {
        base.Start();

        if (mode == GameMode.MIRROR)
        {
            unlockCoins = RemoteConfig.Instance.mirror_unlock_coin;
        }
        else if (mode == GameMode.GALAXY)
        {
            unlockCoins = RemoteConfig.Instance.galaxy_unlock_coin;
        }

        coin.text = string.Empty + unlockCoins;
    }

    public void onUserClose()
    {
        Close();

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("Action", "close");
        dic.Add("Mode", mode.ToString());
        AnalyticsImp.LogAppEvent("popup_modeunlock", dic);
    }

    public void onVideoclick()
    {
        // Only logs the preview tap; no video is started here.
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("Action", "preview");
        dic.Add("Mode", mode.ToString());
        AnalyticsImp.LogAppEvent("popup_modeunlock", dic);
    }

    public void onCoinUnlock()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("Action", "unlock");
        dic.Add("Mode", mode.ToString());
        AnalyticsImp.LogAppEvent("popup_modeunlock", dic);

        // The shop opens over this dialog, which stays open, so the player can buy and retry.
        if (PrefManager.getCoin() < unlockCoins)
        {
            DialogController.instance.ShowDialog(DialogType.shop, DialogShow.OVER_CURRENT, string.Empty);
            return;
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Type", CoinDecreaseFrom.unlockmode.ToString());
        data.Add("Mode", mode);
        CoinManager.Instance.decreaseCoin(unlockCoins, data, true);

        // The unlock is stored before the event is published, so listeners see the mode as
        // unlocked.
        PrefManager.setModeUnlocked(mode);
        MessageManager.instance.Publish(MessageManager.Event.MODE_UNLOCKED, mode);

        Close();
    }

    private void onRewardVideoComplete(string from)
    {
        if (from == VideoFrom.ModeFreeTrail.ToString())
        {
            //判断才是自己的reward
            PrefManager.setModeFreeTry(mode);
            MessageManager.instance.Publish(MessageManager.Event.MODE_FREE_TRAIL, mode);

            Close();
        }
    }
}
