/*
 * Presents three gift boxes and pays out a coin reward. The reward amount is drawn at random from
 * the remote-config list, whichever box is picked. The box animation calls shake, which arms
 * selection. A box tap then runs a timed coroutine: it stops the shake, centres the chosen box,
 * hides the others, opens the box and fades in the double and close buttons. claim pays the coins,
 * doubled after a rewarded video tagged IntervalDouble, then closes and publishes a claim event.
 * Close plays a hide animation when one is set before destroying the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class DialogIntervalReward : Dialog
{
    public GameObject[] boxes;
    public GameObject[] boxTops;
    public GameObject[] boxBottoms;
    public GameObject[] rewards;
    public Text[] rewardTxts;
    public GameObject chooseTxt;
    public GameObject lightObj;
    public GameObject closeBtn;
    public Button doubleBtn;
    public Text videoText;
    public Text videoValue;
    public Image videoDiamond;

    /// <summary>
    /// Index into interval_reward chosen in realSelect; claim reads it, so it stays 0 if claim runs
    /// before a box is selected.
    /// </summary>
    int index;
    /// <summary>
    /// Set only by a completed IntervalDouble video; makes claim pay twice the value.
    /// </summary>
    bool rewarded;
    /// <summary>
    /// Latches after the first accepted tap so later taps are ignored.
    /// </summary>
    bool selected;
    /// <summary>
    /// Taps are ignored until shake has run.
    /// </summary>
    bool readyToSelect;

    protected override void Awake()
    {
        base.Awake();

        // The subscription lasts for the object's lifetime and is removed in OnDestroy.
        AdsManager.Instance.onRewardVideoComplete += onRewardVideoComplete;
    }

    private void OnDestroy()
    {
        AdsManager.Instance.onRewardVideoComplete -= onRewardVideoComplete;
    }

    protected override void Start()
    {
        base.Start();

        List<int> indexs = new List<int>();
        indexs.Add(0);
        indexs.Add(1);
        indexs.Add(2);

        // Builds a permutation of 0..2. The index left unpicked stays first, and the two picks are
        // appended after it. For example, picks 2 then 0 give [1, 2, 0]. This needs at least three
        // entries in interval_reward.
        int randomIndex1 = indexs[Random.Range(0, 3)];
        indexs.Remove(randomIndex1);
        int randomIndex2 = indexs[Random.Range(0, 2)];
        indexs.Remove(randomIndex2);
        indexs.Add(randomIndex1);
        indexs.Add(randomIndex2);

        // These values are only shown before selection; the real reward is drawn again in
        // realSelect.
        rewardTxts[0].text = RemoteConfig.Instance.interval_reward[indexs[0]] + "";
        rewardTxts[1].text = RemoteConfig.Instance.interval_reward[indexs[1]] + "";
        rewardTxts[2].text = RemoteConfig.Instance.interval_reward[indexs[2]] + "";
    }

    public void select(int index)
    {
        if (!readyToSelect)
        {
            return;
        }

        if (selected)
        {
            return;
        }
        else
        {
            selected = true;
        }

        StartCoroutine(realSelect(index));
    }

    IEnumerator realSelect(int selectIndex)
    {
        //shake停一下
        anim.SetTrigger("Idle");
        // Waits one frame after the Idle trigger, and only then switches the animator off.
        yield return 0;

        //shake停一下
        anim.enabled = false;
        float stopShakeTime = 0.17f;
        float waitTimeAfterStop = 0.34f;
        foreach (GameObject item in boxes)
        {
            // With the animator disabled, the boxes are tweened back to zero rotation over 0.17 s.
            item.transform.DORotate(Vector3.zero, stopShakeTime);
        }

        //等待
        yield return new WaitForSeconds(stopShakeTime + waitTimeAfterStop);

        //其他盒子隐藏，选中盒子移动
        float moveBoxTime = 0.17f;
        float waitTimeAfterMove = 0.25f;

        // The payout is chosen here, independent of which box was tapped.
        index = Random.Range(0, RemoteConfig.Instance.interval_reward.Length);

        videoValue.text = RemoteConfig.Instance.interval_reward[index] + "";
        rewardTxts[1].text = RemoteConfig.Instance.interval_reward[index] + "";

        for (int i = 0; i < boxes.Length; i++)
        {
            if (i == selectIndex)
            {
                // Slides the chosen box to world x = 0 while the others fade and shrink to
                // nothing.
                boxes[i].transform.DOMoveX(0, moveBoxTime);

                //设置选中CoinValue
                rewardTxts[i].text = RemoteConfig.Instance.interval_reward[index] + "";
            }
            else
            {
                rewards[i].SetActive(false);
                boxBottoms[i].transform.GetComponent<Image>().DOFade(0, moveBoxTime);
                boxTops[i].transform.GetComponent<Image>().DOFade(0, moveBoxTime);
                boxes[i].transform.DOScale(Vector3.zero, moveBoxTime);
            }
        }

        chooseTxt.transform.DOMoveY(chooseTxt.transform.position.y - 1f, moveBoxTime);
        chooseTxt.GetComponent<Text>().DOFade(0, moveBoxTime);

        //等待
        yield return new WaitForSeconds(moveBoxTime + waitTimeAfterMove);

        //先小一点
        float smallTime = 0.08f;

        boxes[selectIndex].transform.DOScale(Vector3.one * 0.6f, smallTime);

        yield return new WaitForSeconds(smallTime);

        //先大一点，然后变小打开，然后钱上飞
        float beforOpenTime = 0.08f;
        float openTime = 0.17f;

        boxes[selectIndex].transform.DOScale(Vector3.one, beforOpenTime);
        lightObj.SetActive(true);
        lightObj.transform.localScale = Vector3.zero;
        lightObj.transform.DOScale(Vector3.one, beforOpenTime);

        doubleBtn.gameObject.SetActive(true);
        // Drops the button one unit, then tweens it back up by one unit over 0.25 s (0.08 + 0.17),
        // ending at its original height.
        doubleBtn.transform.position = doubleBtn.transform.position + Vector3.down;
        doubleBtn.transform.DOMoveY(doubleBtn.transform.transform.position.y + 1, beforOpenTime + openTime);

        Color tempColor = doubleBtn.GetComponent<Image>().color;
        tempColor.a = 0;
        doubleBtn.GetComponent<Image>().color = tempColor;
        doubleBtn.GetComponent<Image>().DOFade(1, beforOpenTime + openTime);

        tempColor = videoText.color;
        tempColor.a = 0;
        videoText.color = tempColor;
        videoText.DOFade(1, beforOpenTime + openTime);

        tempColor = videoValue.color;
        tempColor.a = 0;
        videoValue.color = tempColor;
        videoValue.DOFade(1, beforOpenTime + openTime);

        tempColor = videoDiamond.color;
        tempColor.a = 0;
        videoDiamond.color = tempColor;
        videoDiamond.DOFade(1, beforOpenTime + openTime);

        closeBtn.SetActive(true);
        tempColor = closeBtn.GetComponent<Image>().color;
        tempColor.a = 0;
        closeBtn.GetComponent<Image>().color = tempColor;
        closeBtn.GetComponent<Image>().DOFade(1, beforOpenTime + openTime);

        // Only the pre-open time is awaited, so the box opens while the 0.25 s fade-ins are still
        // running.
        yield return new WaitForSeconds(beforOpenTime);

        SoundManager.Instance.playSound(SoundManager.Sound.gift_open);

        boxBottoms[selectIndex].transform.DOScale(Vector3.one * 1.2f, openTime);

        Vector3 dest = boxTops[selectIndex].transform.position + new Vector3(1.1f, 2.5f, 0);
        boxTops[selectIndex].transform.DOMove(dest, openTime);
        boxTops[selectIndex].transform.DORotate(new Vector3(0, 0, -120), openTime);
        boxTops[selectIndex].GetComponent<Image>().DOFade(0, openTime);

        // The reward rises to world y = 2.9 and grows to full scale as the lid flies off.
        rewards[selectIndex].transform.DOMoveY(2.9f, openTime);
        rewards[selectIndex].transform.DOScale(Vector3.one, openTime);
    }

    public void claim()
    {
        // Turns the animator back on so Close can fire its hide trigger.
        anim.enabled = true;
        int coin = RemoteConfig.Instance.interval_reward[index];
        // Example: with a reward value of 50, a completed double video pays 100, otherwise 50.
        CoinManager.Instance.increaseCoin(rewarded ? coin * 2 : coin, CoinAddFrom.interval_reward, true);
        Close();

        MessageManager.instance.Publish(MessageManager.Event.INTERVAL_REWARD_CLAIM);
    }

    private void onRewardVideoComplete(string from)
    {
        // Any video completion is broadcast to every subscriber, so only the IntervalDouble source
        // is handled here.
        if (from == VideoFrom.IntervalDouble.ToString())
        {
            rewarded = true;
            claim();
        }
    }

    public void shake()
    {
        readyToSelect = true;
        anim.SetTrigger("shake");
    }

    public override void Close()
    {
        // With both an animator and a hiding clip, destruction is delayed by the clip's length;
        // otherwise it happens immediately.
        if (anim != null && hidingAnimation != null)
        {
            anim.SetTrigger("hide");
            TimerUtil.Schedule(this, hidingAnimation.length, DoClose);
        }
        else
        {
            DoClose();
        }
        // onDialogClosed fires straight away, before the delayed destroy and before
        // onDialogCompleteClosed.
        if (onDialogClosed != null)
        {
            onDialogClosed(this);
        }
    }

    private void DoClose()
    {
        Destroy(gameObject);
        if (onDialogCompleteClosed != null)
        {
            onDialogCompleteClosed();
        }
    }
}
