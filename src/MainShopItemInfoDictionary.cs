using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 商城商品信息
/// </summary>
[System.Serializable]
public class MainShopItemInfo
{
	public int ID;
	/// <summary>
	/// Apple商品ID
	/// </summary>
	public string AppleProductID;
	/// <summary>
	/// Apple商品ID
	/// </summary>
	public string AppleID;
	/// <summary>
	/// Google商品ID
	/// </summary>
	public string GoogleProductID;
	/// <summary>
	/// Google商品ID
	/// </summary>
	public string GoogleID;
	/// <summary>
	/// 商品名称Remarks
	/// </summary>
	public string NameRemarks;
	/// <summary>
	/// 商品名称
	/// </summary>
	public string Name;
	/// <summary>
	/// 背景图片名称
	/// </summary>
	public string BackgroundSpriteName;
	/// <summary>
	/// 大图标图片名称
	/// </summary>
	public string SpriteName;
	/// <summary>
	/// 商品种类 默认值0 1钻石 2包 3特权
	/// </summary>
	public int Type;
	/// <summary>
	/// 物品ID
	/// </summary>
	public int ItemID;
	/// <summary>
	/// 提示描述
	/// </summary>
	public string DesRemarks;
	/// <summary>
	/// 提示描述
	/// </summary>
	public string Des;
	public EventActionTree ItemEffect;
	public EventActionTree AdventureEffect;
	/// <summary>
	/// 额外信息
	/// </summary>
	public string ExtraInfo;
	/// <summary>
	/// 关键字
	/// </summary>
	public List<string> KeyWork;
	/// <summary>
	/// 金币
	/// </summary>
	public int Gold;
	/// <summary>
	/// 钻石
	/// </summary>
	public float Money;
	/// <summary>
	/// 解锁声望
	/// </summary>
	public int UnlockRepute;
	/// <summary>
	/// This field comes from the table as an int. Nothing in this file reads it.
	/// </summary>
	public int Enable;
}
/// <summary>
/// MainShopItemInfo字典操作类
/// </summary>
public class MainShopItemInfoDictionary : Singleton<MainShopItemInfoDictionary>
{
	/// <summary>
	/// MainShopItemInfoDictionary构造函数
	/// </summary>
	public MainShopItemInfoDictionary()
	{

	}

	/// <summary>
	/// 返回MainShopItemInfo项目新建参数类
	/// </summary>
	/// <param name='key'>参数ID</param>
	/// <returns>返回MainShopItemInfo项目参数类</returns>
	public static MainShopItemInfo GetNewParam(int key)
	{
		// The first call from any static accessor loads the table on demand.
		if (!isInit)
		{
			Singleton<MainShopItemInfoDictionary>.Instance.InitDictionary();
		}
		return Singleton<MainShopItemInfoDictionary>.Instance._GetNewParam(key);
	}

	/// <summary>
	/// 返回MainShopItemInfo项目参数类
	/// </summary>
	/// <param name='key'>参数ID</param>
	/// <returns>返回MainShopItemInfo项目参数类</returns>
	public static MainShopItemInfo GetParam(int key)
	{
		if (!isInit)
		{
			Singleton<MainShopItemInfoDictionary>.Instance.InitDictionary();
		}
		return Singleton<MainShopItemInfoDictionary>.Instance._GetParam(key);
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
		string[] strs = ReadTable.Read(string.Format("Table/MainShopItemInfo.txt"));

		// 对每一行代表的数据进行分析
		for (int i = 0; i < strs.Length; i++)
		{
			// 调用重载函数
			if (!string.IsNullOrEmpty(strs[i]))
			{
				// A row that fails to parse is logged and skipped. The item is then missing, and
				// GetParam for its ID returns null.
				try
				{
					var param = JsonUtility.FromJson<MainShopItemInfo>(strs[i]);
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
	private void AddParam(string str, int key, MainShopItemInfo value)
	{
		// Only the first row for an ID is kept. A later duplicate is logged and left out of all
		// three stores.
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
	private MainShopItemInfo _GetNewParam(int key)
	{
		if (TableStr.ContainsKey(key))
		{
			// This parses the stored line again, so ItemEffect, AdventureEffect and KeyWork come
			// back as new objects the caller may change.
			return JsonUtility.FromJson<MainShopItemInfo>(TableStr[key]);
		}
		Debug.LogError(string.Format("不存在的key:{0}", key));
		return null;
	}

	/// <summary>
	/// 通过ID得到对应结构，并返回该结果
	/// </summary>
	private MainShopItemInfo _GetParam(int key)
	{
		// This returns the cached instance shared by all callers, or null with an error log if the
		// key is unknown.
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
	private MainShopItemInfo[] _GetParamAll()
	{
		// This builds a new array each call, holding the cached objects in dictionary order.
		MainShopItemInfo[] InfoArray = new MainShopItemInfo[Table.Count];
		int i = 0;
		foreach (KeyValuePair<int, MainShopItemInfo> data in Table)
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
	public static MainShopItemInfo[] GetParamAll()
	{
		if (!isInit)
		{
			Singleton<MainShopItemInfoDictionary>.Instance.InitDictionary();
		}
		return Singleton<MainShopItemInfoDictionary>.Instance._GetParamAll();
	}

	/// <summary>
	/// 获得参数集
	/// </summary>
	/// <returns>参数集</returns>
	public static List<MainShopItemInfo> GetParamList()
	{
		if (!isInit)
		{
			Singleton<MainShopItemInfoDictionary>.Instance.InitDictionary();
		}
		// This returns the live internal list in file order. Adding or removing entries changes
		// the table for everyone.
		return Singleton<MainShopItemInfoDictionary>.Instance.ParamList;
	}

	private List<MainShopItemInfo> ParamList = new List<MainShopItemInfo>();

	private Dictionary<int, MainShopItemInfo> Table = new Dictionary<int, MainShopItemInfo>();//保存Json数据的地方

	private Dictionary<int, string> TableStr = new Dictionary<int, string>();

	private static bool isInit = false;
}
