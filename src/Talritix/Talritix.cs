using UnityEngine;

namespace Talritix
{
public interface Talritix
{
    void Init();
    bool ToggleSound(AudioSource audioSource);
    void EnableSound(AudioSource audioSource, bool enable);
    void SavePrefData(string key, string value);
    void SavePrefData(string key, int value);
    void SavePrefData(string key, bool value);
    string GetPrefStringData(string key);
    int GetPrefIntData(string key);
    bool GetPrefBoolData(string key);
    void SaveUserData<T>(string key, T value) where T : SecureData;
    T GetUserData<T>(string key, T value) where T : SecureData;
    int GetSecondsToReward();
    void NotifyRewardReceived();
    int GetSecondsToChallenge();
    int GetSecondsToSync();
    void NotifyChallengePlayed();
    void NotifyPositionSync();
    void NavigateToStorePage();
    void NavigateToFacebookPage();
    void ShowBanner();
    void ShowInterstitial(AppodealAds.Unity.Common.IInterstitialAdListener listener);
    void ShowRewardedVideo(AppodealAds.Unity.Common.IRewardedVideoAdListener listener);
    void ChangeAdsMode(int newMode);
    bool GetInterstitialLoaded();
    bool GetRewardedLoaded();
    void FireRoundStartEvent(string level);
    void FireRoundCompleteEvent(string level, string currency, int score);
    void FireRoundLooseEvent(string level, string reason, int score);
    void FireSingleEvent(string singleEvent);
    void FireFBRoundFailEvent(int round, string score, string reason);
    void FireFBRoundWinEvent(int round, string score);
    void FireFBMultiplierClickedEvent(int currency, int multiplier);
    void FireSingleEvent(string singleEvent, float eventValue);
    void FireResourceEvent(GameAnalyticsSDK.GAResourceFlowType action, string currency, float amount,
        string itemType, string itemId);
    void FireErrorEvent(string errorEvent);
}
}
