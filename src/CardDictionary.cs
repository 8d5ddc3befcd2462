/*
 * Loads Table/Card.txt on first use and looks cards up by ID. Each non-empty line is parsed as a
 * Card, and accepted rows go into a by-ID map, a by-ID map of the raw line, and an ordered list.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardDictionary : Singleton<CardDictionary>
{
	private List<Card> ParamList = new List<Card>();
	private Dictionary<int, Card> Table = new Dictionary<int, Card>();
	private Dictionary<int, string> TableStr = new Dictionary<int, string>();
	static bool isInit = false;

	public static Card GetNewParam(int key)
	{
		if (!isInit)
		{
			Instance.InitDictionary();
		}
		return Instance._GetNewParam(key);
	}

	public static Card GetParam(int key)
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

		string[] stringArrayLines = ReadTable.Read(string.Format("Table/Card.txt"));
		for (int i = 0; i < stringArrayLines.Length; i++)
		{
			if (!string.IsNullOrEmpty(stringArrayLines[i]))
			{
				try
				{
					Card param = JsonUtility.FromJson<Card>(stringArrayLines[i]);
					AddParam(stringArrayLines[i], param.ID, param);
				}
				catch
				{
					Debug.LogError(stringArrayLines[i]);
				}
			}
		}
		isInit = true;
	}

	private void AddParam(string str, int key, Card value)
	{
		// Duplicate IDs keep the first row: if the file has IDs 3, 8, 3, the second 3 is logged
		// and dropped, leaving two entries.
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

	private Card _GetNewParam(int key)
	{
		if (TableStr.ContainsKey(key))
		{
			// Reparsing gives a fresh Card on each call, so edits to it, such as to its action
			// trees, never reach the cached copy returned by GetParam.
			return JsonUtility.FromJson<Card>(TableStr[key]);
		}
		else
		{
			Debug.LogError(string.Format("不存在的key:{0}", key));
		}
		return null;
	}

	private Card _GetParam(int key)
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

	private Card[] _GetParamAll()
	{
		Card[] tbParamAll = new Card[Table.Count];
		int index = 0;
		foreach (var item in Table)
		{
			tbParamAll[index] = item.Value;
			index++;
		}
		return tbParamAll;
	}

	public static Card[] GetParamAll()
	{
		if (!isInit)
		{
			Instance.InitDictionary();
		}
		return Instance._GetParamAll();
	}

	public static List<Card> GetParamList()
	{
		if (!isInit)
		{
			Instance.InitDictionary();
		}
		// Returns the internal list itself, so any change a caller makes is seen by every later
		// caller.
		return Instance.ParamList;
	}
}
