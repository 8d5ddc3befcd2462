/*
 * Describes one configurable event row and loads all rows from Table/EventConfig.txt into
 * EventConfigDictionary on first use. Each line is parsed by JsonUtility into an EventConfig and
 * stored under its ID in Table, with the same line kept in TableStr and the object appended to
 * ParamList. GetParam returns the cached object and GetNewParam parses a new one from the kept
 * text, while GetParamAll and GetParamList expose every row.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class EventConfig
{
	/// <summary>
	///　
	/// </summary>
	public int ID;

	/// <summary>
	///　文案参考
	/// </summary>
	public string DescribeReference;

	public string Describe;

	/// <summary>
	/// 背景img
	/// </summary>
	public string BackgroundName;

	public RandomEventOptions[] RandomEventOptions;

	public int[] Mode;

	public int[] World;

	/// <summary>
	///　范围
	/// </summary>
	public int[] LevelRange;

	/// <summary>
	///　是否可用
	/// </summary>
	public int Enable;
	public Determine Determine;
	/// <summary>
	///　是否可重复,0代表不可以重复，1代表可重复
	/// </summary>
	public int Repeat;
}

public class EventConfigDictionary : Singleton<EventConfigDictionary>
{
    List<EventConfig> ParamList = new List<EventConfig>();
    Dictionary<int, EventConfig> Table = new Dictionary<int, EventConfig>();
    Dictionary<int, string> TableStr = new Dictionary<int, string>();
    /// <summary>
    /// Shared by all four static accessors; false means the table has not been loaded yet, and
    /// InitDictionary sets it to true after its loop.
    /// </summary>
    static bool isInit = false;
    public EventConfigDictionary() { }
    /// <summary>
    /// id
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    public static EventConfig GetNewParam(int key)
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
    public static EventConfig GetParam(int key)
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
		// Clears all three collections together so Table, TableStr and ParamList always describe
		// the same set of rows.
		Table.Clear();
		TableStr.Clear();
		ParamList.Clear();
		//给定表地址
		string[] read_table = ReadTable.Read(string.Format("Table/EventConfig.txt"));
		//解析
		foreach (string text in read_table)
		{
			if (string.IsNullOrEmpty(text))
            {
                continue;
            }
            try
            {
                EventConfig config = UnityEngine.JsonUtility.FromJson<EventConfig>(text);
			    // Keys on config.ID from the parsed object, not on the line position, so the order
			    // of lines in the file does not affect lookup.
			    AddParam(text, config.ID, config);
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
    void AddParam(string str, int key, EventConfig value)
    {
        if (Table.ContainsKey(key))
        {
            // A duplicate ID is reported and dropped without touching any collection, so the first
            // line with that ID stays in effect.
            UnityEngine.Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
        }
        else
        {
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
    EventConfig _GetNewParam(int key)
	{
		if (TableStr.ContainsKey(key))
		{
			return UnityEngine.JsonUtility.FromJson<EventConfig>(TableStr[key]);
		}

		// A missing key returns null after logging, so callers of GetNewParam must check for null.
		UnityEngine.Debug.LogError(string.Format("不存在的key:{0}", key));
		return null;
	}
    /// <summary>
    /// 获取获取获取 老的
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    EventConfig _GetParam(int key)
    {
        if (Table.ContainsKey(key))
        {
            return Table[key];
        }

        // Unknown IDs likewise yield null rather than an exception.
        UnityEngine.Debug.LogError(string.Format("不存在的key:{0}", key));
        return null;
    }
    /// <summary>
    /// 获取全部
    /// </summary>
    /// <returns></returns>
    EventConfig[] _GetParamAll()
    {
        EventConfig[] array = new EventConfig[Table.Count];
        int i = 0;
        foreach (var item in Table)
        {
            array[i] = item.Value;
            i++;
        }
        return array;
    }
    public static EventConfig[] GetParamAll()
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance._GetParamAll();
    }
    public static List<EventConfig> GetParamList()
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        // Returns the internal list itself, not a copy; adding to or removing from it changes
        // ParamList but not Table or TableStr.
        return Instance.ParamList;
    }
}
