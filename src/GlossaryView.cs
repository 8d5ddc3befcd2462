/*
 * Builds a scrolling glossary list on the first open. There is one text row per glossary entry,
 * showing the entry's localized name in color, then a colon and its localized description. Each
 * row is sized to fit its wrapped text, and the content height is set to the sum of all rows so
 * the scroll view covers them all. Later opens reuse the rows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GlossaryView : ViewBase< GlossaryView > {
	private Image background;

	private Button CloseButton;

	private RectTransform contentTrans;

	private int ItemCount;

	public override void Open(UnityAction OnInit=null)
	{
		if(!isInit)		
		{
			ItemCount = GlossaryDictionary.GetParamList().Count;
			background = transform.Find("BackgroundImage").GetComponent<Image>();

			background.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images","Market_bk");

			contentTrans = this.transform.Find("BodyPanel/ScrollView/Viewport/Content").GetComponent<RectTransform>();
			CloseButton = transform.Find("BodyPanel/CloseButton").GetComponent<Button>();
			CloseButton.onClick.AddListener(Close);

			float totalHeight = 0;
			for (int i = 0; i < ItemCount; i++)
			{
				GameObject go = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/GlossaryRowItem",Vector3.zero,Vector3.one,contentTrans);
				Glossary glossary = GlossaryDictionary.GetParamList()[i];
				Text text = go.GetComponent<Text> ();
				// The width is set before the text so that preferredHeight is measured against the
				// final wrap width.
				text.rectTransform.sizeDelta = new Vector2 ((int)contentTrans.rect.size.x,100);				
				text.text = string.Format ("<color=#F7C06D>{0}</color>: {1}", LocalizationManager.GetParam (glossary.Name), LocalizationManager.GetParam (glossary.Des));
				// Each row gets 10 units of padding and adds 30 more of spacing to the total. For
				// example, a preferredHeight of 60 gives a 70-unit row and adds 100 to
				// totalHeight.
				text.rectTransform.sizeDelta = new Vector2 ((int)contentTrans.rect.size.x,text.preferredHeight + 10);
				totalHeight += text.rectTransform.sizeDelta.y + 30;
			}
			contentTrans.sizeDelta = new Vector2 (0,totalHeight);
		}
		base.Open(OnInit);
	}
}
