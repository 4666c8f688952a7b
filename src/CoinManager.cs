/*
 * Keeps the player's coin total and its on-screen counter. Every increase or decrease changes the
 * total stored in PrefManager at once. The private coin field, which drives coinTxt and getCoin,
 * catches up through a DOTween count when an effect is shown. Increases with an effect also spawn
 * a floating CoinAddTxt and pooled coin sprites that fly along a curve to coinImg, and each change
 * is reported to analytics. The canvas camera is rebound to Camera.main after every scene load.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CoinManager : MonoBehaviour
{
    public static CoinManager Instance;

    public GameObject coinImg;
    public Text coinTxt;
    public GameObject totalUI;


    public GameObject flyCoin;
    public CoinAddTxt CoinAddTxt;

    /// <summary>
    /// Displayed amount. During a tween it can differ from PrefManager's stored total, and getCoin
    /// returns this field.
    /// </summary>
    private int coin;

    private Canvas canvas;

    private Animator anim;
    /// <summary>
    /// Seconds each coin takes to fly, and also the delay before the counter starts counting up.
    /// </summary>
    private float flyTime = 1;
    private void Awake()
    {
        Instance = this;
        canvas = GetComponent<Canvas>();
        canvas.worldCamera = Camera.main;
        // Camera.main changes with each loaded scene; without this the canvas would keep the
        // previous scene's camera.
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
        coin = PrefManager.getCoin();
        coinTxt.text = coin + "";

        anim = GetComponent<Animator>();
    }

    void OnLevelFinishedLoading(Scene scence, LoadSceneMode mode)
    {
        canvas.worldCamera = Camera.main;
    }

    public void setUIActive(bool active, bool showAnim = true)
    {
        totalUI.SetActive(active);
        // The show trigger fires only when activating with showAnim; hiding never animates.
        if (active && showAnim)
        {
            anim.SetTrigger("show");
        }
    }

    public int getCoin()
    {
        return coin;
    }

    /// <summary>
    /// Without a position, the effect starts from the world origin.
    /// </summary>
    public void increaseCoin(int coinAdd, CoinAddFrom from, bool showEffect = true)
    {
        increaseCoin(coinAdd, from, Vector3.zero, showEffect);
    }

    public void increaseCoin(int coinAdd, CoinAddFrom from, Vector3 startPos, bool showEffect = true)
    {
        // The new total is based on the stored value, not on coin, so rapid calls add up correctly
        // even while an earlier tween runs. Example: stored 100 plus 30 saves 130 at once, and
        // after flyTime the counter tweens from its current value to 130 over 0.5 seconds.
        int coinTotal = PrefManager.getCoin();
        int end = coinTotal + coinAdd;
        PrefManager.setCoin(end);
        if (showEffect)
        {
            CoinAddTxt txt = Instantiate(CoinAddTxt, startPos, Quaternion.identity, this.transform);
            txt.show(startPos, "+" + coinAdd);
            StartCoroutine(showFly(coinAdd, startPos));
            TimerUtil.Schedule(this, flyTime, () =>
           {
               // Sets DOTween's global default ease, which also applies to later tweens created
               // without their own ease.
               DOTween.defaultEaseType = Ease.Linear;
               DOTween.To(() => coin, x => { coin = x; coinTxt.text = coin + ""; }, end, 0.5f);
           });

        }
        else
        {
            coin = end;
            coinTxt.text = coin + "";
        }

        Dictionary<string, object> coinCollect = new Dictionary<string, object>();
        coinCollect.Add("From", from.ToString());

        AnalyticsImp.LogAppEvent("gamevalue_coinadd", coinAdd, coinCollect);
    }

    public void decreaseCoin(int coinDecrease, Dictionary<string, object> param, bool showEffect = true)
    {
        int coinTotal = PrefManager.getCoin();

        // No balance check is made, so a decrease larger than the total stores a negative number.
        coinTotal = coinTotal - coinDecrease;
        PrefManager.setCoin(coinTotal);

        if (showEffect)
        {
            DOTween.defaultEaseType = Ease.Linear;
            DOTween.To(() => coin, x => { coin = x; coinTxt.text = coin + ""; }, coinTotal, 1f);
        }
        else
        {
            coin = coinTotal;
            coinTxt.text = coin + "";
        }
        AnalyticsImp.LogAppEvent("gamevalue_coincost", coinDecrease, param);
    }

    IEnumerator showFly(int coinAdd, Vector3 startPos)
    {

        // Holds each coin's start, a bend point and the counter icon. The first two slots are
        // overwritten per coin in the second loop.
        Vector3[] waypoints = new Vector3[3] { startPos, Vector3.zero, coinImg.transform.position };

        int rubyCount = getFlyCoinCount(coinAdd);




        List<GameObject> gameObs = new List<GameObject>();

        List<Vector3> gameObsPos1 = new List<Vector3>();
        List<Vector3> gameObsPos2 = new List<Vector3>();


        for (int i = 0; i < rubyCount; i++)
        {
            // Coins start scattered in a 2.5 by 1 rectangle centred on startPos and stay invisible
            // until they fade in.
            Vector3 pos1 = getRandomPointInRect(startPos, 2.5f, 1);

            GameObject ruby = PoolManager.Pools["Cache"].Spawn("coinFly").gameObject;
            ruby.transform.position = pos1;
            ruby.transform.localScale = Vector3.one * 0.9f;

            Color temp = ruby.GetComponent<SpriteRenderer>().color;
            temp.a = 0;
            ruby.GetComponent<SpriteRenderer>().color = temp;
            gameObs.Add(ruby);

            gameObsPos1.Add(pos1);


            // The bend point lies a quarter of the way to the icon horizontally and drops by about
            // the same distance, since tan(0.785) is close to 1. Start x 0 and icon x 4 give a
            // bend near (1, start y − 1), so the Catmull-Rom path dips before rising.
            Vector3 pos2 = new Vector3(pos1.x + (waypoints[2].x - pos1.x) / 4, pos1.y - Mathf.Tan(0.785f) * Mathf.Abs((waypoints[2].x - pos1.x)) / 4, 0);
            gameObsPos2.Add(pos2);
        }

        for (int i = 0; i < rubyCount; i++)
        {
            gameObs[i].transform.GetComponent<SpriteRenderer>().DOFade(1, 0.12f);
            waypoints[0] = gameObsPos1[i];
            waypoints[1] = gameObsPos2[i];
            DOTween.defaultEaseType = Ease.InOutSine;
            gameObs[i].transform.DOPath(waypoints, flyTime, PathType.CatmullRom, PathMode.Ignore);

            // Each arrival plays the sound and pulses the icon: up to 1.3 in 0.02 s, held 0.01 s,
            // then back to 1 in 0.02 s.
            TimerUtil.Schedule(this, flyTime, () =>
            {
                SoundManager.Instance.playSound(SoundManager.Sound.diamond);

                Sequence s = DOTween.Sequence();
                s.Append(coinImg.transform.transform.DOScale(1.3f, 0.02f));
                s.Append(coinImg.transform.transform.DOScale(1.3f, 0.01f));
                s.Append(coinImg.transform.transform.DOScale(1f, 0.02f));

            });

            // The for loop's i is one shared variable, so the delayed despawn captures this
            // per-iteration local instead.
            GameObject ruby = gameObs[i];
            TimerUtil.Schedule(this, flyTime + 0.005f, () =>
            {
                ruby.SetActive(false);
                PoolManager.Pools["Cache"].Despawn(ruby.transform, PoolManager.Pools["Cache"].transform);
            });



            // Coins leave 0.06 s apart, so the last of 12 coins leaves 0.66 s after the first.
            yield return new WaitForSeconds(0.06f);
        }

        yield return 0;

    }

    /// <summary>
    /// Example: 10 gives 5 coins, 15 gives 8, and anything above 20, such as 50, gives 12.
    /// </summary>
    private int getFlyCoinCount(int value)
    {
        if (value <= 10)
        {
            return 5;
        }
        else if (value <= 20)
        {
            return 8;
        }
        return 12;
    }

    private Vector3 getRandomPointInRect(Vector3 pos, float w, float h)
    {
        float xmin = pos.x - w / 2;
        float xmax = pos.x + w / 2;
        float ymin = pos.y - h / 2;
        float ymax = pos.y + h / 2;

        return new Vector3(Random.Range(xmin, xmax), Random.Range(ymin, ymax), 0);
    }
}
