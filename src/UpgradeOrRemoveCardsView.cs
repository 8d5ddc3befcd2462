/*
 * Shows a scrollable grid of deck cards and lets the player pick a fixed number of them. It then
 * applies an action chosen by the integer UseType: a paid upgrade or removal, a free upgrade or
 * removal with a callback, a move to another deck state, or a free-ammo value. Callers go through
 * an Open overload that stores the list and parameters in fields before the base Open runs.
 * Refresh builds one pooled CardView per card and registers it with a SelectGroup, whose callbacks
 * set the confirm button's price and icon and scroll a picked card into view. OnConfirm applies
 * the action; paid actions rebuild the list and reopen after ClearBrowse, while the others invoke
 * CallBack and close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UpgradeOrRemoveCardsView : ViewBase<UpgradeOrRemoveCardsView>
{

    public RectTransform contentTrans;
    /// <summary>
    /// Card views currently in the grid; ClearBrowse returns exactly these to the pool, so a view
    /// dropped from this list is left to DeleteAllChild instead.
    /// </summary>
    public List<CardView> cardBrowseGBs;

    public Button CloseButton;

    public Button ConfirmButton;
    SelectGroup selectGroup;

    List<BattleCardModel> cardlist;

    /// <summary>
    /// Selects both the confirm button's look and the action OnConfirm takes: 1 and 2 cost coins,
    /// and any value above 2 hides the close button.
    /// </summary>
    int UseType = 1;

    /// <summary>
    /// How many cards the SelectGroup is set up for; it is passed as both of its first two
    /// arguments on every Open.
    /// </summary>
    int Num = 1;

    /// <summary>
    /// Used only by UseType 5, and set only by the first Open overload.
    /// </summary>
    BattleCardState targetState;
    UnityEngine.Events.UnityAction CallBack;

    /// <summary>
    /// Used only by UseType 11 and 12, and set only by the second Open overload, so it keeps its
    /// last value across opens made through the other overload.
    /// </summary>
    int freeAmmo = 0;

    public override void Refresh()
    {
        this.transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
        ConfirmButton.gameObject.SetActive(false);
        int heights;
        int count = cardlist.Count;
        // (count + 2) / 3 rounds up to whole rows of three cards, each 370 high; 7 cards give 9 /
        // 3 = 3 rows, or 1110, and an empty list gives 0.
        heights = (count + 2) / 3 * 370;

        contentTrans.GetComponent<RectTransform>().sizeDelta = new Vector2(0, heights);
        // Cards are only added here, never cleared, so ClearBrowse has to run before a reopen or
        // the old views stay in the grid.
        foreach (var card in cardlist)
        {
            AddCardInBrowse(card);
        }
        base.Refresh();

    }

    public override void Close()
    {
        // Gives back the bottom buttons that Open hid.
        if (HeroStateView.isInit)
        {
            HeroStateView.Instance.HideBottomButton(true);
        }
        base.Close();
    }
    public void SetText(string str)
    {
        this.transform.Find("BodyPanel/DesText").GetComponent<LocalizationListener>().Key = str;

    }




    /// <summary>
    /// Every field is stored before the base Open runs, because Open reads Num and UseType and
    /// Refresh reads cardlist.
    /// </summary>
    public void Open(List<BattleCardModel> cardlist, int UseType, int Num = 1, BattleCardState targetState = BattleCardState.DECK, UnityEngine.Events.UnityAction CallBack = null)
    {
        this.Num = Num;
        this.cardlist = cardlist;
        this.UseType = UseType;
        this.targetState = targetState;
        this.CallBack = CallBack;
        this.Open();
    }
    public void Open(List<BattleCardModel> cardlist, int UseType, int Num, int freeAmmo, UnityEngine.Events.UnityAction CallBack = null)
    {
        this.Num = Num;
        this.cardlist = cardlist;
        this.UseType = UseType;
        this.freeAmmo = freeAmmo;
        this.CallBack = CallBack;
        this.Open();
    }
    public override void Open(UnityAction OnInit = null)
    {
        // Child lookups and button wiring happen only on the first open; later opens reuse them,
        // so the confirm listener is added once.
        if (!ViewBase<UpgradeOrRemoveCardsView>.isInit)
        {
            CloseButton = this.transform.Find("BodyPanel/CloseButton").GetComponent<Button>();
            ConfirmButton = this.transform.Find("BodyPanel/ConfirmButton").GetComponent<Button>();
            contentTrans = this.transform.Find("BodyPanel/ScrollView/Viewport/Content").GetComponent<RectTransform>();
            contentTrans.GetComponent<GridLayoutGroup>().enabled = true;
            selectGroup = this.gameObject.GetComponent<SelectGroup>();
            if (selectGroup == null)
            {
                selectGroup = this.gameObject.AddComponent<SelectGroup>();
            }
            CloseButton.onClick.RemoveAllListeners();
            CloseButton.onClick.AddListener(Close);
            cardBrowseGBs = new List<CardView>();
            ConfirmButton.onClick.AddListener(OnConfirm);
        }
        // Runs on every open so the selection size follows the current Num.
        selectGroup.InitCompent(Num, Num, OnSelectElenent, AddorRemoveOneElement);
        // Values above 2 are the free or callback-driven uses, which can only end through confirm;
        // the paid uses keep a close button and refresh the hero panel.
        if (UseType > 2)
        {
            CloseButton.gameObject.SetActive(false);
        }
        else
        {
            CloseButton.gameObject.SetActive(true);
            HeroStateView.StaticRefresh();
        }
        if (HeroStateView.isInit)
        {
            HeroStateView.Instance.HideBottomButton(false);
        }
        base.Open(OnInit);
    }

    void AddCardInBrowse(BattleCardModel card)
    {
        var cv = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(card, Vector3.zero, Vector3.one, contentTrans);

        cardBrowseGBs.Add(cv);
        // Stays set while the browser exists and is cleared again in OnDestroy.
        Global.raycastUI = true;
        if (selectGroup != null)
        {
            // Add the selected group component to the card if available
            var component = cv.gameObject.AddComponent<SelectComponent>();
            component.OnSelected = cv.OnSelected;
            selectGroup.AddElement(component);

        }
        // The tip mode follows the action: upgrade preview for 1, 3 and 21, removal preview for 2
        // and 4, and a plain card view for every other value.
        if (UseType == 1 || UseType == 3)
        {
            cv.GetComponent<TipViewHelper>().Init(GameFlow.UpdateCard, 1, card.Card);
        }
        else if (UseType == 2 || UseType == 4 )
        {
            cv.GetComponent<TipViewHelper>().Init(GameFlow.RemoveCard, 1, card.Card);
        }
        else if (UseType == 21)
        {
            cv.GetComponent<TipViewHelper>().Init(GameFlow.UpdateCard, 1, card.Card);
        }
        else
        {
            cv.GetComponent<TipViewHelper>().Init(GameFlow.CardBrowser, 1, card.Card);
        }
    }

    public void AddorRemoveOneElement(bool state)
    {
        // Called when the selection changes; true shows the confirm button and prices it, false
        // hides it.
        if (state)
        {
            TextControl desText = ConfirmButton.GetComponent<TextControl>();

            if(UseType == 1)
            {
                // Integer math, with the discount treated as a percentage by the /100; with
                // UpgradeCount 2 and a discount of 80 this gives 3 * 50 * 80 / 100 = 120 coins,
                // and OnConfirm charges the same formula.
                int CostCoin = (1 + ShopView.UpgradeCount) * 50 * AdventureData.Event_ShopDiscountsImprove / 100;
                // The button turns red when the player cannot afford the price, but it stays
                // clickable; OnConfirm checks the coins again when it charges.
                if (SingletonComponent<AdventureControl>.Instance.CheckCoin(CostCoin))
                {
                    ConfirmButton.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "Button_02");
                    desText.SetText(CostCoin + "[Icon_Coin]", Utils_Color.Black_Text);
                }
                else
                {
                    ConfirmButton.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "Button_03");
                    desText.SetText(CostCoin + "[Icon_Coin]", Utils_Color.Red_Text);
                }
            }
            else if(UseType == 2)
            {
                int CostCoin = ViewBase<TavernView>.Instance.GetRemoveMoney();
                if (SingletonComponent<AdventureControl>.Instance.CheckCoin(CostCoin))
                {
                    ConfirmButton.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "Button_02");
                    desText.SetText(CostCoin + "[Icon_Coin]", Utils_Color.Black_Text);
                }
                else
                {
                    ConfirmButton.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "Button_03");
                    desText.SetText(CostCoin + "[Icon_Coin]", Utils_Color.Red_Text);
                }
            }
            else
            {
                ConfirmButton.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "Button_02");
                desText.SetText(LocalizationManager.GetParam("UI_Text_Confirm"), Utils_Color.Black_Text);
            }


            Image icon = ConfirmButton.transform.Find("Icon").GetComponent<Image>();
            if (UseType == 1 ||UseType == 3 || UseType == 21)
            {
                icon.color=Utils_Color.White;
                icon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "Icon_UpgradeCard");
            }
            else if (UseType == 2 ||UseType == 4)
            {
                icon.color=Utils_Color.White;
                icon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "Icon_CutCard");
            }
            else
            {
                // Any use other than upgrade or removal shows no icon.
                icon.sprite = null;
                icon.color=Utils_Color.Empty;
            }
            ConfirmButton.gameObject.SetActive(true);
        }
        else
        {
            ConfirmButton.gameObject.SetActive(false);
        }
    }

    void OnSelectElenent(bool state, GameObject go)
    {
        if (state)
        {
            RectTransform goRect = go.GetComponent<RectTransform>();

            // Scrolls only when the picked card lies outside the scroll view; the -200 or -505
            // offset is picked by whether the card sits above or below the canvas centre.
            if (!Utils_Transform.IsFallInContent(goRect, this.transform.Find("BodyPanel/ScrollView").GetComponent<RectTransform>(), Vector2.zero))
            {
 

                if(Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), goRect).y > 0)
                {
                    contentTrans.anchoredPosition = new Vector3(contentTrans.anchoredPosition.x, -200 - goRect.localPosition.y);
                }
                else
                {
                    contentTrans.anchoredPosition = new Vector3(contentTrans.anchoredPosition.x, -505 - goRect.localPosition.y);
                }
                go.SendMessage("ShowTipDetail");
            }

        }
        else
        {
            TipView.OnUnselectElement(state, go);
        }
    }

    public void OnConfirm()
    {
        BattleCardModel model = null;
        // Applies the action to each selected card in turn; the paid cases reopen the browser from
        // inside their callbacks.
        for (int i = 0; i < selectGroup.selectedList.Count; i++)
        {
            CardView targetCard = selectGroup.selectedList[i].GetComponentInChildren<CardView>();

            model = targetCard.GetBattleCardModel();

            switch (UseType)
            {
                case 1:
                    // UseCoin both checks and spends, so the counter and the upgrade happen only
                    // after a successful payment.
                    if (SingletonComponent<AdventureControl>.Instance.UseCoin((1 + ShopView.UpgradeCount) * 50 * AdventureData.Event_ShopDiscountsImprove / 100))
                    {
                        ShopView.UpgradeCount ++;
                        Global.AdventureData.AddData("UpgradeCardCount", 1);
                        UpgradeOneCard(targetCard, () =>
                        {
                            // Only cards that can still be upgraded are offered again; the reopen
                            // goes through the first overload with the default Num of 1.
                            var cardlist = AdventureData.Cards.FindAll((x) =>
                            {
                                return x.Card.UpgradeCardID > 0;
                            });


                            ConfirmButton.gameObject.SetActive(false);

                            ClearBrowse();
                            // The short wait lets the cleared views go before Open rebuilds the
                            // grid.
                            StartCoroutine(Utils_Time.WaitTime(0.01f, () =>
                            {
                                this.Open(cardlist, 1);
                            }));
                        });
                    }
                    else
                    {
                        HeroStateView.Instance.TipNotEnoughCoin();
                    }


                    break;
                case 2:
                    // Only Hunt mode with an unlock item of type 1 can ask for confirmation; every
                    // other mode removes the card at once.
                    if(Global.Mode == GameMode.Hunt && Global.CurrentHuntConfig.UnlockItemType == 1)
                    {
                        bool removesUnlockItem = false;

                        var itemCard = CardDictionary.GetParam(Global.CurrentHuntConfig.UnlockItemID);

                        // Checks the selected card, so the prompt appears only when the item card or
                        // its upgrade is the one removed.
                        if (model.Card.ID == itemCard.ID || model.Card.ID == itemCard.UpgradeCardID)
                        {
                            removesUnlockItem = true;
                        }

                        if (removesUnlockItem)
                        {
                            // Removal happens only in the confirm branch; cancelling leaves the
                            // card and the coins untouched.
                            ViewBase<MessageView>.Instance.ConfirmOrCancelMessage(LocalizationManager.GetParam("UI_Text_HuntLoseItemTip"), "Confirm", "Cancel", () =>
                            {
                                TavernRemoveCard(targetCard);
                            });
                        }
                        else
                        {
                            TavernRemoveCard(targetCard);
                        }
                    }
                    else
                    {
                        TavernRemoveCard(targetCard);
                    }

                    break;
                case 3:
                    UpgradeOneCard(targetCard, () =>
                    {
                        CallBack.Invoke();
                        Close();
                    });
                    break;
                case 4:
                    if (Global.Mode == GameMode.Hunt && Global.CurrentHuntConfig.UnlockItemType == 1)
                    {
                        bool removesUnlockItem = false;

                        var itemCard = CardDictionary.GetParam(Global.CurrentHuntConfig.UnlockItemID);

                        // Same unlock-item check as for the tavern, but this removal costs nothing
                        // and ends through CallBack.
                        if (model.Card.ID == itemCard.ID || model.Card.ID == itemCard.UpgradeCardID)
                        {
                            removesUnlockItem = true;
                        }

                        if (removesUnlockItem)
                        {
                            ViewBase<MessageView>.Instance.ConfirmOrCancelMessage(LocalizationManager.GetParam("UI_Text_HuntLoseItemTip"), "Confirm", "Cancel", () =>
                            {
                                EventRemoveCard(targetCard);
                            });
                        }
                        else
                        {
                            EventRemoveCard(targetCard);
                        }
                    }
                    else
                    {
                        EventRemoveCard(targetCard);
                    }
                    break;
                case 5:
                    // Hands the move and the caller's callback to BattleDeckView, then closes
                    // without waiting for it.
                    ViewBase<BattleDeckView>.Instance.ChangeCardDeckState(model, null, targetState, CallBack);
                    Close();
                    break;
                case 11:
                    // Use 11 writes the temporary FreeAmmoTem field and use 12 writes FreeAmmo,
                    // both on the selected card's model.
                    model.FreeAmmoTem = freeAmmo;
                    Close();
                    break;
                case 12:
                    model.FreeAmmo = freeAmmo;
                    Close();
                    break;
                case 21:
                    UpgradeOneCard(targetCard, () =>
                    {
                        CallBack.Invoke();
                        Close();
                    });
                    break;
            }

        }

    }

    //升级卡牌
    public void UpgradeOneCard(CardView cv, UnityAction callBack)
    {

        // Removed first so a later ClearBrowse does not release this view to the pool while the
        // upgrade animation still has it.
        cardBrowseGBs.Remove(cv);

        var oldCard = cv.GetBattleCardModel();

        var newCard = CardDictionary.GetNewParam(oldCard.Card.UpgradeCardID);
        // The same BattleCardModel object gets its Card replaced, so every holder of that model
        // sees the upgrade; the replacement comes from the card's UpgradeCardID.
        oldCard.Card = newCard;

        cv.RefreshCard(oldCard);
        ViewBase<CommonAnimatorView>.Instance.UpGradeCard(cv, callBack);
    }


    void TavernRemoveCard(CardView selectCard)
    {
        // Coins are spent before anything else; if this fails nothing is changed and only the
        // not-enough-coin tip is shown.
        if (SingletonComponent<AdventureControl>.Instance.UseCoin(ViewBase<TavernView>.Instance.GetRemoveMoney()))
        {
            BattleCardModel model = selectCard.GetBattleCardModel();
            Global.AdventureData.AddData("RemoveCardCount",1);
            ConfirmButton.gameObject.SetActive(false);

            SingletonComponent<AdventureControl>.Instance.RemoveCard(model);

            // The reopened list leaves out cards carrying the CK_CannotRemove keyword; it is built
            // after RemoveCard, so the removed card is not in it.
            var cardlist_remove = AdventureData.Cards.FindAll((x) =>
            {
                return !x.Card.KeyWords.Contains("CK_CannotRemove");
            });

            TavernView.RemoveCount ++;

            cardBrowseGBs.Remove(selectCard);
            ViewBase<CommonAnimatorView>.Instance.RemoveCard(selectCard, () =>
            {
                // The tavern is refreshed before the browser is rebuilt with the same UseType.
                ViewBase<TavernView>.Instance.Refresh();

                ClearBrowse();
                StartCoroutine(Utils_Time.WaitTime(0.01f, () =>
                {
                    this.Open(cardlist_remove, UseType);
                }));
            });
        }
        else
        {
            HeroStateView.Instance.TipNotEnoughCoin();
        }
    }

    //事件删卡
    public void EventRemoveCard(CardView selectCard)
    {
        BattleCardModel model = selectCard.GetBattleCardModel();
        ConfirmButton.gameObject.SetActive(false);

        SingletonComponent<AdventureControl>.Instance.RemoveCard(model);


        cardBrowseGBs.Remove(selectCard);
        ViewBase<CommonAnimatorView>.Instance.RemoveCard(selectCard, () =>
        {
            // CallBack is optional here, unlike the upgrade uses, and the view always closes once
            // the removal animation ends.
            if(CallBack != null)
            {
                CallBack.Invoke();
            }
            Close();
        });
    }


    public void ClearBrowse()
    {
        // The list exists only after the first Open, so the null check covers a destroy that comes
        // before any open.
        if (cardBrowseGBs != null)
        {
            TipView.HideTip();
            // Iterates a copy, so the list is not changed while it is being walked, and clears it
            // afterwards.
            CardView[] cvList = cardBrowseGBs.ToArray();
            foreach (var cv in cvList)
            {
                SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cv.gameObject);
                Object.Destroy(cv.GetComponent<SelectComponent>());
            }
            cardBrowseGBs.Clear();
        }
        // Also removes any children still under the content, including views that were taken out
        // of the list earlier.
        Utils_Transform.DeleteAllChild(contentTrans);
    }


    public override void OnDestroy()
    {
        // Resets the flag that AddCardInBrowse set.
        Global.raycastUI = false;
        ClearBrowse();
        base.OnDestroy();
    }

}
