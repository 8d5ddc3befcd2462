/*
 * Provides Skin rows from Table/Skin.txt, parsed lazily on first access and cached by ID.
 * InitDictionary deserializes each JSON row from ReadTable.Read, and AddParam stores the object,
 * its source JSON and a file-order list entry together. GetParam, GetParamAll and GetParamList
 * expose the cached objects themselves. GetNewParam re-parses the saved JSON so the caller gets an
 * object of its own.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Public field names must equal the column names in the table's third line, since JsonUtility
/// matches JSON keys to fields by name; a skipped cell leaves its field at the default.
/// </summary>
[Serializable]
public class Skin
{
    public int ID;
    public int HeroID;
    public string HeroAbilityNameKey;
    public string HeroDesKey;
    public int CharacherID;
    public int maxHealth;
    public int HealthFloat;
    public int StartAmmo;
    public int StartCoins;
    public int[] Cards;
    /// <summary>
    /// The cell text is inserted unquoted by AppendJson, so it must already be JSON that fits this
    /// array.
    /// </summary>
    public EventActionTree[] StartEvent;
}

public class SkinDictionary : Singleton<SkinDictionary>
{
    //表列表
    private List<Skin> ParamList = new List<Skin>();
    //表内容
    private Dictionary<int, Skin> Table = new Dictionary<int, Skin>();
    private Dictionary<int, string> TableStr = new Dictionary<int, string>();
    //是否已经初始化
    private static bool isInit = false;

    public static Skin GetNewParam( int key){
        if (!isInit)
            Singleton<SkinDictionary>.Instance.InitDictionary();

        return Singleton<SkinDictionary>.Instance._GetNewParam(key);
    }
    //传入key，获得唯一单式
    public static Skin GetParam(int key)
    {
        if(!isInit)
            Singleton<SkinDictionary>.Instance.InitDictionary();

        return Singleton<SkinDictionary>.Instance._GetParam(key);
    }

    //初始化哈希表
    public void InitDictionary()
    {
        // 清空存储
        Table.Clear();
        TableStr.Clear();
		ParamList.Clear();
        string[] rawValues = ReadTable.Read(string.Format("Table/Skin.txt"));
        for (int i = 0; i < rawValues.Length; i++)
        {
            if (!string.IsNullOrEmpty(rawValues[i]))
            {
                try
                {
                    // 创建新实例
                    Skin value = JsonUtility.FromJson<Skin>(rawValues[i]);
                    AddParam(rawValues[i],value.ID, value);
                }
                catch
                {
                    Debug.LogError(rawValues[i]);
                }
            }
        }
        // Set even if every row failed, so a broken file is not read again on the next call.
        isInit = true;
    }

    //添加条目
    private void AddParam(string str,int key, Skin value)
    {
        if (Table.ContainsKey(key))
        {
            Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
            return;
        }

        Table.Add(key, value);
        TableStr.Add(key, str);
		ParamList.Add(value);
    }

	/// <summary>
	/// Re-parses the saved JSON on each call, so two calls with the same key return two separate
	/// objects.
	/// </summary>
	private Skin _GetNewParam( int key){
		if(TableStr.ContainsKey(key)){
			return JsonUtility.FromJson<Skin>(TableStr[key]);
		}
		Debug.LogError(string.Format("不存在的key:{0}",key));
		return null;
	}

    //查询条目
    private Skin _GetParam(int key)
    {
        if (Table.ContainsKey(key))
        {
            return Table[key];
        }
        Debug.LogError(string.Format("不存在的key:{0}",key));
        return null;
    }

    //查询所有条目
    private Skin[] _GetParamAll()
    {
        // The array size is the number of distinct IDs, not the row count, since duplicates never
        // enter Table.
        Skin[] val = new Skin[Table.Count];

        int i = 0;
        foreach ( KeyValuePair<int,Skin> value in Table)
        {
            val[i] = value.Value;
            i++;
        }
        return val;
    }
    //查询所有条目
    public static Skin[] GetParamAll()
    {
        if (!isInit)
            Singleton<SkinDictionary>.Instance.InitDictionary();

        return Singleton<SkinDictionary>.Instance._GetParamAll();
    }

    public static List<Skin> GetParamList()
    {
        if (!isInit)
            Singleton<SkinDictionary>.Instance.InitDictionary();

		return Singleton<SkinDictionary>.Instance.ParamList;
    }
}
