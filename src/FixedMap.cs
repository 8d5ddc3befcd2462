/*
 * Defines FixedMap, a row with an ID, a Tag and a list of Layer entries, and FixedMapDictionary,
 * which loads Table/FixedMap.txt on first use into ID-keyed caches. Every public static method
 * checks isInit before delegating to an instance method on the singleton, so the file is read once
 * unless InitDictionary is called again.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class FixedMap
{
	/// <summary>
	///　
	/// </summary>
	public int ID;

	public string Tag;

	/// <summary>
	/// Filled by JsonUtility, so Layer must be a serializable type for this list to receive its
	/// entries.
	/// </summary>
	public List<Layer> LayerGroup;
}

public class FixedMapDictionary : Singleton<FixedMapDictionary>
{
    List<FixedMap> ParamList = new List<FixedMap>();
    Dictionary<int, FixedMap> Table = new Dictionary<int, FixedMap>();
    Dictionary<int, string> TableStr = new Dictionary<int, string>();
    static bool isInit = false;
    public FixedMapDictionary() { }
    /// <summary>
    /// id
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    public static FixedMap GetNewParam(int key)
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance._GetNewParam(key);
    }
    /// <summary>
    /// id
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    public static FixedMap GetParam(int key)
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance._GetParam(key);
    }
	/// <summary>
	/// 初始化字典 按ID
	/// </summary>
	public void InitDictionary()
	{
		Table.Clear();
		TableStr.Clear();
		ParamList.Clear();
		//给定表地址
		string[] read_table = ReadTable.Read(string.Format("Table/FixedMap.txt"));
		//解析
		foreach (string text in read_table)
		{
			// Only null or empty lines are skipped; a line of only spaces goes to the parser and,
			// if that fails, is logged by the catch below.
			if (string.IsNullOrEmpty(text))
            {
                continue;
            }
            try
            {
                // The local named str holds the parsed FixedMap while text holds the raw line, and
                // both go to AddParam.
                FixedMap str = UnityEngine.JsonUtility.FromJson<FixedMap>(text);
			    AddParam(text, str.ID, str);
            }
            catch
            {
                UnityEngine.Debug.LogError(text);
            }
		}
		isInit = true;
	}
    /// <summary>
    /// 添加对应的Json
    /// </summary>
    /// <param name="str">Json</param>
    /// <param name="key">返回的Key</param>
    /// <param name="value">返回的value</param>
    void AddParam(string str, int key, FixedMap value)
    {
        if (Table.ContainsKey(key))
        {
            UnityEngine.Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
        }
        else
        {
            // Table, TableStr and ParamList grow together here, keeping ParamList.Count equal to
            // Table.Count after loading.
            Table.Add(key, value);
            TableStr.Add(key, str);
            ParamList.Add(value);
        }
    }
    /// <summary>
    /// 获取获取获取
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    FixedMap _GetNewParam(int key)
	{
		// Looks up TableStr rather than Table; both hold the same keys, so the result differs only
		// in being a new object.
		if (TableStr.ContainsKey(key))
		{
			return UnityEngine.JsonUtility.FromJson<FixedMap>(TableStr[key]);
		}

		UnityEngine.Debug.LogError(string.Format("不存在的key:{0}", key));
		return null;
	}
    /// <summary>
    /// 获取获取获取 老的
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    FixedMap _GetParam(int key)
    {
        if (Table.ContainsKey(key))
        {
            // Returns the cached FixedMap; its LayerGroup list is shared too, so editing it
            // changes the map for every later caller.
            return Table[key];
        }

        UnityEngine.Debug.LogError(string.Format("不存在的key:{0}", key));
        return null;
    }
    /// <summary>
    /// 获取全部
    /// </summary>
    /// <returns></returns>
    FixedMap[] _GetParamAll()
    {
        FixedMap[] array = new FixedMap[Table.Count];
        int i = 0;
        foreach (var item in Table)
        {
            array[i] = item.Value;
            i++;
        }
        return array;
    }
    public static FixedMap[] GetParamAll()
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance._GetParamAll();
    }
    public static List<FixedMap> GetParamList()
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        // Exposes the loaded list directly, holding accepted rows in file order.
        return Instance.ParamList;
    }
}
