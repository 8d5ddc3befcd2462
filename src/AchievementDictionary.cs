/*
 * Loads Table/Achievement.txt once on first use and serves its rows by ID. Every public static
 * getter first checks isInit and runs InitDictionary if needed. InitDictionary parses each
 * non-empty line as JSON into an Achievement and stores it in three collections: the parsed object
 * by ID, the raw line by ID, and a list in file order. GetParam hands out the shared cached
 * object. GetNewParam reparses the stored line, so the caller gets its own copy.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementDictionary : Singleton<AchievementDictionary>
{
	private List<Achievement> ParamList = new List<Achievement>();
	private Dictionary<int, Achievement> Table = new Dictionary<int, Achievement>();
	private Dictionary<int, string> TableStr = new Dictionary<int, string>();
	/// <summary>
	/// Static, and set only at the end of InitDictionary; calling the public InitDictionary again
	/// clears and reloads all three collections.
	/// </summary>
	static bool isInit = false;

	public static Achievement GetNewParam(int key)
	{
		if (!isInit)
		{
			Instance.InitDictionary();
		}
		return Instance._GetNewParam(key);
	}

	public static Achievement GetParam(int key)
	{
		if (!isInit)
		{
			Instance.InitDictionary();
		}
		return Instance._GetParam(key);
	}

	public void InitDictionary()
	{
		Table.Clear();
		TableStr.Clear();
		ParamList.Clear();

		string[] stringArrayLines = ReadTable.Read(string.Format("Table/Achievement.txt"));
		for (int i = 0; i < stringArrayLines.Length; i++)
		{
			if (!string.IsNullOrEmpty(stringArrayLines[i]))
			{
				try
				{
					Achievement param = JsonUtility.FromJson<Achievement>(stringArrayLines[i]);
					AddParam(stringArrayLines[i], param.ID, param);
				}
				catch
				{
					// A line that throws while parsing is logged and skipped; the remaining lines
					// still load.
					Debug.LogError(stringArrayLines[i]);
				}
			}
		}
		isInit = true;
	}

	private void AddParam(string str, int key, Achievement value)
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

	private Achievement _GetNewParam(int key)
	{
		if (TableStr.ContainsKey(key))
		{
			return JsonUtility.FromJson<Achievement>(TableStr[key]);
		}
		else
		{
			Debug.LogError(string.Format("不存在的key:{0}", key));
		}
		return null;
	}

	private Achievement _GetParam(int key)
	{
		if (Table.ContainsKey(key))
		{
			return Table[key];
		}
		else
		{
			Debug.LogError(string.Format("不存在的key:{0}", key));
		}
		return null;
	}

	private Achievement[] _GetParamAll()
	{
		Achievement[] tbParamAll = new Achievement[Table.Count];
		int index = 0;
		foreach (var item in Table)
		{
			tbParamAll[index] = item.Value;
			index++;
		}
		return tbParamAll;
	}

	public static Achievement[] GetParamAll()
	{
		if (!isInit)
		{
			Instance.InitDictionary();
		}
		return Instance._GetParamAll();
	}

	public static List<Achievement> GetParamList()
	{
		if (!isInit)
		{
			Instance.InitDictionary();
		}
		return Instance.ParamList;
	}
}
