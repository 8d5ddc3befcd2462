/*
 * Shows the hero's health, action points, coins, ammo slots, relic slots and deck size on one
 * canvas panel. Open looks up and wires the child widgets only on the first call, and Refresh
 * fills them from battle hero data or adventure data, so Refresh needs Open to have run first.
 * Refresh also hooks UpdateCoin to the coin value, and Close unhooks it. UpdateAmmoNum and the
 * relic loop work on the slots that Awake and Refresh build.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

///<summary>
///view is attach on the Canvas
///<para>HeroStateView : attach on Canvas/HeroStateView</para>
///</summary>
public class HeroStateView : ViewBase<HeroStateView>
{
	Transform ammobar;
	Text ammoText;
	Slider healthSlider;
	Text healthText;
	Text relicsText;
	Text coinsText;
	Button SetButton;

	Image[] RelicsSets;

	Image heroImage;

	Button CardBrowsesButton;

	Text actionPoint;

	Button ActionPointButton;
	GameObject[] ammoSlots;

	public static void StaticRefresh()
	{
		// Both checks are needed. Refresh uses fields that only Open fills in, and it reads game
		// data that is not ready until loading finishes.
		if (isInit && Global.loadingFinish)
			Instance.Refresh();
	}

	void Awake()
	{
		// The order in which these images are found sets the slot index that Refresh uses for each
		// relic.
		RelicsSets = transform.Find("Top/Relies").GetComponentsInChildren<Image>();
	}

	public override void Close()
	{
		// Refresh assigns UpdateCoin here. Clearing it stops later coin changes from writing into
		// this panel once it is closed.
		AdventureData.Coins.OnValueChange = null;
		base.Close();
	}

	public void ShowHeroState(string bottomstr)
	{
		Open();
	}

	public override void Open(UnityAction OnInit = null)
	{
		// The CardBrowses and ActionPoint listeners are added without first being removed, so only
		// this guard keeps each of them attached once.
		if (!isInit)
		{
			SetButton = transform.Find("Top/SetButton").GetComponent<Button>();
			SetButton.onClick.RemoveAllListeners();
			SetButton.onClick.AddListener(() =>
			{
				ViewBase<SetViewInGame>.Instance.Open();
				
			});

			ammobar = transform.Find("Top/Ammo");
			healthSlider = transform.Find("Top/HeroState").GetComponent<Slider>();
			healthText = transform.Find("Top/HeroState/FillArea/Text").GetComponent<Text>();

			relicsText = transform.Find("Top/Relies/Text").GetComponent<Text>();

			coinsText = transform.Find("Top/CoinsNum").GetComponent<Text>();

			CardBrowsesButton = transform.Find("Bottom/Cards").GetComponent<Button>();
			CardBrowsesButton.onClick.AddListener(ShowAllCard);

			heroImage = transform.Find("Top/HeroIcon/Image").GetComponent<Image>();

			ActionPointButton = transform.Find("Bottom/ActionPoint").GetComponent<Button>();
			actionPoint = ActionPointButton.transform.Find("NumImage/Text").GetComponent<Text>();
			ActionPointButton.onClick.AddListener(TipWhatIsActionPoint);
		}

		base.Open(OnInit);
	}

	public override void Refresh()
	{
		
		heroImage.sprite = AssetbundleLoader.Instance.LoadSprite("icons", AdventureData.heroData.Character.Icon);

		CardBrowsesButton.transform.Find("NumImage/Text").GetComponent<Text>().text = AdventureData.Cards.Count.ToString();

		// In battle, health comes from the battle copy of the hero. Elsewhere it comes from
		// adventure data. The action point text reads the same source in both branches.
		if (Global.Inbattle)
		{
			healthSlider.maxValue = BattleHelper.GetHeroData().health.GetMaxValue();
			healthSlider.value = BattleHelper.GetHeroData().health.GetValue();
			healthText.text = BattleHelper.GetHeroData().health.GetValue() + "/" + BattleHelper.GetHeroData().health.GetMaxValue();

			actionPoint.text = AdventureData.actionPoint.ToString();
		}
		else
		{
			healthSlider.maxValue = AdventureData.heroData.health.GetMaxValue(); 
			healthSlider.value = AdventureData.heroData.health.GetValue();
			healthText.text = AdventureData.heroData.health.GetValue() + "/" + AdventureData.heroData.health.GetMaxValue();

			actionPoint.text = AdventureData.actionPoint.ToString();
		}

		// This check reads the adventure hero's health even while in battle. At zero or below, it
		// stops the event interpreter's coroutines and gives up the game.
		if(Global.InAdventure && AdventureData.heroData.health.GetValue() <= 0)
		{
			EventActionInterpreter.Instance.StopAllCoroutines();
			GameManager.Instance.GiveUpGame();
		}
		

		GameObject relicsIcon = Resources.Load("Prefab/ViewElement/RelicsIcon") as GameObject;

		// Assigning the callback, rather than adding to it, leaves exactly one handler no matter
		// how often Refresh runs.
		AdventureData.Coins.OnValueChange = UpdateCoin;
		UpdateCoin(AdventureData.Coins.GetValue());

		// Ammo slots are rebuilt on every Refresh. For example, AmmoMax 3 gives slots 0 to 2,
		// which UpdateAmmoNum then lights.
		Utils_Transform.DeleteAllChild(ammobar);
		ammoSlots = new GameObject[AdventureData.AmmoMax];
		for (int x = 0; x < ammoSlots.Length; x++)
		{
			ammoSlots[x] = PrefabManager.Instance.GetPrefabIns("Prefab/ViewElement/ammoSlot", Vector3.zero, Vector3.one, ammobar);
		}


		relicsText.text = string.Format("{0}/{1}", AdventureData.Relics.Count, AdventureData.RelicsMax);
		// Take RelicsMax 2, one relic and four slots. Slot 0 gets the relic icon, slot 1 is
		// emptied, and slots 2 and 3 are emptied and then given a lock icon. A filled slot keeps
		// its existing child when that child is already named after the same relic, so unchanged
		// relics are not rebuilt.
		for (int x = 0; x < RelicsSets.Length; x++)
		{
			if (AdventureData.RelicsMax > x && AdventureData.Relics.Count > x)
			{
				if (RelicsSets[x].transform.Find(AdventureData.Relics[x].name) == null)
				{
					Utils_Transform.DeleteAllChild(RelicsSets[x].transform);
					GameObject icon = Object.Instantiate(relicsIcon);
					icon.name = AdventureData.Relics[x].name;
					icon.transform.SetParent(RelicsSets[x].rectTransform);
					icon.transform.localPosition = Vector3.zero;
					icon.transform.localScale = Vector3.one;
					icon.GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("relics", AdventureData.Relics[x].Image);
				
					Relics data = AdventureData.Relics[x];
					icon.AddComponent<TipViewHelper>().Init(GameFlow.Top, 2, null, data);

				}
			}
			else
			{
				Utils_Transform.DeleteAllChild(RelicsSets[x].transform);
			}

			// Slots at or past RelicsMax always go through the delete branch above first, so the
			// lock icons do not pile up across refreshes.
			if (AdventureData.RelicsMax <= x)
			{
				GameObject lockIcon = Object.Instantiate(relicsIcon);
				lockIcon.transform.SetParent(RelicsSets[x].rectTransform);
				lockIcon.transform.localPosition = Vector3.zero;
				lockIcon.transform.localScale = Vector3.one;
				lockIcon.GetComponent<Image>().sprite = AssetbundleLoader.Instance.LoadSprite("element", "Icon_Lock");
				
			}
		}

		// Moving the panel to the end of its parent draws it over its siblings.
		transform.SetAsLastSibling();
		base.Refresh();
	}

	public void UpdateCoin(int num)
	{
		coinsText.text = num.ToString();
	}

	public void HideBottomButton(bool state = true)
	{
		if (!state)
		{
			ActionPointButton.gameObject.SetActive(false);
			CardBrowsesButton.gameObject.SetActive(false);
		}
		else
		{
			ActionPointButton.gameObject.SetActive(true);
			CardBrowsesButton.gameObject.SetActive(true);

			// The action point button stays hidden whenever the shop view has been initialised,
			// even when the bottom buttons are shown.
			if (ViewBase<ShopView>.isInit)
			{
				ActionPointButton.gameObject.SetActive(false);
			}
				
		}
	}

	public void ShowAllCard()
	{
		ViewBase<CardBrowseView>.Instance.ShowCards(AdventureData.Cards, null, null, null);
	}

	public void UpdateAmmoNum(int num)
	{
		// This counts down from the last slot. Slot x-1 shows its image when x is at most num, so
		// num 2 with four slots lights slots 0 and 1.
		for (int x = ammoSlots.Length; x > 0; x--)
		{
			ammoSlots[x - 1].transform.Find("Image").gameObject.SetActive(x <= num);
		}
	}

	public void TipNotEnoughCoin()
	{
		// The tip is placed at the coin icon's canvas point, shifted by a fixed offset.
		Vector2 pos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), transform.Find("Top/CoinIcon"));
		ViewBase<TipView>.Instance.ShowTip(Vector2.zero, 3, pos + new Vector2(-150f, -140f), new Vector2(150f, 70f), "UI_Text_CoinNotEnough", true);
	}

	public void TipWhatIsActionPoint()
	{
		Vector2 pos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), transform.Find("Bottom/ActionPoint"));
		ViewBase<TipView>.Instance.ShowTip(Vector2.zero, 3, pos + new Vector2(180f, 140f), new Vector2(-180f, -70f), "UI_Text_ThisIsAction", true);
	}
}
