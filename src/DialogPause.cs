/*
 * Pause menu actions. Each publishes its pause event for level select or home, then closes. The
 * home action also logs a gameplay_home analytics event.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class DialogPause : Dialog
{
    public void toLevelSelectPage()
    {
        MessageManager.instance.Publish(MessageManager.Event.PAUSE_LEVEL);
        Close();
    }

    public void toHomePage()
    {
        MessageManager.instance.Publish(MessageManager.Event.PAUSE_HOME);

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("From", "gameplay");
        AnalyticsImp.LogAppEvent("gameplay_home", dic);
        Close();
    }

}
