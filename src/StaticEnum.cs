/// <summary>
/// Declares shared enumerations for anchors, battle card zones, battle phases, audio cues, card
/// targets and types, event triggers, game flow, global events, hall card state and race.
/// </summary>
public enum AnchorDir
{
    /// <summary>
    /// Numbering starts at 1, so 0 is not a named AnchorDir and BottomCenter is 6.
    /// </summary>
    LeftTop = 1, LeftBottom, RightTop, RightBottom, TopCenter, BottomCenter
}
public enum BattleCardState
{
    MIDDLE = -2,//添加过渡
    NEWCARD = -1,//新卡牌
    /// <summary>
    /// DECK is 0, HAND 1, DIS 2 and AUTODIS 3, so the value 4 has no member before the explicit 5.
    /// </summary>
    DECK = 0,
    HAND,
    DIS,
    AUTODIS,

    //职业独有
    M_DECK = 5,
    M_HAND,
    M_DIS,
    M_CONSUME,
    M_Destroy,
}
public enum BattleProcess
{
    BattleStart = 0,
    Shuffle,
    Deal,
    PlayerTurnStart,
    PlayerTurn,
    DisCards,
    PlayerTurnEnd,
    EnemyTurnStart,
    EnemyTurn,
    EnemyTurnEnd,
    BattleEnd
}
public enum BuiltInAudio
{
    Close = 0,
    Open,
    button1,
    button2,
    button3,
    PagesSwitch,
    Unknow,
}
public enum CardTargetEnum
{
    Hero,Enemy_Melee,Enemy_Range,Any, All, Fix, DoNotNeed, TargetSelf
}
public enum CardTypeEnum
{
    Attack, Melee, Range, Skill, Consumable, Curse
}
//触发检查点的类型
public enum EventTriggerEnum
{
    /// <summary>
    /// Only None has an explicit value; every later member takes its value from its position, so
    /// inserting one renumbers all the members after it.
    /// </summary>
    None = 0,
    Duration,

    //战斗流程
    BattleStart,
    Shuffle,
    Deal,
    AutoDisCard,
    SelfTurnStart,
    SelfTurn,
    SelfTurnEnd,
    OpponentTurnStart,
    OpponentTurn,
    OpponentTurnEnd,
    BattleEnd,

    //卡牌动作
    CardStateChange,
    GetNewCard, DrawCard, DisCard, ConsumeCard, DestroyCard,
    UseAmmo,
    UseCard,
    EffectWorkOnce,
    ActionsFinish,

    //攻击动作
    Attack,
    BeAttacked,
    AttackAfter,
    BeAttackedAfter,
    //攻击动作
    Melee_Attack,
    Melee_BeAttacked,
    Melee_AttackAfter,
    Melee_BeAttackedAfter,
    //攻击动作
    Range_Attack,
    Range_BeAttacked,
    Range_AttackAfter,
    Range_BeAttackedAfter,

    //生命动作
    AnyLoseHealth,
    AddHealth,LoseHealth,

    //护甲动作
    ArmorChange,
    AddArmor,LoseArmor,

    //暴击动作
    Crit,


    //弹药
    AddAmmo,
    LoseAmmo,

    //死亡事件-英雄
    HeroHealthZero,
    HeroDead,

    //死亡事件-敌人
    EnemyHealthZero,
    EnemyDead,
    //buff变化
    AddCondition,RemoveCondition,
}
public enum GameFlow
{
    Top=0, SelectHero,SelectModel, CardBrowser,Battle,DisCard,
    Reward,Tavern,Shop,RemoveCard,UpdateCard
}
public enum GlobalEventEnum
{
    EnterBattle = 0,
    EnterBoss,
    EnterTavern,
    EnterShop,
    EnterEvent,
    WhenGetRewards,
    WhenGetCard,
    WhenRemoveCard,
    WhenUpgradeCard,
    WhenFursionCard,
    WhenCloneCard,
    WhenGetRelics,
    WhenLoseRelics,
    WhenSoldRelics
}
public enum HallCardState
{
    locked,unlock
}
public enum Race
{
    /// <summary>
    /// Starts at 1, which leaves default(Race), the value 0, without a named member.
    /// </summary>
    human=1,undead,specter,monster
}
