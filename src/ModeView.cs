/*
 * Runs the main menu, which shows the selected skin's character name and sprite and leads to hero
 * selection, the shop, or world selection for mode 1. Open looks up its child components and wires
 * the buttons only while isInit is false, and then schedules a tutorial tip that appears once. On
 * every open it also checks the version and unfinished store purchases, and it may show a support
 * panel once. Each navigation method opens its target view and then closes this one. StartHunt
 * starts a hunt from the stored "HuntBoss" value and then clears that value.
 */
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class ModeView : ViewBase<ModeView>
{
    private Button HeroSelectButton;
    private LocalizationListener HeroNameText;
    private SpriteRenderer HeroImage;
    private Button HeroButton;
    private Button ShopButton;
    private Button Mode1Button;
    private Button Mode1InfoButton;
    public override void Open(UnityAction CallBack = null)
    {
        // The current width is compared with the cached Global.ScreenSize.x, so GameManager
        // recomputes the screen size only when the width has changed.
        if (Screen.width != Global.ScreenSize.x) { SingletonComponent<GameManager>.Instance.UpdateScreenSize(); }
        // Lookups and listener wiring run only while isInit is false. AddListener adds duplicates,
        // so running this again would make a single click fire each handler twice.
        if (isInit == false)
        {
            HeroSelectButton = transform.Find("BodyPanel/HeroSelectButton").GetComponent<Button>();
            HeroButton = transform.Find("BodyPanel/HeroButton").GetComponent<Button>();
            HeroNameText = transform.Find("BodyPanel/HeroInfoText").GetComponent<LocalizationListener>();
            HeroImage = transform.Find("BodyPanel/HeroImage/Character_Sprite").GetComponent<SpriteRenderer>();
            ShopButton = transform.Find("BodyPanel/ShopButton").GetComponent<Button>();
            // Mode1Button is the inner button at Mode1/Button and goes to OpenMode.
            // Mode1InfoButton is the Button on the Mode1 panel itself and goes to OpenModeInfo.
            Mode1Button = transform.Find("BodyPanel/Mode1/Button").GetComponent<Button>();
            Mode1InfoButton = transform.Find("BodyPanel/Mode1").GetComponent<Button>();

            HeroButton.onClick.AddListener(OpenHeroInfo);
            HeroSelectButton.onClick.AddListener(OpenHeroInfo);
            ShopButton.onClick.AddListener(OpenShop);
            Mode1Button.onClick.AddListener(() => OpenMode(1));
            Mode1InfoButton.onClick.AddListener(() => OpenModeInfo(1));

            StartCoroutine(Utils_Time.WaitTime(0.1f, () =>
            {
                // A value of 0 means the tip has not been shown yet. The flag is set to 1 and
                // QuickSave is called right away, so the tip appears only once.
                if (Global.SingleDatas.GetValue("Tutorial_FirstModePanel") == 0)
                {
                    // The tip anchor is the mode button's canvas point shifted by (-290, 238). For
                    // example, a button at (400, -100) puts the anchor at (110, 138).
                    var modeButtonPoint = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), Mode1Button.transform);
                    ViewBase<TipView>.Instance.ShowTip(Vector2.zero, 0, modeButtonPoint + new Vector2(-290, 238), Vector2.zero, LocalizationManager.GetParam("Tutorial_ModePanel"), true);
                    Global.SingleDatas.SetData("Tutorial_FirstModePanel", 1);

                    Singleton<Utils_GameSave>.Instance.QuickSave();

                }

            }));

        }
        // Every open shows and refreshes the view and runs the caller's callback.
        base.Open(CallBack);
        SingletonComponent<GameManager>.Instance.CheckVersion();

        SDKHelper.Instance.InitProduct();
        SDKHelper.Instance.CheckUnFinished();

        // Three conditions must all hold: the panel has not been shown yet, PlayGames is exactly
        // 10, and Hero_1006 is still locked (0). Setting ShowSupportOnce to 1 stops later opens
        // from showing it again.
        if (Global.SingleDatas.GetValue("ShowSupportOnce") == 0 && Global.SingleDatas.GetValue("PlayGames") == 10 && Global.UnlockDatas.GetValue("Hero_1006") == 0)
        {
            ViewBase<SupportView>.Instance.Open();
            Global.SingleDatas.SetData("ShowSupportOnce", 1);

        }


        AchievementUnlockView.CheckNewAchievementTip();

    }

    /// <summary>
    /// Each refresh restarts the menu music and background, opens the player state bar with the
    /// mode title key, and reloads the hero from Global.CurrentSelectSkin. A skin chosen in hero
    /// select therefore shows here once this view refreshes.
    /// </summary>
    public override void Refresh()
    {
        SingletonComponent<AudioManager>.Instance.BGMPlay("SOUNDTRACKS/MENU", 1f);
        SingletonComponent<BackgroundManager>.Instance.LoadBackGroundSprite_Name("backgrounds_images", "BG_home");

        ViewBase<PlayerStateView>.Instance.Open("UI_Text_GameMode");

        var character = CharacterDictionary.GetParam(Global.CurrentSelectSkin.CharacherID);
        HeroNameText.Key = character.Name;
        HeroImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(character.SpritePackage, character.Sprite);


        base.Refresh();
    }

    public void OpenHeroInfo()
    {
        // HeroSelectView receives a callback that reopens this view, so it can return the player
        // to the menu.
        ViewBase<HeroSelectView>.Instance.Open(() => ViewBase<ModeView>.Instance.Open());
        Close();
    }

    public void OpenShop()
    {
        ViewBase<MainShopView>.Instance.Open();
        Close();
    }
    public void OpenMode(int modeID)
    {
        // The chosen mode number is stored in Global.Mode before WorldSelectView opens.
        Global.Mode = modeID;
        ViewBase<WorldSelectView>.Instance.Open();
        Close();
    }
    public void OpenModeInfo(int modeID)
    {
    }

    public void RefreshHuntMode()
    {
        if (Global.SingleDatas.GetValue("HuntBoss") > 0)
        {
        }
    }

    public void StartHunt()
    {
        var huntinfo = HuntConfigDictionary.GetParam(Global.SingleDatas.GetValue("HuntBoss"));
        // The stage number is the hundreds digit of the first stage ID. For example, 2305 % 1000
        // gives 305, and 305 / 100 gives 3.
        var stageNum = (huntinfo.Stages[0] % 1000) / 100;
        SingletonComponent<GameManager>.Instance.StartHunt(huntinfo, 2, stageNum, huntinfo.Stages, Global.CurrentSelectSkin.ID);
        // HuntBoss is reset to 0 after the hunt starts; RefreshHuntMode treats only values above 0
        // as a pending hunt.
        Global.SingleDatas.SetData("HuntBoss", 0);
        Close();
    }
}
