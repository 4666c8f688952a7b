/*
 * Shows a countdown button for a timed reward. Remaining seconds are the configured interval in
 * hours minus the time since the last claim, and a coroutine lowers the count by one each second.
 * refresh swaps sprites, button state and animation only when the ready state flips or when
 * forced, and rewrites the timer text on each tick while locked. A claim stores the current time
 * and restarts the full interval.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IntervalReward : MonoBehaviour {
    public Text countDownTxt;
    public GameObject ready;
    public Image top;
    public Image bottom;
    public Animator anim;

    public Sprite toplock;
    public Sprite topUnlock;
    public Sprite bottomlock;
    public Sprite bottomUnlock;

    private Button btn;
    private int time;
    private bool unlocked;

	// Use this for initialization
	void Start () {
        MessageManager.instance.Subscribe(MessageManager.Event.INTERVAL_REWARD_CLAIM, onClaimed);
        btn = GetComponent<Button>();
        // Example: an interval of 4 hours gives 14400 s; a claim made 3600 s ago leaves 10800 s.
        // The value can already be zero or negative, which counts as ready.
        time = RemoteConfig.Instance.interval_reward_time * 3600 - (Util.GetCurrentTime() - PrefManager.getIntervalRewardTime());
        refresh(true);

        StartCoroutine(countDown());
	}

    private void OnDestroy() {
        MessageManager.instance.Unsubscribe(MessageManager.Event.INTERVAL_REWARD_CLAIM, onClaimed);
    }
	
	// Update is called once per frame
	void Update () {
		
	}


    IEnumerator countDown() {
        while (true) {
            yield return new WaitForSeconds(1f);
            time -= 1;
            refresh();
        }
    }

    private void refresh(bool forceUpdate = false) {
        // This parses as unlocked != (time <= 0), so the visuals change only on a state flip,
        // apart from the first forced call.
        if (unlocked != time <= 0 || forceUpdate) {
            unlocked = (time <= 0);
            btn.interactable = unlocked;
            countDownTxt.gameObject.SetActive(!unlocked);
            ready.SetActive(unlocked);
            top.overrideSprite = unlocked ? topUnlock : toplock;
            bottom.overrideSprite = unlocked ? bottomUnlock : bottomlock;
            anim.SetTrigger(unlocked ? "shake" : "Idle");
        }
        if (!unlocked) {
            // Example: 3725 s is shown as 01:02:05.
            countDownTxt.text = string.Format("{0:hh\\:mm\\:ss}", new TimeSpan(0, 0, time));
        }
    }

    public void onClick() {
        anim.SetTrigger("Idle");
        DialogController.instance.ShowDialog(DialogType.IntervalReward, DialogShow.REPLACE_CURRENT);
    }

    public void onClaimed() {
        PrefManager.setIntervalRewardTime(Util.GetCurrentTime());
        // Resets to a full interval without reading the clock, so the next tick shows interval
        // minus one second.
        time = RemoteConfig.Instance.interval_reward_time * 3600;
        refresh();
    }

}
