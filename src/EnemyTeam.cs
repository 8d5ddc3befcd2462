/*
 * Defines the EnemyTeam data row and a lazily loaded table of them read from Table/EnemyTeam.txt,
 * one JSON object per line. EnemyTeamDictionary parses every line into Table by ID, keeps the raw
 * text in TableStr and the accepted rows in ParamList. Each static accessor triggers
 * InitDictionary on first use through the static isInit flag.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class EnemyTeam
{
    public int      ID;
    public string   EnemyTeamIcon;
    public int[]    EnemyIDs;
    public List<int>  Modes;
    public List<int>  Worlds;
    public string BackGround;
    public int      Difficulty;
    /// <summary>
    /// Initialised to 0, so a line without PlayState leaves it at 0. Objects from GetParam are
    /// shared, so setting this on one changes it for all later GetParam callers, while GetNewParam
    /// copies start again from the file value.
    /// </summary>
    public int      PlayState = 0;
}

public class EnemyTeamDictionary : Singleton<EnemyTeamDictionary>
{
    List<EnemyTeam> ParamList = new List<EnemyTeam>();
    Dictionary<int, EnemyTeam> Table = new Dictionary<int, EnemyTeam>();
    Dictionary<int, string> TableStr = new Dictionary<int, string>();
    static bool isInit = false;
    public EnemyTeamDictionary() { }
    /// <summary>
    /// 敌人组ID
    /// </summary>
    /// <param name="key">获取的ID</param>
    /// <returns>返回Json的class</returns>
    public static EnemyTeam GetNewParam(int key)
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance._GetNewParam(key);
    }

    public static EnemyTeam GetParam(int key)
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance._GetParam(key);
    }
	/// <summary>
	/// 初始化字典 按ID
	/// </summary>
	public void InitDictionary()
	{
		// Clearing first lets a second call reload from the file without duplicate-key errors
		// against the old rows.
		Table.Clear();
		TableStr.Clear();
		ParamList.Clear();
		//给定表地址
		string[] read_table = ReadTable.Read(string.Format("Table/EnemyTeam.txt"));
		//解析
		foreach (string text in read_table)
		{
			if (string.IsNullOrEmpty(text))
            {
                continue;
            }
            try
            {
                EnemyTeam team = UnityEngine.JsonUtility.FromJson<EnemyTeam>(text);
			    // A parse failure, or an exception reading ID, is caught below; the line is logged
			    // as it is and loading continues.
			    AddParam(text, team.ID, team);
            }
            catch
            {
                UnityEngine.Debug.LogError(text);
            }
		}
		isInit = true;
	}
    /// <summary>
    /// 添加对应的Json
    /// </summary>
    /// <param name="str">Json</param>
    /// <param name="key">返回的Key</param>
    /// <param name="value">返回的value</param>
    void AddParam(string str, int key, EnemyTeam value)
    {
        if (Table.ContainsKey(key))
        {
            UnityEngine.Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
        }
        else
        {
            Table.Add(key, value);
            TableStr.Add(key, str);
            ParamList.Add(value);
        }
    }
    /// <summary>
    /// 获取获取获取
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    EnemyTeam _GetNewParam(int key)
	{
		if (TableStr.ContainsKey(key))
		{
			// Each call re-parses the saved text into a new EnemyTeam, so its Modes and Worlds
			// lists are separate from the cached row's.
			return UnityEngine.JsonUtility.FromJson<EnemyTeam>(TableStr[key]);
		}

		UnityEngine.Debug.LogError(string.Format("不存在的key:{0}", key));
		return null;
	}
    /// <summary>
    /// 获取获取获取 老的
    /// </summary>
    /// <param name="key">获取的key</param>
    /// <returns>返回Json的class</returns>
    EnemyTeam _GetParam(int key)
    {
        if (Table.ContainsKey(key))
        {
            return Table[key];
        }

        UnityEngine.Debug.LogError(string.Format("不存在的key:{0}", key));
        return null;
    }
    /// <summary>
    /// 获取全部
    /// </summary>
    /// <returns></returns>
    EnemyTeam[] _GetParamAll()
    {
        // Sized from Table.Count, which matches the number of entries the loop writes, so every
        // slot is filled.
        EnemyTeam[] array = new EnemyTeam[Table.Count];
        int i = 0;
        foreach (var item in Table)
        {
            array[i] = item.Value;
            i++;
        }
        return array;
    }
    public static EnemyTeam[] GetParamAll()
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance._GetParamAll();
    }
    public static List<EnemyTeam> GetParamList()
    {
        if (isInit == false)
        {
            Instance.InitDictionary();
        }
        return Instance.ParamList;
    }
}
