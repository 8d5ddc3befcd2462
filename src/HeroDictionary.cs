/*
 * Loads Hero rows from the Hero table, one JSON object per line, into a cache built on first use.
 * Every public static getter checks the shared isInit flag, runs InitDictionary once if needed,
 * and then forwards to a private method on the singleton instance. InitDictionary fills three
 * collections together: Table maps each ID to its parsed object, TableStr maps each ID to its raw
 * JSON line, and ParamList keeps the accepted objects in file order.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HeroDictionary字典操作类
/// </summary>
public class HeroDictionary : Singleton<HeroDictionary>
{
	/// <summary>
	/// 构造函数
	/// </summary>
	public HeroDictionary()
	{

	}

	/// <summary>
	/// 返回Hero项目新建参数类
	/// </summary>
	/// <param name='key'>参数ID</param>
	/// <returns>返回Hero项目参数类</returns>
	public static Hero GetNewParam(int key)
	{
		// isInit is static and is set only at the end of InitDictionary. The first call to any
		// getter pays for reading the whole file, and later calls skip that step.
		if (!isInit)
		{
			Singleton<HeroDictionary>.Instance.InitDictionary();
		}
		return Singleton<HeroDictionary>.Instance._GetNewParam(key);
	}

	/// <summary>
	/// 返回Hero项目参数类
	/// </summary>
	/// <param name='key'>参数ID</param>
	/// <returns>返回Hero项目参数类</returns>
	public static Hero GetParam(int key)
	{
		if (!isInit)
		{
			Singleton<HeroDictionary>.Instance.InitDictionary();
		}
		return Singleton<HeroDictionary>.Instance._GetParam(key);
	}

	/// <summary>
	/// 读取文档,初始化所有表中的内容
	/// </summary>
	public void InitDictionary()
	{
		Table.Clear();
		TableStr.Clear();
		ParamList.Clear();

		// 读取表中的数据，显示为string[]格式
		string[] strs = ReadTable.Read(string.Format("Table/Hero.txt"));

		// 对每一行代表的数据进行分析
		for (int i = 0; i < strs.Length; i++)
		{
			// 调用重载函数
			if (!string.IsNullOrEmpty(strs[i]))
			{
				// A line that is not valid JSON makes JsonUtility throw. The catch logs the raw
				// line and the loop moves on, so one bad row does not stop the rest from loading.
				try
				{
					var param = JsonUtility.FromJson<Hero>(strs[i]);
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
	private void AddParam(string str, int key, Hero value)
	{
		// When two rows share an ID, the first one wins. For example, a second line with ID 3 is
		// only logged, and Table, TableStr and ParamList all still hold the first line's data.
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
	private Hero _GetNewParam(int key)
	{
		if (TableStr.ContainsKey(key))
		{
			return JsonUtility.FromJson<Hero>(TableStr[key]);
		}
		Debug.LogError(string.Format("不存在的key:{0}", key));
		return null;
	}

	/// <summary>
	/// 通过ID得到对应结构，并返回该结果
	/// </summary>
	private Hero _GetParam(int key)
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
	private Hero[] _GetParamAll()
	{
		Hero[] InfoArray = new Hero[Table.Count];
		int i = 0;
		foreach (KeyValuePair<int, Hero> data in Table)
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
	public static Hero[] GetParamAll()
	{
		if (!isInit)
		{
			Singleton<HeroDictionary>.Instance.InitDictionary();
		}
		return Singleton<HeroDictionary>.Instance._GetParamAll();
	}

	/// <summary>
	/// 获得参数集
	/// </summary>
	/// <returns>参数集</returns>
	public static List<Hero> GetParamList()
	{
		if (!isInit)
		{
			Singleton<HeroDictionary>.Instance.InitDictionary();
		}
		return Singleton<HeroDictionary>.Instance.ParamList;
	}

	private List<Hero> ParamList = new List<Hero>();

	private Dictionary<int, Hero> Table = new Dictionary<int, Hero>();//保存Json数据的地方

	private Dictionary<int, string> TableStr = new Dictionary<int, string>();

	private static bool isInit = false;
}
