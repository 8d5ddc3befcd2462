/*
 * Maps glossary IDs to Glossary rows, each with a Name, a Des text and two remark fields, loaded
 * from Table/Glossary.txt one JSON object per line. GlossaryDictionary parses the file on the
 * first call to any static accessor into Table, TableStr and ParamList. It then returns either the
 * shared parsed row or a fresh copy.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class Glossary
{
	/// <summary>
	///　
	/// </summary>
	public int ID;

	/// <summary>
	///　名称
	/// </summary>
	public string Name;

	public string Des;

	/// <summary>
	///　名称参考
	/// </summary>
	public string NameReMark;
	public string DesReMark;
}

public class GlossaryDictionary : Singleton<GlossaryDictionary>
{
    List<Glossary> ParamList = new List<Glossary>();
    Dictionary<int, Glossary> Table = new Dictionary<int, Glossary>();
    Dictionary<int, string> TableStr = new Dictionary<int, string>();
    /// <summary>
    /// Static and initially false; InitDictionary sets it true only after the whole file has been
    /// processed.
    /// </summary>
    static bool isInit = false;
    public GlossaryDictionary() { }
    /// <summary>
    /// id
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    public static Glossary GetNewParam(int key)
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
    public static Glossary GetParam(int key)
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
		// All three caches are cleared before reading, so each load starts empty and a reload
		// cannot leave stale rows.
		Table.Clear();
		TableStr.Clear();
		ParamList.Clear();
		//给定表地址
		string[] read_table = ReadTable.Read(string.Format("Table/Glossary.txt"));
		//解析
		foreach (string text in read_table)
		{
			// Null or empty entries from ReadTable.Read are passed over and never reach the
			// parser.
			if (string.IsNullOrEmpty(text))
            {
                continue;
            }
            try
            {
                Glossary glossary = UnityEngine.JsonUtility.FromJson<Glossary>(text);
			    // The key is read from the parsed object; a line lacking ID gets 0 from
			    // JsonUtility and lands under key 0.
			    AddParam(text, glossary.ID, glossary);
            }
            catch
            {
                // Logs the whole offending line as the error message, which is the only record of
                // which row failed.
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
    void AddParam(string str, int key, Glossary value)
    {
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
    Glossary _GetNewParam(int key)
	{
		if (TableStr.ContainsKey(key))
		{
			// Example: GetNewParam(7) called twice returns two separate Glossary objects; editing
			// Name on one leaves the other and the cached row alone.
			return UnityEngine.JsonUtility.FromJson<Glossary>(TableStr[key]);
		}

		UnityEngine.Debug.LogError(string.Format("不存在的key:{0}", key));
		return null;
	}
    /// <summary>
    /// 获取获取获取 老的
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    Glossary _GetParam(int key)
    {
        if (Table.ContainsKey(key))
        {
            return Table[key];
        }

        UnityEngine.Debug.LogError(string.Format("不存在的key:{0}", key));
        // Unknown IDs give null after an error log, so a missing glossary entry does not throw
        // here.
        return null;
    }
    /// <summary>
    /// 获取全部
    /// </summary>
    /// <returns></returns>
    Glossary[] _GetParamAll()
    {
        Glossary[] array = new Glossary[Table.Count];
        int i = 0;
        foreach (var item in Table)
        {
            array[i] = item.Value;
            i++;
        }
        return array;
    }
    public static Glossary[] GetParamAll()
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance._GetParamAll();
    }
    public static List<Glossary> GetParamList()
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance.ParamList;
    }
}
