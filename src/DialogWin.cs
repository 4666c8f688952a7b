/*
 * Runs the level-complete dialog: it shows the steps used and the star thresholds, stores a better
 * star result, and animates only the newly earned stars, paying coins for each. It then reveals
 * the Next and Replay buttons. Depending on remote-config intervals, it either offers a pulsing
 * reward-video button or tries an interstitial ad. The two static counters persist across dialog
 * instances and pace those ads. Subscriptions made in Awake are undone in OnDestroy, along with
 * the shake timer.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Purchasing;

public class DialogWin:Dialog
{
	/// <summary>
	/// Counts dialog shows since the last interstitial; compared against
	/// interstitial_level_interval and reset only when an interstitial is actually shown.
	/// </summary>
	public static int showTimes;
	/// <summary>
	/// Counts shows since the reward-video button was last offered; reset to 0 when it is offered.
	/// </summary>
	public static int showTimesForVideo;
	public Text StepUsedTxt;
	public List<GameObject> stars;
	public Text star2Step;
	public Text star3Step;
	public GameObject videoBtn;
	public Text videoRewardtxt;
	public GameObject btnReplay;
	public GameObject btnNext;
	public GameObject starParticle;
	public Transform addCoinAnchor;

	private Timer timerRewardBtnShake;
	private int starCount;
    /// <summary>
    /// Stars stored for this level before this win, read in Start before the new result is saved.
    /// </summary>
    private int starCountBefor;

    protected override void Awake()
    {
        base.Awake();
		AdsManager.Instance.onRewardVideoComplete += onRewardVideoComplete;
		MessageManager.instance.Subscribe (MessageManager.Event.MODE_UNLOCKED, onModeUnlocked);
    }

	void OnDestroy()
	{
		AdsManager.Instance.onRewardVideoComplete -= onRewardVideoComplete;
		MessageManager.instance.Unsubscribe (MessageManager.Event.MODE_UNLOCKED, onModeUnlocked);
		if(timerRewardBtnShake != null)
		{
			timerRewardBtnShake.Cancel();
		}
	}

    protected override void Start () {
		base.Start ();
		showTimes++;
		showTimesForVideo++;
		StepUsedTxt.text = (""+LevelManager.stepUsed);
		star2Step.text = LevelManager.getStarStep()[1]+"";
		star3Step.text = LevelManager.getStarStep()[0]+"";
		starCount = LevelManager.getLevelStar();
		// Read before the save below, so showAnim can tell new stars from old ones.
		starCountBefor = PrefManager.getLevelStar (LevelManager.mode,LevelManager.section,LevelManager.level);
		if(starCount>starCountBefor)
		{
			PrefManager.setLevelStar (LevelManager.mode,LevelManager.section,LevelManager.level,starCount);
		}
		// Stars already owned appear at once; e.g. before=1, now=3 shows star 0 here, and showAnim
		// animates stars 1 and 2.
		for(int i=0;i<Mathf.Min(starCount,starCountBefor);i++)
		{
            stars[i].SetActive(true);
		}
        StartCoroutine(showAnim());
	}

	IEnumerator showAnim()
	{
		yield return new WaitForSeconds(0.25f);
		SoundManager.Instance.playSound(SoundManager.Sound.levelpass);
		yield return new WaitForSeconds(0.25f);
        SoundManager.Sound[] starSound = new SoundManager.Sound[]{ SoundManager.Sound.star1,SoundManager.Sound.star2,SoundManager.Sound.star3};
		for(int i=0;i<starCount;i++)
		{
            // Only stars beyond the previous record animate and pay coins, so replaying a level
            // never pays twice for the same star.
            if (i >= starCountBefor)
            {
				GameObject.Instantiate(starParticle, stars[i].transform.position, Quaternion.identity);
                stars[i].SetActive(true);
                stars[i].transform.localScale = Vector3.zero;
                stars[i].transform.DOScale(1.6f, 0.1f);
                yield return new WaitForSeconds(0.1f);
                stars[i].transform.DOScale(1f, 0.05f);
				stars[i].transform.DOScale(1f, 0.05f);
                SoundManager.Instance.playSound(starSound[i]);
				// Passes the new star total and the total just before it, so addCoin pays only
				// this star's increment.
				addCoin (i+1,i,stars [i].transform.position);
                yield return new WaitForSeconds(0.1f);
            }
		}
		// The video offer and the interstitial are exclusive: this branch never calls
		// showInterstitial.
		if (showTimesForVideo >= RemoteConfig.Instance.levelpass_show_reward_interval && AdsManager.Instance.isRewardVideoReady ()) {
			showTimesForVideo = 0;
			videoRewardtxt.text =""+RemoteConfig.Instance.levelpass_reward_count;
			videoBtn.SetActive (true);
			videoBtn.transform.localScale = Vector3.zero;
			videoBtn.transform.DOScale(1.2f, 0.12f);
            yield return new WaitForSeconds(0.12f);
			videoBtn.transform.DOScale(1f, 0.083f);
            yield return new WaitForSeconds(0.083f);
			shakeRewardBtn ();
            yield return new WaitForSeconds(0.5f);
            btnNext.SetActive(true);
            btnReplay.SetActive(true);
			btnNext.transform.localScale = Vector3.zero;
			btnNext.transform.DOScale(1.2f, 0.12f);
			btnReplay.transform.localScale = Vector3.zero;
			btnReplay.transform.DOScale(1.2f, 0.12f);
			yield return new WaitForSeconds(0.12f);
			btnNext.transform.DOScale(1f, 0.083f);
			btnReplay.transform.DOScale(1f, 0.083f);
			yield return new WaitForSeconds(0.083f);
		} else
		{
			btnNext.SetActive(true);
			btnReplay.SetActive(true);
			btnNext.transform.localScale = Vector3.zero;
			btnNext.transform.DOScale(1.2f, 0.12f);
			btnReplay.transform.localScale = Vector3.zero;
			btnReplay.transform.DOScale(1.2f, 0.12f);
			yield return new WaitForSeconds(0.12f);
			btnNext.transform.DOScale(1f, 0.083f);
			btnReplay.transform.DOScale(1f, 0.083f);
			yield return new WaitForSeconds(0.083f);
			yield return new WaitForSeconds(0.3f);
			showInterstitial ();
		}
	}

	/// <summary>
	/// Parameters shadow the fields of the same name. coin_levelpass_add is indexed by star total
	/// and read as cumulative, so the payout is the difference between two entries. It is scaled by
	/// section_factor raised to the section index; e.g. factor 1.2 at index 2 gives 1.44. Star 2
	/// with add={10,25,...} pays (int)(15*1.44)=21.
	/// </summary>
	void addCoin(int starCount,int starCountBefor,Vector3 pos)
	{
		int count = 0;
		int index = DataManager.getSectionIndex (LevelManager.mode,LevelManager.section);
		float factor = Mathf.Pow(RemoteConfig.Instance.coin_levelpass_section_factor,index);
		// For the first star there is no earlier entry to subtract, since index -1 would be out of
		// range.
		if (starCountBefor == 0) {
			count = (int)(RemoteConfig.Instance.coin_levelpass_add[starCount-1] * factor);
		} else {
			count = (int)((RemoteConfig.Instance.coin_levelpass_add[starCount-1] - RemoteConfig.Instance.coin_levelpass_add[starCountBefor-1]) * factor);
		}
        CoinManager.Instance.increaseCoin(count,CoinAddFrom.level_complete, pos, true);
    }

	void shakeRewardBtn()
	{
		StartCoroutine (realShakeRewardBtn ());
	}

	/// <summary>
	/// One pulse of about 0.27 s, then a 0.5 s timer starts the next pulse, so the button shakes
	/// until the dialog is destroyed. Each pulse overwrites timerRewardBtnShake, so OnDestroy
	/// cancels the newest timer.
	/// </summary>
	IEnumerator realShakeRewardBtn()
	{
		videoBtn.transform.DOScale(0.8f, 0.1f);
		yield return new WaitForSeconds (0.1f);
		videoBtn.transform.DOScale(1.1f, 0.1f);
		yield return new WaitForSeconds (0.1f);
		videoBtn.transform.DOScale(1f, 0.067f);
		yield return new WaitForSeconds (0.067f);
		timerRewardBtnShake = Timer.Register(0.5f, ()=>{
			shakeRewardBtn();
		});
	}

	public void replay()
	{
		LevelManager.playGame();
		Close();
	}

	void onModeUnlocked(GameMode mode)
	{
		// Defers the call to next through TimerUtil instead of invoking it from inside the message
		// dispatch.
		TimerUtil.ScheduleFrame (this, 0, next);
	}

	public void next()
	{
		// Before the mode is unlocked, finishing level 4 opens the unlock dialog over this one
		// instead of advancing; this dialog stays open.
		if(!PrefManager.isModeUnlocked(LevelManager.mode)&& LevelManager.level == 4)
		{
			DialogModeUnlock2 dialog = (DialogModeUnlock2)DialogController.instance.GetDialog(DialogType.ModeUnlock2, "");
			dialog.mode = LevelManager.mode;
			dialog.closeToHome = true;
			DialogController.instance.ShowDialog (dialog,DialogShow.OVER_CURRENT);
		}else
		{
			LevelManager.playNext();
			Close();
		}
	}

	void showInterstitial()
	{
		if(shouldShowInterstital())
		{
			// The level counter restarts only when an ad is really shown; a failed attempt leaves
			// it growing.
			showTimes = 0;
			// Labels the analytics trigger as "time" when the time interval has elapsed; otherwise
			// the level count caused it.
			string condition = (Util.GetCurrentTime() - AdsManager.Instance.lastInterstitialShowTime >= RemoteConfig.Instance.interstitial_time_interval)? "time":"level";
			AdsManager.Instance.showInterstitial(InterstitialFrom.levelFinish, condition);
		}
	}
	bool shouldShowInterstital()
	{
		// Either interval suffices. When one is met but no ad is loaded, a failure event is logged
		// and false is returned.
		if(Util.GetCurrentTime() - AdsManager.Instance.lastInterstitialShowTime >= RemoteConfig.Instance.interstitial_time_interval || showTimes >= RemoteConfig.Instance.interstitial_level_interval)
		{	
			if(AdsManager.Instance.isInterstitialReady())
			{
				return true;
			}
			string condition = (Util.GetCurrentTime() - AdsManager.Instance.lastInterstitialShowTime >= RemoteConfig.Instance.interstitial_time_interval)? "time":"level";
			Dictionary<string,object> dict = new Dictionary<string,object>();
			dict.Add("From",InterstitialFrom.levelFinish.ToString());
			dict.Add("Condition",condition);
			dict.Add("State","failed");
			// No network takes precedence over the ad network's reported load-failure reason.
			dict.Add("Reason",Application.internetReachability==NetworkReachability.NotReachable?"nonetwork":AdMobController.instance.interstitialLoadFailReasion);
			AnalyticsImp.LogAppEvent("ads_interstitial",dict);
		}
		return false;
	}

	void onRewardVideoComplete(string from)
	{
		// Fires for every rewarded video in the app, so only completions started from this win
		// screen grant coins and advance.
		if(from == VideoFrom.WinPromote.ToString())
		{
			CoinManager.Instance.increaseCoin(RemoteConfig.Instance.levelpass_reward_count,CoinAddFrom.level_complete_video, true);
			next();
		}
	}
}
