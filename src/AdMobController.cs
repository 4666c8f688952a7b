using System;
using GoogleMobileAds.Api;

/// <summary>
/// The game's side of the Google Mobile Ads SDK: one interstitial, the rewarded video and the
/// bottom banner. The SDK may call back off the main thread; AdsManager moves the calls back.
/// After an ad closes the next one is loaded.
/// </summary>
public class AdMobController
{
    /// <summary>
    /// Made on first use, so it exists before AdsManager's static constructor subscribes to it.
    /// </summary>
    public static AdMobController instance = new AdMobController();

    // Google's published sample ad units, which always serve test ads.
    private const string APP_ID = "ca-app-pub-3940256099942544~3347511713";
    private const string INTERSTITIAL_ID = "ca-app-pub-3940256099942544/1033173712";
    private const string REWARD_VIDEO_ID = "ca-app-pub-3940256099942544/5224354917";
    private const string BANNER_ID = "ca-app-pub-3940256099942544/6300978111";

    public Action onInterstitialClosed;
    public Action onRewardVideoClose;
    public Action<string> onRewardVideoComplete;
    public Action onRewardVideoLoaded;

    public string interstitialLoadFailReasion;
    public string rewardVideoLoadFailReason;

    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardVideo;
    private BannerView banner;

    public AdMobController()
    {
        MobileAds.Initialize(APP_ID);
        rewardVideo = RewardBasedVideoAd.Instance;
        rewardVideo.OnAdLoaded += (sender, args) =>
        {
            if (onRewardVideoLoaded != null)
            {
                onRewardVideoLoaded();
            }
        };
        rewardVideo.OnAdFailedToLoad += (sender, args) => rewardVideoLoadFailReason = args.Message;
        rewardVideo.OnAdRewarded += (sender, reward) =>
        {
            if (onRewardVideoComplete != null)
            {
                onRewardVideoComplete("admob");
            }
        };
        rewardVideo.OnAdClosed += (sender, args) =>
        {
            if (onRewardVideoClose != null)
            {
                onRewardVideoClose();
            }
            loadRewardedVideo();
        };
    }

    public bool isInterstitialReady()
    {
        return interstitial != null && interstitial.IsLoaded();
    }

    public bool isRewardVideoReady()
    {
        return rewardVideo.IsLoaded();
    }

    /// <summary>
    /// An interstitial shows once, so each load makes a new one.
    /// </summary>
    public void loadInterstitial()
    {
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(INTERSTITIAL_ID);
        interstitial.OnAdFailedToLoad += (sender, args) => interstitialLoadFailReasion = args.Message;
        interstitial.OnAdClosed += (sender, args) =>
        {
            if (onInterstitialClosed != null)
            {
                onInterstitialClosed();
            }
            loadInterstitial();
        };
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void loadRewardedVideo()
    {
        rewardVideo.LoadAd(new AdRequest.Builder().Build(), REWARD_VIDEO_ID);
    }

    public void showInterstitial()
    {
        interstitial.Show();
    }

    public void showRewardVideo()
    {
        rewardVideo.Show();
    }

    public void showBanner()
    {
        if (banner != null)
        {
            return;
        }
        banner = new BannerView(BANNER_ID, AdSize.Banner, AdPosition.Bottom);
        banner.LoadAd(new AdRequest.Builder().Build());
    }

    public void removeBanner()
    {
        if (banner != null)
        {
            banner.Destroy();
            banner = null;
        }
    }
}
