using System;

/// <summary>
/// Logging and Unix timestamps for the SDK.
/// </summary>
public static class SyncTimeHelper
{
    private static readonly object timestampLock = new object();

    private static long lastTimestampMs;

    public static void DebugLog(string message)
    {
        UnityEngine.Debug.Log(message);
    }

    public static void LogError(string message)
    {
        UnityEngine.Debug.LogError(message);
    }

    /// <summary>
    /// Unix milliseconds, never the same twice: when the clock has not moved since the last call,
    /// the value is one above the last one given.
    /// </summary>
    public static long GetUniqueTimestampMs()
    {
        lock (timestampLock)
        {
            lastTimestampMs = Math.Max(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), lastTimestampMs + 1);
            return lastTimestampMs;
        }
    }

    /// <summary>
    /// Unix seconds.
    /// </summary>
    public static long GetUniqueTimestamp()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
