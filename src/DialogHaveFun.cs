/*
 * Asks whether the player enjoys the game. Declining restarts the rate timer. Liking records the
 * click and swaps this dialog for the rate-us dialog.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using UnityEngine.UI;

public class DialogHaveFun : Dialog
{
    public void no()
    {
        DialogLogicPopManager.Instance.resetRateTimer();
        Close();
    }

    public void like()
    {
        PrefManager.setLoveItClicked();
        Close();
        DialogController.instance.ShowDialog(DialogType.RateUs, DialogShow.REPLACE_CURRENT, string.Empty);
    }
}
