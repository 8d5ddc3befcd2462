/*
 * Loads Table/RewardConfig.txt on the first static call into RewardConfig objects keyed by ID, and
 * answers lookups from that cache. InitDictionary runs each JSON row from ReadTable.Read through
 * JsonUtility. AddParam then files the row in three parallel stores: the shared object, its raw
 * JSON and a file-order list. GetParam hands out the shared object, while GetNewParam deserializes
 * the stored JSON again for a private copy.
 */
using UnityEngine;
using System.Collections.Generic;
public class RewardConfigDictionary : Singleton<RewardConfigDictionary>
{
    //表列表
    private List<RewardConfig> ParamList = new List<RewardConfig>();
    //表内容
    private Dictionary<int, RewardConfig> Table = new Dictionary<int, RewardConfig>();
    /// <summary>
    /// Raw JSON per key, kept so that GetNewParam can build a copy no other caller holds.
    /// </summary>
    private Dictionary<int, string> TableStr = new Dictionary<int, string>();
    //是否已经初始化
    private static bool isInit = false;

    public static RewardConfig GetNewParam( int key){
        // isInit is static, so the table is read once per run unless InitDictionary is called
        // again.
        if (!isInit)
            Singleton<RewardConfigDictionary>.Instance.InitDictionary();

        return Singleton<RewardConfigDictionary>.Instance._GetNewParam(key);
    }
    //传入key，获得唯一单式
    public static RewardConfig GetParam(int key)
    {
        if(!isInit)
            Singleton<RewardConfigDictionary>.Instance.InitDictionary();

        return Singleton<RewardConfigDictionary>.Instance._GetParam(key);
    }

    //初始化哈希表
    public void InitDictionary()
    {
        // 清空存储
        Table.Clear();
        TableStr.Clear();
		ParamList.Clear();
        string[] rawValues = ReadTable.Read(string.Format("Table/RewardConfig.txt"));
        // Null slots from ReadTable (blank lines) are skipped. A row that JsonUtility rejects is
        // logged and left out, and the rest still load.
        for (int i = 0; i < rawValues.Length; i++)
        {
            if (!string.IsNullOrEmpty(rawValues[i]))
            {
                try
                {
                    // 创建新实例
                    RewardConfig value = JsonUtility.FromJson<RewardConfig>(rawValues[i]);
                    AddParam(rawValues[i],value.ID, value);
                }
                catch
                {
                    Debug.LogError(rawValues[i]);
                }
            }
        }
        isInit = true;
    }

    //添加条目
    private void AddParam(string str,int key, RewardConfig value)
    {
        // On a duplicate ID the first row wins and the later one is dropped; a row with no ID cell
        // lands on key 0.
        if (Table.ContainsKey(key))
        {
            Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
            return;
        }

        Table.Add(key, value);
        TableStr.Add(key, str);
		ParamList.Add(value);
    }

	private RewardConfig _GetNewParam( int key){
		if(TableStr.ContainsKey(key)){
			return JsonUtility.FromJson<RewardConfig>(TableStr[key]);
		}
		Debug.LogError(string.Format("不存在的key:{0}",key));
		return null;
	}

    //查询条目
    private RewardConfig _GetParam(int key)
    {
        if (Table.ContainsKey(key))
        {
            return Table[key];
        }
        Debug.LogError(string.Format("不存在的key:{0}",key));
        return null;
    }

    //查询所有条目
    private RewardConfig[] _GetParamAll()
    {
        RewardConfig[] val = new RewardConfig[Table.Count];

        int i = 0;
        // Order follows Dictionary enumeration, which is not promised to match the file;
        // GetParamList keeps file order.
        foreach ( KeyValuePair<int,RewardConfig> value in Table)
        {
            val[i] = value.Value;
            i++;
        }
        return val;
    }
    //查询所有条目
    public static RewardConfig[] GetParamAll()
    {
        if (!isInit)
            Singleton<RewardConfigDictionary>.Instance.InitDictionary();

        return Singleton<RewardConfigDictionary>.Instance._GetParamAll();
    }

    public static List<RewardConfig> GetParamList()
    {
        if (!isInit)
            Singleton<RewardConfigDictionary>.Instance.InitDictionary();

		// Returns the live list, so changes made by the caller alter the cached list.
		return Singleton<RewardConfigDictionary>.Instance.ParamList;
    }
}
