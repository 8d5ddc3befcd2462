/*
 * Runs the reward screen. After a battle, Open grants coins and deals random cards and relics to
 * pick from. GetFixedReward instead queues fixed card or relic lists and shows them one panel at a
 * time. Refresh does the lookups and listener wiring only while isInit is false. When enough picks
 * are made, OnSelectEnough moves the submit button under the first pick. OnSubmitEvent starts
 * IE_GetReward, which destroys unpicked items, adds picked cards and relics to the adventure one
 * by one, runs CloseEvent, and then shows the next queued panel or closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class RewardView : ViewBase<RewardView>
{
    Transform horizontal;
    SelectGroup selectGroup;
    public LocalizationListener buttonText;
    private Text CoinText;
    private Text TipText;
    private Button MapButton;
    Button submitButton;

    UnityAction CloseEvent;
    List<OnceReward> AllOnceRewards;
    public void Open(UnityAction OnInit = null, UnityAction CloseEvent = null)
    {
        // ShowRewardPanel later replaces this with the CloseEvent of each queued fixed reward.
        this.CloseEvent = CloseEvent;

        base.Open(OnInit);
        // Init uses CoinText, MapButton and selectGroup, so the setup in Refresh must have run
        // before it.
        Init();
    }
    public override void Refresh()
    {
        if (!isInit)
        {
            AllOnceRewards = new List<OnceReward>();
            transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
            TipText = transform.Find("BodyPanel/TipText").GetComponent<Text>();
            CoinText = transform.Find("BodyPanel/CoinText").GetComponent<Text>();
            submitButton = transform.Find("BodyPanel/Button").GetComponent<Button>();
            submitButton.onClick.AddListener(OnSubmitEvent);
            buttonText = transform.Find("BodyPanel/Button/Text").GetComponent<LocalizationListener>();
            horizontal = transform.Find("BodyPanel/Horizontal");
            selectGroup = gameObject.AddComponent<SelectGroup>();
            MapButton = transform.Find("BodyPanel/CheckMapButton").GetComponent<Button>();
            // Check Map hides this view's object and reactivates it from the callback handed to
            // MapView, so the dealt rewards and current picks are kept.
            MapButton.onClick.AddListener(() =>
            {
                ViewBase<RewardView>.Instance.gameObject.SetActive(false);
                ViewBase<MapView>.Instance.Open_CheckMap(() =>
                {
                    ViewBase<RewardView>.Instance.gameObject.SetActive(true);
                });
            });

            // The submit button and tip text stay hidden until OnSelectEnough reports enough
            // picks.
            submitButton.gameObject.SetActive(false);
            TipText.gameObject.SetActive(false);
        }
        ViewBase<HeroStateView>.Instance.ShowHeroState("UI_Text_Reward");

        base.Refresh();
    }
    public void Init()
    {
        AdventureData.ShowRelics.Clear();
        // The config is indexed by level minus one, so level 1 reads rewardConfigs[0].
        RewardConfig rewardConfig = AdventureData.rewardConfigs[AdventureData.level - 1];
        int coinCount = Utils_Mathf.Range(rewardConfig.minCoin, rewardConfig.maxCoin);
        //event add coin
        int coinImprove = coinCount * AdventureData.Event_CoinImprove / 100;
        SingletonComponent<AdventureControl>.Instance.ChangeCoin(coinCount + coinImprove);
        // A fixed reward panel hides the coin text and the map button; a battle reward shows both.
        CoinText.gameObject.SetActive(true);
        MapButton.gameObject.SetActive(true);
        // With a bonus the text has two lines, base coins and then extra coins; without one it
        // shows only the base amount.
        CoinText.text = AdventureData.Event_CoinImprove > 0 ?
            string.Format("+{0} {2}\n{3} +{1} " + LocalizationManager.GetParam("UI_Text_Coins"), coinCount, coinImprove, LocalizationManager.GetParam("UI_Text_Coins"), LocalizationManager.GetParam("UI_Text_ExtraCoins")) :
            string.Format("+{0} {1}", coinCount, LocalizationManager.GetParam("UI_Text_Coins"));
        

        Utils_Reward.CanSelectCardsFalls.Clear();
        // The allowed pick count is canGetNum plus Event_RewardCardImprove.
        selectGroup.InitCompent(rewardConfig.canGetNum + AdventureData.Event_RewardCardImprove, 1, TipView.OnUnselectElement, OnSelectEnough);


        // The number of offers is selectNum plus the event bonus, and each slot rolls its own type
        // through MathfReward.
        for (int i = 0; i < rewardConfig.selectNum+AdventureData.Event_RewardcanSelectCardImprove; i++)
        {
            int RewardType = Utils_Reward.MathfReward(rewardConfig);
            // Types 1 to 3 are cards and types above 3 are relics shifted down by 3, so type 5
            // asks GetRelicsNoRepeat for type 2. With the debug RewardOnlyRelics switch on, types
            // 1 to 3 become relics of the same number.
            if (RewardType <= 3 && !SingletonComponent<Test_Debug>.Instance.RewardOnlyRelics)
            {
                Card card = Utils_Reward.GetRewardCard(RewardType, rewardConfig, 1);
                AddCardToReward(card);
            }
            else
            {
                if (RewardType > 3)
                {
                    RewardType -= 3;
                }
                Relics relics = Utils_Reward.GetRelicsNoRepeat(RewardType, rewardConfig, 1);
                AddRelicsToReward(relics);
            }
        }
        // The reward tutorial opens only while neither the all-finished flag nor its own flag is
        // set, and its flag is set at once.
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_Reward") == 0)
        {
            ViewBase<TutorialView>.Instance.OpenNoMask("Tutorial_Reward", Vector2.zero);
            Global.SingleDatas.SetData("Tutorial_Reward", 1);
        }
    }

    public void GetFixedReward(string[] value, UnityAction CloseEvent)
    {
        // A fixed reward can arrive before the view was set up, so the setup in Refresh runs here
        // and isInit is set directly.
        if (!isInit)
        {
            Refresh();
            isInit = true;
        }
        CoinText.gameObject.SetActive(false);
        OnceReward onceReward = new OnceReward();
        onceReward.value = value;
        onceReward.CloseEvent = CloseEvent;
        AllOnceRewards.Add(onceReward);

        // Rewards are queued and only the first is shown now; IE_GetReward shows each later one
        // after the current one is collected.
        if (AllOnceRewards.Count == 1)
        {
            ShowRewardPanel(onceReward);
        }


    }

    public void ShowRewardPanel(OnceReward onceReward)
    {
        MapButton.gameObject.SetActive(false);
        CloseEvent = onceReward.CloseEvent;
        // Each fixed panel allows exactly one pick and removes the items of the previous panel.
        selectGroup.InitCompent(1, 1, TipView.OnUnselectElement, OnSelectEnough);
        Utils_Transform.DeleteAllChild(horizontal);

        // value holds pairs of type and ID: ["1","12","2","30"] gives card 12 and then relic 30,
        // and any type other than "1" is read as a relic.
        for (int i = 0; i < onceReward.value.Length; i += 2)
        {
            int ID = Utils_Mathf.StrToInt(onceReward.value[i + 1]);
            if (onceReward.value[i] == "1")
            {
                Card card = CardDictionary.GetNewParam(ID);
                AddCardToReward(card);
            }
            else
            {
                Relics relics = RelicsDictionary.GetParam(ID);
                AddRelicsToReward(relics);
            }
        }
    }
    public void AddCardToReward(Card card)
    {
        BattleCardModel battleCardModel = new BattleCardModel(card, BattleCardState.DECK, true);


        CardView cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(battleCardModel, Vector3.zero, Vector3.one, horizontal);

        SelectComponent selectComponent = cardView.gameObject.AddComponent<SelectComponent>();
        selectGroup.AddElement(selectComponent);
        selectComponent.OnSelected = cardView.OnSelected;
        // ChangeState is chained after the view's handler, so one selection event reaches both the
        // CardView and the SelectComponent.
        selectComponent.OnSelected += selectComponent.ChangeState;

        cardView.GetComponent<TipViewHelper>().Init(GameFlow.Reward, 1, card, null);
    }
    public void AddRelicsToReward(Relics relics)
    {
        GameObject obj = SingletonComponent<PrefabManager>.Instance.GetItemSetRelics(Vector3.zero, Vector3.one, horizontal);
        RelicsView relicsView = obj.AddComponent<RelicsView>();
        relicsView.SetRelices(relics);
        SelectComponent selectComponent = obj.gameObject.AddComponent<SelectComponent>();
        selectComponent.OnSelected = relicsView.OnSelected;
        selectComponent.OnSelected += selectComponent.ChangeState;
        selectGroup.AddElement(selectComponent);
        obj.GetComponent<Image>().raycastTarget = true;
        obj.GetComponent<TipViewHelper>().Init(GameFlow.Reward, 2, null, relics);
    }
    public override void Close()
    {
        // Closing sets the reward tutorial flag even when the tutorial was never shown.
        Global.SingleDatas.SetData("Tutorial_Reward", 1);
        TipView.HideTip();
        base.Close();
    }
    public void OnSelectEnough(bool state)
    {
        if (state)
        {
            // The button is parented to the first pick and placed 215 units below it;
            // OnSubmitEvent moves it back to BodyPanel.
            submitButton.transform.SetParent(selectGroup.selectedList[0].transform);
            submitButton.transform.localScale = Vector3.one;
            submitButton.transform.localPosition = new Vector3(0, -215, 0);
            submitButton.gameObject.SetActive(true);
            buttonText.Key= "UI_Text_Confirm";
            TipText.gameObject.SetActive(true);
        }
        else
        {
            submitButton.gameObject.SetActive(false);
            TipText.gameObject.SetActive(false);
            buttonText.Key = "UI_Text_Confirm";
        }
    }
    public void OnSubmitEvent()
    {
        TipView.HideTip();
        submitButton.transform.SetParent(transform.Find("BodyPanel"));
        submitButton.gameObject.SetActive(false);
        StartCoroutine(IE_GetReward());
        
    }
    IEnumerator IE_GetReward()
    {

        List<BattleCardModel> rewardCard = new List<BattleCardModel>();
        List<Relics> rewardRelics = new List<Relics>();
        // isNeedSelect splits the elements: picked ones are collected through their CardView or
        // RelicsView, and the rest are destroyed right away.
        for (int i = 0; i < selectGroup.selectElememts.Count; i++)
        {
            if (selectGroup.isNeedSelect(selectGroup.selectElememts[i]))
            {
                if (selectGroup.selectElememts[i].GetComponent<CardView>())
                {
                    rewardCard.Add(selectGroup.selectElememts[i].GetComponent<CardView>().GetBattleCardModel());
                }
                else
                {
                    rewardRelics.Add(selectGroup.selectElememts[i].GetComponent<RelicsView>().Relics);
                }
            }
            else
            {
                Destroy(selectGroup.selectElememts[i].gameObject);
            }
        }
        bool relicHandled = false;
        for (int i = 0; i < rewardCard.Count; i++)
        {

            SingletonComponent<AdventureControl>.Instance.AddCard(rewardCard[i]);
            yield return new WaitForSeconds(0.1f);
        }
        // Each relic waits until AddRelics calls either of its two callbacks, so relics are added
        // strictly one after another.
        for (int i = 0; i < rewardRelics.Count; i++)
        {
            relicHandled = false;
            SingletonComponent<AdventureControl>.Instance.AddRelics(rewardRelics[i],
                  () =>
                  {
                      relicHandled = true;
              },
                  () =>
                  {
                      relicHandled = true;
              });
            yield return new WaitUntil(() =>
            {
                return relicHandled;
            });
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.33f);
        if (CloseEvent != null)
        {
            CloseEvent();
        }
        // The shown fixed reward is at index 0, so it is dropped and the next one, if any, is
        // shown. After a battle reward the queue is empty and the view closes.
        if (AllOnceRewards.Count > 0)
        {
            AllOnceRewards.RemoveAt(0);
        }
        if (AllOnceRewards.Count > 0)
        {
            ShowRewardPanel(AllOnceRewards[0]);
        }
        else
        {
            Close();
        }
    }


}
