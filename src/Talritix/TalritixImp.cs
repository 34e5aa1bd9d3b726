/*
 * Provides one lazily created Talritix implementation that passes sound, preference, ad and
 * analytics requests on to helper classes and third-party SDKs. The first GetInstance call builds
 * it, and its constructor sets up the Appodeal helper, GameAnalytics and the Facebook SDK.
 * Cooldown timers work in pairs: a Notify method stores the current time in seconds as text under
 * a preference key, and the matching GetSecondsTo method parses it back to work out the time left.
 * The round, single, resource and error events go to both GameAnalytics and Facebook, while the
 * FireFB methods log to Facebook only.
 */
using AppodealAds.Unity.Api;
using Facebook.Unity;
using GameAnalyticsSDK;
using UnityEngine;

namespace Talritix
{
public class TalritixImp : Talritix
{
    /// <summary>
    /// Each key holds the SUtils.GetSeconds value of the moment the action last happened, saved as
    /// a string.
    /// </summary>
    private const string lastRewardTimeKey = "time_last_reward";
    private const string lastChallengeTimeKey = "time_last_challenge";
    private const string lastPositionSyncTimeKey = "time_last_sync";
    private const int SECONDS_PER_HOUR = 3600;
    
    /// <summary>
    /// Shared instance, created on the first GetInstance call and returned by every later call.
    /// </summary>
    static Talritix instance;

    public static Talritix GetInstance()
    {
        if (instance == null)
        {
            instance = new TalritixImp();
        }

        return instance;
    }
    
    /// <summary>
    /// The constructor is private, so instances come only from GetInstance, and the SDK setup in
    /// Init runs when the singleton is built.
    /// </summary>
    private TalritixImp()
    {
        Init();
    }
    
    public void Init()
    {
        AppodealUtils.Initialize();
        GameAnalytics.Initialize();
        FB.Init();
    }

    public bool ToggleSound(AudioSource audioSource)
    {
       return SettingsUtils.ToggleSound(audioSource);
    }

    public void EnableSound(AudioSource audioSource, bool enable)
    {
        SettingsUtils.EnableSound(audioSource, enable);
    }

    public void SavePrefData(string key, string value)
    {
        SettingsUtils.SaveToPref(key, value);
    }

    public void SavePrefData(string key, int value)
    {
        SettingsUtils.SaveToPref(key, value);
    }

    public void SavePrefData(string key, bool value)
    {
        // Booleans are stored as the ints 1 and 0, which GetPrefBoolData turns back into bools.
        SettingsUtils.SaveToPref(key, value ? 1 : 0);
    }

    public string GetPrefStringData(string key)
    {
        return SettingsUtils.GetStringFromPrefs(key);
    }

    public int GetPrefIntData(string key)
    {
        return SettingsUtils.GetIntFromPrefs(key);
    }

    public bool GetPrefBoolData(string key)
    {
        // Only a stored 1 counts as true; any other int gives false.
        if (SettingsUtils.GetIntFromPrefs(key) == 1)
        {
            return true;
        }

        return false;
    }

    public void SaveUserData<T>(string key, T value) where T : SecureData
    {
        SettingsUtils.Save(key, value);
    }

    public T GetUserData<T>(string key, T value) where T : SecureData
    {
        return SettingsUtils.Load(key, value);
    }

    /// <summary>
    /// Remaining time is 7200 seconds (2 hours) minus the time since the last reward. If the reward
    /// was saved 1000 seconds ago, this gives 6200. After 8000 seconds it gives -800, so callers
    /// get a negative number once the cooldown is over.
    /// </summary>
    public int GetSecondsToReward()
    {
        int seconds = 0;

        try
        {
            const int hours = 2;
            seconds = (int) (SECONDS_PER_HOUR * hours -
                             (SUtils.GetSeconds(System.DateTime.Now) - double.Parse(GetPrefStringData(lastRewardTimeKey))));
        }
        catch (System.FormatException)
        {
        }

        return seconds;
    }

    public void NotifyRewardReceived()
    {
        // Stores the current time so that GetSecondsToReward can measure from it.
        SavePrefData(lastRewardTimeKey, SUtils.GetSeconds(System.DateTime.Now).ToString());
    }

    /// <summary>
    /// Same calculation as GetSecondsToReward, but with a 12-hour window of 43200 seconds. For
    /// example, a challenge played 3200 seconds ago leaves 40000.
    /// </summary>
    public int GetSecondsToChallenge()
    {
        int seconds = 0;

        try
        {
            const int hours = 12;
            seconds = (int) (SECONDS_PER_HOUR * hours -
                             (SUtils.GetSeconds(System.DateTime.Now) -
                              double.Parse(GetPrefStringData(lastChallengeTimeKey))));
        }
        catch (System.FormatException)
        {
        }

        return seconds;
    }

