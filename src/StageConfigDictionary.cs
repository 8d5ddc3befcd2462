/*
 * Holds the StageConfig table, read from Table/StageConfig.txt the first time any static accessor
 * runs. ReadTable.Read supplies the rows as JSON and JsonUtility turns each into a StageConfig.
 * AddParam records each one by ID in Table, TableStr and ParamList together, so the three stay in
 * step. Lookups by ID share one object per key, except GetNewParam, which builds a fresh one from
 * the stored JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// JsonUtility fills these public fields from the keys AppendJson wrote, so each name must match a
/// column name in the table's third line. The int[] fields come from cells holding JSON arrays such
/// as [1,2].
/// </summary>
[Serializable]
public class StageConfig
{
    public int ID;
    public int FightPrefabCount;
    public int ShopPrefabCount;
    public int TavernPrefabCount;
    public int Event_IslandPrefabCount;
    public int Event_ShipPrefabCount;
    public int LayerCount;
    public int[] TavernLimit;
    public int[] ShopLimit;
    public int[] EventLimit;
    public int TavernAndShopCount;
    public int[] LayerCheckPointLimit;
    public int ActionPoint;
    public int[] FixedMapIDs;
}

public class StageConfigDictionary : Singleton<StageConfigDictionary>
{
    //表列表
    private List<StageConfig> ParamList = new List<StageConfig>();
    //表内容
    private Dictionary<int, StageConfig> Table = new Dictionary<int, StageConfig>();
    private Dictionary<int, string> TableStr = new Dictionary<int, string>();
    //是否已经初始化
    private static bool isInit = false;

    public static StageConfig GetNewParam( int key){
        // Each of the four static entry points repeats this check, so whichever is called first
        // triggers the load.
        if (!isInit)
            Singleton<StageConfigDictionary>.Instance.InitDictionary();

        return Singleton<StageConfigDictionary>.Instance._GetNewParam(key);
    }
    //传入key，获得唯一单式
    public static StageConfig GetParam(int key)
    {
        if(!isInit)
            Singleton<StageConfigDictionary>.Instance.InitDictionary();

        return Singleton<StageConfigDictionary>.Instance._GetParam(key);
    }

    //初始化哈希表
    public void InitDictionary()
    {
        // 清空存储
        Table.Clear();
        TableStr.Clear();
		ParamList.Clear();
        // All three stores were emptied above, so calling InitDictionary again replaces the cache
        // rather than adding to it.
        string[] rawValues = ReadTable.Read(string.Format("Table/StageConfig.txt"));
        for (int i = 0; i < rawValues.Length; i++)
        {
            if (!string.IsNullOrEmpty(rawValues[i]))
            {
                try
                {
                    // 创建新实例
                    StageConfig value = JsonUtility.FromJson<StageConfig>(rawValues[i]);
                    AddParam(rawValues[i],value.ID, value);
                }
                catch
                {
                    // Only the row text is logged; the row is not added and loading continues with
                    // the next one.
                    Debug.LogError(rawValues[i]);
                }
            }
        }
        isInit = true;
    }

    //添加条目
    private void AddParam(string str,int key, StageConfig value)
    {
        // Checked before any of the three stores is touched, so a rejected duplicate leaves them
        // all consistent.
        if (Table.ContainsKey(key))
        {
            Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
            return;
        }

        Table.Add(key, value);
        TableStr.Add(key, str);
		ParamList.Add(value);
    }

	private StageConfig _GetNewParam( int key){
		if(TableStr.ContainsKey(key)){
			return JsonUtility.FromJson<StageConfig>(TableStr[key]);
		}
		Debug.LogError(string.Format("不存在的key:{0}",key));
		return null;
	}

    //查询条目
    private StageConfig _GetParam(int key)
    {
        // A missing key is logged and yields null, so callers must check the result.
        if (Table.ContainsKey(key))
        {
            return Table[key];
        }
        Debug.LogError(string.Format("不存在的key:{0}",key));
        return null;
    }

    //查询所有条目
    private StageConfig[] _GetParamAll()
    {
        StageConfig[] val = new StageConfig[Table.Count];

        int i = 0;
        foreach ( KeyValuePair<int,StageConfig> value in Table)
        {
            val[i] = value.Value;
            i++;
        }
        return val;
    }
    //查询所有条目
    public static StageConfig[] GetParamAll()
    {
        if (!isInit)
            Singleton<StageConfigDictionary>.Instance.InitDictionary();

        return Singleton<StageConfigDictionary>.Instance._GetParamAll();
    }

    public static List<StageConfig> GetParamList()
    {
        if (!isInit)
            Singleton<StageConfigDictionary>.Instance.InitDictionary();

		// Returned by reference, in file order.
		return Singleton<StageConfigDictionary>.Instance.ParamList;
    }
}
