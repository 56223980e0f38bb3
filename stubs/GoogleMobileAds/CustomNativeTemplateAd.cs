// Stand-in for the Google Mobile Ads plug-in: only the type that CustomNativeEventArgs names.
namespace GoogleMobileAds.Api
{
    public class CustomNativeTemplateAd { }
}
