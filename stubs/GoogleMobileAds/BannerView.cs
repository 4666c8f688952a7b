// Stand-in for the Google Mobile Ads SDK's GoogleMobileAds.Api.BannerView: a banner that shows as
// soon as it loads (always) and goes when destroyed, each printed as an "[ads] ..." line.
using System;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        readonly string adUnitId;
        readonly AdSize size;
        readonly AdPosition position;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.size = size;
            this.position = position;
        }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("[ads] banner shown " + size + " " + position + " " + adUnitId);
        }

        public void Destroy()
        {
            Console.WriteLine("[ads] banner removed");
        }
    }
}
