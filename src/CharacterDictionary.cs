/*
 * Loads Table/Character.txt, one JSON object per line, into Character rows keyed by their ID and
 * serves them through static methods. Each public static method first checks isInit and, if it is
 * false, runs InitDictionary on the singleton Instance, so callers never set the table up
 * themselves. InitDictionary fills Table with parsed objects, TableStr with the raw JSON of the
 * same rows and ParamList with the accepted rows in file order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Character
/// </summary>
public class CharacterDictionary : Singleton<CharacterDictionary>
{
    /// <summary>
    /// Shares its Character objects with Table; GetParamList returns this list itself, so edits
    /// made by a caller are seen by every later caller.
    /// </summary>
    List<Character> ParamList = new List<Character>();
    Dictionary<int, Character> Table = new Dictionary<int, Character>();
    Dictionary<int, string> TableStr = new Dictionary<int, string>();
    /// <summary>
    /// Static per class, so once set, later accessor calls skip loading; InitDictionary is public
    /// and rebuilds everything if called again.
    /// </summary>
    static bool isInit = false;
    public CharacterDictionary() { }
    /// <summary>
    /// CharacterID
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    public static Character GetNewParam(int key)
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance._GetNewParam(key);
    }
    /// <summary>
    /// CharacterID
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    public static Character GetParam(int key)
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
		string[] read_table = ReadTable.Read(string.Format("Table/Character.txt"));
		//解析
		foreach (string text in read_table)
		{
			if (string.IsNullOrEmpty(text))
            {
                continue;
            }
            // A line that fails to parse, or any exception raised while reading its ID or adding
            // it, is logged as its raw text and skipped, and loading moves on to the next line.
            try
            {
                Character character = JsonUtility.FromJson<Character>(text);
			    AddParam(text, character.ID, character);
            }
            catch
            {
                Debug.LogError(text);
            }
		}
		// Set even if every line failed, so an empty or broken table is not reloaded on later
		// lookups.
		isInit = true;
	}
    /// <summary>
    /// 添加对应的Json
    /// </summary>
    /// <param name="str">Json</param>
    /// <param name="key">返回的Key</param>
    /// <param name="value">返回的value</param>
    void AddParam(string str, int key, Character value)
    {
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
    Character _GetNewParam(int key)
	{
		if (TableStr.ContainsKey(key))
		{
			// Parses the stored text again, so each call returns a fresh Character that the caller
			// may change without touching the shared one _GetParam returns.
			return JsonUtility.FromJson<Character>(TableStr[key]);
		}

		Debug.LogError(string.Format("不存在的key:{0}", key));
		return null;
	}
    /// <summary>
    /// 获取获取获取 老的
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    Character _GetParam(int key)
    {
        if (Table.ContainsKey(key))
        {
            return Table[key];
        }

        Debug.LogError(string.Format("不存在的key:{0}", key));
        return null;
    }
    /// <summary>
    /// 获取全部
    /// </summary>
    /// <returns></returns>
    Character[] _GetParamAll()
    {
        Character[] array = new Character[Table.Count];
        int i = 0;
        foreach (var item in Table)
        {
            array[i] = item.Value;
            i++;
        }
        return array;
    }
    public static Character[] GetParamAll()
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance._GetParamAll();
    }
    public static List<Character> GetParamList()
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance.ParamList;
    }
}
