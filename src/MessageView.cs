/*
 * Drives one shared dialog view that shows several kinds of dialog: an offer of one card or relic,
 * a plain or timed text message, a one-button confirmation, a confirm-or-cancel prompt, and shop
 * purchase panels built from prefabs. Refresh caches the child parts and hides the confirm, skip,
 * prompt and message parts. Each Show and Buy method calls Open first and then turns on only the
 * parts it needs. The confirm button is shared across dialogs, so the methods that use it clear
 * its click listeners before adding their own. The static BuyItem picks a purchase path from the
 * item's Type, ID, Money and Gold, then either buys directly or opens a Buy panel whose button
 * listeners depend on unlock state, reputation, price and network status.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Passes itself as the type argument to ViewBase, and the static helpers below reach the live view
/// through MessageView.Instance, so every caller shares one dialog host.
/// </summary>
public class MessageView : ViewBase<MessageView>
{
    /// <summary>
    /// Skip button for card and relic offers; it is shown only when canSkip is true and is hidden
    /// again by Refresh.
    /// </summary>
    private Button Button_Skip;
    /// <summary>
    /// Shared confirm button, found as the child named Button; the card offer, the relic offer and
    /// ShowConfirmMessage each rebind and reposition it.
    /// </summary>
    private Button ConfirmButton;
    /// <summary>
    /// Holds the two-button prompt with its own Button_Confirm, Button_Cancel and Text children,
    /// separate from the shared ConfirmButton.
    /// </summary>
    private Transform ConfirmOrCancel;
    /// <summary>
    /// Localization key the confirm label shows once the selection is complete; ShowCard and
    /// ShowRelics set it, OnselectEnough(true) applies it, and OnselectEnough(false) falls back to
    /// UI_Text_Confirm.
    /// </summary>
    private string SelectedConfirmText = string.Empty;
    /// <summary>
    /// Panel whose Text child receives the body from ShowMessage and ShowConfirmMessage.
    /// </summary>
    private Transform MessagePanel;
    /// <summary>
    /// Children are found by exact name, so renaming MessagePanel, ConfirmOrCancel, Button_Skip or
    /// Button in the prefab makes Find return null and this method throw before base.Refresh runs.
    /// </summary>
    public override void Refresh()
    {
        MessagePanel = this.transform.Find("MessagePanel");
        ConfirmOrCancel = this.transform.Find("ConfirmOrCancel");
        Button_Skip = this.transform.Find("Button_Skip").GetComponent<Button>();
        ConfirmButton = this.transform.Find("Button").GetComponent<Button>();
        // Restores y -230, the spot the card and relic offers use; within this class only
        // ShowConfirmMessage moves the button elsewhere (to -170), and only this line moves it
        // back.
        ConfirmButton.transform.localPosition = new Vector3(0, -230, 0);
        ConfirmButton.gameObject.SetActive(false);
        Button_Skip.gameObject.SetActive(false);
        ConfirmOrCancel.gameObject.SetActive(false);
        MessagePanel.gameObject.SetActive(false);
        // Runs after all four parts are hidden, so the base class sees the view in its default
        // hidden state.
        base.Refresh();
    }

    /// <summary>
    /// Offers one card: builds its view under this dialog and wraps it in a one-element
    /// SelectGroup. Confirm adds the card through AdventureControl.AddCard, then runs Onfinish and
    /// closes. Skip appears only when canSkip is true; it runs Onfinish and closes without adding
    /// the card. The str key replaces the confirm label once the group reports enough selected.
    /// </summary>
    public void ShowCard(Card card, string str = "UI_Text_Confirm", bool canSkip = false, UnityEngine.Events.UnityAction Onfinish = null)
    {
        Open();
        // A fresh SelectGroup component is added to this GameObject on every call.
        SelectGroup selectgroup = this.gameObject.AddComponent<SelectGroup>();
        // The same bcm instance is captured by the confirm handler below, so the card added is the
        // one on screen, created in BattleCardState.DECK.
        BattleCardModel bcm = new BattleCardModel(card, BattleCardState.DECK);
        CardView cv = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(bcm, new Vector3(0, 0, 0), Vector3.one, this.transform);
        cv.GetComponent<TipViewHelper>().Init(GameFlow.Shop, 1, card, null);
        // OnselectEnough is handed in as the group's completion callback, and that callback
        // switches the confirm button between its idle and ready looks. TipView.OnUnselectElement
        // is passed as the unselect handler.
        selectgroup.InitCompent(1, 1, TipView.OnUnselectElement, OnselectEnough);
        SelectComponent item = cv.gameObject.AddComponent<SelectComponent>();
        selectgroup.AddElement(item);
        // Plain assignment replaces any earlier handler, and += then appends ChangeState, so a
        // selection first updates the card view and then the component's own state.
        item.OnSelected = cv.OnSelected;
        item.OnSelected += item.ChangeState;
        // Stored here so that a later OnselectEnough(true) from the group shows the caller's key
        // instead of the default.
        SelectedConfirmText = str;
        if (canSkip)
        {
            Button_Skip.gameObject.SetActive(true);
            // Clears skip listeners added in code by an earlier offer, so that offer's old
            // Onfinish cannot also run.
            Button_Skip.onClick.RemoveAllListeners();
            Button_Skip.onClick.AddListener(() =>
            {
                if (Onfinish != null)
                    Onfinish();
                this.Close();
            });
        }
        // Clears the handler left by the previous dialog that used this shared button, for example
        // a ShowConfirmMessage callback.
        ConfirmButton.onClick.RemoveAllListeners();
        ConfirmButton.gameObject.SetActive(true);
        ConfirmButton.onClick.AddListener(() =>
        {
            // Onfinish runs only after AddCard returns and before Close.
            SingletonComponent<AdventureControl>.Instance.AddCard(bcm, null);
            if (Onfinish != null)
                Onfinish();
            this.Close();
        });
        // Starts the button idle (scale 1, disabled, default label) until the group calls back
        // with true.
        OnselectEnough(false);
        // When EventView is initialized, the backdrop Image is hidden and this view is reparented
        // under EventView, so the offer sits inside the event screen; setting parent directly
        // keeps the current world position.
        if (EventView.isInit)
        {
            this.transform.Find("Image").gameObject.SetActive(false);
            this.transform.parent = EventView.Instance.transform;
        }
    }

    /// <summary>
    /// Same offer flow as ShowCard, but for a relic. Confirm passes Onfinish to AddRelics as both
    /// of its callbacks and closes right after AddRelics returns, so when Onfinish runs is decided
    /// by AddRelics rather than here. Skip runs Onfinish itself and closes.
    /// </summary>
    public void ShowRelics(Relics relics, string str = "UI_Text_Confirm", bool canSkip = false, UnityEngine.Events.UnityAction Onfinish = null)
    {
        Open();
        GameObject relicsGo = SingletonComponent<PrefabManager>.Instance.GetItemSetRelics(new Vector3(0, 0, 0), Vector3.one, this.transform);
        // RelicsView is added here and not taken from the prefab; it must exist before OnSelected
        // is read from it below.
        relicsGo.AddComponent<RelicsView>().SetRelices(relics);
        relicsGo.GetComponent<TipViewHelper>().Init(GameFlow.Shop, 2, null, relics);
        SelectGroup selectgroup = this.gameObject.AddComponent<SelectGroup>();
        selectgroup.InitCompent(1, 1, TipView.OnUnselectElement, OnselectEnough);
        SelectComponent item = relicsGo.gameObject.AddComponent<SelectComponent>();
        selectgroup.AddElement(item);
        // Same handler chain as the card offer: the relic view reacts first, then the component's
        // ChangeState.
        item.OnSelected = relicsGo.GetComponent<RelicsView>().OnSelected;
        item.OnSelected += item.ChangeState;
        SelectedConfirmText = str;
        if (canSkip)
        {
            Button_Skip.gameObject.SetActive(true);
            Button_Skip.onClick.RemoveAllListeners();
            Button_Skip.onClick.AddListener(() =>
            {
                if (Onfinish != null)
                    Onfinish();
                this.Close();
            });
        }
        ConfirmButton.gameObject.SetActive(true);
        ConfirmButton.onClick.RemoveAllListeners();
        ConfirmButton.onClick.AddListener(() =>
        {
            // Nothing here calls Onfinish directly; it reaches the caller only through AddRelics.
            SingletonComponent<AdventureControl>.Instance.AddRelics(relics, Onfinish, Onfinish);
            this.Close();
        });
        OnselectEnough(false);
        // Same embedding into EventView as the card offer: the backdrop is hidden and the view is
        // reparented under the event screen.
        if (EventView.isInit)
        {
            this.transform.Find("Image").gameObject.SetActive(false);
            this.transform.parent = EventView.Instance.transform;
        }
    }

    /// <summary>
    /// Switches the shared confirm button between ready and idle. With true it grows to scale 1.1,
    /// becomes clickable, turns white and shows the SelectedConfirmText key in black. With false it
    /// goes back to scale 1, is disabled, takes Utils_Color.Empty and shows UI_Text_Confirm in
    /// white. A disabled Button component does not fire onClick even while the object is visible.
    /// </summary>
    public void OnselectEnough(bool state)
    {
        // Looked up on every call, so the button's Text child must carry a LocalizationListener.
        LocalizationListener confirmLabel = ConfirmButton.transform.Find("Text").GetComponent<LocalizationListener>();
        if (state)
        {
            ConfirmButton.transform.localScale = Vector3.one * 1.1f;
            ConfirmButton.enabled = true;
            ConfirmButton.GetComponent<Image>().color = Utils_Color.White;
            confirmLabel.Key = SelectedConfirmText;
            confirmLabel.SetColor(Utils_Color.Black_Text);
        }
        else
        {
            ConfirmButton.transform.localScale = Vector3.one;
            ConfirmButton.enabled = false;
            ConfirmButton.GetComponent<Image>().color = Utils_Color.Empty;
            confirmLabel.Key = "UI_Text_Confirm";
            confirmLabel.SetColor(Utils_Color.White);
        }
    }

    /// <summary>
    /// Writes body into the message panel. time is in seconds because Invoke takes seconds: with 3,
    /// Close runs about three seconds later. With 0, nothing here closes the view.
    /// </summary>
    public void ShowMessage(string body, uint time)
    {
        Open();
        MessagePanel.gameObject.SetActive(true);
        var text = MessagePanel.Find("Text").GetComponent<Text>();
        text.text = body;
        // Invoke finds Close by its string name, so renaming Close would break this timer without
        // a compile error.
        if (time > 0)
            Invoke("Close", time);
    }

    /// <summary>
    /// Message with the shared confirm button moved up to y -170 under the text. A click closes
    /// first and then runs CallBack. If time is above 0, the view also closes by timer, and in that
    /// case CallBack is not run.
    /// </summary>
    public void ShowConfirmMessage(string body, uint time = 0, UnityEngine.Events.UnityAction CallBack = null)
    {
        Open();
        MessagePanel.gameObject.SetActive(true);
        var text = MessagePanel.Find("Text").GetComponent<Text>();
        text.text = body;
        ConfirmButton.gameObject.SetActive(true);
        ConfirmButton.transform.localPosition = new Vector3(0, -170, 0);
        // Clears the handler from whichever card, relic or message dialog last bound this shared
        // button.
        ConfirmButton.onClick.RemoveAllListeners();
        ConfirmButton.onClick.AddListener(() =>
        {
            Close();
            if (CallBack != null)
                CallBack();
        });
        // The timer and the button both call Close, so whichever comes first ends the dialog.
        if (time > 0)
            Invoke("Close", time);
    }
    /// <summary>
    /// Two-button prompt: body goes into the Text child, and the button captions are set through
    /// TextControl on each button object. On each button the caller's event is added before Close,
    /// so it runs while the dialog is still open. A null ConfirmEvent or CancelEvent leaves only
    /// Close on that button.
    /// </summary>
    public void ConfirmOrCancelMessage(string body, string confirmText, string cancelText, UnityEngine.Events.UnityAction ConfirmEvent, UnityEngine.Events.UnityAction CancelEvent = null)
    {
        Open();
        ConfirmOrCancel.gameObject.SetActive(true);
        var confirm = ConfirmOrCancel.Find("Button_Confirm").GetComponent<Button>();
        var cancel = ConfirmOrCancel.Find("Button_Cancel").GetComponent<Button>();
        var text = ConfirmOrCancel.Find("Text").GetComponent<Text>();
        text.text = body;
        var confirmButtonText = ConfirmOrCancel.Find("Button_Confirm").GetComponent<TextControl>();
        var cancelButtonText = ConfirmOrCancel.Find("Button_Cancel").GetComponent<TextControl>();
        confirmButtonText.SetText(confirmText);
        cancelButtonText.SetText(cancelText);
        // Both Button components are reused by every prompt, so their listeners are cleared first
        // to keep earlier prompts' events from firing.
        confirm.onClick.RemoveAllListeners();
        cancel.onClick.RemoveAllListeners();
        if (ConfirmEvent != null)
            confirm.onClick.AddListener(ConfirmEvent);
        confirm.onClick.AddListener(Close);
        if (CancelEvent != null)
            cancel.onClick.AddListener(CancelEvent);
        cancel.onClick.AddListener(Close);
    }
    /// <summary>
    /// Static helper bound as a click listener when the store price lookup returns
    /// UI_Text_NoNetWork; it shows the localized UI_Text_CheckNetwork text with no timer and no
    /// callback.
    /// </summary>
    public static void ShowCheckNetwork()
    {
        MessageView.Instance.ShowConfirmMessage(LocalizationManager.GetParam("UI_Text_CheckNetwork"), 0, null);
    }
    /// <summary>
    /// Picks a purchase path, checked in this order. Type 2 with ID 1006 buys by money at once;
    /// other Type 2 items open BuyHero. Type 3 opens BuyPackage, Type 4 opens BuyUpgrade, and Type
    /// 6 buys with gold at once if affordable. Any other type with Money above 0 buys by money. The
    /// rest ask for confirmation and then buy with gold. Type wins over price, so a Type 3 item
    /// with Money above 0 still goes to BuyPackage. ConfirmEvent is forwarded to whichever path
    /// runs.
    /// </summary>
    public static void BuyItem(MainShopItemInfo itemInfo, UnityEngine.Events.UnityAction ConfirmEvent = null)
    {
        // Sends the TryToBuy event with the item ID through SDKHelper before any check, so it
        // fires even when the purchase is then refused for lack of gold.
        SDKHelper.Instance.Event("TryToBuy", itemInfo.ID.ToString());
        if (itemInfo.Type == 2)
        {
            if (itemInfo.ID == 1006)
            {
                SDKHelper.Instance.BuyItemByMoney(itemInfo, ConfirmEvent);
            }
            else
            {
                MessageView.Instance.BuyHero(itemInfo, ConfirmEvent, null);
            }
        }
        else
        if (itemInfo.Type == 3)
        {
            MessageView.Instance.BuyPackage(itemInfo, ConfirmEvent, null);
        }
        else if (itemInfo.Type == 4)
        {
            MessageView.Instance.BuyUpgrade(itemInfo, ConfirmEvent, null);
        }
        else if (itemInfo.Type == 6)
        {
            // Type 6 skips the prompt: with Gold 100 and a price of 100 it buys at once, while
            // with Gold 99 it only shows the not-enough-gold notice.
            if (Global.Gold >= itemInfo.Gold)
            {
                GameManager.BuyItembyGold(itemInfo, ConfirmEvent);
            }
            else
            {
                PlayerStateView.Instance.NotEnoughGold();
            }
        }
        else if (itemInfo.Money > 0)
        {
            SDKHelper.Instance.BuyItemByMoney(itemInfo, ConfirmEvent);
        }
        else
        {
            // Affordability is checked when the prompt opens, not when Buy is clicked. The prompt
            // reads the localized UI_Text_Buy, a space, then the localized item name.
            if (Global.Gold >= itemInfo.Gold)
            {
                MessageView.Instance.ConfirmOrCancelMessage(LocalizationManager.GetParam("UI_Text_Buy") + " " + LocalizationManager.GetParam(itemInfo.Name), LocalizationManager.GetParam("UI_Text_Buy"), LocalizationManager.GetParam("UI_Text_Cancel"),
                    () =>
                    {
                        GameManager.BuyItembyGold(itemInfo, ConfirmEvent);
                    }, null);
            }
            else
            {
                PlayerStateView.Instance.NotEnoughGold();
            }
        }
    }
    /// <summary>
    /// Builds the upgrade panel from a prefab under this view and wires its buy button. Order of
    /// checks: an UnlockDatas value of 1 hides both lock and buy. Otherwise an unmet reputation
    /// requirement keeps the lock and makes buy show a notice. Otherwise Money above 0 sells
    /// through the store, Gold above 0 sells for gold if affordable, and anything else is free
    /// through GameManager.BuyItem. The backdrop and the close button both close the view.
    /// </summary>
    private void BuyUpgrade(MainShopItemInfo itemInfo, UnityEngine.Events.UnityAction ConfirmEvent, UnityEngine.Events.UnityAction CancelEvent)
    {
        Open();
        // A new holder is instantiated on every call, and the listeners below are attached to that
        // fresh instance.
        GameObject holder = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/Message_BuyUpgrade", Vector3.zero, Vector3.one, this.transform);
        holder.GetComponent<Button>().onClick.AddListener(Close);
        // Stretches the holder's root Image to the full screen size, so a click outside the panel
        // lands on it and closes the view.
        holder.GetComponent<Image>().rectTransform.sizeDelta = Global.ScreenRealSize;
        Text Lock = holder.transform.Find("Lock/Text").GetComponent<Text>();
        LocalizationListener text_name = holder.transform.Find("Text_Name").GetComponent<LocalizationListener>();
        LocalizationListener text_des = holder.transform.Find("Text").GetComponent<LocalizationListener>();
        Button button_buy = holder.transform.Find("Button_Buy").GetComponent<Button>();
        LocalizationListener text_buy = holder.transform.Find("Button_Buy/Text").GetComponent<LocalizationListener>();
        Button button_close = holder.transform.Find("Button_Close").GetComponent<Button>();
        Image imagepackage = holder.transform.Find("ItemImage").GetComponent<Image>();
        text_name.Key = itemInfo.Name;
        text_des.Key = itemInfo.Des;
        // The label starts as the gold amount; the money branch below overwrites it with the store
        // price string.
        text_buy.Key = itemInfo.Gold.ToString();
        imagepackage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("shop", itemInfo.SpriteName);
        button_close.onClick.AddListener(Close);
        if (CancelEvent != null)
            button_close.onClick.AddListener(CancelEvent);
        GameObject Lock_go = holder.transform.Find("Lock").gameObject;
        // The key is "Shop_" plus the item ID, so ID 12 reads Shop_12. A value of 1 hides both the
        // lock and the buy button, leaving only close.
        if (Global.UnlockDatas.GetValue("Shop_" + itemInfo.ID) == 1)
        {
            Lock_go.gameObject.SetActive(false);
            button_buy.gameObject.SetActive(false);
        }
        else
        {
            // Both conditions are needed: with UnlockRepute 0 reputation never blocks. With
            // UnlockRepute 50 and Repute 30, the lock shows 50 and buy only calls NotEnoughRepute.
            if (Global.Repute < itemInfo.UnlockRepute && itemInfo.UnlockRepute > 0)
            {
                Lock.text = itemInfo.UnlockRepute.ToString();
                button_buy.onClick.AddListener(PlayerStateView.Instance.NotEnoughRepute);
            }
            else
            {
                Lock_go.SetActive(false);
                // Money takes precedence over Gold: an item with both is sold through SDKHelper
                // and never for gold.
                if (itemInfo.Money > 0)
                {
                    text_buy.Key = itemInfo.Gold.ToString();
                    // The label is moved and widened and the Image child next to it is hidden, to
                    // make room for a store price string instead of a number.
                    text_buy.GetComponent<RectTransform>().localPosition = new Vector3(-55, 10, 0);
                    text_buy.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 116);
                    button_buy.transform.Find("Image").gameObject.SetActive(false);
                    // The price is fetched twice. If it equals the UI_Text_NoNetWork key, the
                    // label shows that key, the button's listeners are cleared and
                    // ShowCheckNetwork becomes the first listener; listeners added after it still
                    // run in order.
                    text_buy.Key = SDKHelper.Instance.GetItemPrice(itemInfo);
                    if ("UI_Text_NoNetWork" == SDKHelper.Instance.GetItemPrice(itemInfo))
                    {
                        button_buy.onClick.RemoveAllListeners();
                        button_buy.onClick.AddListener(ShowCheckNetwork);
                    }
                    if (Global.Repute < itemInfo.UnlockRepute && itemInfo.UnlockRepute > 0)
                    {
                        button_buy.onClick.AddListener(PlayerStateView.Instance.NotEnoughRepute);
                    }
                    else
                    {
                        // Listeners fire in the order added, so the store purchase starts before
                        // the panel closes.
                        button_buy.onClick.AddListener(delegate
                        {
                            SDKHelper.Instance.BuyItemByMoney(itemInfo, ConfirmEvent);
                        });
                        button_buy.onClick.AddListener(Close);
                    }
                }
                else
                {
                    // Gold branch: affordability uses Global.Gold at the moment the panel opens.
                    // For example, Gold 40 against a price of 60 binds NotEnoughGold for as long
                    // as this panel is open, even if gold changes meanwhile.
                    if (itemInfo.Gold > 0)
                    {
                        text_buy.Key = itemInfo.Gold.ToString();
                        if (Global.Repute < itemInfo.UnlockRepute && itemInfo.UnlockRepute > 0)
                        {
                            Lock.text = itemInfo.UnlockRepute.ToString();
                            button_buy.onClick.AddListener(PlayerStateView.Instance.NotEnoughRepute);
                        }
                        else
                        if (Global.Gold >= itemInfo.Gold)
                        {
                            button_buy.onClick.AddListener(delegate
                            {
                                GameManager.BuyItembyGold(itemInfo, ConfirmEvent);
                            });
                            button_buy.onClick.AddListener(Close);
                        }
                        else
                        {
                            button_buy.onClick.AddListener(PlayerStateView.Instance.NotEnoughGold);
                        }
                    }
                    else
                    {
                        // Both Money and Gold are 0 or less: the label switches to the
                        // UI_Text_GetFree key and buy calls GameManager.BuyItem with no price
                        // check.
                        text_buy.Key = "UI_Text_GetFree";
                        button_buy.onClick.AddListener(delegate
                        {
                            GameManager.BuyItem(itemInfo, ConfirmEvent);
                        });
                        button_buy.onClick.AddListener(Close);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Same decision flow as BuyUpgrade on the Message_BuyHero prefab, without a name label. The
    /// sprite comes from ItemID rather than SpriteName: ItemID 3 loads ShopBuy_Hero_3 from the shop
    /// bundle, and SetNativeSize then sizes the image to that sprite.
    /// </summary>
    private void BuyHero(MainShopItemInfo itemInfo, UnityEngine.Events.UnityAction ConfirmEvent, UnityEngine.Events.UnityAction CancelEvent)
    {
        Open();
        GameObject holder = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/Message_BuyHero", Vector3.zero, Vector3.one, this.transform);
        // The holder's root is a full-screen button, so a click outside the panel closes the view.
        holder.GetComponent<Button>().onClick.AddListener(Close);
        holder.GetComponent<Image>().rectTransform.sizeDelta = Global.ScreenRealSize;
        Text Lock = holder.transform.Find("Lock/Text").GetComponent<Text>();
        LocalizationListener text_des = holder.transform.Find("Text").GetComponent<LocalizationListener>();
        LocalizationListener text_buy = holder.transform.Find("Button_Buy/Text").GetComponent<LocalizationListener>();
        Button button_buy = holder.transform.Find("Button_Buy").GetComponent<Button>();
        Button button_close = holder.transform.Find("Button_Close").GetComponent<Button>();
        Image imagepackage = holder.transform.Find("ItemImage").GetComponent<Image>();
        text_des.Key =  itemInfo.Des;
        text_buy.Key = itemInfo.Gold.ToString();
        imagepackage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("shop", "ShopBuy_Hero_" + itemInfo.ItemID);
        imagepackage.SetNativeSize();
        button_close.onClick.AddListener(Close);
        if (CancelEvent != null)
            button_close.onClick.AddListener(CancelEvent);
        GameObject Lock_go = holder.transform.Find("Lock").gameObject;
        // An UnlockDatas value of 1 for Shop_ plus the ID leaves only the close button.
        if (Global.UnlockDatas.GetValue("Shop_" + itemInfo.ID) == 1)
        {
            Lock_go.gameObject.SetActive(false);
            button_buy.gameObject.SetActive(false);
        }
        else
        {
            if (Global.Repute < itemInfo.UnlockRepute && itemInfo.UnlockRepute > 0)
            {
                Lock.text = itemInfo.UnlockRepute.ToString();
                button_buy.onClick.AddListener(PlayerStateView.Instance.NotEnoughRepute);
            }
            else
            {
                Lock_go.SetActive(false);
                // Store price path: the label shows the price text from SDKHelper, and a missing
                // network swaps the first listener for ShowCheckNetwork.
                if (itemInfo.Money > 0)
                {
                    text_buy.Key = itemInfo.Gold.ToString();
                    text_buy.GetComponent<RectTransform>().localPosition = new Vector3(-55, 10, 0);
                    text_buy.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 116);
                    button_buy.transform.Find("Image").gameObject.SetActive(false);
                    text_buy.Key = SDKHelper.Instance.GetItemPrice(itemInfo);
                    if ("UI_Text_NoNetWork" == SDKHelper.Instance.GetItemPrice(itemInfo))
                    {
                        button_buy.onClick.RemoveAllListeners();
                        button_buy.onClick.AddListener(ShowCheckNetwork);
                    }
                    if (Global.Repute < itemInfo.UnlockRepute && itemInfo.UnlockRepute > 0)
                    {
                        button_buy.onClick.AddListener(PlayerStateView.Instance.NotEnoughRepute);
                    }
                    else
                    {
                        button_buy.onClick.AddListener(delegate
                        {
                            SDKHelper.Instance.BuyItemByMoney(itemInfo, ConfirmEvent);
                        });
                        button_buy.onClick.AddListener(Close);
                    }
                }
                else
                {
                    if (itemInfo.Gold > 0)
                    {
                        text_buy.Key = itemInfo.Gold.ToString();
                        if (Global.Repute < itemInfo.UnlockRepute && itemInfo.UnlockRepute > 0)
                        {
                            Lock.text = itemInfo.UnlockRepute.ToString();
                            button_buy.onClick.AddListener(PlayerStateView.Instance.NotEnoughRepute);
                        }
                        else
                        if (Global.Gold >= itemInfo.Gold)
                        {
                            button_buy.onClick.AddListener(delegate
                            {
                                GameManager.BuyItembyGold(itemInfo, ConfirmEvent);
                            });
                            button_buy.onClick.AddListener(Close);
                        }
                        else
                        {
                            button_buy.onClick.AddListener(PlayerStateView.Instance.NotEnoughGold);
                        }
                    }
                    else
                    {
                        text_buy.Key = "UI_Text_GetFree";
                        button_buy.onClick.AddListener(delegate
                        {
                            GameManager.BuyItem(itemInfo, ConfirmEvent);
                        });
                        button_buy.onClick.AddListener(Close);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Same decision flow as BuyHero on the Message_BuyHeroSkin prefab; the sprite comes from
    /// SpriteName and is sized to its native size.
    /// </summary>
    private void BuySkin(MainShopItemInfo itemInfo, UnityEngine.Events.UnityAction ConfirmEvent, UnityEngine.Events.UnityAction CancelEvent)
    {
        Open();
        GameObject holder = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/Message_BuyHeroSkin", Vector3.zero, Vector3.one, this.transform);
        holder.GetComponent<Button>().onClick.AddListener(Close);
        holder.GetComponent<Image>().rectTransform.sizeDelta = Global.ScreenRealSize;
        Text Lock = holder.transform.Find("Lock/Text").GetComponent<Text>();
        LocalizationListener text_des = holder.transform.Find("Text").GetComponent<LocalizationListener>();
        LocalizationListener text_buy = holder.transform.Find("Button_Buy/Text").GetComponent<LocalizationListener>();
        Button button_buy = holder.transform.Find("Button_Buy").GetComponent<Button>();
        Button button_close = holder.transform.Find("Button_Close").GetComponent<Button>();
        Image imagepackage = holder.transform.Find("ItemImage").GetComponent<Image>();
        text_des.Key = itemInfo.Des;
        text_buy.Key = itemInfo.Gold.ToString();
        imagepackage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("shop", itemInfo.SpriteName);
        imagepackage.SetNativeSize();
        button_close.onClick.AddListener(Close);
        if (CancelEvent != null)
            button_close.onClick.AddListener(CancelEvent);
        GameObject Lock_go = holder.transform.Find("Lock").gameObject;
        // An UnlockDatas value of 1 hides both the lock and the buy button.
        if (Global.UnlockDatas.GetValue("Shop_" + itemInfo.ID) == 1)
        {
            Lock_go.gameObject.SetActive(false);
            button_buy.gameObject.SetActive(false);
        }
        else
        {
            if (Global.Repute < itemInfo.UnlockRepute && itemInfo.UnlockRepute > 0)
            {
                Lock.text = itemInfo.UnlockRepute.ToString();
                button_buy.onClick.AddListener(PlayerStateView.Instance.NotEnoughRepute);
            }
            else
            {
                Lock_go.SetActive(false);
                // Money above 0 is sold through SDKHelper at the store price, taking precedence
                // over any gold price.
                if (itemInfo.Money > 0)
                {
                    text_buy.Key = itemInfo.Gold.ToString();
                    text_buy.GetComponent<RectTransform>().localPosition = new Vector3(-55, 10, 0);
                    text_buy.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 116);
                    button_buy.transform.Find("Image").gameObject.SetActive(false);
                    text_buy.Key = SDKHelper.Instance.GetItemPrice(itemInfo);
                    if ("UI_Text_NoNetWork" == SDKHelper.Instance.GetItemPrice(itemInfo))
                    {
                        button_buy.onClick.RemoveAllListeners();
                        button_buy.onClick.AddListener(ShowCheckNetwork);
                    }
                    if (Global.Repute < itemInfo.UnlockRepute && itemInfo.UnlockRepute > 0)
                    {
                        button_buy.onClick.AddListener(PlayerStateView.Instance.NotEnoughRepute);
                    }
                    else
                    {
                        button_buy.onClick.AddListener(delegate
                        {
                            SDKHelper.Instance.BuyItemByMoney(itemInfo, ConfirmEvent);
                        });
                        button_buy.onClick.AddListener(Close);
                    }
                }
                else
                {
                    if (itemInfo.Gold > 0)
                    {
                        text_buy.Key = itemInfo.Gold.ToString();
                        if (Global.Repute < itemInfo.UnlockRepute && itemInfo.UnlockRepute > 0)
                        {
                            Lock.text = itemInfo.UnlockRepute.ToString();
                            button_buy.onClick.AddListener(PlayerStateView.Instance.NotEnoughRepute);
                        }
                        else
                        if (Global.Gold >= itemInfo.Gold)
                        {
                            button_buy.onClick.AddListener(delegate
                            {
                                GameManager.BuyItembyGold(itemInfo, ConfirmEvent);
                            });
                            button_buy.onClick.AddListener(Close);
                        }
                        else
                        {
                            button_buy.onClick.AddListener(PlayerStateView.Instance.NotEnoughGold);
                        }
                    }
                    else
                    {
                        text_buy.Key = "UI_Text_GetFree";
                        button_buy.onClick.AddListener(delegate
                        {
                            GameManager.BuyItem(itemInfo, ConfirmEvent);
                        });
                        button_buy.onClick.AddListener(Close);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Same purchase flow as BuyUpgrade on the Message_Package prefab, with three additions: a
    /// detail button that opens PackageView's reward panel, a second sprite for that detail, and a
    /// ConfirmEvent extended so that a purchase also opens the package through PackageGetView.
    /// </summary>
    private void BuyPackage(MainShopItemInfo itemInfo, UnityEngine.Events.UnityAction ConfirmEvent, UnityEngine.Events.UnityAction CancelEvent)
    {
        Open();
        GameObject holder = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/Message_Package", Vector3.zero, Vector3.one, this.transform);
        holder.GetComponent<Button>().onClick.AddListener(Close);
        holder.GetComponent<Image>().rectTransform.sizeDelta = Global.ScreenRealSize;
        Text Lock = holder.transform.Find("Lock/Text").GetComponent<Text>();
        LocalizationListener text_des = holder.transform.Find("Text").GetComponent<LocalizationListener>();
        LocalizationListener text_buy = holder.transform.Find("Button_Buy/Text").GetComponent<LocalizationListener>();
        Button button_buy = holder.transform.Find("Button_Buy").GetComponent<Button>();
        Button button_close = holder.transform.Find("Button_Close").GetComponent<Button>();
        Button button_detal = holder.transform.Find("Button_Detal").GetComponent<Button>();
        Image imagepackage = holder.transform.Find("ItemImage").GetComponent<Image>();
        Image detal_imagepackage = holder.transform.Find("Image_PackageDetal").GetComponent<Image>();
        text_des.Key = itemInfo.Des;
        text_buy.Key = itemInfo.Gold.ToString();
        imagepackage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("shop", itemInfo.SpriteName);
        // The detail sprite name is SpriteName with _Detal appended, so Pack_A loads Pack_A_Detal
        // from the shop bundle.
        detal_imagepackage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("shop", itemInfo.SpriteName + "_Detal");
        // The buy delegates below read ConfirmEvent when clicked, and it is extended before any of
        // them are built. Any purchase call that invokes it runs the caller's event first and
        // OpenPackage second. A null ConfirmEvent becomes just OpenPackage.
        ConfirmEvent += delegate
        {
            PackageGetView.Instance.OpenPackage(itemInfo);
        };
        button_close.onClick.AddListener(Close);
        // The detail button has no Close listener, so the package panel stays open behind the
        // reward panel.
        button_detal.onClick.AddListener(delegate
        {
            PackageView.Instance.ShowRewardPanel(itemInfo);
        });
        if (CancelEvent != null)
            button_close.onClick.AddListener(CancelEvent);
        GameObject Lock_go = holder.transform.Find("Lock").gameObject;
        if (Global.UnlockDatas.GetValue("Shop_" + itemInfo.ID) == 1)
        {
            Lock_go.gameObject.SetActive(false);
            button_buy.gameObject.SetActive(false);
        }
        else
        {
            // The lock text is filled before the reputation check, so it already shows
            // UnlockRepute even on paths that then hide the lock.
            Lock.text = itemInfo.UnlockRepute.ToString();
            if (Global.Repute < itemInfo.UnlockRepute && itemInfo.UnlockRepute > 0)
            {
                Lock.text = itemInfo.UnlockRepute.ToString();
                button_buy.onClick.AddListener(PlayerStateView.Instance.NotEnoughRepute);
            }
            else
            {
                Lock_go.gameObject.SetActive(false);
                // From here on the listeners depend on price and network, the same as in
                // BuyUpgrade.
                if (itemInfo.Money > 0)
                {
                    text_buy.Key = itemInfo.Gold.ToString();
                    text_buy.GetComponent<RectTransform>().localPosition = new Vector3(-55, 10, 0);
                    text_buy.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 116);
                    button_buy.transform.Find("Image").gameObject.SetActive(false);
                    text_buy.Key = SDKHelper.Instance.GetItemPrice(itemInfo);
                    if ("UI_Text_NoNetWork" == SDKHelper.Instance.GetItemPrice(itemInfo))
                    {
                        button_buy.onClick.RemoveAllListeners();
                        button_buy.onClick.AddListener(ShowCheckNetwork);
                    }
                    if (Global.Repute < itemInfo.UnlockRepute && itemInfo.UnlockRepute > 0)
                    {
                        button_buy.onClick.AddListener(PlayerStateView.Instance.NotEnoughRepute);
                    }
                    else
                    {
                        button_buy.onClick.AddListener(delegate
                        {
                            SDKHelper.Instance.BuyItemByMoney(itemInfo, ConfirmEvent);
                        });
                        button_buy.onClick.AddListener(Close);
                    }
                }
                else
                {
                    if (itemInfo.Gold > 0)
                    {
                        text_buy.Key = itemInfo.Gold.ToString();
                        if (Global.Repute < itemInfo.UnlockRepute && itemInfo.UnlockRepute > 0)
                        {
                            Lock.text = itemInfo.UnlockRepute.ToString();
                            button_buy.onClick.AddListener(PlayerStateView.Instance.NotEnoughRepute);
                        }
                        else
                        if (Global.Gold >= itemInfo.Gold)
                        {
                            // Gold purchase runs before Close, and its ConfirmEvent now includes
                            // opening the package.
                            button_buy.onClick.AddListener(delegate
                            {
                                GameManager.BuyItembyGold(itemInfo, ConfirmEvent);
                            });
                            button_buy.onClick.AddListener(Close);
                        }
                        else
                        {
                            button_buy.onClick.AddListener(PlayerStateView.Instance.NotEnoughGold);
                        }
                    }
                    else
                    {
                        // A free package is taken through GameManager.BuyItem, again with the
                        // extended ConfirmEvent.
                        text_buy.Key = "UI_Text_GetFree";
                        button_buy.onClick.AddListener(delegate
                        {
                            GameManager.BuyItem(itemInfo, ConfirmEvent);
                        });
                        button_buy.onClick.AddListener(Close);
                    }
                }
            }
        }
    }
}
