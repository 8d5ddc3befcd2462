/*
 * Holds the hunt stage config type and a cache, filled on first use, over the HuntConfig table,
 * where each non-empty line is one JSON object. Callers go through the static getters, which run
 * InitDictionary on first use and then read the singleton's collections. GetParam hands back the
 * one cached object per ID, so edits to it are seen by later callers. GetNewParam parses the
 * stored JSON line again and returns a fresh object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 狩猎关卡
/// </summary>
[System.Serializable]
public class HuntConfig
{
	/// <summary>
	/// Parsed from the row's ID field and used as the key in both dictionaries. A row without this
	/// field keeps the int default of 0.
	/// </summary>
	public int ID;
	/// <summary>
	/// 敌方阵容
	/// </summary>
	public int EnemyTeamID;
	/// <summary>
	/// 包含的波次
	/// </summary>
	public int[] Stages;
	/// <summary>
	/// 战斗后事件 EventEffect对应的ID
	/// </summary>
	public int EventID;
	/// <summary>
	/// 解锁关卡道具种类
	/// </summary>
	public int UnlockItemType;
	/// <summary>
	/// 解锁关卡道具ID
	/// </summary>
	public int UnlockItemID;
	/// <summary>
	/// 解锁关卡状态
	/// </summary>
	public int UnlockState;
}
/// <summary>
/// HuntConfig字典操作类
/// </summary>
public class HuntConfigDictionary : Singleton<HuntConfigDictionary>
{
	/// <summary>
	/// HuntConfigDictionary构造函数
	/// </summary>
	public HuntConfigDictionary()
	{

	}

	/// <summary>
	/// 返回HuntConfig项目新建参数类
	/// </summary>
	/// <param name='key'>参数ID</param>
	/// <returns>返回HuntConfig项目参数类</returns>
	public static HuntConfig GetNewParam(int key)
	{
		if (!isInit)
		{
			Singleton<HuntConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<HuntConfigDictionary>.Instance._GetNewParam(key);
	}

	/// <summary>
	/// 返回HuntConfig项目参数类
	/// </summary>
	/// <param name='key'>参数ID</param>
	/// <returns>返回HuntConfig项目参数类</returns>
	public static HuntConfig GetParam(int key)
	{
		if (!isInit)
		{
			Singleton<HuntConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<HuntConfigDictionary>.Instance._GetParam(key);
	}

	/// <summary>
	/// 读取文档,初始化所有表中的内容
	/// </summary>
	public void InitDictionary()
	{
		// Clearing first lets InitDictionary be called again to reload the table without leaving
		// behind rows from the earlier load.
		Table.Clear();
		TableStr.Clear();
		ParamList.Clear();

		// 读取表中的数据，显示为string[]格式
		string[] strs = ReadTable.Read(string.Format("Table/HuntConfig.txt"));

		// 对每一行代表的数据进行分析
		for (int i = 0; i < strs.Length; i++)
		{
			// 调用重载函数
			if (!string.IsNullOrEmpty(strs[i]))
			{
				try
				{
					var param = JsonUtility.FromJson<HuntConfig>(strs[i]);
					AddParam(strs[i], param.ID, param);
				}
				catch
				{
					Debug.LogError(strs[i]);
				}
			}
		}
		// This flag is set even when some rows failed to parse, so later getter calls do not retry
		// the bad rows.
		isInit = true;
	}

	/// <summary>
	/// 将ID及其对应的结构放入指定字典
	/// </summary>
	private void AddParam(string str, int key, HuntConfig value)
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
	/// 得到一个参数的复制参数
	/// </summary>
	private HuntConfig _GetNewParam(int key)
	{
		// Looks in TableStr rather than Table. AddParam gives both the same keys, so either check
		// gives the same answer.
		if (TableStr.ContainsKey(key))
		{
			return JsonUtility.FromJson<HuntConfig>(TableStr[key]);
		}
		Debug.LogError(string.Format("不存在的key:{0}", key));
		return null;
	}

	/// <summary>
	/// 通过ID得到对应结构，并返回该结果
	/// </summary>
	private HuntConfig _GetParam(int key)
	{
		// An unknown key is logged and yields null, so callers must check the result before using
		// it.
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
	private HuntConfig[] _GetParamAll()
	{
		HuntConfig[] InfoArray = new HuntConfig[Table.Count];
		int i = 0;
		foreach (KeyValuePair<int, HuntConfig> data in Table)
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
	public static HuntConfig[] GetParamAll()
	{
		if (!isInit)
		{
			Singleton<HuntConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<HuntConfigDictionary>.Instance._GetParamAll();
	}

	/// <summary>
	/// 获得参数集
	/// </summary>
	/// <returns>参数集</returns>
	public static List<HuntConfig> GetParamList()
	{
		if (!isInit)
		{
			Singleton<HuntConfigDictionary>.Instance.InitDictionary();
		}
		// Returns the live list, not a copy. A caller that adds or removes entries changes what
		// every later GetParamList call sees, and a reload clears and refills this same list.
		return Singleton<HuntConfigDictionary>.Instance.ParamList;
	}

	private List<HuntConfig> ParamList = new List<HuntConfig>();

	private Dictionary<int, HuntConfig> Table = new Dictionary<int, HuntConfig>();//保存Json数据的地方

	private Dictionary<int, string> TableStr = new Dictionary<int, string>();

	private static bool isInit = false;
}
