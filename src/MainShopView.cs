/*
 * Runs the main shop screen. Open caches its children once and wires the back, info-mask and hero
 * buttons. Refresh rebuilds the item grids from the shop info list, grouped by Type 1, 3 and 4. It
 * also shows the selected skin's hero and rewires three buttons that jump the scroll content.
 * Clicking an item reaches ShowInfo, which opens the detail panel and may scroll the content.
 * LateUpdate closes that panel when a later press misses a "ShopItem"-tagged object. ShowInfo,
 * HideInfo and LateUpdate share the isSelect flag.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

///<summary>
///view is attach on the Canvas
///<para>MainShopView : attach on Canvas/MainShopView</para>
///</summary>
public class MainShopView : ViewBase<MainShopView>
{

	List<MainShopItemInfo> AllInfo;

	LocalizationListener HeroNameText;
	SpriteRenderer HeroImage;
	Button HeroBtn;

	Button infoClose;
	Button backButton;

	Button btn1;
	Button btn2;
	Button btn3;

	RectTransform ItemInfo;

	LocalizationListener nameText;
	LocalizationListener desText;

	RectTransform InfoPanel;
	RectTransform ShopContent;

	RectTransform CoinsContent;
	RectTransform HeroContent;
	RectTransform ExtraContent;
	RectTransform UpgradeContent;

	/// <summary>
	/// This is true only while the item detail panel is shown, and LateUpdate reacts to presses
	/// only then.
	/// </summary>
	bool isSelect = false;

	public override void Open(UnityAction OnInit = null)
	{
		if (!isInit)
		{
			AllInfo = MainShopItemInfoDictionary.GetParamList();

			infoClose = transform.Find("BodyPanel/InfoMask").GetComponent<Button>();
			backButton = transform.Find("BodyPanel/Button_Back").GetComponent<Button>();

			InfoPanel = transform.Find("BodyPanel/InfoPanel").GetComponent<RectTransform>();
			ShopContent = transform.Find("BodyPanel/InfoPanel/Viewport/Content").GetComponent<RectTransform>();

			CoinsContent = ShopContent.Find("CoinsContent").GetComponent<RectTransform>();
			HeroContent = ShopContent.Find("HeroContent").GetComponent<RectTransform>();
			ExtraContent = ShopContent.Find("ExtraContent").GetComponent<RectTransform>();
			UpgradeContent = ShopContent.Find("UpgradeContent").GetComponent<RectTransform>();

			ItemInfo = transform.Find("BodyPanel/ItemInfo").GetComponent<RectTransform>();
			nameText = ItemInfo.Find("NameText").GetComponent<LocalizationListener>();
			desText = ItemInfo.Find("DesText").GetComponent<LocalizationListener>();

			HeroNameText = transform.Find("BodyPanel/HeroInfoText").GetComponent<LocalizationListener>();
			HeroImage = transform.Find("BodyPanel/HeroImage/Character_Sprite").GetComponent<SpriteRenderer>();

			btn1 = transform.Find("BodyPanel/Button1").GetComponent<Button>();
			btn2 = transform.Find("BodyPanel/Button2").GetComponent<Button>();
			btn3 = transform.Find("BodyPanel/Button3").GetComponent<Button>();

			backButton.onClick.AddListener(CloseView);
			infoClose.onClick.AddListener(HideInfo);

			HeroBtn = transform.Find("BodyPanel/HeroButton").GetComponent<Button>();
			HeroBtn.onClick.AddListener(OpenHeroInfo);
		}

		base.Open(OnInit);
	}

	public override void Refresh()
	{
		ItemInfo.gameObject.SetActive(false);

		ViewBase<PlayerStateView>.Instance.Open("UI_Text_MainShop");

		// The height is reset to 30 here, and each CreateItem call below then adds its section's
		// height.
		ShopContent.sizeDelta = new Vector2(0, 30);

		Utils_Transform.DeleteAllChild(CoinsContent);
		Utils_Transform.DeleteAllChild(HeroContent);
		Utils_Transform.DeleteAllChild(ExtraContent);
		Utils_Transform.DeleteAllChild(UpgradeContent);

		CreateItem(CoinsContent, AllInfo.FindAll(x => x.Type == 1));

		CreateItem(ExtraContent, AllInfo.FindAll(x => x.Type == 3));

		CreateItem(UpgradeContent, AllInfo.FindAll(x => x.Type == 4));

		Character character = CharacterDictionary.GetParam(Global.CurrentSelectSkin.CharacherID);
		HeroNameText.Key = character.Name;
		HeroImage.sprite = AssetbundleLoader.Instance.LoadSprite(character.SpritePackage, character.Sprite);

		// The listeners of an earlier Refresh are removed first, so each button holds one.
		btn1.onClick.RemoveAllListeners();
		btn2.onClick.RemoveAllListeners();
		btn3.onClick.RemoveAllListeners();
		btn1.onClick.AddListener(() =>
		{
			ShopContent.anchoredPosition = new Vector2(-380f, 430f);
		});

		btn2.onClick.AddListener(() =>
		{
			ShopContent.anchoredPosition = new Vector2(-380f, 870f);
		});

		btn3.onClick.AddListener(() =>
		{
			ShopContent.anchoredPosition = new Vector2(-380f, 0f);
		});

		base.Refresh();
	}

	void CreateItem(RectTransform content, List<MainShopItemInfo> items)
	{
		// Items sit in rows of three, and (Count+2)/3 rounds up. For example, 7 items make 3 rows,
		// giving 350*3-20 = 1030.
		content.sizeDelta = new Vector2(content.sizeDelta.x, 350 * ((items.Count + 2) / 3) - 20);

		// Each section adds its own height plus 100 to the scroll content's height.
		ShopContent.sizeDelta += new Vector2(ShopContent.sizeDelta.x, content.sizeDelta.y + 90f + 10f);

		for (int x = 0; x < items.Count; x++)
		{
			GameObject itemObject = PrefabManager.Instance.GetPrefabIns("Prefab/ViewElement/MainShopItem", Vector3.zero, Vector3.one, content);
			MainShopItemView itemView = itemObject.AddComponent<MainShopItemView>();
			itemView.RefreshItemView(items[x]);
			// Every item view reports its clicks back through ShowInfo.
			itemView.ShowInfo = ShowInfo;
		}
	}

	void ShowInfo(RectTransform item, MainShopItemInfo mainShopItemInfo)
	{
		isSelect = true;
		nameText.Key = mainShopItemInfo.Name;
		desText.Key = mainShopItemInfo.Des;
		ItemInfo.gameObject.SetActive(true);
		

		// When the item is not within InfoPanel, the content is scrolled so the item lands at a
		// fixed offset. That offset is -175 if the item is above the canvas centre and -505
		// otherwise. The item's y is its own local y plus its section's.
		if (!Utils_Transform.IsFallInContent(item, InfoPanel, Vector2.zero))
		{
			if(Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), item).y > 0)
			{
				ShopContent.anchoredPosition = new Vector3(ShopContent.anchoredPosition.x, -175f - (item.localPosition + item.parent.localPosition).y);
			}
			else
			{
				ShopContent.anchoredPosition = new Vector3(ShopContent.anchoredPosition.x, -505f - (item.localPosition + item.parent.localPosition).y);
			}
			
		}

		// The panel's y is read after any scroll above, so it lines up with the item's new canvas
		// position.
		ItemInfo.anchoredPosition = new Vector2(-1280f, Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), item).y);
	}

	void HideInfo()
	{
		isSelect = false;
		ItemInfo.gameObject.SetActive(false);
	}

	public void CloseView()
	{
		
		ViewBase<ModeView>.Instance.Open();
		base.Close();
	}

	public void OpenHeroInfo()
	{
		// The callback reopens ModeView once hero selection is done, and this view closes right
		// away.
		ViewBase<HeroSelectView>.Instance.Open(() =>
		{
			ViewBase<ModeView>.Instance.Open();
		});
		Close();
	}

	public void LateUpdate()
	{
		// A press off any UI object hides the panel. A press on UI raycasts and hides the panel
		// unless the topmost hit is tagged "ShopItem".
		if(isSelect && InputHelper.MouseDownOrTouchPoint())
		{
			if (InputHelper.isMouseDownOrTouchPointOnGameObject())
			{
				PointerEventData pointerEventData = new PointerEventData(Utils_Transform.GetEventSystem());
				pointerEventData.pressPosition = InputHelper.GetMouseOrTouchPoint();
				pointerEventData.position = InputHelper.GetMouseOrTouchPoint();

				List<RaycastResult> results = new List<RaycastResult>();
				Utils_Transform.GetGraphicRaycaster().Raycast(pointerEventData, results);

				if (results.Count == 0 || results[0].gameObject.tag != "ShopItem")
				{
					HideInfo();
				}
			}
			else
			{
				HideInfo();
			}
		}
	}
}
