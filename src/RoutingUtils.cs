/*
 * Opens the rate page and the social page URLs from TalritixAppConfig.
 */
using UnityEngine;

public static class RoutingUtils
{
    public static void RequestRate()
    {
        Application.OpenURL(TalritixAppConfig.RATE_URL);
    }

    public static void RequestFacebook()
    {
        Application.OpenURL(TalritixAppConfig.FB_URL);
    }
}
