using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public static class Utils_NetWork
{
    /// <summary>
    /// Opens the address outside the game.
    /// </summary>
    public static void JunpToURL(string url)
    {
        Application.OpenURL(url);
    }

    /// <summary>
    /// GET request whose response text would go to onReceived. No web requests are served here,
    /// so the request fails: the failure is logged and onReceived is not called.
    /// </summary>
    public static IEnumerator IGetData(string url, UnityAction<string> onReceived)
    {
        yield return null;
        Debug.Log("Network request failed (offline): " + url);
    }
}
