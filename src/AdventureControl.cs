/*
 * Runs one adventure: it starts a new run or restores a saved one into the static AdventureData
 * fields, advances stages, and keeps the deck, relics and coins in that state. CreateNewAdventrue
 * and LoadAdventure both fill AdventureData and the enemy-team pool, and both end by calling
 * LoadingView.LoadingBattle with OpenMap as the continuation. A new run passes through NextStage,
 * which also prepares each later stage. Relic changes must be followed by RefreshRelicsEffect,
 * which rebuilds every global modifier from the current relic lists. Card and relic events run as
 * coroutines on this component through EventActionInterpreter, and some callers wait for each
 * one's completion callback before starting the next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using System;
using System.Linq;
using UnityEngine.UI;
using DG.Tweening;

public class AdventureControl : SingletonComponent<AdventureControl> {

    //创建新的冒险
    public void CreateNewAdventrue(int SkinID, int[] stageIDs){
        // The run state is reset in an order later steps rely on: Stage is -1 so NextStage raises
        // it to 0 and also fills action points, and cardsNum is 0 so the starter cards get numbers
        // 1, 2, 3 and on.
        SDKHelper.Instance.Event("AdventureStart", "Hero"+SkinID);
      
        AdventureData.startTime = Utils_Time.GetCurrentTime();
        AdventureData.Stage = -1;
        AdventureData.AllStageID = stageIDs;
        AdventureData.cardsNum = 0;
        AdventureData.TotalLevel = 0;

        Skin skin = SkinDictionary.GetNewParam(SkinID);
        AdventureData.CurrentSkin = skin;
        AdventureData.heroData = new CharacterInBattleModel(
            CharacterDictionary.GetNewParam(skin.CharacherID),
               skin.maxHealth,
               skin.maxHealth);
        //创建货币
        AdventureData.Coins = new CharacterAttribute(9999,  //货币存储上限
                                                    skin.StartCoins, //货币初始数量
                                                    null,  //无效果的
                                                    null);
        //初始化遗物列表
        AdventureData.Relics = new List<Relics>();
        AdventureData.HideRelics = new List<Relics>();
        AdventureData.ShowRelics = new List<Relics>();
        //初始化卡牌列表
        AdventureData.Cards = new List<BattleCardModel>();
        // Relics and HideRelics must already exist here, because AddCard starts
        // GlobalEventListener, which iterates both lists. A foreach over a null list would throw.
        for(int i =0;i<skin.Cards.Length;i++){
            var bcm = new BattleCardModel(
                CardDictionary.GetNewParam(skin.Cards[i]),BattleCardState.DECK, true, GetOneBattleCardNum());
            AdventureControl.Instance.AddCard(bcm);

        }
        //教学全部完成后，直接给予已启用的天赋
        if(Global.SingleDatas.GetValue("Tutorial_AllFinish") == 1){
            // Enabled entries of this shop-item type have their AdventureEffect actions started.
            // The coroutines are not awaited, and RefreshRelicsEffect then rebuilds the global
            // modifiers.
            var allRelics = MainShopItemInfoDictionary.GetParamList().FindAll(x => x.Type == 4 );
            for(int i =0;i<allRelics.Count;i++){
                if(allRelics[i].Enable == 1){
                    StartCoroutine(EventActionInterpreter.Instance.IE_InterpreterEventEffect(allRelics[i].AdventureEffect.baseActions));
                }
            }
            RefreshRelicsEffect();
        }



        //设置本次冒险可使用的怪物
        AdventureData.AllCanUseEnemyTeam = EnemyTeamDictionary.GetParamList().FindAll(x => x.Modes.Contains(Global.Mode) && x.Worlds.Contains(Global.World));
        // With no team matching both the mode and the world, the pool falls back to every team,
        // with an error logged. It has to be filled before NextStage, because NextStage calls
        // GetEnemyTeam, which reads this pool.
        if(AdventureData.AllCanUseEnemyTeam.Count == 0){
            Debug.LogError(string .Format( "模式{0}的世界{1}没有怪物" ,Global.Mode,Global.World) );
            AdventureData.AllCanUseEnemyTeam =  new List<EnemyTeam>(EnemyTeamDictionary.GetParamAll());
        }
     
        // NextStage picks the first stage, builds its map and opens the loading view.
        NextStage();
    }
    //加载冒险
    public void LoadAdventure(DataRegister BattleDatas){
        // Each value comes from the saved register by key. The run is rebuilt from stored numbers
        // without calling NextStage, so no start-of-stage effects or health refill happen.
        Skin skin = SkinDictionary.GetNewParam(BattleDatas.GetValue("SkinID"));
        AdventureData.CurrentSkin = skin;
        AdventureData.heroData = new CharacterInBattleModel(
            CharacterDictionary.GetNewParam(skin.CharacherID),
               BattleDatas.GetValue("Health"),
               BattleDatas.GetValue("HealthMax"));
        //创建货币
        AdventureData.Coins = new CharacterAttribute(9999,  //货币存储上限
                                                    BattleDatas.GetValue("Coin"), //货币初始数量
                                                    null,  //无效果的
                                                    null);
        // startTime is moved back by the saved elapsed seconds so the run clock keeps counting.
        // For example, if now is 5000 s and Time is 300, startTime becomes 4700 s.
        AdventureData.startTime = System.TimeSpan.FromSeconds (Utils_Time.GetCurrentTime().TotalSeconds - BattleDatas.GetValue("Time"));

        //初始化卡牌列表
        AdventureData.Cards = new List<BattleCardModel>();
        AdventureData.Relics = new List<Relics>();
        AdventureData.HideRelics = new List<Relics>();
        AdventureData.ShowRelics = new List<Relics>();

        // Restoring the counter makes GetOneBattleCardNum carry on after the highest saved card
        // number, not start again at 1.
        AdventureData.cardsNum = BattleDatas.GetValue("LastDeckID");

        List<int> allStageIDs = new List<int>();


        // Each record name is split on '_': the first part chooses the record type and the second
        // part, if any, carries extra data. For example, "Card_7" holding a card ID makes card
        // number 7 with that ID.
        foreach(stringIntKV kv in BattleDatas.ToArray()){
            int val = kv.value;
            var nameParts = kv.name.Split('_');
            //判断是什么类型的记录
            try{
                // An exception while reading one record is caught, and that record's remaining
                // steps are skipped. Any assignment it made before the exception stays in place.
                switch(nameParts[0]){
                    case "Card":
                        var bcm = new BattleCardModel( CardDictionary.GetNewParam(val),
                                                        BattleCardState.DECK,true,int.Parse(nameParts[1]));
                        AdventureData.Cards.Add(bcm);
                        break;
                    case "Relics":
                        var relics = RelicsDictionary.GetParam(val);
                        AdventureData.Relics.Add(relics);
                        break;
                     case "HideRelics":
                        var hiderelics = RelicsDictionary.GetParam(val);
                        AdventureData.HideRelics.Add(hiderelics);
                        break;
                     case "ShowRelics":
                        var showrelics = RelicsDictionary.GetParam(val);
                        AdventureData.ShowRelics.Add(showrelics);
                        break;
                     case "Event":
                        var eventID = int.Parse(nameParts[1]);
                        var eventC = EventConfigDictionary.GetParam(eventID);
                        // This writes into the config object returned by EventConfigDictionary, so
                        // the saved Enable value is what GetOneEvent's first filter reads later.
                        eventC.Enable = val;
                        break;

                     case "Map":
                        AdventureData.Layers = MapGenerator.DeSerializableMap(nameParts[1]);
                        // The value packs a layer and a point as layer*10+point, so 23 means layer
                        // 2, point 3. The encoding only distinguishes point indexes 0 to 9.
                        int layer = val/10;
                        int point = val%10;
                        AdventureData.currentPoint = AdventureData.Layers[layer].m_CheckPoints[point];
                        break;
                    case "StageID":
                        allStageIDs.Add(val);
                        break;
                }
            }catch{
               
            }
        }

        //设置可使用的怪物
        AdventureData.AllCanUseEnemyTeam = EnemyTeamDictionary.GetParamList().FindAll(x => x.Modes.Contains(Global.Mode) && x.Worlds.Contains(Global.World));
        if(AdventureData.AllCanUseEnemyTeam.Count == 0){
            Debug.LogError(string .Format( "模式{0}的世界{1}没有怪物" ,Global.Mode,Global.World) );
            AdventureData.AllCanUseEnemyTeam =  new List<EnemyTeam>(EnemyTeamDictionary.GetParamAll());
        }

        // Effects are rebuilt from the restored relic lists. Only their global actions are
        // applied; relic get-events are not run again.
        RefreshRelicsEffect();
        AdventureData.Stage = BattleDatas.GetValue("Stage");
        AdventureData.level = BattleDatas.GetValue("Level");
        AdventureData.TotalLevel = BattleDatas.GetValue("TotalLevel");
        AdventureData.actionPoint = BattleDatas.GetValue("ActionPoints");
        AdventureData.AllStageID = allStageIDs.ToArray();


        var stageID =  AdventureData.StageID;
        AdventureData.layerConfigs = LayerConfigDictionary.GetParamList().FindAll(x => x.MapID == stageID );
        AdventureData.rewardConfigs = RewardConfigDictionary.GetParamList().FindAll(x => x.MapID == stageID );
        var sConfig = StageConfigDictionary.GetParam(stageID);
        // Pads the reward configs up to the stage's LayerCount with reward config 0. For example,
        // with LayerCount 8 and 5 matching configs, 3 copies are added; with enough configs
        // already, the loop does not run.
        for(int i = sConfig.LayerCount - AdventureData.rewardConfigs.Count ;i>0;i--){
            var rConfig = RewardConfigDictionary.GetParam(0);
            AdventureData.rewardConfigs.Add(rConfig);
        }
        // Adds default layers with an action point range of {3,6}. Each takes the Difficulty of
        // the entry at index Count/2 after it is added: going from 5 to 6 entries copies index 3.
        for(int i = sConfig.LayerCount - AdventureData.layerConfigs.Count ;i>0;i--){
            var lConfig = new LayerConfig();
            AdventureData.layerConfigs.Add(lConfig);           
            lConfig.ActionPointRange = new int[]{3,6};
            lConfig.Difficulty = AdventureData.layerConfigs[AdventureData.layerConfigs.Count/2].Difficulty;
        }
        //设置BossTeam
        Global.BossTeam = EnemyTeamDictionary.GetParam(BattleDatas.GetValue("BossTeam"));


        //准备战斗场景
        ViewBase<LoadingView>.Instance.LoadingBattle(Global.World, AdventureData.Cards, OpenMap);
       
    }

    //进入下个章节
    public void NextStage(){
        // Action points are filled to the maximum only before the first stage. Later stages add to
        // the points left over instead.
        if(AdventureData.Stage ==  -1 ){
            AdventureData.actionPoint = AdventureData.ActionPointMax;
        }


        AdventureData.Stage++;
        var stageid =  AdventureData.StageID;
        SingletonComponent<AchievementControl>.Instance.StartStage(stageid);

        AdventureData.level = 0;
        AdventureData.layerConfigs = LayerConfigDictionary.GetParamList().FindAll(x => x.MapID == stageid );
        AdventureData.rewardConfigs = RewardConfigDictionary.GetParamList().FindAll(x => x.MapID == stageid );

        AdventureData.heroData.ChangeHealth(AdventureData.heroData.health.GetMaxValue());

        var sConfig = StageConfigDictionary.GetParam(stageid);
        SDKHelper.StartLevel(sConfig.ID.ToString());

        // The stage's bonus is added and the result is held in 0..ActionPointMax. For example, 4
        // left plus 3 with a maximum of 6 gives 6.
        AdventureData.actionPoint = Mathf.Clamp(AdventureData.actionPoint + sConfig.ActionPoint,0,AdventureData.ActionPointMax);

        // Padding must come before GetEnemyTeam below, which indexes layerConfigs[LayerCount-1].
        // Without it, a stage with fewer configs than layers would index past the end.
        for(int i = sConfig.LayerCount - AdventureData.rewardConfigs.Count ;i>0;i--){
            var rConfig = RewardConfigDictionary.GetParam(0);
            AdventureData.rewardConfigs.Add(rConfig);
        }
        for(int i = sConfig.LayerCount - AdventureData.layerConfigs.Count ;i>0;i--){
            var lConfig = new LayerConfig();
            AdventureData.layerConfigs.Add(lConfig);           
            lConfig.ActionPointRange = new int[]{3,6};
            lConfig.Difficulty = AdventureData.layerConfigs[AdventureData.layerConfigs.Count/2].Difficulty;
        }

        // The boss comes from the config of the last layer.
        Global.BossTeam = GetEnemyTeam(sConfig.LayerCount);

       

        //生成地图
        if(sConfig.FixedMapIDs != null && sConfig.FixedMapIDs.Length > 0){
            // A stage with fixed maps uses one of them, picked at random. Otherwise a map is
            // generated from the stage config.
            int mapID = sConfig.FixedMapIDs[Utils_Mathf.Range(0,sConfig.FixedMapIDs.Length)];
            AdventureData.Layers = FixedMapDictionary.GetParam(mapID).LayerGroup;
        }else{
            AdventureData.Layers = MapGenerator.CreateMap(StageConfigDictionary.GetParam(stageid));
        }
        

       
        // Each stage begins at the first checkpoint of its first layer.
        AdventureData.currentPoint = AdventureData.Layers[0].m_CheckPoints[0];
        
        // In Hunt mode, the last stage replaces the random boss with the hunt config's team. The
        // replacement runs after the pick above, so it wins.
        if(Global.Mode == GameMode.Hunt && AdventureData.Stage == AdventureData.AllStageID.Length-1){
            Global.BossTeam = EnemyTeamDictionary.GetParam(Global.CurrentHuntConfig.EnemyTeamID);
        }

        Global.AdventureData.AddData("HuntEventState", 1);


        //开始章节的效果
        if(AdventureData.CurrentSkin.StartEvent != null && AdventureData.Stage ==0){
            // Skin start events run only on the first stage (Stage 0). They are started without
            // waiting for them to finish.
            foreach(EventActionTree eat in AdventureData.CurrentSkin.StartEvent){
                StartCoroutine(EventActionInterpreter.Instance.IE_InterpreterEventEffect(eat.baseActions,BattleHelper.GetHeroData()));
            }
        }



        ViewBase<LoadingView>.Instance.LoadingBattle(Global.World, AdventureData.Cards, OpenMap);
    }



    public void OpenMap(){
        ViewBase<MapView>.Instance.Open(null);
    }
    //生成一张卡的ID，自增量，用于录制卡片id(注意:召唤单元，战斗生成的卡，强化卡等有独立的idmanager)
    public int GetOneBattleCardNum(){
        // Increments before returning, so after cardsNum is set to 0 the first number handed out
        // is 1.
        AdventureData.cardsNum ++;
        return AdventureData.cardsNum;
    }
    /// <summary>
    /// 随即获取某一关卡的敌人
    /// </summary>
    /// <param name="layerID"></param>
    /// <returns></returns>
    public EnemyTeam GetEnemyTeam(int layerID){
        // layerID counts from 1, so layerID 1 reads layerConfigs[0].
        var lc = AdventureData.layerConfigs[layerID - 1];
        // Difficulty is a half-open range [Difficulty[0], Difficulty[1]), so with {2,5} teams of
        // difficulty 2, 3 and 4 qualify and 5 does not. This first filter also requires PlayState
        // 1.
        var enemyTeams = AdventureData.AllCanUseEnemyTeam.FindAll(x => x.Difficulty >= lc.Difficulty[0] 
                                                                                && x.Difficulty< lc.Difficulty[1] && x.PlayState ==1);
        // Second try: same difficulty range, with the PlayState condition dropped.
        if(enemyTeams.Count == 0){
            enemyTeams = AdventureData.AllCanUseEnemyTeam.FindAll(x => x.Difficulty >= lc.Difficulty[0] 
                                                                                && x.Difficulty< lc.Difficulty[1] );
        }
        // Last resort: the whole pool, with an error logged.
        if(enemyTeams.Count == 0){
            Debug.LogError(string .Format( "找不到对应难度的怪物{0}-{1}" ,lc.Difficulty[0],lc.Difficulty[1]) );
            enemyTeams = AdventureData.AllCanUseEnemyTeam;
        }

     

        



        
        EnemyTeam et = enemyTeams[Utils_Mathf.Range(0,enemyTeams.Count)];
        // The chosen team is set to PlayState 0, which the first filter above excludes.
        et .PlayState = 0;

        return et;

    }
    /// <summary>
    /// 随即获取一个事件
    /// </summary>
    /// <returns></returns>
    public EventConfig GetOneEvent(){
        List<EventConfig> allEvents = EventConfigDictionary.GetParamList();
        
        List<EventConfig> canUseEvents = new List<EventConfig>();
        // An event is a candidate if any of its World entries is the current world. An event
        // listing the same world twice is added twice.
        for(int i=0;i<allEvents.Count;i++){
            for(int j=0; j<allEvents[i].World.Length;j++){
                if(allEvents[i].World[j] == Global.World){
                    canUseEvents.Add(allEvents[i]);
                }
            }
        }

        // First choice: events with ID under 1000 that are enabled and whose LevelRange [min,max)
        // contains TotalLevel. For example, a range of {3,6} matches TotalLevel 3 to 5.
        List<EventConfig> events =  canUseEvents.FindAll(x => x.ID<1000 && x.Enable == 1 && x.LevelRange[0] <= AdventureData.TotalLevel && x.LevelRange[1] > AdventureData.TotalLevel );
        //如果没有可用的事件，则使用 可重复事件
        if(events == null || events.Count == 0){
            // Second choice: ignores Enable but requires Repeat 1.
            events = canUseEvents.FindAll(x => x.ID<1000 && x.LevelRange[0] <= AdventureData.TotalLevel && x.LevelRange[1] > AdventureData.TotalLevel && x.Repeat == 1);
        }
        //如果还没有可用事件，则(没有可用的可重新激活的事件了,则使用可重复事件)
        if(events == null || events.Count == 0){
            Debug.Log("无事件可用" );
            // Third choice: repeatable events with ID under 1000, at any level.
            events = canUseEvents.FindAll(x => x.ID<1000 && x.Repeat == 1);
        }
        EventConfig ret = null;

        //筛选出符合限制条件的事件
        bool isFound = false; 
        // Candidates are drawn at random without replacement until one passes its Determine
        // condition. If none passes, ret holds the last one drawn; if the list was empty, ret
        // stays null.
        while(!isFound && events.Count > 0){
            
            ret = events[Utils_Mathf.Range(0,events.Count)];

            events.Remove(ret);

            isFound =  DetermineInterPreter.InterPreter(ret.Determine, 
                                                       AdventureData.heroData, 
                                                       AdventureData.heroData, 
                                                       null);
        }
           //教学事件
           if(Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 
           && Global.SingleDatas.GetValue("Tutorial_FirstEvent") == 0){
           


                // Before the tutorial is finished, the first event call returns event 99. The flag
                // is then set so this happens only once.
                ret = EventConfigDictionary.GetParam(99);
               
                Global.SingleDatas.SetData("Tutorial_FirstEvent",1);
           }

        //开启Debug中手动设置事件
        if(SingletonComponent<Test_Debug>.Instance.IsControlEvent){
            // The debug override runs last, so it takes precedence over the random and tutorial
            // choices.
            ret = EventConfigDictionary.GetParam(SingletonComponent<Test_Debug>.Instance.FixedEventID);
        }
        return ret;
    }


    //卡牌融合
    public static Card FusionCard(Card sourceCard1,Card sourceCard2){
        
        // The fused card is chosen by one tag. It comes from the tags both cards share or, if they
        // share none, from all tags of both cards joined together.
        var allTags = sourceCard1.FusionTag.Intersect(sourceCard2.FusionTag).ToArray() ;

        //求标签交集，没标签就随机求一个
        if(allTags.Length == 0){
            allTags = new int[sourceCard1.FusionTag.Length + sourceCard2.FusionTag.Length];
            sourceCard1.FusionTag.CopyTo(allTags,0);
            sourceCard2.FusionTag.CopyTo(allTags,sourceCard1.FusionTag.Length);
        }
        // A single tag is picked at random from that set.
        int[] tags = new int[]{allTags[Utils_Mathf.Range(0,allTags.Length)]};

        // Candidates come from the drop table: entries with ID under 10000 that are unlocked,
        // allowed in fusion, available in the current world, and whose card has the chosen tag.
        var candidates = CardsFallDictionary.GetParamList().FindAll(x => {
                                                            var c =CardDictionary.GetParam(x.ID);
                                                            return x.ID < 10000 && x.UnlockState == 1
                                                            && x.GetInFusion == 1
                                                            && x.Worlds.Contains(Global.World)
                                                            && c.FusionTag.Intersect(tags).ToArray().Length > 0 ;});
        
        // If no card in the drop table matches the chosen tag, candidates is empty and indexing it fails.
        Card create = CardDictionary.GetNewParam(candidates[Utils_Mathf.Range(0,candidates.Count)].ID);

        // Each source card with ID over 10000 adds 50, so upgradeChance is 0, 50 or 100. It is
        // compared with a roll from Range(1,100), and the upgrade also needs UpgradeCardID > 0.
        int upgradeChance = 0;
        if(sourceCard1.ID>10000)
            upgradeChance +=50;
        if(sourceCard2.ID>10000)
            upgradeChance +=50;
        //合成卡牌有概率 获得一个升级卡牌
        if(upgradeChance > Utils_Mathf.Range(1,100) && create.UpgradeCardID > 0){
            create = CardDictionary.GetNewParam(create.UpgradeCardID);
        }

        return create;
    }
    /// <summary>
    /// 添加卡牌，将该卡牌添加如冒险卡牌路列表
    /// </summary>
    /// <param name="bcm"></param>
    public void AddCard(BattleCardModel bcm,UnityAction CallBack = null){
        // StartCoroutine runs the listener up to its first yield at once, so relic triggers begin
        // before the card is in the list.
        StartCoroutine(GlobalEventListener(GlobalEventEnum.WhenGetCard,bcm,null,null));

        AdventureData.Cards.Add(bcm);



        // The card's get-event receives CallBack to run when it ends. Without a get-event,
        // CallBack is called right away, so it runs in both cases.
        HeroStateView.StaticRefresh();

        //添加卡牌时，调用触发获得卡牌时的事件
        if(bcm.Card.GetEvent.baseActions != null && bcm.Card.GetEvent.baseActions.Length > 0)
            StartCoroutine(EventActionInterpreter.Instance.IE_InterpreterEventEffect(bcm.Card.GetEvent.baseActions,BattleHelper.GetHeroData(), bcm,CallBack));
        else if(CallBack != null)
            CallBack();
    }
    /// <summary>
    /// 去除卡牌，将卡牌从冒险卡牌路列表
    /// </summary>
    /// <param name="bcm"></param>
    public void RemoveCard(BattleCardModel bcm){

        // Remove events fire only for a card that was actually in the deck. Relic effects are not
        // refreshed here.
        if(AdventureData.Cards.Contains(bcm)){
            AdventureData.Cards.Remove(bcm);

            HeroStateView.StaticRefresh();

            //调用移出卡牌时的事件
            if(bcm.Card.RemoveEvent.baseActions != null && bcm.Card.RemoveEvent.baseActions.Length > 0)
                StartCoroutine(EventActionInterpreter.Instance.IE_InterpreterEventEffect(bcm.Card.RemoveEvent.baseActions,BattleHelper.GetHeroData()));
        }
    }
    /// <summary>
    /// 添加遗物，并调用对应遗物的事件，刷新全局遗物效果
    /// </summary>
    /// <param name="relics"></param>
    public void AddRelics(Relics relics,UnityAction OnGetRelics = null,UnityAction OnCancel = null){
        // Wraps the coroutine so callers that are not coroutines can add a relic.
        StartCoroutine(Ie_AddRelics(relics,OnGetRelics,OnCancel));
    }
    public IEnumerator Ie_AddRelics(Relics relics,UnityAction OnGetRelics,UnityAction OnCancel){
        // Below the relic cap the relic is added at once. At the cap, the player is sent to
        // replacement instead.
        if(AdventureData.Relics.Count < AdventureData.RelicsMax){
            AdventureData.Relics.Add(relics);
            Global.AdventureData.AddData("TotalRelics",1);
            HeroStateView.StaticRefresh();
            yield return new WaitForSeconds(0.1f);
            if(relics.GetEvents != null && relics.GetEvents.Length >  0){
                // Get-events run one after another: each sets the shared flag from its completion
                // callback, and the loop waits on that flag before starting the next.
                bool isGetEventFinish = false;


                foreach(EventActionTree eaf in relics.GetEvents){
                    isGetEventFinish = false;
                    StartCoroutine(EventActionInterpreter.Instance.IE_InterpreterEventEffect(eaf.baseActions,BattleHelper.GetHeroData(), null,()=>{
                        isGetEventFinish = true;
                    }));
                    yield return new WaitUntil(()=>{
                        return isGetEventFinish == true;
                    });
                }
              
            }
            // OnGetRelics runs only after every get-event has finished.
            OnGetRelics?.Invoke();
        }else{
            // ReplaceRelics only opens the browse view and returns. OnGetRelics is kept as
            // ReplaceFinish and called later from IE_ReplaceRelics_OnConfirm.
            ReplaceRelics(relics,OnGetRelics,OnCancel);
        }

     
        // This refresh also runs in the replacement branch, before the player has chosen. The
        // confirm handler refreshes again after the swap.
        yield return new WaitForFixedUpdate();

        if(!Global.Inbattle){
             HeroStateView.StaticRefresh();
        }
        RefreshRelicsEffect();


    }
    /// <summary>
    /// 移出遗物
    /// </summary>
    /// <param name="relics"></param>
    public void RemoveRelics(Relics relics){
        // Unlike RemoveHideRelics, the remove events here run without first checking that the
        // relic is in the list.
        if(relics.RemoveEvents != null && relics.RemoveEvents.Length >  0){
            foreach(EventActionTree eaf in relics.RemoveEvents){
                StartCoroutine(EventActionInterpreter.Instance.IE_InterpreterEventEffect(eaf.baseActions,BattleHelper.GetHeroData()));
            }
        }
        AdventureData.Relics.Remove(relics);
        RefreshRelicsEffect();
    }
    /// <summary>
    /// 添加隐藏天赋
    /// </summary>
    /// <param name="relics"></param>
    public void AddHideRelics(Relics relics){
         // Hidden relics have no cap. Their get-events are started together, not awaited, and
         // receive heroData directly.
         AdventureData.HideRelics.Add(relics);
         if(relics.GetEvents != null && relics.GetEvents.Length >  0){
            foreach(EventActionTree eaf in relics.GetEvents){
                StartCoroutine(EventActionInterpreter.Instance.IE_InterpreterEventEffect(eaf.baseActions,AdventureData.heroData));
            }
        }
        RefreshRelicsEffect();
    }
    /// <summary>
    /// 移出隐藏遗物
    /// </summary>
    /// <param name="relics"></param>
    public void RemoveHideRelics(Relics relics){
        // A relic not in the hidden list fires no remove events, but effects are still refreshed.
        if(AdventureData.HideRelics.Contains(relics)){
             if(relics.RemoveEvents != null && relics.RemoveEvents.Length >  0){
                 foreach(EventActionTree eaf in relics.RemoveEvents){
                    StartCoroutine(EventActionInterpreter.Instance.IE_InterpreterEventEffect(eaf.baseActions,BattleHelper.GetHeroData()));
                }
             }
            AdventureData.HideRelics.Remove(relics);
        }
        RefreshRelicsEffect();
    }
    /// <summary>
    /// 替换对象遗物
    /// </summary>
    public void ReplaceTargetRelics(Relics relics,Relics newRelics){
        int index = -1;
        // Matches by ID and does not stop at the first match, so with duplicate IDs the last one
        // is replaced.
        for(int i = 0; i < AdventureData.Relics.Count;i++){
            if(AdventureData.Relics[i].ID == relics.ID){
                index = i;
            }
        }
        // The replacement takes over the old relic's slot, so list order is kept.
        if(index > -1)
            AdventureData.Relics[index] = newRelics;
        else
            Debug.Log("替换遗物出错：" + relics.ID  + "--" + newRelics.ID);

    }
    /// <summary>
    /// 刷新全局遗物效果
    /// </summary>
    public void RefreshRelicsEffect(){

        // Every modifier goes back to its baseline (100 for the shop discount, 0 for the rest)
        // before the relics are applied again. Without this reset, each call would add the relic
        // bonuses on top of the last ones.
        AdventureData.Event_ShopDiscountsImprove = 100;
        AdventureData.Event_CureImproveInTavern = 0;
        AdventureData.Event_CoinImprove = 0;
        AdventureData.Event_HandCardMaxImprove = 0;
        AdventureData.Event_AmmoMaxImprove = 0;
        AdventureData.Event_RelicsMaxImprove = 0;
        AdventureData.Event_RewardCardImprove = 0;
        AdventureData.Event_RewardcanSelectCardImprove =0;
        AdventureData.Event_ActionPointMaxImprove =0;
        AdventureData.Event_ExpImprove = 0;
        AdventureData.Event_ReputeImprove = 0;
        AdventureData.Event_GoldImprove = 0;
        // Global actions of visible relics are applied first, then those of hidden relics.
        foreach(Relics relics in AdventureData.Relics){
            if(relics.GlobalEventActionss != null && relics.GlobalEventActionss.Length > 0){
                foreach(EventActionTree eaf in relics.GlobalEventActionss){
                    EventActionInterpreter.Instance.InterpreterGlobalEvent(eaf);
                }
            }
        }
         foreach(Relics relics in AdventureData.HideRelics){
            if(relics.GlobalEventActionss != null && relics.GlobalEventActionss.Length > 0){
                foreach(EventActionTree eaf in relics.GlobalEventActionss){
                    EventActionInterpreter.Instance.InterpreterGlobalEvent(eaf);
                }
            }
        }

    }

     /// <summary>
     /// Holds the incoming relic between ReplaceRelics and the confirm callback. A second
     /// ReplaceRelics before confirmation overwrites it and ReplaceFinish.
     /// </summary>
     Relics relics_Replace; //替换过程中替换的对象天赋
    public void ReplaceRelics(Relics relics,UnityAction OnGetRelics,UnityAction OnCancel){
        // Only relics with canRemove 1 are shown, and OnCancel goes straight to the view.
        relics_Replace = relics;
        ReplaceFinish = OnGetRelics;

        //只有可以丢弃的遗物才属于可交换遗物
        ViewBase<RelicsBrowseView>.Instance.Open(
                    AdventureData.Relics.FindAll(x=> x.canRemove == 1).ToArray(),
                    ReplaceRelics_OnSelect,ReplaceRelics_OnConfirm,OnCancel);               
    }
    /// <summary>
    /// Holds OnGetRelics from the pending replacement, called once the swap and its get-events are
    /// done.
    /// </summary>
    UnityAction ReplaceFinish;
    public void ReplaceRelics_OnSelect(bool state, GameObject go, TextControl text){
        // Selecting a relic sets the confirm text key; deselecting hides the tip.
        if(state){
            text.SetText("UI_Text_Replace");
        }else{
            TipView.HideTip();
        }
    }
    public void ReplaceRelics_OnConfirm(SelectGroup selectGroup){
        StartCoroutine(IE_ReplaceRelics_OnConfirm(selectGroup));
    }
    public IEnumerator IE_ReplaceRelics_OnConfirm(SelectGroup selectGroup){
       
        // Each selected relic is swapped for relics_Replace in turn. With more than one selected,
        // the new relic fills each slot and its get-events run once per slot.
        foreach (var sc in selectGroup.selectedList)   {
            var relicsView = sc.GetComponent<RelicsView>();
            //调用移除时的事件
          
            if(relicsView.Relics.RemoveEvents != null && relicsView.Relics.RemoveEvents.Length >  0){
                foreach(EventActionTree eaf in relicsView.Relics.RemoveEvents){
                    StartCoroutine(EventActionInterpreter.Instance.IE_InterpreterEventEffect(eaf.baseActions,BattleHelper.GetHeroData()));
                }
            }

            // The old relic's remove events are started but not awaited before the slot is
            // overwritten.
            ReplaceTargetRelics(relicsView.Relics,relics_Replace);   
            HeroStateView.StaticRefresh();


            //调用获取到遗物时的事件
            if(relics_Replace.GetEvents != null && relics_Replace.GetEvents.Length >  0){
                bool isGetEventFinish = false;

                // The new relic's get-events run one at a time, waiting on the completion flag, as
                // in Ie_AddRelics.
                foreach(EventActionTree eaf in relics_Replace.GetEvents){
                    isGetEventFinish = false;
                    StartCoroutine(EventActionInterpreter.Instance.IE_InterpreterEventEffect(eaf.baseActions,BattleHelper.GetHeroData(), null,()=>{
                        isGetEventFinish = true;
                    }));
                    yield return new WaitUntil(()=>{
                        return isGetEventFinish == true;
                    });
                }
            }




        }

        
        // The pending OnGetRelics is called, then modifiers are rebuilt for the new relic set. No
        // TotalRelics count is added for a replacement.
        ReplaceFinish?.Invoke();

        RefreshRelicsEffect();
        HeroStateView.StaticRefresh();


    }

    /// <summary>
    /// 判断当前冒险内是否可以使用该货币
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public bool CheckCoin(int num){

        // True when the balance is at least num. For example, 30 coins passes CheckCoin(30) and
        // fails CheckCoin(31).
        return AdventureData.Coins.GetValue() >= num ;
    }
    /// <summary>
    /// 改变货币数量
    /// </summary>
    /// <param name="num"></param>
    public void ChangeCoin(int num){
        // Only gains are added to the CoinsCount statistic; spending is not.
        if(num>0){
            Global.AdventureData.AddData("CoinsCount",num);
        }
        AdventureData.Coins.ChangeValue(num);
    }
      /// <summary>
    /// 改变货币数量
    /// </summary>
    /// <param name="num"></param>
    public bool UseCoin(int num){
        bool ret = false;
        // Coins are deducted only when affordable. With 30 coins, UseCoin(50) returns false and
        // changes nothing, while UseCoin(20) leaves 10.
        if(CheckCoin(num)){
            ChangeCoin(-num);
            ret = true;
        }

        return ret;
    }
   

    /// <summary>
    /// 在某一角色上方显示一个图标
    /// </summary>
    public static void ShowAddCondition(string name, CharacterView cv){
        if(cv == null){
            return ;
        }

        var prefab = SingletonComponent<PrefabManager>.Instance.GetPrefab("Prefab/ViewElement/AddConditionImage");
        // The image is parented to the canvas. Its local position is the character's world
        // position times 100, raised by 300: a character at (2,-1,0) gives (200,200,0), which then
        // tweens up 100 over 0.5 s.
        var image = GameObject.Instantiate(prefab,Vector3.zero,Quaternion.identity,Utils_Transform.GetCanvasRectTransform()).GetComponent<Image>();
        image.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons",name);
        image.transform.localPosition =cv.transform.position*100 + new Vector3 (0,300,0);
        image.transform.DOLocalMoveY(image.transform.localPosition.y + 100,0.5f);
    }
    /// <summary>
    /// 在某一角色上方显示文字
    /// </summary>
    public static void ShowText(string str,Color color,CharacterView cv,int fontSize = 60){
        if(cv == null){
            return ;
        }

        var prefab = SingletonComponent<PrefabManager>.Instance.GetPrefab("Prefab/ViewElement/DamageText");
        var text = GameObject.Instantiate(prefab,Vector3.zero,Quaternion.identity,Utils_Transform.GetCanvasRectTransform()).GetComponent<Text>();
        // Same placement as ShowAddCondition, plus a random horizontal offset from Range(-100,100)
        // so stacked texts are less likely to overlap.
        text.transform.localPosition = cv.transform.position*100 + new Vector3 (Utils_Mathf.Range(-100,100),300,0);
        text.transform.DOLocalMoveY(text.transform.localPosition.y + 100,0.5f);
        text.color =color;
        text.text = str;
        text.fontSize = fontSize;
    }


    /// <summary>
    /// 监听事件触发，判断是否需要调用遗物效果
    /// </summary>
    public IEnumerator GlobalEventListener(GlobalEventEnum eventTriggerEnum,BattleCardModel triggerCard,Relics triggerRelics,UnityAction callback){
        // Buffs match by string: a GlobalBuff fires when its WorkTriggerName equals the enum's
        // name, for example "WhenGetCard".
        string triggerName = eventTriggerEnum.ToString();
        foreach(var item in AdventureData.Relics){
            if(item.GlobalBuffs != null){
                foreach(var galBuff in item.GlobalBuffs){
                    if(galBuff.WorkTriggerName == triggerName){
                        // The condition is checked with the hero as both parties and the
                        // triggering card as context.
                        var ret = DetermineInterPreter.InterPreter(galBuff.determine,
                                                                    BattleHelper.GetHeroData(),
                                                                    BattleHelper.GetHeroData(),
                                                                    triggerCard);
                        // A passing buff runs its actions, and the loop waits until their
                        // completion callback clears ret. Buffs therefore run one at a time.
                        if(ret){
                            StartCoroutine(EventActionInterpreter.Instance.IE_InterpreterEventEffect(galBuff.baseActions,BattleHelper.GetHeroData(),triggerCard,()=>{
                                ret = false;
                            }));
                            yield return new WaitUntil(()=>{
                                return ret == false;
                            });
                        }  
                    }
                }   
            }
        }


        // Hidden relics are checked after the visible ones, in the same way.
        foreach(var item in AdventureData.HideRelics){
            if(item.GlobalBuffs != null){
                foreach(var galBuff in item.GlobalBuffs){
                    if(galBuff.WorkTriggerName == triggerName){
                        var ret = DetermineInterPreter.InterPreter(galBuff.determine,
                                                                    BattleHelper.GetHeroData(),
                                                                    BattleHelper.GetHeroData(),
                                                                    triggerCard);
                        if(ret){
                            StartCoroutine(EventActionInterpreter.Instance.IE_InterpreterEventEffect(galBuff.baseActions,BattleHelper.GetHeroData(),triggerCard,()=>{
                                ret = false;
                            }));
                        
                            yield return new WaitUntil(()=>{
                                return ret == false;
                            });
                        } 
                    }
                }   
            }
        }
        // callback runs only after every matching buff has finished.
        callback?.Invoke();
    }
    




}
