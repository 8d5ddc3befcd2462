/*
 * Shows one relic card. SetRelices records the relic as found during an adventure, looks up the
 * child widgets and fills in the name and picture. OnSelected toggles an enlarged selected state.
 * While the card is selected, LateUpdate deselects it through its SelectComponent when a press
 * lands outside any card, relic or confirm button.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine;
using DG.Tweening;
public class RelicsView : MonoBehaviour {

	private Relics m_relics;
	public Relics Relics{
		get{
			return m_relics;
		}
		set{
			m_relics=value;
		}
	}
	private Image RelicsImage;
	private LocalizationListener RelicsNameText;

	private void ViewInit(){
		RelicsImage = transform.Find("Image").GetComponent<Image>();
		RelicsNameText = transform.Find("RelicsNameText").GetComponent<LocalizationListener>();
	}

	public void SetRelices(Relics relics){
		// The found flag is written only the first time a relic is shown during an adventure.
		if(Global.InAdventure && Global.UnlockDatas.GetValue("FoundRelics_" + relics.ID) < 1){
			Global.UnlockDatas.SetData("FoundRelics_" + relics.ID,1);
		}
		// The widget fields stay null until SetRelices has run once.
		ViewInit();
		Relics = relics;
		RelicsNameText.Key = relics.name;
		// A failed sprite lookup is only logged by relic ID, leaving the previous picture in place.
		try{
			RelicsImage.sprite = AssetbundleLoader.Instance.LoadSprite("relics",relics.Image);
            RelicsImage.rectTransform.sizeDelta = new Vector2(200f,200f);
		}
		catch{
			Debug.Log(relics.ID);
		}
	}
	bool isSelect=false;


	public void LateUpdate()
	{
		if(isSelect && InputHelper.MouseDownOrTouchPoint())
		{
			if(InputHelper.isMouseDownOrTouchPointOnGameObject())
			{
				PointerEventData ped=new PointerEventData(Utils_Transform.GetEventSystem());

				ped.pressPosition=InputHelper.GetMouseOrTouchPoint();
				ped.position=InputHelper.GetMouseOrTouchPoint();

				List<RaycastResult> listResults=new List<RaycastResult>();
				Utils_Transform.GetGraphicRaycaster().Raycast(ped,listResults);

				// Deselects when the topmost UI hit has none of the tags Card, Relics or
				// ConfirmButton. Because && binds tighter than ||, an empty result deselects
				// without indexing the list.
				if(listResults.Count==0 || !listResults[0].gameObject.tag.Equals("Card") && !listResults[0].gameObject.tag.Equals("Relics") && !listResults[0].gameObject.tag.Equals("ConfirmButton"))
				{
					this.GetComponent<SelectComponent>().OnPointerClick(null);
				}				
			}
			else
			{
				// A press that is not over any UI object also deselects.
				this.GetComponent<SelectComponent>().OnPointerClick(null);
			}
		}
	}


	public void OnSelected(bool state)
	{
		isSelect=state;
		if(state)
		{
			transform.localScale=Vector3.one*1.1f;
		}
		else
		{
			transform.localScale=Vector3.one;
		}
	}
}
