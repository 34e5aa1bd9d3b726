// Stand-in for the Appodeal ads SDK, which can't be had here: ads print what is shown, and a
// rewarded video or interstitial plays at once, its listener hearing it when the callbacks are set.
using System;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int BANNER = 2;
        public const int REWARDED_VIDEO = 4;
        public const int BANNER_BOTTOM = 8;

        private static int _initialized;
        private static int _switchedOff;
        private static int _playing;

        public static void initialize(string appKey, int adTypes)
        {
            Console.WriteLine($"[Appodeal] initialize {appKey} {Name(adTypes)}");
            _initialized |= adTypes;
        }

        public static bool isLoaded(int adType)
        {
            return (_initialized & adType) == adType && (_switchedOff & adType) == 0;
        }

        public static void show(int adType)
        {
            Console.WriteLine($"[Appodeal] show {Name(adType)}");
            if (adType == INTERSTITIAL || adType == REWARDED_VIDEO)
            {
                _playing = adType;
            }
        }

        public static void hide(int adType)
        {
            Console.WriteLine($"[Appodeal] hide {Name(adType)}");
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            if (_playing != INTERSTITIAL)
            {
                return;
            }

            _playing = 0;
            listener.onInterstitialShown();
            listener.onInterstitialClosed();
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            if (_playing != REWARDED_VIDEO)
            {
                return;
            }

            _playing = 0;
            listener.onRewardedVideoShown();
            // No reward is configured for the stand-in.
            listener.onRewardedVideoFinished(0, "");
            listener.onRewardedVideoClosed(true);
        }

        /// <summary>
        /// The stand-in's test switch, not part of the SDK: turns "loaded" off or back on for the
        /// given ad types.
        /// </summary>
        public static void SetLoaded(int adType, bool loaded)
        {
            _switchedOff = loaded ? _switchedOff & ~adType : _switchedOff | adType;
        }

        private static string Name(int adTypes)
        {
            string name = "";
            if ((adTypes & INTERSTITIAL) != 0) name += " interstitial";
            if ((adTypes & BANNER) != 0) name += " banner";
            if ((adTypes & REWARDED_VIDEO) != 0) name += " rewarded_video";
            if ((adTypes & BANNER_BOTTOM) != 0) name += " banner_bottom";
            return name.Trim();
        }
    }
}

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoShown();
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
    }

    public interface IInterstitialAdListener
    {
        void onInterstitialShown();
        void onInterstitialClosed();
    }

    public interface INonSkippableVideoAdListener
    {
    }
}
