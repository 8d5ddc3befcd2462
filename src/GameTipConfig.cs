/*
 * Provides the GameTipConfig row type and a table of tips loaded from Table/GameTipConfig.txt,
 * where every non-empty line is one JSON object. GameTipConfigDictionary loads lazily: each static
 * accessor calls InitDictionary on the singleton when isInit is false, then reads from Table,
 * TableStr or ParamList. The loader does not look at World or IsUsed; every parsed row with a new
 * ID is stored, and any filtering is left to callers.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class GameTipConfig
{
	/// <summary>
	/// 序号
	/// </summary>
	public int ID;

	/// <summary>
	/// 文案参考
	/// </summary>
	public string TipbodyRemark;

	/// <summary>
	/// 文案正文
	/// </summary>
	public string Tipbody;

	/// <summary>
	/// 限制World
	/// </summary>
	public int[] World;

	/// <summary>
	/// 是否使用
	/// </summary>
	public int IsUsed;
}

public class GameTipConfigDictionary : Singleton<GameTipConfigDictionary>
{
    List<GameTipConfig> ParamList = new List<GameTipConfig>();
    Dictionary<int, GameTipConfig> Table = new Dictionary<int, GameTipConfig>();
    Dictionary<int, string> TableStr = new Dictionary<int, string>();
    static bool isInit = false;
    public GameTipConfigDictionary() { }
    /// <summary>
    /// 序号
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    public static GameTipConfig GetNewParam(int key)
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance._GetNewParam(key);
    }
    /// <summary>
    /// 序号
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    public static GameTipConfig GetParam(int key)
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
		string[] read_table = ReadTable.Read(string.Format("Table/GameTipConfig.txt"));
		//解析
		foreach (string text in read_table)
		{
			// Skips null or empty lines before the try, so they are neither parsed nor logged.
			if (string.IsNullOrEmpty(text))
            {
                continue;
            }
            try
            {
                GameTipConfig config = UnityEngine.JsonUtility.FromJson<GameTipConfig>(text);
			    // If the text is not JSON that JsonUtility accepts, the exception jumps to the
			    // catch and the line is logged; rows before and after it still load.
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
    void AddParam(string str, int key, GameTipConfig value)
    {
        // Example: lines with IDs 1, 2, 1 leave Table, TableStr and ParamList with two rows, the
        // first ID 1 line winning, and one error logged.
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
    GameTipConfig _GetNewParam(int key)
	{
		if (TableStr.ContainsKey(key))
		{
			// Parsing again from TableStr gives the caller a private copy, including its own World
			// array.
			return UnityEngine.JsonUtility.FromJson<GameTipConfig>(TableStr[key]);
		}

		UnityEngine.Debug.LogError(string.Format("不存在的key:{0}", key));
		return null;
	}
    /// <summary>
    /// 获取获取获取 老的
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    GameTipConfig _GetParam(int key)
    {
        if (Table.ContainsKey(key))
        {
            // The cached object is shared by all callers, so changes to it last until
            // InitDictionary runs again.
            return Table[key];
        }

        UnityEngine.Debug.LogError(string.Format("不存在的key:{0}", key));
        return null;
    }
    /// <summary>
    /// 获取全部
    /// </summary>
    /// <returns></returns>
    GameTipConfig[] _GetParamAll()
    {
        GameTipConfig[] array = new GameTipConfig[Table.Count];
        int i = 0;
        foreach (var item in Table)
        {
            array[i] = item.Value;
            i++;
        }
        return array;
    }
    public static GameTipConfig[] GetParamAll()
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance._GetParamAll();
    }
    /// <summary>
    /// Returns the same list object each time, in file order of accepted rows; GetParamAll returns
    /// a new array instead.
    /// </summary>
    public static List<GameTipConfig> GetParamList()
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance.ParamList;
    }
}
