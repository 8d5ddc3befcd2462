/*
 * Serves WorldConfig rows from Table/WorldConfig.txt through a lazily filled cache keyed by ID.
 * The first static call runs InitDictionary, which converts each JSON row from ReadTable.Read with
 * JsonUtility and passes it to AddParam. AddParam keeps the object, its JSON text and a list entry
 * in step. GetParam returns the shared object, while GetNewParam parses the stored text again for
 * an independent copy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Each public field is set from the JSON key of the same name. String cells arrive quoted and
/// escaped by AppendJson, and columns absent from the table leave their field at its default.
/// </summary>
[Serializable]
public class WorldConfig
{
    public int ID;
    public string Name;
    public string Des;
    public string Image;
    public string BackGround;
    public int UnlockRepute;
    public string MapBackGround;
    public string mainColor;
}

public class WorldConfigDictionary : Singleton<WorldConfigDictionary>
{
    //表列表
    private List<WorldConfig> ParamList = new List<WorldConfig>();
    //表内容
    private Dictionary<int, WorldConfig> Table = new Dictionary<int, WorldConfig>();
    private Dictionary<int, string> TableStr = new Dictionary<int, string>();
    //是否已经初始化
    private static bool isInit = false;

    /// <summary>
    /// Use this when the caller will change the result, so the cached row stays as loaded.
    /// </summary>
    public static WorldConfig GetNewParam( int key){
        if (!isInit)
            Singleton<WorldConfigDictionary>.Instance.InitDictionary();

        return Singleton<WorldConfigDictionary>.Instance._GetNewParam(key);
    }
    //传入key，获得唯一单式
    public static WorldConfig GetParam(int key)
    {
        if(!isInit)
            Singleton<WorldConfigDictionary>.Instance.InitDictionary();

        return Singleton<WorldConfigDictionary>.Instance._GetParam(key);
    }

    //初始化哈希表
    public void InitDictionary()
    {
        // 清空存储
        Table.Clear();
        TableStr.Clear();
		ParamList.Clear();
        string[] rawValues = ReadTable.Read(string.Format("Table/WorldConfig.txt"));
        for (int i = 0; i < rawValues.Length; i++)
        {
            if (!string.IsNullOrEmpty(rawValues[i]))
            {
                try
                {
                    // 创建新实例
                    WorldConfig value = JsonUtility.FromJson<WorldConfig>(rawValues[i]);
                    // The ID read from the row's JSON becomes the key; no other field is checked.
                    AddParam(rawValues[i],value.ID, value);
                }
                catch
                {
                    Debug.LogError(rawValues[i]);
                }
            }
        }
        isInit = true;
    }

    //添加条目
    private void AddParam(string str,int key, WorldConfig value)
    {
        // Later rows with an ID already in use are logged and discarded.
        if (Table.ContainsKey(key))
        {
            Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
            return;
        }

        Table.Add(key, value);
        TableStr.Add(key, str);
		ParamList.Add(value);
    }

	private WorldConfig _GetNewParam( int key){
		if(TableStr.ContainsKey(key)){
			return JsonUtility.FromJson<WorldConfig>(TableStr[key]);
		}
		Debug.LogError(string.Format("不存在的key:{0}",key));
		return null;
	}

    //查询条目
    private WorldConfig _GetParam(int key)
    {
        if (Table.ContainsKey(key))
        {
            return Table[key];
        }
        // Absent keys are logged and return null; no reload is attempted.
        Debug.LogError(string.Format("不存在的key:{0}",key));
        return null;
    }

    //查询所有条目
    private WorldConfig[] _GetParamAll()
    {
        // Gathers the cached objects in the dictionary's enumeration order.
        WorldConfig[] val = new WorldConfig[Table.Count];

        int i = 0;
        foreach ( KeyValuePair<int,WorldConfig> value in Table)
        {
            val[i] = value.Value;
            i++;
        }
        return val;
    }
    //查询所有条目
    public static WorldConfig[] GetParamAll()
    {
        if (!isInit)
            Singleton<WorldConfigDictionary>.Instance.InitDictionary();

        return Singleton<WorldConfigDictionary>.Instance._GetParamAll();
    }

    public static List<WorldConfig> GetParamList()
    {
        if (!isInit)
            Singleton<WorldConfigDictionary>.Instance.InitDictionary();

		// Returns ParamList itself, not a copy.
		return Singleton<WorldConfigDictionary>.Instance.ParamList;
    }
}
