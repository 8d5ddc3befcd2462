/*
 * Caches visual effect prefabs from Resources under Prefab/VFX by name and spawns copies of them.
 * PreLoadAllVfxPrefab fills the shared static map once with every prefab in that folder. On a
 * miss, CreateEffect and CreateEffectAndReturnEffect load the single prefab by path and store it
 * under the entry they were given; otherwise they read it from that map. Both create methods then
 * instantiate the prefab, pin ground effects to a fixed height, keep the prefab's name and hand
 * the instance to the callback.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 特效管理类
/// </summary>
public static class EffectManager
{
    //已预载
    static bool isFirstLoad = false;

    //加载特效数据,目前记载为所有Warrior使用到的特效总和
    static Dictionary<string, GameObject> effectMap = new Dictionary<string, GameObject>();

    static GameObject GetEffectPrefab(string entry)
    {
        GameObject result = null;
        effectMap.TryGetValue(entry, out result);
        return result;
    }

    static void AddEffectPrefab(string entry, GameObject objEffect)
    {
        // First entry wins: a later add for the same key leaves the stored prefab in place.
        if (effectMap.ContainsKey(entry))
        {
            return;
        }

        effectMap[entry] = objEffect;
    }

    static void Clear()
    {
        effectMap.Clear();
    }

    public static void PreLoadAllVfxPrefab()
    {
        if (!isFirstLoad)
        {
            //所有需要预加载的key
            Utils_Time.AddTimeSpan("LoadAllPrefab");
            // Keys come from asset names, so two prefabs with the same name in different
            // subfolders share one entry, and only the first one returned is kept.
            Object[] effs = Resources.LoadAll("Prefab/VFX", typeof(GameObject));
            foreach(var go in effs)
            {
                if(!effectMap.ContainsKey(go.name))
                {
                    //把loadall到的prefab 添加到 effectmap列表里
                    //当 EffectManager.CreateEffect（）的时候就会判断当前值是否为null  不为null就直接从缓存取出  不需要每次再进行加载了
                    AddEffectPrefab(go.name ,go as GameObject);
                }
            }
            Utils_Time.AddTimeSpan("LoadAllPrefab");

            // Set only after the loop, so every later call returns at once without touching
            // Resources.
            isFirstLoad = true;
        }
    }

    public static void CreateEffect(string entry, Vector3 pos, Quaternion rot, Transform parent = null, System.Action<GameObject> onCreated = null)
    {
        // An empty entry, a null entry and the literal strings null and None do nothing at all,
        // not even the callback.
        if (!string.IsNullOrEmpty(entry) && entry != "null" && entry != "None")
        {
            GameObject objPrefab = GetEffectPrefab(entry);
            if (objPrefab == null)
            {
                string effPath = "Prefab/VFX/" + entry;
                objPrefab = Resources.Load(effPath) as GameObject;

                AddEffectPrefab(entry, objPrefab);
            }
            if (objPrefab != null)
            {
                //AB资源加载时原始特效名称会被添加"(Clone)"，这一步的目的是保证原始特效名称和预加载特效名称一致
                string name = objPrefab.name;
                
                //所有在地面上的特效贴近地面
                if (name.Contains("OnGround"))
                {
                    // Only y changes, and the value is a world height: a request at (3, 0, 5)
                    // spawns at (3, -1.1, 5) whatever the parent.
                    pos.y = -1.1f;
                }

                // The rot argument turns the prefab's own rotation, so identity keeps it as made.
                objPrefab = GameObject.Instantiate(objPrefab, pos, rot * objPrefab.transform.rotation, parent);
                objPrefab.name = name;
            }

            // Runs whenever the entry passed the guard, so if no prefab was found the callback
            // receives null.
            if (null != onCreated)
            {
                onCreated(objPrefab);
            }
        }
    }

    /// <summary>
    /// Creates the effect and return effect.
    /// </summary>
    /// <returns>The effect and return effect.</returns>
    /// <param name="entry">Entry.</param>
    /// <param name="pos">Position.</param>
    /// <param name="rot">Rot.</param>
    /// <param name="parent">Parent.</param>
    /// <param name="onCreated">On created.</param>
    public static GameObject CreateEffectAndReturnEffect(string entry, Vector3 pos, Quaternion rot, Transform parent = null, System.Action<GameObject> onCreated = null)
    {
        if (!string.IsNullOrEmpty(entry) && entry != "null" && entry != "None")
        {
            GameObject objPrefab = GetEffectPrefab(entry);

            if (objPrefab == null)
            {
                string effPath = "Prefab/VFX/" + entry;
                objPrefab = Resources.Load(effPath) as GameObject;
                AddEffectPrefab(entry, objPrefab);
            }
            if (objPrefab != null)
            {
                //AB资源加载时原始特效名称会被添加"(Clone)"，这一步的目的是保证原始特效名称和预加载特效名称一致
                string name = objPrefab.name;

                //所有在地面上的特效贴近地面
                if (name.Contains("OnGround"))
                {
                    pos.y = -1.1f;
                }

                objPrefab = GameObject.Instantiate(objPrefab, pos, rot * objPrefab.transform.rotation, parent);
                objPrefab.name = name;
            }

            if (null != onCreated)
            {
                onCreated(objPrefab);
            }


            // Returns the new instance, or null when no prefab exists for the entry; rejected
            // entries also return null below.
            return objPrefab;
        }

        return null;
    }

}
