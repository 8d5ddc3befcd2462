/*
 * Runs event outcomes from data: each BaseAction's name picks an effect, and its values string
 * array supplies IDs, amounts and modes. InterpreterOptions draws one weighted EventActionTree
 * from an option and starts IE_InterpreterEventEffect on this component. That coroutine applies
 * the tree's actions in order and waits on a local flag whenever an action opens a dialog, so the
 * next action starts only after the dialog's callback. InterpreterGlobalEvent instead applies a
 * tree at once, adding to the Event_* modifiers kept in AdventureData. Effects land in shared
 * state: AdventureData, Global, AdventureControl and view singletons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// As a SingletonComponent, its coroutines run on this component's GameObject and stop if that
/// object is deactivated or destroyed.
/// </summary>
public class EventActionInterpreter : SingletonComponent<EventActionInterpreter>
{
    //事件类型
    //关闭事件
    public const string CloseEvent = "CloseEvent";
    //改变血量
    public const string ChangeHealth = "ChangeHealth";
    //改变血量上限
    public const string ChangeHealthMax = "ChangeHealthMax";
    //改变待机硬币
    public const string ChangeCoin = "ChangeCoin";
    //改变行动力
    public const string ChangeActionPoint = "ChangeActionPoint";
    //选择一项预设奖励
    public const string SelectOneReward = "SelectOneReward";
    //添加卡牌
    public const string AddCard = "AddCard";
    //随机添加类型卡牌
    public const string AddCardByRandom = "AddCardByRandom";
    //随机根据层间奖励配置添加卡牌
    public const string AddCardByRewardSet = "AddCardByRewardSet";
    //升级卡牌
    public const string CardUpgrade = "CardUpgrade";
    //移除卡牌
    public const string CardRemove = "CardRemove";
    //添加物品无法跳过
    public const string AddRelicsCannotSkip = "AddRelicsCannotSkip";
    //添加物品
    public const string AddRelics = "AddRelics";
    //随机添加物品
    public const string AddRelicsByRandom = "AddRelicsByRandom";
    //添加隐藏物品
    public const string AddHideRelics = "AddHideRelics";
    //替换物品
    public const string ReplaceRelics = "ReplaceRelics";
    //移除物品
    public const string RemoveRelics = "RemoveRelics";
    //移除隐藏物品
    public const string RemoveHideRelics = "RemoveHideRelics";
    //进入战斗
    public const string StartBattle = "StartBattle";
    //进入下段剧情
    public const string NewEvent = "NewEvent";
    //解锁剧情
    public const string UnlockEvent = "UnlockEvent";
    //金币增减
    public const string AddGold = "AddGold";
    //解锁系列
    public const string Unlock = "Unlock";
    //添加地图内临时数据
    public const string DR_Adventure_AddData = "DR_Adventure_AddData";
    //修改地图内临时数据
    public const string DR_Adventure_UpdateData = "DR_Adventure_UpdateData";
    //卡牌进化
    public const string UpgradeTriggerCard = "UpgradeTriggerCard";


    //全局增益
    public const string ShopDiscountsImprove = "ShopDiscountsImprove";//商店打折增益
    /// <summary>
    /// These global names, with ShopDiscountsImprove above, are matched only by
    /// InterpreterGlobalEvent, while the names before them are matched only by
    /// IE_InterpreterEventEffect; a name sent to the other method hits no case and is skipped.
    /// </summary>
    public const string TavernCureImprove = "TavernCureImprove";//旅馆回血增益
    public const string CoinImprove = "CoinImprove";//硬币增益
    public const string AmmoImprove = "AmmoImprove";//弹药上限增益
    public const string HandCardImprove = "HandCardImprove";//手牌上限增益
    public const string RelicsMaxImprove = "RelicsMaxImprove";//物品上限增益
    public const string RewardCardImprove = "RewardCardImprove";//奖励物品增益
    public const string RewardcanSelectCardImprove = "RewardcanSelectCardImprove";//增加奖励卡牌可选择数
    public const string ActionPointMaxImprove = "ActionPointMaxImprove";//行动力上限提高
    public const string GoldImprove = "GoldImprove";//奖励金钱增益
    public const string ExpImprove = "ExpImprove";//奖励经验增益
    public const string ReputeImprove = "ReputeImprove";//增加声誉数值

    /// <summary>
    /// Applies baseActions in order. characterData is the target of ChangeHealth and
    /// ChangeHealthMax, and battlecard is read only by UpgradeTriggerCard. CallBack runs once after
    /// the last action unless a NewEvent action cleared it. Amounts passed through
    /// ConvorStringToInt are evaluated with the hero as both source and target.
    /// </summary>
    public IEnumerator IE_InterpreterEventEffect(BaseAction[] baseActions,
                                  CharacterInBattleModel characterData = null,
                                  BattleCardModel battlecard = null,
                                UnityEngine.Events.UnityAction CallBack = null)
    {
        // Shared with the dialog callbacks below through lambda capture: a case that opens a
        // dialog sets it false, the dialog's callback sets it true, and the wait at the end of the
        // loop body holds until then.
        bool eventfinish = true;
        for (int i = 0; i < baseActions.Length; i++)
        {
            // Actions that open no dialog leave this true, so the wait below lets them through.
            eventfinish = true;
            switch (baseActions[i].name)
            {
                case StartBattle:
                    // The event view closes before the battle. values[0] is the enemy team ID and
                    // values[1] the event shown after a win, while a loss opens the end-of-trip
                    // view with the Lose type.
                    ViewBase<EventView>.TryClose();
                    EventConfig winEvent = EventConfigDictionary.GetParam(Utils_Mathf.StrToInt(baseActions[i].values[1]));
                    EnemyTeam enemyTeam = EnemyTeamDictionary.GetNewParam(Utils_Mathf.StrToInt(baseActions[i].values[0]));
                    SingletonComponent<BattleControl>.Instance.Init(enemyTeam, () =>
                    {
                        ViewBase<EventView>.Instance.ShowEvent(winEvent);
                    }, () =>
                    { 
                        ViewBase<EndoftripView>.Instance.Open((int)EndOfTravelType.Lose, null);
                    });
                    // The map view is hidden only when it has been initialised.
                    if (ViewBase<MapView>.isInit)
                        ViewBase<MapView>.Instance.gameObject.SetActive(false);
                    break;
                case NewEvent:
                    // The follow-up event opens only while the hero's health is above 0.
                    if(BattleHelper.GetHeroData().health.GetValue() > 0)
                        ViewBase<EventView>.Instance.ShowEvent(EventConfigDictionary.GetParam(Utils_Mathf.StrToInt(baseActions[i].values[0])));
                    // Clearing the parameter drops the final callback for this whole run, even
                    // when more actions follow.
                    CallBack = null;
                    break;
                case UnlockEvent:
                    // Every entry in values is an event ID, and each of those configs gets Enable
                    // set to 1.
                    for (int j = 0; j < baseActions[i].values.Length; j++)
                        EventConfigDictionary.GetParam(Utils_Mathf.StrToInt(baseActions[i].values[j])).Enable = 1;
                    break;
                case CloseEvent:
                    ViewBase<EventView>.TryClose();
                    break;
                case ChangeHealth:
                    // The amount is evaluated against the hero, but it is applied to
                    // characterData, which the caller must pass for this action.
                    characterData.ChangeHealth(AttributeInterPreter.ConvorStringToInt(baseActions[i].values[0], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), null, null, null));
                    HeroStateView.StaticRefresh();
                    break;
                case ChangeHealthMax:
                    characterData.health.ChangeMaxValue(AttributeInterPreter.ConvorStringToInt(baseActions[i].values[0], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), null, null, null));
                    HeroStateView.StaticRefresh();
                    break;
                case ChangeCoin:
                    SingletonComponent<AdventureControl>.Instance.ChangeCoin(AttributeInterPreter.ConvorStringToInt(baseActions[i].values[0], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), null, null, null));
                    HeroStateView.StaticRefresh();
                    break;
                case ChangeActionPoint:
                    // Adds values[0] and clamps the result to 0..ActionPointMax. With 3 points, a
                    // max of 6 and a value of 5 the result is 6; with a value of -5 it is 0.
                    AdventureData.actionPoint = Mathf.Clamp(AdventureData.actionPoint + AttributeInterPreter.ConvorStringToInt(baseActions[i].values[0], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), null, null, null), 0, AdventureData.ActionPointMax);
                    // The hero state panel refreshes only outside battle, and the map counter
                    // refreshes whenever the map view exists.
                    if(!Global.Inbattle)
                        HeroStateView.StaticRefresh();
                    if (ViewBase<MapView>.isInit)
                        ViewBase<MapView>.Instance.UpdateActionPoint();
                    break;
                case AddGold:
                    Global.Gold += AttributeInterPreter.ConvorStringToInt(baseActions[i].values[0], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), null, null, null);
                    break;
                case Unlock:
                    // values[0] is passed on as the unlock key text and values[1] as its number.
                    Global.UpdateUnlockData(baseActions[i].values[0], Utils_Mathf.StrToInt(baseActions[i].values[1]));
                    break;
                case AddCard:
                    // values[0] goes through ConvorStringToInt to give the ID of the card shown
                    // for confirmation.
                    Card card = CardDictionary.GetNewParam(AttributeInterPreter.ConvorStringToInt(baseActions[i].values[0], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), null, null, null));
                    // The third argument is false for card IDs 5000 to 5999 (ID / 1000 == 5, e.g.
                    // 5012) and true for any other ID; false is also what AddRelicsCannotSkip
                    // passes.
                    ViewBase<MessageView>.Instance.ShowCard(card, "UI_Text_Confirm", card.ID / 1000 == 5 ? false : true, () =>
                    {
                        eventfinish = true;
                    });
                    // The flag is lowered after the dialog is opened, so the order relies on the
                    // callback firing after this line, not during ShowCard.
                    eventfinish = false;
                    EventView.ClearOption();
                    break;
                case AddCardByRandom:
                    // The two values are parsed and passed to Utils_Reward with a fixed third
                    // argument of 3, as in the reward-set and random-relic cases.
                    Card typeCard = Utils_Reward.GetRewardCardByType(Utils_Mathf.StrToInt(baseActions[i].values[0]), Utils_Mathf.StrToInt(baseActions[i].values[1]), 3);
                    ViewBase<MessageView>.Instance.ShowCard(typeCard, "UI_Text_Confirm",true, () =>
                    {
                        eventfinish = true;
                    });
                    eventfinish = false;
                    EventView.ClearOption();
                    break;
                case AddCardByRewardSet:
                    // rewardConfigs is indexed by level - 1, so level 1 reads entry 0; level must
                    // be between 1 and the number of configs.
                    RewardConfig rewardConfig_C = AdventureData.rewardConfigs[AdventureData.level - 1];
                    Card randomCard = Utils_Reward.GetRewardCard(Utils_Reward.MathfCardReward(rewardConfig_C), rewardConfig_C, 3);
                    ViewBase<MessageView>.Instance.ShowCard(randomCard, "UI_Text_Confirm",true, () => { eventfinish = true; });
                    eventfinish = false;
                    EventView.ClearOption();
                    break;
                case AddRelics:
                    Relics relics = RelicsDictionary.GetParam(AttributeInterPreter.ConvorStringToInt(baseActions[i].values[0], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), null, null, null));
                    ViewBase<MessageView>.Instance.ShowRelics(relics, "UI_Text_Confirm", true, () =>
                    {
                        eventfinish = true;
                    });
                    eventfinish = false;
                    EventView.ClearOption();
                    break;
                case AddRelicsCannotSkip:
                    Relics CannotSkipRelics = RelicsDictionary.GetParam(AttributeInterPreter.ConvorStringToInt(baseActions[i].values[0], BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), null, null, null));
                    ViewBase<MessageView>.Instance.ShowRelics(CannotSkipRelics, "UI_Text_Confirm", false, () =>
                    {
                        eventfinish = true;
                    });
                    eventfinish = false;
                    EventView.ClearOption();
                    break;
                case AddRelicsByRandom:
                    // Uses the same per-level config lookup as AddCardByRewardSet, but with
                    // GetRelicsNoRepeat choosing the relic.
                    RewardConfig rewardConfig_R = AdventureData.rewardConfigs[AdventureData.level - 1];
                    Relics randomRelics = Utils_Reward.GetRelicsNoRepeat(Utils_Reward.MathfRelicsReward(rewardConfig_R), rewardConfig_R, 3);
                    ViewBase<MessageView>.Instance.ShowRelics(randomRelics, "UI_Text_Confirm", true, () => { eventfinish = true; });
                    EventView.ClearOption();
                    eventfinish = false;
                    break;
                case RemoveRelics:
                    // Relic IDs here and in the replace and hidden-relic cases are parsed
                    // literally with StrToInt rather than through ConvorStringToInt.
                    Relics loseRelics = RelicsDictionary.GetParam(Utils_Mathf.StrToInt(baseActions[i].values[0]));
                    SingletonComponent<AdventureControl>.Instance.RemoveRelics(loseRelics);
                    break;
                case ReplaceRelics:
                    Relics replaceRelics = RelicsDictionary.GetParam(Utils_Mathf.StrToInt(baseActions[i].values[0]));
                    Relics newRelics = RelicsDictionary.GetParam(Utils_Mathf.StrToInt(baseActions[i].values[1]));
                    // values[0] names the relic to replace and values[1] its replacement.
                    SingletonComponent<AdventureControl>.Instance.ReplaceTargetRelics(replaceRelics, newRelics);
                    break;
                case AddHideRelics:
                    // Hidden relics change only during an adventure; otherwise the action does
                    // nothing.
                    if (Global.InAdventure)
                    {
                        Relics hideRelics = RelicsDictionary.GetParam(Utils_Mathf.StrToInt(baseActions[i].values[0]));
                        SingletonComponent<AdventureControl>.Instance.AddHideRelics(hideRelics);
                    }
                    break;
                case RemoveHideRelics:
                    if (Global.InAdventure)
                    {
                        Relics loseHideRelics = RelicsDictionary.GetParam(Utils_Mathf.StrToInt(baseActions[i].values[0]));
                        SingletonComponent<AdventureControl>.Instance.RemoveHideRelics(loseHideRelics);
                    }
                    break;
                case DR_Adventure_AddData:
                    // Both adventure-data actions use values[0] as the key and values[1] as the
                    // number, AddData here and SetData for the update action.
                    Global.AdventureData.AddData(baseActions[i].values[0], Utils_Mathf.StrToInt(baseActions[i].values[1]));
                    break;
                case DR_Adventure_UpdateData:
                    Global.AdventureData.SetData(baseActions[i].values[0], Utils_Mathf.StrToInt(baseActions[i].values[1]));
                    break;
                case CardUpgrade:
                    // values[0] is how many cards, values[1] the type filter for
                    // GetCardInListByType, and values[2] the pick mode: 0 lets the player choose
                    // and any other number picks at random.
                    int upgradeCount = Utils_Mathf.StrToInt(baseActions[i].values[0]);
                    int upgradeType = Utils_Mathf.StrToInt(baseActions[i].values[1]);
                    int upgradePickMode = Utils_Mathf.StrToInt(baseActions[i].values[2]);
                    // Only deck cards that have an upgrade target are candidates.
                    List<BattleCardModel> cardlist = AdventureData.Cards.FindAll(x => x.Card.UpgradeCardID > 0);
                    cardlist = BattleDeckView.GetCardInListByType(cardlist, upgradeType);
                    // Clamped to the candidates, so asking for 3 with 2 upgradable cards upgrades
                    // 2, and a negative count does nothing. Since each random pick also leaves the
                    // list, the list never runs dry before the loop ends.
                    upgradeCount = Mathf.Clamp(upgradeCount, 0, cardlist.Count);
                    if (upgradeCount > 0)
                    {
                        if (upgradePickMode == 0)
                        {
                            // Mode 0 hands the candidates and the count to the card picker with
                            // mode 3, and the picker's callback releases the wait.
                            ViewBase<UpgradeOrRemoveCardsView>.Instance.Open(cardlist, 3, upgradeCount, BattleCardState.DECK, () =>
                             {
                                 eventfinish = true;
                             });
                            eventfinish = false;
                        }
                        else
                        {
                            int upgradedCount = 0;
                            while (upgradedCount < upgradeCount)
                            {
                                BattleCardModel bcm = cardlist[Utils_Mathf.Range(0, cardlist.Count)];
                                // Removing the pick from the candidates keeps the same card from
                                // being upgraded twice.
                                cardlist.Remove(bcm);
                                Card upgradedCard = CardDictionary.GetNewParam(bcm.Card.UpgradeCardID);
                                // The deck entry keeps its model, but its card becomes the one
                                // GetNewParam returns for UpgradeCardID.
                                bcm.Card = upgradedCard;
                                // A card view is built on the canvas so that the upgrade animation
                                // can play on it.
                                CardView cv = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(bcm, Vector3.zero, Vector3.one, Utils_Transform.GetCanvasRectTransform());
                                ViewBase<CommonAnimatorView>.Instance.UpGradeCard(cv, null);
                                // The flag stays true in random mode, so these one-second pauses
                                // between cards are the only delay.
                                yield return new WaitForSeconds(1f);
                                upgradedCount++;
                            }
                        }
                    }
                    break;

                 case CardRemove:
                    int removeCount = Utils_Mathf.StrToInt(baseActions[i].values[0]);
                    int removeType = Utils_Mathf.StrToInt(baseActions[i].values[1]);
                    int removePickMode = Utils_Mathf.StrToInt(baseActions[i].values[2]);
                    // Cards with the CK_CannotRemove keyword are never offered or removed.
                    List<BattleCardModel> cardlist_remove = AdventureData.Cards.FindAll(x => !x.Card.KeyWords.Contains("CK_CannotRemove"));
                    cardlist_remove = BattleDeckView.GetCardInListByType(cardlist_remove, removeType);
                    removeCount = Mathf.Clamp(removeCount, 0, cardlist_remove.Count);
                    if (removeCount > 0)
                    {
                        if (removePickMode == 0)
                        {
                            // The same picker as in CardUpgrade, with mode 4 instead of 3.
                            ViewBase<UpgradeOrRemoveCardsView>.Instance.Open(cardlist_remove, 4, removeCount, BattleCardState.DECK, () =>
                            {
                                eventfinish = true;
                            });
                            eventfinish = false;
                        }
                        else
                        {
                            int removedCount = 0;
                            while (removedCount < removeCount)
                            {
                                BattleCardModel bcm = cardlist_remove[Utils_Mathf.Range(0, cardlist_remove.Count)];
                                cardlist_remove.Remove(bcm);
                                // The card leaves the deck through AdventureControl before its
                                // view is built for the removal animation, and each removal is
                                // followed by a half-second pause.
                                SingletonComponent<AdventureControl>.Instance.RemoveCard(bcm);
                                CardView cv = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(bcm, Vector3.zero, Vector3.one, Utils_Transform.GetCanvasRectTransform());
                                ViewBase<CommonAnimatorView>.Instance.RemoveCard(cv, null);
                                yield return new WaitForSeconds(0.5f);
                                removedCount++;
                            }
                        }
                    }
                    break;
                case SelectOneReward:
                    
                    // All values are passed to the reward view as the fixed reward list, and its
                    // callback releases the wait.
                    ViewBase<RewardView>.Instance.GetFixedReward(baseActions[i].values, ()=> 
                    {
                        eventfinish = true; 
                    });
                    eventfinish = false;
                    break;
                case UpgradeTriggerCard:
                    // Upgrades the given battlecard in place only when it has an upgrade target;
                    // this action needs a non-null battlecard and opens no dialog.
                    if (battlecard.Card.UpgradeCardID > 0)
                    {
                        battlecard.Card = CardDictionary.GetNewParam(battlecard.Card.UpgradeCardID);
                    }
                    break;
            }
            // The coroutine waits here after every action; for actions without a dialog the flag
            // is already true.
            yield return new WaitUntil(() => eventfinish);

        }
        // Runs once, after all actions and their dialogs have finished, unless NewEvent cleared
        // it.
        if (CallBack != null)
            CallBack();
    }
    /// <summary>
    /// Applies global modifiers at once, with no waiting and no dialogs. Each action adds values[0]
    /// to its AdventureData Event_* field, except for the discount and relic-limit cases below, and
    /// any other name is skipped.
    /// </summary>
    public void InterpreterGlobalEvent(EventActionTree eventActionTree)
    {
        foreach (BaseAction ba in eventActionTree.baseActions)
        { 
            switch(ba.name)
            {
                case ShopDiscountsImprove:
                    // The discount field moves against the value and stays within 0..200: from 100
                    // a value of 10 gives 90, and from 5 a value of 10 gives 0.
                    AdventureData.Event_ShopDiscountsImprove = Mathf.Clamp(AdventureData.Event_ShopDiscountsImprove - Utils_Mathf.StrToInt(ba.values[0]), 0,200);
                    break;
                case TavernCureImprove:
                    AdventureData.Event_CureImproveInTavern += Utils_Mathf.StrToInt(ba.values[0]);
                    break;
                case CoinImprove:
                    AdventureData.Event_CoinImprove += Utils_Mathf.StrToInt(ba.values[0]);
                    break;
                case AmmoImprove:
                    AdventureData.Event_AmmoMaxImprove += Utils_Mathf.StrToInt(ba.values[0]);
                    break;
                case HandCardImprove:
                    AdventureData.Event_HandCardMaxImprove += Utils_Mathf.StrToInt(ba.values[0]);
                    break;
                case RelicsMaxImprove:
                    // This always adds 1, whatever values holds.
                    AdventureData.Event_RelicsMaxImprove += 1;
                    break;
                case RewardCardImprove:
                    AdventureData.Event_RewardCardImprove += Utils_Mathf.StrToInt(ba.values[0]);
                    break; 
                case RewardcanSelectCardImprove:
                    AdventureData.Event_RewardcanSelectCardImprove += Utils_Mathf.StrToInt(ba.values[0]);
                    break;
                case ActionPointMaxImprove:
                    AdventureData.Event_ActionPointMaxImprove += Utils_Mathf.StrToInt(ba.values[0]);
                    break;
                case GoldImprove:
                    AdventureData.Event_GoldImprove += Utils_Mathf.StrToInt(ba.values[0]);
                    break;
                case ExpImprove:
                    AdventureData.Event_ExpImprove += Utils_Mathf.StrToInt(ba.values[0]);
                    break;
                case ReputeImprove:
                    AdventureData.Event_ReputeImprove += Utils_Mathf.StrToInt(ba.values[0]);
                    break;
            }
        }
    }
    /// <summary>
    /// Draws one of the option's action trees by weight and runs its actions as a coroutine on this
    /// component with the given character, card and callback.
    /// </summary>
    public void InterpreterOptions(EventOptionConfig eventOptionConfig,
                                   CharacterInBattleModel characterData,
                                   BattleCardModel bcm = null,
UnityEngine.Events.UnityAction CallBack = null)
    {
        // All tree weights are summed first, so weights of 30 and 70 give 100 as the upper bound
        // of the roll.
        int roll = 0;
        foreach (EventActionTree eventActionTree in eventOptionConfig.EventActionTrees)
        {
            roll += eventActionTree.chance;
        }
        roll = Utils_Mathf.Range(0, roll);
        EventActionTree chosenTree = null;
        for (int p = 0; p < eventOptionConfig.EventActionTrees.Length; p++)
        {
            // The comparison is ">", so a tree takes exactly its weight in rolls and a weight of 0
            // is never picked. With 30/70, a roll of 29 picks the first tree, and a roll of 30
            // becomes 0 and picks the second.
            if (eventOptionConfig.EventActionTrees[p].chance > roll)
            {
                chosenTree = eventOptionConfig.EventActionTrees[p];
                break;
            }
            roll -= eventOptionConfig.EventActionTrees[p].chance;
        }
        // If no tree matched, for example when there are no trees, chosenTree is null here.
        StartCoroutine( IE_InterpreterEventEffect(chosenTree.baseActions, characterData, bcm, CallBack));
    }
}
