using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 高级事件
/// </summary>
[System.Serializable]
public class HighAction
{
	public int ID;
	/// <summary>
	/// 横向名称
	/// </summary>
	public string Name;
	/// <summary>
	/// 提示描述
	/// </summary>
	public string Description;
	/// <summary>
	/// 技能图表名称
	/// </summary>
	public string IconName;

	/// <summary>
	/// 判定管理类
	/// </summary>
	public Determine Determine;
	/// <summary>
	/// 触发器执行的行为树
	/// </summary>
	public BaseAction[] BaseAction1;
	/// <summary>
	/// 触发器执行的行为树
	/// </summary>
	public BaseAction[] BaseAction2;
	/// <summary>
	/// 行为值1
	/// </summary>
	public string[] BaseActionValues1;
	/// <summary>
	/// 行为值2
	/// </summary>
	public string[] BaseActionValues2;
	/// <summary>
	/// 关键字
	/// </summary>
	public List<string> Keywords;
	/// <summary>
	/// 触发器1
	/// </summary>
	public string WorkTriggerName;
	/// <summary>
	/// 触发器2
	/// </summary>
	public string CostTriggerName;
	/// <summary>
	/// 目标类型
	/// </summary>
	public int ActionTarget;
	/// <summary>
	/// 施加范围
	/// </summary>
	public int BuffTarget;
	/// <summary>
	/// 工作时间参数
	/// </summary>
	public string PreActionWorkTime;
	/// <summary>
	/// Buff持续参数
	/// </summary>
	public string PreBuffDuration;
	public string BuffOnVfx;
	/// <summary>
	/// 预热特效
	/// </summary>
	public string PreheatingVfx;
	public int PreheatingVfxPos;
	/// <summary>
	/// 目标身上的特效名称
	/// </summary>
	public string TargetVfx;
	public int VfxType;
	public float StartDelay;
	public float ActionInterval;
	public float ActionDelay;
	/// <summary>
	/// 动画后摇
	/// </summary>
	public int actionWorkTime;
	/// <summary>
	/// Buff持续时间
	/// </summary>
	public int BuffDuration;
	/// <summary>
	/// 出手价值
	/// </summary>
	public int currentWordActionValue;

	public string SourceCard;
}
/// <summary>
/// HighAction字典操作类
/// </summary>
public class HighActionDictionary : Singleton<HighActionDictionary>
{
	/// <summary>
	/// HighActionDictionary构造函数
	/// </summary>
	public HighActionDictionary()
	{

	}

	/// <summary>
	/// 返回HighAction项目新建参数类
	/// </summary>
	/// <param name='key'>参数ID</param>
	/// <returns>返回HighAction项目参数类</returns>
	public static HighAction GetNewParam(int key)
	{
		// The first static call from any accessor loads the table on demand.
		if (!isInit)
		{
			Singleton<HighActionDictionary>.Instance.InitDictionary();
		}
		return Singleton<HighActionDictionary>.Instance._GetNewParam(key);
	}

	/// <summary>
	/// 返回HighAction项目参数类
	/// </summary>
	/// <param name='key'>参数ID</param>
	/// <returns>返回HighAction项目参数类</returns>
	public static HighAction GetParam(int key)
	{
		if (!isInit)
		{
			Singleton<HighActionDictionary>.Instance.InitDictionary();
		}
		return Singleton<HighActionDictionary>.Instance._GetParam(key);
	}

	/// <summary>
	/// 读取文档,初始化所有表中的内容
	/// </summary>
	public void InitDictionary()
	{
		// Clearing all three stores first means a second call replaces the table instead of adding
		// to it.
		Table.Clear();
		TableStr.Clear();
		ParamList.Clear();

		// 读取表中的数据，显示为string[]格式
		string[] strs = ReadTable.Read(string.Format("Table/HighAction.txt"));

		// 对每一行代表的数据进行分析
		for (int i = 0; i < strs.Length; i++)
		{
			// 调用重载函数
			if (!string.IsNullOrEmpty(strs[i]))
			{
				// A row that fails to parse is logged and skipped.
				try
				{
					var param = JsonUtility.FromJson<HighAction>(strs[i]);
					// A row with no ID field parses with ID 0 and is stored under key 0.
					AddParam(strs[i], param.ID, param);
				}
				catch
				{
					Debug.LogError(strs[i]);
				}
			}
		}
		// This is set even when rows failed, so those rows are not read again until InitDictionary
		// is called again.
		isInit = true;
	}

	/// <summary>
	/// 将ID及其对应的结构放入指定字典
	/// </summary>
	private void AddParam(string str, int key, HighAction value)
	{
		// When an ID repeats, the first row is kept and the later one is dropped without a log.
		// All three stores skip it, so they stay the same size.
		if (Table.ContainsKey(key))
		{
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
	private HighAction _GetNewParam(int key)
	{
		// This parses the stored JSON line again and returns an independent copy. An unknown key
		// gives null without a log.
		if (TableStr.ContainsKey(key))
		{
			return JsonUtility.FromJson<HighAction>(TableStr[key]);
		}
		return null;
	}

	/// <summary>
	/// 通过ID得到对应结构，并返回该结果
	/// </summary>
	private HighAction _GetParam(int key)
	{
		// This returns the shared cached instance, and an unknown key gives null without a log.
		// Changes to the result affect every other reader.
		if (Table.ContainsKey(key))
		{
			return Table[key];
		}
		return null;
	}

	/// <summary>
	/// 获得所有参数
	/// </summary>
	/// <returns>所有的参数</returns>
	private HighAction[] _GetParamAll()
	{
		// This builds a fresh array of the cached instances in dictionary enumeration order.
		HighAction[] InfoArray = new HighAction[Table.Count];
		int i = 0;
		foreach (KeyValuePair<int, HighAction> data in Table)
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
	public static HighAction[] GetParamAll()
	{
		if (!isInit)
		{
			Singleton<HighActionDictionary>.Instance.InitDictionary();
		}
		return Singleton<HighActionDictionary>.Instance._GetParamAll();
	}

	/// <summary>
	/// 获得参数集
	/// </summary>
	/// <returns>参数集</returns>
	public static List<HighAction> GetParamList()
	{
		if (!isInit)
		{
			Singleton<HighActionDictionary>.Instance.InitDictionary();
		}
		// This returns the live internal list in file order. Changing it changes the table for all
		// callers.
		return Singleton<HighActionDictionary>.Instance.ParamList;
	}

	private List<HighAction> ParamList = new List<HighAction>();

	private Dictionary<int, HighAction> Table = new Dictionary<int, HighAction>();//保存Json数据的地方

	private Dictionary<int, string> TableStr = new Dictionary<int, string>();

	private static bool isInit = false;
}
