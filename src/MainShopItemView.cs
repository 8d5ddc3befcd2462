/*
 * Binds one main-shop entry to its prefab. RefreshItemView finds the child widgets by name and
 * loads sprites from asset bundles. It then chooses which of the money button, gold button and
 * owned badge to show, from the entry's type, its unlock record and the price the SDK helper
 * reports. Purchase clicks run BuyItem, which redraws this view through a callback.
 */
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine;
using DG.Tweening;

public class MainShopItemView : MonoBehaviour
{
	/// <summary>
	/// Set on each RefreshItemView call and read later by BuyItem and the skin click lambda, so
	/// those handlers act on the entry most recently shown.
	/// </summary>
	private MainShopItemInfo itemInfo;
	public UnityAction<RectTransform,MainShopItemInfo> ShowInfo;


	public void RefreshItemView( MainShopItemInfo info )
	{
		GameObject go=this.gameObject;
	 
		itemInfo=info;

		Image ItemBg=go.GetComponent<Image>();
		Image ItemImage=go.transform.Find("Image").GetComponent<Image>();
		LocalizationListener ItemName=go.transform.Find("Text").GetComponent<LocalizationListener>();
		Button ButtonMoney=go.transform.Find("Button").GetComponent<Button>();
		Button ButtonGold=go.transform.Find("Button_Icon").GetComponent<Button>();
		Image AlreadyOwned=go.transform.Find("AlreadyOwned").GetComponent<Image>();

		// Entries whose KeyWork contains the promotion marker get the alternate frame on both
		// buttons; all others get the standard frame.
		if(itemInfo.KeyWork.Contains("MS_Promotion"))
		{
			ButtonMoney.GetComponent<Image>().sprite=AssetbundleLoader.Instance.LoadSprite("element","Button_angular_02");
			ButtonGold.GetComponent<Image>().sprite=AssetbundleLoader.Instance.LoadSprite("element","Button_angular_02");
		}
		else
		{
			ButtonMoney.GetComponent<Image>().sprite=AssetbundleLoader.Instance.LoadSprite("element","Button_angular_05");
			ButtonGold.GetComponent<Image>().sprite=AssetbundleLoader.Instance.LoadSprite("element","Button_angular_05");
		}

		ItemBg.sprite=AssetbundleLoader.Instance.LoadSprite("shop",itemInfo.BackgroundSpriteName);
		ItemImage.sprite=AssetbundleLoader.Instance.LoadSprite("shop",itemInfo.SpriteName);

		switch(itemInfo.Type)
		{
			case MainShopItemType.Gem:

				// The result is used as a localization key, so the UI_Text_NoNetWork case shows
				// its localized message on the button instead of a price.
				string price=SDKHelper.Instance.GetItemPrice(itemInfo);

				ButtonMoney.transform.Find("Text").GetComponent<LocalizationListener>().Key=price;
				if(price=="UI_Text_NoNetWork")
				{
					ButtonGold.gameObject.SetActive(false);
					AlreadyOwned.gameObject.SetActive(false);
					ItemName.Key=itemInfo.Name;
					// Listeners are cleared before adding because RefreshItemView runs again after
					// each purchase; otherwise one click would fire several handlers.
					ButtonMoney.onClick.RemoveAllListeners();
					ButtonMoney.onClick.AddListener(MessageView.ShowCheckNetwork);
				}
				else
				{
					ItemImage.GetComponent<Button>().onClick.RemoveAllListeners();
					ItemImage.GetComponent<Button>().onClick.AddListener(BuyItem);
					ButtonGold.gameObject.SetActive(false);
					AlreadyOwned.gameObject.SetActive(false);
					ItemName.Key=itemInfo.Name;
					ButtonMoney.onClick.RemoveAllListeners();
					ButtonMoney.onClick.AddListener(BuyItem);
				}



				break;

			case MainShopItemType.Skin:
			case MainShopItemType.Item:
			case MainShopItemType.Weather:

				// Only weather entries show their name, in white; skins and items hide the name
				// label.
				if(itemInfo.Type == MainShopItemType.Weather)
				{
					ItemName.Key=itemInfo.Name;
					ItemName.SetColor(Utils_Color.White);
				}
				else
				{
					ItemName.gameObject.SetActive(false);
				}
				// A value of 1 marks the entry as bought. Both price buttons hide, and the used
				// badge shows always for weather, for a skin only when it is the current hero's
				// skin, and never for an item.
				if(Global.UnlockDatas.GetValue("Shop_"+itemInfo.ID)==1)
				{
					ButtonGold.gameObject.SetActive(false);
					ButtonMoney.gameObject.SetActive(false);

					if(itemInfo.Type == MainShopItemType.Skin)
					{
						AlreadyOwned.gameObject.SetActive(Global.CurrentSelectSkin.HeroID==itemInfo.ItemID);
					}
					else if(itemInfo.Type == MainShopItemType.Item)
					{
						AlreadyOwned.gameObject.SetActive(false);
					}
					else if(itemInfo.Type == MainShopItemType.Weather)
					{
						AlreadyOwned.gameObject.SetActive(true);
					}
					AlreadyOwned.sprite=AssetbundleLoader.Instance.LoadSprite("element","Icon_used");
				} 
				else if(itemInfo.Gold>0)
				{
					// Gold-priced entries show the coin amount on the gold button and hide the
					// money button.
					ButtonGold.transform.Find("Text").GetComponent<Text>().text=itemInfo.Gold.ToString();
					ButtonGold.transform.Find("Text").GetComponent<Text>().color=new Color(0.1563f,0.04688f,0.0039f);
					ButtonGold.transform.Find("Image").GetComponent<Image>().sprite=AssetbundleLoader.Instance.LoadSprite("element","GoldCoin_Icon");

					ButtonMoney.gameObject.SetActive(false);
					AlreadyOwned.gameObject.SetActive(false);
					ButtonMoney.onClick.RemoveAllListeners();
					ButtonGold.onClick.AddListener(BuyItem);
				}
				else
				{
					// With no gold price, the entry uses the SDK price, by the same rule as gems.
					string price1=SDKHelper.Instance.GetItemPrice(itemInfo);
				
					ButtonMoney.transform.Find("Text").GetComponent<LocalizationListener>().Key=price1;
					if(price1=="UI_Text_NoNetWork")
					{
						ButtonGold.gameObject.SetActive(false);
						AlreadyOwned.gameObject.SetActive(false);

						ButtonMoney.onClick.RemoveAllListeners();
						ButtonMoney.onClick.AddListener(MessageView.ShowCheckNetwork);
					}
					else
					{
						ButtonGold.gameObject.SetActive(false);
						AlreadyOwned.gameObject.SetActive(false);
						ButtonMoney.onClick.RemoveAllListeners();
						ButtonMoney.onClick.AddListener(BuyItem);
					}
				}
				// Clicking a skin picture opens hero selection at that skin's item ID and closes
				// the shop rather than buying.
				if(itemInfo.Type == MainShopItemType.Skin)
				{
					ItemImage.GetComponent<Button>().onClick.RemoveAllListeners();
					ItemImage.GetComponent<Button>().onClick.AddListener(()=>{
						ViewBase<HeroSelectView>.Instance.Open(null,itemInfo.ItemID);
						ViewBase<MainShopView>.Instance.Close();
					});
				}
				else
				{
					ItemImage.GetComponent<Button>().onClick.RemoveAllListeners();
					ItemImage.GetComponent<Button>().onClick.AddListener(BuyItem);
				}
				break;

			default:
			break;
		}
	}

	private void BuyItem()
	{
		// The callback passed here redraws this view with the same entry, so the buttons and badge
		// follow the new unlock state.
		MessageView.BuyItem(itemInfo,delegate(){
			this.RefreshItemView(itemInfo);
		});
	}
}
