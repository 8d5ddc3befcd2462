/*
 * Defines a per-scene set of resource name lists and a cached lookup over the LoadReference table,
 * where each line is one JSON object keyed by its ID. Static getters trigger a one-time load
 * through InitDictionary and then answer from the singleton's collections. A missing key is logged
 * and gives null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LoadReference
{
	public int ID;
	public string Scene;
	public string[] StartForceLoad;
	public string[] StartAsyncLoad;
	public string[] ForceLoad;
	public string[] AsyncLoad;
	public string[] NotLoad;
}
/// <summary>
/// LoadReference字典操作类
/// </summary>
public class LoadReferenceDictionary : Singleton<LoadReferenceDictionary>
{
	/// <summary>
	/// LoadReferenceDictionary构造函数
	/// </summary>
	public LoadReferenceDictionary()
	{

	}

	/// <summary>
	/// 返回LoadReference项目新建参数类
	/// </summary>
	/// <param name='key'>参数ID</param>
	/// <returns>返回LoadReference项目参数类</returns>
	public static LoadReference GetNewParam(int key)
	{
		if (!isInit)
		{
			Singleton<LoadReferenceDictionary>.Instance.InitDictionary();
		}
		return Singleton<LoadReferenceDictionary>.Instance._GetNewParam(key);
	}

	/// <summary>
	/// 返回LoadReference项目参数类
	/// </summary>
	/// <param name='key'>参数ID</param>
	/// <returns>返回LoadReference项目参数类</returns>
	public static LoadReference GetParam(int key)
	{
		if (!isInit)
		{
			Singleton<LoadReferenceDictionary>.Instance.InitDictionary();
		}
		return Singleton<LoadReferenceDictionary>.Instance._GetParam(key);
	}

	/// <summary>
	/// 读取文档,初始化所有表中的内容
	/// </summary>
	public void InitDictionary()
	{
		// InitDictionary is public, so a second call discards every loaded row and reads the file
		// again from scratch.
		Table.Clear();
		TableStr.Clear();
		ParamList.Clear();

		// 读取表中的数据，显示为string[]格式
		string[] strs = ReadTable.Read(string.Format("Table/LoadReference.txt"));

		// 对每一行代表的数据进行分析
		for (int i = 0; i < strs.Length; i++)
		{
			// 调用重载函数
			if (!string.IsNullOrEmpty(strs[i]))
			{
				// An exception from this block, such as one from malformed JSON, is caught for
				// that line only. The line is logged and the next line is tried.
				try
				{
					var param = JsonUtility.FromJson<LoadReference>(strs[i]);
					AddParam(strs[i], param.ID, param);
				}
				catch
				{
					Debug.LogError(strs[i]);
				}
			}
		}
		// From here on, every getter skips loading, even when the file gave no valid rows at all.
		// In that case GetParamAll returns an empty array and GetParamList returns an empty list.
		isInit = true;
	}

	/// <summary>
	/// 将ID及其对应的结构放入指定字典
	/// </summary>
	private void AddParam(string str, int key, LoadReference value)
	{
		// Duplicates are checked against Table only. Because the three collections always receive
		// the same keys, this check also keeps TableStr.Add from meeting an existing key and
		// throwing.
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
	/// 得到一个参数的复制参数
	/// </summary>
	private LoadReference _GetNewParam(int key)
	{
		if (TableStr.ContainsKey(key))
		{
			return JsonUtility.FromJson<LoadReference>(TableStr[key]);
		}
		Debug.LogError(string.Format("不存在的key:{0}", key));
		return null;
	}

	/// <summary>
	/// 通过ID得到对应结构，并返回该结果
	/// </summary>
	private LoadReference _GetParam(int key)
	{
		if (Table.ContainsKey(key))
		{
			return Table[key];
		}
		Debug.LogError(string.Format("不存在的key:{0}", key));
		return null;
	}

	/// <summary>
	/// 获得所有参数
	/// </summary>
	/// <returns>所有的参数</returns>
	private LoadReference[] _GetParamAll()
	{
		// The array is sized from Table.Count before the loop, so the index i runs from 0 to
		// Count-1 and fills every slot exactly once.
		LoadReference[] InfoArray = new LoadReference[Table.Count];
		int i = 0;
		foreach (KeyValuePair<int, LoadReference> data in Table)
		{
			InfoArray[i] = data.Value;
			i++;
		}
		return InfoArray;
	}

	/// <summary>
	/// 获得所有参数
	/// </summary>
	/// <returns>所有的参数</returns>
	public static LoadReference[] GetParamAll()
	{
		if (!isInit)
		{
			Singleton<LoadReferenceDictionary>.Instance.InitDictionary();
		}
		return Singleton<LoadReferenceDictionary>.Instance._GetParamAll();
	}

	/// <summary>
	/// 获得参数集
	/// </summary>
	/// <returns>参数集</returns>
	public static List<LoadReference> GetParamList()
	{
		if (!isInit)
		{
			Singleton<LoadReferenceDictionary>.Instance.InitDictionary();
		}
		return Singleton<LoadReferenceDictionary>.Instance.ParamList;
	}

	private List<LoadReference> ParamList = new List<LoadReference>();

	private Dictionary<int, LoadReference> Table = new Dictionary<int, LoadReference>();//保存Json数据的地方

	private Dictionary<int, string> TableStr = new Dictionary<int, string>();

	private static bool isInit = false;
}
