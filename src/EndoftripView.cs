/*
 * End-of-adventure summary. Open does all the bookkeeping in one pass: it scores the run, credits
 * repute and gold, advances the world's saved level and experience, records unlocks and
 * statistics, fills the summary texts and card list, then saves. Update then replays the
 * experience bar, stepping lastLevel and lastExp from their pre-run values toward the saved ones
 * one level segment at a time. RefreshExpSlider sizes each segment and AddOneReward counts each
 * level crossed. Continue passes the gold, repute and reached level configs to the reward view,
 * and two buttons switch between the summary and card list panels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class EndoftripView : ViewBase<EndoftripView>
{


    Text Text1, Text2, Text3, Text4, Text5, Text6, Text7, Text8,Text_Gold, Text_Repute, Text_Experience;

    Slider ExperienceSlider;

    Button Button_Continue;

    LocalizationListener TipText;

    Button Button_CardsList, Button_Summer;


    GameObject RewardImage;

    Text RewardNumText;

    /// <summary>
    /// lastLevel and lastExp start as the world level and experience before this run. Update
    /// advances them as the bar animates, so they follow the bar, not the saved data. rewardCount
    /// counts the levels shown as reached.
    /// </summary>
    int lastLevel, lastExp, rewardCount = 0;

    /// <summary>
    /// Level configs whose thresholds this run crossed, filled by Open's level loop and passed to
    /// the reward view.
    /// </summary>
    List<LevelConfig> canGetRewardLevel;

    /// <summary>
    /// Experience still to animate. It is set only in the mode 1 branch, so in other modes the bar
    /// stays idle. Update subtracts each segment and can leave it negative, which ends the
    /// animation.
    /// </summary>
    float Exp_Get= 0;

    /// <summary>
    /// True while one bar segment moves toward NextValue. actionTime counts seconds since that
    /// segment began and speeds up the motion.
    /// </summary>
    bool actionState;

    float NextValue, actionTime;

    public void Open(int isWin = 0,UnityAction OnInit = null)
    {
        SingletonComponent<AudioManager>.Instance.BGMPlayBattle("SOUNDTRACKS/Defeat");
        Global.InAdventure = false;
        Global.Inbattle = false;


        canGetRewardLevel = new List<LevelConfig>();

        transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "ending");
        // Only winning the final stage of a hunt can unlock it, and only if the unlock item was
        // kept. For type 1 the card or its upgraded card must be in the deck; otherwise the relic
        // list must hold the ID.
        if (Global.Mode == GameMode.Hunt && AdventureData.Stage == AdventureData.AllStageID.Length - 1 && isWin == 1)
        {
            bool holdsUnlockItem = false;
            int UnlockID = Global.CurrentHuntConfig.UnlockItemID;
            if (Global.CurrentHuntConfig.UnlockItemType == 1)
            {
                Card UnlockCard = CardDictionary.GetParam(UnlockID);
                if (AdventureData.Cards.Find(x=>x.Card.ID == UnlockCard.ID||x.Card.ID == UnlockCard.UpgradeCardID)!=null)
                {
                    holdsUnlockItem = true;
                }
            }
            else {
                if (AdventureData.Relics.Find(x => x.ID == UnlockID) != null) {
                    holdsUnlockItem = true;
                }
            }
            if (holdsUnlockItem)
            {
                Global.UpdateUnlockData("UnlockHunt_" + Global.CurrentHuntConfig.ID, 1);
            }
        }

        ViewBase<HeroStateView>.Instance.ShowHeroState("BodyPanel/UI_Text_Summary");
        ViewBase<HeroStateView>.Instance.HideBottomButton();

        Button_Continue = transform.Find("BodyPanel/SummerPanel/ContinueButton").GetComponent<Button>();

        Button_CardsList= transform.Find("BodyPanel/SummerPanel/CardList").GetComponent<Button>();
        Button_Summer= transform.Find("BodyPanel/CardsListPanel/SummerButton").GetComponent<Button>();
        Button_CardsList.onClick.AddListener(OpenCardsList);
        Button_Summer.onClick.AddListener(OpenSummary);

        Text_Gold = transform.Find("BodyPanel/SummerPanel/Image_Rewards/GoldImage/Num").GetComponent<Text>();
        Text_Repute = transform.Find("BodyPanel/SummerPanel/Image_Rewards/ReputeImage/Num").GetComponent<Text>();
        Text_Experience = transform.Find("BodyPanel/SummerPanel/Image_Rewards/ExperienceSlider/Text_Num").GetComponent<Text>();

        ExperienceSlider = transform.Find("BodyPanel/SummerPanel/Image_Rewards/ExperienceSlider").GetComponent<Slider>();


        RewardImage = transform.Find("BodyPanel/SummerPanel/Image_Rewards/RewardImage").gameObject;
        RewardNumText= transform.Find("BodyPanel/SummerPanel/Image_Rewards/RewardImage/Text").GetComponent<Text>();

        RewardImage.SetActive(false);


        Text1 = transform.Find("BodyPanel/SummerPanel/Image_Num/Image/Text_1").GetComponent<Text>();
        Text2 = transform.Find("BodyPanel/SummerPanel/Image_Num/Image/Text_2").GetComponent<Text>();
        Text3 = transform.Find("BodyPanel/SummerPanel/Image_Num/Image/Text_3").GetComponent<Text>();
        Text4 = transform.Find("BodyPanel/SummerPanel/Image_Num/Image/Text_4").GetComponent<Text>();
        Text5 = transform.Find("BodyPanel/SummerPanel/Image_Num/Image/Text_5").GetComponent<Text>();

        Text6 = transform.Find("BodyPanel/SummerPanel/Image_Num/Image/Text_6").GetComponent<Text>();
        Text7 = transform.Find("BodyPanel/SummerPanel/Image_Num/Image/Text_7").GetComponent<Text>();
        Text8 = transform.Find("BodyPanel/SummerPanel/Image_Num/Image/Text_8").GetComponent<Text>();

        TipText= transform.Find("BodyPanel/SummerPanel/Tips/Text").GetComponent<LocalizationListener>();


        // Turns the stored start time into the elapsed duration, which the time text and the
        // Playtime statistic read.
        AdventureData.startTime = Utils_Time.GetCurrentTime() - AdventureData.startTime;

        int BossCount = Global.AdventureData.GetValue("BossCount");

        // Score grows with levels and bosses, with rising bonuses after the first and second boss:
        // TotalLevel 10 and 3 bosses give 10 + 21 + 20 + 45 = 96.
        int ScoreNum = AdventureData.TotalLevel + 7 * BossCount + (BossCount > 1 ? ((BossCount - 1) * 10) : 0) +(BossCount>2? ((BossCount-2) * 45):0);

        // While the tutorial is unfinished, the fixed tip is shown. A run that ends after
        // Tutorial_FirstFinish is already set scores nothing.
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish")==0)
        {
            if (Global.SingleDatas.GetValue("Tutorial_FirstFinish") == 1)
            {
                ScoreNum = 0;
            }
            Global.SingleDatas.SetData("Tutorial_FirstFinish", 1);
            TipText.Key= "Tutorial_FixedTip";
        }
        else
        {
            TipText.Key = SingletonComponent<GameManager>.Instance.GetOneGameTip();
        }

        // Each reward scales by its event bonus percent using integer division: a score of 96
        // gives 384 gold, and a bonus of 25 makes it 384 * 125 / 100 = 480.
        int GoldAdd = ScoreNum * 4;
        GoldAdd = (GoldAdd * (100 + AdventureData.Event_GoldImprove)) / 100;
        int ReputeAdd = ScoreNum;
        ReputeAdd = (ReputeAdd * (100 + AdventureData.Event_ReputeImprove)) / 100;
        int ExpAdd = ScoreNum * 10;
        ExpAdd = (ExpAdd * (100 + AdventureData.Event_ExpImprove)) / 100;


        // Any result other than a win keeps 70 percent, truncated: 480 gold becomes 336.
        if (isWin != 1)
        {
            GoldAdd = (int)(GoldAdd * 0.7f);
            ReputeAdd = (int)(ReputeAdd * 0.7f);
            ExpAdd = (int)(ExpAdd * 0.7f);
        }

        // The stage the run ended on, used for the SDK level calls.
        StageConfig LastStage= StageConfigDictionary.GetParam(AdventureData.AllStageID[AdventureData.Stage]);

        Global.Repute += ReputeAdd;
        Text_Repute.text = ReputeAdd.ToString();

        Text1.text = "<color=#E5B86E>" + LocalizationManager.GetParam("UI_Text_Damage")+" </color> "
            + Mathf.Abs(Global.AdventureData.GetValue("DamgeCount"));
        Text2.text = "<color=#E5B86E>" + LocalizationManager.GetParam("UI_Text_KillEnemy") + " </color> "
            + Global.AdventureData.GetValue("EnemyCount");
        Text3.text = "<color=#E5B86E>" + LocalizationManager.GetParam("UI_Text_KillBoss") + " </color> "
            + Global.AdventureData.GetValue("BossCount");
        Text4.text = "<color=#E5B86E>" + LocalizationManager.GetParam("UI_Text_GetCoins") + " </color> "
            + Global.AdventureData.GetValue("CoinsCount");

        Text6.text = "<color=#E5B86E>" + LocalizationManager.GetParam("UI_Text_UpgradeCardCount") + " </color> "
            + Global.AdventureData.GetValue("UpgradeCardCount");
        Text7.text = "<color=#E5B86E>" + LocalizationManager.GetParam("UI_Text_RemoveCardCount") + " </color> "
            + Global.AdventureData.GetValue("RemoveCardCount");
        Text8.text = "<color=#E5B86E>" + LocalizationManager.GetParam("UI_Text_ConsumeCardCount") + " </color> "
            + Global.AdventureData.GetValue("ConsumeCardCount");

        // Hours appear only once at least one has passed, and each part is padded to two digits,
        // as in 01:05:09 or 05:09.
        if (AdventureData.startTime.Hours > 0)
        {
            Text5.text = "<color=#E5B86E>" + LocalizationManager.GetParam("UI_Text_Time") + " </color> "
                + string.Format("{0}:{1}:{2}", AdventureData.startTime.Hours.ToString().PadLeft(2, '0'), AdventureData.startTime.Minutes.ToString().PadLeft(2, '0'), AdventureData.startTime.Seconds.ToString().PadLeft(2, '0'));

        }
        else
        {
            Text5.text = "<color=#E5B86E>" + LocalizationManager.GetParam("UI_Text_Time") + " </color> "
            + string.Format("{0}:{1}", AdventureData.startTime.Minutes.ToString().PadLeft(2, '0'), AdventureData.startTime.Seconds.ToString().PadLeft(2, '0'));
        }
        // Gold and the animated experience are granted only in mode 1, and other modes hide their
        // widgets. The level loop below still adds ExpAdd to the saved world progress in every
        // mode.
        if (Global.Mode == 1)
        {
            Global.Gold += GoldAdd;
            Text_Gold.text = GoldAdd.ToString();
            Exp_Get = ExpAdd;
        }
        else
        {
            Text_Gold.transform.parent.gameObject.SetActive(false);
            ExperienceSlider.gameObject.SetActive(false);
        }

        // Read before the update below, so the bar can start from the old values.
        lastLevel = Global.SingleDatas.GetValue("Level_World_" + Global.World);
        lastExp = Global.SingleDatas.GetValue("Exp_World_" + Global.World);

        RefreshExpSlider();

        int newLevel = lastLevel;
        int newExp = lastExp+ ExpAdd;
        LevelConfig OneLevelConfig = LevelConfigDictionary.GetParamList().Find(x => x.World == Global.World && x.Level == (newLevel + 1));
        // Levels up while experience strictly exceeds the next threshold. From level 2 with 80
        // exp, adding 300 against thresholds 200 then 250 gives 380 - 200 = 180 at level 3; 180 is
        // not above 250, so level 3 with 180 is saved. Each crossed level unlocks its card
        // together with its upgraded card, or its relic.
        while (OneLevelConfig != null && newExp>OneLevelConfig.LevelExp) {
            newExp -= OneLevelConfig.LevelExp;

            canGetRewardLevel.Add(OneLevelConfig);

            if (OneLevelConfig.Type == 1) {

                Card UnlockCard = CardDictionary.GetParam(OneLevelConfig.UnlockItemID);
                Global.UnlockDatas.SetData("FoundCard_" + OneLevelConfig.UnlockItemID, 1);
                Global.UpdateUnlockData("UnlockCard_" + UnlockCard.ID, 1);
                Global.UpdateUnlockData("UnlockCard_" + UnlockCard.UpgradeCardID, 1);

            } else if (OneLevelConfig.Type == 2) {
                Global.UnlockDatas.SetData("FoundRelics_" + OneLevelConfig.UnlockItemID, 1);
                Global.UpdateUnlockData("UnlockRelics_" + OneLevelConfig.UnlockItemID, 1);
            }
            newLevel++;

            OneLevelConfig = LevelConfigDictionary.GetParamList().Find(x => x.World == Global.World && x.Level == (newLevel + 1));

            // With no further level config the world is at its top level, and leftover experience
            // is dropped to 0.
            if (OneLevelConfig == null)
            {
                newExp = 0;
                break;
            }
        }

        Global.SingleDatas.SetData("Level_World_" + Global.World, newLevel);
        Global.SingleDatas.SetData("Exp_World_" + Global.World, newExp);

        // GoldAdd and ReputeAdd are captured here, already added to Global above, and passed to
        // the reward view together with the level list.
        Button_Continue.onClick.AddListener(() => ShowAllCanGetReward(GoldAdd, ReputeAdd, canGetRewardLevel));

        // Builds the card list, then hides its panel so the summary shows first.
        CardsSummary();
        Button_Summer.transform.parent.gameObject.SetActive(false);


        base.Open(OnInit);


        // Statistics are recorded only if the tutorial was already complete; otherwise this run
        // just marks it complete.
        if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0)
        {
            Global.SingleDatas.SetData("Tutorial_AllFinish", 1);
        }
        else
        {
            ///统计数据
            int seconds = (int)AdventureData.startTime.TotalSeconds;
            Global.SingleDatas.AddData("DefeatEnemies", Global.AdventureData.GetValue("EnemyCount"));
            Global.SingleDatas.AddData("DefeatBosses", Global.AdventureData.GetValue("BossCount"));
            Global.SingleDatas.AddData("Playtime", seconds);
            // A stored value of 0 means no fastest time has been recorded yet; only a win counts.
            if (isWin == 1 && (seconds < Global.SingleDatas.GetValue("FastestVictory") || Global.SingleDatas.GetValue("FastestVictory") == 0))
            {
                Global.SingleDatas.SetData("FastestVictory", seconds);
            }
            if (isWin == 1)
            {
                SDKHelper.FinishLevel(LastStage.ID.ToString());
                // Winning the final stage also counts the game as beaten and reports the world to
                // achievements.
                if (AdventureData.Stage == AdventureData.AllStageID.Length - 1)
                {
                    Global.SingleDatas.AddData("BeatTheGame");

                    SingletonComponent<AchievementControl>.Instance.FinishGame(Global.World);

                }
            }
            else
            {
                Global.SingleDatas.AddData("Failures");
                SDKHelper.FailLevel(LastStage.ID.ToString());
            }

        }

        // Saves everything changed above, including progress, unlocks and statistics.
        Singleton<Utils_GameSave>.Instance.QuickSave();
    }
    // Update is called once per frame
    void Update()
    {
        // Starts a new segment: the bar is reset to lastLevel's range, NextValue becomes the
        // segment's end (capped at maxValue), and Exp_Get keeps what overflows. In the trace
        // above, 80 of 200 plus 300 targets 200 with 180 left. After the level-up, the next
        // segment targets 180 of 250 and leaves -70, so the bar ends where the saved data does.
        if ((!actionState)&&Exp_Get>0) {
            RefreshExpSlider();

            if (ExperienceSlider.maxValue <= ExperienceSlider.value + Exp_Get)
            {
                NextValue = ExperienceSlider.maxValue;
            }
            else {
                NextValue = ExperienceSlider.value + Exp_Get;
            }
            Exp_Get = (ExperienceSlider.value+ Exp_Get- ExperienceSlider.maxValue);

            // Without a next level, RefreshExpSlider has already filled the bar and cleared
            // Exp_Get, so no segment starts.
            if (LevelConfigDictionary.GetParamList().Find(x => x.World == Global.World && x.Level == (lastLevel + 1))!=null)
            {
                actionState = true;
                actionTime = 0;
            }
        }

        if (actionState) {

            actionTime += Time.deltaTime;

            float distance = Mathf.Abs(ExperienceSlider.value - NextValue);

            // Within 0.02 of the target the bar snaps to it. Reaching maxValue with experience left
            // over counts as one visual level-up and stops this segment, so the next frame starts
            // the following one; exactly maxValue stays at the level, as the saved data does.
            if (distance < 0.02&& NextValue>0)
            {
                ExperienceSlider.value = NextValue;
                if (NextValue== ExperienceSlider.maxValue && Exp_Get > 0)
                {
                    lastLevel ++;
                    lastExp = 0;
                    AddOneReward();
                    actionState = false;
                }
                else
                {
                    lastExp = (int)NextValue;
                }
                NextValue = 0;
                Text_Experience.text = ExperienceSlider.value + "/" + ExperienceSlider.maxValue;
            }
            else if(NextValue > 0)
            {
                // The Lerp step grows with elapsed time and shrinks with the remaining distance,
                // never below 5 percent of the gap per frame. Lerp clamps it to 1, so a large
                // value jumps straight to the target.
                ExperienceSlider.value = Mathf.Lerp(ExperienceSlider.value, NextValue, Mathf.Clamp(Time.deltaTime * 120 * actionTime / distance,0.05f,100));
                Text_Experience.text = ExperienceSlider.value + "/" + ExperienceSlider.maxValue;

            }
        }
    }

    /// <summary>
    /// Sizes the bar for the level after lastLevel and places it at lastExp. At the top level it
    /// shows a full bar at the current level's threshold and zeroes Exp_Get, so Update stops.
    /// </summary>
    void RefreshExpSlider() {
        LevelConfig OneLevelConfig=LevelConfigDictionary.GetParamList().Find(x => x.World == Global.World && x.Level == (lastLevel+1));
        if (OneLevelConfig != null)
        {
            ExperienceSlider.maxValue =  OneLevelConfig.LevelExp;
            ExperienceSlider.value = lastExp;
            Text_Experience.text = ExperienceSlider.value + "/" + ExperienceSlider.maxValue;
        }
        else {
            OneLevelConfig = LevelConfigDictionary.GetParamList().Find(x => x.World == Global.World && x.Level == lastLevel);
            ExperienceSlider.maxValue =  OneLevelConfig.LevelExp;
            ExperienceSlider.value =  OneLevelConfig.LevelExp;
            Text_Experience.text = ExperienceSlider.value + "/" + ExperienceSlider.maxValue;

            Exp_Get = 0;
        }
    }

    /// <summary>
    /// Counts one level crossed; the world's reward bag icon is loaded only when the image is first
    /// shown.
    /// </summary>
    public void AddOneReward() {
        rewardCount++;

        if (!RewardImage.activeSelf)
        {
            RewardImage.GetComponent<Image>().sprite= SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "Icon_rewardbag0"+Global.World);
        }
        RewardImage.SetActive(true);
        RewardNumText.text = rewardCount.ToString();
    }


    /// <summary>
    /// The last callback passed to the reward view restarts the game, and this summary closes right
    /// after opening it.
    /// </summary>
    public void ShowAllCanGetReward(int gold, int repute, List<LevelConfig> levelConfigs) {
        ViewBase<UnlockRewardView>.Instance.Open(gold, repute, levelConfigs, null, () => {
            SingletonComponent<GameManager>.Instance.ReStartGame();
        });
        this.Close();
    }

    /// <summary>
    /// Lists the deck in four groups by card type and shows the total deck size on the card list
    /// button.
    /// </summary>
    public void CardsSummary() {
        List<BattleCardModel> Cards = AdventureData.Cards;

        AddCardsToPanel("UI_Text_Melee", Cards.FindAll(x => x.Card.CardType == CardTypeEnum.Melee));
        AddCardsToPanel("UI_Text_Range", Cards.FindAll(x => x.Card.CardType == CardTypeEnum.Range));
        AddCardsToPanel("UI_Text_Skill", Cards.FindAll(x => x.Card.CardType == CardTypeEnum.Skill));
        AddCardsToPanel("UI_Text_Curse", Cards.FindAll(x => x.Card.CardType == CardTypeEnum.Curse));
        Button_CardsList.transform.Find("NumImage/Text").GetComponent<Text>().text = Cards.Count.ToString();
    }
    /// <summary>
    /// Empty groups add nothing. Otherwise a header line with the localized type and count comes
    /// first, then the card IDs are sorted and counted with DataRegister. Each entry it returns
    /// becomes a line of X, its value and the card name, with IDs above 10000 in green with an
    /// asterisk. One more line, left with the prefab's own text, ends the group.
    /// </summary>
    public void AddCardsToPanel(string TypeName,List<BattleCardModel> cards) {
        if (cards.Count > 0)
        {
            Transform Panel = transform.Find("BodyPanel/CardsListPanel/Image");

            Text text = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/CardsListPanelText", Vector3.zero, Vector3.one, Panel).GetComponent<Text>();
            text.text = "  <color=#F7C479>"+LocalizationManager.GetParam(TypeName)+"</color> " + cards.Count;

            List<int> CardsID = new List<int>();

            for (int i = 0; i < cards.Count; i++)
            {
                CardsID.Add(cards[i].Card.ID);
            }

            CardsID.Sort();

            DataRegister registerData = new DataRegister();
            for (int i = 0; i < CardsID.Count; i++)
            {
                registerData.AddData(CardsID[i].ToString(), 1);
            }
            List<stringIntKV> registerDatas= registerData.ToArray();


            for (int i = 0; i < registerDatas.Count; i++)
            {
                Text textShow = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/CardsListPanelText", Vector3.zero, Vector3.one, Panel).GetComponent<Text>();
                string UIString = "X" + registerDatas[i].value;
                int CardID = int.Parse(registerDatas[i].name);
                if (CardID>10000)
                {
                    UIString += "  <color=#9BE254>" + LocalizationManager.GetParam(CardDictionary.GetParam(CardID).CardName)+"*</color>";
                }
                else
                {
                    UIString += "  " + LocalizationManager.GetParam(CardDictionary.GetParam(CardID).CardName);
                }
                
                
                textShow.text = UIString;
            }

            SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/CardsListPanelText", Vector3.zero, Vector3.one, Panel).GetComponent<Text>();

        }
    }

    /// <summary>
    /// The two panels are the parents of the two buttons, and showing one hides the other.
    /// </summary>
    public void OpenCardsList() {
        Button_CardsList.transform.parent.gameObject.SetActive(false);
        Button_Summer.transform.parent.gameObject.SetActive(true);
    }
    public void OpenSummary()
    {
        Button_CardsList.transform.parent.gameObject.SetActive(true);
        Button_Summer.transform.parent.gameObject.SetActive(false);
    }
    
}
