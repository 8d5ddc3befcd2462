/*
 * Defines a level config row and a singleton cache that reads the LevelConfig table, one JSON
 * object per non-empty line, the first time any static getter needs it. Parsed rows go to Table by
 * ID, their source text goes to TableStr, and the objects go to ParamList in the order they were
 * accepted. Lookups then read these collections without touching the file again, unless
 * InitDictionary is called once more.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 关卡配置
/// </summary>
[System.Serializable]
public class LevelConfig
{
	public int ID;
	/// <summary>
	/// 游戏等级
	/// </summary>
	public int Level;
	/// <summary>
	/// 游戏等级经验值
	/// </summary>
	public int LevelExp;
	/// <summary>
	/// 对应的果实网格
	/// </summary>
	public int World;
	/// <summary>
	/// 包含的波次
	/// </summary>
	public int[] Stages;
	/// <summary>
	/// 关卡种类: Relics，card，legend
	/// </summary>
	public int Type;
	/// <summary>
	/// 解锁关卡道具ID
	/// </summary>
	public int UnlockItemID;
	/// <summary>
	/// Parsed from a nested JSON object in the row. GetParam returns the cached LevelConfig with
	/// this same nested object, while GetNewParam builds a new one from the stored line.
	/// </summary>
	public EventActionTree EventEffect;
}
/// <summary>
/// LevelConfig字典操作类
/// </summary>
public class LevelConfigDictionary : Singleton<LevelConfigDictionary>
{
	/// <summary>
	/// LevelConfigDictionary构造函数
	/// </summary>
	public LevelConfigDictionary()
	{

	}

	/// <summary>
	/// 返回LevelConfig项目新建参数类
	/// </summary>
	/// <param name='key'>参数ID</param>
	/// <returns>返回LevelConfig项目参数类</returns>
	public static LevelConfig GetNewParam(int key)
	{
		if (!isInit)
		{
			Singleton<LevelConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<LevelConfigDictionary>.Instance._GetNewParam(key);
	}

	/// <summary>
	/// 返回LevelConfig项目参数类
	/// </summary>
	/// <param name='key'>参数ID</param>
	/// <returns>返回LevelConfig项目参数类</returns>
	public static LevelConfig GetParam(int key)
	{
		if (!isInit)
		{
			Singleton<LevelConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<LevelConfigDictionary>.Instance._GetParam(key);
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
		string[] strs = ReadTable.Read(string.Format("Table/LevelConfig.txt"));

		// 对每一行代表的数据进行分析
		for (int i = 0; i < strs.Length; i++)
		{
			// 调用重载函数
			if (!string.IsNullOrEmpty(strs[i]))
			{
				// Both the parse and AddParam sit inside the try, so a failure in either is logged
				// with the offending line and that row is left out.
				try
				{
					var param = JsonUtility.FromJson<LevelConfig>(strs[i]);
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
	private void AddParam(string str, int key, LevelConfig value)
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
	private LevelConfig _GetNewParam(int key)
	{
		if (TableStr.ContainsKey(key))
		{
			// Re-parsing the saved line is what makes the copy independent. For example, changing
			// Stages on the returned object leaves Table's entry and later copies untouched.
			return JsonUtility.FromJson<LevelConfig>(TableStr[key]);
		}
		Debug.LogError(string.Format("不存在的key:{0}", key));
		return null;
	}

	/// <summary>
	/// 通过ID得到对应结构，并返回该结果
	/// </summary>
	private LevelConfig _GetParam(int key)
	{
		if (Table.ContainsKey(key))
		{
			// Every call for this key returns the same instance, so any change a caller makes to
			// it lasts until the table is reloaded.
			return Table[key];
		}
		Debug.LogError(string.Format("不存在的key:{0}", key));
		return null;
	}

	/// <summary>
	/// 获得所有参数
	/// </summary>
	/// <returns>所有的参数</returns>
	private LevelConfig[] _GetParamAll()
	{
		LevelConfig[] InfoArray = new LevelConfig[Table.Count];
		int i = 0;
		foreach (KeyValuePair<int, LevelConfig> data in Table)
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
	public static LevelConfig[] GetParamAll()
	{
		if (!isInit)
		{
			Singleton<LevelConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<LevelConfigDictionary>.Instance._GetParamAll();
	}

	/// <summary>
	/// 获得参数集
	/// </summary>
	/// <returns>参数集</returns>
	public static List<LevelConfig> GetParamList()
	{
		// A later call to InitDictionary replaces the contents of the list returned here, because
		// the list is cleared and refilled in place.
		if (!isInit)
		{
			Singleton<LevelConfigDictionary>.Instance.InitDictionary();
		}
		return Singleton<LevelConfigDictionary>.Instance.ParamList;
	}

	private List<LevelConfig> ParamList = new List<LevelConfig>();

	private Dictionary<int, LevelConfig> Table = new Dictionary<int, LevelConfig>();//保存Json数据的地方

	private Dictionary<int, string> TableStr = new Dictionary<int, string>();

	private static bool isInit = false;
}
