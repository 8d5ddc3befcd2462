/*
 * Static helpers for battle targeting and selection display. They all read the hero and enemy view
 * lists held by BattleControl.Instance, plus the static EnemySetViews slot list. GetActionTarget
 * turns a numeric target code into the views an action affects. GetPreSelectGroup gives the views
 * a card may highlight before a choice is made, and Select, PreSelect and their undo methods
 * switch those view states on and off. Element 0 of HeroViews is treated as the hero by
 * GetHeroView, GetHeroData and GetCharacterViewByModel. CallAllCharacter sends event triggers to
 * every model, while ChecckCrit and GetMainAction classify card and action data by keyword and
 * base action name.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System.Linq;
using System;

/// <summary>
/// 战斗中的一个帮助方法
/// </summary>
public class BattleHelper
{
    /// <summary>
    /// 英雄的视图组
    /// </summary>
    public static List<CharacterView> HeroViews
    {
        // Reads and writes go straight to BattleControl.Instance, so this list is the controller's
        // own list and assigning here replaces it there too; the instance must exist before any
        // call.
        get
        {
            return BattleControl.Instance._battleHeroViews;
        }
        set
        {
            BattleControl.Instance._battleHeroViews = value;
        }
    }
    /// <summary>
    /// 敌人组
    /// </summary>
    public static List<CharacterView> EnemyViews
    {
        // Same pass-through as HeroViews, backed by the controller's enemy list.
        get
        {
            return BattleControl.Instance._battleEnemyViews;
        }
        set
        {
            BattleControl.Instance._battleEnemyViews = value;
        }
    }

    /// <summary>
    /// 所有的敌人单位
    /// </summary>
    public static Vector3[] EnemyPos;
    /// <summary>
    /// 允许设置的敌人单位
    /// </summary>
    public static List<CharacterView> EnemySetViews;

    /// <summary>
    /// 通过技能获取相关人物列表，对于战斗卡牌，需要带入已选择角色，对于随机相关，需要调用方提前生成相关角色
    /// </summary>
    /// <param name="sourceView"></param>
    /// <param name="selectView"></param>
    /// <param name="targetType"></param>
    /// <returns></returns>
    public static List<CharacterView> GetActionTarget(CharacterView sourceView, CharacterView selectView, int targetType)
    {
        // Starts from a new list, but branch 2 can hand back the side list itself, so a caller
        // changing the result then changes the battle list. Codes that match no case return an
        // empty list.
        List<CharacterView> targetViews = new List<CharacterView>();
        // Codes below 100 are the simple forms: 0 is the source, 1 is the selected view, and 2 is
        // the enemy with the lowest health; any other value under 100 gives an empty list.
        if(targetType < 100)
        {
            
            if (targetType == 0)
            {
                targetViews.Add(sourceView);
            }
            else if (targetType == 1)
            {
                targetViews.Add(selectView);
            }
            if (targetType == 2)
            {
                // Only a strictly smaller health replaces the current pick, so ties keep the
                // earliest index. Because minIndex starts at 0, index 0 is chosen when no health
                // is below the start value, and an empty EnemyViews makes the final indexer throw.
                int minHealth = 99999;
                int minIndex =0;
                for (int i = 0; i < EnemyViews.Count; i++)
                {
                    if(EnemyViews[i].characterInBattleModel.health.GetValue() < minHealth)
                    {
                        minHealth = EnemyViews[i].characterInBattleModel.health.GetValue();
                        minIndex = i;
                    }
                }
                targetViews.Add(EnemyViews[minIndex]);
            }
        }
        else//tartgetType 扩展方式
        {
            // Codes of 100 and up hold three digits, for example 234 gives mainType 2, branchType
            // 3 and subType 4.
            int mainType = targetType / 100;
            int branchType = targetType % 100 / 10;
            int subType = targetType % 10;
            List<CharacterView> side = null;
            // Main types 1 to 3 first pick one side and then apply branchType to it: 1 is the
            // source's own side, 2 the opposing side, and 3 the side holding the selected view.
            // Membership is tested only against HeroViews, so any view outside it counts as an
            // enemy. Main types above 5 give an empty list.
            if (mainType <= 3)
            {
                if (mainType == 1)
                {
                    side = HeroViews.Contains(sourceView) ? HeroViews : EnemyViews;
                }
                else if (mainType == 2)
                {
                    side = HeroViews.Contains(sourceView) ? EnemyViews : HeroViews;
                }
                else if (mainType == 3)
                {
                    side = HeroViews.Contains(selectView) ? HeroViews : EnemyViews;
                }

                // A branchType other than 1 to 4 leaves the list empty.
                switch (branchType)
                {
                    case 1://根据规则获取{自上至下}
                        // Takes the first subType views in list order. For example, code 112 on a
                        // side of three gives the first two views, and a subType of 0 gives none.
                        for (int i = 0; i < side.Count; i++)
                        {
                            if (i < subType)
                                targetViews.Add(side[i]);
                        }
                        break;
                    case 2://战斗中选择
                        // Nothing is added without a selected view. When subType reaches the
                        // side's count, the side list itself is returned, not a copy. Otherwise
                        // subType 1 gives just the selection, 2 gives the selection plus the other
                        // view nearest the pointer, and other values give nothing.
                        if (selectView != null)
                        {
                            if (subType >= side.Count)
                            {
                                targetViews = side;
                            }
                            else
                            {
                                if (subType == 1)
                                {
                                    targetViews.Add(selectView);
                                }
                                else if (subType == 2)
                                {
                                    // The pointer is converted to world space and compared with
                                    // each candidate's localPosition. Reaching this branch means 2
                                    // is below side.Count, so the side holds at least two views
                                    // besides the selection and both one and two get set: one
                                    // keeps the first other view and two the last one found.
                                    Vector2 mousePos = Vector2.one;
                                    mousePos = Camera.main.ScreenToWorldPoint(InputHelper.GetMouseOrTouchPoint());
                                    GameObject one = null;
                                    GameObject two = null;
                                    foreach (var item in side)
                                    {
                                        if (item.gameObject != selectView.gameObject)
                                        {
                                            if (one == null)
                                            {
                                                one = item.gameObject;
                                            }
                                            else
                                            {
                                                two = item.gameObject;
                                            }
                                        }
                                    }
                                    float onedis = Vector3.Distance(one.transform.localPosition, mousePos);
                                    float twodis = Vector3.Distance(two.transform.localPosition, mousePos);
                                    // The selection always comes first in the result, followed by
                                    // the nearer candidate; when the distances are equal, two is
                                    // chosen.
                                    if (onedis < twodis)
                                    {

                                        targetViews.Add(
                                            selectView.gameObject.GetComponent<CharacterView>());
                                        targetViews.Add(
                                            one.GetComponent<CharacterView>());
                                    }
                                    else
                                    {
                                        targetViews.Add(
                                            selectView.gameObject.GetComponent<CharacterView>());
                                        targetViews.Add(
                                            two.GetComponent<CharacterView>());
                                    }
                                }
                            }
                        }
                        break;
                    case 3://随机获取
                        // Copies the side, then removes random entries until subType remain. For
                        // example, code 231 on a three-view side removes two entries. When subType
                        // is at least the count, cutNum is zero or negative and the whole side is
                        // kept.
                        targetViews = new List<CharacterView>(side);
                        int cutNum = targetViews.Count - subType;
                        for (int i = 0; i < cutNum; i++)
                        {
                            targetViews.Remove(targetViews[Utils_Mathf.Range(0, targetViews.Count)]);
                        }
                        break;
                    case 4://选定目标及其相邻角色
                        // An odd subType adds the selection itself, and the decrement leaves an
                        // even code: 2 adds the next slot, 4 the previous slot and 6 both. For
                        // example, 245 becomes 4 after adding the selection, so the previous slot
                        // joins it.
                        if (subType % 2 == 1)
                        {
                            targetViews.Add(selectView);
                            subType--;
                        }
                        // Neighbours come from EnemySetViews positions whatever side mainType
                        // picked. If the selection is not in that list, index is -1 and no
                        // neighbour is added. The next slot is read only for index 0 or 1, so
                        // index+1 never goes past slot 2, and null slots are skipped.
                        int index = EnemySetViews.IndexOf(selectView);
                        if (subType == 6 || subType == 4)
                        {
                            if (index > 0 && EnemySetViews[index - 1] != null)
                            {
                                targetViews.Add(EnemySetViews[index - 1]);
                            }
                        }
                        if (subType == 6 || subType == 2)
                        {
                            if (index > -1 && index < 2 && EnemySetViews[index + 1] != null)
                            {
                                targetViews.Add(EnemySetViews[index + 1]);
                            }
                        }
                        break;
                }
            }
            else if (mainType == 4)
            {
                // Main type 4 ignores side and takes all heroes followed by all enemies. Branch 4
                // keeps every one of them, branch 3 trims at random to subType the same way as the
                // per-side case, and other branches give an empty list.
                switch (branchType)
                {
                    case 4://全体角色
                        for (int i = 0; i < HeroViews.Count; i++)
                        {
                            targetViews.Add(HeroViews[i]);
                        }

                        for (int i = 0; i < EnemyViews.Count; i++)
                        {
                            targetViews.Add(EnemyViews[i]);
                        }
                        break;
                    case 3://随机获取
                        for (int i = 0; i < HeroViews.Count; i++)
                        {
                            targetViews.Add(HeroViews[i]);
                        }

                        for (int i = 0; i < EnemyViews.Count; i++)
                        {
                            targetViews.Add(EnemyViews[i]);
                        }
                        int cutNum = targetViews.Count - subType;
                        for (int i = 0; i < cutNum; i++)
                        {
                            targetViews.Remove(targetViews[Utils_Mathf.Range(0, targetViews.Count)]);
                        }
                        break;
                }
            }
            else if(mainType == 5)
            {
                // Main type 5 names a fixed slot through subType alone and ignores branchType: 0
                // is HeroViews[0], and 1 to 3 are the matching EnemySetViews slot, which is added
                // even if null. For example, code 502 gives EnemySetViews[1].
                switch (subType)
                {
                    case 0:
                        targetViews.Add(HeroViews[0]);
                        break;
                    case 1:
                        targetViews.Add(EnemySetViews[0]);
                        break;
                    case 2:
                        targetViews.Add(EnemySetViews[1]);
                        break;
                    case 3:
                        targetViews.Add(EnemySetViews[2]);
                        break;
                }
            }
            

        }


        return targetViews;

    }

    /// <summary>
    /// 根据卡牌属性返回可以预选中的角色视图组
    /// </summary>
    /// <param name="targetType"></param>
    /// <param name="num"></param>
    /// <returns></returns>
    public static List<CharacterView> GetPreSelectGroup(int targetType,int num)
    {
        // Code 0 highlights the hero alone. Codes 3 and 4 both give heroes followed by enemies,
        // code 5 picks a fixed slot from num as main type 5 does in GetActionTarget, and code 6 or
        // any unknown code returns an empty list.
        List<CharacterView> preSelectGroup = new List<CharacterView>();
        if(targetType == 0)
        {
            preSelectGroup.Add(HeroViews[0]);
        }
        else
        {
            switch (targetType)
            {
                case 1://一个敌人
                    // The num argument is overwritten with 1 and then capped at the enemy count,
                    // so this gives the first enemy, or nothing when there are no enemies.
                    num = 1;
                    if (num > EnemyViews.Count)
                        num = EnemyViews.Count;
                    for (int i = 0; i < num; i++)
                    {
                        preSelectGroup.Add(EnemyViews[i]);
                    }
                    break;
                case 2://所有敌人
                    // Returns EnemyViews itself rather than a copy, so changes to the result reach
                    // the battle list.
                    preSelectGroup = EnemyViews;
                    break;
                case 3://所有角色
                    for (int i = 0; i < HeroViews.Count; i++)
                    {
                        preSelectGroup.Add(HeroViews[i]);
                    }
                    for (int i = 0; i < EnemyViews.Count; i++)
                    {
                        preSelectGroup.Add(EnemyViews[i]);
                    }
                    break;
                case 4://所有角色
                    for (int i = 0; i < HeroViews.Count; i++)
                    {
                        preSelectGroup.Add(HeroViews[i]);
                    }
                    for (int i = 0; i < EnemyViews.Count; i++)
                    {
                        preSelectGroup.Add(EnemyViews[i]);
                    }
                    break;
                case 5:
                    switch (num)
                    {
                        case 0:
                            preSelectGroup.Add(HeroViews[0]);
                            break;
                        case 1:
                            preSelectGroup.Add(EnemySetViews[0]);
                            break;
                        case 2:
                            preSelectGroup.Add(EnemySetViews[1]);
                            break;
                        case 3:
                            preSelectGroup.Add(EnemySetViews[2]);
                            break;
                    }
                    break;
                case 6:

                    break;
            }
        }
        return preSelectGroup;
    }
    /// <summary>
    /// 将列表中的选择状态播放起来
    /// </summary>
    /// <param name="GetPreSelectGroup"></param>
    public static void Select(List<CharacterView> GetPreSelectGroup)
    {
        // Only switches the selected state on. UnSelectAll is the way back, and it clears every
        // hero and enemy, not just this list.
        foreach (var item in GetPreSelectGroup)
        {
            item.OnSelect(true);
        }
    }


    /// <summary>
    /// 取消所有角色的选择状态
    /// </summary>
    public static void UnSelectAll()
    {
        // Clears both battle lists whatever was selected; views held in neither list keep their
        // state.
        foreach (var item in HeroViews)
        {
            item.OnSelect(false);
        }
        foreach (var item in EnemyViews)
        {
            item.OnSelect(false);
        }
    }

    /// <summary>
    /// 给不是选择状态的角色还原成预备指向状态
    /// </summary>
    /// <param name="GetPreSelectGroup"></param>
    public static void PreSelect(List<CharacterView> GetPreSelectGroup)
    {
        // Marks every hero and enemy outside the group as unable to be preselected. Views in the
        // group are left untouched rather than set back to false, so marks from an earlier group
        // remain unless UnPreSelectAll runs first.
        foreach (var item in HeroViews)
        {
            if (!GetPreSelectGroup.Contains(item))
            {
                item.OnCanNotPreSelect(true);
            }
        }
        foreach (var item in EnemyViews)
        {
            if (!GetPreSelectGroup.Contains(item))
            {
                item.OnCanNotPreSelect(true);
            }
        }
    }
    /// <summary>
    /// 取消所有角色的预备指向状态
    /// </summary>
    public static void UnPreSelectAll()
    {
        foreach (var item in HeroViews)
        {
            item.OnCanNotPreSelect(false);
        }
        foreach (var item in EnemyViews)
        {
            item.OnCanNotPreSelect(false);
        }
    }


    /// <summary>
    /// 用于获得英雄数据列表中的主角
    /// </summary>
    /// <returns></returns>
    public static CharacterView GetHeroView()
    {
        // The hero is element 0 of HeroViews; null is returned when the list is missing or empty.
        if (HeroViews != null && HeroViews.Count != 0)
        {
            return HeroViews[0];
        }
        return null;
    }
    public static CharacterInBattleModel GetHeroData()
    {
        // The source of hero data depends on the global mode, with the battle check first. In
        // battle it is the first hero view's model, in an adventure the stored adventure data, and
        // otherwise a new model built from the selected skin's character ID, so that last case
        // gives a fresh object on every call.
        if (Global.Inbattle)
        {
            if (HeroViews != null && HeroViews.Count != 0)
            {
                return HeroViews[0].characterInBattleModel;
            }
            return null;
        }
        else if (Global.InAdventure)
        {
            return AdventureData.heroData;
        }
        else
        {
            return new CharacterInBattleModel(CharacterDictionary.GetNewParam(Global.CurrentSelectSkin.CharacherID), Global.CurrentSelectSkin.CharacherID, Global.CurrentSelectSkin.CharacherID);
        }
    }
    /// <summary>
    /// 通过 CharacterInBattleModel 从视图组中获取视图对象
    /// </summary>
    /// <param name="characterInBattleModel"></param>
    /// <returns></returns>
    public static CharacterView GetCharacterViewByModel(CharacterInBattleModel characterInBattleModel)
    {
        CharacterView selectView = null;
        // Compares by reference. Outside battle and adventure, GetHeroData builds a new model, so
        // the hero branch cannot match there. The enemy loop runs after the hero check without
        // stopping, so an enemy match overrides it, duplicates resolve to the last matching enemy,
        // and null comes back when nothing matches.
        if(characterInBattleModel == GetHeroData())
        {
            selectView = GetHeroView();
        }
        for (int i = 0; i < EnemyViews.Count; i++)
        {
            if (characterInBattleModel == EnemyViews[i].characterInBattleModel)
            {
                selectView = EnemyViews[i];
            }
        }
        return selectView;
    }


    public static void CallAllCharacter(EventTriggerEnum eventTriggerEnum1, EventTriggerEnum eventTriggerEnum2, BattleCardModel card = null,
                                        HighAction higherEffect = null)
    {
        // Arrays are snapshots, so the loops still run to the end if a listener changes HeroViews
        // or EnemyViews; views added during the calls are not notified this round.
        var HeroViewsArray = HeroViews.ToArray();
        var EnemyViewsArray = EnemyViews.ToArray();
        foreach (var hero in HeroViewsArray)
        {
            // Heroes get the first trigger and the hero model's RefreshConditions, while enemies
            // get the second trigger and null. Each view is passed as both of the first two view
            // arguments.
            hero.characterInBattleModel.EventListener(eventTriggerEnum1, hero,
                                                            hero, card,
                                                            higherEffect, 
                                                            GetHeroData().RefreshConditions);
        }
        foreach (var enemy in EnemyViewsArray)
        {
            enemy.characterInBattleModel.EventListener(eventTriggerEnum2, enemy,
                                                        enemy, card,
                                                        higherEffect, null);
        }

    }


    /// <summary>
    /// 检测是否暴击
    /// </summary>
    /// <param name="characterView">触发者</param>
    /// <returns></returns>
    public static bool ChecckCrit(CharacterView characterView, Card card, HighAction highAction, int type = 0)
    {
        // Crit holds when the card, if given, carries CK_Crit or the action carries AK_Crit; card
        // may be null but highAction may not.
        bool crit = false;
        if(card != null && card.KeyWords.Contains("CK_Crit"))
        {
            crit = true;
        }
        if (highAction.Keywords.Contains("AK_Crit"))
        {
            crit = true;
        }
        return crit;
    }

    /// <summary>
    /// 获得计算出来的主要行为
    /// </summary>
    /// <returns>返回主要行为</returns>
    public static HighAction GetMainAction(HighAction[] highActions, out int type)
    {
        // Walks the actions once, choosing the main action and setting flags, then maps the flags
        // to type. The first damage action outranks everything, then the first armor gain, then
        // the first heal, life loss or triggered action; if none occur, the first element stays
        // selected. highActions needs at least one element.
        type = 3;
        HighAction selectHighAction = highActions[0];
        bool existSelf = false;
        bool existSelfBuff = false;
        bool existSelfLoseBuff = false;
        bool existOpp = false;
        bool existSelfTotal = false;
        bool existOppTotal = false;
        foreach (var highAction in highActions)
        {
            // Actions without a work trigger are judged only by the name of their first base
            // action, so BaseAction1 must have an entry.
            if (highAction.WorkTriggerName == "None" || string.IsNullOrEmpty(highAction.WorkTriggerName))
            {
                if (highAction.BaseAction1[0].name == "TB_Damage_Skill" ||
                    highAction.BaseAction1[0].name == "TB_Damage_Melee" ||
                    highAction.BaseAction1[0].name == "TB_Damage_Range")
                {
                    if(!existSelf)
                    {
                        selectHighAction = highAction;
                    }
                    existSelf = true;
                }
                else if(highAction.BaseAction1[0].name == "TB_AddArmor")
                {
                    if (!existSelf && !existSelfBuff)
                    {
                        selectHighAction = highAction;
                    }
                    existSelfBuff = true;
                }
                // This starts a new if chain, so a damage or armor action also falls through to
                // its last else and sets existOppTotal; that flag only decides type when no other
                // flag is set.
                if(highAction.BaseAction1[0].name =="TB_AddHealth" )
                {
                    if (!existSelf && !existSelfBuff && !existSelfTotal)
                    {
                        selectHighAction = highAction;
                    }
                    existSelfTotal = true;
                    existSelfLoseBuff = true;
                }
                else if (highAction.BaseAction1[0].name == "TB_LoseHealth")
                {
                    if (!existSelf && !existSelfBuff && !existSelfTotal)
                    {
                        selectHighAction = highAction;
                    }
                    existSelfTotal = true;
                    existOpp = true;
                }
                else if (highAction.BaseAction1[0].name == "TH_LoseMoney" ||
                    highAction.BaseAction1[0].name == "TD_Common_AddNewCard" ||
                    highAction.BaseAction1[0].name == "TD_Common_AddNewCardByRandom" ||
                    highAction.BaseAction1[0].name == "TB_LoseArmor" ||
                    highAction.BaseAction1[0].name == "TH_LoseAmmo"
                    )
                {
                    existSelfTotal = true;
                    existOpp = true;
                }
                else
                {
                    existOppTotal = true;
                }
            }
            else
            {
                // Triggered actions count like self-total ones. A BuffTarget whose hundreds digit
                // is 2, such as 215, sets existOpp; any other value sets existSelfLoseBuff.
                if (!existSelf && !existSelfBuff && !existSelfTotal)
                {
                    selectHighAction = highAction;
                }
                existSelfTotal = true;
                if (highAction.BuffTarget / 100 == 2)
                {
                    existOpp = true;
                }
                else
                {
                    existSelfLoseBuff = true;
                }
            }
        }
        // Damage gives 1, or 2 when existOpp is also set. Armor gives 3, or 4 with a heal or
        // non-opposing trigger. Otherwise a heal or trigger gives 5, and existOpp overrides that
        // with 6. Only unmatched actions give 7. For example, damage plus TB_LoseHealth gives 2.
        if (existSelf)
        {
            type = existOpp ? 2 : 1;
        }
        else if (existSelfBuff)
        {
            type = existSelfLoseBuff ? 4 : 3;
        }
        else if (existSelfTotal)
        {
            if(existSelfLoseBuff)
            {
                type = 5;
            }
            if(existOpp)
            {
                type = 6;
            }
        }
        else if (existOppTotal)
        {
            type = 7;
        }
        return selectHighAction;
    }
}
