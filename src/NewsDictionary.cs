using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 新闻
/// </summary>
[System.Serializable]
public class News
{
	public int ID;
	/// <summary>
	/// 名称
	/// </summary>
	public string Name;
	/// <summary>
	/// 预制名称
	/// </summary>
	public string PrefabName;
	/// <summary>
	/// 优先级
	/// </summary>
	public int priority;
	/// <summary>
	/// 标题文本
	/// </summary>
	public string TitleText;
	/// <summary>
	/// 描述文本
	/// </summary>
	public string DesText;
	/// <summary>
	/// 按钮文本
	/// </summary>
	public string ButtonText;
	/// <summary>
	/// 按钮事件
	/// </summary>
	public string ButtonEvent;
	/// <summary>
	/// 判定
	/// </summary>
	public Determine Determine;
	public int Enable;
}
/// <summary>
/// News字典操作类
/// </summary>
public class NewsDictionary : Singleton<NewsDictionary>
{
	/// <summary>
	/// NewsDictionary构造函数
	/// </summary>
	public NewsDictionary()
	{

	}

	/// <summary>
	/// 返回News项目新建参数类
	/// </summary>
	/// <param name='key'>参数ID</param>
	/// <returns>返回News项目参数类</returns>
	public static News GetNewParam(int key)
	{
		// The first call from any static accessor loads the table on demand.
		if (!isInit)
		{
			Singleton<NewsDictionary>.Instance.InitDictionary();
		}
		return Singleton<NewsDictionary>.Instance._GetNewParam(key);
	}

	/// <summary>
	/// 返回News项目参数类
	/// </summary>
	/// <param name='key'>参数ID</param>
	/// <returns>返回News项目参数类</returns>
	public static News GetParam(int key)
	{
		if (!isInit)
		{
			Singleton<NewsDictionary>.Instance.InitDictionary();
		}
		return Singleton<NewsDictionary>.Instance._GetParam(key);
	}

	/// <summary>
	/// 读取文档,初始化所有表中的内容
	/// </summary>
	public void InitDictionary()
	{
		// The three stores are cleared together, so a reload replaces all rows.
		Table.Clear();
		TableStr.Clear();
		ParamList.Clear();

		// 读取表中的数据，显示为string[]格式
		string[] strs = ReadTable.Read(string.Format("Table/News.txt"));

		// 对每一行代表的数据进行分析
		for (int i = 0; i < strs.Length; i++)
		{
			// 调用重载函数
			if (!string.IsNullOrEmpty(strs[i]))
			{
				// A row that fails to parse is logged and skipped, and loading carries on.
				try
				{
					var param = JsonUtility.FromJson<News>(strs[i]);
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
	private void AddParam(string str, int key, News value)
	{
		// The first row for an ID wins. A later duplicate is logged and dropped from all three
		// stores.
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
	private News _GetNewParam(int key)
	{
		if (TableStr.ContainsKey(key))
		{
			// This parses the stored line again, so the returned Determine is a separate object
			// from the cached one.
			return JsonUtility.FromJson<News>(TableStr[key]);
		}
		Debug.LogError(string.Format("不存在的key:{0}", key));
		return null;
	}

	/// <summary>
	/// 通过ID得到对应结构，并返回该结果
	/// </summary>
	private News _GetParam(int key)
	{
		// This returns the cached instance, shared with every other caller, or null with an error
		// log if the key is unknown.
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
	private News[] _GetParamAll()
	{
		// This builds a new array each call, holding the same cached objects.
		News[] InfoArray = new News[Table.Count];
		int i = 0;
		foreach (KeyValuePair<int, News> data in Table)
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
	public static News[] GetParamAll()
	{
		if (!isInit)
		{
			Singleton<NewsDictionary>.Instance.InitDictionary();
		}
		return Singleton<NewsDictionary>.Instance._GetParamAll();
	}

	/// <summary>
	/// 获得参数集
	/// </summary>
	/// <returns>参数集</returns>
	public static List<News> GetParamList()
	{
		if (!isInit)
		{
			Singleton<NewsDictionary>.Instance.InitDictionary();
		}
		// This returns the live internal list in file order, not a copy.
		return Singleton<NewsDictionary>.Instance.ParamList;
	}

	private List<News> ParamList = new List<News>();

	private Dictionary<int, News> Table = new Dictionary<int, News>();//保存Json数据的地方

	private Dictionary<int, string> TableStr = new Dictionary<int, string>();

	private static bool isInit = false;
}
