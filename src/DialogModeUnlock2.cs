/*
 * Offers a coin unlock for a game mode, with the same pricing, analytics and unlock steps as the
 * video-enabled unlock dialog but no video option. When closeToHome is set, a user-initiated close
 * also loads the Home scene. A successful unlock bypasses that and stays in the current scene.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class DialogModeUnlock2 : Dialog
{
    public Text coin;

    [HideInInspector]
    public GameMode mode;

    int unlockCoins;

    /// <summary>
    /// Set by the caller; makes every close except a successful unlock return to the Home scene.
    /// </summary>
    [HideInInspector]
    public bool closeToHome = false;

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

    public void onCoinUnlock()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("Action", "unlock");
        dic.Add("Mode", mode.ToString());
        AnalyticsImp.LogAppEvent("popup_modeunlock", dic);

        if (PrefManager.getCoin() < unlockCoins)
        {
            // With too few coins, the shop opens over this dialog and no close happens.
            DialogController.instance.ShowDialog(DialogType.shop, DialogShow.OVER_CURRENT, string.Empty);
            return;
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Type", CoinDecreaseFrom.unlockmode.ToString());
        data.Add("Mode", mode);
        CoinManager.Instance.decreaseCoin(unlockCoins, data, true);

        PrefManager.setModeUnlocked(mode);
        MessageManager.instance.Publish(MessageManager.Event.MODE_UNLOCKED, mode);
        // Calls the base Close directly so a successful unlock never triggers the Home scene load.
        base.Close();
    }

    public override void Close()
    {
        base.Close();

        if (closeToHome)
        {
            // The scene load starts after the base close has begun.
            SceneHelper.load(SceneHelper.Scene.Home);
        }
    }
}