    /// <summary>
    /// Same calculation with a 5-hour window of 18000 seconds, measured from the last
    /// NotifyPositionSync.
    /// </summary>
    public int GetSecondsToSync()
    {
        int seconds = 0;

        try
        {
            const int hours = 5;
            seconds = (int) (SECONDS_PER_HOUR * hours -
                             (SUtils.GetSeconds(System.DateTime.Now) -
                              double.Parse(GetPrefStringData(lastPositionSyncTimeKey))));
        }
        catch (System.FormatException)
        {
        }

        return seconds;
    }

    public void NotifyChallengePlayed()
    {
        SavePrefData(lastChallengeTimeKey, SUtils.GetSeconds(System.DateTime.Now).ToString());
    }

    public void NotifyPositionSync()
    {
        SavePrefData(lastPositionSyncTimeKey, SUtils.GetSeconds(System.DateTime.Now).ToString());
    }

    public void NavigateToStorePage()
    {
        RoutingUtils.RequestRate();
    }

    public void NavigateToFacebookPage()
    {
        RoutingUtils.RequestFacebook();
    }

    public void ShowBanner()
    {
        AppodealUtils.ShowBanner();
    }

    public void ShowInterstitial(AppodealAds.Unity.Common.IInterstitialAdListener listener)
    {
        AppodealUtils.ShowInterstitial(listener);
    }

    public void ShowRewardedVideo(AppodealAds.Unity.Common.IRewardedVideoAdListener listener)
    {
        AppodealUtils.ShowRewardedVideo(listener);
    }

    public void ChangeAdsMode(int newMode)
    {
        AppodealUtils.ChangeAdsMode(newMode);
    }

    public bool GetInterstitialLoaded()
    {
        // Asks the Appodeal API directly whether an ad is cached, instead of going through
        // AppodealUtils.
        return AppodealAds.Unity.Api.Appodeal.isLoaded(Appodeal.INTERSTITIAL);
    }

    public bool GetRewardedLoaded()
    {
        return AppodealAds.Unity.Api.Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
    }

    public void FireRoundStartEvent(string level)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, level);
        FB.LogAppEvent("round_start");
    }

    public void FireRoundCompleteEvent(string level, string currency, int score)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, level, currency, score);

        // The Facebook parameters copy the GameAnalytics arguments under matching names.
        var fbdict = new System.Collections.Generic.Dictionary<string, object>();
        fbdict["level"] = level;
        fbdict["score"] = score;
        fbdict["currency"] = currency;

        FB.LogAppEvent("round_end", null, fbdict);
    }

    public void FireRoundLooseEvent(string level, string reason, int score)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, level, reason, score);

        var fbdict = new System.Collections.Generic.Dictionary<string, object>();
        fbdict["level"] = level;
        fbdict["reason"] = reason;
        fbdict["score"] = score;

        FB.LogAppEvent("round_failed", null, fbdict);
    }

    public void FireSingleEvent(string singleEvent)
    {
        GameAnalytics.NewDesignEvent(singleEvent);
        FB.LogAppEvent(singleEvent);
    }

    /// <summary>
    /// Logs only to Facebook. It uses the same "round_failed" event name as FireRoundLooseEvent,
    /// but its parameters are a round number and a score string rather than a level.
    /// </summary>
    public void FireFBRoundFailEvent(int round, string score, string reason)
    {
        var fbdict = new System.Collections.Generic.Dictionary<string, object>();
        fbdict["round"] = round;
        fbdict["score"] = score;
        fbdict["reason"] = reason;

        FB.LogAppEvent("round_failed", null, fbdict);
    }

    public void FireFBRoundWinEvent(int round, string score)
    {
        var fbdict = new System.Collections.Generic.Dictionary<string, object>();
        fbdict["round"] = round;
        fbdict["score"] = score;

        FB.LogAppEvent("round_win", null, fbdict);
    }

    public void FireFBMultiplierClickedEvent(int currency, int multiplier)
    {
        var fbdict = new System.Collections.Generic.Dictionary<string, object>();
        fbdict["currency"] = currency;
        fbdict["multiplier"] = multiplier;

        FB.LogAppEvent("multiplier_clicked", null, fbdict);
    }

    public void FireSingleEvent(string singleEvent, float eventValue)
    {
        GameAnalytics.NewDesignEvent(singleEvent, eventValue);
        // The float is passed to Facebook as the event's value to sum.
        FB.LogAppEvent(singleEvent, eventValue);
    }

    public void FireResourceEvent(GameAnalyticsSDK.GAResourceFlowType action, string currency, float amount,
        string itemType, string itemId)
    {
        GameAnalytics.NewResourceEvent(action, currency, amount, itemType, itemId);

        var fbdict = new System.Collections.Generic.Dictionary<string, object>();
        fbdict["action"] = action;
        fbdict["currency"] = currency;
        fbdict["amount"] = amount;
        fbdict["itemType"] = itemType;
        fbdict["itemId"] = itemId;

        // The Facebook event is named after the flow type's enum name, and the action is also sent
        // as a parameter.
        FB.LogAppEvent(action.ToString(), null, fbdict);
    }

    public void FireErrorEvent(string errorEvent)
    {
        // Always logged with Error severity; the error text itself becomes the Facebook event
        // name.
        GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, errorEvent);
        FB.LogAppEvent(errorEvent);
    }
}
}
