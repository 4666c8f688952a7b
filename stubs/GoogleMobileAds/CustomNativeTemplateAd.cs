// Stand-in for the Google Mobile Ads SDK's GoogleMobileAds.Api.CustomNativeTemplateAd: the native ad
// that src/GoogleMobileAds/Api/CustomNativeEventArgs refers to; the project shows none.
namespace GoogleMobileAds.Api
{
    public class CustomNativeTemplateAd
    {
    }
}
