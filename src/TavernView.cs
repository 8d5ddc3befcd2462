/*
 * Runs the tavern screen, where coins buy a ship repair that sets action points back to full or a
 * heal of 20 plus a bonus, and which opens the card-removal (or, for one hero, fusion),
 * relic-selling and map views. Refresh finds child objects and adds listeners once, then on every
 * call redraws prices and calls RefreshButton. RefreshButton gives each of the two item buttons a
 * normal state and a confirm state, chosen by whether the stat is already full and whether the
 * player can pay. Selecting a slot through the SelectGroup sets a flag that LateUpdate reads to
 * drop the selection when the player presses somewhere else. Each purchase raises a counter that
 * the price methods read.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// 该界面可以调过初始资源进行渲染
/// </summary>
public class TavernView : ViewBase<TavernView>
{
    private ItemButton RepairButton;//修船
    private Text RepairButtonText;
    private ItemButton CureButton;//治疗
    private Text cureButtonText;
    private SelectGroup selectGroup;
    private Button RemoveButton;//移除卡牌
    private Button SellButton;//出售遗物
    private Button LeaveButton;//离开
    private Button MapButton;//离开
    /// <summary>
    /// Its Key is changed to a localization key after each action, so the line reports the outcome
    /// of the last repair or heal.
    /// </summary>
    private LocalizationListener talkInfo;

    /// <summary>
    /// Each price is its base plus the use count times its increment, computed in GetCureMoney,
    /// GetRepairMoney and GetRemoveMoney at the end of the class.
    /// </summary>
    private int RemoveBaseMoney = 50;
    private int RemoveAddMoney = 50;
    private int CureBaseMoney = 30;
    private int CureAddMoney = 30;
    private int RepairBaseMoney = 100;

    //记录治疗，修船，移除卡牌的次数
    public static int RemoveCount = 0;
    private int CureCount = 0;
    private int RepairCount = 0;
    /// <summary>
    /// With an increment of 0, GetRepairMoney returns 100 however many repairs have been bought.
    /// </summary>
    private int RepairAddMoney = 0;

    /// <summary>
    /// The button fields used below are assigned only inside Refresh's setup block, so Refresh must
    /// have run before this point.
    /// </summary>
    public override void Open(UnityAction OnInit = null)
    {
        base.Open(OnInit);
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0)
        {
            if (Global.SingleDatas.GetValue("Tutorial_Tavern") == 0)
            {
                // During the first tavern tutorial, Leave, Repair and Cure are hidden. They come
                // back only through the tutorial callback, which runs when its button is pressed
                // or when TutorialView.AutoClose fires.
                LeaveButton.transform.gameObject.SetActive(false);
                RepairButton.transform.gameObject.SetActive(false);
                CureButton.transform.gameObject.SetActive(false);
                ViewBase<TutorialView>.Instance.OpenNoMask("Tutorial_Tavern", Vector2.zero, delegate ()
                {
                    LeaveButton.transform.gameObject.SetActive(true);
                    RepairButton.transform.gameObject.SetActive(true);
                    CureButton.transform.gameObject.SetActive(true);
                });
                // The flag is set as soon as the step opens, not when it is dismissed, so the step
                // is shown once even if the player never presses its button.
                Global.SingleDatas.SetData("Tutorial_Tavern", 1);
            }
         }

    }

    /// <summary>
    /// Set by OnSelectRepaired and OnSelectCure, and read every frame by LateUpdate.
    /// </summary>
    private bool isSelectRepair = false;
    private bool isSelectCure = false;
    public override void Refresh()
    {
       
        ViewBase<HeroStateView>.Instance.ShowHeroState("UI_Text_Tavern");
        // Setup runs only while isInit is false: it finds child objects, adds components and
        // registers listeners. Running it again would add duplicate listeners and components.
        if (isInit == false)
        {
            transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
            talkInfo = transform.Find("BodyPanel/Text").GetComponent<LocalizationListener>();
            // ItemButton is added at runtime, not taken from the prefab, so the component exists
            // only after this block runs.
            RepairButton = transform.Find("BodyPanel/ItemSet1/ItemButton").gameObject.AddComponent<ItemButton>();
            CureButton = transform.Find("BodyPanel/ItemSet2/ItemButton").gameObject.AddComponent<ItemButton>();

            SellButton = transform.Find("BodyPanel/ItemSet3").GetComponent<Button>();
            RemoveButton = transform.Find("BodyPanel/ItemSet4").GetComponent<Button>();
            LeaveButton = transform.Find("BodyPanel/Leave").GetComponent<Button>();
            MapButton = transform.Find("BodyPanel/CheckMapButton").GetComponent<Button>();

            RepairButtonText = RepairButton.transform.Find("Text").GetComponent<Text>();
            cureButtonText = CureButton.transform.Find("Text").GetComponent<Text>();

            SellButton.onClick.AddListener(Event_ClickSellButton);
            LeaveButton.onClick.AddListener(Event_Leave);


            selectGroup = transform.GetComponent<SelectGroup>();
            // Created with no callbacks. Repair and Cure register below, while the sell and remove
            // buttons stay outside the group.
            selectGroup.InitCompent(1, 1, null, null);



            // For hero ID 1005 the fourth slot is relabelled and reiconed, and it opens the fusion
            // view instead of card removal. Its listener is fixed here, during setup only.
            if (AdventureData.CurrentSkin.HeroID == 1005)//圈子需要出售直接改为融合
            {
                transform.Find("BodyPanel/ItemSet4/RemoveCard/Text").GetComponent<LocalizationListener>().Key = "UI_Text_Fusion";
                transform.Find("BodyPanel/ItemSet4/RemoveCard/Image").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("EventIcon", "ChooseCard_Fuse");
                RemoveButton.onClick.AddListener(Event_ClickFusion);
            }
            else
            {
                RemoveButton.onClick.AddListener(Event_ClickRemoveButton);
            }


            // The SelectComponent goes on the parent slot object, not on the button itself. Its
            // OnSelected callback gets the new selection state.
            SelectComponent RepairSelectComponent = RepairButton.transform.parent.gameObject.AddComponent<SelectComponent>();
            RepairSelectComponent.OnSelected = OnSelectRepaired;
            selectGroup.AddElement(RepairSelectComponent);

            SelectComponent CureSelectComponent = CureButton.transform.parent.gameObject.AddComponent<SelectComponent>();
            CureSelectComponent.OnSelected = OnSelectCure;
            selectGroup.AddElement(CureSelectComponent);

            // The tavern object is hidden while the map is being checked, and the callback passed
            // to Open_CheckMap shows it again when that view returns.
            MapButton.onClick.AddListener(() =>
            {

                TavernView.Instance.gameObject.SetActive(false);
                ViewBase<MapView>.Instance.Open_CheckMap(() =>
                {
                    TavernView.Instance.gameObject.SetActive(true);
                });
            });

            CureCount = 0;
            RemoveCount = 0;
            RepairCount = 0;
        }

        // These lines run on every Refresh, so prices and the heal amount follow the current
        // counters and the bonus.
        RepairButtonText.text = GetRepairMoney().ToString();
        Text CureEffect = CureButton.transform.parent.Find("Item/Text").GetComponent<Text>();
        // The colour turns green only while a bonus is active. Nothing here sets it back, so it
        // stays green on later refreshes.
        if (AdventureData.Event_CureImproveInTavern > 0)
        {
            CureEffect.color = Color.green;
        }
        // With a bonus of 10 the label reads "+30" followed by the localized heal word. Event_Cure
        // heals by the same 20 plus bonus.
        CureEffect.text = string.Format("+{0}{1}", 20 + AdventureData.Event_CureImproveInTavern, LocalizationManager.GetParam("UI_Text_Heal"));
        cureButtonText.text = GetCureMoney().ToString();
        RefreshButton();
        base.Refresh();
    }
    /// <summary>
    /// 刷新按钮
    /// </summary>
    private void RefreshButton()
    {
        // Both prices are read once, before the branches, so the text shown and the amount checked
        // come from the same counter values.
        int RepairMoney = GetRepairMoney();
        int CureMoney = GetCureMoney();
        // A strict equality test: only action points exactly at the maximum count as full. Any
        // other value falls through to the coin check.
        if (AdventureData.actionPoint == AdventureData.ActionPointMax)
        {//船没损坏。船面显示修船已满
            ItemButtonState ActionPointIsFullButtonState = new ItemButtonState()
            {
                text = "UI_Text_ActionPointIsFull",//船面显示已修满
                Color = Utils_Color.Yellow_Text,
                BackGroundImageName = string.Empty
            };
            // The same state is used for normal and confirm and it has no ConfirmEvent, so
            // selecting a full slot does nothing.
            RepairButton.InitItemButton(ActionPointIsFullButtonState, ActionPointIsFullButtonState);

        }
        else if (SingletonComponent<AdventureControl>.Instance.CheckCoin(RepairMoney) == false)
        {//没钱

            ItemButtonState NoMoneyButtonState = new ItemButtonState()//显示价格
            {
                text = RepairMoney + "[Icon_Coin]",
                Color = Utils_Color.Black_Text,
                BackGroundImageName = string.Empty,
            };
            // When the player can't afford it, the confirm state shows the price in red and its
            // ConfirmEvent only shows a not-enough-coins tip, so no purchase path is reachable.
            ItemButtonState NoMoneyConfirmButtonState = new ItemButtonState()//显示价格不够
            {
                text = RepairMoney + "[Icon_Coin]",
                Color = Utils_Color.Red_Text,
                BackGroundImageName = "Button_03",
                ConfirmEvent = ViewBase<HeroStateView>.Instance.TipNotEnoughCoin,
                needBig = true
            };
            RepairButton.InitItemButton(NoMoneyButtonState, NoMoneyConfirmButtonState);
        }
        else
        {//船有损坏，钱充足。显示修理真正按钮和修理事件真正处理
            ItemButtonState RepairButtonState = new ItemButtonState()//显示价格
            {
                text = RepairMoney + "[Icon_Coin]",
                Color = Utils_Color.Yellow_Text,
                BackGroundImageName = string.Empty
            };
            // Only this branch attaches Event_RepairBoat, so a repair can be confirmed only when
            // action points aren't full and CheckCoin passed at the last refresh.
            ItemButtonState RepairConfirmButtonState = new ItemButtonState()//显示价格
            {
                text = RepairMoney + "[Icon_Coin]",
                Color = Utils_Color.Black_Text,
                BackGroundImageName = "Button_02",
                ConfirmEvent = Event_RepairBoat,
                needBig = true
            };//显示条目
            RepairButton.InitItemButton(RepairButtonState, RepairConfirmButtonState);

        }

        // Same exact-equality test as the repair slot, using current health against max health.
        if (AdventureData.heroData.health.GetValue() == AdventureData.heroData.health.GetMaxValue())
        {//血量满状态
            ItemButtonState HealthIsFullButtonState = new ItemButtonState()
            {
                text = "UI_Text_HealIsFull",//船面显示血已满
                Color = Utils_Color.Yellow_Text,
                BackGroundImageName = string.Empty
            };
            CureButton.InitItemButton(HealthIsFullButtonState, HealthIsFullButtonState);
        }
        else if (SingletonComponent<AdventureControl>.Instance.CheckCoin(CureMoney) == false)
        {
            ItemButtonState NoMoneyButtonState = new ItemButtonState()//显示价格
            {
                text = CureMoney + "[Icon_Coin]",
                Color = Utils_Color.Black_Text,
                BackGroundImageName = string.Empty
            };
            ItemButtonState NoMoneyConfirmButtonState = new ItemButtonState()//钱不够
            {
                text = CureMoney + "[Icon_Coin]",
                Color = Utils_Color.Red_Text,
                BackGroundImageName = "Button_03",
                ConfirmEvent = ViewBase<HeroStateView>.Instance.TipNotEnoughCoin,
                needBig = true
            };//显示条目
            CureButton.InitItemButton(NoMoneyButtonState, NoMoneyConfirmButtonState);

        }
        else
        {

            ItemButtonState ButtonState = new ItemButtonState()//显示价格
            {
                text = CureMoney + "[Icon_Coin]",
                Color = Utils_Color.Yellow_Text,
                BackGroundImageName = string.Empty
            };
            ItemButtonState ConfirmButtonState = new ItemButtonState()//显示价格
            {
                text = CureMoney + "[Icon_Coin]",
                Color = Utils_Color.Black_Text,
                BackGroundImageName = "Button_02",
                ConfirmEvent = Event_Cure,
                needBig = true
            };//显示条目
            CureButton.InitItemButton(ButtonState, ConfirmButtonState);

        }

        // Each button rebuild ends by clearing the selection, so after a purchase or a returning
        // sub-view neither slot stays enlarged or armed.
        selectGroup.UnselectAll();
    }

    /// <summary>
    /// Runs after Update each frame. While a slot is selected, a new press or touch that isn't on a
    /// card, relic or confirm button is forwarded to that slot's SelectComponent as a click with no
    /// event data, so tapping elsewhere is treated as clicking the slot.
    /// </summary>
    public void LateUpdate()
    {
        if (isSelectCure)
        {
            if (InputHelper.MouseDownOrTouchPoint())
            {
                if (InputHelper.isMouseDownOrTouchPointOnGameObject())
                {
                    PointerEventData pointerEventData = new PointerEventData(Utils_Transform.GetEventSystem());
                    pointerEventData.pressPosition = InputHelper.GetMouseOrTouchPoint();
                    pointerEventData.position = InputHelper.GetMouseOrTouchPoint();
                    List<RaycastResult> raycastResults = new List<RaycastResult>();
                    Utils_Transform.GetGraphicRaycaster().Raycast(pointerEventData, raycastResults);
                    // Only the first raycast result is tested. An empty result, or a top object
                    // without one of the three tags, counts as pressing elsewhere.
                    if (raycastResults.Count == 0 || (raycastResults[0].gameObject.tag != "Card" &&
                                                     raycastResults[0].gameObject.tag != "Relics" &&
                                                     raycastResults[0].gameObject.tag != "ConfirmButton"))
                    {
                        CureButton.transform.parent.gameObject.GetComponent<SelectComponent>().OnPointerClick(null);
                    }
                }
                else
                {

                    // A press that isn't over any UI object is always forwarded.
                    CureButton.transform.parent.gameObject.GetComponent<SelectComponent>().OnPointerClick(null);
                }
            }
        }

        if (isSelectRepair)
        {
            if (InputHelper.MouseDownOrTouchPoint())
            {
                if (InputHelper.isMouseDownOrTouchPointOnGameObject())
                {
                    PointerEventData pointerEventData = new PointerEventData(Utils_Transform.GetEventSystem());
                    pointerEventData.pressPosition = InputHelper.GetMouseOrTouchPoint();
                    pointerEventData.position = InputHelper.GetMouseOrTouchPoint();
                    List<RaycastResult> raycastResults = new List<RaycastResult>();
                    Utils_Transform.GetGraphicRaycaster().Raycast(pointerEventData, raycastResults);
                    if (raycastResults.Count == 0 || (raycastResults[0].gameObject.tag != "Card" &&
                                                     raycastResults[0].gameObject.tag != "Relics" &&
                                                     raycastResults[0].gameObject.tag != "ConfirmButton"))
                    {
                        RepairButton.transform.parent.gameObject.GetComponent<SelectComponent>().OnPointerClick(null);
                    }
                }
                else
                {

                    RepairButton.transform.parent.gameObject.GetComponent<SelectComponent>().OnPointerClick(null);
                }
            }

        }    }

    /// <summary>
    /// Selection callback for the repair slot: it stores the flag for LateUpdate, scales the slot's
    /// Item to 1.1 while selected and back to 1 otherwise, and switches the ItemButton between its
    /// two states.
    /// </summary>
    public void OnSelectRepaired(bool state)
    {
        isSelectRepair = state;
        if (state)
        {
            RepairButton.transform.parent.Find("Item").localScale = Vector3.one * 1.1f;
        }
        else
        {
            RepairButton.transform.parent.Find("Item").localScale = Vector3.one;
        }
        // AutoClose also runs the pending tutorial callback, which is what shows the hidden Leave,
        // Repair and Cure buttons again during the first visit.
        TutorialView.AutoClose();
        RepairButton.SetActiveState(state);
    }

    public void OnSelectCure(bool state)
    {
        isSelectCure = state;
        if (state)
        {
            CureButton.transform.parent.Find("Item").localScale = Vector3.one * 1.1f;
        }
        else
        {
            CureButton.transform.parent.Find("Item").localScale = Vector3.one;
        }
        TutorialView.AutoClose();
        CureButton.SetActiveState(state);
    }
    /// <summary>
    /// 事件处理：修理船
    /// </summary>
    public void Event_RepairBoat()
    {

        // Checked again at confirm time, because action points may have changed since
        // RefreshButton chose the state.
        if (AdventureData.actionPoint == AdventureData.ActionPointMax)
        {//船没有损坏。显示无需修理
            talkInfo.Key = "UI_Text_Tavern_NotNeedRepair";
            return;
        }
        // UseCoin is given the current price and its boolean result decides the outcome. A failure
        // leaves the counters and action points unchanged.
        if (SingletonComponent<AdventureControl>.Instance.UseCoin(GetRepairMoney()))
        {//花钱后还有钱绝对可以修吧

            talkInfo.Key = "UI_Text_Tavern_Repaired";
            AdventureData.actionPoint = AdventureData.ActionPointMax;
            HeroStateView.StaticRefresh();
            // The counter rises, but with RepairAddMoney at 0 the next price stays 100.
            RepairCount++;

            // Rebuilding after the counter change shows the "full" state right away and clears the
            // selection.
            RefreshButton();
            SingletonComponent<AudioManager>.Instance.SoundPlay("EVENTACTION/Repair");

        }
        else
        {//没钱
            talkInfo.Key = "UI_Text_Tavern_NoMoney";

        }



    }



    /// <summary>
    /// 按钮事件处理：治疗
    /// </summary>
    public void Event_Cure()
    {
        // When health is already full, the price text's parent is hidden, the slot gets one
        // forwarded click, and its SelectComponent is disabled, so the slot can't be selected
        // again from this point.
        if (AdventureData.heroData.health.GetValue() == AdventureData.heroData.health.GetMaxValue())
        {//治疗的时候处于满血状态
            talkInfo.Key = "UI_Text_Tavern_NotneedCure";
            cureButtonText.transform.parent.gameObject.SetActive(false);
            CureButton.transform.parent.GetComponent<SelectComponent>().OnPointerClick(null);
            CureButton.transform.parent.GetComponent<SelectComponent>().enabled = false;
            return;
        }
        if (SingletonComponent<AdventureControl>.Instance.UseCoin(GetCureMoney()))
        {
            // Two counters rise: the persistent "CureCount" adventure data and the local CureCount
            // that prices use. The first heal costs 30, the next 60, then 90.
            Global.AdventureData.AddData("CureCount", 1);
            CureCount++;
            talkInfo.Key = "UI_Text_Tavern_Cureed";
            // The heal uses the same 20 plus Event_CureImproveInTavern value shown on the label in
            // Refresh.
            AdventureData.heroData.health.ChangeValue(20 + AdventureData.Event_CureImproveInTavern);
            SingletonComponent<AudioManager>.Instance.SoundPlay("EVENTACTION/Heal_eat");
            HeroStateView.StaticRefresh();
            RefreshButton();


        }
        else
        {

            talkInfo.Key = "UI_Text_Tavern_NoMoney";
        }
    }



    /// <summary>
    /// 按钮事件处理：离开
    /// </summary>
    private void Event_Leave()
    {

        // The Leave button is hidden before the tavern closes. In this class only the tutorial
        // callback in Open turns it back on.
        LeaveButton.gameObject.SetActive(false);

        ViewBase<MapView>.Instance.Open(null);
        TipView.HideTip();
        Close();
    }

    /// <summary>
    /// 按钮处理事件：移除卡牌
    /// </summary>
    private void Event_ClickRemoveButton()
    {

        selectGroup.UnselectAll();
        TutorialView.AutoClose();
        // Only cards whose keyword list lacks "CK_CannotRemove" are offered, and the list is
        // rebuilt on every click.
        List<BattleCardModel> canRemoveCards = AdventureData.Cards.FindAll(x => !x.Card.KeyWords.Contains("CK_CannotRemove"));
        // RefreshButton is passed as the callback, so prices and coin checks are redrawn after the
        // removal view.
        ViewBase<UpgradeOrRemoveCardsView>.Instance.Open(canRemoveCards, 2, 1, BattleCardState.DECK, RefreshButton);

        // Shown at most once, and only while the overall tutorial isn't finished. The flag is set
        // right after the step opens.
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_Tavern_Remove") == 0)
        {
            ViewBase<TutorialView>.Instance.OpenNoMask("Tutorial_Tavern_Remove", Vector2.zero);
            Global.SingleDatas.SetData("Tutorial_Tavern_Remove", 1);
        }

    }

    /// <summary>
    /// 按钮处理事件：出售遗物
    /// </summary>
    private void Event_ClickSellButton()
    {
        selectGroup.UnselectAll();
        TutorialView.AutoClose();
        // Only relics with canRemove equal to 1 are offered for sale, and RefreshButton runs
        // afterwards because coins may have changed.
        ViewBase<SellRelicsView>.Instance.Open(AdventureData.Relics.FindAll(x => x.canRemove == 1).ToArray(), RefreshButton);

    }

    /// <summary>
    /// 按钮处理事件：镜界融合
    /// </summary>
    private void Event_ClickFusion()
    {
        selectGroup.UnselectAll();
        TutorialView.AutoClose();
        // The whole deck is passed unfiltered, and the callback is null, so the item buttons
        // aren't redrawn when fusion finishes.
        ViewBase<FusionView>.Instance.Open(AdventureData.Cards, 1, BattleCardState.DECK, null);
    }

    public int GetCureMoney()
    {
        // The price grows linearly with heals bought: 30 + CureCount × 30, so a count of 2 gives
        // 90.
        return CureBaseMoney + CureCount * CureAddMoney;
    }
    public int GetRepairMoney()
    {
        return RepairBaseMoney + RepairCount * RepairAddMoney;
    }
    public int GetRemoveMoney()
    {
        // 50 + RemoveCount × 50. RemoveCount is static, so any class that changes it also changes
        // this price.
        return RemoveBaseMoney + RemoveCount * RemoveAddMoney;
    }
}
