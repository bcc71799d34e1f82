/*
 * Wraps a single bottom banner from the Google Mobile Ads library behind static calls that do
 * nothing until some instance has run Awake. Before any load, ShowBanner only creates and loads
 * the banner; once it is loaded, later calls show it.
 */
using UnityEngine;

using GoogleMobileAds.Api;

public class GoogleAdsHandler : MonoBehaviour 
{
    /// <summary>
    /// The ad unit IDs come from the config singleton and are read when this class is first
    /// initialized.
    /// </summary>
    private static readonly string BANNER_AD_UNIT_ID = GameConfData.Instance.m_AndroidAdMobBanner;
    private static readonly string INTERS_AD_UNIT_ID = GameConfData.Instance.m_AndroidAdMobInter;	
    private static GoogleAdsHandler instance;
    private static BannerView bannerView;
    private static bool isLoadBanner = false;

    void Awake()
    {
        instance = this;
    }

    public static void LoadBanner()
    {
        if (instance == null) return;

        bannerView = new BannerView(BANNER_AD_UNIT_ID, AdSize.Banner, AdPosition.Bottom);
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
        isLoadBanner = true;
    }

    public static void ShowBanner()
    {
        if (instance == null) return;

        if (!isLoadBanner)
        {
            LoadBanner();
            return;
        }

        bannerView.Show();
    }

    public static void HideBanner()
    {
        if (instance == null || bannerView == null) return;

        bannerView.Hide();    
    }
}
