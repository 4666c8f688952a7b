// Stand-in for the Google Mobile Ads SDK's GoogleMobileAds.Api.RewardBasedVideoAd, as its test ads
// behave: a load always succeeds at once; Show prints, reports the reward, then closes.
using System;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        bool loaded;

        RewardBasedVideoAd() { }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
            Console.WriteLine("[ads] rewarded video loaded " + adUnitId);
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded) { Console.WriteLine("[ads] rewarded video not loaded"); return; }
            loaded = false;
            Reward reward = new Reward { Type = "coins", Amount = 10 };
            Console.WriteLine("[ads] rewarded video shown, reward " + reward.Amount + " " + reward.Type);
            OnAdRewarded?.Invoke(this, reward);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
