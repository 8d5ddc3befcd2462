/*
 * Turns gameplay events into counters in Global.SingleDatas and then checks every achievement
 * against them. Each public event method adds to one or more named counters and then calls
 * RefreshAllAchievement. That method reads each achievement's counter, taking it from
 * Global.UnlockDatas when the name contains "unlock", enables those that have reached their target
 * and recounts UnlockCount. Awake fills Achievements before any refresh can index it. Refreshes
 * during play pass true so the unlock view announces new achievements, while the load-time pass
 * passes false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementControl : SingletonComponent<AchievementControl>
{
    /// <summary>
    /// Filled from AchievementDictionary by LoadAllAchievement; each entry's CurrentValue and
    /// Enable are rewritten on every refresh.
    /// </summary>
    public List<Achievement> Achievements;
    /// <summary>
    /// Number of entries with Enable == 1, recounted from zero on each refresh.
    /// </summary>
    public int UnlockCount;

    /// <summary>
    /// married achievement with action
    /// </summary>
    /// <param name="itemType"></param>
    /// <param name="itemID"></param>
    public void UnlockItem(int itemType, int itemID)
    {
        //special achievement
        if (itemType == 1 && itemID == 4001)
        {
            // Only card type 1 with ID 4001 writes a counter; other items still run a refresh,
            // which also rereads Global.UnlockDatas.
            Global.SingleDatas.AddData("FoundCard4001", 1);
        }
        RefreshAllAchievement(true);
    }

    public void UnlockAchievement(string key)
    {
        // Bumps the given key by 1, so calling it three times with the same key leaves that
        // counter at 3 for the achievement whose DetermineName matches.
        Global.SingleDatas.AddData(key, 1);
        RefreshAllAchievement(true);
    }

    public void KillEnemy(int enemyID)
    {
        Global.SingleDatas.AddData("KillEnemyCount", 1);
        // Keeps both a total and a per-enemy counter, e.g. enemy 7 increments "KillEnemyCount" and
        // "KillEnemy_7".
        Global.SingleDatas.AddData("KillEnemy_" + enemyID, 1);
        RefreshAllAchievement(true);
    }

    public void MakeAttack(int damage)
    {
        //special achievement
        if (damage >= 100)
        {
            // The refresh runs only when the threshold is met; hits under 100 change nothing and
            // skip the achievement pass.
            Global.SingleDatas.AddData("SingleAttackDamageGreaterThan100", 1);
            RefreshAllAchievement(true);
        }
    }

    public void MakeDamage(int damage)
    {
        // Adds the damage amount rather than 1, so hits of 30 and 45 raise TotalDamageCount by 75.
        Global.SingleDatas.AddData("TotalDamageCount", damage);
        RefreshAllAchievement(true);
    }

    public void FinishEvent(int eventID)
    {
        // The key is the prefix and the ID with no separator, e.g. event 12 gives "FinishEvent12";
        // StartStage and FinishStage build their keys the same way.
        Global.SingleDatas.AddData("FinishEvent" + eventID, 1);
        RefreshAllAchievement(true);
    }

    public void StartStage(int stageID)
    {
        Global.SingleDatas.AddData("StartStage" + stageID, 1);
        RefreshAllAchievement(true);
    }

    public void FinishStage(int stageID)
    {
        Global.SingleDatas.AddData("FinishStage" + stageID, 1);
        RefreshAllAchievement(true);
    }

    public void FinishGame(int worldID)
    {
        // A run with hero 1000 records nothing and skips the refresh.
        if (AdventureData.CurrentSkin.HeroID == 1000)
        {
            return;
        }

        Global.SingleDatas.AddData("FinishGame" + worldID, 1);
        // Per-hero completion counter, e.g. hero 1003 gives "FinishGame_Hero1003".
        Global.SingleDatas.AddData("FinishGame_Hero" + AdventureData.CurrentSkin.HeroID, 1);

        if (AdventureData.Cards.Count >= 30)
        {
            Global.SingleDatas.AddData("FinishGame_CardOver30", 1);
        }
        if (Global.AdventureData.GetValue("GetRelics11006") == 1)
        {
            Global.SingleDatas.AddData("GetRelics11006", 1);
        }
        if (AdventureData.Coins.GetValue() >= 1000)
        {
            Global.SingleDatas.AddData("FinishGame_CoinsOver30", 1);
        }

        // The run-end checks here read per-run counters from Global.AdventureData; a counter of 0
        // means it never happened during this run.
        if (Global.AdventureData.GetValue("UpgradeCardCount") == 0)
        {
            Global.SingleDatas.AddData("FinishGame_UpgradeCardNeverInMarket", 1);
        }

        if (AdventureData.actionPoint == 0)
        {
            Global.SingleDatas.AddData("FinishGame_NeverWasteActionPoint", 1);
        }

        // Scans the final deck; a deck with no Range cards counts here, and the next check does
        // the same for Melee cards.
        if (AdventureData.Cards.FindAll(x => x.Card.CardType == CardTypeEnum.Range).Count == 0)
        {
            Global.SingleDatas.AddData("FinishGame_NoRangeCard", 1);
        }
        if (AdventureData.Cards.FindAll(x => x.Card.CardType == CardTypeEnum.Melee).Count == 0)
        {
            Global.SingleDatas.AddData("FinishGame_NoMeleeCard", 1);
        }
        // Counts when startTime has zero hours and fewer than 30 minutes, e.g. 0:29 counts while
        // 0:30 or 1:10 do not.
        if (AdventureData.startTime.Hours == 0 && AdventureData.startTime.Minutes < 30)
        {
            Global.SingleDatas.AddData("FinishGame_In30Minutes", 1);
        }

        if (AdventureData.CurrentSkin.HeroID == 1001)
        {
            // More than 4 means at least five Melee cards in the deck.
            if (AdventureData.Cards.FindAll(x => x.Card.CardType == CardTypeEnum.Melee).Count > 4)
            {
                Global.SingleDatas.AddData("FinishGame_Use1001With5MeleeCard", 1);
            }
        }
        if (AdventureData.CurrentSkin.HeroID == 1002)
        {
            if (Global.AdventureData.GetValue("CureCount") == 0)
            {
                Global.SingleDatas.AddData("FinishGame_UseSwordMastAndNoCureInTavern", 1);
            }
        }
        if (AdventureData.CurrentSkin.HeroID == 1003)
        {
            if (Global.AdventureData.GetValue("TotalRelics") == 0)
            {
                Global.SingleDatas.AddData("FinishGame_Use1003AndNeverGetRelics", 1);
            }
        }
        if (AdventureData.CurrentSkin.HeroID == 1004)
        {
            if (AdventureData.Cards.FindAll(x => x.Card.CardType == CardTypeEnum.Curse).Count == 0)
            {
                Global.SingleDatas.AddData("FinishGame_Use1004AndNoCurseCard", 1);
            }
        }
        if (AdventureData.CurrentSkin.HeroID == 1005)
        {
            // Hero 1005 counts only when none of the six listed card IDs is in the deck; any one
            // of them present stops the chain.
            if (AdventureData.Cards.FindAll(x => x.Card.ID == 1001).Count == 0)
                if (AdventureData.Cards.FindAll(x => x.Card.ID == 2001).Count == 0)
                    if (AdventureData.Cards.FindAll(x => x.Card.ID == 3002).Count == 0)
                        if (AdventureData.Cards.FindAll(x => x.Card.ID == 11001).Count == 0)
                            if (AdventureData.Cards.FindAll(x => x.Card.ID == 12001).Count == 0)
                                if (AdventureData.Cards.FindAll(x => x.Card.ID == 13002).Count == 0)
                                {
                                    Global.SingleDatas.AddData("FinishGame_Use1005NoNormalCard", 1);
                                }
        }
        if (AdventureData.CurrentSkin.HeroID == 1006)
        {
            if (AdventureData.Coins.GetValue() < 100)
            {
                Global.SingleDatas.AddData("FinishGame_Use1006AndCoinLess100", 1);
            }
        }
        // A single refresh runs after all run-end counters are written.
        RefreshAllAchievement(true);
    }

    private void Awake()
    {
        LoadAllAchievement();
    }

    public void LoadAllAchievement()
    {
        Achievements = AchievementDictionary.GetParamList();
        // Passing false lets achievements already met by saved counters become enabled without
        // showing unlock tips.
        RefreshAllAchievement(false);
    }

    public void RefreshAllAchievement(bool TipNewAch)
    {
        UnlockCount = 0;
        for (int i = 0; i < Achievements.Count; i++)
        {
            Achievement ach = Achievements[i];

            if (ach.DetermineName.ToLower().Contains("unlock"))
            {
                // Drops the first six characters to get the UnlockDatas key, e.g. "UnlockHero1"
                // becomes "Hero1".
                string unlockKey = ach.DetermineName.Remove(0, 6);
                ach.CurrentValue = Global.UnlockDatas.GetValue(unlockKey);
            }
            else
            {
                ach.CurrentValue = Global.SingleDatas.GetValue(ach.DetermineName);
            }
            // Enable only ever moves from 0 to 1 here, so each achievement is announced at most
            // once after a load.
            if (ach.CurrentValue >= ach.DetermineValue && ach.Enable == 0)
            {
                ach.Enable = 1;
                if (TipNewAch)
                    ViewBase<AchievementUnlockView>.Instance.AddUnlockInfo(ach);
            }
            if (ach.Enable == 1)
            {
                // Counts achievements enabled earlier as well as ones enabled in this pass.
                UnlockCount++;
            }
        }
    }

}
