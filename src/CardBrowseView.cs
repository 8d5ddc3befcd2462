/*
 * Shows a scrollable list of battle cards to pick from. ShowCards opens the view, sets up a
 * SelectGroup and the close and confirm buttons, then creates one pooled CardView per card and
 * joins each to the group. The group reports selections to OnSelectElenent, which scrolls an
 * out-of-view card into sight and shows its tip. It also reports to OnSelectEnough whether enough
 * cards are picked, which enables or disables confirm. Refresh and Close both call ClearBrowse,
 * which returns every listed card view to the pool; in battle, HeroStateView is opened on refresh
 * and closed on close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class CardBrowseView : ViewBase<CardBrowseView>
{
    public RectTransform contentTrans;
    public List<CardView> cardBrowseGBs;
    public Button CloseButton;
    public Button ConfirmButton;

    Image background;
    SelectGroup selectGroup;

    public override void Refresh()
    {
        // HideBottomButton is called with false here and with true in Close, each time only when
        // HeroStateView has been initialised.
        if(HeroStateView.isInit)
        {
            ViewBase<HeroStateView>.Instance.HideBottomButton(false);
            HeroStateView.StaticRefresh();
        }
        if(Global.Inbattle)
        {
            ViewBase<HeroStateView>.Instance.Open();
            ViewBase<HeroStateView>.Instance.HideBottomButton(false);
        }

        // Old card views are released before the list is replaced, so views from an earlier browse
        // are not left in the content.
        ClearBrowse();
        cardBrowseGBs = new List<CardView>();
        
        base.Refresh();
    }
    public override void Close()
    {
        ClearBrowse();

        if(HeroStateView.isInit)
        {
            ViewBase<HeroStateView>.Instance.HideBottomButton(true);
        }
        if (Global.Inbattle)
        {
            ViewBase<HeroStateView>.Instance.Close();
        }
        base.Close();
    }
    public override void Open(UnityEngine.Events.UnityAction OnInit = null)
    {
        // The child lookups and the background sprite load happen only on the first open.
        if (isInit == false)
        {
            CloseButton = transform.Find("BodyPanel/CloseButton").GetComponent<Button>();
            ConfirmButton = transform.Find("BodyPanel/ConfirmButton").GetComponent<Button>();
            contentTrans = transform.Find("BodyPanel/ScrollView/Viewport/Content").GetComponent<RectTransform>();
            background = transform.Find("BackgroundImage").GetComponent<Image>();
            background.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
        }
        base.Open(OnInit);
    }

    public void ShowCards(List<BattleCardModel> cardlist, UnityEngine.Events.UnityAction<SelectGroup> confirmEvent = null, UnityEngine.Events.UnityAction<bool, GameObject> OnSelectElementEvent = null, UnityEngine.Events.UnityAction closeEvent = null)
    {
        Open();

        selectGroup = this.gameObject.GetComponent<SelectGroup>();
        if (selectGroup == null)
        {
            selectGroup = this.gameObject.AddComponent<SelectGroup>();
        }
        // The group is reused if it is already on the object, and it is re-initialised with this
        // call's callbacks each time.
        selectGroup.InitCompent(1, 1, new UnityEngine.Events.UnityAction<bool, GameObject>(OnSelectElenent), new UnityEngine.Events.UnityAction<bool>(OnSelectEnough));
        //添加关闭按钮的回调
        CloseButton.onClick.RemoveAllListeners();
        if (closeEvent != null)
        {
            CloseButton.onClick.AddListener(closeEvent);
        }
        // Close is added after the caller's closeEvent, so the caller's callback runs before the
        // view is cleared and closed.
        CloseButton.onClick.AddListener(Close);
        //添加确定按钮的回调
        if (confirmEvent != null)
        {
            // Confirm stays disabled until OnSelectEnough reports that enough cards are selected;
            // it shows again after a list shown without a confirm callback hid it.
            this.ConfirmButton.gameObject.SetActive(true);
            ConfirmButton.interactable = false;
            this.ConfirmButton.onClick.RemoveAllListeners();
            this.ConfirmButton.onClick.AddListener(delegate ()
            {
                // The confirm callback receives the SelectGroup itself, so the caller can read the
                // selection from it.
                confirmEvent(selectGroup);
            });
        }
        else
        {
            this.ConfirmButton.gameObject.SetActive(false);
        }
        //根据给的list生成可选择的卡牌
        foreach (BattleCardModel card in cardlist)
            AddCardInBrowse(card);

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
            RectTransform selectedRect = go.GetComponent<RectTransform>();
            // Only a card that is not fully inside the scroll viewport (the content's parent)
            // makes the list jump, and the tip is sent only in that case.
            if (Utils_Transform.IsFallInContent(selectedRect, contentTrans.parent.GetComponent<RectTransform>(), Vector2.zero) == false)
            {
                // Cards in the upper half of the canvas use an offset of -200 and lower-half cards
                // use -505. For example, a card at local y -800 in the upper half sets the content
                // y to -200 + 800 = 600.
                if (Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), selectedRect).y > 0)
                {
                    contentTrans.anchoredPosition = new Vector3(contentTrans.anchoredPosition.x, -200 - selectedRect.localPosition.y, 0);
                }
                else
                {
                    contentTrans.anchoredPosition = new Vector3(contentTrans.anchoredPosition.x, -505 - selectedRect.localPosition.y, 0);
                }
                go.SendMessage("ShowTipDetail");
            }
        }
        else
        {
            TipView.OnUnselectElement(state, go);
        }
    }

    void AddCardInBrowse(BattleCardModel card)
    {
        // Each card view comes from PrefabManager and is recorded in cardBrowseGBs so that
        // ClearBrowse can release it back to the pool.
        CardView cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(card, Vector3.zero, Vector3.one, contentTrans);
        cardBrowseGBs.Add(cardView);
        // Cards become selectable only when ShowCards has set up a selectGroup, and double-click
        // is turned off for them.
        if (this.selectGroup != null)
        {
            SelectComponent selectComp = cardView.gameObject.AddComponent<SelectComponent>();
            selectComp.OnSelected = new UnityEngine.Events.UnityAction<bool>(cardView.OnSelected);
            selectComp.canDoubleClick = false;
            this.selectGroup.AddElement(selectComp);
        }

        cardView.GetComponent<TipViewHelper>().Init(GameFlow.CardBrowser, 1, card.Card);
    }



    /// <summary>
    /// 检测组件选择数目
    /// </summary>
    /// <param name="state"></param>
    public void OnSelectEnough(bool state)
    {
        if (state)
        {
            this.ConfirmButton.interactable = true;
        }
        else
        {
            this.ConfirmButton.interactable = false;
        }
    }

    public void ClearBrowse()
    {
        if (cardBrowseGBs != null)
        {
            TipView.HideTip();
            // 断开Tooltip的连接
            CardView[] cardviews = cardBrowseGBs.ToArray();
            foreach (CardView cardview in cardviews)
            {
                //不先销毁的话会刷出两个弹窗
                Destroy(cardview.GetComponent<SelectComponent>());
                // Views go back to CardPrefabPool instead of being destroyed, and the list is
                // cleared afterwards so a later ClearBrowse does not release them again.
                SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardview.gameObject);
            }
            cardBrowseGBs.Clear();
        }
    }
}
