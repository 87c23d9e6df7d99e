/*
 * Reads the current Unix time in seconds or milliseconds, turns Unix seconds into a local
 * DateTime, and formats a second count as hours:minutes:seconds.
 */
using System;

public static class TimeUtils
{
    public static long GetCurrentUTSeconds()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public static long GetCurrentUTCMilliSeconds()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    public static DateTime ConvertUTCSecondToDateTime(long utcSeconds)
    {
        return DateTimeOffset.FromUnixTimeSeconds(utcSeconds).LocalDateTime;
    }

    public static string GetTimeFormat(float seconds)
    {
        TimeSpan span = TimeSpan.FromSeconds(seconds);
        // Hours are total hours, so they can pass 24: 90061 seconds gives "25:01:01".
        return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)span.TotalHours, span.Minutes, span.Seconds);
    }
}
