using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 遗物
/// </summary>
[System.Serializable]
public class Relics
{
	public int ID;
	/// <summary>
	/// 图片名称
	/// </summary>
	public string Image;
	/// <summary>
	/// 名称
	/// </summary>
	public string nameRemarks;
	/// <summary>
	/// 描述
	/// </summary>
	public string DescriptionRemarks;
	/// <summary>
	/// 名称
	/// </summary>
	public string name;
	/// <summary>
	/// 描述
	/// </summary>
	public string Description;
	/// <summary>
	/// 稀有度
	/// </summary>
	public int Degree;
	/// <summary>
	/// 怪物是否可以掉落 0否 1是
	/// </summary>
	public int GetByEnemy;
	/// <summary>
	/// 事件是否可以获得 0否 1是
	/// </summary>
	public int GetByEvent;
	/// <summary>
	/// 可否在商店中购买 0否 1是
	/// </summary>
	public int GetByShop;
	/// <summary>
	/// 战斗进入时触发的效果
	/// </summary>
	public EventActionTree[] GetEvents;
	/// <summary>
	/// 战斗结束时触发的效果
	/// </summary>
	public EventActionTree[] RemoveEvents;
	public HighAction[] FightAction;
	public EventActionTree[] GlobalEventActionss;
	public GlobalBuff[] GlobalBuffs;
	/// <summary>
	/// 购买价格
	/// </summary>
	public int Buy;
	/// <summary>
	/// 出售价格
	/// </summary>
	public int Sell;
	/// <summary>
	/// 是否可以删除
	/// </summary>
	public int canRemove;
	/// <summary>
	/// 解锁状态 0不解锁 1解锁
	/// </summary>
	public int UnlockState;
	/// <summary>
	/// 物品出现的世界 0-200
	/// </summary>
	public List<int> Worlds;
}
/// <summary>
/// Relics字典操作类
/// </summary>
public class RelicsDictionary : Singleton<RelicsDictionary>
{
	/// <summary>
	/// RelicsDictionary构造函数
	/// </summary>
	public RelicsDictionary()
	{

	}

	/// <summary>
	/// 返回Relics项目新建参数类
	/// </summary>
	/// <param name='key'>参数ID</param>
	/// <returns>返回Relics项目参数类</returns>
	public static Relics GetNewParam(int key)
	{
		// The first call from any static accessor loads the table on demand.
		if (!isInit)
		{
			Singleton<RelicsDictionary>.Instance.InitDictionary();
		}
		return Singleton<RelicsDictionary>.Instance._GetNewParam(key);
	}

	/// <summary>
	/// 返回Relics项目参数类
	/// </summary>
	/// <param name='key'>参数ID</param>
	/// <returns>返回Relics项目参数类</returns>
	public static Relics GetParam(int key)
	{
		if (!isInit)
		{
			Singleton<RelicsDictionary>.Instance.InitDictionary();
		}
		return Singleton<RelicsDictionary>.Instance._GetParam(key);
	}

	/// <summary>
	/// 读取文档,初始化所有表中的内容
	/// </summary>
	public void InitDictionary()
	{
		// The three stores are cleared together, so a reload replaces every row.
		Table.Clear();
		TableStr.Clear();
		ParamList.Clear();

		// 读取表中的数据，显示为string[]格式
		string[] strs = ReadTable.Read(string.Format("Table/Relics.txt"));

		// 对每一行代表的数据进行分析
		for (int i = 0; i < strs.Length; i++)
		{
			// 调用重载函数
			if (!string.IsNullOrEmpty(strs[i]))
			{
				// A row that fails to parse is logged and skipped. Its relic then cannot be looked
				// up.
				try
				{
					var param = JsonUtility.FromJson<Relics>(strs[i]);
					// A row with no ID field is stored under key 0.
					AddParam(strs[i], param.ID, param);
				}
				catch
				{
					Debug.LogError(strs[i]);
				}
			}
		}
		// This is set even when rows failed, so they are not read again until InitDictionary is
		// called again.
		isInit = true;
	}

	/// <summary>
	/// 将ID及其对应的结构放入指定字典
	/// </summary>
	private void AddParam(string str, int key, Relics value)
	{
		// The first row for an ID is kept. A later duplicate is logged and not stored.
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
	private Relics _GetNewParam(int key)
	{
		if (TableStr.ContainsKey(key))
		{
			// This parses the stored line again, so the event arrays, FightAction, GlobalBuffs and
			// Worlds are all fresh, and changing them leaves the cache untouched.
			return JsonUtility.FromJson<Relics>(TableStr[key]);
		}
		Debug.LogError(string.Format("不存在的key:{0}", key));
		return null;
	}

	/// <summary>
	/// 通过ID得到对应结构，并返回该结果
	/// </summary>
	private Relics _GetParam(int key)
	{
		if (Table.ContainsKey(key))
		{
			// This returns the shared cached relic, so changing its nested arrays or lists affects
			// every later lookup.
			return Table[key];
		}
		Debug.LogError(string.Format("不存在的key:{0}", key));
		return null;
	}

	/// <summary>
	/// 获得所有参数
	/// </summary>
	/// <returns>所有的参数</returns>
	private Relics[] _GetParamAll()
	{
		// This builds a new array each call, holding the cached relics in dictionary enumeration
		// order.
		Relics[] InfoArray = new Relics[Table.Count];
		int i = 0;
		foreach (KeyValuePair<int, Relics> data in Table)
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
	public static Relics[] GetParamAll()
	{
		if (!isInit)
		{
			Singleton<RelicsDictionary>.Instance.InitDictionary();
		}
		return Singleton<RelicsDictionary>.Instance._GetParamAll();
	}

	/// <summary>
	/// 获得参数集
	/// </summary>
	/// <returns>参数集</returns>
	public static List<Relics> GetParamList()
	{
		if (!isInit)
		{
			Singleton<RelicsDictionary>.Instance.InitDictionary();
		}
		// This returns the live internal list in file order. Changing it changes the table for all
		// callers.
		return Singleton<RelicsDictionary>.Instance.ParamList;
	}

	private List<Relics> ParamList = new List<Relics>();

	private Dictionary<int, Relics> Table = new Dictionary<int, Relics>();//保存Json数据的地方

	private Dictionary<int, string> TableStr = new Dictionary<int, string>();

	private static bool isInit = false;
}
