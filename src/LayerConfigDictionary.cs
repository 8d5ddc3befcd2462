/*
 * Describes a map layer row and keeps a cache of all LayerConfig rows, filled on first use from
 * the LayerConfig table, which holds one JSON object per line. The static getters share one flow:
 * they check isInit, load once through InitDictionary, and then read from the singleton's Table,
 * TableStr or ParamList. These three collections are filled and cleared together, so they hold the
 * same set of IDs.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LayerConfig
{
	public int ID;
	/// <summary>
	/// 对应MapConfig ID
	/// </summary>
	public int MapID;
	/// <summary>
	/// 路线随机范围
	/// </summary>
	public int[] ActionPointRange;
	/// <summary>
	/// 背景
	/// </summary>
	public string BackGround;
	/// <summary>
	/// 难度参数
	/// </summary>
	public int[] Difficulty;
}
/// <summary>
/// LayerConfig字典操作类
/// </summary>
public class LayerConfigDictionary : Singleton<LayerConfigDictionary>
{
	/// <summary>
	/// LayerConfigDictionary构造函数
	/// </summary>
	public LayerConfigDictionary()
	{

	}

	/// <summary>
	/// 返回LayerConfig项目新建参数类
	/// </summary>
	/// <param name='key'>参数ID</param>
	/// <returns>返回LayerConfig项目参数类</returns>
	public static LayerConfig GetNewParam(int key)
	{
		if (!isInit)
		{
			Singleton<LayerConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<LayerConfigDictionary>.Instance._GetNewParam(key);
	}

	/// <summary>
	/// 返回LayerConfig项目参数类
	/// </summary>
	/// <param name='key'>参数ID</param>
	/// <returns>返回LayerConfig项目参数类</returns>
	public static LayerConfig GetParam(int key)
	{
		if (!isInit)
		{
			Singleton<LayerConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<LayerConfigDictionary>.Instance._GetParam(key);
	}

	/// <summary>
	/// 读取文档,初始化所有表中的内容
	/// </summary>
	public void InitDictionary()
	{
		// The three collections are cleared together so they stay in step. AddParam relies on
		// Table alone to spot duplicates.
		Table.Clear();
		TableStr.Clear();
		ParamList.Clear();

		// 读取表中的数据，显示为string[]格式
		string[] strs = ReadTable.Read(string.Format("Table/LayerConfig.txt"));

		// 对每一行代表的数据进行分析
		for (int i = 0; i < strs.Length; i++)
		{
			// 调用重载函数
			if (!string.IsNullOrEmpty(strs[i]))
			{
				try
				{
					var param = JsonUtility.FromJson<LayerConfig>(strs[i]);
					// The parsed object's own ID becomes the key, not the line's position, so rows
					// may appear in any order in the file.
					AddParam(strs[i], param.ID, param);
				}
				catch
				{
					Debug.LogError(strs[i]);
				}
			}
		}
		isInit = true;
	}

	/// <summary>
	/// 将ID及其对应的结构放入指定字典
	/// </summary>
	private void AddParam(string str, int key, LayerConfig value)
	{
		if (Table.ContainsKey(key))
		{
			// Only the first row with a given ID is kept. A later row with the same ID is logged
			// and left out of all three collections.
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
	private LayerConfig _GetNewParam(int key)
	{
		if (TableStr.ContainsKey(key))
		{
			return JsonUtility.FromJson<LayerConfig>(TableStr[key]);
		}
		Debug.LogError(string.Format("不存在的key:{0}", key));
		return null;
	}

	/// <summary>
	/// 通过ID得到对应结构，并返回该结果
	/// </summary>
	private LayerConfig _GetParam(int key)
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
	private LayerConfig[] _GetParamAll()
	{
		// Builds a new array sized to Table.Count and fills it by walking Table. Callers get their
		// own array, but it holds the same shared LayerConfig objects. With no rows loaded, it
		// returns an empty array, not null.
		LayerConfig[] InfoArray = new LayerConfig[Table.Count];
		int i = 0;
		foreach (KeyValuePair<int, LayerConfig> data in Table)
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
	public static LayerConfig[] GetParamAll()
	{
		if (!isInit)
		{
			Singleton<LayerConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<LayerConfigDictionary>.Instance._GetParamAll();
	}

	/// <summary>
	/// 获得参数集
	/// </summary>
	/// <returns>参数集</returns>
	public static List<LayerConfig> GetParamList()
	{
		if (!isInit)
		{
			Singleton<LayerConfigDictionary>.Instance.InitDictionary();
		}
		// ParamList follows the file order of accepted rows, while GetParamAll follows the order
		// in which Table enumerates.
		return Singleton<LayerConfigDictionary>.Instance.ParamList;
	}

	private List<LayerConfig> ParamList = new List<LayerConfig>();

	private Dictionary<int, LayerConfig> Table = new Dictionary<int, LayerConfig>();//保存Json数据的地方

	private Dictionary<int, string> TableStr = new Dictionary<int, string>();

	private static bool isInit = false;
}
