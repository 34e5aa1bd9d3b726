using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

/// <summary>
/// Receives Appodeal ad callbacks. Only a rewarded video closing or finishing has any effect.
/// </summary>
public class RewardedProcessor : MonoBehaviour, IRewardedVideoAdListener, IInterstitialAdListener, INonSkippableVideoAdListener
{

    private GameData gameData;
    private GameCore gameCore;
    private AnalyticsManager analyticsManager;

    private void Awake()
    {
        gameData = FindObjectOfType<GameData>();
        gameCore = FindObjectOfType<GameCore>();
        analyticsManager = FindObjectOfType<AnalyticsManager>();
    }

    public void onRewardedVideoLoaded(bool isPrecache)
    {
        // Called when rewarded video is loaded
    }

    public void onRewardedVideoFailedToLoad()
    {
        // Called when rewarded video failed to load
    }

    public void onRewardedVideoShown()
    {
        // Called when rewarded video is shown
    }

    /// <summary>
    /// Reports a cancel whether or not the video was finished.
    /// </summary>
    public void onRewardedVideoClosed(bool finished)
    {
        analyticsManager.AdCanceled();
    }

    /// <summary>
    /// REWARED_INDEX must be set before the ad is shown: 0 is continue, 1 is x2, 2 is x4. Any other
    /// value grants nothing but is still reported as finished.
    /// </summary>
    public void onRewardedVideoFinished(double amount, string name)
    {
        switch (gameData.REWARED_INDEX)
        {
            case GameData.REWARDED_CONTINUE:
                gameCore.RewardedContinue();
                break;
            case GameData.REWARDED_X2:
                gameCore.RewardedGetX2();
                break;
            case GameData.REWARDED_X4:
                gameCore.RewardedGetX4();
                break;
        }


        analyticsManager.AdFinished();

    }

    public void onRewardedVideoExpired()
    {
    }

    public void onNonSkippableVideoLoaded(bool isPrecache)
    {
        // Called when non skippable video is loaded
    }

    public void onNonSkippableVideoFailedToLoad()
    {
        // Called when non skippable video failed to load
    }

    public void onNonSkippableVideoShown()
    {
        // Called when non skippable video is shown
    }

    public void onNonSkippableVideoClosed(bool finished)
    {
        // Called when non skippable video is closed
    }

    public void onNonSkippableVideoExpired()
    {
    }

    public void onNonSkippableVideoFinished()
    {
    }

    public void onInterstitialLoaded(bool isPrecache)
    {
        // Called when interstitial is loaded
    }

    public void onInterstitialFailedToLoad()
    {
        // Called when interstitial failed to load
    }

    public void onInterstitialShown()
    {
        // Called when interstitial is shown
    }

    public void onInterstitialClosed()
    {
        // Called when interstitial is closed
    }

    public void onInterstitialFinished(double amount, string name)
    {
        // Called when viewing of interstitial is finished
    }

    public void onInterstitialExpired()
    {
        // Called when interstitial expired and is not valid anymore

    }

    public void onInterstitialClicked()
    {
        // Called when interstitial is clicked
    }
}
