/*
 * Serializable player progress and settings, with twelve skin-unlock flags and a level that starts
 * at 1.
 */
using System;

[Serializable]
public class UserData : SecureData
{
    public static string USER_DATA_KEY = "USER_DATA";

    public int orbs;

    public int bestScore;

    public int skinIndex;

    public int roundNumber;

    public int level = 1;

    public bool[] openedSkins = new bool[12];
    public bool canVibrate = true;

}
