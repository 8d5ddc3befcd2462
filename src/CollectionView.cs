/*
 * Shows the collection of cards with IDs 1 to 9999 and relics with IDs 1 to 8999 as a grid inside
 * a SuperScrollView LoopListView2, where each list item is a row of rowMax slots. The first Open
 * builds the card lists (all cards plus one list per card type) and the relic list, measures how
 * many slots fit in a row, and hooks the child Toggles to OnValueChange. OnValueChange picks the
 * list for the newly active toggle, sets the row count and writes the found/total counter.
 * OnGetItemByIndex then fills each visible row, showing unlocked entries as themselves and locked
 * ones as the ID 0 placeholder. Selecting a slot goes through OnSelectElenent, which scrolls the
 * slot into view and shows its tip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SuperScrollView;

public class CollectionView : ViewBase<CollectionView>
{

    Image background;
    Button BackBtn;
    RectTransform contentTrans;
    ToggleGroup TopToggleGroup;
    SelectGroup selectGroup;
    LoopListView2 mLoopListView;
    public Toggle CurrentToggles;

    Text CollectionText;

    /// <summary>
    /// The number of slots per row; it is recomputed from the row prefab's width on the first open.
    /// </summary>
    int rowMax = 6;
    int ItemCount;
    int FoundItemCount;
    int ShowItemType = 1;//1为卡牌 2为遗物

    List<BattleCardModel> showCards;
    List<BattleCardModel> AllCards;
    List<BattleCardModel> MeleeCards;
    List<BattleCardModel> RangeCards;
    List<BattleCardModel> SkillCards;
    List<BattleCardModel> CurseCards;
    List<Relics> AllRelics;


    Toggle lastToggle;
    public override void Open(UnityEngine.Events.UnityAction OnInit = null)
    {
        if (!isInit)
        {
            background = transform.Find("BackgroundImage").GetComponent<Image>();
            background.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
            BackBtn = transform.Find("BodyPanel/CloseButton").GetComponent<Button>();
            TopToggleGroup = transform.Find("BodyPanel").GetComponent<ToggleGroup>();
            contentTrans = transform.Find("BodyPanel/ScrollView/Viewport/Content").GetComponent<RectTransform>();
            CollectionText = transform.Find("BodyPanel/Text").GetComponent<Text>();
            BackBtn.onClick.AddListener(Close);

            mLoopListView = transform.Find("BodyPanel/ScrollView").GetComponent<LoopListView2>();

            selectGroup = this.gameObject.GetComponent<SelectGroup>();
            if (selectGroup == null)
            {
                selectGroup = this.gameObject.AddComponent<SelectGroup>();
            }
            // The group's selection callback is OnSelectElenent, and this same group is later
            // handed to each row's CollectionItem.Init.
            selectGroup.InitCompent(1, 1, OnSelectElenent);

            Toggle[] toggles = transform.GetComponentsInChildren<Toggle>();
            for (int i = 0; i < toggles.Length; i++)
            {
                toggles[i].onValueChanged.AddListener(OnValueChange);
            }
            AllCards = new List<BattleCardModel>();
            Card[] cards = CardDictionary.GetParamAll();
            foreach(Card card in cards)
            {
                // ID 0 is left out here and is used in OnGetItemByIndex as the placeholder for
                // locked cards.
                if(card.ID > 0 && card.ID < 10000)
                {
                    AllCards.Add(new BattleCardModel(card, BattleCardState.MIDDLE, false, 0));
                }
            }
            // The per-type lists share the BattleCardModel objects of AllCards, and a card of any
            // other type appears only under AllCards.
            MeleeCards = AllCards.FindAll(x => x.Card.CardType == CardTypeEnum.Melee);
            RangeCards = AllCards.FindAll(x => x.Card.CardType == CardTypeEnum.Range);
            SkillCards = AllCards.FindAll(x => x.Card.CardType == CardTypeEnum.Skill);
            CurseCards = AllCards.FindAll(x => x.Card.CardType == CardTypeEnum.Curse);
            AllRelics = RelicsDictionary.GetParamList().FindAll(x => x.ID < 9000 && x.ID > 0);

            RectTransform row = transform.Find("BodyPanel/ScrollView/Viewport/Content/RowPrefab").GetComponent<RectTransform>();
            // Each slot takes 240 plus 20 of spacing, with 20 subtracted once from the row width.
            // For example, a row 1580 wide gives (1580 - 20) / 260 = 6 slots.
            rowMax = (int)((row.rect.width - 20) / (240 + 20));//一行的数量
            // The row count is ItemCount divided by rowMax, rounded up: 14 cards at 6 per row give
            // 2 + 1 = 3 rows. On the first open ItemCount has not been set yet, so the list starts
            // with 0 rows until OnValueChange sets the real count.
            mLoopListView.InitListView(ItemCount / rowMax + (ItemCount % rowMax > 0 ? 1 : 0),OnGetItemByIndex);

            // Turning on the first toggle fires OnValueChange through its listener when the value
            // changes, and the delayed call checks again after 0.1 seconds. OnValueChange skips a
            // toggle that is already current, so the two calls do not rebuild the list twice.
            toggles[0].isOn = true;
            StartCoroutine(Utils_Time.WaitTime(0.1f,() => { OnValueChange(true); }));
        }
        ViewBase<PlayerStateView>.Instance.Refresh();
        base.Open(OnInit);

    }

    void OnValueChange(bool isOn)
    {
        // The isOn argument is not used; the method scans the group's active toggles and acts only
        // on one that is on and differs from CurrentToggles.
        IEnumerable<Toggle> toggles = TopToggleGroup.ActiveToggles();
        foreach (Toggle toggle in toggles)
        {
            if (toggle.isOn && toggle != CurrentToggles)
            {
                CurrentToggles = toggle;
                ShowItemType = 1;
                FoundItemCount = 0;
                // The toggle's object name chooses the list. Relics switches to relic mode, and
                // any other name keeps the previous showCards.
                switch (toggle.name)
                {
                    case "AllCards":
                        showCards = AllCards;
                        break;
                    case "Melee":
                        showCards = MeleeCards;
                        break;
                    case "Range":
                        showCards = RangeCards;
                        break;
                    case "Skill":
                        showCards = SkillCards;
                        break;
                    case "Curse":
                        showCards = CurseCards;
                        break;
                    case "Relics":
                        ShowItemType = 2;
                        break;
                    default: break;
                }
                if (ShowItemType == 1)
                {

                    ItemCount = showCards.Count;
                    mLoopListView.SetListItemCount(ItemCount / rowMax + (ItemCount % rowMax > 0 ? 1 : 0), true);
                    for (int i=0;i<ItemCount;i++)
                    {
                        // A card counts as found only if it has a CardsFallDictionary entry whose
                        // UnlockState is 1 and its FoundCard_ unlock value is 1. OnGetItemByIndex
                        // uses the same test to show a card as unlocked.
                        if (CardsFallDictionary.GetParam(showCards[i].Card.ID) != null && Global.UnlockDatas.GetValue("FoundCard_" + showCards[i].Card.ID) == 1 && CardsFallDictionary.GetParam(showCards[i].Card.ID).UnlockState == 1)
                        {
                            FoundItemCount++;
                        }
                    }
                    CollectionText.text = FoundItemCount + "/" + showCards.Count;
                }
                else
                {
                    ItemCount = AllRelics.Count;
                    mLoopListView.SetListItemCount(ItemCount / rowMax + (ItemCount % rowMax > 0 ? 1 : 0),true);
                    for (int i = 0; i < ItemCount; i++)
                    {
                        if (Global.UnlockDatas.GetValue("FoundRelics_" + AllRelics[i].ID) == 1)
                        {
                            FoundItemCount++;
                        }
                    }
                    CollectionText.text = FoundItemCount + "/" + AllRelics.Count;
                }
                // The new toggle's icon and label turn black and the previous toggle's turn back
                // to yellow, so only the current tab stands out.
                toggle.transform.Find("Background/Image").GetComponent<Image>().color = Utils_Color.Black_Text;
                toggle.transform.Find("Background/Text").GetComponent<Text>().color = Utils_Color.Black_Text;
                if (lastToggle != null)
                {
                    lastToggle.transform.Find("Background/Image").GetComponent<Image>().color = Utils_Color.Yellow_Text;
                    lastToggle.transform.Find("Background/Text").GetComponent<Text>().color = Utils_Color.Yellow_Text;
                }
                lastToggle = toggle;

            }
        }
    }

    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int rowIndex)
    {
        if (rowIndex < 0)
            return null;
        // Rows are taken from the list's pool by prefab name, so a row may still hold an earlier
        // index's content; that is why every slot is set again below.
        LoopListViewItem2 item = listView.NewListViewItem("RowPrefab");
        CollectionItem row = item.GetComponent<CollectionItem>();
        // CollectionItem.Init runs once per pooled row object, with the rowMax and ShowItemType
        // current at that moment.
        if (!item.IsInitHandlerCalled)
        {
            item.IsInitHandlerCalled = true;
            row.Init(rowMax, ShowItemType,selectGroup);
        }
        if(ShowItemType == 1)
        {
            for (int j = 0; j < rowMax; ++j)
            {
                // Slot j of row r shows entry r * rowMax + j. For example, row 2, slot 3 at 6 per
                // row shows entry 15, and slots past ItemCount on the last row are hidden.
                int realIndex = rowIndex * rowMax + j;
                if (realIndex >= ItemCount)
                {
                    row.CardItemList[j].gameObject.SetActive(false);
                }
                else
                {
                    row.CardItemList[j].gameObject.SetActive(true);
                    //这里是已解锁卡牌的样式
                    if (Global.UnlockDatas.GetValue("FoundCard_" + showCards[realIndex].Card.ID) == 1 && CardsFallDictionary.GetParam(showCards[realIndex].Card.ID)?.UnlockState == 1)
                    {
                        // Unlocked cards accept raycasts and show the real card with a Battle-flow
                        // tip of type 1.
                        row.CardItemList[j].transform.GetComponent<Image>().raycastTarget = true;
                        row.CardItemList[j].RefreshCard(showCards[realIndex]);
                        row.CardItemList[j].GetComponent<TipViewHelper>().Init(GameFlow.Battle, 1, showCards[realIndex].Card);

                    }
                    //这里是未解锁卡牌的样式
                    else
                    {
                        // Locked cards are not raycast targets and draw card ID 0, while the
                        // Reward-flow tip of type 4 still gets the real card.
                        row.CardItemList[j].transform.GetComponent<Image>().raycastTarget = false;
                        row.CardItemList[j].RefreshCard(new BattleCardModel(CardDictionary.GetParam(0), BattleCardState.MIDDLE, false, 0));
                        row.CardItemList[j].GetComponent<TipViewHelper>().Init(GameFlow.Reward, 4, showCards[realIndex].Card);
                    }
                }
            }
            // Each row prefab holds both card and relic slots, so the slots of the mode not being
            // shown are hidden.
            if (row.RelicsItemList.Count > 0)
            {
                for (int j = 0; j < row.RelicsItemList.Count; ++j)
                {
                    row.RelicsItemList[j].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Relic slots follow the same index rule as cards; locked relics show relic ID 0 and
            // also pass it to the tip.
            for (int j = 0; j < rowMax; ++j)
            {
                int realIndex = rowIndex * rowMax + j;
                if (realIndex >= ItemCount)
                {
                    row.RelicsItemList[j].gameObject.SetActive(false);
                }
                else
                {
                    row.RelicsItemList[j].gameObject.SetActive(true);
                    //这里是已解锁遗物的样式
                    if (Global.UnlockDatas.GetValue("FoundRelics_" + AllRelics[realIndex].ID) == 1)
                    {
                        row.RelicsItemList[j].transform.GetComponent<Image>().raycastTarget = true;
                        row.RelicsItemList[j].SetRelices(AllRelics[realIndex]);
                        row.RelicsItemList[j].GetComponent<TipViewHelper>().Init(GameFlow.Battle, 2, null,AllRelics[realIndex]);
                    }
                    //这里是未解锁遗物的样式
                    else
                    {
                        row.RelicsItemList[j].transform.GetComponent<Image>().raycastTarget = false;
                        row.RelicsItemList[j].SetRelices(RelicsDictionary.GetParam(0));
                        row.RelicsItemList[j].GetComponent<TipViewHelper>().Init(GameFlow.Reward, 4, null, RelicsDictionary.GetParam(0));
                    }
                }
            }
            if (row.CardItemList.Count > 0)
            {
                for (int j = 0; j < row.CardItemList.Count; ++j)
                {
                    row.CardItemList[j].gameObject.SetActive(false);
                }
            }
        }
        return item;
    }
    /// <summary>
    /// 右侧滑动框选中,显示选中泡泡
    /// </summary>
    /// <param name="state"></param>
    /// <param name="go"></param>
    void OnSelectElenent(bool state, GameObject go)
    {
        if (state)
        {
            RectTransform target = go.GetComponent<RectTransform>();
            // The viewport here is the ScrollView itself, and positions use the slot's parent row
            // rather than the slot.
            RectTransform viewport = transform.Find("BodyPanel/ScrollView").GetComponent<RectTransform>();
            if (Utils_Transform.IsFallInContent(target, viewport, Vector2.zero) == false)
            {
                // A slot in the upper half of the canvas sets the content y to minus its row's
                // local y; otherwise the viewport height is subtracted and 370 added. For example,
                // a viewport 900 high and a row at y -1200 give 1200, or -900 + 370 + 1200 = 670.
                if (Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), target).y > 0)
                {
                    contentTrans.anchoredPosition = new Vector3(contentTrans.anchoredPosition.x, -target.parent.localPosition.y, 0);
                }
                else
                {
                    contentTrans.anchoredPosition = new Vector3(contentTrans.anchoredPosition.x, -viewport.rect.height + 370 - target.parent.localPosition.y, 0);
                }
                // The tip is sent only when the list had to move, and an unselected slot is handed
                // off to TipView.OnUnselectElement.
                go.SendMessage("ShowTipDetail");
            }
        }
        else
        {
            TipView.OnUnselectElement(state, go);
        }
    }
}
