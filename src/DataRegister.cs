using System.Collections.Generic;

/// <summary>
/// String-keyed int store behind Global.SingleDatas, UnlockDatas, AdventureData and FightData.
/// An unknown key reads as 0; ToArray gives one entry per key in the order the keys were first
/// stored, which is how the save file keeps "InAdventure" first and the stage ids in order.
/// </summary>
public class DataRegister
{
    private Dictionary<string, stringIntKV> Table = new Dictionary<string, stringIntKV>();
    private List<stringIntKV> ParamList = new List<stringIntKV>();

    public int GetValue(string key)
    {
        stringIntKV kv;
        if (Table.TryGetValue(key, out kv))
        {
            return kv.value;
        }
        return 0;
    }

    /// <summary>
    /// Inserts the key or overwrites its value; an existing key keeps its place in the order.
    /// </summary>
    public void SetData(string key, int value)
    {
        stringIntKV kv;
        if (Table.TryGetValue(key, out kv))
        {
            kv.value = value;
        }
        else
        {
            kv = new stringIntKV(key, value);
            Table.Add(key, kv);
            ParamList.Add(kv);
        }
    }

    /// <summary>
    /// Adds to the current value; an unknown key starts from 0.
    /// </summary>
    public void AddData(string key, int value = 1)
    {
        SetData(key, GetValue(key) + value);
    }

    /// <summary>
    /// Returns the value (0 for an unknown key) and removes the key.
    /// </summary>
    public int GetValueThenRemove(string key)
    {
        stringIntKV kv;
        if (Table.TryGetValue(key, out kv))
        {
            Table.Remove(key);
            ParamList.Remove(kv);
            return kv.value;
        }
        return 0;
    }

    public void ClearAll()
    {
        Table.Clear();
        ParamList.Clear();
    }

    /// <summary>
    /// Copies of the entries in insertion order; changing the list does not change the register.
    /// </summary>
    public List<stringIntKV> ToArray()
    {
        List<stringIntKV> list = new List<stringIntKV>(ParamList.Count);
        for (int i = 0; i < ParamList.Count; i++)
        {
            list.Add(new stringIntKV(ParamList[i].name, ParamList[i].value));
        }
        return list;
    }
}
