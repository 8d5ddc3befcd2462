/*
 * Replaces placeholders of the form <name:arg:arg> inside text with integers read from game state,
 * then passes the text to StrFormulaCalculateUtils.stringConvor. ConvorStringAttribute returns
 * that result as a string and ConvorStringToInt parses it to an int. On an exception they log it
 * and fall back, to the unchanged input and to 0 respectively. AttributeConvor finds the
 * placeholders and hands the colon-split fields of each one to InterPreter, whose switch on the
 * name constants picks the source of the value. When a value's condition is not met, or reading it
 * throws, InterPreter yields 0.
 */
using System;
using UnityEngine;

/// <summary>
/// 属性转换器，体系中能看见属性的地方就会有
/// 在多个文本内容显示中，均会用到
/// </summary>
public class AttributeInterPreter
{
    #region 常量定义
    //角色能看到的属性
    public const string TotalLevel= "TotalLevel";
    public const string Mode = "Mode";

    public const string Stage = "Stage";

    public const string World = "World";
    public const string Ammo = "Ammo";
    public const string RelicsCount = "RelicsCount";
    public const string Coins = "Coins";
    public const string HandCard = "HandCard";
    public const string TurnCount = "TurnCount";
    public const string ActionPoint = "ActionPoint";
    public const string DeckCard_Type = "DeckCardNum";
    public const string DeckCard_Range = "DeckCard_Range";

    public const string Group = "Group";
    public const string Check = "Check";

    //角色比较亲近的属性
    public const string C_Race = "C_Race";
    public const string C_HealthCur = "C_HealthCur";
    public const string C_HealthMax = "C_HealthMax";
    public const string C_HealthPersent = "C_HealthPersent";
    public const string C_Armor = "C_Armor";
    public const string C_CardNum = "C_CardNum";
    public const string C_TopCardType= "C_TopCardType";
    public const string C_EnemyCount = "C_EnemyCount";
    public const string C_Pos = "C_Pos";
    public const string C_CurrentBuffID = "C_CurrentBuffID";
    public const string C_OneActionDuration = "C_OneActionDuration";

    //敌人比较亲近的属性
    public const string E_Pos = "E_Pos";
    public const string E_Intentions = "E_Intentions";

    //行为比较亲近的属性
    public const string A_ActionID = "A_ActionID";
    public const string A_ActionWorkValue = "A_ActionWorkValue";
    public const string A_TriggerActionWorkValue = "A_TriggerActionWorkValue";
    public const string A_ActionDuration = "A_ActionDuration";
    public const string A_DeckID = "A_DeckID";

    //卡牌
    public const string Card_CardType = "Card_CardType";
    public const string Card_DeckID = "Card_DeckID";

    //随机值
    public const string D_RandomNum = "D_RandomNum";



    public const string DR_HighActionValue = "DR_HighActionValue";
    public const string DR_Fight_GetSpeData = "DR_Fight_GetSpeData";
    public const string DR_Adventure_GetSpeData = "DR_Adventure_GetSpeValue";
    public const string DR_Fight_GetValueThenRemove = "DR_Fight_GetValueThenRemove";
    public const string DR_Fight_GetValue = "DR_Fight_GetValue";
    public const string DR_Adventure_GetValueThenRemove = "DR_Adventure_GetValueThenRemove";
    public const string DR_Adventure_GetValue = "DR_Adventure_GetValue";
    public const string DR_UnLock_GetValue = "DR_UnLock_GetValue";
    public const string DR_Single_GetValue = "DR_Single_GetValue";


    public const string HuntItemID = "HuntItemID";




