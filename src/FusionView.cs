/*
 * Shows a scrollable grid of cards for the player to pick from, in one of two modes. In mode 1
 * (tavern) the player picks two cards and pays coins to fuse them. In mode 2 (event) a card is
 * removed. Open(list, mode, ...) stores its arguments and then calls the view's Open, which wires
 * the UI the first time. Each Open also resets the SelectGroup with this view's select callbacks.
 * Refresh rebuilds the card grid from cardlist. The select callbacks move two marker icons and set
 * up the confirm button, and OnConfirm in mode 1 spends the coins, removes both cards and plays an
 * animation. The animation's callback reopens the view with the adventure's current cards.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class FusionView : ViewBase<FusionView>
{
	public RectTransform contentTrans;

	public List<CardView> cardBrowseGBs;

	public Button CloseButton;
	public Button ConfirmButton;
	private SelectGroup selectGroup;
	//UseType		1 酒馆卡牌融合
	//				2 事件移除卡牌
	private int UseType = 1;

	private List<BattleCardModel> cardlist;
	private BattleCardState targetState;

	private UnityAction CallBack;

	private Transform icon1;
	private Transform icon2;

	public override void Refresh()
	{
		ClearBrowse ();

		// Set to true while this view is open and back to false in Close.
		Global.CannotAutoUnselect = true;
		ConfirmButton.gameObject.SetActive (false);

		int count = cardlist.Count;
		// Lays out three cards per row at 370 units per row, and (count + 2) / 3 rounds the row
		// count up. For example, 7 cards gives 9 / 3 = 3 rows, so the height is 1110. No cards
		// gives a height of 0.
		int totalHeight = (count + 2) / 3 * 370; 
		contentTrans.GetComponent<RectTransform>().sizeDelta =new Vector2(0,totalHeight);

		foreach (BattleCardModel card in cardlist)
		{						
			AddCardInBrowse(card);				
		}
		base.Refresh();
	}

	public override void Close()
	{	
		ResetIcons ();
		Global.CannotAutoUnselect = false;
		if(ViewBase<HeroStateView>.isInit==true)
		{
			ViewBase<HeroStateView>.Instance.HideBottomButton (true);
		}
		base.Close();
	}
		
	/// <summary>
	/// this.Open() with no argument calls the override below with OnInit set to null.
	/// </summary>
	public void Open(List<BattleCardModel> cardlist,int UseType,BattleCardState targetState = BattleCardState.DECK,UnityAction CallBack=null) {
		this.cardlist = cardlist;
		this.UseType=UseType;
		this.targetState=targetState;
		this.CallBack=CallBack;
		this.Open();
	}

	public override void Open(UnityAction OnInit=null)
	{
		if(!isInit)		
		{
			icon1 =  transform.Find("BodyPanel/icon1");
			icon2 =  transform.Find("BodyPanel/icon2");
			ResetIcons ();

			transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images","Market_bk");

			CloseButton = transform.Find("BodyPanel/CloseButton").GetComponent<Button>();
			ConfirmButton = transform.Find("BodyPanel/ConfirmButton").GetComponent<Button>();
			contentTrans = transform.Find("BodyPanel/ScrollView/Viewport/Content").GetComponent<RectTransform>();

			contentTrans.GetComponent<GridLayoutGroup> ().enabled = true;

			selectGroup = this.gameObject.GetComponent<SelectGroup> ();
			if (selectGroup == null) {
				selectGroup = this.gameObject.AddComponent<SelectGroup> ();
			}

			// RemoveAllListeners leaves Close as the only listener. ConfirmButton gets its
			// listener only inside this one-time block, so it is added just once.
			CloseButton.onClick.RemoveAllListeners ();
			CloseButton.onClick.AddListener(Close);	


			cardBrowseGBs = new List<CardView>();

			ConfirmButton.onClick.AddListener(OnConfirm);

		}
		// Runs on every open so the group uses this view's callbacks. OnSelectElenent gets each
		// select or unselect, and AddorRemoveOneElement gets a bool that shows or hides the
		// confirm button.
		selectGroup.InitCompent(2,2,OnSelectElenent,AddorRemoveOneElement);
		if(UseType==1)
		{
			CloseButton.gameObject.SetActive(true);
			HeroStateView.StaticRefresh ();
		}
		else
		{
			CloseButton.gameObject.SetActive(false);
		}
		// The bottom buttons are hidden here and shown again in Close.
		if(ViewBase<HeroStateView>.isInit==true)
		{
			ViewBase<HeroStateView>.Instance.HideBottomButton (false);
		}

		base.Open(OnInit);

	}

	private void AddCardInBrowse(BattleCardModel card)
	{		
		// Cards come from PrefabManager, and ClearBrowse gives them back to CardPrefabPool, so a
		// card object can be reused later.
		CardView cardGB = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(card,Vector3.zero,Vector3.one,contentTrans);
		cardBrowseGBs.Add (cardGB);
		Global.raycastUI = true;
		// selectGroup is only set in Open, so a card added before that gets no SelectComponent.
		if (selectGroup != null) {
			SelectComponent select = cardGB.gameObject.AddComponent<SelectComponent> ();
			select.OnSelected = cardGB.OnSelected;
			selectGroup.AddElement (select);
		}
		{
			if(UseType==1)
			{
				cardGB.GetComponent<TipViewHelper> ().Init (GameFlow.CardBrowser,1,card.Card);
			}
			else
			{
				cardGB.GetComponent<TipViewHelper> ().Init (GameFlow.CardBrowser,1,card.Card);
			}
		}
	}

	public void AddorRemoveOneElement(bool state)
	{
		// In mode 1 the label shows the price from TavernView.GetRemoveMoney. For example, 50
		// shows "50[Icon_Coin]". The button uses Button_02 with black text if CheckCoin passes, or
		// Button_03 with red text if it fails. Mode 2 shows the localized confirm text and clears
		// the icon.
		if (state) {			
			TextControl text = ConfirmButton.GetComponent<TextControl>();
				if(UseType==1)
				{
					int price = ViewBase<TavernView>.Instance.GetRemoveMoney();
					if (SingletonComponent<AdventureControl> .Instance.CheckCoin (price))//金币足够
					{
						ConfirmButton.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element","Button_02");
						text.SetText(price+"[Icon_Coin]",Utils_Color.Black_Text);
					}
					else//金币不足
					{
						ConfirmButton.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element","Button_03");
						text.SetText(price+"[Icon_Coin]",Utils_Color.Red_Text);
					}
				}
				else if(UseType==2)
				{
					ConfirmButton.GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element","Button_02");
					text.SetText(LocalizationManager.GetParam("UI_Text_Confirm"),Utils_Color.Black_Text);
				}
				Image icon = ConfirmButton.transform.Find("Icon").GetComponent<Image>();
				if(UseType==1)
				{
					icon.color=Utils_Color.White;
					icon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element","Icon_fuse");
				}
				else if(UseType==2)
				{
					icon.sprite = null;
					icon.color=Utils_Color.Empty;
				}
			ConfirmButton.gameObject.SetActive(true);
		} 
		else
		{
			ConfirmButton.gameObject.SetActive(false);
		}
	}

	private void OnSelectElenent(bool state,GameObject go)
	{
		if (state)
		{
			RectTransform rectTransform = go.GetComponent<RectTransform> ();
			// Only a card lying outside the visible content is scrolled into view. The content is
			// offset by -200 or -505 from the card's local y, depending on the sign of the card's
			// canvas y. The tip detail is only sent in this case.
			if (!Utils_Transform.IsFallInContent (rectTransform, contentTrans, Vector2.zero)) 
			{
				if (Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), rectTransform).y > 0)
				{ 
					contentTrans.anchoredPosition = new Vector3 (contentTrans.anchoredPosition.x, -200 - rectTransform.localPosition.y, 0);
				}
				else
				{ 
					contentTrans.anchoredPosition = new Vector3 (contentTrans.anchoredPosition.x, -505 - rectTransform.localPosition.y, 0);
				}
				go.SendMessage("ShowTipDetail");								
			}	
		}
		else
		{
			TipView.OnUnselectElement (state, go);				
		}

		// Both icons are hidden and then placed again from the current selection. The first
		// selected card gets icon1 and every later one gets icon2, so icon2 ends up on the last
		// card in the list.
		icon1.gameObject.SetActive(false);
		icon2.gameObject.SetActive(false);

		for (int i = 0; i < selectGroup.selectedList.Count; i++) {
			if (i == 0) {
				icon1.transform.SetParent (selectGroup.selectedList [i].gameObject.transform);
				icon1.localScale = Vector3.one;
				icon1.gameObject.SetActive (true);
				icon1.transform.localPosition = new Vector3 (0, -140f, 0);
			} else {
				icon2.transform.SetParent (selectGroup.selectedList [i].gameObject.transform);
				icon2.localScale = Vector3.one;
				icon2.gameObject.SetActive (true);
				icon2.transform.localPosition = new Vector3 (0, -140f, 0);
			}
		}

	}

	public void OnConfirm()
	{
		switch(UseType)
		{
			case 1:

				// Uses selectedList[0] and [1], so mode 1 needs two cards to be selected when the
				// player confirms.
				TavernFusionCard (selectGroup.selectedList[0].GetComponentInChildren<CardView> (), selectGroup.selectedList[1].GetComponentInChildren<CardView> ());

			break;
			case 2:
			break;
		}
	}
	/// <summary>
	/// The icons may sit under card objects, which ClearBrowse releases and which get cleared from
	/// the content. Moving the icons back under BodyPanel keeps them from going along with those
	/// cards.
	/// </summary>
	private void ResetIcons(){
		icon1.transform.SetParent (transform.Find ("BodyPanel"));
		icon2.transform.SetParent (transform.Find ("BodyPanel"));
		icon1.localScale = Vector3.one;
		icon2.localScale = Vector3.one;
		icon1.gameObject.SetActive(false);
		icon2.gameObject.SetActive(false);
	}
	private void TavernFusionCard(CardView selectCard,CardView selectCard2)
	{
		// UseCoin decides whether fusing goes ahead. Both cards are taken out of cardBrowseGBs so
		// ClearBrowse won't release them while the animation still uses them. The reopen passes
		// only the list and the mode, so targetState and CallBack go back to their defaults.
		if (SingletonComponent<AdventureControl>.Instance.UseCoin (ViewBase<TavernView>.Instance.GetRemoveMoney()))
		{		
			ResetIcons ();
			Global.AdventureData.AddData("RemoveCardCount",1);
			ConfirmButton.gameObject.SetActive (false);
			SingletonComponent<AdventureControl>.Instance.RemoveCard(selectCard.GetBattleCardModel());
			SingletonComponent<AdventureControl>.Instance.RemoveCard(selectCard2.GetBattleCardModel());
			TavernView.RemoveCount++;
			cardBrowseGBs.Remove(selectCard);
			cardBrowseGBs.Remove(selectCard2);

			StartCoroutine (ViewBase<CommonAnimatorView>.Instance.IE_FusionCard(selectCard,selectCard2,()=>{
				Open(AdventureData.Cards,UseType);
			}));
		}
		else
		{
			ViewBase<HeroStateView>.Instance.TipNotEnoughCoin ();
		}				
	}

	/// <summary>
	/// Removes the card from the adventure, runs the stored callback and then closes the view.
	/// </summary>
	public void EventRemoveCard(BattleCardModel selectCard)
	{
		ConfirmButton.gameObject.SetActive (false);
		SingletonComponent<AdventureControl>.Instance.RemoveCard (selectCard);
		CallBack.Invoke ();
		this.Close ();
	}
		

	public void ClearBrowse()
	{
		if (cardBrowseGBs != null) {
			TipView.HideTip();
			CardView[] array = cardBrowseGBs.ToArray ();
			// Each card goes back to the pool without its SelectComponent, so a reused card
			// doesn't keep an old selection hook.
			foreach (CardView card in array) {
				SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(card.gameObject);			
				GameObject.Destroy(card.GetComponent<SelectComponent>());
			}
			cardBrowseGBs.Clear();
		}
		Utils_Transform.DeleteAllChild (this.contentTrans);
	}

	/// <summary>
	/// Turns raycastUI off, which AddCardInBrowse turns on, and returns the cards to the pool.
	/// </summary>
	public override void OnDestroy ()
	{
		Global.raycastUI = false;
		ClearBrowse ();
		base.OnDestroy ();
	}
}
