/*
 * Builds and runs a hero selection screen: on its first Refresh it makes one icon element per
 * entry in HeroDictionary, and picking an icon resolves a skin and fills a scrollable info panel
 * with ability, cards and skins sections. UpdateInfo rebuilds that panel's contents, sizes it from
 * fixed title, spacing and attribute heights plus measured section heights, and sets up the buy
 * button for a locked hero. The same height sums drive JumpToPart for the three tab buttons and
 * OnValueChange for tab highlighting. The chosen skin is shared through Global.CurrentSelectSkin
 * and the LastSkin keys in Global.SingleDatas. Card views come from PrefabManager's pool and go
 * back through ReleaseCard, both on rebuild and on Close.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Child lookups happen inside Refresh, so the component fields below stay null until Refresh has
/// run its first-time block.
/// </summary>
public class HeroSelectView : ViewBase<HeroSelectView>
{
    private SelectGroup HeroContent;
    private Text unlockConditionText;
    private LocalizationListener HeroNameText;
    private SpriteRenderer HeroImage;

    private Button ShopBtn;
    private Button BackBtn;
    private Button BuyHeroBtn;
    private Text BuyHeroBtnText;

    private RectTransform InfoPanelViewContent;
    private RectTransform InfoPanelContent;
    private Text healthText;
    private Text coinText;
    private LocalizationListener AblityDesText, AblityTittleText;
    /// <summary>
    /// Width given to the ability block, the cards container and the total content width
    /// calculation's sections.
    /// </summary>
    private int baseWidth = 760;
    private Transform AmmoContent;
    private RectTransform CardsContent;
    private Transform SkinsContent;
    /// <summary>
    /// Fixed layout sizes: attribute block height, spacing between blocks (also applied to the
    /// VerticalLayoutGroup) and the height of each section title. Title, offset, attributes and
    /// offset give 90 + 25 + 200 + 25 = 340 before the ability block starts.
    /// </summary>
    private int baseAttributeHigh = 200;
    private int baseOffset = 25;
    private int basetitle = 90;
    /// <summary>
    /// Measured section heights, set in UpdateInfo; they stay 0 until a hero has been shown, so
    /// JumpToPart and OnValueChange then use 0 for them.
    /// </summary>
    private int AblityHigh;
    private int CardsHigh;
    private int SkinsHigh;

    private Button AblityBtn;
    private Button CardsBtn;
    private Button SkinsBtn;
    private ScrollRect InfoScrollRect;

    /// <summary>
    /// Skin ID requested through Open(OnBack, SkinID); it is read only inside Refresh's first-time
    /// block, and 0 means no request.
    /// </summary>
    private int selectID = 0;
    /// <summary>
    /// Compared with the section index (1 to 3) computed in OnValueChange.
    /// </summary>
    private int lastPart;

    /// <summary>
    /// Stores the skin ID before base.Open so the first-time setup in Refresh can preselect that
    /// skin's hero.
    /// </summary>
    public void Open(UnityAction OnBack, int SkinID)
    {
        selectID = SkinID;
        ViewBase<PlayerStateView>.Instance.Open("UI_Text_SelectHero");
        base.Open(null);
    }
    public override void Open(UnityAction OnBack)
    {
        ViewBase<PlayerStateView>.Instance.Open("UI_Text_SelectHero");
        base.Open(null);
    }

    public override void Close()
    {
        // Card views are returned to the pool before the view closes so they are not left parented
        // under this view.
        ReleaseCard();
        base.Close();
    }

    public override void Refresh()
    {
        // Setup below runs only while isInit is false; isInit is not assigned in this method.
        if (!isInit)
        {
            InfoScrollRect = transform.Find("BodyPanel/InfoPanel").GetComponent<ScrollRect>();
            HeroContent = transform.Find("BodyPanel/HeroSelect/Viewport/Content").GetComponent<SelectGroup>();
            HeroNameText = transform.Find("BodyPanel/HeroNameText").GetComponent<LocalizationListener>();
            HeroImage = transform.Find("BodyPanel/HeroImage/Character_Sprite").GetComponent<SpriteRenderer>();
            unlockConditionText = transform.Find("BodyPanel/UnlockCondition/Text").GetComponent<Text>();
            BackBtn = transform.Find("BodyPanel/Button_Back").GetComponent<Button>();
            BuyHeroBtn = transform.Find("BodyPanel/Button_Buy").GetComponent<Button>();
            BuyHeroBtnText = BuyHeroBtn.transform.Find("Text").GetComponent<Text>();

            InfoPanelViewContent = transform.Find("BodyPanel/InfoPanel").GetComponent<RectTransform>();
            InfoPanelContent = transform.Find("BodyPanel/InfoPanel/Viewport/Content").GetComponent<RectTransform>();
            healthText = InfoPanelContent.Find("HeroBaseInfo/Health/Text").GetComponent<Text>();
            coinText = InfoPanelContent.Find("HeroBaseInfo/Coins/Text").GetComponent<Text>();
            AblityDesText = InfoPanelContent.Find("HeroAblity/Des").GetComponent<LocalizationListener>();
            AblityTittleText = InfoPanelContent.Find("HeroAblity/Tittle").GetComponent<LocalizationListener>();
            AmmoContent = InfoPanelContent.Find("HeroBaseInfo/Ammo");
            CardsContent = InfoPanelContent.Find("Content_Cards").GetComponent<RectTransform>();
            SkinsContent = InfoPanelContent.Find("Content_Skins");

            AblityBtn = transform.Find("BodyPanel/Button_Ablity").GetComponent<Button>();
            SkinsBtn = transform.Find("BodyPanel/Button_Skins").GetComponent<Button>();
            CardsBtn = transform.Find("BodyPanel/Button_Cards").GetComponent<Button>();
            // Tab buttons map to section indexes: 1 ability, 2 cards, 3 skins.
            AblityBtn.onClick.AddListener(() => { JumpToPart(1); });
            CardsBtn.onClick.AddListener(() => { JumpToPart(2); });
            SkinsBtn.onClick.AddListener(() => { JumpToPart(3); });
            BackBtn.onClick.AddListener(BacklastView);
            // Every scroll movement recomputes which section the viewport centre is in and
            // restyles the tab buttons.
            InfoScrollRect.onValueChanged.AddListener(OnValueChange);
            // Clears the hero list before filling it so it holds only elements created here.
            Utils_Transform.DeleteAllChild(HeroContent.transform);
            HeroContent.InitCompent(1, 1);
            InfoPanelContent.GetComponent<VerticalLayoutGroup>().spacing = baseOffset;

            Hero[] heros = HeroDictionary.GetParamAll();
            for (int i = 0; i < heros.Length; i++)
            {
                GameObject HeroSelectElement = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/HeroSelectElement", Vector3.zero, Vector3.one, HeroContent.transform);
                // The element name is the hero ID; OnHeroSelect parses it back and Find uses it to
                // locate the element later.
                HeroSelectElement.name = heros[i].ID.ToString();
                HeroSelectElement.transform.Find("HeroIcon").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", CharacterDictionary.GetParam(heros[i].CharacherID).Icon);
                SelectComponent selectComponent = HeroSelectElement.AddComponent<SelectComponent>();
                selectComponent.OnSelected = (state) => { OnHeroSelect(state, HeroSelectElement); };
                selectComponent.canDoubleClick = true;
                // Only heroes with unlock value 1 join the selection group; a locked hero's
                // element is added later by the purchase callback in UpdateInfo.
                if (Global.UnlockDatas.GetValue("Hero_" + heros[i].ID) == 1)
                {
                    HeroContent.AddElement(selectComponent);
                }
                HeroSelectElement.transform.Find("Image").gameObject.SetActive(false);
                // The hero owning the current skin is selected directly, which also fills the info
                // panel through UpdateInfo.
                if (Global.CurrentSelectSkin.HeroID == heros[i].ID)
                {
                    OnHeroSelect(true, HeroSelectElement);
                }
            }

            // A nonzero selectID comes from Open(OnBack, SkinID); a simulated click selects that
            // skin's hero, whose element is named after the hero ID.
            if (selectID != 0)
            {
                // Looks up the element by the hero ID of the requested skin and simulates a click
                // on it, passing null event data.
                var heroElement = HeroContent.transform.Find(SkinDictionary.GetParam(selectID).HeroID.ToString()).gameObject;
                var selectComp = heroElement.GetComponent<SelectComponent>();
                selectComp.OnPointerClick(null);
            }
        }
        base.Refresh();
    }

    /// <summary>
    /// Offsets are sums of the same block heights used for the content size. Example with
    /// AblityHigh 300 and CardsHigh 1050: part 2 gives 90+25+200+25+300+25 = 665, part 3 gives
    /// 665+1050 = 1715. Any other index leaves 0.
    /// </summary>
    private void JumpToPart(int partIndex)
    {
        // Inertia is switched off around the direct position assignment and switched back on
        // afterwards.
        InfoScrollRect.inertia = false;
        int targetOffset = 0;
        switch (partIndex)
        {
            case 1:
                targetOffset = 0;
                break;
            case 2:
                targetOffset = basetitle + baseOffset + baseAttributeHigh + baseOffset
                         + AblityHigh + baseOffset;
                break;
            case 3:
                targetOffset = basetitle + baseOffset + baseAttributeHigh + baseOffset
                         + AblityHigh + baseOffset + CardsHigh;
                break;
        }
        // The x coordinate is kept at the same value that UpdateInfo uses; only y, the distance
        // scrolled from the top, changes.
        InfoPanelContent.anchoredPosition = new Vector3(-410, targetOffset);
        InfoScrollRect.inertia = true;
    }
    private void BacklastView()
    {
        // Opens ModeView and then closes this view, which also returns the card views to the pool.
        ViewBase<ModeView>.Instance.Open(null);
        Close();
    }
    private void OpenShop()
    {

        ViewBase<MainShopView>.Instance.Open(null);
        Close();
    }
    /// <summary>
    /// Runs for selection and deselection of a hero icon. The skin is the hero's stored
    /// LastSkin_&lt;id&gt; value, or, when that is 0, the first skin in SkinDictionary with that
    /// HeroID. The panel is filled whenever state is true, even for a locked hero, but highlight
    /// and persistence apply only to unlocked heroes.
    /// </summary>
    private void OnHeroSelect(bool state, GameObject heroIconGO)
    {
        var heroID = Utils_Mathf.StrToInt(heroIconGO.name);

        var lastSkinId = Global.SingleDatas.GetValue("LastSkin_" + heroID);
        var skin = lastSkinId == 0 ? SkinDictionary.GetParamList().Find(x => x.HeroID == heroID) : SkinDictionary.GetParam(lastSkinId);
        // The analytics event is sent on deselection as well as selection.
        SDKHelper.Instance.Event("SwitchHero", "Hero" + heroID);
        if (Global.UnlockDatas.GetValue("Hero_" + heroIconGO.name) == 1)
        {
            var imageGo = heroIconGO.transform.Find("Image").gameObject;
            imageGo.SetActive(state);
            var heroImg = heroIconGO.transform.GetComponent<Image>();
            if (state)
            {
                heroImg.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Shop_HeroIcon_Bk01");
                // The selection is stored in two places: globally under LastSkin and per hero
                // under LastSkin_<heroID>, which the next selection of this hero reads back.
                Global.CurrentSelectSkin = skin;
                Global.SingleDatas.SetData("LastSkin_" + skin.HeroID, skin.ID);
                Global.SingleDatas.SetData("LastSkin", skin.ID);
            }
            else
            {
                heroImg.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Shop_HeroIcon_Bk02");
            }
        }
        if (state)
        {
            UpdateInfo(skin);
        }
    }
    private void UpdateInfo(Skin skin)
    {
        healthText.text = skin.maxHealth.ToString();
        coinText.text = skin.StartCoins.ToString();
        AblityTittleText.Key = skin.HeroAbilityNameKey;
        AblityDesText.Key = skin.HeroDesKey;
        // Height is 180 plus the description's preferred text height, for example 180 + 120 = 300;
        // JumpToPart, OnValueChange and the total content height all depend on it.
        AblityHigh = 180 + (int)AblityDesText.GetComponent<Text>().preferredHeight;
        AblityDesText.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(baseWidth, AblityHigh);
        InfoPanelContent.Find("HeroAblity/Image").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "Icon_Ability" + skin.HeroID);
        // Ammo slots are rebuilt with one prefab per StartAmmo; a value of 0 leaves the row empty.
        Utils_Transform.DeleteAllChild(AmmoContent);
        for (int i = 0; i < skin.StartAmmo; i++)
        {
            SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/ammoSlot", Vector3.zero, Vector3.one, AmmoContent);
        }
        int cardCount = skin.Cards.Length;
        // Cards are laid out three per row at 350 each, rounding partial rows up: 7 cards give 2 +
        // 1 = 3 rows, so 1050; 6 give 700; 0 give 0.
        CardsHigh = (cardCount / 3 + (cardCount % 3 == 0 ? 0 : 1)) * 350;

        SelectGroup cardsSelectGroup = CardsContent.GetComponent<SelectGroup>();
        // The card group gets OnSelectElenent as its callback, so selecting a card can scroll the
        // panel and show its tip.
        cardsSelectGroup.InitCompent(1, 1, OnSelectElenent);
        CardsContent.sizeDelta = new Vector2(baseWidth, CardsHigh);
        // Old card views must return to the pool before new ones are requested for the same
        // container.
        ReleaseCard();
        for (int i = 0; i < cardCount; i++)
        {
            CardView cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(new BattleCardModel(CardDictionary.GetParam(skin.Cards[i]), BattleCardState.DECK, true, 1), Vector3.zero, Vector3.one, CardsContent);
            cardView.GetComponent<TipViewHelper>().Init(GameFlow.SelectHero, 1, CardDictionary.GetParam(skin.Cards[i]));
            SelectComponent cardSelectComponent = cardView.gameObject.AddComponent<SelectComponent>();
            cardsSelectGroup.AddElement(cardSelectComponent);
            cardSelectComponent.OnSelected = cardView.OnSelected;
            cardSelectComponent.canDoubleClick = false;
        }

        // Skin items are destroyed and recreated, unlike cards, which are pooled.
        Utils_Transform.DeleteAllChild(SkinsContent);
        SelectGroup selectGroup = SkinsContent.GetComponent<SelectGroup>();
        selectGroup.InitCompent(1, 1);
        var skins = SkinDictionary.GetParamList().FindAll(x => x.HeroID == skin.HeroID);
        // Same three-per-row rounding as the cards: 4 skins give 2 rows, so 700.
        SkinsHigh = (skins.Count / 3 + (skins.Count % 3 == 0 ? 0 : 1)) * 350;
        for (int i = 0; i < skins.Count; i++)
        {
            var skintmp = skins[i];
            // List.Find returns null when no shop entry has Type 6 and this skin's ID; that result
            // is passed to SetSkin unchanged.
            var itemInfo = MainShopItemInfoDictionary.GetParamList().Find(x => x.Type == 6 && x.ItemID == skintmp.ID);
            var skinGo = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/SkinItem", Vector3.zero, Vector3.one, SkinsContent);
            var skinItemView = skinGo.AddComponent<SkinItemView>();
            skinItemView.SetSkin(skintmp, itemInfo);
            SelectComponent skinSelectComponent = skinItemView.transform.Find("Image").gameObject.AddComponent<SelectComponent>();
            selectGroup.AddElement(skinSelectComponent);
            skinSelectComponent.OnSelected = skinItemView.OnSelectedEvent;
            skinSelectComponent.canDoubleClick = true;
        }
        // Three titles, the attribute block and seven offsets make a fixed 270 + 200 + 175 = 645,
        // plus the three measured sections; for example 300, 1050 and 350 give 2345.
        InfoPanelContent.sizeDelta = new Vector2(0, basetitle + baseOffset + baseAttributeHigh + baseOffset
            + AblityHigh + baseOffset + basetitle + baseOffset
            + CardsHigh + baseOffset + basetitle + baseOffset
            + SkinsHigh + baseOffset);
        // Each rebuild scrolls the panel back to the top.
        InfoPanelContent.anchoredPosition = new Vector2(-410, 0);

        // Updates the name and sprite; the selection is saved only if both skin and hero are
        // unlocked.
        SwitchSkin(skin);
        var heroItemInfo = MainShopItemInfoDictionary.GetParamList().Find(x => x.Type == 2 && x.ItemID == skin.HeroID);
        // A locked hero gets the buy button; the unlock condition row shows the required repute
        // only while Global.Repute is below it.
        if (Global.UnlockDatas.GetValue("Hero_" + skin.HeroID) == 0)
        {
            BuyHeroBtn.gameObject.SetActive(true);
            BuyHeroBtn.onClick.RemoveAllListeners();
            if (Global.Repute < heroItemInfo.UnlockRepute)
            {
                unlockConditionText.text = heroItemInfo.UnlockRepute.ToString();
                unlockConditionText.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                unlockConditionText.transform.parent.gameObject.SetActive(false);
            }

            // After a successful purchase the hero's element joins the selection group and is
            // selected through it, which re-runs OnHeroSelect now that the hero counts as
            // unlocked.
            BuyHeroBtn.onClick.AddListener(() => {
                MessageView.BuyItem(heroItemInfo, () => {
                    HeroContent.AddElement(HeroContent.transform.Find(heroItemInfo.ItemID.ToString()).GetComponent<SelectComponent>());
                    HeroContent.OnSelected(true, HeroContent.transform.Find(heroItemInfo.ItemID.ToString()).GetComponent<SelectComponent>());
                });
            });
            // Gold takes precedence over Money. When both are 0, the button keeps whatever layout
            // and text it had before.
            if (heroItemInfo.Gold > 0)
            {
                BuyHeroBtnText.rectTransform.localPosition = new Vector3(-70, 10, 0);
                BuyHeroBtnText.rectTransform.sizeDelta = new Vector2(164, 116);
                BuyHeroBtnText.alignment = TextAnchor.MiddleRight;
                BuyHeroBtnText.GetComponent<Text>().text = heroItemInfo.Gold.ToString();
                BuyHeroBtn.transform.Find("Image").gameObject.SetActive(true);
            }
            else if (heroItemInfo.Money > 0)
            {
                BuyHeroBtnText.rectTransform.localPosition = new Vector3(-10, 10, 0);
                BuyHeroBtnText.rectTransform.sizeDelta = new Vector2(260, 116);
                BuyHeroBtnText.alignment = TextAnchor.MiddleCenter;
                unlockConditionText.transform.parent.gameObject.SetActive(false);
                BuyHeroBtn.transform.Find("Image").gameObject.SetActive(false);
                // The SDK price string is used as a localization key. When it equals
                // UI_Text_NoNetWork, the purchase listener is replaced with the network check
                // message.
                var sdkPrice = SDKHelper.Instance.GetItemPrice(heroItemInfo);
                BuyHeroBtnText.text = LocalizationManager.GetParam(sdkPrice);
                if ("UI_Text_NoNetWork" == sdkPrice)
                {
                    BuyHeroBtn.onClick.RemoveAllListeners();
                    BuyHeroBtn.onClick.AddListener(MessageView.ShowCheckNetwork);
                }
            }
        }
        else
        {
            unlockConditionText.transform.parent.gameObject.SetActive(false);
            BuyHeroBtn.gameObject.SetActive(false);
        }

        // Recomputes the tab highlight for the new layout, which now starts at the top.
        OnValueChange(Vector2.zero);
    }
    /// <summary>
    /// Shows the given skin and, for an unlocked hero whose skin is still locked, turns the buy
    /// button into a Gold purchase of that skin. On success the item view is refreshed and clicked
    /// again so the new ownership takes effect. For a locked hero the button is left as UpdateInfo
    /// set it.
    /// </summary>
    public void SelectSkin(SkinItemView SkinItemView, Skin skin, MainShopItemInfo itemInfo)
    {
        SDKHelper.Instance.Event("SwitchSkin", "Hero" + skin.ID);
        SwitchSkin(skin);
        if (Global.UnlockDatas.GetValue("Hero_" + skin.HeroID) == 1)
        {
            if (Global.UnlockDatas.GetValue("Skin_" + skin.ID) != 1)
            {
                BuyHeroBtnText.GetComponent<Text>().text = itemInfo.Gold.ToString();
                BuyHeroBtn.gameObject.SetActive(true);
                BuyHeroBtn.onClick.RemoveAllListeners();
                BuyHeroBtn.onClick.AddListener(() => {
                    MessageView.BuyItem(itemInfo, ()=> {
                        SkinItemView.SetSkin(skin, itemInfo);
                        SkinItemView.SimOnClick();
                    });
                });
            }
            else
            {
                BuyHeroBtn.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Name and sprite always follow the skin, so locked skins can be previewed; the persisted and
    /// global selection change only when both skin and hero are unlocked.
    /// </summary>
    public void SwitchSkin(Skin skin)
    {
        var character = CharacterDictionary.GetParam(skin.CharacherID);
        HeroNameText.Key = character.Name;
        HeroImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(character.SpritePackage, character.Sprite);
        if (Global.UnlockDatas.GetValue("Skin_" + skin.ID) == 1 && Global.UnlockDatas.GetValue("Hero_" + skin.HeroID) == 1)
        {
            Global.SingleDatas.SetData("LastSkin_" + skin.HeroID, skin.ID);
            Global.SingleDatas.SetData("LastSkin", skin.ID);
            Global.CurrentSelectSkin = skin;
        }
    }

    /// <summary>
    /// Callback of the card group. A selected card that IsFallInContent rejects makes the panel
    /// scroll by an amount chosen by whether the card's canvas y is above 0, and then gets
    /// ShowTipDetail. A deselection is forwarded to TipView.
    /// </summary>
    private void OnSelectElenent(bool state, GameObject go)
    {
        if (state)
        {
            var rectTrans = go.GetComponent<RectTransform>();
            if (!Utils_Transform.IsFallInContent(rectTrans, InfoPanelViewContent))
            {
                if (Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), rectTrans).y > 0)
                {
                    // The new y is derived from the card's position inside the cards container
                    // plus the container's own position.
                    InfoPanelContent.anchoredPosition = new Vector3(InfoPanelContent.anchoredPosition.x, -885 - (rectTrans.anchoredPosition + CardsContent.anchoredPosition).y);
                }
                else
                {
                    InfoPanelContent.anchoredPosition = new Vector3(InfoPanelContent.anchoredPosition.x, -1185 - (rectTrans.anchoredPosition + CardsContent.anchoredPosition).y);
                }

                go.SendMessage("ShowTipDetail");
            }
        }
        else
        {
            TipView.OnUnselectElement(state, go);
        }

    }

    /// <summary>
    /// The scroll argument is not used; the section is derived from the scrolled distance plus half
    /// the viewport height. Example: viewport 1000, scrolled 200 gives 700. With AblityHigh 300 and
    /// CardsHigh 1050, ablityMax is 665 and cardsMax is 1740, so section 2.
    /// </summary>
    private void OnValueChange(Vector2 pos)
    {
        var InfoPanelCenter = InfoPanelContent.anchoredPosition.y + (InfoScrollRect.GetComponent<RectTransform>().sizeDelta.y / 2);
        var ablityMax = basetitle + baseOffset + baseAttributeHigh + baseOffset
            + AblityHigh + baseOffset;
        var cardsMax = basetitle + baseOffset + baseAttributeHigh + baseOffset
    + AblityHigh + baseOffset + CardsHigh + baseOffset;
        int currentPart = 1;
        if (InfoPanelCenter < ablityMax)
        {
            currentPart = 1;
        }
        else if (InfoPanelCenter < cardsMax)
        {
            currentPart = 2;
        }
        else
        {
            currentPart = 3;
        }
        if (lastPart == currentPart)
        {
            return;
        }
        // Exactly one button gets the active style and the other two get the inactive one.
        changeButtonState(1, currentPart == 1, AblityBtn);
        changeButtonState(2, currentPart == 2, CardsBtn);
        changeButtonState(3, currentPart == 3, SkinsBtn);
    }

    /// <summary>
    /// Removes the SelectComponent that UpdateInfo adds to each card before the card object goes
    /// back to the pool, so a reused card does not keep a stale one.
    /// </summary>
    public void ReleaseCard()
    {
        var cardArray = CardsContent.GetComponentsInChildren<CardView>();
        foreach (var item in cardArray)
        {
            UnityEngine.Object.Destroy(item.GetComponent<SelectComponent>());
            SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(item.gameObject);
        }
    }
    /// <summary>
    /// Active buttons get sprite 01 and black text; inactive ones get sprite 04 and yellow text.
    /// The inner image colour is not changed for index 2, the cards button.
    /// </summary>
    private void changeButtonState(int index, bool state, Button btn)
    {
        btn.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", state ? "Button_angular_01" : "Button_angular_04");
        btn.transform.Find("Text").GetComponent<Text>().color = state ? Utils_Color.Black_Text : Utils_Color.Yellow_Text;
        if (index != 2)
        {
            btn.transform.Find("Image").GetComponent<Image>().color = state ? Utils_Color.Green_Btn : Utils_Color.Yellow_Text;
        }
    }
}
