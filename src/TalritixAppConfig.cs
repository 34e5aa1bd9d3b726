/*
 * Static settings read by other classes: store and social URLs, the Appodeal app id, in-app
 * product ids split into consumable and non-consumable lists, and delay constants in seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TalritixAppConfig
{
    public static readonly string RATE_URL = "market://details?id=com.example.game";
    public const string FB_URL = "https://fb.me/examplestudio";

    public const string APP_ID = "YOUR_APPODEAL_APP_KEY";
    
    public static List<string> IAP_CONSUMABLES = new List<string>()
    {
        "consumable_id_1",
        "consumable_id_2",
        "consumable_id_3"
    };
    
    public static List<string> IAP_NON_CONSUMABLES = new List<string>()
    {
        "no_ads_1",
        "no_ads_2",
        "another_NON_consumable_id"
    };

    /// <summary>
    /// 3600 * 2 is 7200 seconds, two hours; the next two constants are twelve and five hours.
    /// </summary>
    public const int REWARD_DELAY_IN_SECONDS = (3600 * 2);
    public const int CHALLENGE_DELAY_IN_SECONDS = (3600 * 12);
    public const int SYNC_DELAY_IN_SECONDS = (3600 * 5);
    /// <summary>
    /// The minimum seconds AppodealUtils keeps between banners and between interstitials.
    /// </summary>
    public const int ADS_FREQUENCY_IN_SECONDS = 10;
}
