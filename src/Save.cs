using System.Collections.Generic;

/// <summary>
/// Content of the save file. Only public fields are written by JsonUtility, so the registers are
/// kept as lists of name/value pairs. BattleDatas holds a run in progress ("InAdventure" first),
/// in the records AdventureControl.LoadAdventure reads back.
/// </summary>
[System.Serializable]
public class Save
{
    /// <summary>
    /// Global.SingleDatas: gold, repute, tutorials, statistics.
    /// </summary>
    public List<stringIntKV> SingleDatas = new List<stringIntKV>();
    /// <summary>
    /// Global.UnlockDatas: unlock keys of the form "Type_ID".
    /// </summary>
    public List<stringIntKV> UnlockDatas = new List<stringIntKV>();
    /// <summary>
    /// Global.AdventureData: counters of the current run.
    /// </summary>
    public List<stringIntKV> AdventureDatas = new List<stringIntKV>();
    /// <summary>
    /// The current run; empty when no run is in progress.
    /// </summary>
    public List<stringIntKV> BattleDatas = new List<stringIntKV>();
    /// <summary>
    /// Utils_Mathf.randomRet, so a resumed run continues the same random sequence.
    /// </summary>
    public int RandomData;

    /// <summary>
    /// Memory to save: the persistent registers, the run counters, the random state and, only
    /// while a run is on, the run itself.
    /// </summary>
    public void GetGameData()
    {
        SingleDatas = Global.SingleDatas.ToArray();
        UnlockDatas = Global.UnlockDatas.ToArray();
        AdventureDatas = Global.AdventureData.ToArray();
        RandomData = Utils_Mathf.randomRet;
        BattleDatas = new List<stringIntKV>();
        if (!Global.InAdventure)
        {
            return;
        }

        // A register keeps the insertion order, so "InAdventure" stays the first record.
        DataRegister battleData = new DataRegister();
        battleData.SetData("InAdventure", 1);
        battleData.SetData("Mode", Global.Mode);
        battleData.SetData("World", Global.World);
        battleData.SetData("SkinID", AdventureData.CurrentSkin.ID);
        battleData.SetData("Health", AdventureData.heroData.health.GetValue());
        battleData.SetData("HealthMax", AdventureData.heroData.health.GetMaxValue());
        battleData.SetData("Coin", AdventureData.Coins.GetValue());
        // Elapsed seconds of the run; loading moves the start time back by this amount.
        battleData.SetData("Time", (int)(Utils_Time.GetCurrentTime() - AdventureData.startTime).TotalSeconds);
        battleData.SetData("LastDeckID", AdventureData.cardsNum);
        battleData.SetData("Stage", AdventureData.Stage);
        battleData.SetData("Level", AdventureData.level);
        battleData.SetData("TotalLevel", AdventureData.TotalLevel);
        battleData.SetData("ActionPoints", AdventureData.actionPoint);
        battleData.SetData("BossTeam", Global.BossTeam.ID);
        // Records below are split on '_' by LoadAdventure; the suffixes keep the names unique.
        for (int i = 0; i < AdventureData.Cards.Count; i++)
        {
            battleData.SetData("Card_" + AdventureData.Cards[i].DeckID, AdventureData.Cards[i].Card.ID);
        }
        for (int i = 0; i < AdventureData.Relics.Count; i++)
        {
            battleData.SetData("Relics_" + i, AdventureData.Relics[i].ID);
        }
        for (int i = 0; i < AdventureData.HideRelics.Count; i++)
        {
            battleData.SetData("HideRelics_" + i, AdventureData.HideRelics[i].ID);
        }
        for (int i = 0; i < AdventureData.ShowRelics.Count; i++)
        {
            battleData.SetData("ShowRelics_" + i, AdventureData.ShowRelics[i].ID);
        }
        foreach (EventConfig eventConfig in EventConfigDictionary.GetParamList())
        {
            battleData.SetData("Event_" + eventConfig.ID, eventConfig.Enable);
        }
        // The position packs the layer in the tens and the point in the units.
        battleData.SetData("Map_" + MapGenerator.SerializableMap(AdventureData.Layers),
            AdventureData.currentPoint.pointlayer * 10 + AdventureData.currentPoint.pointIndex);
        for (int i = 0; i < AdventureData.AllStageID.Length; i++)
        {
            battleData.SetData("StageID_" + i, AdventureData.AllStageID[i]);
        }
        BattleDatas = battleData.ToArray();
    }

    /// <summary>
    /// Save to memory, persistent part only. Unlock keys go through Global.UpdateUnlockData so the
    /// tables (relics, cards, hunts, shop items, tips) and the found count take them up again.
    /// The run itself is restored by GameManager.
    /// </summary>
    public void SetGameData()
    {
        foreach (stringIntKV kv in SingleDatas)
        {
            Global.SingleDatas.SetData(kv.name, kv.value);
        }
        foreach (stringIntKV kv in UnlockDatas)
        {
            Global.UpdateUnlockData(kv.name, kv.value);
        }
    }

    /// <summary>
    /// First start: the first world, and the hero and skin that start-up selects when no skin was
    /// saved (the second skin row), are unlocked. No run is in progress.
    /// </summary>
    public void CreateNewSave()
    {
        Skin skin = SkinDictionary.GetParamAll()[1];
        SingleDatas = new List<stringIntKV>();
        UnlockDatas = new List<stringIntKV>();
        UnlockDatas.Add(new stringIntKV("World_1", 1));
        UnlockDatas.Add(new stringIntKV("Hero_" + skin.HeroID, 1));
        UnlockDatas.Add(new stringIntKV("Skin_" + skin.ID, 1));
        AdventureDatas = new List<stringIntKV>();
        BattleDatas = new List<stringIntKV>();
        RandomData = Utils_Mathf.randomRet;
    }
}
