// Stand-in for Google's mobile ads (GoogleMobileAds.Api): no network and no ad is drawn; a banner
// keeps whether it was shown or hidden, and an interstitial how often it was shown.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public class BannerView
    {
        public bool visible;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void Show()
        {
            visible = true;
        }

        public void Hide()
        {
            visible = false;
        }
    }

    public class InterstitialAd
    {
        public int timesShown;

        public InterstitialAd(string adUnitId)
        {
        }

        public void Show()
        {
            timesShown++;
        }
    }
}
