/*
 * Runs the shop screen. On its first open it rolls three cards and up to two relics from the
 * current level's reward config, builds a priced slot for each and adds all of them to one
 * selection group. Selecting an item shows its buy button. RefreshPrice rebuilds each button from
 * the discounted price, the player's coins and the sold flag, and BuyItem sends a purchase down
 * the card or relic path; each path marks the item sold and refreshes. Closing returns card views
 * to the pool and reopens the map, while tutorial flags in Global.SingleDatas decide whether the
 * Leave button starts hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopView : ViewBase<ShopView>
{
    private Button MapButton;
    private Button LeaveButton;
    private Button UpgradeButton;
    /// <summary>
    /// Reset to zero on every Open; nothing else in this class changes it.
    /// </summary>
    public static int UpgradeCount = 0;

    private SelectGroup ItemSelectGroup;
    /// <summary>
    /// Slots 0-2 hold cards and slots 3-4 hold relics. A relic slot stays null when no relic was
    /// rolled for it, and RefreshPrice skips it.
    /// </summary>
    private Item[] allShopItem = new Item[5];

    public override void Open(UnityEngine.Events.UnityAction OnInit = null)
    {
        // Cleared on every Open, unlike the stock below, which is built only once.
        AdventureData.ShowRelics.Clear();
        UpgradeCount = 0;
        // Stock, layout and listeners are created only on the first Open. Later Opens reuse the
        // same five items and their sold flags.
        if (!isInit)
        {
            MapButton = transform.Find("BodyPanel/CheckMapButton").GetComponent<Button>();
            // Hides the shop while the map is viewed and shows it again from the map's callback,
            // so the shop keeps its state across the detour.
            MapButton.onClick.AddListener(() => 
            {
                Instance.gameObject.SetActive(false);
                ViewBase<MapView>.Instance.Open_CheckMap(() => 
                {
                    Instance.gameObject.SetActive(true);
                });
            });

            LeaveButton = transform.Find("BodyPanel/Leave").GetComponent<Button>();
            LeaveButton.onClick.AddListener(Close);

            UpgradeButton = transform.Find("BodyPanel/upgrade").GetComponent<Button>();
            UpgradeButton.onClick.AddListener(OpenUpGradeCard);
         

            ItemSelectGroup = gameObject.AddComponent<SelectGroup>();
            ItemSelectGroup.InitCompent(1, 1, TipView.OnUnselectElement);
            // level is 1-based, so level 1 reads rewardConfigs[0].
            RewardConfig config = AdventureData.rewardConfigs[AdventureData.level - 1];

            Card[] cards = new Card[3];
            Relics[] relics = new Relics[2];
            Utils_Reward.CanSelectCardsFalls.Clear();
            for (int i = 0; i < 3; i++)
            {
                int cardWeight = Utils_Reward.MathfCardReward(config);
                cards[i] = Utils_Reward.GetRewardCard(cardWeight, config, 2);
            }

            for (int i = 0; i < 2; i++)
            {
                int relicWeight = Utils_Reward.MathfRelicsReward(config);
                // The relic roll may return null; the layout loop below checks for that.
                relics[i] = Utils_Reward.GetRelicsNoRepeat(relicWeight, config, 2);
            }

            // Card slots sit 260 units apart starting at x = -680, giving -680, -420 and -160.
            // Each slot object is named after the undiscounted price.
            for (int i = 0; i < 3; i++)
            {
                int price = CardsFallDictionary.GetParam(cards[i].ID).Price;
                Transform parent = SingletonComponent<PrefabManager>.Instance
                     .GetItemSetPrefab(new Vector3(-680 + i * 260, 0, 0), Vector3.one, transform).transform;
                parent.name = price.ToString();
                CardView cardView = SingletonComponent<PrefabManager>.Instance
                    .GetCardPrefab(new BattleCardModel(cards[i],
                    BattleCardState.DECK), new Vector3(0, 0, 0), Vector3.one, parent);

                cardView.gameObject.name = "Item";
                cardView.GetComponent<TipViewHelper>().Init(GameFlow.Shop,1, cards[i]);
                SelectComponent selectComponent = cardView.gameObject.AddComponent<SelectComponent>();
                selectComponent.canDoubleClick = false;
                ItemSelectGroup.AddElement(selectComponent);
                // Subscriptions run in order: the card view's own reaction, the component's state
                // change, then OnSelectItem, which shows or hides this item's buy button.
                selectComponent.OnSelected += selectComponent.GetComponent<CardView>().OnSelected;
                selectComponent.OnSelected += selectComponent.ChangeState;

                GameObject itemButton = SingletonComponent<PrefabManager>.Instance
                   .GetItemButtonPrefab(new Vector3(0, -230, 0), Vector3.one, parent);
                itemButton.name = "ItemButton";
                ItemButton button = itemButton.AddComponent<ItemButton>();
                // Type 1 sends BuyItem to the card branch; the card view is stored and the relic
                // view is left null.
                Item item = new Item(1, cardView, null,button,false, price);
                allShopItem[i] = item;

                // item is declared inside the loop, so each lambda captures its own slot rather
                // than the last one.
                selectComponent.OnSelected += (bool state) => { OnSelectItem(state, item); };
            }


            for (int i = 0; i < 2; i++)
            {
                Relics relic = relics[i];
                if (relic!=null)
                {
                    int price = relic.Buy;

                    Transform parent = SingletonComponent<PrefabManager>.Instance
                       .GetItemSetPrefab(new Vector3(160 + i * 260, 0, 0), Vector3.one, transform).transform;
                    parent.name = price.ToString();
                    RelicsView relicsView = SingletonComponent<PrefabManager>.Instance.GetItemSetRelics(new Vector3(0, 0, 0), Vector3.one, parent).AddComponent<RelicsView>();
                    relicsView.SetRelices(relic);
                    relicsView.gameObject.name = "Item";
                    relicsView.GetComponent<TipViewHelper>().Init(GameFlow.Shop,2, null, relic);
                    SelectComponent selectComponent = relicsView.gameObject.AddComponent<SelectComponent>();
                    selectComponent.canDoubleClick = false;
                    ItemSelectGroup.AddElement(selectComponent);
                    selectComponent.OnSelected += selectComponent.GetComponent<RelicsView>().OnSelected;
                    selectComponent.OnSelected += selectComponent.ChangeState;

                    GameObject itemButton = SingletonComponent<PrefabManager>.Instance
                     .GetItemButtonPrefab(new Vector3(0, -230, 0), Vector3.one, parent);
                    itemButton.name = "ItemButton";
                    ItemButton button = itemButton.AddComponent<ItemButton>();
                    // Type 2 sends BuyItem to the relic branch; relic i goes to slot i+3, after
                    // the three cards.
                    Item item = new Item(2, null, relicsView, button,false, price);
                    allShopItem[i+3] = item;

                    selectComponent.OnSelected += (bool state) => { OnSelectItem(state, item); };

                }
            }
        }

        // Leave is shown on every Open; the shop tutorial below hides it again until its hint closes.
        LeaveButton.gameObject.SetActive(true);
        TutorialOnInit();

        base.Open(OnInit);

        // Refresh rebuilds every price button, so each opening reflects the coins the player
        // currently has.
        Refresh();
    }

    public override void Refresh()
    {
        transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
        ViewBase<HeroStateView>.Instance.ShowHeroState("UI_Text_Shop");
        // Prices are rebuilt before base.Refresh, and HideBottomButton runs last, after the hero
        // state panel is shown.
        RefreshPrice();
        base.Refresh();
        ViewBase<HeroStateView>.Instance.HideBottomButton();
    }

    public void RefreshPrice()   
    {
        for (int i = 0; i < allShopItem.Length; i++)
        {
            Item item = allShopItem[i];
            if (item == null)
            {
                continue;
            }
            // Integer math truncates: a price of 99 with Event_ShopDiscountsImprove at 75 gives
            // 7425 / 100 = 74 coins.
            int Realprice= item.Price* AdventureData.Event_ShopDiscountsImprove / 100;
            if (item.IsSold)
            {
                // A sold item passes the same state twice, sets no ConfirmEvent and has its click
                // sound disabled.
                ItemButtonState itemButtonState = new ItemButtonState();
                itemButtonState.text = "UI_Text_SoldOut";
                itemButtonState.Color = Utils_Color.Yellow_Text;
                itemButtonState.BackGroundImageName = string.Empty;
                item.ItemButton.InitItemButton(itemButtonState, itemButtonState);
                item.ItemButton.GetComponent<PlaySounds>().enabled = false;

            }
            else if (SingletonComponent<AdventureControl>.Instance.CheckCoin(Realprice))
            {
                // When the coins cover Realprice, confirming the second state buys the item; the
                // closure captures this loop's item.
                ItemButtonState state1 = new ItemButtonState();
                state1.text = Realprice + "[Icon_Coin]";
                state1.Color = Utils_Color.Yellow_Text;
                state1.BackGroundImageName = string.Empty;

                ItemButtonState state2 = new ItemButtonState();
                state2.text = Realprice + "[Icon_Coin]";
                state2.Color = Utils_Color.Black_Text;
                state2.BackGroundImageName = "Button_02";
                state2.ConfirmEvent = delegate { BuyItem(item); };
                state2.needBig = true;

                item.ItemButton.InitItemButton(state1, state2);
            }
            else
            {
                // When the coins fall short, confirming only shows the not-enough-coin tip.
                ItemButtonState state1 = new ItemButtonState();
                state1.text = Realprice + "[Icon_Coin]";
                state1.Color = Utils_Color.Black_Text;
                state1.BackGroundImageName = string.Empty;

                ItemButtonState state2 = new ItemButtonState();
                state2.text = Realprice + "[Icon_Coin]";
                state2.Color = Utils_Color.Red_Text;
                state2.BackGroundImageName = "Button_03";
                state2.ConfirmEvent = ViewBase<HeroStateView>.Instance.TipNotEnoughCoin;
                state2.needBig = true;

                item.ItemButton.InitItemButton(state1, state2);
            }

            // Every button starts hidden; OnSelectItem shows it once its item is selected.
            item.ItemButton.SetActiveState(false);
        }
    }

    private void OnSelectItem(bool state,Item item)
    {
        item.ItemButton.SetActiveState(state);
    }

    public void BuyItem(Item item)
    {
        // This must use the same formula as RefreshPrice, or the price charged will differ from the
        // price shown.
        int price = item.Price* AdventureData.Event_ShopDiscountsImprove / 100;

        // Cards skip the checks below because BuyCard charges only if UseCoin succeeds. Relics
        // check the coins first, so the replace dialog never opens for a relic the player cannot
        // afford.
        if (item.ItemType == 1)
        {
            BuyCard(price, item);
        }
        else
        {
            if (SingletonComponent<AdventureControl>.Instance.CheckCoin(price))
            {
                if (AdventureData.Relics.Count < AdventureData.RelicsMax)
                {
                    BuyRelics(price, item);
                }
                else
                {
                    // When all RelicsMax slots are full, ReplaceRelics is asked to swap in this
                    // relic and BuyRelics_Replace runs from its callback. BuyRelics_Replace does
                    // not call AddRelics itself.
                    SingletonComponent<AdventureControl>.Instance.ReplaceRelics(item.RelicsView.Relics, () => 
                    {
                        BuyRelics_Replace(price, item);
                    }, null);
                }
            }
        }
    }

    private void BuyRelics(int price, Item item)
    {
        // If UseCoin fails, the item stays unsold, but the selection is cleared either way.
        if (SingletonComponent<AdventureControl>.Instance.UseCoin(price))
        {
            SingletonComponent<AdventureControl>.Instance.AddRelics(item.RelicsView.Relics);
            item.IsSold = true;
            Refresh();
        }
        ItemSelectGroup.UnselectAll();
    }

    private void BuyRelics_Replace(int price, Item item)
    {
        if (SingletonComponent<AdventureControl>.Instance.UseCoin(price))
        {
            item.IsSold = true;
            Refresh();
        }
        ItemSelectGroup.UnselectAll();
    }

    private void BuyCard(int price, Item item)
    {
        if (SingletonComponent<AdventureControl>.Instance.UseCoin(price))
        {
            // The card's battle model is added to the deck only after the coins are taken.
            SingletonComponent<AdventureControl>.Instance.AddCard(item.CardView.GetBattleCardModel());
            item.IsSold = true;
            Refresh();
        }
        ItemSelectGroup.UnselectAll();
    }

    public void TutorialOnInit() 
    {
        // Runs only while the overall tutorial is unfinished and this step has not yet run;
        // writing 1 afterwards keeps it from showing again.
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0)
        {
            if (Global.SingleDatas.GetValue("Tutorial_Shop") == 0)
            {
                LeaveButton.gameObject.SetActive(false);
                // Leave stays hidden until the hint's close callback shows it.
                ViewBase<TutorialView>.Instance.OpenNoMask("Tutorial_Shop",Vector2.zero,()=> 
                {
                    LeaveButton.gameObject.SetActive(true);
                });
                Global.SingleDatas.SetData("Tutorial_Shop",1);
            }
        }
    }

    public void OpenUpGradeCard()
    {
        LeaveButton.gameObject.SetActive(true);
        ItemSelectGroup.UnselectAll();
        TipView.HideTip();
        // Only cards with a positive UpgradeCardID are offered.
        List<BattleCardModel> canUpgrade = AdventureData.Cards.FindAll((x) => { return x.Card.UpgradeCardID > 0; });
        ViewBase<UpgradeOrRemoveCardsView>.Instance.Open(canUpgrade, 1, 1, BattleCardState.DECK);
        // Follows the same once-only flag pattern as TutorialOnInit, keyed on
        // Tutorial_Shop_Upgrade.
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 &&Global.SingleDatas.GetValue("Tutorial_Shop_Upgrade") == 0)
        {
            ViewBase<TutorialView>.Instance.OpenNoMask("Tutorial_Shop_Upgrade");
            Global.SingleDatas.SetData("Tutorial_Shop_Upgrade", 1);
        }
    }


    public override void Close()
    {
        ViewBase<HeroStateView>.Instance.HideBottomButton();
        // Each card view gets raycastTarget back and loses the SelectComponent added in Open, then
        // goes back to CardPrefabPool.
        CardView[] allCardsView = transform.GetComponentsInChildren<CardView>();
        foreach (CardView item in allCardsView)
        {
            item.GetComponent<Image>().raycastTarget = true;
            Destroy(item.GetComponent<SelectComponent>());
            SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(item.gameObject);
        }

        TipView.HideTip();
        // Leave is hidden on close; the next Open shows it again unless the shop tutorial keeps it
        // hidden.
        LeaveButton.gameObject.SetActive(false);
        base.Close();
        // Leaving the shop always reopens the map.
        ViewBase<MapView>.Instance.Open();
    }
}
