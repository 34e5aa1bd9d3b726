/*
 * Converts a DateTime to total seconds counted from its zero tick, as a double.
 */
using System;
using System.Timers;

public static class SUtils
{
     public static double GetSeconds(DateTime date)
    {
        return TimeSpan.FromTicks(date.Ticks).TotalSeconds;
    }
}
