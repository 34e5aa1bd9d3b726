// Stand-in for the GameAnalytics SDK, which can't be had here: every event is printed with its parameters.
using System;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Start,
        Complete,
        Fail
    }

    public enum GAResourceFlowType
    {
        Source,
        Sink
    }

    public enum GAErrorSeverity
    {
        Error
    }

    public static class GameAnalytics
    {
        /// <summary>
        /// Only writes a line to the console, unlike the GameAnalytics SDK, which starts a session;
        /// the event methods below likewise print rather than send anything.
        /// </summary>
        public static void Initialize()
        {
            Console.WriteLine("[GameAnalytics] Initialize");
        }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01)
        {
            Console.WriteLine($"[GameAnalytics] progression {status} {progression01}");
        }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, int score)
        {
            Console.WriteLine($"[GameAnalytics] progression {status} {progression01} {progression02} score={score}");
        }

        public static void NewDesignEvent(string eventName)
        {
            Console.WriteLine($"[GameAnalytics] design {eventName}");
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Console.WriteLine($"[GameAnalytics] design {eventName} value={eventValue}");
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Console.WriteLine($"[GameAnalytics] resource {flowType} currency={currency} amount={amount} itemType={itemType} itemId={itemId}");
        }

        public static void NewErrorEvent(GAErrorSeverity severity, string message)
        {
            Console.WriteLine($"[GameAnalytics] error {severity} {message}");
        }
    }
}
