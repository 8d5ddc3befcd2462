/*
 * Holds the EventOptionConfig row type and its lazily filled lookup table, read from
 * Table/EventOptionConfig.txt with one JSON object per line. The first call to any static accessor
 * runs InitDictionary, which clears the caches, parses each non-empty line and routes it through
 * AddParam into Table, TableStr and ParamList. Callers get either the shared parsed row or,
 * through GetNewParam, an independent copy rebuilt from the stored JSON.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class EventOptionConfig
{
	/// <summary>
	///　
	/// </summary>
	public int ID;

	public string ImageName;

	/// <summary>
	///　文案参考
	/// </summary>
	public string DescribeReference;

	/// <summary>
	///　文案参考
	/// </summary>
	public string PayDescribeReference;

	public string Describe;
	public string PayDescribe;
	/// <summary>
	/// Nested arrays are rebuilt on each GetNewParam call, so a copy's EventActionTrees can be
	/// changed without affecting the cached row.
	/// </summary>
	public EventActionTree[] EventActionTrees;

	/// <summary>
	///　是否可用
	/// </summary>
	public int EnableState;


	public Determine Determine;
	public Determine EnableDetermine;
	public string AudioClipName;
}

public class EventOptionConfigDictionary : Singleton<EventOptionConfigDictionary>
{
    List<EventOptionConfig> ParamList = new List<EventOptionConfig>();
    Dictionary<int, EventOptionConfig> Table = new Dictionary<int, EventOptionConfig>();
    Dictionary<int, string> TableStr = new Dictionary<int, string>();
    /// <summary>
    /// Static, so it belongs to this dictionary class alone; the other table classes keep their own
    /// load flags.
    /// </summary>
    static bool isInit = false;
    public EventOptionConfigDictionary() { }
    /// <summary>
    /// id
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    public static EventOptionConfig GetNewParam(int key)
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
    public static EventOptionConfig GetParam(int key)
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
		string[] read_table = ReadTable.Read(string.Format("Table/EventOptionConfig.txt"));
		//解析
		foreach (string text in read_table)
		{
			if (string.IsNullOrEmpty(text))
            {
                continue;
            }
            // Catches everything from parsing and from AddParam and logs the offending line, so a
            // malformed line costs only that row.
            try
            {
                EventOptionConfig config = UnityEngine.JsonUtility.FromJson<EventOptionConfig>(text);
			    AddParam(text, config.ID, config);
            }
            catch
            {
                UnityEngine.Debug.LogError(text);
            }
		}
		// Marked loaded after the loop whatever the outcome, so the static accessors never trigger
		// a second read of the file.
		isInit = true;
	}
    /// <summary>
    /// 添加对应的Json
    /// </summary>
    /// <param name="str">Json</param>
    /// <param name="key">返回的Key</param>
    /// <param name="value">返回的value</param>
    void AddParam(string str, int key, EventOptionConfig value)
    {
        if (Table.ContainsKey(key))
        {
            UnityEngine.Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
        }
        else
        {
            // Adds to Table first and then to TableStr and ParamList; all three are updated only
            // on this branch, so they hold the same IDs.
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
    EventOptionConfig _GetNewParam(int key)
	{
		if (TableStr.ContainsKey(key))
		{
			// Example: if ID 3 is loaded, two calls here return two distinct objects with equal
			// field values, while two GetParam(3) calls return the same object.
			return UnityEngine.JsonUtility.FromJson<EventOptionConfig>(TableStr[key]);
		}

		UnityEngine.Debug.LogError(string.Format("不存在的key:{0}", key));
		return null;
	}
    /// <summary>
    /// 获取获取获取 老的
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    EventOptionConfig _GetParam(int key)
    {
        if (Table.ContainsKey(key))
        {
            return Table[key];
        }

        UnityEngine.Debug.LogError(string.Format("不存在的key:{0}", key));
        return null;
    }
    /// <summary>
    /// 获取全部
    /// </summary>
    /// <returns></returns>
    EventOptionConfig[] _GetParamAll()
    {
        // Copies references out of Table into a fresh array; the order comes from Dictionary
        // enumeration, not from the file.
        EventOptionConfig[] array = new EventOptionConfig[Table.Count];
        int i = 0;
        foreach (var item in Table)
        {
            array[i] = item.Value;
            i++;
        }
        return array;
    }
    public static EventOptionConfig[] GetParamAll()
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance._GetParamAll();
    }
    public static List<EventOptionConfig> GetParamList()
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance.ParamList;
    }
}
