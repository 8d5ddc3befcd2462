/*
 * Reads Table/CardsFall.txt lazily and indexes each parsed CardsFall row by ID. The first call to
 * any public static getter triggers InitDictionary; after that, the static isInit flag skips
 * reloading.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardsFallDictionary : Singleton<CardsFallDictionary>
{
	private List<CardsFall> ParamList = new List<CardsFall>();
	private Dictionary<int, CardsFall> Table = new Dictionary<int, CardsFall>();
	private Dictionary<int, string> TableStr = new Dictionary<int, string>();
	static bool isInit = false;

	public static CardsFall GetNewParam(int key)
	{
		if (!isInit)
		{
			Instance.InitDictionary();
		}
		return Instance._GetNewParam(key);
	}

	public static CardsFall GetParam(int key)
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

		string[] stringArrayLines = ReadTable.Read(string.Format("Table/CardsFall.txt"));
		// Each line must hold a whole JSON object, because lines are parsed one at a time; empty
		// lines are skipped.
		for (int i = 0; i < stringArrayLines.Length; i++)
		{
			if (!string.IsNullOrEmpty(stringArrayLines[i]))
			{
				try
				{
					CardsFall param = JsonUtility.FromJson<CardsFall>(stringArrayLines[i]);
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

	private void AddParam(string str, int key, CardsFall value)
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

	private CardsFall _GetNewParam(int key)
	{
		if (TableStr.ContainsKey(key))
		{
			return JsonUtility.FromJson<CardsFall>(TableStr[key]);
		}
		else
		{
			Debug.LogError(string.Format("不存在的key:{0}", key));
		}
		// An unknown key logs an error and yields null, so callers must check the result.
		return null;
	}

	private CardsFall _GetParam(int key)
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

	/// <summary>
	/// Copies the map's values into a new array of length Table.Count. Changing the array leaves
	/// the table alone, but its elements are the cached shared rows.
	/// </summary>
	private CardsFall[] _GetParamAll()
	{
		CardsFall[] tbParamAll = new CardsFall[Table.Count];
		int index = 0;
		foreach (var item in Table)
		{
			tbParamAll[index] = item.Value;
			index++;
		}
		return tbParamAll;
	}

	public static CardsFall[] GetParamAll()
	{
		if (!isInit)
		{
			Instance.InitDictionary();
		}
		return Instance._GetParamAll();
	}

	/// <summary>
	/// Unlike GetParamAll, this hands out the live list in file order, holding only the first row
	/// of each ID.
	/// </summary>
	public static List<CardsFall> GetParamList()
	{
		if (!isInit)
		{
			Instance.InitDictionary();
		}
		return Instance.ParamList;
	}
}
