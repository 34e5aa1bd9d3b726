/*
 * Gates Appodeal ads behind a saved ads mode and a minimum gap between banners and between
 * interstitials. Initialize reads the saved mode and starts the SDK for banner, interstitial and
 * rewarded video. It also stamps both timestamps with the current time, so neither a banner nor an
 * interstitial can appear during the first ADS_FREQUENCY_IN_SECONDS. ChangeAdsMode saves a new
 * mode. Each Show method checks mode, interval and load state before showing, and the interstitial
 * and rewarded paths call the listener's closed callback at once when they decline.
 */
using System;
using AppodealAds.Unity.Common;

public class AppodealUtils
{
    private const string MODE_KEY = "ads_mode";
    
    /// <summary>
    /// Values saved under MODE_KEY: general allows every ad, NO_ADS still allows rewarded video,
    /// and NO_ADS_EXTENDED blocks all ads shown through this class.
    /// </summary>
    public const int MODE_GENERAL = 0;
    public const int MODE_NO_ADS = 1;
    public const int MODE_NO_ADS_EXTENDED = 2;

    private static int adsMode = MODE_GENERAL;
    
    /// <summary>
    /// Seconds values from Now(), compared against ADS_FREQUENCY_IN_SECONDS to space out banners
    /// and interstitials.
    /// </summary>
    private static double lastBannerAppearanceTimestamp;
    private static double lastInterstitialAppearanceTimestamp;

    public static void Initialize()
    {
        adsMode = SettingsUtils.GetIntFromPrefs(MODE_KEY);

        AppodealAds.Unity.Api.Appodeal.initialize(TalritixAppConfig.APP_ID,
            AppodealAds.Unity.Api.Appodeal.BANNER | AppodealAds.Unity.Api.Appodeal.INTERSTITIAL |
            AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
        
        lastBannerAppearanceTimestamp = Now();
        lastInterstitialAppearanceTimestamp = Now();
    }

    public static void ChangeAdsMode(int newMode)
    {
        adsMode = newMode;
        
        SettingsUtils.SaveToPref(MODE_KEY, adsMode);

        // Any non-general mode also hides a bottom banner already on screen, because ShowBanner
        // only stops new banners from appearing.
        if (adsMode != MODE_GENERAL)
        {               
            AppodealAds.Unity.Api.Appodeal.hide(AppodealAds.Unity.Api.Appodeal.BANNER_BOTTOM);
        }
    }

    public static void ShowBanner()
    {
        // The timestamp is refreshed only when a banner is actually shown, so a failed check lets
        // the next call try again.
        if (AbleToShowAd() && TimeToShowBanner() && AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.BANNER))
        {
            lastBannerAppearanceTimestamp = Now();
            AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.BANNER_BOTTOM);
        }
    }

    public static void ShowInterstitial(IInterstitialAdListener listener)
    {
        // When any check fails, onInterstitialClosed is called immediately, so the caller can
        // continue as if the ad had ended.
        if (AbleToShowAd() && TimeToShowInterstitial() && AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL))
        {
            lastInterstitialAppearanceTimestamp = Now();
            AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL);
            AppodealAds.Unity.Api.Appodeal.setInterstitialCallbacks(listener);
        } else listener.onInterstitialClosed();
    }

    public static void ShowRewardedVideo(IRewardedVideoAdListener listener)
    {
        // Rewarded video is still allowed in MODE_NO_ADS; declining reports
        // onRewardedVideoClosed(false).
        if (AbleToShowRewardedAd() && AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO))
        {
            // Setting the interstitial stamp 20 seconds ahead delays the next interstitial. With a
            // frequency of 10, Now() must exceed the rewarded start by more than 30 seconds.
            lastInterstitialAppearanceTimestamp = Now() + 20;
            AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
            AppodealAds.Unity.Api.Appodeal.setRewardedVideoCallbacks(listener);
        } else listener.onRewardedVideoClosed(false);
    }

    private static bool AbleToShowAd()
    {
        return adsMode == MODE_GENERAL;
    }

    private static bool AbleToShowRewardedAd()
    {
        return adsMode == MODE_GENERAL || adsMode == MODE_NO_ADS;
    }

    private static bool TimeToShowBanner()
    {
        return Now() - lastBannerAppearanceTimestamp > TalritixAppConfig.ADS_FREQUENCY_IN_SECONDS;
    }
        
    private static bool TimeToShowInterstitial()
    {
        return Now() - lastInterstitialAppearanceTimestamp > TalritixAppConfig.ADS_FREQUENCY_IN_SECONDS;
    }

    /// <summary>
    /// Counts seconds from DateTime's zero tick in local time; only differences between two calls
    /// matter.
    /// </summary>
    private static double Now()
    {
        return SUtils.GetSeconds(DateTime.Now);
    }
}
