using UnityEngine;

/// <summary>
/// PlayerPrefs and AudioSource helpers behind the Talritix facade and AppodealUtils.
/// </summary>
public static class SettingsUtils
{
    public static void SaveToPref(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static void SaveToPref(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static string GetStringFromPrefs(string key)
    {
        return PlayerPrefs.GetString(key, "");
    }

    public static int GetIntFromPrefs(string key)
    {
        return PlayerPrefs.GetInt(key, 0);
    }

    /// <summary>
    /// Stored as JSON in a string pref.
    /// </summary>
    public static void Save<T>(string key, T value) where T : SecureData
    {
        PlayerPrefs.SetString(key, JsonUtility.ToJson(value));
    }

    /// <summary>
    /// Returns defaultValue when nothing is stored under the key.
    /// </summary>
    public static T Load<T>(string key, T defaultValue) where T : SecureData
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return defaultValue;
        }

        return JsonUtility.FromJson<T>(PlayerPrefs.GetString(key));
    }

    /// <summary>
    /// Returns true when sound is on after the flip.
    /// </summary>
    public static bool ToggleSound(AudioSource audioSource)
    {
        audioSource.mute = !audioSource.mute;
        return !audioSource.mute;
    }

    public static void EnableSound(AudioSource audioSource, bool enable)
    {
        audioSource.mute = !enable;
    }
}
