/*
 * Loads per-phone left and right offset rows from Table/FringeConfig.txt into
 * FringeConfigDictionary and serves them by their running ID. The first call to any static
 * accessor triggers InitDictionary, which parses each non-empty line with JsonUtility and passes
 * it to AddParam, which fills Table, TableStr and ParamList together. Rows are keyed only by ID,
 * so finding the entry for a given PhoneBrand and PhoneModel means scanning GetParamList or
 * GetParamAll.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class FringeConfig
{
	/// <summary>
	/// 流水ID
	/// </summary>
	public int ID;

	/// <summary>
	/// 手机品牌
	/// </summary>
	public string PhoneBrand;

	/// <summary>
	/// 手机型号
	/// </summary>
	public string PhoneModel;

	/// <summary>
	/// 左边的偏移值
	/// </summary>
	public int LeftOffset;

	/// <summary>
	/// 右边的偏移值
	/// </summary>
	public int RightOffset;
}

public class FringeConfigDictionary : Singleton<FringeConfigDictionary>
{
    List<FringeConfig> ParamList = new List<FringeConfig>();
    Dictionary<int, FringeConfig> Table = new Dictionary<int, FringeConfig>();
    Dictionary<int, string> TableStr = new Dictionary<int, string>();
    /// <summary>
    /// Static flag read by every public accessor; the first accessor call that sees false performs
    /// the load.
    /// </summary>
    static bool isInit = false;
    public FringeConfigDictionary() { }
    /// <summary>
    /// 流水ID
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    public static FringeConfig GetNewParam(int key)
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance._GetNewParam(key);
    }
    /// <summary>
    /// 流水ID
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    public static FringeConfig GetParam(int key)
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
		// Clearing lets a repeat call rebuild the caches from the file instead of hitting
		// duplicate keys from the previous load.
		Table.Clear();
		TableStr.Clear();
		ParamList.Clear();
		//给定表地址
		string[] read_table = ReadTable.Read(string.Format("Table/FringeConfig.txt"));
		//解析
		foreach (string text in read_table)
		{
			if (string.IsNullOrEmpty(text))
            {
                continue;
            }
            try
            {
                // Fields absent from the JSON keep their defaults, e.g. a line without LeftOffset
                // gives LeftOffset 0.
                FringeConfig config = UnityEngine.JsonUtility.FromJson<FringeConfig>(text);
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
    void AddParam(string str, int key, FringeConfig value)
    {
        // Only the first line for an ID is kept; a later line with the same ID is logged and
        // ignored in all three collections.
        if (Table.ContainsKey(key))
        {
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
    FringeConfig _GetNewParam(int key)
	{
		if (TableStr.ContainsKey(key))
		{
			// A new object per call, parsed from the saved line, so adjusting its offsets does not
			// change the cached row.
			return UnityEngine.JsonUtility.FromJson<FringeConfig>(TableStr[key]);
		}

		UnityEngine.Debug.LogError(string.Format("不存在的key:{0}", key));
		return null;
	}
    /// <summary>
    /// 获取获取获取 老的
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    FringeConfig _GetParam(int key)
    {
        if (Table.ContainsKey(key))
        {
            // Shared instance: writes to it are visible to every caller of GetParam, GetParamAll
            // and GetParamList.
            return Table[key];
        }

        UnityEngine.Debug.LogError(string.Format("不存在的key:{0}", key));
        return null;
    }
    /// <summary>
    /// 获取全部
    /// </summary>
    /// <returns></returns>
    FringeConfig[] _GetParamAll()
    {
        // One slot per entry in Table; with no rows loaded this returns an empty array, not null.
        FringeConfig[] array = new FringeConfig[Table.Count];
        int i = 0;
        foreach (var item in Table)
        {
            array[i] = item.Value;
            i++;
        }
        return array;
    }
    public static FringeConfig[] GetParamAll()
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance._GetParamAll();
    }
    public static List<FringeConfig> GetParamList()
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance.ParamList;
    }
}
