/*
 * Asks the iTunes lookup service for an app's current store version and passes the first result's
 * version string to a stored handler once the coroutine-driven request returns.
 */
using UnityEngine;
using UnityEngine.Events;

public class GetOnlineVersion {

    public static UnityAction<string> VersionHandle;

    public static void GetAppleStoreOnlineVersion(string AppID, UnityAction<string> handle)
    {
        // A single static slot, so a second request made before the first answers sends both
        // replies to the newer handler.
        VersionHandle = handle;

        Utils_Coroutine.NetWork_RunCoroutine(Utils_NetWork.IGetData("https://itunes.apple.com/lookup?id="+ AppID, AnalyzeAppleStoreOnlineVersion));
    }

    public static void AnalyzeAppleStoreOnlineVersion(string msg)
    {
        string ver = string.Empty;

        appstoreInfo info = JsonUtility.FromJson<appstoreInfo>(msg);
        if (info.resultCount > 0)
        {
            ver = info.results[0].version;

            if (VersionHandle != null)
            {
                VersionHandle(ver);
            }
        }
        
    }
}

[System.Serializable]
public class appstoreInfo
{
    public int resultCount;
    public appstoreInfoElement[] results;
}

[System.Serializable]
public class appstoreInfoElement
{
    public string version;
}
