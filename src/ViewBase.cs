/*
 * Base class for UI view singletons. Instance finds an existing T in the scene or builds one from
 * a prefab under the "Canvas" object. Open positions the view and runs Refresh and an optional
 * callback, and Close or TryClose destroys it. Static fields exist once per closed type, so each
 * view type has its own instance, lock and isInit flag. OnDestroy clears the cached instance, so
 * the next Instance access builds the view again.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
public class ViewBase<T> : MonoBehaviour where T : Component
{
    private static object _lock = new object();
    private static T _instance;

    public static T Instance
    {
        get
        {
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));

                    // When more than one T exists, the first one found is returned as it is.
                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        return _instance;
                    }


                    if (_instance == null)
                    {
                        GameObject canvas = GameObject.Find("Canvas");
                        GameObject prefab = null;
                        // A leftover GameObject named after the type is destroyed before a new one
                        // is made from the prefab at Global.ViewPath plus the type name.
                        if (GameObject.Find("" + typeof(T)) != null)
                        {
                            Destroy(GameObject.Find("" + typeof(T)));
                        }
                        prefab = SingletonComponent<PrefabManager>.Instance.GetPrefab(Global.ViewPath + typeof(T));
                        RectTransform rt = prefab.GetComponent<RectTransform>();
                        // The prefab's anchoredPosition is kept in PrePos so that Open can place
                        // the view where the prefab was laid out.
                        PrePos = rt.anchoredPosition;

                        prefab =
                            Instantiate(prefab, PrePos, Quaternion.identity, canvas.transform);
                        prefab.name = "" + typeof(T);
                        prefab.transform.localEulerAngles = Vector3.zero;
                        prefab.transform.localScale = Vector3.one;
                        // The component is added to the new instance, which is named after the
                        // type so the lookup above can find it by name.
                        _instance = prefab.AddComponent<T>();
                    }
                }

                return _instance;
            }
        }
    }

    public static bool isInit = false;
    private static Vector3 PrePos;

    UnityAction OnInit;

    public virtual void Open(UnityAction OnInit = null)
    {
        this.OnInit = OnInit;
        GetComponent<RectTransform>().anchoredPosition = PrePos;
        // After the anchored position is restored, the z of the local position is set to 0 so the
        // view sits flat in the canvas plane.
        PrePos = gameObject.GetComponent<RectTransform>().localPosition;
        PrePos.z = 0;
        GetComponent<RectTransform>().localPosition = PrePos;

        Refresh();
        // isInit becomes true only after Refresh has run, and TryClose acts only while it is true.
        isInit = true;
        if (OnInit != null)
        {
            OnInit();
            OnInit = null;
        }
        SDKHelper.Instance.Event("OpenView", gameObject.name);
    }

    public virtual void Refresh()
    {

    }

    public virtual void Close()
    {
        isInit = false;
        Destroy(gameObject);
    }

    public static void TryClose()
    {
        if (isInit)
        {
            if (Instance.gameObject.activeSelf)
            {
                // SendMessage calls Close by name on the object's components, which reaches an
                // override in a subclass.
                Instance.gameObject.SendMessage("Close");
            }
        }
    }

    public virtual void OnDestroy()
    {
        isInit = false;
        // Clearing _instance makes the next Instance access create a new view.
        _instance = null;
    }
}
