/*
 * Shows one skin in hero selection. SetSkin loads the picture and, from unlock records, decides
 * whether the gold price, the in-use badge or a tip to buy the hero first applies. Selection
 * arrives through the image's SelectComponent. OnSelectedEvent reports the chosen skin to
 * HeroSelectView and redraws through SetSkin with the stored skin and entry.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine;
using DG.Tweening;
public class SkinItemView : MonoBehaviour
{
	private Skin Skin;
	private MainShopItemInfo MainShopItemInfo;
	private Image AlreadyOwned;
	public void SetSkin(Skin skin,MainShopItemInfo mainShopItemInfo)
	{
		this.Skin=skin;
		this.MainShopItemInfo=mainShopItemInfo;
		Image ItemImage=transform.Find("Image").GetComponent<Image>();
		Button ButtonImage=transform.Find("Image").GetComponent<Button>();
		AlreadyOwned=transform.Find("AlreadyOwned").GetComponent<Image>();
		AlreadyOwned.gameObject.SetActive(false);
		ButtonImage.onClick.RemoveListener(OnClickWhenDonotHaveHero);
		ItemImage.sprite=AssetbundleLoader.Instance.LoadSprite("shop",this.MainShopItemInfo.SpriteName);
        // An owned skin hides the gold button. The badge shows only when the hero is also owned
        // and the hero's LastSkin_ record equals this skin's ID.
        if(Global.UnlockDatas.GetValue("Skin_"+Skin.ID)==1)
        {
			transform.Find("Button_Icon").gameObject.SetActive(false);
			if(Global.UnlockDatas.GetValue("Hero_" + Skin.HeroID) == 1)
			{
				int selectedSkin=Global.SingleDatas.GetValue("LastSkin_"+Skin.HeroID);
				AlreadyOwned.gameObject.SetActive(selectedSkin == Skin.ID);
			}
        }
		else if(Global.UnlockDatas.GetValue("Hero_" + Skin.HeroID) == 1)
		{
			transform.Find("Button_Icon/Text").GetComponent<Text>().text=MainShopItemInfo.Gold.ToString();
		}
		else
		{
			transform.Find("Button_Icon/Text").GetComponent<Text>().text=MainShopItemInfo.Gold.ToString();
			// Without the hero, clicking the picture shows a tip asking to buy the hero first. The
			// listener of an earlier call is removed above, so one click shows the tip once.
			ButtonImage.onClick.AddListener(OnClickWhenDonotHaveHero);
		}

	}

	public void SimOnClick()
	{
		// Drives the same selection path as a real click by telling the image's select group that
		// its SelectComponent was chosen.
		transform.Find("Image").GetComponent<SelectComponent>().selectGroup.OnSelected(true,transform.Find("Image").GetComponent<SelectComponent>());
	}

    public void OnSelectedEvent(bool isSelect)
    {
        if(isSelect)
        {
			ViewBase<HeroSelectView>.Instance.SelectSkin(this,Skin,MainShopItemInfo);
        }
		// Redrawn on both selection and deselection, so the badge follows the latest LastSkin_
		// value.
		SetSkin(Skin,MainShopItemInfo);
    }

	public void OnClickWhenDonotHaveHero()
	{
		Vector2 buyButtonPos=  Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(),ViewBase<HeroSelectView>.Instance.transform.Find("BodyPanel/Button_Buy"));
		// The tip is anchored near the hero screen's buy button, converted to canvas coordinates
		// and shifted by fixed offsets.
		ViewBase<TipView>.Instance.ShowTip(Vector2.zero,3,buyButtonPos+new Vector2(120,170),new Vector2(-120,-70),"UI_Text_PleaseBuyHeroBefore",true);
	}
}
