/*
 * Runs the world selection screen. On the first open it caches its panels, wires the close and
 * back buttons, and creates one element per configured world inside the scroll content.
 * RefreshWorldElement sets up each element's art, lock label, progress and buttons from
 * reputation, the unlock flag and the saved level and experience. Clicking an element calls
 * Event_worldInfo, which swaps in the info panel and offers Go, a gold purchase, or a not-enough
 * message. A purchase re-runs both methods so the panel and the list show the unlock, and
 * Event_SelectWorld starts the adventure.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class WorldSelectView : ViewBase<WorldSelectView> {


    private Button BackButton;

    private GameObject WorldInfoPanel;

    private GameObject BodyPanel;

    private RectTransform ContentTransform;

    List<LevelConfig> AllLevelConfig;

    public override void Open(UnityEngine.Events.UnityAction CallBack = null) {
        // The player state header opens on every call, before the isInit check.
        ViewBase<PlayerStateView>.Instance.Open("UI_Text_SelectWorld");
        // The lookups and element creation run only while isInit is false. Later opens go straight
        // to base.Open.
        if (!isInit) {
            ContentTransform = transform.Find("BodyPanel/Scroll View/Viewport/Content").GetComponent<RectTransform>();
            WorldInfoPanel = transform.Find("WorldInfoPanel").gameObject;
            BodyPanel = transform.Find("BodyPanel").gameObject;
            BackButton = transform.Find("BodyPanel/Button_Back").GetComponent<Button>();
            // This call must come after WorldInfoPanel and BodyPanel are assigned. It starts the
            // view in list mode.
            HideInfoPanel();
            //开始添加按钮事件
            Button CloseButton = WorldInfoPanel.transform.Find("CloseButton").GetComponent<Button>();
            // Only the close button is cleared before wiring. The back button's listener is simply
            // added.
            CloseButton.onClick.RemoveAllListeners();
            CloseButton.onClick.AddListener(HideInfoPanel);
            BackButton.onClick.AddListener(Event_Back);
            //结束添
            AllLevelConfig = LevelConfigDictionary.GetParamList();
            // Each world beyond the first three adds 490 units of scroll width. For example, 5
            // worlds give 980.
            ContentTransform.sizeDelta = new Vector2((WorldConfigDictionary.GetParamAll().Length - 3) * 490, 0);
            // The loop index is used as the world ID. The element name "worldElement"+index lets
            // Event_worldInfo find the element again later.
            for (int index = 1; index <= WorldConfigDictionary.GetParamAll().Length; index++) {
                GameObject worldElement = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/WorldElement", Vector3.zero, Vector3.one, ContentTransform);
                worldElement.name = "worldElement" + index;
                WorldConfig wc = WorldConfigDictionary.GetParam(index);
                RefreshWorldElement(wc, worldElement);

            }
        }
        base.Open(CallBack);
    }
    public override void Refresh() {
        base.Refresh();
    }
    /// <summary>
    /// 改变父窗体为选择界面
    /// </summary>
    private void HideInfoPanel() {
        // Returning to the list always restores the cave background, replacing any world
        // background set by Event_worldInfo.
        transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Chapter1_BG_cave");
        WorldInfoPanel.SetActive(false);
        BodyPanel.gameObject.SetActive(true);
    }
    /// <summary>
    /// 改变父窗体为世界信息界面
    /// </summary>
    private void ShowInfoPanel() {
        WorldInfoPanel.SetActive(true);
        BodyPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// 返回事件
    /// </summary>
    private void Event_Back() {
        // Close is handed to ModeView as its open callback.
        ViewBase<ModeView>.Instance.Open(() => { Close(); });
    }

    /// <summary>
    /// index is the world ID. levelConfig is the level chosen by RefreshWorldElement, and it is
    /// captured for the Go button.
    /// </summary>
    void Event_worldInfo(int index, LevelConfig levelConfig) {
        WorldConfig wc = WorldConfigDictionary.GetParam(index);
        ShowInfoPanel();
        transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", wc.BackGround);
        WorldInfoPanel.transform.Find("Image").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element_big", "Chapter_0" + wc.ID + "name" + (LocalizationManager.lastLanguageID == 1 ? "_CN" : string.Empty));
        WorldInfoPanel.transform.Find("Des").GetComponent<LocalizationListener>().Key = wc.Des;
        Button GoButton = WorldInfoPanel.transform.Find("GoButton").GetComponent<Button>();
        LocalizationListener GoButtonText = WorldInfoPanel.transform.Find("GoButton/Text").GetComponent<LocalizationListener>();
        Text Text_Price = WorldInfoPanel.transform.Find("GoButton/Text_Price").GetComponent<Text>();
        Image GoButtonImage = WorldInfoPanel.transform.Find("GoButton/Image").GetComponent<Image>();
        // The info panel is shared by all worlds, so old listeners are removed here. Otherwise a
        // previous world's action would still fire.
        GoButton.onClick.RemoveAllListeners();
        GoButton.gameObject.SetActive(true);
        // The shop entry with Type 5 and an ItemID equal to the world ID supplies both the
        // reputation requirement and the gold price.
        MainShopItemInfo itemInfo = new List<MainShopItemInfo>(MainShopItemInfoDictionary.GetParamAll()).Find(x => x.Type == 5 && x.ItemID == wc.ID);
        Text UnlockReputeText = WorldInfoPanel.transform.Find("Text_Locked/Text").GetComponent<Text>();
        // The lock label appears only when there is a positive requirement that reputation has not
        // yet reached.
        if (itemInfo.UnlockRepute > 0 && Global.Repute < itemInfo.UnlockRepute) {
            UnlockReputeText.transform.parent.gameObject.SetActive(true);
            UnlockReputeText.text = (itemInfo.UnlockRepute).ToString();
        } else {
            UnlockReputeText.transform.parent.gameObject.SetActive(false);
        }
        // All three button children are hidden first. Each branch below then enables only the ones
        // it needs.
        GoButtonText.gameObject.SetActive(false);
        Text_Price.gameObject.SetActive(false);
        GoButtonImage.gameObject.SetActive(false);
        // Enough reputation plus an unlock flag of 1 gives Go. Enough reputation without the flag
        // shows the price and a purchase or a gold message. Anything else shows the price with a
        // reputation message.
        if (Global.Repute >= itemInfo.UnlockRepute && Global.UnlockDatas.GetValue("World_" + index) == 1) {
            GoButton.onClick.AddListener(() => { Event_SelectWorld(index, levelConfig); });
            GoButtonText.Key = "UI_Text_Go";
            GoButtonText.gameObject.SetActive(true);


        } else if (Global.Repute >= itemInfo.UnlockRepute) {
            Text_Price.gameObject.SetActive(true);
            GoButtonImage.gameObject.SetActive(true);
            Text_Price.text = itemInfo.Gold.ToString();
            GameObject worldElement = ContentTransform.transform.Find("worldElement" + index).gameObject;
            if (Global.Gold >= itemInfo.Gold) {
                GoButton.onClick.AddListener(() => {
                    // After a successful purchase, the panel is rebuilt for the same world so it
                    // now shows Go, and the list element is refreshed to match.
                    GameManager.BuyItembyGold(itemInfo, () => {
                        Event_worldInfo(index, levelConfig);
                        RefreshWorldElement(wc, worldElement);
                    });
                });
            } else {
                GoButton.onClick.AddListener(ViewBase<PlayerStateView>.Instance.NotEnoughGold);
            }

        } else {
            Text_Price.gameObject.SetActive(true);
            GoButtonImage.gameObject.SetActive(true);
            Text_Price.text = itemInfo.Gold.ToString();
            GameObject worldElement = ContentTransform.transform.Find("worldElement" + index).gameObject;
            GoButton.onClick.AddListener(ViewBase<PlayerStateView>.Instance.NotEnoughRepute);
        }
    }
    void Event_UnlockCards(int index) {

    }
    /// <summary>
    /// 选择世界事件
    /// </summary>
    void Event_SelectWorld(int index, LevelConfig level) {
        // Global.World is set before StartAdventure. The adventure receives the current mode, this
        // world, the level's Stages and the selected skin.
        Global.World = index;
        SingletonComponent<GameManager>.Instance.StartAdventure(Global.Mode, index, level.Stages, Global.CurrentSelectSkin.ID);
        Close();
    }

    public void RefreshWorldElement(WorldConfig wc, GameObject worldElement) {
        // Both buttons are cleared because this method runs again after a purchase.
        Button ConfirmButton = worldElement.transform.Find("ConfirmButton").GetComponent<Button>();
        ConfirmButton.onClick.RemoveAllListeners();
        Button EnterButton = worldElement.GetComponent<Button>();
        EnterButton.onClick.RemoveAllListeners();
        LocalizationListener ConfirmButtonText = ConfirmButton.transform.Find("Text").GetComponent<LocalizationListener>();

        Text Text_Locked = worldElement.transform.Find("Text_Locked/Text").GetComponent<Text>();
        Text CompleteDegree = worldElement.transform.Find("Degree/CompleteDegree").GetComponent<Text>();
        Text SliderText = worldElement.transform.Find("Degree/Text_Slider").GetComponent<Text>();
        Slider Slider = worldElement.transform.Find("Degree/Slider").GetComponent<Slider>();
        Text CompleteText = worldElement.transform.Find("Degree/Text_Complete").GetComponent<Text>();
        Image ChapterImage = worldElement.transform.Find("Image").GetComponent<Image>();
        Image Package = worldElement.transform.Find("Degree/Package").GetComponent<Image>();
        // Sprite names come from the world ID. For example, ID 3 gives "Icon_rewardbag03", and the
        // chapter name gets "_CN" when the language ID is 1.
        Package.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", "Icon_rewardbag0" + wc.ID);
        ChapterImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element_big", "Chapter_0" + wc.ID + "name" + (LocalizationManager.lastLanguageID == 1 ? "_CN" : string.Empty));
        worldElement.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element_big", wc.Image);
        MainShopItemInfo itemInfo = new List<MainShopItemInfo>(MainShopItemInfoDictionary.GetParamAll()).Find(x => x.Type == 5 && x.ItemID == wc.ID);
        LevelConfig lc = null;
        // These are the levels of this world in config order, indexed below by the saved Level.
        List<LevelConfig> worldLevels = AllLevelConfig.FindAll(x => x.World == wc.ID);
        if (itemInfo.UnlockRepute > 0 && Global.Repute < itemInfo.UnlockRepute) {
            Text_Locked.text = (itemInfo.UnlockRepute).ToString();
        } else {
            Text_Locked.transform.parent.gameObject.SetActive(false);
        }
        // Both values are read from saved data keyed by world ID.
        int Level = Global.SingleDatas.GetValue("Level_World_" + wc.ID);
        int Exp = Global.SingleDatas.GetValue("Exp_World_" + wc.ID);
        if (worldLevels.Count > 0) {
            // While Level is below the level count, lc is the current level, worldLevels[Level].
            if (Level < worldLevels.Count) {
                CompleteText.gameObject.SetActive(false);
                lc = worldLevels[Level];
                EnterButton.onClick.AddListener(() => { Event_worldInfo(wc.ID, lc); });
                // The same three cases as in Event_worldInfo apply. Only an unlocked world shows
                // its progress.
                if (Global.Repute >= itemInfo.UnlockRepute && Global.UnlockDatas.GetValue("World_" + wc.ID) == 1) {
                    ConfirmButton.gameObject.SetActive(false);
                    Slider.maxValue = lc.LevelExp;
                    Slider.value = Exp;
                    // Integer percentage of levels passed. For example, Level 2 of 5 gives 40%.
                    CompleteDegree.text = Level * 100 / worldLevels.Count + "%";
                    // Shows the saved experience against the current level's LevelExp.
                    SliderText.text = Slider.value + "/" + Slider.maxValue;
                    worldElement.transform.Find("Degree").gameObject.SetActive(true);
                } else if (Global.Repute >= itemInfo.UnlockRepute) {
                    worldElement.transform.Find("Degree").gameObject.SetActive(false);
                    // The price is shown by assigning it as the localization key of the confirm
                    // text.
                    ConfirmButtonText.Key = itemInfo.Gold.ToString();
                    ConfirmButton.onClick.AddListener(() => { Event_worldInfo(wc.ID, lc); });
                } else {
                    worldElement.transform.Find("Degree").gameObject.SetActive(false);
                    ConfirmButtonText.Key = itemInfo.Gold.ToString();
                    ConfirmButton.onClick.AddListener(ViewBase<PlayerStateView>.Instance.NotEnoughRepute);
                }
            } else {
                // Once Level has reached the level count, the world shows as fully complete. lc
                // becomes the last level so the info panel still opens.
                CompleteDegree.text = "100%";
                Slider.maxValue = 100;
                Slider.value = 100;
                CompleteText.gameObject.SetActive(true);
                Package.gameObject.SetActive(false);
                SliderText.gameObject.SetActive(false);
                worldElement.transform.Find("Degree/Text_NextReward").gameObject.SetActive(false);
                lc = worldLevels[Level - 1];
                EnterButton.onClick.AddListener(() => { Event_worldInfo(wc.ID, lc); });
                ConfirmButton.gameObject.SetActive(false);
            }
        } else {
            // A world with no levels gets no confirm button, and its enter button keeps no
            // listener after the clearing above.
            ConfirmButton.gameObject.SetActive(false);
        }
    }





}
