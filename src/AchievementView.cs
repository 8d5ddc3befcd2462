/*
 * Shows every achievement as a grid inside a LoopListView2, with rowMax icons per row. On first
 * Open it caches UI parts, loads the grey material, writes the unlocked count, derives rowMax from
 * the row prefab width and sets up the list with the number of rows. OnGetItemByIndex fills a
 * recycled row for a row index, hiding slots past the last achievement and greying locked ones.
 * OnSelectElenent, handed to the SelectGroup, scrolls a selected icon back into view when it lies
 * outside the list.
 */
using SuperScrollView;
using UnityEngine;
using UnityEngine.UI;

public class AchievementView : ViewBase<AchievementView>
{
    public Toggle CurrentToggles;
    Text UnlockCountText;
    Image background;
    Button CloseButton;
    RectTransform contentTrans;
    SelectGroup selectGroup;
    private LoopListView2 mLoopListView;
    int ItemCount;
    /// <summary>
    /// Only a starting value; Open recomputes it from the row prefab width.
    /// </summary>
    int rowMax = 6;
    Material GreyMat;
    Material defaultMat;
    public override void Open(UnityEngine.Events.UnityAction OnInit = null)
    {
        if (!isInit)
        {
            background = transform.Find("BackgroundImage").GetComponent<Image>();
            CloseButton = transform.Find("BodyPanel/CloseButton").GetComponent<Button>();
            contentTrans = transform.Find("BodyPanel/ScrollView/Viewport/Content").GetComponent<RectTransform>();
            mLoopListView = transform.Find("BodyPanel/ScrollView").GetComponent<LoopListView2>();
            UnlockCountText = transform.Find("BodyPanel/Text").GetComponent<Text>();

            background.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
            GreyMat = Resources.Load("Material/Grey") as Material;
            // The background's own material is kept as the normal look, restored on unlocked icons
            // after rows are recycled.
            defaultMat = background.material;
            CloseButton.onClick.AddListener(Close);
            selectGroup = gameObject.AddComponent<SelectGroup>();
            selectGroup.InitCompent(1, 1, OnSelectElenent);
            ItemCount = AchievementDictionary.GetParamList().Count;

            UnlockCountText.text = SingletonComponent<AchievementControl>.Instance.UnlockCount + "/" + ItemCount;
            // Each icon takes 260 units after a 20 unit margin: a row 1580 wide gives (1580 - 20)
            // / 260 = 6; the cast drops any fraction.
            rowMax = (int)((transform.Find("BodyPanel/ScrollView/Viewport/Content/RowPrefab").GetComponent<RectTransform>().rect.width - 20) / 260);

            // Row count is ItemCount divided by rowMax, rounded up: 20 achievements at 6 per row
            // give 3 + 1 = 4 rows.
            mLoopListView.InitListView(ItemCount / rowMax + (ItemCount % rowMax > 0 ? 1 : 0), OnGetItemByIndex);
        }
        ViewBase<PlayerStateView>.Instance.Refresh();
        base.Open(OnInit);
    }
    LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int rowIndex)
    {

        if (rowIndex < 0)
        {
            return null;
        }
        LoopListViewItem2 item = listView.NewListViewItem("RowPrefab");

        AchievementRow row = item.GetComponent<AchievementRow>();

        // The list reuses row objects, so Init runs once per pooled row, not once per row index.
        if (item.IsInitHandlerCalled == false)
        {
            item.IsInitHandlerCalled = true;
            row.Init(rowMax, selectGroup);
        }

        for (int i = 0; i < rowMax; i++)
        {
            // Row 2, slot 3 with rowMax 6 maps to achievement 15.
            int index = rowIndex * rowMax + i;
            if (index >= ItemCount)
            {
                // The last row can be partial; spare slots are hidden, and the active state is set
                // in both branches because a reused row may have shown them before.
                row.AchievementItems[i].SetActive(false);
                continue;
            }
            else
            {
                row.AchievementItems[i].SetActive(true);
            }
            Achievement achievement = AchievementDictionary.GetParamList()[index];

            Image image = row.AchievementItems[i].GetComponent<Image>();
            image.GetComponent<TipViewHelper>().Init(achievement.Name, string.Empty, achievement.Des, string.Empty, new Vector2(800, 200), Vector2.zero, Vector2.zero, 4);
            image.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("achievement", achievement.Image);
            // Enable 1 counts as unlocked; both branches set the material and the child marker so
            // a reused icon never keeps the previous achievement's look.
            if (achievement.Enable == 1)
            {

                image.material = defaultMat;
                image.transform.Find("Image").gameObject.SetActive(true);

            }
            else
            {
                image.material = GreyMat ;
                image.transform.Find("Image").gameObject.SetActive(false);

            }

        }

        return item;
    }

    void OnSelectElenent(bool state, GameObject go)
    {
        if (state)
        {
            RectTransform target = go.GetComponent<RectTransform>();
            RectTransform content = mLoopListView.GetComponent<RectTransform>();

            if (!Utils_Transform.IsFallInContent(target, content, Vector2.zero))
            {
                // A target above the canvas centre is scrolled so its row's local y sits at the
                // top; one below is shifted by the list height less 370 so its row lands near the
                // bottom.
                if (Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), target).y > 0)
                {
                    contentTrans.anchoredPosition = new Vector3(contentTrans.anchoredPosition.x, -target.parent.localPosition.y, 0);
                }
                else
                {
                    contentTrans.anchoredPosition = new Vector3(contentTrans.anchoredPosition.x, -content.rect.height + 370 - target.parent.localPosition.y, 0);
                }
                // ShowTipDetail is sent only in this scrolled case.
                go.SendMessage("ShowTipDetail");
            }

        }
        else
        {
            // Deselection is handed straight to TipView.
            TipView.OnUnselectElement(state, go);
        }
    }
}
