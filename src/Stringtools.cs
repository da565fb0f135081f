/*
 * Float extension methods that format a duration given in seconds.
 */
using UnityEngine;

public static class StringTools
{
    public static string GetStringForTiming(this float time)
    {
        System.TimeSpan t = System.TimeSpan.FromSeconds(time);
        // Hours are dropped, and milliseconds show up to three digits; for example, 75.5 gives
        // 01':15":500.
        return string.Format("{0:D2}':{1:D2}\":{2:D2}", t.Minutes, t.Seconds, t.Milliseconds);
    }

    public static string GetStringForSecondTiming(this float time)
    {
        System.TimeSpan t = System.TimeSpan.FromSeconds(time);
        // Minutes are dropped; for example, 65.25 gives 5":250.
        return string.Format("{0:D1}\":{1:D2}", t.Seconds, t.Milliseconds);
    }
}
