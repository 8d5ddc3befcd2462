/*
 * Filters card collections into new lists and leaves the input lists unchanged. BattleCardModel
 * lists can be filtered by card type or state or reduced to their Card objects, plain Card lists
 * can be filtered by type, and CardsFall lists are filtered by ID ranges instead of a type field.
 * Results keep the input order, and an empty input gives an empty list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SortCard
{
    /// <summary>
    /// 从一个 BattleCardModel 列表中返回指定类型的 BattleCardModel 列表
    /// </summary>
    /// <param name="bcl"></param>
    /// <param name="cardType"></param>
    /// <returns></returns>
    public static List<BattleCardModel> GetBattleCardModelsByType(List<BattleCardModel> bcl, CardTypeEnum cardType)
    {
        // FindAll builds a new list; each model must have a non-null Card or the predicate throws.
        List<BattleCardModel> newBcl = bcl.FindAll(bcm => bcm.Card.CardType == cardType);
        return newBcl;
    }

    /// <summary>
    /// 从一个 BattleCardModel 列表中返回指定类型的 Card 列表
    /// </summary>
    /// <param name="bcl"></param>
    /// <param name="cardType"></param>
    /// <returns></returns>
    public static List<Card> GetCardsByType(List<BattleCardModel> bcl, CardTypeEnum cardType)
    {
        List<Card> newCl = new List<Card>();
        foreach (var bcm in bcl)
        {
            var Card = bcm.Card;
            // Compares the card type only; the battle state of the model plays no part here.
            if (Card.CardType == cardType)
            {
                newCl.Add(Card);
            }
        }
        return newCl;
    }
    /// <summary>
    /// 从 Card 列表中返回指定类型的 Card 列表
    /// </summary>
    /// <param name="cards"></param>
    /// <param name="cardType"></param>
    /// <returns></returns>
    public static List<Card> GetCardsByType(List<Card> cards, CardTypeEnum cardType)
    {
        List<Card> newCl = new List<Card>();
        foreach (var card in cards)
        {
            if (card.CardType == cardType)
            {
                newCl.Add(card);
            }
        }
        return newCl;
    }

    /// <summary>
    /// 从一个 BattleCardModel 列表中返回指定状态的 BattleCardModel 列表
    /// </summary>
    /// <param name="bcl"></param>
    /// <param name="bcs"></param>
    /// <returns></returns>
    public static List<BattleCardModel> GetBattleCardModelsByState(List<BattleCardModel> bcl, BattleCardState bcs)
    {
        List<BattleCardModel> newBcl = new List<BattleCardModel>();
        foreach (var bcm in bcl)
        {
            // Matches on the model's own battle state rather than anything on its Card.
            if (bcm.CardState == bcs)
            {
                newBcl.Add(bcm);
            }
        }
        return newBcl;
    }
    /// <summary>
    /// 从一个 BattleCardModel 列表中返回 Card 列表
    /// </summary>
    /// <param name="bcl"></param>
    /// <returns></returns>
    public static List<Card> GetCardsInBattleList(List<BattleCardModel> bcl)
    {
        List<Card> newCl = new List<Card>();
        foreach (var bcm in bcl)
        {
            // Every entry is kept, duplicates included, so the result has the same count and order
            // as bcl.
            newCl.Add(bcm.Card);
        }
        return newCl;
    }

    /// <summary>
    /// 通过一个类型筛选出一个子 卡牌掉落列表
    /// </summary>
    /// <param name="cards"></param>
    /// <param name="cardType"></param>
    /// <returns></returns>
    public static List<CardsFall> GetCardsByType(List<CardsFall> cards, CardTypeEnum cardType)
    {
        List<CardsFall> newCl = new List<CardsFall>();
        switch (cardType)
        {
            case CardTypeEnum.Attack:
                // Type is inferred from ID bands with exclusive bounds: Attack spans 1001 to 2999,
                // covering both Range (1001 to 1999) and Melee (2001 to 2999). IDs on a boundary,
                // such as 1000, 2000 or 3000, belong to no type.
                newCl = cards.FindAll(cf => cf.ID > 1000 && cf.ID < 3000);
                break;
            case CardTypeEnum.Melee:
                newCl = cards.FindAll(cf => cf.ID > 2000 && cf.ID < 3000);
                break;
            case CardTypeEnum.Range:
                newCl = cards.FindAll(cf => cf.ID > 1000 && cf.ID < 2000);
                break;
            case CardTypeEnum.Skill:
                newCl = cards.FindAll(cf => cf.ID > 3000 && cf.ID < 4000);
                break;
            case CardTypeEnum.Consumable:
                newCl = cards.FindAll(cf => cf.ID > 4000 && cf.ID < 5000);
                break;
            case CardTypeEnum.Curse:
                newCl = cards.FindAll(cf => cf.ID > 5000 && cf.ID < 6000);
                break;
            // Other types fall through and return the empty list created above.
            default:
                break;
        }
        return newCl;
    }
    public static List<CardsFall> GetCardsByRange(List<CardsFall> cards,int min,int max)
    {
        // Both bounds are exclusive, so min 1000 and max 2000 match IDs 1001 through 1999.
        List<CardsFall> newCl = cards.FindAll(cf => cf.ID > min && cf.ID < max);
        return newCl;
    }

}
