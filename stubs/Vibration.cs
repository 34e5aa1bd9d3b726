// Stand-in for the phone's vibrator plugin, which can't be had here: each call prints its pattern.
using System;

public static class Vibration
{
    public static void VibrateSmall()
    {
        Console.WriteLine("[Vibration] small");
    }

    public static void VibrateSmash()
    {
        Console.WriteLine("[Vibration] smash");
    }

    public static void VibrateSeries()
    {
        Console.WriteLine("[Vibration] series");
    }
}
