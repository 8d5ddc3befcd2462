/*
 * Runs startup and the top-level game flow as a singleton. Awake starts a splash coroutine that
 * loads asset bundles and shows a studio screen, then a localized splash, padding the elapsed time
 * to at least 1 s and then 2 s. It also initializes the SDK and calls Refresh. Refresh loads the
 * save and either resumes an interrupted adventure, opens mode selection or starts the tutorial.
 * Restart and give-up share the IsEndGame flag so only one of them runs at a time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameManager : SingletonComponent<GameManager> {
	/// <summary>
	/// Set while a restart or give-up coroutine is running; a second call during that time does
	/// nothing.
	/// </summary>
	private bool IsEndGame;
	public CameraScale CameraScale;
	public CanvasScale CanvasScale;
	private GameObject splashGO;

	private void Awake () {
		Application.runInBackground = true;
		PreLoad ();
	}
	//开始游戏加载流程
	private void PreLoad () {
		StartCoroutine (IE_StartSplash ());
	}

	private IEnumerator IE_StartSplash () {
		Global.StreamingAssetsPath = Application.streamingAssetsPath;
		TimeSpan timeStart = Utils_Time.GetCurrentTime();
		float timeUsed;
		LocalizationManager.GetParam("a");
        splashGO = SingletonComponent<BackgroundManager>.Instance.LoadBackGround_Name("BackGround_Studio");

        // Measured before the bundle loads below; the wait tops the studio screen up to 1 s, e.g.
        // 300 ms used gives a 0.7 s wait.
        timeUsed = (float)(Utils_Time.GetCurrentTime() - timeStart).TotalMilliseconds;
        SingletonComponent<AssetbundleLoader>.Instance.LoadAsset("icons", true);
        SingletonComponent<AssetbundleLoader>.Instance.LoadAsset("cards0", true);
        if (timeUsed<1000)
		{
			float waittime = (1000-timeUsed) / 1000;
			yield return new WaitForSeconds (waittime);
		}
		Global.ScreenRealSize = Utils_Transform.GetCanvas().GetComponent<RectTransform> ().sizeDelta;
		// Language ID 1 gets the "logo_cn" splash; any other language gets "logo_en" with its
		// "Text" child hidden.
		if (LocalizationManager.lastLanguageID == 1)
			splashGO = SingletonComponent<BackgroundManager>.Instance.LoadBackGround_Splash("backgrounds_images", "Chapter1_Image","logo_cn");
		else {
            splashGO = SingletonComponent<BackgroundManager>.Instance.LoadBackGround_Splash("backgrounds_images", "Chapter1_Image", "logo_en");
            splashGO.transform.Find("Text").gameObject.SetActive(false);
        }
		yield return new WaitForSeconds (0.1f);
		// Sampled after the 0.1 s wait, so the SDK and data loading below do not count toward the
		// 2 s padding, e.g. 1150 ms gives 0.85 s.
		timeUsed = (float)(Utils_Time.GetCurrentTime() - timeStart).TotalMilliseconds;
		//初始化SDK
		Utils_Time.AddTimeSpan ("SdkStart");
		SDKHelper.Instance.InitSDK ();
		Utils_Time.AddTimeSpan ("SdkStart");
		CardDictionary.GetParamAll ();
		SingletonComponent<AssetbundleLoader>.Instance.LoadAsset ("element");
        SingletonComponent<AssetbundleLoader>.Instance.LoadAsset("hero");
        if (timeUsed < 2000)
		{
			yield return new WaitForSeconds((2000 - timeUsed)/ 1000);
		}
        Refresh();
	}

    private void Refresh()
    {
        //读取上次游戏存档
        Save saveToLoad = Singleton<Utils_GameSave>.Instance.LoadGame();
        //保存进内存
        saveToLoad.SetGameData();
        //读上次皮肤id
        int select_skin = Global.SingleDatas.GetValue("LastSkin");
        // A stored 0 means no skin was saved; element 1 of the full skin list is used then.
        if (select_skin == 0)
        {
            Global.CurrentSelectSkin = SkinDictionary.GetParamAll()[1];
        }
        else
        {
            Global.CurrentSelectSkin = SkinDictionary.GetParam(select_skin);
        }
        //读取数据执行不同的游戏加载(存档中断开始或者新开始)
        if (saveToLoad.BattleDatas != null && saveToLoad.BattleDatas.Count > 1 && saveToLoad.BattleDatas[0].name == "InAdventure" && saveToLoad.BattleDatas[0].value == 1)
        {
            // Restores the saved random state before the adventure is rebuilt.
            Utils_Mathf.randomRet = saveToLoad.RandomData;
            DataRegister loadBattleData = new DataRegister();
            foreach (var item in saveToLoad.BattleDatas)
            {
                loadBattleData.SetData(item.name, item.value);
            }
            foreach (var item in saveToLoad.AdventureDatas)
            {
                Global.AdventureData.SetData(item.name, item.value);
            }
            // Fight data starts empty for the resumed adventure.
            Global.FightData = new DataRegister();
            Global.InAdventure = true;
            Global.Mode = loadBattleData.GetValue("Mode");
            Global.World = loadBattleData.GetValue("World");
            
            SingletonComponent<AdventureControl>.Instance.LoadAdventure(loadBattleData);
            CleanSplash();
        }
        else
        {
            // Mode view removes the splash after 1 s itself; the tutorial path removes it at once.
            if (Global.SingleDatas.GetValue("Tutorial_AllFinish") == 1)
            {
                BackToModeView();
            }
            else
            {
                CleanSplash();
                StartTutorial();
            }
        }
    }

    public void CleanData()
    {
        // Resets the run's globals and reloads the event, relic, card and drop dictionaries.
        Global.FoundCount = 0;
        Global.Mode = 1;
        Global.World = 1;
        Global.AdventureData.ClearAll();
        Global.FightData.ClearAll();
        Singleton<EventConfigDictionary>.Instance.InitDictionary();
        Singleton<EventOptionConfigDictionary>.Instance.InitDictionary();

        Singleton<RelicsDictionary>.Instance.InitDictionary();
        Singleton<CardDictionary>.Instance.InitDictionary();
        Singleton<CardsFallDictionary>.Instance.InitDictionary();
    }

    /// <summary>
    /// 回到模式选择界面
    /// </summary>
    public void BackToModeView()
    {
        // Defaults are reset before the save is applied, so saved values take precedence.
        CleanData();
        Save saveToLoad = Singleton<Utils_GameSave>.Instance.LoadGame();
        saveToLoad.SetGameData();

        // Reference 0 lists the bundles loaded in the background for the mode view.
        LoadReference loadReference = LoadReferenceDictionary.GetParam(0);
        for (int i = 0; i < loadReference.AsyncLoad.Length; i++)
        {
            SingletonComponent<AssetbundleLoader>.Instance.LoadAsset(loadReference.AsyncLoad[i], true);
        }
        Global.loadingFinish = true;
        ViewBase<ModeView>.Instance.Open();
        // The splash stays for 1 s while the mode view opens.
        Invoke("CleanSplash", 1);
    }

    public void CleanSplash () {
		if (splashGO != null) {
			Destroy (splashGO);
		}
	}

	public void StartAdventure (int mode, int world, int[] stages, int skinID) {
		// Counts each started game in the persistent data.
		Global.SingleDatas.AddData("PlayGames", 1);
		Global.Mode = mode;
		Global.World = world;
		Global.InAdventure = true;
        SingletonComponent<AdventureControl>.Instance.CreateNewAdventrue(skinID, stages);
        ViewBase<PlayerStateView>.Instance.Close();
    }

    public void StartHunt(HuntConfig huntConfig, int mode, int world, int[] stages, int skinID)
    {
        Global.CurrentHuntConfig = huntConfig;
        StartAdventure(mode, world, stages, skinID);
    }

    public void StartTutorial()
    {
        // Clears the canvas, resets every tutorial flag to 0, and starts a fixed adventure with
        // stage 1000 and skin 1000.
        Utils_Transform.DeleteAllChild(Utils_Transform.GetCanvasRectTransform());
        
            Global.SingleDatas.SetData("Tutorial_AllFinish", 0);
            Global.SingleDatas.SetData("Tutorial_Battle", 0);
            Global.SingleDatas.SetData("Tutorial_Boss", 0);
            Global.SingleDatas.SetData("Tutorial_EndTurn", 0);
            Global.SingleDatas.SetData("Tutorial_PlayCard", 0);
            Global.SingleDatas.SetData("Tutorial_Map", 0);
            Global.SingleDatas.SetData("Tutorial_Reward", 0);
            Global.SingleDatas.SetData("Tutorial_Shop", 0);
            Global.SingleDatas.SetData("Tutorial_Shop_Upgrade", 0);
            Global.SingleDatas.SetData("Tutorial_Tavern", 0);
            Global.SingleDatas.SetData("Tutorial_Tavern_Remove", 0);
            Global.SingleDatas.SetData("Tutorial_FirstEvent", 0);

            Global.Mode = 1;
            Global.World = 1;
            StartAdventure(1, 1, new int[] { 1000 }, 1000);
    }

	/// <summary>
	/// 重新开始一次游戏
	/// </summary>
	public void ReStartGame () {
		StartCoroutine (IE_ReStartGame());
	}

	private IEnumerator IE_ReStartGame () {
        // Skipped entirely if another end-of-game flow is active.
        if (!IsEndGame)
        {
            IsEndGame = true;
            Utils_Transform.DeleteAllChild(Utils_Transform.GetCanvasRectTransform());
            ViewBase<LoadingView>.Instance.LoadingHome();
            yield return new WaitForSeconds(0.1f);
            // InAdventure is cleared before QuickSave, so the save is written outside an
            // adventure.
            Global.InAdventure = false;
            Singleton<Utils_GameSave>.Instance.QuickSave();
            yield return new WaitForSeconds(0.2f);
            ViewBase<LoadingView>.Instance.Close();
            BackToModeView();
            IsEndGame = false;
        }

	}

	/// <summary>
	/// 放弃这次游戏
	/// </summary>
	public void GiveUpGame () {
		StartCoroutine (IE_GiveUpGame());
	}

	private IEnumerator IE_GiveUpGame () {

        if (!IsEndGame)
        {
            //加载背景颜色
            string backgroundcolor = WorldConfigDictionary.GetParam(Global.World).mainColor;
            SingletonComponent<BackgroundManager>.Instance.LoadSingleColorBackGround(backgroundcolor);
            IsEndGame = true;
            Utils_Transform.DeleteAllChild(Utils_Transform.GetCanvasRectTransform());
            if (Global.Inbattle)
            {
                SingletonComponent<BattleControl>.Instance.StopAllCoroutines();
                // Any exception while destroying the battle views, such as an empty hero list, is
                // ignored and the flow continues.
                try
                {
                    Destroy(SingletonComponent<BattleControl>.Instance._battleHeroViews[0].gameObject);
                    foreach (var item in SingletonComponent<BattleControl>.Instance._battleEnemyViews)
                    {
                        Destroy(item.gameObject);
                    }
                }
                catch (Exception)
                {
                }
            }
            yield return new WaitForSeconds(0.2f);
            ViewBase<EndoftripView>.Instance.Open(0);
            IsEndGame = false;
        }

	}

	/// <summary>
	/// 得到一个启动提示
	/// </summary>
	/// <returns>The one game tip.</returns>
	public string GetOneGameTip () {
		// Picks a random unused tip for the current world and marks it used. When every tip for
		// the world is used, all of them are reset to unused first. A tip listing the world twice
		// is added twice and so is twice as likely.
		List<GameTipConfig> gameTipUnLockShow = new List<GameTipConfig> ();
		GameTipConfig[] configList = GameTipConfigDictionary.GetParamAll ();
		for (int i = 0; i < configList.Length; i++) {
			for (int j = 0; j < configList[i].World.Length; j++) {
				if (configList[i].World[j] == Global.World && configList[i].IsUsed == 0) {
					gameTipUnLockShow.Add (configList[i]);
				}
			}
		}
		if (gameTipUnLockShow.Count == 0) {
			for (int i = 0; i < configList.Length; i++) {
				for (int j = 0; j < configList[i].World.Length; j++) {
					if (configList[i].World[j] == Global.World) {
						configList[i].IsUsed = 0;
						Global.UpdateUnlockData ("GameTip_" + configList[i].ID, 0);
						gameTipUnLockShow.Add (configList[i]);
					}
				}
			}
		}
		GameTipConfig gameTipShow = gameTipUnLockShow[Utils_Mathf.Range (0, gameTipUnLockShow.Count)];
		// Marks the chosen tip as used both in persistent unlock data.
		Global.UpdateUnlockData ("GameTip_" + gameTipShow.ID, 1);
		return gameTipShow.Tipbody;
	}

	/// <summary>
	/// 检查版本
	/// </summary>
	public void CheckVersion () {
		// Null, empty, "1.0" and "0" online versions skip the check.
		if (Global.OnlineVersion != null && Global.OnlineVersion != string.Empty && Global.OnlineVersion != "1.0" && Global.OnlineVersion != "0") {
			try {
				// Dots are stripped before parsing, e.g. "1.2.3" becomes 123; a parse failure goes
				// to the catch below.
				float onlineVersionNumber = float.Parse (Global.OnlineVersion.Replace (".", string.Empty));
				float localVersionNumber = float.Parse (Global.version.Replace (".", string.Empty));
				// Any string difference counts as an update, whichever version is higher.
				if (Global.OnlineVersion != Global.version) {
                    Debug.Log("版本有更新");
					Global.SingleDatas.SetData ("HasNewVersion", 1);
					Global.UnlockDatas.SetData ("RemoveNews_5", 0);
					//Show Version
					if (Global.SingleDatas.GetValue("NewVersion_" + onlineVersionNumber)==0)
                    {
						Global.SingleDatas.SetData("NewVersion_" + onlineVersionNumber, 1);
						ViewBase<MessageView>.Instance.ShowConfirmMessage (LocalizationManager.GetParam ("UI_Text_News_Important"));
					}

				} else {
					Global.SingleDatas.SetData ("HasNewVersion", 0);
					Debug.Log (onlineVersionNumber + "-" + localVersionNumber);
				}
			} catch {
				Debug.Log ("版本检测出错");
			}
		}
	}

	public static void BuyItem (MainShopItemInfo mainShopItemInfo, UnityAction CallBack) {
		// Reports the purchase to the SDK, then appends an achievement refresh, a quick save and,
		// if the view exists, a player state refresh after the caller's callback. The item's
		// effect actions then run on the hero in a coroutine hosted by the GameManager singleton.
		SDKHelper.Event_BuyItem (mainShopItemInfo.ID.ToString (), 1, mainShopItemInfo.Gold);
		CallBack = CallBack + (() => {
			SingletonComponent<AchievementControl>.Instance.RefreshAllAchievement (true);
		});
		CallBack = CallBack + Singleton<Utils_GameSave>.Instance.QuickSave;
		if (ViewBase<PlayerStateView>.isInit) {
			CallBack = CallBack + ViewBase<PlayerStateView>.Instance.Refresh;
		}
		SingletonComponent<GameManager>.Instance.StartCoroutine (SingletonComponent<EventActionInterpreter>.Instance.IE_InterpreterEventEffect (mainShopItemInfo.ItemEffect.baseActions, BattleHelper.GetHeroData (), CallBack: CallBack));
	}

	public static void BuyItembyGold (MainShopItemInfo mainShopItemInfo, UnityAction CallBack) {
		// Gold is deducted before the purchase is processed.
		Global.Gold -= mainShopItemInfo.Gold;
		BuyItem (mainShopItemInfo, CallBack);
	}

	public void UpdateScreenSize () {
		// Rescales the camera, then updates the canvas screen information, through the singleton's
		// references.
		SingletonComponent<GameManager>.Instance.CameraScale.ReSetCameraSize ();
		SingletonComponent<GameManager>.Instance.CanvasScale.UpdateScreenInfo ();
	}

}
