/*
 * Picks which prompt dialog to show during play. Start arms a 15-minute Timer that flags the rate
 * prompt if rate-us was never clicked, or else the love prompt if that was never clicked. realShow
 * runs half a second after showDialogOnGame. It shows the box-unlock dialog when due; otherwise it
 * shows a flagged prompt and clears its flag, so the prompt appears once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogLogicPopManager : MonoBehaviour
{
    public static DialogLogicPopManager Instance;

    private Timer rateTimer;

    private bool showRate = false;
    private bool showLove = false;

    /// <summary>
    /// In minutes; Start multiplies by 60, so the timer waits 15 × 60 = 900.
    /// </summary>
    private float showRateTime = 15;//15分钟

    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if (!PrefManager.isRateUsClicked())
        {
            rateTimer = Timer.Register(showRateTime * 60, () => { showRate = true; });

        }
        else if (!PrefManager.isLoveItClicked())
        {
            rateTimer = Timer.Register(showRateTime * 60, () => { showLove = true; });

        }
    }


    /// <summary>
    /// Clears both flags, then re-arms from the current click state.
    /// </summary>
    public void resetRateTimer()
    {
        cancelRateTimer();
        Start();
    }
    public void cancelRateTimer()
    {
        showLove = false;
        showRate = false;
        if (rateTimer != null)
        {
            rateTimer.Cancel();
        }
    }

    public void showDialogOnGame()
    {
        StartCoroutine(realShow());
    }

    IEnumerator realShow()
    {
        yield return new WaitForSeconds(0.5f);
        if (PrefManager.isModeUnlocked(GameMode.SOKOBAN) && !PrefManager.isBoxUnlockShowed())
        {
            DialogController.instance.ShowDialog(DialogType.BOXUnlocked, DialogShow.REPLACE_CURRENT);
        }
        else if(showLove)
        {
            showLove = false;
            DialogController.instance.ShowDialog(DialogType.HaveFun, DialogShow.REPLACE_CURRENT);
        }
        else if(showRate)
        {
            showRate = false;
            DialogController.instance.ShowDialog(DialogType.RateUs, DialogShow.REPLACE_CURRENT);
        }


    }
}
