using UnityEngine;

/// <summary>
/// One component per T. Instance returns the object already in the scene (GameManager is placed
/// there with its fields set) or builds a new root object carrying T on first use. Static fields
/// are separate for each T, so every manager has its own instance and isInit flag.
/// </summary>
public class SingletonComponent<T> : MonoBehaviour where T : Component
{
    private static T _instance;

    /// <summary>
    /// Set by the constructor, which runs inside AddComponent before Awake, so code reached from
    /// T's own Awake gets this component instead of building a second one.
    /// </summary>
    public SingletonComponent()
    {
        if (_instance == null)
        {
            _instance = (object)this as T;
        }
    }

    public static T Instance
    {
        get
        {
            // Unity's overloaded == treats a destroyed component as null, so it is looked up or
            // rebuilt here.
            if (_instance == null)
            {
                _instance = (T)FindObjectOfType(typeof(T));
                if (_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    _instance = go.AddComponent<T>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Lazy-load flag owned by the subclass (LocalizationManager loads its table on first use).
    /// </summary>
    public static bool isInit { get; set; }
}
