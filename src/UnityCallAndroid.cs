using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton bridge that forwards calls to the current Android activity and relays host messages
/// back as an event.
/// </summary>
public class UnityCallAndroid : MonoBehaviour
{
	static AndroidJavaClass jc;
	static AndroidJavaObject jo;
	public static UnityEngine.Events.UnityAction<string> AndroidCallUnityEvent;

	static UnityCallAndroid _instance;
	/// <summary>
	/// 获取该类的单例
	/// </summary>
	/// <returns></returns>
	public static UnityCallAndroid Instance()
	{
		// The first call creates a GameObject named to match the component, so the host can
		// address callbacks to it, and caches the activity object.
		if (_instance == null)
		{
            GameObject go = new GameObject();
            go.name = "UnityCallAndroid";
            _instance = go.AddComponent<UnityCallAndroid>();
           
			//获取当前的 Activity 对象
			jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			//jo 即为当前Android主类的 对象，可以调用该类下所有方法
			jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		}
		return _instance;
	}

	/// <summary>
	/// Unity调用 Android 方法
	/// </summary>
	public void CallAndroid(string methodName)
	{
		// Every overload needs Instance() to have run first; otherwise jo is null.
		jo.Call(methodName);
	}

	/// <summary>
	/// Unity调用 Android 方法 ， 并传输进去一个 值
	/// </summary>
	public void CallAndroid(string methodName, string value1)
	{
		jo.Call(methodName, value1);
	}

	/// <summary>
	/// Unity调用 Android 方法，并传递进去 2个值
	/// </summary>
	public void CallAndroid(string methodName, string value1, string value2)
	{
		jo.Call(methodName, value1, value2);
	}

	/// <summary>
	/// Unity调用 Android 方法，并传递进去 3个值
	/// </summary>
	public void CallAndroid(string methodName, string value1, string value2, string value3)
	{
		jo.Call(methodName, value1, value2, value3);
	}


	/// <summary>
	/// Unity调用 Android 方法，并获得 返回类型值
	/// </summary>
	public ReturnType CallAndroid<ReturnType>(string methodName)
	{
		return jo.Call<ReturnType>(methodName);
	}

    /// <summary>
    /// Invoked by name from the host; messages are dropped when nobody listens.
    /// </summary>
    void CallBack(string msg)
    {
		if(AndroidCallUnityEvent != null)
        {
			AndroidCallUnityEvent(msg);
		}
    }
}
