/*
 * Caches prefabs loaded from Resources and builds scene instances from them. One dictionary keys
 * general prefabs by their path and loads each on first request. A second dictionary holds every
 * map prefab of the current world and is refilled whenever a lookup misses. Cards come from a pool
 * built in Awake, whose get and release callbacks move each card between its user and a holder
 * object.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabManager : SingletonComponent<PrefabManager>
{
    private Dictionary<string, GameObject> prefabDictionart;

    private Dictionary<string, GameObject> mapDictionart;
    //对象池
    public PrefabPool CardPrefabPool;
    private static GameObject prefabCollecter;

    void Awake()
    {
        prefabDictionart = new Dictionary<string, GameObject>();
        mapDictionart = new Dictionary<string, GameObject>();

        // An empty scene object that released cards are parented to; it is created in Awake and
        // kept in a static field.
        prefabCollecter = new GameObject();

        CardPrefabPool = new PrefabPool(Resources.Load("Prefab/ViewElement/Card") as GameObject, OnGetCard, OnReleaseCard);
    }


    public void InitMapPrefabDictionart()
    {
        mapDictionart.Clear();

        Object[] allMap = null;
        // Only worlds 1 to 3 load anything; any other value leaves allMap null, and the loop below
        // throws.
        switch (Global.World)
        {
            case 1:
                allMap = Resources.LoadAll(Global.World1Path);
                break;
            case 2:
                allMap = Resources.LoadAll(Global.World2Path);
                break;
            case 3:
                allMap = Resources.LoadAll(Global.World3Path);
                break;
        }

        for (int i = 0; i < allMap.Length; i++)
        {
            GameObject prefab = allMap[i] as GameObject;
            // Add throws on a repeated name, so two assets with the same name under one world path
            // cannot both be kept.
            mapDictionart.Add(allMap[i].name, prefab);
        }
    }

    /// <summary>
    /// On a miss the dictionary is reloaded for the current world and the name looked up again;
    /// null only when that world has no such map.
    /// </summary>
    public GameObject GetMapPrefab(string path)
    {
        GameObject mapPrefab = null;
        if (mapDictionart.ContainsKey(path))
        {
            mapPrefab = mapDictionart[path];
        }
        else
        {
            InitMapPrefabDictionart();
            mapDictionart.TryGetValue(path, out mapPrefab);
        }
        return mapPrefab;
    }

    //仅获取预制体
    public GameObject GetPrefab(string path)
    {
        GameObject goPrefab = null;
        if (prefabDictionart.ContainsKey(path))
        {
            goPrefab = prefabDictionart[path];
        }
        else
        {
            // A failed load stores null under the path, so later calls return null at once without
            // trying Resources again.
            goPrefab = Resources.Load(path) as GameObject;
            prefabDictionart.Add(path, goPrefab);
        }
        return goPrefab;
    }

    //获取预制体并初始化
    public GameObject GetPrefabIns(string path, Vector3 position, Vector3 scale, Transform parent = null)
    {
        GameObject goPrefab = null;
        if (prefabDictionart.ContainsKey(path))
        {
            goPrefab = prefabDictionart[path];
        }
        else
        {
            goPrefab = Resources.Load(path) as GameObject;
            prefabDictionart.Add(path, goPrefab);
        }

        if (goPrefab != null)
        {
            GameObject instance = GameObject.Instantiate(goPrefab);
            // SetParent keeps the world position, and then the local position and scale overwrite
            // it, so the values end up relative to the parent, or to the world when parent is
            // null.
            instance.transform.SetParent(parent);
            instance.transform.localPosition = position;
            instance.transform.localScale = scale;

            return instance;
        }

        // Reached only when no prefab was found, so this returns null.
        return goPrefab;
    }

    //对象池方法
    /// <summary>
    /// 每次对象池生成新对象时调用的方法
    /// </summary>
    /// <param name="gb">Gb.</param>
    static void OnGetCard(GameObject gb)
    {
        gb.transform.SetParent(null);

        gb.transform.position = new Vector3(1000, 1000, 1000);

        CardView cv = gb.GetComponent<CardView>();
        if(cv == null)
        {
            gb.AddComponent<CardView>();
        }
    }

    /// <summary>
    /// 对象池释放对象时调用的方法
    /// </summary>
    /// <param name="gb">Gb.</param>
    static void OnReleaseCard(GameObject gb)
    {
        gb.transform.SetParent(prefabCollecter.transform);

        gb.transform.position = new Vector3(1000, 1000, 1000);

        CardView cv = gb.GetComponent<CardView>();

        // Every pooled card must carry an Animator, or this line throws.
        gb.GetComponent<Animator>().SetTrigger("UnSelected");

        if (cv != null)
        {
            cv.OnRelease();
        }
    }

    public CardView GetCardPrefab(BattleCardModel bcm, Vector3 position, Vector3 scale, Transform parent)
    {
        GameObject go = CardPrefabPool.Get();

        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        go.transform.localScale = scale;
        // A pooled card keeps the transform it had when it was released, so rotation and size are
        // reset here: every card comes out at 240 by 330 with no rotation.
        go.transform.localEulerAngles = Vector3.zero;
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(240, 330);

        CardView cv = go.GetComponent<CardView>();

        cv.RefreshCard(bcm);

        return cv;
    }

    public GameObject GetCardSlotPerfab(Vector3 position, Vector3 scale, Transform parent)
    {
        // The slot, condition, item button, item set and relics getters all go through
        // GetPrefabIns with a fixed path, so they share its cache and return null when the asset
        // is missing.
        return GetPrefabIns("Prefab/ViewElement/CardSlot", position, scale, parent);
    }

    public GameObject GetConditionPrefab(Vector3 position, Vector3 scale, Transform parent)
    {
        return GetPrefabIns("Prefab/ViewElement/ConditionPrefab", position, scale, parent);
    }

    public GameObject GetItemButtonPrefab(Vector3 position, Vector3 scale, Transform parent)
    {
        return GetPrefabIns("Prefab/ViewElement/ItemButton", position, scale, parent);
    }

    public GameObject GetItemSetPrefab(Vector3 position, Vector3 scale, Transform parent)
    {
        return GetPrefabIns("Prefab/ViewElement/ItemSet", position, scale, parent);
    }

    public GameObject GetItemSetRelics(Vector3 position, Vector3 scale, Transform parent)
    {
        return GetPrefabIns("Prefab/ViewElement/Relics", position, scale, parent);
    }
}
