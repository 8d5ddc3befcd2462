/*
 * Keeps the battle's card piles and moves cards between them with animations. Every card in the
 * fight sits in one list, CardsinBattle, where each card's CardState names its pile (draw, hand,
 * discard or a transient state) and the list order is the draw order. FakeList holds the same
 * cards in a separate order and is what the player sees when browsing the draw pile. Public calls
 * such as DealCard, DisCards, UseCard, UpGradeCard, CloneCard, TransformCard, FusionCard and
 * AddOneNewCard start coroutines that lock hand input and send each card through
 * IE_ChangeCardDeckSourceState and IE_AddCardToTargetDeck for the animation. Each move ends in
 * UpdateCardState, which fires card events, reorders the lists and refreshes the counters. Open
 * must run first, because it builds the lists, finds the child objects and creates the hand slots
 * that every later call uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// 用于管理卡牌堆
/// </summary>
public class BattleDeckView : ViewBase<BattleDeckView>
{
    /// <summary>
    /// Every card of this battle, whatever its pile. GetAllDeckCard keeps this list's order and the
    /// draw loop takes deck cards from its front, so a card's index here decides when it is drawn.
    /// Discards are moved to the end, and cards returned through M_DECK are inserted among the deck
    /// cards.
    /// </summary>
    private List<BattleCardModel> CardsinBattle;
    /// <summary>
    /// Holds the same cards as CardsinBattle and is kept in step by the Add, Remove and Insert
    /// helpers, but it is reordered on its own. GetFakeDeckCard therefore lists the draw pile in an
    /// order that is not the draw order.
    /// </summary>
    private List<BattleCardModel> FakeList;
    private GameObject DisCardDeck;
    private GameObject DrawCardDeck;

    /// <summary>
    /// Parent of the hand slots; its CanvasGroup is what ChangeHandDeckCanvasGroupState switches to
    /// lock and unlock hand input.
    /// </summary>
    private GameObject handCardDeck;
    public GameObject HandCardDeck
    {
        get { return handCardDeck; }
        set { handCardDeck = value; }
    }

    private Text DrawCardDeckText;
    private Text DisCardDeckText;
    private Button DrawDeckButton;
    private Button DisDeckButton;

    /// <summary>
    /// Anchor under the common animator's Shuffle object, found in Open. Views created for an
    /// animated move are parked here at local zero so the shared animator carries them.
    /// </summary>
    private Transform CommonCard;
    /// <summary>
    /// CommonAnimator plays the shared effects through CommonPlayAnimation; the two pile animators
    /// only play their own DealCard and DisCard triggers.
    /// </summary>
    private Animator CommonAnimator;
    private Animator DrawCardAnimator;
    private Animator DisCardAnimator;
    /// <summary>
    /// One slot per hand card, created in Open. A slot with no active child is free, and the first
    /// free slot in array order receives the next card that enters the hand.
    /// </summary>
    private Transform[] CardSlots;
    private CanvasGroup CanvasGroup;

    /// <summary>
    /// Set by the two pile buttons: 1 after the draw pile was browsed, 2 after the discard pile.
    /// UpdateCardState reads it to refresh the open browse view with the same pile.
    /// </summary>
    private int browseType;
    /// <summary>
    /// Cards still owed by the running IE_GetCardInDrawDeck; it is zero whenever no draw is
    /// running.
    /// </summary>
    private int DrawCount;

    public override void Open(UnityAction CallBack = null)
    {
        // A new list, so reordering it below leaves AdventureData.Cards in its own order.
        List<BattleCardModel> cardlist = new List<BattleCardModel>(AdventureData.Cards);
        //新手教程，防止意外中断导致选牌界面一直卡住
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_Battle") == 0)
        {
            Global.SingleDatas.SetData("Tutorial_Battle", 0);
        }
        else
        {
            cardlist = Utils_List.GetRandomList(cardlist);
            FakeList = Utils_List.GetRandomList(cardlist);
        }
        //初始化战斗中使用牌堆
        CardsinBattle = new List<BattleCardModel>();
        foreach (BattleCardModel card in cardlist)
        {
            // Each adventure card gets a fresh Card from CardDictionary by ID, and its keyword
            // list is copied onto it. Keyword changes made during the fight therefore act on this
            // copy and not on the adventure card's list.
            Card BattleCard = CardDictionary.GetNewParam(card.Card.ID);
            //默认每张初始卡牌都能出现，防止卡牌参数被修改， 保持战斗逻辑顺畅
            BattleCard.KeyWords = new List<string>(card.Card.KeyWords);
            BattleCardModel battleCardModel = new BattleCardModel(BattleCard, BattleCardState.DECK, true, card.DeckID);
            // Cards with CK_FirstTurnInHand go to the front, where the first draw takes them.
            // Several such cards end up in reverse loop order, since each is inserted before the
            // previous one: X then Y gives [Y, X, ...].
            if (BattleCard.KeyWords.Contains("CK_FirstTurnInHand"))
            {
                CardsinBattle.Insert(0, battleCardModel);
            }
            else
            {

                CardsinBattle.Add(battleCardModel);
            }


        }
        // FakeList is built after the front insertions, so the browse view does not show those
        // cards first.
        FakeList = Utils_List.GetRandomList(CardsinBattle);
        //添加牌事件
        DrawCardDeck = transform.Find("DrawCardDeck").gameObject;
        DisCardDeck = transform.Find("DisCardDeck").gameObject;
        handCardDeck = transform.Find("HandCardDeck").gameObject;
        DrawDeckButton = DrawCardDeck.transform.Find("Deck_Back1").GetComponent<Button>();
        DisDeckButton = DisCardDeck.transform.Find("Deck_Back1").GetComponent<Button>();
        // Clicking a pile's back opens the browse view for that pile and records which pile was
        // chosen.
        DrawDeckButton.onClick.AddListener(CheckDeckCard);
        DisDeckButton.onClick.AddListener(CheckDisCard);
        //默认赋值
        DrawCardDeckText = DrawCardDeck.transform.Find("Num_Dot/Num").GetComponent<Text>();
        DisCardDeckText = DisCardDeck.transform.Find("Num_Dot/Num").GetComponent<Text>();
        CanvasGroup = handCardDeck.transform.GetComponent<CanvasGroup>();
        CommonAnimator = transform.Find("CommonAnimator").GetComponent<Animator>();
        CommonCard = CommonAnimator.transform.Find("Shuffle/Card_Type");
        DrawCardAnimator = DrawCardDeck.GetComponent<Animator>();
        DisCardAnimator = DisCardDeck.GetComponent<Animator>();
        //生成牌堆格子
        CardSlots = new Transform[AdventureData.HandCardNum];
        for (int i = 0; i < AdventureData.HandCardNum; i++)
        {
            // Each slot comes from the prefab manager under HandCardDeck and shows the empty-slot
            // sprite until a card view is placed in it.
            CardSlots[i] = SingletonComponent<PrefabManager>.Instance.GetCardSlotPerfab(Vector2.zero, Vector3.one, handCardDeck.transform).transform;
            (CardSlots[i]).GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("cards", "Empty_01");
        }
        // The counters show the real pile sizes from CardsinBattle; UpdateCardState and
        // SetCardsState rewrite them after every change.
        DrawCardDeckText.text = GetAllDeckCard().Count.ToString();
        DisCardDeckText.text = GetAllDisCard().Count.ToString();
        base.Open(null);
    }

    /// <summary>
    /// 关闭时按照图片池维度回收GameObject
    /// </summary>
    public override void Close()
    {
        // Every active CardView below this view, whether in slots or on the animation anchors,
        // goes back to the card pool rather than being destroyed with the view.
        var prefabs = transform.GetComponentsInChildren<CardView>();
        foreach (var item in prefabs)
        {
            SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(item.gameObject);
        }
        base.Close();
    }

    /// <summary>
    /// 查看牌堆
    /// </summary>
    public void CheckDeckCard()
    {
        // The draw pile is shown in FakeList order. browseType is recorded so that later state
        // changes refresh this same list.
        ViewBase<CardBrowseView>.Instance.ShowCards(GetFakeDeckCard());
        browseType = 1;

    }

    /// <summary>
    /// 查看弃牌堆
    /// </summary>
    public void CheckDisCard()
    {
        // The discard pile is shown in its real order, oldest discard first.
        ViewBase<CardBrowseView>.Instance.ShowCards(GetAllDisCard());
        browseType = 2;
    }

    /// <summary>
    /// 获取牌堆假卡牌
    /// </summary>
    /// <returns></returns>
    public List<BattleCardModel> GetFakeDeckCard()
    {
        // Uses the same filter as GetAllDeckCard, but over FakeList, so it returns the draw-pile
        // cards in browse order.
        return FakeList.FindAll(x => x.CardState == BattleCardState.DECK);
    }

    /// <summary>
    /// 从整体卡牌移除
    /// </summary>
    /// <param name="cardModel"></param>
    public void RemoveCardToAllCard(BattleCardModel cardModel)
    {
        // Both lists must change together. A card present in only one of them would show in the
        // browse view but never be drawn, or the reverse.
        CardsinBattle.Remove(cardModel);
        FakeList.Remove(cardModel);
    }

    /// <summary>
    /// 添加到整体卡牌
    /// </summary>
    /// <param name="cardModel"></param>
    public void AddCardToAllCard(BattleCardModel cardModel)
    {

        CardsinBattle.Add(cardModel);
        FakeList.Add(cardModel);
    }

    /// <summary>
    /// 添加到整体牌堆中的某个位置
    /// </summary>
    /// <param name="index"></param>
    /// <param name="cardModel"></param>
    public void InsertCardToAllCard(int index, BattleCardModel cardModel)
    {
        // The index refers to CardsinBattle, and FakeList gets the same index number, so in the
        // browse order the card does not sit next to the same neighbours. The index must lie
        // within 0..Count of each list.
        CardsinBattle.Insert(index, cardModel);
        FakeList.Insert(index, cardModel);

    }

    /// <summary>
    /// 获取整体牌堆
    /// </summary>
    /// <returns></returns>
    public List<BattleCardModel> GetAllCard()
    {
        // Returns the live list, not a copy, so changing it changes the battle's cards and their
        // draw order.
        return CardsinBattle;
    }

    /// <summary>
    /// 获取手牌牌堆
    /// </summary>
    /// <returns></returns>
    public List<BattleCardModel> GetAllHandCard()
    {
        // Each pile getter builds a new list with FindAll in CardsinBattle order, so editing the
        // result moves no card.
        return CardsinBattle.FindAll(x => x.CardState == BattleCardState.HAND);
    }

    /// <summary>
    /// 获取牌牌堆
    /// </summary>
    /// <returns></returns>
    public List<BattleCardModel> GetAllDeckCard()
    {
        // The first element is the next card to be drawn.
        return CardsinBattle.FindAll(x => x.CardState == BattleCardState.DECK);
    }

    /// <summary>
    /// 获取弃牌牌堆
    /// </summary>
    /// <returns></returns>
    public List<BattleCardModel> GetAllDisCard()
    {
        // The newest discard is last, because UpdateCardState appends every discarded card to the
        // end.
        return CardsinBattle.FindAll(x => x.CardState == BattleCardState.DIS);
    }

    /// <summary>
    /// 改变手牌区域组件状态
    /// </summary>
    /// <param name="canUse"></param>
    public void ChangeHandDeckCanvasGroupState(bool canUse)
    {
        // Every animation coroutine here sets this false at its start and true at its end.
        // Overlapping coroutines share the one CanvasGroup, so the first one to finish unlocks the
        // hand.
        CanvasGroup.interactable = canUse;
        CanvasGroup.blocksRaycasts = canUse;
    }

    /// <summary>
    /// 刷新手牌
    /// </summary>
    public void RefreshHandCard()
    {
        // Redraws every active CardView under the hand from its own model. UpdateCardState calls
        // it after each move.
        var cards = handCardDeck.GetComponentsInChildren<CardView>();
        foreach (var item in cards)
        {
            item.RefreshCard(item.GetBattleCardModel());
        }
    }

    /// <summary>
    /// 显示使用卡牌进阶教学
    /// </summary>
    public void ShowPlayCardTutorial()
    {
        // The tip goes under the canvas root with the name DragAndDrop. ChangePlayCardTutorial and
        // ReleasePlayCardTutorial look for that name under this view's parent.
        GameObject tip = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/DragAndDrop", new Vector3(250f, 0), Vector3.one, Utils_Transform.GetCanvasRectTransform());
        tip.name = "DragAndDrop";

        // Uses the fourth hand card (index 3), so at least four cards must be in hand. The card is
        // wrapped in a new MIDDLE model, so the demo card is not part of CardsinBattle.
        Card card = GetAllHandCard()[3].Card;
        BattleCardModel model = new BattleCardModel(card, BattleCardState.MIDDLE);
        CardView cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(model, Vector3.zero, Vector3.one, tip.transform.Find("Card"));
        cardView.gameObject.name = "Card";
        // The tip starts hidden and is shown after 1.5 seconds.
        tip.SetActive(false);
        StartCoroutine(Utils_Time.WaitTime(1.5f, () =>
        {
            ChangePlayCardTutorial(true);
        }));
    }

    /// <summary>
    /// 改变使用卡牌进阶教学是否显示
    /// </summary>
    /// <param name="isShow"></param>
    public void ChangePlayCardTutorial(bool isShow)
    {
        // Does nothing when no tip exists, so callers may use it whether or not the tutorial is
        // showing.
        Transform tutorial = transform.parent.Find("DragAndDrop");
        if (tutorial != null)
            tutorial.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// 释放卡牌使用进阶教学
    /// </summary>
    public void ReleasePlayCardTutorial()
    {
        // Setting the flag stops DealCard from chaining ShowPlayCardTutorial on later deals.
        Global.SingleDatas.SetData("Tutorial_PlayCard", 1);
        Transform dragAndDropTransform = transform.parent.Find("DragAndDrop");
        if (dragAndDropTransform != null)
        {
            GameObject dragAndDrop = dragAndDropTransform.gameObject;
            GameObject cardGameObj = dragAndDrop.transform.Find("Card/Card").gameObject;
            // The card view is returned to the pool before the tip is destroyed, so the pooled
            // object is not destroyed along with it.
            SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardGameObj);
            Destroy(dragAndDrop, 0.1f);
        }
    }

    /// <summary>
    /// 洗牌
    /// </summary>
    /// <param name="CallBack"></param>
    public void Shuffle(bool playAnimation, UnityAction CallBack)
    {
       
        // Characters hear the Shuffle event before any card state changes.
        BattleHelper.CallAllCharacter(EventTriggerEnum.Shuffle, EventTriggerEnum.Shuffle);
        //重新排序CardinBattle
        CardsinBattle = Utils_List.GetRandomList(CardsinBattle);
        FakeList = Utils_List.GetRandomList(CardsinBattle);

        if (playAnimation)
        {
            CommonPlayAnimation("Shuffle");
            // Only in battle, and only after a 2-second wait for the animation, do the discards
            // turn into deck cards and the callback run.
            if (Global.Inbattle)
                StartCoroutine(Utils_Time.WaitTime(2f, () =>
                {
                    List<BattleCardModel> cardlist = CardsinBattle.FindAll(x =>x.CardState==BattleCardState.DIS);
                    SetCardsState(cardlist, BattleCardState.DECK);
                    CallBack?.Invoke();
                }));
        }
        else
        {
            // Without animation the callback runs at once and the discard pile keeps its DIS
            // state.
            CallBack.Invoke();
        }
    }

    /// <summary>
    /// 发牌
    /// </summary>
    /// <param name="num"></param>
    /// <param name="CallBack"></param>
    public void DealCard(int num, UnityAction CallBack)
    {
        // While both tutorial flags are 0, the play-card tip is chained after the deal. StartTurn
        // is always chained last, so the call order is the caller's callback, then the tip, then
        // StartTurn.
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_PlayCard") == 0)
        {
            CallBack += ShowPlayCardTutorial;
        }
        CallBack += ViewBase<BattleMainView>.Instance.StartTurn;
        if (DrawCount == 0)
        {
            if (Global.Inbattle)
                StartCoroutine(IE_GetCardInDrawDeck(BattleCardState.HAND, num, CallBack));
        }
        else
        {
            // While a draw is in progress, the deal joins it as DrawCardToOtherDeck does, so the
            // CallBack built above, including StartTurn, runs when the cards are in hand.
            DrawCardToOtherDeck(num, BattleCardState.HAND, CallBack);
        }
    }

    /// <summary>
    /// 抽牌
    /// </summary>
    /// <param name="num"></param>
    /// <param name="CallBack"></param>
    public void DrawCardToOtherDeck(int num, BattleCardState nextTarget, UnityAction CallBack)
    {
        // Starts a draw of num cards to nextTarget, or joins the running draw. Joining works
        // because the running IE_GetCardInDrawDeck rereads DrawCount on every pass.
        if (DrawCount == 0)
        {
            if (Global.Inbattle)
                StartCoroutine(IE_GetCardInDrawDeck(nextTarget, num, CallBack));
        }
        else if (nextTarget != DrawTarget)
        {
            // A draw to another pile starts once the running draw has ended.
            DrawDeckCallBack += () => DrawCardToOtherDeck(num, nextTarget, CallBack);
        }
        else
        {
            // With the same target, a running draw that has 1 card left plus num 3 gives DrawCount
            // 4, and the running loop draws all four. CallBack is chained to DrawDeckCallBack and
            // runs together with the first caller's callback when the draw ends.
            DrawCount = DrawCount + num;
            DrawDeckCallBack += CallBack;
        }
    }

    /// <summary>
    /// Combined callbacks of the running draw, invoked once when IE_GetCardInDrawDeck ends.
    /// Deferred draws to another pile are queued here as well.
    /// </summary>
    private UnityAction DrawDeckCallBack;
    /// <summary>
    /// Pile targeted by the running draw; DrawCardToOtherDeck compares against it to decide whether
    /// to join or wait.
    /// </summary>
    private BattleCardState DrawTarget;

    /// <summary>
    /// 国际惯例，IE开代码
    /// 当前没剩余卡牌的时候抽牌
    /// </summary>
    /// <param name="CallBack"></param>
    /// <returns></returns>
    IEnumerator IE_GetCardInDrawDeck(BattleCardState nextTarget, int drawnum, UnityAction CallBack)
    {
        // Overwrites the field. When this coroutine starts from inside the previous draw's
        // DrawDeckCallBack (a deferred draw), that invocation goes on with its own handlers, since
        // a delegate's handler list is fixed once it is invoked.
        DrawDeckCallBack = CallBack;
        DrawTarget = nextTarget;

        ChangeHandDeckCanvasGroupState(false);

        List<BattleCardModel> deckCards = GetAllDeckCard();

        bool animationRet = false;

        // DrawCount stays above zero for as long as this coroutine runs. DealCard and
        // DrawCardToOtherDeck use that to add to the running draw, or to wait for it when their
        // target differs, instead of starting a second one alongside.
        DrawCount = drawnum;

        // Each pass draws up to the number of cards now in the draw pile, then reshuffles if more
        // are still owed. Example: DrawCount 5 with 3 deck cards and 4 discards. Three cards are
        // drawn, leaving DrawCount at 2; the deck is empty, so Shuffle returns the 4 discards and
        // the next pass draws 2.
        while (DrawCount > 0)
        {
            // Snapshot of the draw pile in CardsinBattle order, taken once per pass. Index i walks
            // it from the front while the cards leave the pile.
            deckCards = GetAllDeckCard();
            animationRet = false;
            // The smaller of the owed count and the deck size, so the loop never indexes past the
            // snapshot.
            int num = DrawCount > GetAllDeckCard().Count ? GetAllDeckCard().Count : DrawCount;
            for (int i = 0; i < num; i++)
            {
                animationRet = false;
                // A card drawn to the hand whose DrawEvent has middleActions1 or middleActions2
                // goes through M_HAND, which turns it face up in the common area before it reaches
                // a slot. Other cards go straight to nextTarget.
                if(nextTarget == BattleCardState.HAND)
                {
                    if(deckCards[i].Card.DrawEvent.middleActions1!=null|| deckCards[i].Card.DrawEvent.middleActions2 != null)
                    {
                        ChangeCardDeckState(deckCards[i], null, BattleCardState.M_HAND,
                     () =>
                     {
                         // DrawCount drops only when a card's move has finished, so cards added by
                         // a join during a move are still counted at the loop test.
                         DrawCount--;
                         animationRet = true;
                     });
                        yield return new WaitUntil(()=>animationRet==true);
                        continue;
                    }
                }
                ChangeCardDeckState(deckCards[i], null, nextTarget,
                     () =>
                     {
                         DrawCount--;
                         animationRet = true;
                     });
                // Cards move one at a time: the loop waits for each move's callback before
                // starting the next.
                yield return new WaitUntil(() => animationRet == true);
            }
            // Shuffle is awaited inside the loop so the next pass sees the returned discards.
            // Afterwards DrawCount is cut to the deck size: with 1 card returned and 2 owed, only
            // 1 more is drawn, and with nothing returned DrawCount becomes 0 and the loop ends.
            if (GetAllDeckCard().Count < DrawCount)
            {
                bool shuffleFinish = false;
                Shuffle(true, () =>
                {
                    shuffleFinish = true;
                });
                yield return new WaitUntil(() => shuffleFinish == true);
                int deckCount = GetAllDeckCard().Count;
                if (deckCount < DrawCount)
                {
                    DrawCount = deckCount;
                }
            }

        }
        // Input is unlocked and every chained callback runs only after the last card has moved.
        ChangeHandDeckCanvasGroupState(true);
        DrawDeckCallBack?.Invoke();
    }

    /// <summary>
    /// 弃掉所有卡牌
    /// </summary>
    public void DisAllCard(UnityAction CallBack)
    {
        // Works from the active CardViews under the hand, not from CardsinBattle. Cards with
        // CK_CannotAutoDrop are left in hand.
        var handCards = handCardDeck.GetComponentsInChildren<CardView>();
        List<CardView> autodisCards = new List<CardView>();
        for (int i = 0; i < handCards.Length; i++)
        {
            if (!handCards[i].GetBattleCardModel().Card.KeyWords.Contains("CK_CannotAutoDrop"))
            {
                autodisCards.Add(handCards[i]);
            }
        }

        handCards = autodisCards.ToArray();

        // Each remaining card gets its own target. CK_AUTOConsume is checked first, so a card with
        // both keywords is consumed; CK_AUTORemove destroys the card; every other card takes
        // AUTODIS, which runs its TurnOffEvent before the move.
        BattleCardState[] states = new BattleCardState[handCards.Length];
        for (int i = 0; i < states.Length; i++)
        {
            if (handCards[i].GetBattleCardModel().Card.KeyWords.Contains("CK_AUTOConsume"))
            {
                states[i] = BattleCardState.M_CONSUME;
            }
            else if (handCards[i].GetBattleCardModel().Card.KeyWords.Contains("CK_AUTORemove"))
            {
                states[i] = BattleCardState.M_Destroy;
            }
            else
            {
                states[i] = BattleCardState.AUTODIS;
            }
        }
        DisCards(handCards, states, CallBack);
    }

    /// <summary>
    /// 弃牌
    /// </summary>
    /// <param name="cardViews"></param>
    public void DisCards(CardView[] cardViews,BattleCardState[] nextStates, UnityAction CallBack)
    {
        // nextStates needs at least as many entries as cardViews; entry i is the target for card
        // i.
        StartCoroutine(IE_DisCards(cardViews, nextStates, CallBack));
    }

    public void DisCards(CardView[] cardViews, BattleCardState nextState, UnityAction CallBack)
    {
        // Every card gets the same target, then the same coroutine runs as in the other overload.
        BattleCardState[] states = new BattleCardState[cardViews.Length];
        for (int i = 0; i < states.Length; i++)
        {
            states[i] = nextState;
        }
        StartCoroutine(IE_DisCards(cardViews, states, CallBack));
    }

    /// <summary>
    /// Cards leave one after another, each move awaited before the next starts, and CallBack runs
    /// after the last.
    /// </summary>
    IEnumerator IE_DisCards(CardView[] cardViews, BattleCardState[] nextStates, UnityAction CallBack)
    {
        int Count = cardViews.Length;
        ChangeHandDeckCanvasGroupState(false);

        bool animationRet = false;
        for (int i = 0; i < cardViews.Length; i++)
        {
            var cv = cardViews[i];
            animationRet = false;
            // The card argument is null, so the source state comes from the view's model, normally
            // HAND.
            ChangeCardDeckState(null, cv, nextStates[i],
                () =>
                {
                    Count--;
                    animationRet = true;
                });
            yield return new WaitUntil(() => animationRet == true);
        }
        yield return new WaitUntil(() => Count <= 0);
        ChangeHandDeckCanvasGroupState(true);
        CallBack?.Invoke();
    }

    /// <summary>
    /// 使用卡牌
    /// </summary>
    public void UseCard(BattleCardModel battleCardModel, CardView cardView, BattleCardState nextState, UnityAction CallBack)
    {
        // Moves a played card to nextState with hand input locked, then runs CallBack.
        StartCoroutine(IE_DisHandCard(battleCardModel, cardView, nextState, CallBack));
    }

    IEnumerator IE_DisHandCard(BattleCardModel battleCardModel, CardView cardView, BattleCardState nextState, UnityAction CallBack)
    {
        ChangeHandDeckCanvasGroupState(false);

        bool animationRet = false;

        ChangeCardDeckState(battleCardModel, cardView, nextState,

                () =>
                {
                    animationRet = true;
                });
        yield return new WaitUntil(() => animationRet == true);

        ChangeHandDeckCanvasGroupState(true);
        CallBack?.Invoke();
        // While the tutorials are unfinished and the end-turn tip has not been shown, it appears
        // once a played card leaves the hand and no affordable card remains. Setting
        // Tutorial_EndTurn to 1 keeps it from showing again. The tip is placed at a fixed offset
        // from the end-turn button's canvas position.
        if(Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_EndTurn") == 0)
        {
            if (!CheckHaveAnyCardCanUse())
            {
                Vector2 endTurnPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(),ViewBase<BattleMainView>.Instance.EndTurnButton.transform);
                ViewBase<TipView>.Instance.ShowTip(Vector2.zero, 1, new Vector2(endTurnPos.x - 420f,endTurnPos.y+200f), new Vector2(420f, -130f), LocalizationManager.GetParam("Tutorial_EndTurn"));
                Global.SingleDatas.SetData("Tutorial_EndTurn", 1);
                ViewBase<BattleMainView>.Instance.EndTurnButton.gameObject.SetActive(true);
            }
        }
    }

    public void UpGradeCard(CardView[] cardViews, BattleCardState sourceState, BattleCardState nextState, UnityAction CallBack)
    {
        // Upgrades each card in turn, then moves it to nextState.
        StartCoroutine(IE_UpGradeCard(cardViews, nextState, CallBack));
    }

    IEnumerator IE_UpGradeCard(CardView[] cardViews, BattleCardState nextState, UnityAction CallBack)
    {
        int Count = cardViews.Length;

        ChangeHandDeckCanvasGroupState(false);

        bool animationRet = false;
        for (int i = 0; i < cardViews.Length; i++)
        {
            animationRet = false;
            // The view is parked on the common animator's card anchor so the Upgrade animation
            // carries it.
            cardViews[i].transform.SetParent(CommonAnimator.transform.Find("Shuffle/Card_Type"));
            cardViews[i].transform.localPosition = Vector3.zero;
            //复制Upgrade卡牌
            Card BattleCard = CardDictionary.GetNewParam(cardViews[i].GetBattleCardModel().Card.UpgradeCardID);
            cardViews[i].GetBattleCardModel().Card = BattleCard;
            cardViews[i].RefreshCard(cardViews[i].GetBattleCardModel());
            // MIDDLE makes IE_ChangeCardDeckSourceState take its MIDDLE branch, which plays the
            // animation for the target pile.
            cardViews[i].GetBattleCardModel().CardState = BattleCardState.MIDDLE;
            //结尾动画
            CommonPlayAnimation("Upgrade");
            SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/upgrade(single)", 0f);
            // The card moves on only after the 0.83-second wait covering the Upgrade animation.
            yield return new WaitForSeconds(0.83f);
            // The move coroutine is started directly, as ChangeCardDeckState would start it, and
            // awaited through its callback.
            var ie = IE_ChangeCardDeckSourceState(null, cardViews[i], nextState,
                () =>
                {
                    animationRet = true;
                });
            StartCoroutine(ie);
            yield return new WaitUntil(() => animationRet == true);
            Count--;
        }
        yield return new WaitUntil(() => Count <= 0);
        ChangeHandDeckCanvasGroupState(true);
        CallBack?.Invoke();
    }

    public void CloneCard(CardView[] cardViews, BattleCardState sourceState, BattleCardState nextState, UnityAction CallBack)
    {
        StartCoroutine(IE_Clone(cardViews, sourceState, nextState, CallBack));
    }

    IEnumerator IE_Clone(CardView[] cardViews, BattleCardState sourceState, BattleCardState nextState, UnityAction CallBack)
    {
        int Count = cardViews.Length;

        ChangeHandDeckCanvasGroupState(false);

        bool animationRet = false;
        for (int i = 0; i < cardViews.Length; i++)
        {
            animationRet = false;
            //复制源版放底
            cardViews[i].transform.SetParent(CommonAnimator.transform.Find("Duplicate/Card_Type"));
            cardViews[i].transform.localPosition = Vector3.zero;
            cardViews[i].GetBattleCardModel().CardState = BattleCardState.MIDDLE;
            //复制cardView刚生产的复制
            var cloneCardModel = new BattleCardModel(CardDictionary.GetNewParam(cardViews[i].GetBattleCardModel().Card.ID), BattleCardState.MIDDLE);
            cloneCardModel.FreeAmmo = cardViews[i].GetBattleCardModel().FreeAmmo;
            AddCardToAllCard(cloneCardModel);
            cloneCardModel.IsClone = true;
            CardView cloneCardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(cloneCardModel, Vector3.zero, Vector3.one, CommonAnimator.transform.Find("Duplicate/Card_Copy"));
            cloneCardView.transform.localPosition = Vector3.zero;
            //结尾动画
            CommonPlayAnimation("Duplicate");
            yield return new WaitForSeconds(0.835f);
            //动画结尾,隐藏动画生成的和源卡牌
            cloneCardView.transform.SetParent(CommonAnimator.transform);
            cardViews[i].transform.SetParent(CommonAnimator.transform);
            //下面是要switch掉源的和动画的
            var ie = IE_ChangeCardDeckSourceState(null, cardViews[i], sourceState,
                () =>
                {
                    animationRet = true;
                });
            StartCoroutine(ie);
            // The 0.3 s gap staggers the source card and the clone. Each has its own flag, so the
            // wait ends once both have finished.
            yield return new WaitForSeconds(0.3f);
            bool cloneRet = false;
            var ie1 = IE_ChangeCardDeckSourceState(null, cloneCardView, nextState,
                () =>
                {
                    cloneRet = true;
                });
            StartCoroutine(ie1);

            yield return new WaitUntil(() => animationRet == true && cloneRet == true);
            Count--;
        }
        yield return new WaitUntil(() => Count <= 0);
        ChangeHandDeckCanvasGroupState(true);
        CallBack?.Invoke();
    }

    /// <summary>
    /// 卡牌变化（类型相近）
    /// </summary>
    public void TransformCard(CardView[] cardViews, int transformType, BattleCardState sourceState, BattleCardState nextState, UnityAction CallBack)
    {
        StartCoroutine(IE_TransformCard(cardViews, transformType, sourceState, nextState, CallBack));
    }

    IEnumerator IE_TransformCard(CardView[] cardViews, int transformType, BattleCardState sourceState, BattleCardState nextState, UnityAction CallBack)
    {
        ChangeHandDeckCanvasGroupState(false);

        int Count = cardViews.Length;

        bool animationRet = false;
        for (int i = 0; i < cardViews.Length; i++)
        {
            animationRet = false;
            // The view is parked on the common card anchor for the Transform animation.
            cardViews[i].transform.SetParent(CommonAnimator.transform.Find("Shuffle/Card_Type"));
            cardViews[i].transform.localPosition = Vector3.zero;
            CommonPlayAnimation("Transform");
            yield return new WaitForSeconds(1f);
            // The model becomes MIDDLE only after the first second of the animation. Its Card is
            // then swapped for the one GetRewardCardByType returns for transformType, and the
            // model keeps its place in CardsinBattle.
            cardViews[i].GetBattleCardModel().CardState = BattleCardState.MIDDLE;
            var BattleCard = Utils_Reward.GetRewardCardByType(transformType, 0, 4);
            cardViews[i].GetBattleCardModel().Card = BattleCard;
            cardViews[i].RefreshCard(cardViews[i].GetBattleCardModel());
            // The new face stays visible for 1.5 seconds before the card moves.
            yield return new WaitForSeconds(1.5f);
            var ie = IE_ChangeCardDeckSourceState(null, cardViews[i], nextState,
                () =>
                {
                    animationRet = true;
                });
            StartCoroutine(ie);
            yield return new WaitUntil(() => animationRet == true);
            Count--;
        }

        yield return new WaitUntil(() => Count <= 0);

        ChangeHandDeckCanvasGroupState(true);
        CallBack?.Invoke();
    }

    /// <summary>
    /// 卡牌融合
    /// </summary>
    public void FusionCard(CardView cardView1, CardView cardView2, BattleCardState sourceState, BattleCardState nextState, UnityAction CallBack)
    {
        StartCoroutine(IE_FusionCard(cardView1, cardView2, sourceState, nextState, CallBack));
    }

    IEnumerator IE_FusionCard(CardView cardView1, CardView cardView2, BattleCardState sourceState, BattleCardState nextState, UnityAction CallBack)
    {
        ChangeHandDeckCanvasGroupState(false);

        bool animationRet = false;
        // Both cards are placed on the two Duplicate anchors and set to MIDDLE.
        cardView1.transform.SetParent(CommonAnimator.transform.Find("Duplicate/Card_Type"));
        cardView1.transform.localPosition = Vector3.zero;
        cardView1.GetBattleCardModel().CardState = BattleCardState.MIDDLE;

        cardView2.transform.SetParent(CommonAnimator.transform.Find("Duplicate/Card_Copy"));
        cardView2.transform.localPosition = Vector3.zero;
        cardView2.GetBattleCardModel().CardState = BattleCardState.MIDDLE;

        // The fused card is a new model built from AdventureControl.FusionCard over the two Card
        // objects.
        var fusedCard = new BattleCardModel(AdventureControl.FusionCard(cardView1.GetCardModel(), cardView2.GetCardModel()), BattleCardState.MIDDLE);
        // Both sources are consumed by a direct UpdateCardState call with no move animation. Each
        // fires ConsumeCard, adds 1 to ConsumeCardCount and stays in CardsinBattle with state
        // M_CONSUME, outside every pile.
        UpdateCardState(cardView1.GetBattleCardModel(), cardView1, BattleCardState.M_CONSUME);
        UpdateCardState(cardView2.GetBattleCardModel(), cardView2, BattleCardState.M_CONSUME);
        CommonPlayAnimation("Fusion");
        yield return new WaitForSeconds(0.65f);
        // The source views return to the pool 0.65 seconds into the Fusion animation.
        SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView1.gameObject);
        SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView2.gameObject);
        // The fused card joins both lists and gets a view at CommonCard; 0.85 seconds later it
        // moves to nextState.
        AddCardToAllCard(fusedCard);
        CardView cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(fusedCard, Vector3.zero, Vector3.one, CommonCard);
        cardView.transform.localPosition = Vector3.zero;
        yield return new WaitForSeconds(0.85f);
        var ie = IE_ChangeCardDeckSourceState(null, cardView, nextState,
                () =>
                {
                    animationRet = true;
                });
        StartCoroutine(ie);
        yield return new WaitUntil(() => animationRet == true);

        ChangeHandDeckCanvasGroupState(true);
        CallBack?.Invoke();
    }

    /// <summary>
    /// 添加一张新卡牌
    /// </summary>
    /// <param name="card"></param>
    /// <param name="CallBack"></param>
    public void AddOneNewCard(BattleCardModel card, BattleCardState nextState, UnityAction CallBack = null)
    {
        StartCoroutine(IE_AddOneNewCard(card, nextState, CallBack));
    }

    IEnumerator IE_AddOneNewCard(BattleCardModel card, BattleCardState nextState, UnityAction CallBack)
    {
        ChangeHandDeckCanvasGroupState(false);

        bool animationRet = false;
        // The model is used as given, so its current CardState picks the branch in
        // IE_ChangeCardDeckSourceState. A NEWCARD model also fires the draw events when it reaches
        // the hand.
        AddCardToAllCard(card);
        // GetNewCard fires before the card has a view or a pile.
        BattleHelper.GetHeroData().EventListener(EventTriggerEnum.GetNewCard, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), card);
        CardView cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(card, Vector3.zero, Vector3.one, CommonCard);
        cardView.transform.localPosition = Vector3.zero;
        yield return new WaitForSeconds(0.2f);
        var ie = IE_ChangeCardDeckSourceState(null, cardView, nextState,
                () =>
                {
                    animationRet = true;
                });
        StartCoroutine(ie);
        yield return new WaitUntil(() => animationRet == true);
        ChangeHandDeckCanvasGroupState(true);
        CallBack?.Invoke();
    }

    /// <summary>
    /// 添加一张新卡牌
    /// </summary>
    /// <param name="card"></param>
    /// <param name="CallBack"></param>
    public void AddOneNewCardNoEvent(Card card,BattleCardState nextState, UnityAction CallBack)
    {
        StartCoroutine(IE_AddOneNewCardNoEvent(card, nextState, CallBack));
    }

    IEnumerator IE_AddOneNewCardNoEvent(Card card, BattleCardState nextState, UnityAction CallBack)
    {
        ChangeHandDeckCanvasGroupState(false);

        bool animationRet = false;
        // The card is wrapped in a MIDDLE model and no GetNewCard event fires. Draw events in
        // IE_AddCardToTargetDeck stay silent too, because the state is not NEWCARD.
        BattleCardModel newCard = new BattleCardModel(card, BattleCardState.MIDDLE);
        AddCardToAllCard(newCard);
        CardView cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(newCard, Vector3.zero, Vector3.one, CommonCard);
        cardView.transform.localPosition = Vector3.zero;
        yield return new WaitForSeconds(0.2f);
        var ie = IE_ChangeCardDeckSourceState(null, cardView, nextState,
                () =>
                {
                    animationRet = true;
                });
        StartCoroutine(ie);
        yield return new WaitUntil(() => animationRet == true);
        ChangeHandDeckCanvasGroupState(true);
        CallBack?.Invoke();
    }

    /// <summary>
    /// 改变卡牌拥有状态
    /// </summary>
    /// <param name="card"></param>
    /// <param name="cardView"></param>
    public void ChangeCardDeckState(BattleCardModel card, CardView cardView, BattleCardState nextState, UnityAction CallBack)
    {
        // At least one of card or cardView must be non-null; a given model decides the source
        // state. CallBack fires after this move's own wait, which can come before or after
        // IE_AddCardToTargetDeck commits the move, depending on delayTime and waitTime.
        StartCoroutine(IE_ChangeCardDeckSourceState(card, cardView, nextState, CallBack));
    }

    IEnumerator IE_ChangeCardDeckSourceState(BattleCardModel card, CardView cardView, BattleCardState nextState, UnityAction CallBack)
    {
        var source = card != null ? card.CardState : cardView.GetBattleCardModel().CardState;

        // Fullness is checked once, before any wait. A move into a full hand becomes M_DIS, and
        // the draw loop's callback still fires, so a card drawn into a full hand counts as drawn
        // and lands in the discard pile.
        bool full = GetOneCardSlot() == null;

        if (nextState == BattleCardState.M_HAND || nextState == BattleCardState.HAND)
        {
            if (full)
            {
                nextState = BattleCardState.M_DIS;
            }
        }

        float delayTime = 0;//设置其他值时，直接设为0.01就是开启同时播放，注意时间安排

        // waitTime is how long this coroutine waits after starting IE_AddCardToTargetDeck before
        // it calls CallBack; in the MIDDLE branch the same wait also comes before that start.
        // Example: MIDDLE to DIS waits 0.133 s, starts the arrival, then waits 0.133 s more.
        float waitTime = 0.2f;
        switch (source)
        {
            // MIDDLE cards already have a view in the animation area. Only HAND and M_HAND move
            // that view onto the card anchor first.
            case BattleCardState.MIDDLE:
                switch (nextState)
                {
                    case BattleCardState.DECK:
                    case BattleCardState.M_DECK:
                        waitTime = 0.1f;
                        CommonPlayAnimation("Addtocard");
                        break;
                    case BattleCardState.HAND:
                    case BattleCardState.M_HAND:
                        cardView.transform.SetParent(CommonAnimator.transform.Find("Shuffle/Card_Type"));
                        cardView.transform.localPosition = Vector3.zero;
                        waitTime = 0.1f;
                        CommonPlayAnimation("Addtohand");
                        break;
                    case BattleCardState.DIS:
                    case BattleCardState.M_DIS:
                        CommonPlayAnimation("Discard");
                        waitTime = 0.133f;
                        break;
                    case BattleCardState.M_CONSUME:
                        break;
                    case BattleCardState.M_Destroy:
                        break;
                    default:
                        break;
                }
                yield return new WaitForSeconds(waitTime);
                StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                break;
            // NEWCARD plays a common animation only for DECK, HAND and DIS; other targets arrive
            // without one. There is no wait before the arrival, and the callback follows the
            // default 0.2 s.
            case BattleCardState.NEWCARD:
                switch (nextState)
                {
                    case BattleCardState.DECK:
                        CommonPlayAnimation("Addtocard");
                        break;
                    case BattleCardState.HAND:
                        CommonPlayAnimation("Addtohand");
                        break;
                    case BattleCardState.DIS:
                        CommonPlayAnimation("Discard");
                        break;
                    default:
                        break;
                }
                StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                break;
            // DECK cards have no view yet. The draw pile's DealCard trigger plays first, and
            // targets other than HAND wait DeckDealTime (0.16 s) for it.
            case BattleCardState.DECK:
                DrawDeckPlayAnimation("DealCard");
                if (nextState != BattleCardState.HAND)
                {
                    yield return new WaitForSeconds(DeckDealTime);
                }

                switch (nextState)
                {
                    // For HAND, the view is created in the slot by IE_AddCardToTargetDeck, and the
                    // callback comes DeckDealTime later.
                    case BattleCardState.HAND:
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        waitTime = DeckDealTime;
                        break;
                    case BattleCardState.DIS:
                    case BattleCardState.AUTODIS:
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    // M_ targets need the card shown, so a view is built from the model at
                    // CommonCard (card must be non-null here) and turned face up for
                    // CommonTurnTime (0.6 s) before the pile animation.
                    case BattleCardState.M_DECK:
                        cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(card, Vector3.zero, Vector3.one, CommonCard);
                        CommonPlayAnimation("Turn");
                        yield return new WaitForSeconds(CommonTurnTime);
                        CommonPlayAnimation("Addtocard");
                        waitTime = 0.16f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.M_HAND:
                        cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(card, Vector3.zero, Vector3.one, CommonCard);
                        CommonPlayAnimation("Turn");
                        yield return new WaitForSeconds(CommonTurnTime);
                        CommonPlayAnimation("Addtohand");
                        waitTime = 0.1f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.M_DIS:
                        cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(card, Vector3.zero, Vector3.one, CommonCard);
                        CommonPlayAnimation("Turn");
                        yield return new WaitForSeconds(CommonTurnTime);
                        CommonPlayAnimation("Discard");
                        waitTime = 0.16f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));

                        break;
                    case BattleCardState.M_CONSUME:
                        cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(card, Vector3.zero, Vector3.one, CommonCard);
                        CommonPlayAnimation("Turn");
                        yield return new WaitForSeconds(CommonTurnTime);
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.M_Destroy:
                        cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(card, Vector3.zero, Vector3.one, CommonCard);
                        CommonPlayAnimation("Turn");
                        yield return new WaitForSeconds(CommonTurnTime);
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    default:
                        break;
                }
                break;
            // For a HAND source with a null view, the view is looked up among the hand views by
            // reference to the model; if none matches, it stays null.
            case BattleCardState.HAND:
                if (cardView == null)
                {
                    var handcardviews = handCardDeck.gameObject.GetComponentsInChildren<CardView>();
                    foreach (var handcardview in handcardviews)
                    {
                        if (handcardview.GetBattleCardModel() == card)
                        {
                            cardView = handcardview;
                        }
                    }
                }
                // For M_ targets the view is snapped onto CommonCard with its position, scale and
                // rotation reset, so the InstantHand animation starts from a known pose.
                switch (nextState)
                {
                    case BattleCardState.M_DECK:
                    case BattleCardState.M_DIS:
                    case BattleCardState.M_CONSUME:
                    case BattleCardState.M_Destroy:
                        CommonPlayAnimation("InstantHand");
                        cardView.transform.SetParent(CommonCard);
                        cardView.transform.localPosition = Vector3.zero;
                        cardView.transform.localScale = Vector3.one;
                        cardView.transform.localEulerAngles = Vector3.zero;
                        break;
                    default:
                        break;
                }
                // DIS and AUTODIS leave the view in its slot until IE_AddCardToTargetDeck returns
                // it to the pool. M_DECK and M_DIS delay the arrival by 0.2 s, equal to waitTime.
                // M_CONSUME and M_Destroy start the arrival at once and call back after 0.3 s.
                // Other targets only wait the default 0.2 s before the callback.
                switch (nextState)
                {
                    case BattleCardState.DIS:
                    case BattleCardState.AUTODIS:
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.M_DECK:
                        CommonPlayAnimation("Addtocard");
                        delayTime = 0.2f;
                        waitTime = 0.2f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.M_DIS:
                        CommonPlayAnimation("Discard");
                        delayTime = 0.2f;
                        waitTime = 0.2f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.M_CONSUME:
                        waitTime = 0.3f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.M_Destroy:
                        waitTime = 0.3f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    default:
                        break;
                }
                break;
            // DIS to DECK or HAND moves the model without a view of its own; the HAND case gets
            // one in the slot. M_DECK and M_HAND first show a new view turned face up.
            case BattleCardState.DIS:
                switch (nextState)
                {
                    case BattleCardState.DECK:
                        CommonPlayAnimation("Addtocard");
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));                     
                        break;
                    case BattleCardState.HAND:
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        waitTime = DeckDealTime;
                        break;
                    case BattleCardState.M_DECK:
                        cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(card, Vector3.zero, Vector3.one, CommonCard);
                        CommonPlayAnimation("Turn");
                        yield return new WaitForSeconds(CommonTurnTime);
                        CommonPlayAnimation("Addtocard");
                        waitTime = 0.16f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.M_HAND:
                        cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(card, Vector3.zero, Vector3.one, CommonCard);
                        CommonPlayAnimation("Turn");
                        yield return new WaitForSeconds(CommonTurnTime);
                        CommonPlayAnimation("Addtohand");
                        waitTime = 0.1f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    default:
                        break;
                }
                break;
            // Consumed cards return to the piles the same way as discards. M_Destroy builds a view
            // at CommonCard, which IE_AddCardToTargetDeck releases after the Destroy animation.
            case BattleCardState.M_CONSUME:
                switch (nextState)
                {
                    case BattleCardState.M_Destroy:
                        cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(card, Vector3.zero, Vector3.one, CommonCard);
                        waitTime = 0.1f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.DECK:
                        CommonPlayAnimation("Addtocard");
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.HAND:
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        waitTime = DeckDealTime;
                        break;
                    case BattleCardState.M_DECK:
                        cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(card, Vector3.zero, Vector3.one, CommonCard);
                        CommonPlayAnimation("Turn");
                        yield return new WaitForSeconds(CommonTurnTime);
                        CommonPlayAnimation("Addtocard");
                        waitTime = 0.16f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    case BattleCardState.M_HAND:
                        cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(card, Vector3.zero, Vector3.one, CommonCard);
                        CommonPlayAnimation("Turn");
                        yield return new WaitForSeconds(CommonTurnTime);
                        CommonPlayAnimation("Addtohand");
                        waitTime = 0.1f;
                        StartCoroutine(IE_AddCardToTargetDeck(card, cardView, nextState, delayTime));
                        break;
                    default:
                        break;
                }
                break;
            // Other sources, such as AUTODIS or M_Destroy, move nothing, yet CallBack still fires
            // after 0.2 s.
            default:
                break;
        }
        yield return new WaitForSeconds(waitTime);
        CallBack?.Invoke();
    }

    /// <summary>
    /// Plays the arrival side of a move, then commits it through UpdateCardState. The model's
    /// CardState still holds the source state until that final call, and the NEWCARD and HAND
    /// checks below rely on this.
    /// </summary>
    IEnumerator IE_AddCardToTargetDeck(BattleCardModel cardModel, CardView cardView, BattleCardState battleCardState, float waitTime)
    {
        if (cardModel == null)//这种情况一般是卡牌已经生成，只需要进行转移
        {
            cardModel = cardView.GetBattleCardModel();
        }
        switch (battleCardState)
        {
            // Only the draw pile's animation plays; any view the card has is left as it is.
            case BattleCardState.DECK:
                yield return new WaitForSeconds(waitTime);

                DrawDeckPlayAnimation("DisCard");
                break;
            case BattleCardState.HAND:
                yield return new WaitForSeconds(waitTime);

                // Takes the first slot that is free at this moment, which may differ from the slot
                // checked when the move started.
                Transform cardSlot = GetOneCardSlot();
                // A card that already has a view (a new, upgraded or fused one) gets a fresh view in
                // the slot, so the old one goes back to the pool.
                if (cardView != null)
                    SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView.gameObject);
                cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(cardModel, Vector3.zero, Vector3.one, cardSlot);
                cardView.m_animator.SetTrigger("Turn");
                //判定抽卡能力，防止在发牌时被机制加牌导致抽卡能力被重复触发5张
                if (cardModel.CardState == BattleCardState.NEWCARD)
                {
                    // Draw events fire here only for a NEWCARD model; a card drawn from the deck
                    // still carries DECK at this point and fires neither.
                    if(SingletonComponent<BattleControl>.Instance.m_battleProcess != BattleProcess.Deal)
                        BattleHelper.GetHeroData().EventListener(EventTriggerEnum.DrawCard, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), cardModel);
                    SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(cardModel.Card.DrawEvent, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), cardModel);
                }
                break;
            case BattleCardState.AUTODIS:
                // AUTODIS runs the card's TurnOffEvent before the wait, then acts like DIS.
                SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(cardModel.Card.TurnOffEvent, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), cardModel);
                yield return new WaitForSeconds(waitTime);
                DisDeckPlayAnimation("DisCard");
                SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView.gameObject);
                break;
            case BattleCardState.DIS:
                yield return new WaitForSeconds(waitTime);
                DisDeckPlayAnimation("DisCard");
                SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView.gameObject);
                break;
            case BattleCardState.M_DECK:
                yield return new WaitForSeconds(waitTime);
                DrawDeckPlayAnimation("DisCard");
                SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView.gameObject);
                break;
            case BattleCardState.M_HAND:
                // The slot is checked again, since the hand may have filled during the turn
                // animation. When a slot is free, the existing view moves into it rather than
                // being recreated.
                Transform slot = GetOneCardSlot();
                if (slot != null)
                {
                    cardView.transform.SetParent(slot);
                    cardView.transform.localPosition = Vector3.zero;
                    cardView.transform.localScale = Vector3.one;
                    if (cardModel.CardState == BattleCardState.NEWCARD)
                    {
                        if(SingletonComponent<BattleControl>.Instance.m_battleProcess != BattleProcess.Deal)
                            BattleHelper.GetHeroData().EventListener(EventTriggerEnum.DrawCard, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), cardModel);
                        SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(cardModel.Card.DrawEvent, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), cardModel);
                    }
                }
                else
                {
                    // With no slot, the move becomes M_DIS and UpdateCardState files the card as a
                    // discard. DisCard and DropEvent fire only for a card leaving the hand, not
                    // for one arriving from a pile.
                    battleCardState = BattleCardState.M_DIS;
                    SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView.gameObject);
                    DisDeckPlayAnimation("DisCard");
                    if (cardModel.CardState == BattleCardState.HAND)
                    {
                        BattleHelper.GetHeroData().EventListener(EventTriggerEnum.DisCard, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), cardModel);
                        SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(cardModel.Card.DropEvent, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), cardModel);
                    }
                }
                break;
            case BattleCardState.M_DIS:
                // For M_DIS the discard events also fire only for a card leaving the hand, and
                // they fire before the wait; the view is released after it.
                DisDeckPlayAnimation("DisCard");
                if (cardModel.CardState == BattleCardState.HAND)
                {
                    BattleHelper.GetHeroData().EventListener(EventTriggerEnum.DisCard, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), cardModel);
                    SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(cardModel.Card.DropEvent, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), cardModel);
                }
                yield return new WaitForSeconds(waitTime);
                SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView.gameObject);

                break;
            case BattleCardState.M_CONSUME:
                // ConsumeEvent runs only for a card consumed from the hand.
                if (cardModel.CardState == BattleCardState.HAND)
                {
                    SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(cardModel.Card.ConsumeEvent, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), cardModel);
                }
                yield return new WaitForSeconds(waitTime);
                CommonPlayAnimation("Consume");
                SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView.gameObject);
                break;
            case BattleCardState.M_Destroy:
                yield return new WaitForSeconds(waitTime);
                CommonPlayAnimation("Destroy");
                SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView.gameObject);
                break;
            default:
                break;
        }

        if(cardModel == null)//这种情况一般是卡牌已经生成，只需要进行转移
        {
            cardModel = cardView.GetBattleCardModel();
        }

        // battleCardState may have changed from M_HAND to M_DIS above.
        UpdateCardState(cardModel, cardView, battleCardState);

    }

    /// <summary>
    /// 直接改变卡牌状态，用于操作整体卡牌状态数值
    /// </summary>
    /// <param name="targetState"></param>
    private void UpdateCardState(BattleCardModel battleCardModel, CardView cardView,BattleCardState targetState)
    {
        // Commits a move. It sets the state, fires hand-exit or hand-entry events according to the
        // Inhand flag, reorders the lists where the target needs it, then refreshes the counters,
        // the browse view and the hand. M_DECK, M_HAND, M_DIS and AUTODIS are stored as their
        // plain pile, while M_Destroy and M_CONSUME keep their own state.
        switch (targetState)
        {
            // MIDDLE and NEWCARD only set the state: no events and no list change.
            case BattleCardState.MIDDLE:
            case BattleCardState.NEWCARD:
                battleCardModel.CardState = targetState;
                break;
            case BattleCardState.M_DECK:
                //如果当前是牌堆，代表操作顺序有先后，触发出牌效果
                battleCardModel.CardState = BattleCardState.DECK;
                //当前牌被扔回牌堆，消耗都被重新调整
                battleCardModel.FreeAmmoTem = 0;
                // OutHandEvent fires only when Inhand is set, so moves between piles stay silent.
                if (battleCardModel.Inhand == true)
                {

                    SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(battleCardModel.Card.OutHandEvent, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), battleCardModel);

                }
                // Example: [A hand, B deck, C discard, D deck] with A moving. A is removed and the
                // deck is [B, D]; a pick of 1 gives D's index 2, so A is inserted there: [B, C, A,
                // D], drawn after B and before D.
                CardsinBattle.Remove(battleCardModel);
                int insertIndex = GetAllDeckCard().Count;
                insertIndex = Utils_Mathf.Range(0, insertIndex);
                // Utils_Mathf.Range is used here as a random pick in [0, deck count). The card
                // goes in just before the chosen deck card's position in the whole list, so it
                // lands among the deck cards; with an empty deck it goes to the front.
                insertIndex = GetAllDeckCard().Count > 0 ? CardsinBattle.IndexOf(GetAllDeckCard()[insertIndex]) : 0;
                // RemoveCardToAllCard also takes the card out of FakeList (it is already gone from
                // CardsinBattle), so both lists receive it at the same index.
                RemoveCardToAllCard(battleCardModel);
                InsertCardToAllCard(insertIndex, battleCardModel);
                battleCardModel.Inhand = false;
                break;
            // DECK keeps the card at its current list position, so its draw order is wherever it
            // already sat in CardsinBattle.
            case BattleCardState.DECK:
                //如果当前是牌堆，代表操作顺序有先后，触发出牌效果
                battleCardModel.CardState = BattleCardState.DECK;
                //当前牌被扔回牌堆，消耗都被重新调整
                battleCardModel.FreeAmmoTem = 0;
                if (battleCardModel.Inhand == true)
                {

                    SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(battleCardModel.Card.OutHandEvent, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), battleCardModel);

                }
                battleCardModel.Inhand = false;
                break;
            case BattleCardState.HAND:
            case BattleCardState.M_HAND:
                //如果当前是牌堆，代表操作顺序有先后，防止重复触发进手牌效果
                if (battleCardModel.Inhand == false)
                {
                    SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(battleCardModel.Card.AddInHandEvent, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), battleCardModel);
                }
                battleCardModel.Inhand = true;
                battleCardModel.CardState = BattleCardState.HAND;
                // A view is required here. It is bound to the CanvasGroup of the object found in
                // the scene by the name HandCardDeck, and its tooltip is set up for the card.
                cardView.BindDragEvent(GameObject.Find("HandCardDeck").GetComponent<CanvasGroup>());
                cardView.GetComponent<TipViewHelper>().Init(GameFlow.Battle, 1, battleCardModel.Card);
                break;
            // Every discard moves to the end of both lists, which keeps the discard pile oldest
            // first.
            case BattleCardState.DIS:
            case BattleCardState.AUTODIS:
            case BattleCardState.M_DIS:
                //如果当前是牌堆，代表操作顺序有先后，触发出牌效果
                if (battleCardModel.Inhand == true)
                {

                    SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(battleCardModel.Card.OutHandEvent, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), battleCardModel);

                }
                battleCardModel.Inhand = false;
                battleCardModel.CardState = BattleCardState.DIS;
                RemoveCardToAllCard(battleCardModel);
                AddCardToAllCard(battleCardModel);
                break;
            case BattleCardState.M_Destroy:
                if (battleCardModel.Inhand == true)
                {

                    SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(battleCardModel.Card.OutHandEvent, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), battleCardModel);

                }
                battleCardModel.Inhand = false;

                // DestroyCard fires while the card is still in the lists. The card then leaves
                // both battle lists, and a card with IsPlayerCard also loses its
                // AdventureData.Cards entry, found by DeckID, through AdventureControl.RemoveCard.
                BattleHelper.GetHeroData().EventListener(EventTriggerEnum.DestroyCard, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(),battleCardModel);

                battleCardModel.CardState = BattleCardState.M_Destroy;
                RemoveCardToAllCard(battleCardModel);
                if (battleCardModel.IsPlayerCard)
                {
                    var existCard = AdventureData.Cards.Find(x => x.DeckID == battleCardModel.DeckID);
                    SingletonComponent<AdventureControl>.Instance.RemoveCard(existCard);
                }
                break;
            // The card stays in both lists with state M_CONSUME, so it belongs to no pile and is
            // not counted, yet the M_CONSUME source branch can bring it back later.
            case BattleCardState.M_CONSUME:
                //消耗的算在出牌效果里面
                if (battleCardModel.Inhand == true)
                {

                    SingletonComponent<BattleControl>.Instance.InterPreterHighActionTree(battleCardModel.Card.OutHandEvent, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), battleCardModel);

                }
                battleCardModel.Inhand = false;

                BattleHelper.GetHeroData().EventListener(EventTriggerEnum.ConsumeCard, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), battleCardModel);
                // Each consume adds 1 to the adventure's ConsumeCardCount, including the two
                // sources of a fusion.
                Global.AdventureData.AddData("ConsumeCardCount", 1);

                battleCardModel.CardState = targetState;
                break;
            default:
                break;
        }
        // The counters are recounted from CardsinBattle rather than adjusted, so they match
        // whatever the branch above did.
        DrawCardDeckText.text = GetAllDeckCard().Count.ToString();
        DisCardDeckText.text = GetAllDisCard().Count.ToString();
        // An open browse view is refreshed with the pile selected by the last click, the draw
        // pile in its fake order. Any browse type other than 1 shows the discard pile.
        if (ViewBase<CardBrowseView>.isInit)
        {
            if (browseType == 1)
            {
                ViewBase<CardBrowseView>.Instance.ShowCards(GetFakeDeckCard());

            }
            else
            {
                ViewBase<CardBrowseView>.Instance.ShowCards(GetAllDisCard());
            }
        }
        // CardStateChange fires after the counters and the browse view are up to date, followed by
        // a redraw of the hand.
        BattleHelper.GetHeroData().EventListener(EventTriggerEnum.CardStateChange, BattleHelper.GetHeroView(), BattleHelper.GetHeroView(), battleCardModel);
        RefreshHandCard();
    }

    private void SetCardsState(List<BattleCardModel> battleCardModels, BattleCardState battleCardState)
    {
        // Sets the state directly, with no events, no Inhand change and no reordering; only
        // FreeAmmoTem is reset. Shuffle uses this to return the discards to the draw pile.
        foreach (var cardModel in battleCardModels)
        {
            cardModel.FreeAmmoTem = 0;
            cardModel.CardState = battleCardState;
        }
        DrawCardDeckText.text = GetAllDeckCard().Count.ToString();
        DisCardDeckText.text = GetAllDisCard().Count.ToString();
    }

    private void SetCardOnCardSlot(Transform card, bool reSetPos = true)
    {
        foreach (var cardSlot in CardSlots)
        {
            // Uses the same free-slot test as GetOneCardSlot. GetComponentsInChildren includes the
            // slot itself, so a length of 1 means no active child. Only the first free slot takes
            // the card, and with none free the card is not moved.
            if (cardSlot != handCardDeck.transform && cardSlot.GetComponentsInChildren<Transform>().Length == 1)
            {
                card.SetParent(cardSlot);
                if (reSetPos)
                    card.localPosition = Vector3.zero;
                break;
            }
        }
    }

    public void ClearAllCardFreeAmmo()
    {
        // Resets FreeAmmoTem on every battle card in any pile, including consumed cards still in
        // the list.
        var cardModels = GetAllCard();
        foreach (var item in cardModels)
        {
            item.FreeAmmoTem = 0;
        }
    }
    private Transform GetOneCardSlot()
    {
        Transform emptySlot = null;
        foreach (var cardSlot in CardSlots)
        {
            // Returns the first free slot in array order, or null when the hand is full;
            // IE_ChangeCardDeckSourceState treats null as full.
            if (cardSlot != handCardDeck.transform && cardSlot.GetComponentsInChildren<Transform>().Length == 1)
            {
                emptySlot = cardSlot;
                break;
            }
        }
        return emptySlot;
    }
    /// <summary>
    /// 显示可弃牌的卡牌
    /// </summary>
    public List<CardView> ShowCanDisCard(int type, bool hide)
    {
        List<CardView> candidates = new List<CardView>();
        for (int i = 0; i < CardSlots.Length; i++)
        {
            CardView cv = CardSlots[i].GetComponentInChildren<CardView>();
            if (cv != null)
            {
                // A card qualifies when its CardType number equals type, or when type is 9 (any
                // type), and it lacks CK_CannotConsume. With hide set, every other slot is
                // deactivated, empty ones included, until RecoveryAllHandCard turns them back on.
                if ((int)cv.GetCardModel().CardType == type || type == 9)
                {
                    if (!cv.GetCardModel().KeyWords.Contains("CK_CannotConsume"))
                    {
                        candidates.Add(cv);
                        continue;
                    }

                }
            }
            if (hide)
                CardSlots[i].gameObject.SetActive(false);
        }
        return candidates;
    }

    /// <summary>
    /// 显示可进阶的卡牌
    /// </summary>
    public List<CardView> ShowCanUpGradeCard(int type, bool hide)
    {
        List<CardView> candidates = new List<CardView>();
        for (int i = 0; i < CardSlots.Length; i++)
        {
            CardView cv = CardSlots[i].GetComponentInChildren<CardView>();
            if (cv != null)
            {
                if ((int)cv.GetCardModel().CardType == type || type == 9)
                {
                    // Only cards whose UpgradeCardID exceeds 10000 are offered; the type test and
                    // the hiding work as in ShowCanDisCard.
                    if (cv.GetCardModel().UpgradeCardID > 10000)
                    {
                        candidates.Add(cv);
                        continue;
                    }

                }
            }
            if (hide)
                CardSlots[i].gameObject.SetActive(false);
        }
        return candidates;
    }

    /// <summary>
    /// 恢复所有手牌
    /// </summary>
    public void RecoveryAllHandCard()
    {
        // Reactivates every slot, undoing the hide option of ShowCanDisCard and
        // ShowCanUpGradeCard.
        for (int i = 0; i < CardSlots.Length; i++)
        {
            CardSlots[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Wait lengths used by IE_ChangeCardDeckSourceState: CommonTurnTime after a Turn animation,
    /// DeckDealTime after the draw pile's DealCard trigger.
    /// </summary>
    private float CommonTurnTime = 0.6f;
    private float DeckDealTime = 0.16f;
    /// <summary>
    /// 播放动画
    /// </summary>
    public void CommonPlayAnimation(string triggerName)
    {
        // Each known name sets the trigger of the same name on CommonAnimator, and Destroy,
        // Consume, Upgrade and Shuffle also play a sound. An unknown name does nothing.
        switch (triggerName)
        {
            case "Destroy":
                CommonAnimator.SetTrigger("Destroy");
                SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/remove", 0f);
                break;
            case "Consume":
                CommonAnimator.SetTrigger("Consume");
                SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/remove", 0f);
                break;
            case "Discard":
                CommonAnimator.SetTrigger("Discard");
                break;
            case "Addtohand":
                CommonAnimator.SetTrigger("Addtohand");
                break;
            case "Addtocard":
                CommonAnimator.SetTrigger("Addtocard");
                break;
            case "Turn":
                CommonAnimator.SetTrigger("Turn");
                break;
            case "InstantHand":
                CommonAnimator.SetTrigger("InstantHand");
                break;
            case "Transform":
                CommonAnimator.SetTrigger("Transform");
                break;
            case "Fusion":
                CommonAnimator.SetTrigger("Fusion");
                break;
            case "Duplicate":
                CommonAnimator.SetTrigger("Duplicate");
                break;
            case "Upgrade":
                CommonAnimator.SetTrigger("Upgrade");
                SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/upgrade(single)", 0.4f);
                break;
            case "Shuffle":
                CommonAnimator.SetTrigger("Shuffle");
                SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/Shuffle", 0.2f);
                break;
            case "Defeat":
                CommonAnimator.SetTrigger("Defeat");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    public void DrawDeckPlayAnimation(string triggerName)
    {
        // DealCard plays on the draw pile when a card leaves it, and DisCard plays when a card
        // arrives in it; both use the same sound.
        switch (triggerName)
        {
            case "DealCard":
                DrawCardAnimator.SetTrigger("DealCard");
                SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/turn_discard_return", 0f);
                break;
            case "DisCard":
                DrawCardAnimator.SetTrigger("DisCard");
                SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/turn_discard_return", 0f);
                break;
            default:
                break;
        }
    }
    public void DisDeckPlayAnimation(string triggerName)
    {
        // The discard pile has only the DisCard trigger; any other name is ignored.
        switch (triggerName)
        {
            case "DisCard":
                DisCardAnimator.SetTrigger("DisCard");
                SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/turn_discard_return", 0f);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 检查是否存在可使用卡牌
    /// </summary>
    /// <returns></returns>
    private bool CheckHaveAnyCardCanUse()
    {
        // Returns true when at least one hand card is affordable. Each cost comes from the card's
        // CardAmmo string through AttributeInterPreter.
        var list = GetAllHandCard();
        bool haveAnyCardCanUse = false;
        for (int i = 0; i < list.Count; i++)
        {
            int ammo = AttributeInterPreter.ConvorStringToInt(list[i].Card.CardAmmo, BattleHelper.GetHeroData(), BattleHelper.GetHeroData(), list[i]);
            // A cost of 99 counts as usable without any comparison.
            if (ammo == 99)
            {
                haveAnyCardCanUse = true;
            }
            else
            {
                // Otherwise the three free-ammo amounts are subtracted and the result is clamped
                // to 0..99, then compared with the current Ammo. Example: cost 3, FreeAmmoTem 1,
                // FreeAmmo 0 and hero FreeAmmo 1 give 1, which is usable with Ammo 1 or more.
                ammo = Mathf.Clamp(ammo - (list[i].FreeAmmoTem + list[i].FreeAmmo + BattleHelper.GetHeroData().FreeAmmo), 0, 99);
                if (SingletonComponent<BattleControl>.Instance.Ammo.GetValue() >= ammo)
                {
                    haveAnyCardCanUse = true;
                }

            }
        }
        return haveAnyCardCanUse;
    }
    public static List<BattleCardModel> GetCardInListByType(List<BattleCardModel> list, int type)
    {
        // Both bounds are exclusive. Type 0 matches CardType 1 and 2, type 9 matches 1 through 8,
        // and any other type t matches only t, since t-1 < x < t+1. CardType 0 never matches.
        int min = 0;
        int max = 0;
        if (type == 0)
        {
            min = 0;
            max = 3;
        }
        else if (type == 9)
        {
            min = 0;
            max = 9;
        }
        else
        {
            min = type - 1;
            max = type + 1;
        }
        return list.FindAll(x => (int)x.Card.CardType < max && (int)x.Card.CardType > min);
    }
}
