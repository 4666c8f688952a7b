/*
 * Rate prompt. Declining restarts the rate timer. Rating records the click, cancels the timer,
 * closes and opens the store page built from this app's identifier.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using UnityEngine.UI;

public class DialogRateUs : Dialog
{
    public void no()
    {
        DialogLogicPopManager.Instance.resetRateTimer();
        Close();
    }

    public void rate()
    {
        PrefManager.setRateUsCliked();

        DialogLogicPopManager.Instance.cancelRateTimer();
        Close();
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }
}
