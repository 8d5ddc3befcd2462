/*
 * Wraps a Card for battle along with its battle state, hand and clone flags, free-use counters and
 * a DeckID that tells card instances apart.
 */
using UnityEngine;

public class BattleCardModel
{
    public bool Inhand = false;
    public bool IsClone = false;
    public int DeckID = 0;//使用卡牌时判断单位
    public bool IsPlayerCard = false;

    /// <summary>
    /// 免费次数
    /// </summary>
    public int FreeAmmo = 0;
    /// <summary>
    /// 临时免费次数，消耗了会增加
    /// </summary>
    public int FreeAmmoTem = 0;
    public BattleCardModel(Card Card, BattleCardState CardState, bool IsPlayerCard = false,int deckID = 0)
    {
        this.IsPlayerCard = IsPlayerCard;
        this.Card = Card;
        this.CardState = CardState;
        this.DeckID = deckID;
        // A deckID of 0 means unassigned, so the constructor draws a number from
        // AdventureControl.Instance.GetOneBattleCardNum.
        if (deckID == 0)
        {
            DeckID = AdventureControl.Instance.GetOneBattleCardNum();
        }
    }

    /// <summary>
    /// single base card
    /// </summary>
    public Card Card
    {
        get;
        set;
    }

    /// <summary>
    /// 战斗中卡牌状态
    /// </summary>
    public BattleCardState CardState
    {
        get; set;
    }


}