    #endregion
    /// <summary>
    /// 转换值，注：该方法可能返回空
    /// </summary>
    /// <param name="str"></param>
    /// <param name="sourceCharacter"></param>
    /// <param name="targetCharacter"></param>
    /// <param name="card"></param>
    /// <param name="highAction"></param>
    /// <param name="triggerAction"></param>
    /// <returns></returns>
    public static int ConvorStringToInt(string str, CharacterInBattleModel sourceCharacter, CharacterInBattleModel targetCharacter, BattleCardModel card = null, HighAction highAction = null, HighAction triggerAction = null)
    {
        try
        {
            // Any failure to resolve or parse logs the error and returns 0. The log reads
            // card.Card.ID when a card is given.
            return int.Parse(ConvorStringAttribute(str, sourceCharacter, targetCharacter, card, highAction, triggerAction));
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("值转换有问题：{0}--{1}--{2}", str, e, card?.Card.ID));
            // ConvorStringAttribute hands back the raw input when it fails, so int.Parse then
            // throws on that text and the result ends up as 0.
            return 0;
        }
    }

    /// <summary>
    /// 转换值，注该方法可能返回空
    /// </summary>
    /// <param name="str"></param>
    /// <param name="sourceCharacter"></param>
    /// <param name="targetCharacter"></param>
    /// <param name="card"></param>
    /// <param name="highAction"></param>
    /// <param name="triggerAction"></param>
    /// <returns></returns>
    public static string ConvorStringAttribute(string str, CharacterInBattleModel sourceCharacter, CharacterInBattleModel targetCharacter, BattleCardModel card, HighAction highAction, HighAction triggerAction = null)
    {
        try
        {
            // Placeholders are substituted first, so the formula helper receives text in which
            // each placeholder has already been replaced by its number.
            return StrFormulaCalculateUtils.stringConvor(AttributeConvor(str, sourceCharacter, targetCharacter, card, highAction, triggerAction));
        }
        catch (Exception e)
        {

            Debug.LogError(string.Format("值转换有问题：{0}--{1}--{2}", str, e, card?.Card.ID));
            // The returned text still contains its placeholders.
            return str;
        }
    }

    /// <summary>
    /// 测试样本   <S:卡牌二Card_CardType>
    /// </summary>
    /// <param name="str"></param>
    /// <param name="sourceCharacter"></param>
    /// <param name="targetCharacter"></param>
    /// <param name="card"></param>
    /// <param name="highAction"></param>
    /// <param name="triggerAction"></param>
    /// <returns></returns>
    private static string AttributeConvor(string str, CharacterInBattleModel sourceCharacter, CharacterInBattleModel targetCharacter, BattleCardModel card, HighAction highAction, HighAction triggerAction)
    {
        // Each pass takes the first '>' and the nearest '<' before it, which is the innermost
        // placeholder that closes first, so nested placeholders resolve from the inside out. For
        // example, "<Check:1:<C_HealthCur:0>:10>" first becomes "<Check:1:30:10>" when health is
        // 30, and then becomes "1".
        while (str.IndexOf('>') > -1)
        {
            int lastIndex = str.IndexOf('>');
            int startIndex = str.LastIndexOf('<', lastIndex);
            string tempstr = str.Substring(startIndex + 1, lastIndex - startIndex - 1);
            string[] values = tempstr.Split(Global.AttributeValuesSplitChar);
            string value = InterPreter(values, sourceCharacter, targetCharacter, card, highAction, triggerAction).ToString();
            tempstr = str.Substring(startIndex, lastIndex - startIndex + 1);
            // Replace changes every copy of the same placeholder text in one step, so identical
            // placeholders share a single evaluation. Two identical D_RandomNum placeholders
            // therefore get the same roll.
            str = str.Replace(tempstr, value);
        }

        return str;
    }

    /// <summary>
    /// 切割文本获得属性，结果仅适用int
    /// pos    用法  0中0/1每1个字段分别代表类型和对象（0为自己，1为目标），1和2分别代表前两个参数
    /// </summary>
    private static int InterPreter(string[] values,CharacterInBattleModel sourceCharacter, CharacterInBattleModel targetCharacter, BattleCardModel card,HighAction highAction,HighAction triggerAction)
    {

        //bug处修复
        CharacterInBattleModel characterInBattle = sourceCharacter;
        // The second field selects the character: "0" picks the source and any other value picks
        // the target. With only one field, the source is used. Keys that use the second field as a
        // data key ignore this choice.
        if (values.Length > 1)//属性是对敌人的
        {
            characterInBattle = values[1] == "0" ? sourceCharacter : targetCharacter;
        }

        int value = 0;
        // Any exception in the switch, such as a bad int, a missing field or a null object, is
        // caught below and the value becomes 0.
        try
        {
            switch (values[0])
            {
                //单值获取参数
                //已解锁的值
                case DR_UnLock_GetValue:
                    // values[1] is the key looked up in the unlock store.
                    value = Global.UnlockDatas.GetValue(values[1]);
                    break;

                //单值获取参数mode   归零
                case DR_Single_GetValue:
                    value = Global.SingleDatas.GetValue(values[1]);
                    break;
                //单值获取参数mode
                case TotalLevel:
                    // Adventure-only values read 0 outside an adventure.
                    if(Global.InAdventure)
                        value = AdventureData.TotalLevel;
                    break;
                //单值获取参数mode
                case Mode:
                    if (Global.InAdventure)
                        value = Global.Mode;
                    break;
                //单值获取参数mode
                case Stage:
                    if (Global.InAdventure)
                        value = AdventureData.Stage + 1;
                    break;
                //单值获取参数world
                case World:
                    if (Global.InAdventure)
                        value = Global.World;
                    break;
                //单值获取参数ammo
                case Ammo:
                    // Three sources in priority order: live battle ammo, the adventure ammo cap,
                    // then the selected skin's starting ammo.
                    if (Global.Inbattle)
                        value = SingletonComponent<BattleControl>.Instance.Ammo.GetValue();
                    else if (Global.InAdventure)
                        value = AdventureData.AmmoMax;
                    else
                        value = Global.CurrentSelectSkin.StartAmmo;
                    break;
                //单值获取参数RelicsCount
                case RelicsCount:
                    value = AdventureData.Relics.Count;
                    break;
                //单值获取参数Coins
                case Coins:
                    value = AdventureData.Coins.GetValue();
                    break;
                //手牌数量
                case HandCard:
                    // Gated on whether BattleDeckView is initialised rather than on
                    // Global.Inbattle.
                    if (ViewBase<BattleDeckView>.isInit)
                        value = ViewBase<BattleDeckView>.Instance.GetAllHandCard().Count;
                    break;
                //回合数量
                case TurnCount:
                    if(Global.Inbattle)
                        value = SingletonComponent<BattleControl>.Instance.TurnCount;
                    break;
                //行动值
                case ActionPoint:
                    if (Global.InAdventure)
                        value = AdventureData.actionPoint;
                    break;
                /////////////单值获取参数characterInBattle
                //种族
                case C_Race:
                    if (characterInBattle!=null)
                    {
                        // The race string must match a Race enum name; any other string throws and
                        // gives 0.
                        Race race = (Race)Enum.Parse(typeof(Race), characterInBattle.Character.Race);
                        value = (int)race;
                    }
                    break;
                //血量
                case C_HealthCur:
                    if (characterInBattle != null)
                    {
                        value = characterInBattle.health.GetValue();
                    }
                    break;
                //血量上限
                case C_HealthMax:
                    if (characterInBattle != null)
                    {
                        value = characterInBattle.health.GetMaxValue();
                    }
                    break;
                //血量百分比
                case C_HealthPersent:
                    if (characterInBattle != null)
                    {
                        // Integer percent, truncated: 37 of 120 gives 3700 / 120 = 30. A maximum
                        // of 0 throws and gives 0.
                        value = characterInBattle.health.GetValue() * 100 / characterInBattle.health.GetMaxValue();
                    }
                    break;
                //护盾
                case C_Armor:
                    if (characterInBattle != null)
                    {
                        value = characterInBattle.armor.GetValue();
                    }
                    break;
                //牌数量
                case C_CardNum:
                    if (Global.Inbattle)
                    {
                        System.Collections.Generic.List<BattleCardModel> list = null;
                        // Format <C_CardNum:pile:type>. Pile 0 counts every card that is not
                        // consumed or destroyed, 1 the draw deck, 2 the hand and 3 the discard
                        // pile.
                        switch (Utils_Mathf.StrToInt(values[1]))
                        {
                            //角色牌堆（除手牌外的所有牌）
                            case 0:
                                list = ViewBase<BattleDeckView>.Instance.GetAllCard().FindAll(x => x.CardState != BattleCardState.M_CONSUME
                                && x.CardState != BattleCardState.M_Destroy);
                                break;
                            //主牌堆
                            case 1:
                                list = ViewBase<BattleDeckView>.Instance.GetAllDeckCard();
                                break;
                            //手牌
                            case 2:
                                list = ViewBase<BattleDeckView>.Instance.GetAllHandCard();
                                break;
                            //墓地
                            case 3:
                                list = ViewBase<BattleDeckView>.Instance.GetAllDisCard();
                                break;
                        }
                        // values[2] is the card type used to filter the chosen pile.
                        value = BattleDeckView.GetCardInListByType(list, Utils_Mathf.StrToInt(values[2])).Count;
                    }
                    break;
                //卡牌类型
                case Card_CardType:
                    if (card != null)
                    {
                        value = (int)card.Card.CardType;
                    }
                    break;
                //最上层牌类型
                case C_TopCardType:
                    // The top card is element 0 of the deck list. An empty deck reads 0.
                    if (Global.Inbattle && ViewBase<BattleDeckView>.Instance.GetAllDeckCard().Count>0)
                    {
                        value = (int)ViewBase<BattleDeckView>.Instance.GetAllDeckCard()[0].Card.CardType;
                    }
                    break;
                //卡牌副序号
                case Card_DeckID:
                    if (card != null)
                    {
                        value = card.DeckID;
                    }
                    break;
                //角色位置
                case C_Pos:
                    if (characterInBattle != null)
                    {
                        // Position is 1-based and 0 means not found. The loop does not stop on a
                        // match, so the last matching slot wins.
                        for (int i = 0; i < BattleHelper.EnemySetViews.Count; i++)
                        {
                            if (BattleHelper.EnemySetViews[i] != null && BattleHelper.EnemySetViews[i].characterInBattleModel == characterInBattle)
                            {
                                value = i + 1;
                            }
                        }
                    }
                    break;
                //敌人数量
                case C_EnemyCount:
                    if (Global.Inbattle)
                    {
                        value = BattleHelper.EnemyViews.Count;
                    }
                    break;

                case C_OneActionDuration:
                    if(characterInBattle!=null)
                    {
                        // Format <C_OneActionDuration:who:id>. Takes the first condition whose ID
                        // equals values[2] and returns its BuffDuration, or 0 when none matches.
                        HighAction condition = characterInBattle.list_CharacterCondition.Find(x =>
                        {
                            return x.ID == int.Parse(values[2]);
                        });
                        if(condition !=null)
                            value = condition.BuffDuration;
                    }
                    break;

                case C_CurrentBuffID:
                    if (characterInBattle != null)
                    {
                        // Takes the first condition whose name contains "buff" in any letter case.
                        // With none, the value stays 0.
                        HighAction condition = characterInBattle.list_CharacterCondition.Find(x =>
                        {
                            return x.Name.ToLower().Contains("buff");
                        });
                        if (condition != null)
                            value = condition.ID;
                    }
                    break;
                //固有时间
                case A_ActionDuration:
                    // triggerAction is not checked for null here, so a missing trigger action
                    // throws and gives 0. A_ActionID and A_ActionWorkValue behave the same way for
                    // highAction.
                    value = triggerAction.BuffDuration;
                    break;
                case A_ActionID:
                    value = highAction.ID;
                    break;
                case A_ActionWorkValue:
                    value = highAction.currentWordActionValue;
                    break;
                case A_TriggerActionWorkValue:
                    if(triggerAction!=null)
                        value = triggerAction.currentWordActionValue;
                    break;
                case A_DeckID:
                    if (highAction != null && !string.IsNullOrEmpty(highAction.SourceCard))
                    {
                        // Takes the part after the first '_' in SourceCard: "12_3" gives 3.
                        value = int.Parse(highAction.SourceCard.Split('_')[1]);
                    }
                    break;
                //随机值
                case D_RandomNum:
                    int value1 = int.Parse(values[1]);
                    int value2 = int.Parse(values[2]);
                    // Both bounds come from the placeholder, as in <D_RandomNum:1:6>.
                    value = Utils_Mathf.Range(value1, value2);
                    break;


                case DR_HighActionValue:
                    // The key is the card ID, "_", the DeckID, and then values[1] appended
                    // directly: card 12, deck 3 and suffix "X" give "12_3X". A null card throws
                    // and gives 0.
                    value = Global.FightData.GetValue(card.Card.ID + "_" + card.DeckID + values[1]);
                    break;
                case DR_Fight_GetValueThenRemove:
                    value = Global.FightData.GetValueThenRemove(values[1]);
                    break;
                case DR_Fight_GetValue:
                    value = Global.FightData.GetValue(values[1]);
                    break;
                case DR_Adventure_GetValueThenRemove:
                    value = Global.AdventureData.GetValueThenRemove(values[1]);
                    break;
                case DR_Adventure_GetValue:
                    value = Global.AdventureData.GetValue(values[1]);
                    break;

                    //两格参数，注意第一个参数获取为空后会选用卡片上的
                case DR_Fight_GetSpeData:
                    // The key prefix is the action's SourceCard, or, when there is none, the
                    // card's "ID_DeckID". "_" and values[1] are then appended: SourceCard "12_3"
                    // with "dmg" gives "12_3_dmg".
                    string key = highAction?.SourceCard;
                    if (highAction == null || string.IsNullOrEmpty(highAction.SourceCard))
                    {
                        key = card.Card.ID + "_" + card.DeckID;
                    }

                    value = Global.FightData.GetValue(key + "_" + values[1]);
                    break;
                case DR_Adventure_GetSpeData:
                    string key1 = highAction?.SourceCard;
                    if (highAction == null || string.IsNullOrEmpty(highAction.SourceCard))
                    {
                        key1 = card.Card.ID + "_" + card.DeckID;
                    }

                    // Same key rule as DR_Fight_GetSpeData, read from the adventure store instead.
                    value = Global.AdventureData.GetValue(key1 + "_" + values[1]);
                    break;











                // These names are accepted but leave the value at 0. DeckCard_Type's text is
                // "DeckCardNum".
                case DeckCard_Type:
                    break;
                case DeckCard_Range:
                    break;
                case E_Pos:
                    if (Global.Inbattle && characterInBattle != null)
                    {
                        for (int i = 0; i < BattleHelper.EnemySetViews.Count; i++)
                        {
                            if (BattleHelper.EnemySetViews[i] != null && BattleHelper.EnemySetViews[i].characterInBattleModel == characterInBattle)
                            {
                                value = i + 1;
                            }
                        }
                    }
                    break;
                case E_Intentions:
                    // Characters whose view has no EnemyControl component read 0.
                    if (Global.Inbattle && characterInBattle != null && BattleHelper.GetCharacterViewByModel(characterInBattle).GetComponent<EnemyControl>()!=null)
                    {
                        value = BattleHelper.GetCharacterViewByModel(characterInBattle).EnemyIntentions;
                    }
                    break;

                case HuntItemID:
                    // Not gated on battle or adventure state; only a current hunt config is
                    // needed.
                    if(Global.CurrentHuntConfig!=null)
                    {
                        value = Global.CurrentHuntConfig.UnlockItemID;
                    }
                    break;


                case Group:
                    if (Global.Inbattle && characterInBattle != null)
                    {
                        // Reads 1 for any race other than "hero", and 0 for "hero" or outside
                        // battle.
                        if(characterInBattle.Character.Race!="hero")
                            value = 1;
                    }
                    break;
                case Check:
                    // Format <Check:op:a:b>. Op 1 tests a > b, 2 tests a < b, 3 tests equality and
                    // 4 tests inequality, giving 1 or 0. Any other op leaves 0. <Check:2:3:10>
                    // gives 1.
                    int Type = int.Parse(values[1]);
                    int num1 = int.Parse(values[2]);
                    int num2 = int.Parse(values[3]);
                    switch (Type)
                    {
                        case 1:
                            value = num1 > num2 ? 1 : 0;
                            break;

                        case 2:
                            value = num1 < num2 ? 1 : 0;
                            break;

                        case 3:
                            value = num1 == num2 ? 1 : 0;
                            break;

                        case 4:
                            value = num1 != num2 ? 1 : 0;
                            break;
                    }
                    break;


                default:
                    // An unknown name logs a message and yields 0.
                    Debug.Log("动态值参数错误:" + values[0]);
                    break;
            }
        }
        catch
        {
            value = 0;
        }
        return value;
    }

}
