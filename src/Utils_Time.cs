using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Wall-clock time and small waiting coroutines. The coroutines are started by the caller with
/// StartCoroutine, so they belong to the caller's behaviour.
/// </summary>
public static class Utils_Time
{
    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    /// <summary>
    /// Open timing spans by key.
    /// </summary>
    private static Dictionary<string, TimeSpan> OpenSpans = new Dictionary<string, TimeSpan>();

    /// <summary>
    /// Time since 1970-01-01 UTC, continuous across restarts, so a saved run time can be added
    /// back to it.
    /// </summary>
    public static TimeSpan GetCurrentTime()
    {
        return DateTime.UtcNow - Epoch;
    }

    /// <summary>
    /// Profiling: the first call with a key opens a span, the second closes it and logs its length.
    /// A span that is never closed is simply left open.
    /// </summary>
    public static void AddTimeSpan(string key)
    {
        TimeSpan start;
        if (OpenSpans.TryGetValue(key, out start))
        {
            OpenSpans.Remove(key);
            Debug.Log(string.Format("{0}: {1} ms", key, (int)(GetCurrentTime() - start).TotalMilliseconds));
        }
        else
        {
            OpenSpans[key] = GetCurrentTime();
        }
    }

    /// <summary>
    /// Waits the given seconds, then calls callBack once.
    /// </summary>
    public static IEnumerator WaitTime(float seconds, UnityAction callBack)
    {
        yield return new WaitForSeconds(seconds);
        callBack();
    }

    /// <summary>
    /// Waits the given number of frames, then calls callBack once.
    /// </summary>
    public static IEnumerator WaitFrame(int frames, UnityAction callBack)
    {
        for (int i = 0; i < frames; i++)
        {
            yield return null;
        }
        callBack();
    }
}
