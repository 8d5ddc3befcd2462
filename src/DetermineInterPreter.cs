/*
 * Evaluates one data-driven condition, a Determine whose name picks a test and whose values string
 * array feeds it, and returns true or false. Most comparison tests turn each value into an int
 * through AttributeInterPreter.ConvorStringToInt, passing along the source and target characters,
 * card and actions so that a value can refer to battle state. The other tests parse values
 * literally with Utils_Mathf.StrToInt or read shared state such as AdventureData, Global,
 * BattleHelper and the BattleDeckView singleton. The constants are the recognised names, and a
 * name with no case yields false.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Holds only the condition names and the static evaluator, so nothing is kept between calls.
/// </summary>
public class DetermineInterPreter
{
    //判断类型
    //计算两值间值，包括上限值下限值
    public const string Between = "Between";
    //大于某值
    public const string GreaterThan = "GreaterThan";
    //小于某值
    public const string LessThan = "LessThan";
    //等于某值
    public const string EqualsThan = "EqualsThan";
    //不等于某值
    public const string NotEqualsThan = "NotEqualsThan";
    //本局是否为BOSS战
    public const string BattleWithBoss = "BattleWithBoss";
    //是否拥有物品
    public const string HaveRelics = "HaveRelics";
    //角色是否死亡
    public const string CharacterDie = "CharacterDie";
    //是否为目标敌人
    public const string EnemyPos = "EnemyPos";
    //概率
    public const string Probability = "Probability";
    //抽牌堆的第一张牌
    public const string DrawDeckFirst = "DrawDeckFirst";
    //当前战局是否抽到具有某牌
    public const string HaveCard = "HaveCard";
    //行动是否具有某关键词
    public const string HighactionHaveKeyWord = "HighactionHaveKeyWord";
    //卡牌是否具有某关键词
    public const string CardHaveKeyWord = "CardHaveKeyWord";
    //计算命中率
    public const string CalHitrate = "CalHitrate";

    /// <summary>
    /// Passes a missing condition and otherwise dispatches on determine.name. Each case reads fixed
    /// positions of determine.values, so the array must be at least as long as its case needs. The
    /// optional arguments are read only by the cases that use them: CalHitrate, CardHaveKeyWord and
    /// HighactionHaveKeyWord read the card or actions, EnemyPos compares targetCharacter, and the
    /// comparisons hand all five to ConvorStringToInt.
    /// </summary>
    public static bool InterPreter(Determine determine, 
                                  CharacterInBattleModel sourceCharacter = null,
                                  CharacterInBattleModel targetCharacter = null,
                                  BattleCardModel card = null,
                                  HighAction highAction = null,
                                  HighAction triggerAction = null)
    {
        // Starts false, so an unknown name and the cases that set nothing, DrawDeckFirst and
        // CharacterDie, return false.
        bool result = false;
        // A null condition, a null, empty or whitespace-only name, or the literal text "null"
        // counts as no condition and passes.
        if (determine == null || determine.name == null || string.IsNullOrEmpty(determine.name.Trim()) || determine.name == "null")
        {
            result = true;
            return result;
        }
        switch (determine.name)
        {
            case Between:
                int between_a = AttributeInterPreter.ConvorStringToInt(determine.values[0], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                int between_b = AttributeInterPreter.ConvorStringToInt(determine.values[1], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                int between_c = AttributeInterPreter.ConvorStringToInt(determine.values[2], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                // Inclusive on both ends: values[0] is tested against lower bound values[1] and
                // upper bound values[2]. With 5, 5, 10 the result is true; with 11, 5, 10 it is
                // false.
                result = between_a >= between_b && between_a <= between_c;
                break;
            case EqualsThan:
                int equals_a = AttributeInterPreter.ConvorStringToInt(determine.values[0], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                int equals_b = AttributeInterPreter.ConvorStringToInt(determine.values[1], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                result = equals_a == equals_b;
                break;
            case NotEqualsThan:
                int unequals_a = AttributeInterPreter.ConvorStringToInt(determine.values[0], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                int unequals_b = AttributeInterPreter.ConvorStringToInt(determine.values[1], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                result = !(unequals_a == unequals_b);
                break;
            case GreaterThan:
                int big_a = AttributeInterPreter.ConvorStringToInt(determine.values[0], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                int big_b = AttributeInterPreter.ConvorStringToInt(determine.values[1], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                result = big_a > big_b;
                break;
            case LessThan:
                int small_a = AttributeInterPreter.ConvorStringToInt(determine.values[0], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                int small_b = AttributeInterPreter.ConvorStringToInt(determine.values[1], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                result = small_a < small_b;
                break;
            case Probability:
                int haveper = AttributeInterPreter.ConvorStringToInt(determine.values[0], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                int min = AttributeInterPreter.ConvorStringToInt(determine.values[1], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                int max = AttributeInterPreter.ConvorStringToInt(determine.values[2], sourceCharacter, targetCharacter, card, highAction, triggerAction);
                // Passes when values[0] is below a number drawn by Utils_Mathf.Range between
                // values[1] and values[2]. With 30, 0, 100 only rolls of 31 and up pass, so a
                // larger values[0] makes a pass rarer.
                result = haveper < Utils_Mathf.Range(min, max);
                break;
            case CalHitrate:
                // The hit rate is parsed literally rather than through ConvorStringToInt, and the
                // roll is compared the same way as Probability: with 80, only rolls above 80 count
                // as a hit before the keyword checks.
                int hitRate = Utils_Mathf.StrToInt(determine.values[0]);
                result = hitRate < Utils_Mathf.Range(0, 100);
                // When a card is given, its CK_CrackShot keyword forces a hit; otherwise the roll
                // decides.
                if (card != null)
                {
                    result = result || card.Card.KeyWords.Contains("CK_CrackShot");
                }
                // Either crack-shot keyword on a given triggerAction forces a hit.
                if (triggerAction != null && (triggerAction.Keywords.Contains("AK_CrackShot") || triggerAction.Keywords.Contains("CK_CrackShot")))
                    result = true;
                break;
            case HaveRelics:
                if (AdventureData.Relics != null)
                    result = AdventureData.Relics.Find(x => x.ID == Utils_Mathf.StrToInt(determine.values[0])) != null;
                break;
            case HaveCard:
                // values[0] is the card ID and values[1] selects the pile as labelled below; any
                // other pile number leaves the result false.
                switch (Utils_Mathf.StrToInt(determine.values[1]))
                {
                    //所有牌
                    case 0:
                        result = ViewBase<BattleDeckView>.Instance.GetAllCard().Find(x => x.Card.ID == Utils_Mathf.StrToInt(determine.values[0])) != null;
                        break;
                    //牌库
                    case 1:
                        result = ViewBase<BattleDeckView>.Instance.GetAllDeckCard().Find(x => x.Card.ID == Utils_Mathf.StrToInt(determine.values[0])) != null;
                        break;
                    //手牌
                    case 2:
                        result = ViewBase<BattleDeckView>.Instance.GetAllHandCard().Find(x => x.Card.ID == Utils_Mathf.StrToInt(determine.values[0])) != null;
                        break;
                    //弃牌堆
                    case 3:
                        result = ViewBase<BattleDeckView>.Instance.GetAllDisCard().Find(x => x.Card.ID == Utils_Mathf.StrToInt(determine.values[0])) != null;
                        break;
                }
                break;
            case DrawDeckFirst:
                break;
            case CharacterDie:
                break;
            case BattleWithBoss:
                // Outside battle this stays false; in battle it compares the current map point's
                // type with the BOSS check-point type.
                if (Global.Inbattle)
                {
                    result = AdventureData.currentPoint.type == (int)CheckPointType.BOSS;
                }
                break;
            case EnemyPos:
                // The position is the index of the enemy view whose characterInBattleModel is
                // targetCharacter, so the first enemy is 0; it is then compared with values[0].
                int pos = BattleHelper.EnemySetViews.IndexOf(BattleHelper.EnemySetViews.Find(x => x.characterInBattleModel == targetCharacter));
                result = pos == Utils_Mathf.StrToInt(determine.values[0]);
                break;
            case HighactionHaveKeyWord:
                // A values[0] of 1 checks highAction and any other number checks triggerAction;
                // the keyword comes from values[1] in both cases, so the chosen action must be
                // non-null.
                if (Utils_Mathf.StrToInt(determine.values[0]) == 1)
                {
                    result = highAction.Keywords.Contains(determine.values[1]);
                }
                else
                {
                    result = triggerAction.Keywords.Contains(determine.values[1]);
                }
                break;
            case CardHaveKeyWord:
                // Reads the keyword from values[1], the same slot HighactionHaveKeyWord uses, and
                // needs a non-null card.
                result = card.Card.KeyWords.Contains(determine.values[1]);
                break;

        }
        return result;
    }
}
