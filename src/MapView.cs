/*
 * Draws the adventure route as a scrollable map: one clickable object per checkpoint laid out by
 * layer and index, road images joining each point to its connections in the next layer, and a ship
 * marker on the current point showing the remaining action points. Refresh builds all of this on
 * its first run and moves the ship and scroll position on each later run. OnClick selects a point,
 * and ShowCanPassRoad with lightPoint enables the points reachable from the current one.
 * ConfirmEvent spends action points, may sink the ship when none are left, and opens the view for
 * the chosen point's type. Objects are found again by name ("layer_index" for points,
 * "layer__indextonext__index" for roads, "Ship"), which ties the methods together, and OnMapMove
 * keeps the boss and hero shortcut icons at the screen edge while their targets are off screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// Other code reaches the single instance as MapView.Instance, as the battle callback in
/// ConfirmEvent does to reopen the map.
/// </summary>
public class MapView : ViewBase<MapView>
{
    /// <summary>
    /// Parent of every point, road, ship and sunk-ship object; methods look these children up by
    /// name, so renaming them breaks those lookups.
    /// </summary>
    private GameObject Content;
    private GameObject roadPrefab;
    /// <summary>
    /// Point object the ship sits on: ReplacePoint hides it, ConfirmEvent shows it again when
    /// leaving, and OnMapMove and MoveToHero use its Image to locate the ship.
    /// </summary>
    private GameObject lastPointGO;
    /// <summary>
    /// CheckPoint picked by the last click; ConfirmEvent travels to it, UnSelectMap sets it to
    /// null, and clicking the same point again deselects it.
    /// </summary>
    private CheckPoint currentSelectPoint;

    private GameObject BossGO;//Boss位置
    private Animator mapflag;//地圖上航行的小船

    //控制按鈕
    private Button BackButton;//突然中斷旅行
    private Button ConfirmButton;//確認前往
    private Image ConfirmImage;//剩餘行動點數
    private LocalizationListener ConfirmText;//剩餘行動點數
    private Image ConfirmTextImage;//剩餘行動點數

    private Animator Flag;//地圖上選中的圖案
    private Image FlagImage1;//地圖上選中的圖案
    private Image FlagImage2;//地圖上選中的圖案
    private Image FlagImage;//地圖上選中的圖案
    private LocalizationListener FlagText;//地圖上選中的圖案的上的數字
    private LocalizationListener BottomText;//地圖下方的其地關卡的文字

    //處理主角圖標與boss圖標的部分
    private GameObject HeroIcon;//主角圖標
    private GameObject HuntBossIcon;//boss圖標
    private ScrollRect MapScroll;//地圖移動的scroll rect component

    //以下為各敵人類型對應的地圖障礙資料
    int height = 360;
    /// <summary>
    /// Grid spacing in content units: neighbouring points in a layer sit 2 * width = 460 apart and
    /// layers sit height (360, declared just above) apart. Refresh and MoveToTargetPoint use the
    /// same values for scroll offsets.
    /// </summary>
    int width = 230;
    /// <summary>
    /// Threshold for the sinking roll in ConfirmEvent when no action points remain; Refresh sets it
    /// to 25 whenever points are left, and each survived roll raises it by 25 up to 75.
    /// </summary>
    int probability = 75;

    int lastBoatType = 1;

    /// <summary>
    /// Run by ConfirmEvent when a view-only map opened by Open_CheckMap is dismissed.
    /// </summary>
    UnityAction checkCallBack;
    /// <summary>
    /// View-only mode: Back is shown, Confirm stays hidden and clicking a point only places the
    /// flag. ConfirmEvent clears it.
    /// </summary>
    bool isCheck = false;

    /// <summary>
    /// True from OnClick until UnSelectMap; LateUpdate only watches for a deselecting press while
    /// it is set.
    /// </summary>
    bool isSelect = false;

    /// <summary>
    /// Set by MoveToTargetPoint; while true, OnMapMove snaps the content to targetPos once the
    /// scroll comes within 100 units of it, then clears the flag.
    /// </summary>
    bool MoveToTarget;

    Vector2 targetPos = Vector2.zero;
    /// <summary>
    /// 地圖介面-查看用
    /// </summary>
    /// <param name="CallBack"></param>
    public void Open_CheckMap(UnityAction CallBack)
    {
        // Stored before Refresh so the Back button, which is wired to ConfirmEvent, can call it
        // later.
        checkCallBack = CallBack;
        // Moves the view to the end of its siblings so it draws over the views already open.
        transform.SetAsLastSibling();
        isCheck = true;
        // Before the first build the object is left as it is; Refresh below builds the map in
        // either case.
        if (isInit)
        {
            gameObject.SetActive(true);
        }
        Refresh();
    }

    public override void Open(UnityAction OnInit = null)
    {
        // Picks the map music for worlds 1 to 3; any other world keeps the current track.
        switch (Global.World)
        {
            case 1: SingletonComponent<AudioManager>.Instance.BGMPlay("SOUNDTRACKS/PIRATE_MAP"); break;
            case 2: SingletonComponent<AudioManager>.Instance.BGMPlay("SOUNDTRACKS/UNDEAD_MAP"); break;
            case 3: SingletonComponent<AudioManager>.Instance.BGMPlay("SOUNDTRACKS/SOUL_MAP"); break;
            default: break;
        }

        if (isInit)
        {
            // Already open: returning here also skips the quick save at the end of the method.
            if (gameObject.activeSelf)
                return;
            else
            {
                gameObject.SetActive(true);
                base.Open(OnInit);
            }
        }
        else
        {
            base.Open(OnInit);

            // First map visit during the tutorial: the content is made 500 units taller and
            // shifted by 500 while the two tutorial pages show. The closing callback of the second
            // page subtracts both again, so the net change is zero only once that callback runs.
            // Content must already be assigned here; Refresh assigns it on its first pass.
            if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_Map") == 0)
            {
                Content.GetComponent<RectTransform>().sizeDelta = Content.GetComponent<RectTransform>().sizeDelta + new Vector2(0, 500);
                Content.GetComponent<RectTransform>().anchoredPosition = Content.GetComponent<RectTransform>().anchoredPosition + new Vector2(0, 500);
                TutorialView.Instance.OpenNoClose("Tutorial_Map", Vector2.zero, delegate
                {
                    TutorialView.Instance.Open("Tutorial_Map1", Vector2.zero, delegate
                    {
                        Content.GetComponent<RectTransform>().sizeDelta = Content.GetComponent<RectTransform>().sizeDelta - new Vector2(0, 500);
                        Content.GetComponent<RectTransform>().anchoredPosition = Content.GetComponent<RectTransform>().anchoredPosition - new Vector2(0, 500);
                    });
                });
            }
        }

        // Saved on every open that gets past the early return above.
        Utils_GameSave.Instance.QuickSave();
    }

    public override void Refresh()
    {
        // Runs on every Refresh, in both play and view-only modes.
        HeroStateView.Instance.ShowHeroState("UI_Text_Map");
        HeroStateView.Instance.HideBottomButton();

        // First run only: loads prefabs, finds child parts, builds points, roads and shortcut
        // icons. Later runs go straight to the button and ship setup below.
        if (!isInit)
        {
            SingletonComponent<PrefabManager>.Instance.InitMapPrefabDictionart();

            roadPrefab = Resources.Load("Prefab/ViewElement/roadPrefab") as GameObject;

            Content = transform.Find("Viewport/Content").gameObject;

            mapflag = transform.Find("Mapflag").GetComponent<Animator>();

            //比較後的View比實際還大，要將View高度縮減
            Content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, AdventureData.Layers.Count * height + height - Global.ScreenRealSize.y);
			
			//地圖下面其他關卡的文字
			BottomText = transform.Find("BottomBackGround/Bottom/Text").GetComponent<LocalizationListener>();
            // The key names the next stage, so for Stage 0 it is UI_Text_Stage1.
            BottomText.Key = "UI_Text_Stage" + (AdventureData.Stage + 1);

            ConfirmButton = transform.Find("BodyPanel/ConfirmButton").GetComponent<Button>();
            ConfirmImage = transform.Find("BodyPanel/ConfirmButton").GetComponent<Image>();
            ConfirmText = transform.Find("BodyPanel/ConfirmButton/Text").GetComponent<LocalizationListener>();
            ConfirmTextImage = transform.Find("BodyPanel/ConfirmButton/Image").GetComponent<Image>();

            BackButton = transform.Find("BodyPanel/BackButton").GetComponent<Button>();
            // Back shares ConfirmEvent; in view-only mode that handler only runs the stored
            // callback and hides the map.
            BackButton.onClick.AddListener(ConfirmEvent);

            Flag = transform.Find("BodyPanel/Flag").GetComponent<Animator>();
            // Kept at zero scale until OnClick first places it on a point.
            Flag.transform.localScale = Vector3.zero;
            FlagImage = Flag.transform.Find("Flag").GetComponent<Image>();
            FlagImage1 = Flag.transform.Find("Flag1").GetComponent<Image>();
            FlagImage2 = Flag.transform.Find("Flag2").GetComponent<Image>();
            FlagText = FlagImage.transform.Find("Text").GetComponent<LocalizationListener>();

            //產生關卡地圖障礙
            CreateCheckPoint(AdventureData.Layers);

            //產生連到關卡的線段
            CreateRoad(AdventureData.Layers);

            //Boss的Transform
            BossGO = Content.transform.Find((AdventureData.Layers.Count - 1) + "_0").gameObject;
            //取得地圖移動的元件
            MapScroll = transform.GetComponent<ScrollRect>();

            // Points have to exist before the roads and the boss lookup above, since both find
            // point objects by name; the boss is taken to be point 0 of the last layer. OnMapMove
            // also reads the two icons created below, and Refresh runs it once through
            // UpdateBossIconPos after they exist.
            MapScroll.onValueChanged.AddListener(OnMapMove);

            //建立前往目前關卡的圖示
            HuntBossIcon = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/HuntIcon", new Vector3(0, 300, 0), Vector3.one, transform.Find("Viewport"));
            // Both shortcut icons are children of Viewport rather than Content, so they do not
            // scroll with the map; OnMapMove sets their positions in canvas space.
            var iconBg_BossHunt = HuntBossIcon.transform.GetComponent<Image>();
            var image_BossHunt = HuntBossIcon.transform.Find("HuntIcon").GetComponent<Image>();
            // Clicking the boss icon scrolls toward the boss through MoveToBoss.
            HuntBossIcon.GetComponent<Button>().onClick.AddListener(MoveToBoss);
            image_BossHunt.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("BossIcon", (Global.BossTeam.EnemyTeamIcon));
            iconBg_BossHunt.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Map_BossIcon_dark");

            //建立前往小船位置的圖示
            HeroIcon = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/HuntIcon", new Vector3(0, 300, 0), Vector3.one, transform.Find("Viewport"));
            HeroIcon.name = "HeroIcon";
            var iconBg_Hero = HeroIcon.transform.GetComponent<Image>();
            var image_Hero = HeroIcon.transform.Find("HuntIcon").GetComponent<Image>();
            HeroIcon.GetComponent<Button>().onClick.AddListener(MoveToHero);
            // The portrait sprite name ends with the hero ID of the current skin.
            image_Hero.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("BossIcon", "Map_BossIcon_hero" + AdventureData.CurrentSkin.HeroID);
            iconBg_Hero.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Map_BossIcon_golden");

            //更改地圖背景
            Content.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("Backgrounds_Images", "MapBG_Chapter" + Global.World);

            //建立狩獵關卡的icon
            if (Global.Mode == GameMode.Hunt && Global.AdventureData.GetValue("HuntEventState") == 1)
            {
                // Hunt mode with the hunt event active: gathers the names of all EVENT points and
                // marks one picked at random with a chest icon 200 units above it. The pick
                // indexes eventPointNames, so the map needs at least one EVENT point.
                List<string> eventPointNames = new List<string>();
                foreach (var layer in AdventureData.Layers)
                {
                    foreach (var checkpoint in layer.m_CheckPoints)
                    {
                        if (checkpoint.type == (int)CheckPointType.EVENT)
                        {
                            eventPointNames.Add((checkpoint.pointlayer) + "_" + checkpoint.pointIndex);
                        }
                    }
                }

                var hunteventpos = Content.transform.Find(eventPointNames[Utils_Mathf.Range(0, eventPointNames.Count)]);
                // The marker is a child of the point object, so it scrolls with the map; no click
                // handler is added to it here.
                GameObject HuntEvent = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/HuntIcon", new Vector3(0, 200, 0), Vector3.one, hunteventpos);
                HuntEvent.name = "HuntEvent";
                var iconBg_HuntEvent = HuntEvent.transform.GetComponent<Image>();
                var image_HuntEvent = HuntEvent.transform.Find("HuntIcon").GetComponent<Image>();
                image_HuntEvent.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Map_BossIcon_chest01");
                iconBg_HuntEvent.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Map_BossIcon_white");
            }

            // The stage banner is triggered a third of a second after the first build, through
            // ShowStageFlag.
            Invoke("ShowStageFlag", 0.33f);
        }

        // Cleared on every Refresh so repeated refreshes do not stack ConfirmEvent listeners.
        ConfirmButton.onClick.RemoveAllListeners();

        if (isCheck)
        {
            BackButton.gameObject.SetActive(true);
            ConfirmButton.gameObject.SetActive(false);
        }
        else
        {
            // Play mode: Confirm stays hidden until OnClick finds a reachable point.
            BackButton.gameObject.SetActive(false);
            ConfirmButton.gameObject.SetActive(false);
            ConfirmTextImage.gameObject.SetActive(true);
            ConfirmButton.onClick.AddListener(ConfirmEvent);
        }

        //將地圖移動到玩家走到的位置
        float y = AdventureData.Layers.Count * height + height;
        // Without a current point, y stays at Layers.Count * height + height (3960 for 10 layers)
        // and is not clamped. With one, the old ship is removed, the route is lit from the current
        // point, a new ship is placed and y centres that point's layer. For 10 layers, a 1920-high
        // screen and a point at y 0: 1800 - 0 - 960 - 180 + 90 = 750, inside the clamp range 0 to
        // 2040.
        if (AdventureData.currentPoint != null)
        {
            if (Content.transform.Find("Ship") != null)
            {
                // Destroy removes the object at the end of the frame, and ReplacePoint below adds
                // a new object also named Ship.
                Destroy(Content.transform.Find("Ship").gameObject);
            }
            CheckPoint current = AdventureData.currentPoint;
            lastPointGO = Content.transform.Find(current.pointlayer + "_" + current.pointIndex).gameObject;
            ShowCanPassRoad(current);

            // ReplacePoint hides lastPointGO and puts the ship at its position.
            ReplacePoint(lastPointGO);

            y = Mathf.Clamp(AdventureData.Layers.Count * height / 2 - current.pos.y - Global.ScreenRealSize.y / 2 - height / 2 + height / 4, 0, AdventureData.Layers.Count * height + height - Global.ScreenRealSize.y);
        }
        Content.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, y);

        // While points remain, the sinking threshold goes back to its lowest value.
        if (AdventureData.actionPoint > 0)
        {
            probability = 25;
        }

        base.Refresh();

        // Places the boss and hero icons for the scroll position set above.
        UpdateBossIconPos();
    }

    public void ShowStageFlag()
    {
        // Only on level 0; the trigger name uses Stage + 1, so Stage 0 fires enterstage1.
        if (AdventureData.level == 0)
            mapflag.SetTrigger("enterstage" + (AdventureData.Stage + 1));
    }

    /// <summary>
    /// Picks the ship model from the remaining action points (over 50 uses the 100 model, 26 to 50
    /// the 75 model, otherwise the 25 model), adds the Admiral_ prefix when the Hero_1006 unlock
    /// value is 1, and places the ship over pointGO.
    /// </summary>
    public void ReplacePoint(GameObject pointGO)
    {
        GameObject pointPrefab = null;
        int boatLv = 0;
        if (AdventureData.actionPoint > 50)
        {
            pointPrefab = SingletonComponent<PrefabManager>.Instance.GetMapPrefab((Global.UnlockDatas.GetValue("Hero_1006") == 1 ? "Admiral_" : "") + "Ship" + 100);
            boatLv = 1;
        }
        else if (AdventureData.actionPoint > 25)
        {
            pointPrefab = SingletonComponent<PrefabManager>.Instance.GetMapPrefab((Global.UnlockDatas.GetValue("Hero_1006") == 1 ? "Admiral_" : "") + "Ship" + 75);
            boatLv = 2;
        }
        else
        {
            pointPrefab = SingletonComponent<PrefabManager>.Instance.GetMapPrefab((Global.UnlockDatas.GetValue("Hero_1006") == 1 ? "Admiral_" : "") + "Ship" + 25);
            boatLv = 3;
        }

        // The prefab from GetMapPrefab serves as a template; the copy is the object named Ship and
        // parented to Content.
        pointPrefab = Instantiate(pointPrefab);
        pointPrefab.name = "Ship";
        pointPrefab.transform.SetParent(Content.transform);
        pointPrefab.transform.localScale = Vector3.one;

        //設置行動力顯示
        pointPrefab.GetComponent<RectTransform>().localPosition = pointGO.transform.localPosition;
        // The ship's badge shows the player's remaining points, while point badges show each
        // point's cost.
        pointPrefab.transform.Find("ActionPoint/Text").GetComponent<Text>().color = Color.white;
        pointPrefab.transform.Find("ActionPoint/Text").GetComponent<Text>().text = AdventureData.actionPoint.ToString();
        pointPrefab.transform.Find("ActionPoint").GetComponent<Image>().color = new Color32(21, 57, 60, 255);

        //處理關卡事件
        AddCheckPointEvent(pointPrefab);

        // Hiding the point leaves only the ship clickable at that spot; the ship has the same
        // click handler, and OnClick tells it apart by its name. ConfirmEvent shows the point
        // again when the ship leaves.
        pointGO.SetActive(false);

        // boatLv gets larger as actionPoint drops: 1 means over 50, 2 means 26–50, 3 means 25 or
        // less. A smaller value than last time (points restored) adds the repair marker, placed
        // just under ActionPoint in the sibling order. lastBoatType starts at 1, so the first
        // ship adds nothing.
        if (boatLv < lastBoatType)//如果切換槳數代表有回行動點數
        {
            // Inserting at ActionPoint's index pushes ActionPoint one place later, so the badge
            // draws over the repair marker.
            int actionPointOrder = pointPrefab.transform.Find("ActionPoint").GetSiblingIndex();
            GameObject prefab = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/Ship_Repair", new Vector3(140, 34, 0), Vector3.one, pointPrefab.transform);
            prefab.transform.SetSiblingIndex(actionPointOrder);
        }
        lastBoatType = boatLv;
    }

    /// <summary>
    /// Writes the remaining action points into the badge of the current point's object, which
    /// ReplacePoint hid under the ship; currentPoint must be set.
    /// </summary>
    public void UpdateActionPoint()
    {
        CheckPoint current = AdventureData.currentPoint;
        lastPointGO = Content.transform.Find(current.pointlayer + "_" + current.pointIndex).gameObject;
        lastPointGO.transform.Find("ActionPoint/Text").GetComponent<Text>().text = AdventureData.actionPoint.ToString();
    }

    public override void Close()
    {
        // Hides the stage banner animator before the base close.
        mapflag.gameObject.SetActive(false);
        base.Close();
    }

    /// <summary>
    /// 產生關卡地圖障礙
    /// </summary>
    /// <param name="layers"></param>
    public void CreateCheckPoint(List<Layer> layers)
    {
        // Each point gets a prefab chosen by its type plus its prefabType number, is named
        // layer_index for later lookups, shows its own cost on its badge and gets the OnClick
        // handler.
        foreach (var Layer in layers)
        {
            int AllPoint = Layer.m_CheckPoints.Length;
            foreach (var CP in Layer.m_CheckPoints)
            {
                float plusWidth = 0;

                // Centred on both axes: x = (pointIndex * 2 - count + 1) * width, so three points
                // sit at -460, 0 and 460; y = pointlayer * height - layers.Count * height / 2, so
                // with 10 layers layer 0 is at -1800 and layer 9 at 1440.
                Vector3 pos = new Vector3((CP.pointIndex * 2 - Layer.m_CheckPoints.Length + 1) * width + plusWidth, CP.pointlayer * height - layers.Count * height / 2 + height / 2 - height / 2, 0);

                GameObject tempCP = null;
                // Each of the five types maps to a prefab family, and the appended number is
                // CP.prefabType.
                switch (CP.type)
                {
                    case (int)CheckPointType.BATTLE: tempCP = SingletonComponent<PrefabManager>.Instance.GetMapPrefab("Island" + CP.prefabType); break;
                    case (int)CheckPointType.SHIP: tempCP = SingletonComponent<PrefabManager>.Instance.GetMapPrefab("Tavern" + CP.prefabType); break;
                    case (int)CheckPointType.SHOP: tempCP = SingletonComponent<PrefabManager>.Instance.GetMapPrefab("Shop" + CP.prefabType); break;
                    case (int)CheckPointType.EVENT: tempCP = SingletonComponent<PrefabManager>.Instance.GetMapPrefab("Event" + CP.prefabType); break;
                    case (int)CheckPointType.BOSS: tempCP = SingletonComponent<PrefabManager>.Instance.GetMapPrefab("Boss" + CP.prefabType); break;
                }

                tempCP = Instantiate(tempCP);
                tempCP.transform.SetParent(Content.transform);
                tempCP.name = CP.pointlayer + "_" + CP.pointIndex;
                tempCP.transform.localScale = Vector3.one;

                //設置行動力顯示
                tempCP.transform.Find("ActionPoint/Text").GetComponent<Text>().color = Color.white;
                tempCP.transform.Find("ActionPoint/Text").GetComponent<Text>().text = CP.actionPoint.ToString();
                tempCP.transform.Find("ActionPoint").GetComponent<Image>().color = new Color32(21, 57, 60, 255);

                tempCP.GetComponent<RectTransform>().anchoredPosition = pos;
                // CP.pos is what Refresh and MoveToTargetPoint read to scroll to this point.
                CP.pos = pos;

                //處理關卡事件
                AddCheckPointEvent(tempCP);
            }
        }
    }

    /// <summary>
    /// 產生連接關卡地圖障礙的線段
    /// </summary>
    private void CreateRoad(List<Layer> Layers)
    {
        // For every point and each of its connection indexes, builds a road from layer_index to
        // (layer+1)_connection. The road name, for example 2__1to3__0, is rebuilt the same way by
        // SwitchCheckPoint and OnClick.
        for (int i = 0; i < Layers.Count; i++)
        {
            Layer Layer = Layers[i];
            //目前Layer所有地圖障礙
            for (int j = 0; j < Layer.m_CheckPoints.Length; j++)
            {
                CheckPoint CP = Layer.m_CheckPoints[j];

                //目前地圖障礙的連接地圖障礙
                for (int n = 0; n < CP.connectPointIndexs.Length; n++)
                {
                    //地圖障礙(在目前這起始的地圖障礙)
                    //地圖障礙(如果不是最後一層，在目前這起始的地圖障礙的連接地圖障礙)
                    //用這兩個地圖障礙連線

                    string roadName = CP.pointlayer + "__" + CP.pointIndex + "to" + (CP.pointlayer + 1) + "__" + CP.connectPointIndexs[n];
                    Transform startCP = Content.transform.Find(CP.pointlayer + "_" + CP.pointIndex);
                    Transform endCP = Content.transform.Find((CP.pointlayer + 1) + "_" + CP.connectPointIndexs[n]);

                    // A failure while building one road logs the layer index i, and the loops go
                    // on to the next road.
                    try
                    {
                        CreateRoadBetweenTheCheckPoint(roadName, startCP, endCP);
                    }
                    catch
                    {
                        Debug.Log(i);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 建立兩個已設置好的地圖障礙的連接線段
    /// </summary>
    private void CreateRoadBetweenTheCheckPoint(string name, Transform startCP, Transform endCP)
    {
        // The road is a 20-wide bar centred between the two points, raised by 40 and rotated to
        // join them.
        GameObject go = Instantiate(roadPrefab);
        RectTransform go_RectTransform = go.GetComponent<RectTransform>();
        go.name = name;

        // Vector3.Angle is unsigned (0 to 180), so the sign is set below from which point lies
        // further right.
        float angle = Vector3.Angle((endCP.position - startCP.position), Vector3.up);

        go_RectTransform.SetParent(Content.transform);
        go.transform.localScale = Vector3.one;

        //需要連接的兩個地圖障礙的中間值
        int dis = (int)(Vector3.Distance(startCP.localPosition, endCP.localPosition) - 184);
        // Length is the point distance minus 184, rounded by its remainder r modulo 50: r from 7
        // to 24 rounds up to the next 50, r up to 6 drops r + 8, and r of 25 or more is kept.
        // Distance 500 gives 316, r 16, length 350; distance 290 gives 106, r 6, length 92.
        int r = dis % 50;
        if (r < 25)
        {
            if (r > 6)
            {
                dis += (50 - r);
            }
            else
            {
                dis -= (r + 8);
            }
        }
        go_RectTransform.sizeDelta = new Vector2(20, dis);
        go_RectTransform.localPosition = (startCP.localPosition + endCP.localPosition) / 2 + new Vector3(0, 40, 0);

        //因為地圖障礙是前端生成的圖片物件，圖片的左鍵預設上層線的話角度會相反
        if (startCP.localPosition.x < endCP.localPosition.x)
        {
            // Positive z rotation turns counterclockwise, so a bar that starts pointing up must
            // turn the negative way to reach a point on the right.
            angle *= -1;
        }
        go_RectTransform.localEulerAngles = new Vector3(0, 0, angle);

        // First sibling under Content, so roads draw beneath every point and the ship.
        go.transform.SetAsFirstSibling();
    }

    /// <summary>
    /// Disables every point, then enables cp and all points reachable from it. During the reset
    /// state is false, so SwitchCheckPoint's badge test short-circuits before reading currentPoint.
    /// currentPoint is set to cp before lightPoint runs because the badge test there reads it.
    /// </summary>
    public void ShowCanPassRoad(CheckPoint cp)
    {
        //初始化地圖障礙狀態
        for (int i = 0; i < AdventureData.Layers.Count; i++)
        {
            foreach (var check in AdventureData.Layers[i].m_CheckPoints)
            {
                SwitchCheckPoint(check, false);
            }
        }

        AdventureData.currentPoint = cp;

        //事件探測
        cp.Selected = true;
        lightPoint(AdventureData.Layers, cp);
    }

    /// <summary>
    /// Depth-first over connections: enables cp, then recurses into each point of the next layer
    /// whose pointIndex is listed in cp.connectPointIndexs. Recursion ends at points with no
    /// connections, and a point reached by several routes is simply enabled again.
    /// </summary>
    public void lightPoint(List<Layer> layers, CheckPoint cp)
    {
        SwitchCheckPoint(cp, true);

        if (cp.connectPointIndexs.Length > 0)
        {
            // A point with connections needs a layer at pointlayer + 1.
            var nextLayer = layers[cp.pointlayer + 1];
            foreach (var nextcp in nextLayer.m_CheckPoints)
            {
                for (int i = 0; i < cp.connectPointIndexs.Length; i++)
                {
                    if (nextcp.pointIndex == cp.connectPointIndexs[i])
                    {
                        lightPoint(layers, nextcp);
                    }
                }
            }
        }
    }

    public void SwitchCheckPoint(CheckPoint cp, bool state)
    {
        GameObject pointGO = Content.transform.Find(cp.pointlayer + "_" + cp.pointIndex).gameObject;
        if (pointGO == null)
        {
            Debug.Log(cp.pointlayer + "_" + cp.pointIndex);
        }

        //設置地圖障礙是否可以點
        pointGO.transform.Find("Image").GetComponent<Button>().interactable = state;
        // The cost badge shows only on enabled points in the layer right after the current one,
        // the layer from which OnClick lets the player pick.
        pointGO.transform.Find("ActionPoint").gameObject.SetActive(state && cp.pointlayer == (AdventureData.currentPoint.pointlayer + 1));//顯示行動力
        // ShowState is what OnClick reads to choose the flag sprite.
        cp.ShowState = state;

        // Enabling shows each outgoing road. Both branches set the grey colour, which also
        // replaces the highlight OnClick gives the chosen road; disabling leaves the road's active
        // state as it was.
        for (int i = 0; i < cp.connectPointIndexs.Length; i++)
        {
            string road = cp.pointlayer + "__" + cp.pointIndex + "to" + (cp.pointlayer + 1) + "__" + cp.connectPointIndexs[i];

            //設置地圖障礙相連線段是否顯示
            if (state)
            {
                Content.transform.Find(road).gameObject.SetActive(true);
                Content.transform.Find(road).GetComponent<Image>().color = new Color32(45, 45, 45, 160);
            }
            else
            {
                Content.transform.Find(road).GetComponent<Image>().color = new Color32(45, 45, 45, 160);
            }
        }
    }

    //檢查剩餘行動點數是否能進入關卡
    public bool CheckCanContinue(List<Layer> layers, CheckPoint cp)
    {
        // True while any action points remain.
        return AdventureData.actionPoint > 0;
    }

    public void AddCheckPointEvent(GameObject gb)
    {
        // Old listeners are cleared first so a reused object does not run OnClick twice; the
        // lambda captures gb, so OnClick receives the object that was clicked.
        gb.transform.Find("Image").GetComponent<Button>().onClick.RemoveAllListeners();
        gb.transform.Find("Image").GetComponent<Button>().onClick.AddListener(() => OnClick(gb));
    }
    public void OnClick(GameObject gb)
    {
        // Point names are layer_index, so 3_1 splits into 3 and 1; the ship's name is checked
        // first because it holds no indexes.
        string[] nameParts = gb.name.Split('_');

        if (gb.name == "Ship")
        {
            FlagText.Key = "UI_Text_Ship";

            if (!isCheck)
                ConfirmButton.gameObject.SetActive(false);

            // Clicking the ship while the current point is already selected toggles the selection
            // off.
            if (currentSelectPoint == AdventureData.currentPoint)
            {
                UnSelectMap();
                return;
            }
            currentSelectPoint = AdventureData.currentPoint;
            ShowCanPassRoad(AdventureData.currentPoint);
        }
        else
        {
            // The parsed index is used as the array position, so m_CheckPoints must be ordered by
            // pointIndex for this lookup to find the clicked point.
            CheckPoint clickedPoint = AdventureData.Layers[int.Parse(nameParts[0])].m_CheckPoints[int.Parse(nameParts[1])];
            if (clickedPoint == currentSelectPoint)
            {
                UnSelectMap();
                return;
            }
            // Relighting from the current point resets road colours left by an earlier choice
            // before one road is highlighted below.
            ShowCanPassRoad(AdventureData.currentPoint);

            // Reachable points (ShowState true) get FlagImage1's sprite with black text; other
            // points get FlagImage2's sprite with white text.
            if (clickedPoint.ShowState)
            {
                FlagImage.sprite = FlagImage1.sprite;
                FlagText.SetColor(Color.black);
            }
            else
            {
                FlagImage.sprite = FlagImage2.sprite;
                FlagText.SetColor(Color.white);
            }
            switch (clickedPoint.type)
            {
                case (int)CheckPointType.BATTLE:
                    FlagText.Key = "UI_Text_Fight";
                    break;
                case (int)CheckPointType.SHIP:
                    FlagText.Key = "UI_Text_Tavern";
                    break;
                case (int)CheckPointType.SHOP:
                    FlagText.Key = "UI_Text_MapShop";
                    break;
                case (int)CheckPointType.EVENT:
                    FlagText.Key = "UI_Text_Event";
                    break;
                case (int)CheckPointType.BOSS:
                    FlagText.Key = "UI_Text_Boss";
                    break;
            }

            // Decides whether Confirm shows; it becomes true only for a point in the next layer
            // that the current point connects to.
            bool active = false;
            if (!isCheck)
            {
                //需要檢查對應的地圖障礙是否可以踏上
                if (AdventureData.currentPoint.pointlayer + 1 == int.Parse(nameParts[0]))
                {
                    for (int i = 0; i < AdventureData.currentPoint.connectPointIndexs.Length; i++)
                    {
                        if (int.Parse(nameParts[1]) == AdventureData.currentPoint.connectPointIndexs[i])
                        {
                            string road = AdventureData.currentPoint.pointlayer + "__" + AdventureData.currentPoint.pointIndex + "to" + (AdventureData.currentPoint.pointlayer + 1) + "__" + AdventureData.currentPoint.connectPointIndexs[i];
                            // Lights the road from the current point to the clicked one.
                            Content.transform.Find(road).GetComponent<Image>().color = new Color32(255, 255, 200, 255);


                            // Confirm shows the clicked point's cost; with no points left the
                            // button turns red and TipProbabilityOfSuccessful shows the sinking
                            // threshold.
                            ConfirmText.Key = clickedPoint.actionPoint + "";
                            if (AdventureData.actionPoint > 0)
                            {
                                ConfirmText.SetColor(Utils_Color.Black_Text);
                                ConfirmImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "Button_big");
                            }
                            else
                            {
                                ConfirmText.SetColor(Utils_Color.White);

                                TipProbabilityOfSuccessful();
                                ConfirmImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "Button_bigRed");
                            }

                            active = true;
                            //新手教學處理
                            if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 0 && Global.SingleDatas.GetValue("Tutorial_Map") == 0)
                            {
                                Vector2 pos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), ConfirmButton.transform);
                                TipView.Instance.ShowTip(Vector2.zero, 1, pos + new Vector2(-420f, 200), new Vector2(420f, -130f), LocalizationManager.GetParam("Tutorial_ActionPoint"));
                                // Setting Tutorial_Map to 1 makes this tip, and the tutorial in
                                // Open, appear only once.
                                Global.SingleDatas.SetData("Tutorial_Map", 1);
                            }
                        }
                    }
                }

                // Stored even for unreachable points, but Confirm is shown only when active is
                // true.
                currentSelectPoint = clickedPoint;
                ConfirmButton.interactable = true;
                ConfirmButton.onClick.RemoveAllListeners();
                ConfirmButton.onClick.AddListener(ConfirmEvent);
                ConfirmButton.gameObject.SetActive(active);
            }
        }

        // The flag becomes a child of the clicked object, 200 units above it.
        Flag.transform.SetParent(gb.transform);
        Flag.gameObject.SetActive(true);
        Flag.transform.localScale = Vector3.one;
        Flag.transform.localPosition = new Vector2(0, 200);
        Flag.SetTrigger("on");
        isSelect = true;
    }

    public void GiveUpGame()
    {
        // Swaps the ship for a sinking-ship prefab at the same spot, plays the sink sound and
        // banner, and hands over to GameManager.GiveUpGame after 3 seconds.
        GameObject shipGO = Content.transform.Find("Ship").gameObject;
        shipGO.SetActive(false);
        Flag.gameObject.SetActive(false);
        GameObject point = SingletonComponent<PrefabManager>.Instance.GetMapPrefab((Global.UnlockDatas.GetValue("Hero_1006") == 1 ? "Admiral_" : "") + "Sink_Ship");
        SingletonComponent<AudioManager>.Instance.SoundPlay("BUTTONS/Sink");
        point = Instantiate(point);
        point.transform.SetParent(Content.transform);
        point.transform.localScale = Vector3.one;
        point.GetComponent<RectTransform>().localPosition = shipGO.transform.localPosition;
        mapflag.gameObject.SetActive(true);
        mapflag.SetTrigger("NotEnoughAP");
        StartCoroutine(Utils_Time.WaitTime(3, SingletonComponent<GameManager>.Instance.GiveUpGame));
    }

    public void ConfirmEvent()
    {
        // View-only mode: runs the callback, leaves that mode and hides the map.
        if (isCheck)
        {
            if (checkCallBack != null)
            {
                checkCallBack();
            }
            isCheck = false;
            transform.gameObject.SetActive(false);
        }
        else
        {
            // Out of action points: a rate above probability lets the move continue and raises
            // probability by 25 (25 to 50, 50 to 75, then held at 75). Any other roll sinks the
            // ship and ends this method.
            if (!CheckCanContinue(AdventureData.Layers, AdventureData.currentPoint))
            {
                //定機率 第1次25%，第2次50%...第4次75%，觸發隨機事件後重置回第1次機率
                int rate = Utils_Mathf.Range(0, 100);
                if (rate > probability)
                {
                    probability = Mathf.Clamp(probability + 25, 25, 75);
                }
                else
                {
                    //當行動點數不足、運氣不佳，船 被冰山撞到沉沒了。
                    GiveUpGame();
                    return;//沉沒後離開
                }
            }

            //移動位置到下一個關卡
            AdventureData.SetTotalLevel(currentSelectPoint.pointlayer);
            AdventureData.level = currentSelectPoint.pointlayer;
            // The move is recorded before the target view opens. The point's cost is then taken
            // from actionPoint and clamped to 0 to 100, so 30 - 45 gives 0.
            AdventureData.currentPoint = currentSelectPoint;

            //行動點等於剩餘行動點減該關卡行動點，數值控制在0~100
            AdventureData.actionPoint = Mathf.Clamp(AdventureData.actionPoint - currentSelectPoint.actionPoint, 0, 100);

            //探勘關卡類型
            int AdventureCheckType = currentSelectPoint.type;

            //數值測試系統
            if (SingletonComponent<Test_Debug>.Instance.IsControlCheckPoint && AdventureCheckType != (int)CheckPointType.BOSS)
            {
                // The debug override can replace any type except BOSS.
                AdventureCheckType = SingletonComponent<Test_Debug>.Instance.FixedCheckPointType;
            }

            switch (AdventureCheckType)
            {
                case (int)CheckPointType.BATTLE:
                    // A won battle shows rewards and then reopens this map through
                    // MapView.Instance.Open; a lost battle ends the trip.
                    SingletonComponent<BattleControl>.Instance.Init(SingletonComponent<AdventureControl>.Instance.GetEnemyTeam(currentSelectPoint.pointlayer), delegate
                    {
                        RewardView.Instance.Open(null, delegate { MapView.Instance.Open(); });
                    },
                    delegate
                    {
                        EndoftripView.Instance.Open((int)EndOfTravelType.Lose);
                    });
                    break;
                case (int)CheckPointType.SHIP:
                    TavernView.Instance.Open();
                    break;
                case (int)CheckPointType.SHOP:
                    ShopView.Instance.Open();
                    break;
                case (int)CheckPointType.EVENT:
                    EventView.Instance.ShowEvent(SingletonComponent<AdventureControl>.Instance.GetOneEvent());
                    break;
                case (int)CheckPointType.BOSS:
                    // stageid is read before the fight, so the callbacks report the stage that was
                    // played.
                    int stageid = AdventureData.StageID;
                    // Last entry of AllStageID: a win ends the trip. On earlier stages a win shows
                    // rewards and then BossOverView.
                    if (AdventureData.Stage == AdventureData.AllStageID.Length - 1)//旅行結束
                    {
                        SingletonComponent<BattleControl>.Instance.Init(Global.BossTeam, delegate
                        {
                            Global.AdventureData.AddData("BossCount", 1);
                            SDKHelper.Instance.Event("WinStage", stageid.ToString());
                            SDKHelper.Instance.Event("StageSuccessReturn", AdventureData.StageID.ToString());
                            EndoftripView.Instance.Open((int)EndOfTravelType.Win);
                            SingletonComponent<AchievementControl>.Instance.FinishStage(stageid);
                        },
                        delegate
                        {
                            EndoftripView.Instance.Open((int)EndOfTravelType.Lose);
                        });
                    }
                    else
                    {
                        SingletonComponent<BattleControl>.Instance.Init(Global.BossTeam, delegate
                        {
                            Global.AdventureData.AddData("BossCount", 1);
                            SDKHelper.Instance.Event("WinStage", stageid.ToString());
                            RewardView.Instance.Open(null, delegate { BossOverView.Instance.Open(); });
                            SingletonComponent<AchievementControl>.Instance.FinishStage(stageid);
                        },
                        delegate
                        {
                            EndoftripView.Instance.Open((int)EndOfTravelType.Lose);
                        });
                    }
                    break;

            }

            // Counted for every point travelled to, after the target view has been opened.
            Global.SingleDatas.AddData("Island", 1);

            //確定關卡離開後
            lastPointGO.SetActive(true);//顯示先前階段的地圖障礙

            // The flag may be a child of a point or of the ship; moving it back to the view keeps
            // it from being destroyed with the ship below.
            Flag.transform.SetParent(transform);
            // A boss point closes the map through Close; other types only hide it, so Open can
            // reactivate it.
            if (AdventureCheckType == (int)CheckPointType.BOSS)
            {
                Close();
            }
            else
            {
                mapflag.gameObject.SetActive(false);
                transform.gameObject.SetActive(false);
            }

            //刪除船隻
            Destroy(Content.transform.Find("Ship").gameObject);

        }
    }

    private void UpdateBossIconPos()
    {
        // Runs the icon layout once without waiting for a scroll event; OnMapMove does not read
        // its argument.
        OnMapMove(Vector2.zero);
    }

    public void OnMapMove(Vector2 pos)
    {
        //處理關主圖示
        RectTransform bossRect = BossGO.transform.Find("Image").GetComponent<RectTransform>();
        const int bossSnapPower = 0;//提示偏移的範圍
        if (Utils_Transform.IsFallInContent(bossRect, Utils_Transform.GetCanvasRectTransform(), new Vector2(bossSnapPower, bossSnapPower)))
        {
            //隱藏提示
            HuntBossIcon.GetComponent<RectTransform>().anchoredPosition = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), BossGO.transform) + new Vector2(0, 360);
            HuntBossIcon.transform.localEulerAngles = Vector3.zero;
            HuntBossIcon.transform.Find("HuntIcon").localEulerAngles = Vector3.zero;
        }
        else
        {
            //顯示提示
            Vector3 bossPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), bossRect);
            Vector3 huntBossPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), HuntBossIcon.transform);
            //出界時的顯示
            HuntBossIcon.GetComponent<RectTransform>().anchoredPosition = new Vector3((Global.ScreenRealSize.x / 2 - 200), (bossPos.y < 0 ? (-Global.ScreenRealSize.y / 2 + 200) : (Global.ScreenRealSize.y / 2 - 200)), 0);

            //算角度
            huntBossPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), HuntBossIcon.transform);
            // Vector3.Angle gives 0 to 180: a boss straight above the icon gives 90 and an angle
            // of 180, one straight to the left gives 0 and an angle of 270. The inner image is
            // turned by 360 - angle so it stays upright.
            float angle = 270 - Vector3.Angle(Vector3.left, bossPos - huntBossPos);
            HuntBossIcon.transform.localEulerAngles = new Vector3(0, 0, angle);
            HuntBossIcon.transform.Find("HuntIcon").localEulerAngles = new Vector3(0, 0, 360 - angle);
        }



        //處理主角圖示
        RectTransform shipRect = lastPointGO.transform.Find("Image").GetComponent<RectTransform>();
        const int shipSnapPower = 0;//提示偏移的範圍

        // The hero icon is hidden while the ship's point is on screen; otherwise it is pinned 300
        // in from the right edge and 200 from the edge on the ship's side.
        if (Utils_Transform.IsFallInContent(shipRect, Utils_Transform.GetCanvasRectTransform(), new Vector2(shipSnapPower, shipSnapPower)))
        {
            //隱藏提示
            HeroIcon.gameObject.SetActive(false);
        }
        else
        {
            HeroIcon.gameObject.SetActive(true);
            //顯示提示
            Vector3 shipPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), shipRect);
            Vector3 heroIconPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), HeroIcon.transform);
            //出界時的顯示

            HeroIcon.GetComponent<RectTransform>().anchoredPosition = new Vector3((Global.ScreenRealSize.x / 2 - 300), (shipPos.y < 0 ? (-Global.ScreenRealSize.y / 2 + 200) : (Global.ScreenRealSize.y / 2 - 200)), 0);

            //角度
            float angle = 270 + Vector3.Angle(Vector3.left, shipPos - heroIconPos) * (shipPos.y < 0 ? 1 : -1);
            // Unlike the boss icon, the angle is signed by side: a ship straight below gives 270 +
            // 90 = 360, a ship straight above gives 270 - 90 = 180.
            HeroIcon.transform.localEulerAngles = new Vector3(0, 0, angle);
            HeroIcon.transform.Find("HuntIcon").localEulerAngles = new Vector3(0, 0, 360 - angle);
        }

        if (MoveToTarget)
        {
            // Snaps once within 100 units; inertia is switched off to stop the remaining glide and
            // switched back on 0.1 seconds later.
            if (Mathf.Abs(Content.GetComponent<RectTransform>().anchoredPosition.y - targetPos.y) < 100)
            {
                Content.GetComponent<RectTransform>().anchoredPosition = targetPos;
                MapScroll.inertia = false;
                MoveToTarget = false;
                StartCoroutine(Utils_Time.WaitTime(0.1f, delegate { MapScroll.inertia = true; }));
            }
        }
    }

    /// <summary>
    /// 取消目前旗幟
    /// </summary>
    public void UnSelectMap()
    {
        currentSelectPoint = null;
        // Relighting from the current point clears the highlighted road.
        ShowCanPassRoad(AdventureData.currentPoint);
        Flag.gameObject.SetActive(false);
        isSelect = false;
        if (!isCheck)
            ConfirmButton.gameObject.SetActive(false);
    }

    public void MoveToBoss()
    {
        RectTransform bossRect = BossGO.transform.Find("Image").GetComponent<RectTransform>();
        // Only while the boss is off screen: sets a scroll velocity of ten times the vertical gap
        // between boss and icon, with the opposite sign, so a boss 800 above the icon gives -8000.
        // No snap target is set, so the scroll glides on inertia.
        if (!Utils_Transform.IsFallInContent(bossRect, Utils_Transform.GetCanvasRectTransform(), new Vector2(0, 0)))
        {
            Vector3 bossPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), bossRect);
            Vector3 huntBossPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), HuntBossIcon.transform);
            MapScroll.velocity = new Vector2(0, -10 * (bossPos - huntBossPos).y);
        }
    }

    public void MoveToHero()
    {
        RectTransform shipRect = lastPointGO.transform.Find("Image").GetComponent<RectTransform>();
        if (!Utils_Transform.IsFallInContent(shipRect, Utils_Transform.GetCanvasRectTransform(), new Vector2(0, 0)))
        {
            Vector3 shipPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), shipRect);
            Vector3 heroIconPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), HeroIcon.transform);
            MapScroll.velocity = new Vector2(0, -10 * (shipPos - heroIconPos).y);
        }

        // Unlike MoveToBoss, this also sets a snap target, so OnMapMove stops the glide at the
        // current point's scroll offset.
        MoveToTargetPoint(AdventureData.currentPoint);
    }

    public void MoveToTargetPoint(CheckPoint cp)
    {
        MoveToTarget = true;
        // This matches the offset in Refresh.
        float y = Mathf.Clamp(AdventureData.Layers.Count * height / 2 - cp.pos.y - Global.ScreenRealSize.y / 2 - height / 2 + height / 4, 0, AdventureData.Layers.Count * height + height - Global.ScreenRealSize.y);
        // Only the target is stored; the motion comes from the velocity the caller set, and the
        // snap from OnMapMove.
        targetPos = new Vector3(0, y);
    }

    public void TipProbabilityOfSuccessful()
    {
        // Shows the current probability value as a percentage beside the Confirm button; it is the
        // threshold the roll in ConfirmEvent is compared against.
        var buttonPos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), ConfirmButton.transform);
        TipView.Instance.ShowTip(Vector2.zero, 3, buttonPos + new Vector2(-90f, 170), new Vector2(90f, -70f), probability + "% " + LocalizationManager.GetParam("UI_Text_ProbabilityOfSuccessful"));
    }

    public void LateUpdate()
    {
        //取消目前選擇項目
        if (isSelect && InputHelper.MouseDownOrTouchPoint())
        {
            // A press over UI keeps the selection only when the topmost hit from this view's
            // GraphicRaycaster is tagged Map, Card, Relics or ConfirmButton. A press that hits
            // nothing, hits another tag, or is not over UI deselects.
            if (InputHelper.isMouseDownOrTouchPointOnGameObject())
            {
                //碰到ui
                PointerEventData eventData = new PointerEventData(transform.GetComponent<EventSystem>());
                eventData.pressPosition = InputHelper.GetMouseOrTouchPoint();
                eventData.position = InputHelper.GetMouseOrTouchPoint();

                List<RaycastResult> list = new List<RaycastResult>();
                transform.GetComponent<GraphicRaycaster>().Raycast(eventData, list);

                if (list.Count == 0 || (list[0].gameObject.tag != "Map" && list[0].gameObject.tag != "Card" && list[0].gameObject.tag != "Relics" && list[0].gameObject.tag != "ConfirmButton"))
                {
                    UnSelectMap();
                }
            }
            else
            {
                UnSelectMap();
            }
        }
    }

}
