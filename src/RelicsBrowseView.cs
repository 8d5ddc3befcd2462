/*
 * Shows a row of relics for a single pick, with one button that either confirms the pick or
 * leaves. Open calls base.Open and then Refresh, which clears the row and fetches its parts. It
 * then sets the SelectGroup to one choice, builds a selectable item for each relic and wires the
 * button to OnConfirmEvent. OnSelectEnough records whether a pick is made. OnConfirmEvent then
 * passes the group to the caller's OnConfirm, or runs CallBack and closes when nothing is picked.
 * In Hunt mode a confirm dialog comes first when the pick is the hunt's unlock item.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class RelicsBrowseView : ViewBase<RelicsBrowseView>
{
    Transform horizontal;
    Button confirmButton;
    TextControl confirmButtonText;
    UnityAction<SelectGroup> OnConfirm;
    UnityAction<bool, GameObject, TextControl> OnSelect;
    UnityAction CallBack;

    SelectGroup SelectGroup;

    bool confirmButtonState;
    public override void Refresh()
    {
        TipView.HideTip();
        // The SelectGroup is reused if one is present and added only when it is missing, so
        // repeated Refresh calls do not stack components.
        SelectGroup = transform.GetComponent<SelectGroup>();
        if (SelectGroup == null)
        {
            SelectGroup = gameObject.AddComponent<SelectGroup>();
        }

        transform.Find("BackgroundImage").GetComponent<Image>().sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("backgrounds_images", "Market_bk");
        horizontal = transform.Find("BodyPanel/Horizontal");
        confirmButton = transform.Find("BodyPanel/Button").GetComponent<Button>();
        confirmButton.GetComponent<Image>().raycastTarget = true;
        confirmButtonText = transform.Find("BodyPanel/Button").GetComponent<TextControl>();
        // Clearing the row here means each Open shows only the relics passed to it.
        Utils_Transform.DeleteAllChild(horizontal);
        base.Refresh();
    }
    public void Open(Relics[] relicss, UnityAction<bool, GameObject, TextControl> OnSelect, UnityAction<SelectGroup> OnConfirm, UnityAction CallBack)
    {
        base.Open();
        Refresh();
        // Without OnConfirm the group is given null callbacks, so OnElementSelect and
        // OnSelectEnough are not called from it; OnSelect is stored only together with OnConfirm.
        if (OnConfirm != null)
        {
            this.OnConfirm = OnConfirm;
            this.OnSelect = OnSelect;
            this.SelectGroup.InitCompent(1, 1, (bool state, GameObject selectGO) => { OnElementSelect(state, selectGO); }, (bool state) => { OnSelectEnough(state); });
        }
        else
        {
            this.SelectGroup.InitCompent(1, 1, null, null);
        }
        // A null CallBack leaves the one stored by an earlier Open in place.
        if (CallBack != null)
        {
            this.CallBack = CallBack;
        }
        // The button starts as Leave. OnSelect receives confirmButtonText and can relabel it on a
        // pick, and OnSelectEnough sets Leave again when the pick is cleared.
        confirmButtonText.SetText("UI_Text_Leave");
        // The handler of an earlier Open is removed first, so one click calls OnConfirmEvent once.
        confirmButton.onClick.RemoveAllListeners();
        confirmButton.onClick.AddListener(OnConfirmEvent);


        for (int i = 0; i < relicss.Length; i++)
        {
            // Each relic gets a new item under the row with a RelicsView, an initialized tip
            // helper and a SelectComponent that forwards selection to the RelicsView, with double
            // click off.
            GameObject relicItem = SingletonComponent<PrefabManager>.Instance.GetItemSetRelics(Vector3.zero, Vector3.one, horizontal);
            relicItem.GetComponent<Image>().raycastTarget = true;
            RelicsView relicsView = relicItem.AddComponent<RelicsView>();
            relicsView.SetRelices(relicss[i]);

            relicItem.GetComponent<TipViewHelper>().Init(GameFlow.Reward, 2, null, relicss[i]);
            SelectComponent selectComponent = relicItem.AddComponent<SelectComponent>();
            selectComponent.OnSelected = relicsView.OnSelected;
            selectComponent.canDoubleClick = false;
            this.SelectGroup.AddElement(selectComponent);
        }
    }
    void OnElementSelect(bool state, GameObject selectGO)
    {
        // This runs only when OnConfirm was given, which is the only case where OnSelect is set.
        OnSelect(state, selectGO, confirmButtonText);
    }
    void OnSelectEnough(bool state)
    {
        confirmButtonState = state;
        if (!state)
        {
            confirmButtonText.SetText("UI_Text_Leave");
        }
    }
    public void OnConfirmEvent()
    {
        if (confirmButtonState)
        {
            // With Hunt mode and unlock item type 2, the picks are scanned for UnlockItemID. On a
            // match, OnConfirm and Close run only if the dialog is confirmed; Cancel leaves the
            // view open.
            if (Global.Mode == GameMode.Hunt && Global.CurrentHuntConfig.UnlockItemType == 2)
            {
                bool isConfirm = false;
                foreach (SelectComponent selectComponent in SelectGroup.selectedList)
                {
                    RelicsView relicsView = selectComponent.GetComponent<RelicsView>();
                    {
                        if (relicsView.Relics.ID == Global.CurrentHuntConfig.UnlockItemID)
                        {
                            isConfirm = true;
                        }
                    }
                }
                if (isConfirm)
                {
                    ViewBase<MessageView>.Instance.ConfirmOrCancelMessage(LocalizationManager.GetParam("UI_Text_HuntLoseItemTip"), "UI_Text_Confirm", "UI_Text_Cancel", () => { OnConfirm(SelectGroup); Close(); }, null);
                }
                else
                {
                    OnConfirm(SelectGroup);
                    Close();
                }
            }
            else
            {
                OnConfirm(SelectGroup);
                Close();
            }

        }
        else
        {
            // With no pick the button acts as Leave: the stored CallBack runs if present, and the
            // view closes without calling OnConfirm.
            if (CallBack != null)
            {
                CallBack();
            }
            Close();
        }
    }
    public override void Close()
    {
        // The tip is hidden first so a relic tooltip does not stay on screen after the view
        // closes.
        TipView.HideTip();
        base.Close();
    }
}
