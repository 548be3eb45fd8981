using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// The game's ads: the banner at the bottom, the interstitials of the loading screen and the store
/// page of more games.
/// </summary>
public class MyAdsManager
{
    public static string bannerId = "";
    public static string interstitialId = "";
    public static string moreGameUrl = "";
    public static readonly BannerView banner = new BannerView(bannerId, AdSize.Banner, AdPosition.Bottom);
    private static readonly InterstitialAd interstitial = new InterstitialAd(interstitialId);
    private static int numAdsShow;

    public static void HideBanner()
    {
        banner.Hide();
    }

    public static void ShowBanner()
    {
        banner.Show();
    }

    public static void ShowInterStitial()
    {
        interstitial.Show();
        numAdsShow++;
    }

    public static int GetNumAdsShow()
    {
        return numAdsShow;
    }

    public static void ShowMoreGame()
    {
        Application.OpenURL(moreGameUrl);
    }
}
