/*
 * Builds an ID-keyed cache of Enemy rows from Table/Enemy.txt, where each non-empty line is one
 * JSON object, and serves it through static methods that load the table on first use. The static
 * isInit flag gates that lazy load. InitDictionary clears Table, TableStr and ParamList, parses
 * every line and adds it through AddParam, which keeps the three collections in step. Lookups come
 * back either as the shared cached object or as a fresh copy parsed from the stored text.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 敌人
/// </summary>
public class EnemyDictionary : Singleton<EnemyDictionary>
{
    List<Enemy> ParamList = new List<Enemy>();
    Dictionary<int, Enemy> Table = new Dictionary<int, Enemy>();
    Dictionary<int, string> TableStr = new Dictionary<int, string>();
    static bool isInit = false;
    public EnemyDictionary() { }
    /// <summary>
    /// id
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    public static Enemy GetNewParam(int key)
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
    public static Enemy GetParam(int key)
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
		string[] read_table = ReadTable.Read(string.Format("Table/Enemy.txt"));
		//解析
		foreach (string text in read_table)
		{
			// Null or empty lines are skipped, so blank lines in the file add nothing.
			if (string.IsNullOrEmpty(text))
            {
                continue;
            }
            try
            {
                Enemy enemy = JsonUtility.FromJson<Enemy>(text);
			    // A row with no ID field keeps JsonUtility's default of 0 and is stored under key
			    // 0, so two such rows collide as duplicates.
			    AddParam(text, enemy.ID, enemy);
            }
            catch
            {
                Debug.LogError(text);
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
    void AddParam(string str, int key, Enemy value)
    {
        // Checking before adding keeps Dictionary.Add from throwing; the first row with a given ID
        // wins and later ones are only logged.
        if (Table.ContainsKey(key))
        {
            Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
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
    Enemy _GetNewParam(int key)
	{
		if (TableStr.ContainsKey(key))
		{
			return JsonUtility.FromJson<Enemy>(TableStr[key]);
		}

		Debug.LogError(string.Format("不存在的key:{0}", key));
		return null;
	}
    /// <summary>
    /// 获取获取获取 老的
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    Enemy _GetParam(int key)
    {
        if (Table.ContainsKey(key))
        {
            // Returns the cached instance itself, so a change made by one caller shows up in every
            // later GetParam and in ParamList and GetParamAll.
            return Table[key];
        }

        Debug.LogError(string.Format("不存在的key:{0}", key));
        return null;
    }
    /// <summary>
    /// 获取全部
    /// </summary>
    /// <returns></returns>
    Enemy[] _GetParamAll()
    {
        // The array is new, but it holds the same objects as Table, and its order follows
        // Dictionary enumeration rather than the file; ParamList keeps file order.
        Enemy[] array = new Enemy[Table.Count];
        int i = 0;
        foreach (var item in Table)
        {
            array[i] = item.Value;
            i++;
        }
        return array;
    }
    public static Enemy[] GetParamAll()
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance._GetParamAll();
    }
    public static List<Enemy> GetParamList()
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance.ParamList;
    }
}
