/*
 * Switches a button between visual states. Callers register up to four ItemButtonState values,
 * then pick one by selected and available flags or pass one directly. SwitchState applies the
 * state's text, colour, background sprite, click handler and scale to components on the same
 * GameObject, which Awake caches.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemButton : MonoBehaviour
{
    private TextControl MyTextCtl;
    private Image BackgroundImage;

    private Button MyBtn;

    /// <summary>
    /// Set only through InitItemButton; the two-state overload leaves both not-available fields as
    /// they were.
    /// </summary>
    private ItemButtonState UnSelected, UnSelectNotAvailable, Selected, SelectNotAvailable;

    void Awake()
    {
        MyTextCtl = this.GetComponent<TextControl>();
        BackgroundImage = this.GetComponent<Image>();
        MyBtn = this.GetComponent<Button>();
    }

    public void InitItemButton(ItemButtonState unSelected, ItemButtonState unSelectNotAvailable,
        ItemButtonState selected, ItemButtonState selectNotAvailable)
    {
        UnSelected = unSelected;
        UnSelectNotAvailable = unSelectNotAvailable;
        Selected = selected;
        SelectNotAvailable = selectNotAvailable;

    }

    /// <summary>
    /// Branches on selectState first, then ActiveState: selected and inactive shows
    /// SelectNotAvailable, unselected and inactive shows UnSelectNotAvailable.
    /// </summary>
    public void SetActiveState(bool ActiveState, bool selectState)
    {
        if (selectState)
        {
            //当前场景为选中状态
            if (ActiveState)
            {
                //选中 激活状态
                this.SwitchState(Selected);
            }
            else
            {
                //选中 非激活状态
                this.SwitchState(SelectNotAvailable);
            }
        }
        else
        {
            if (ActiveState)
            {
                this.SwitchState(UnSelected);
            }
            else
            {
                this.SwitchState(UnSelectNotAvailable);
            }
        }

    }

    public void InitItemButton(ItemButtonState UnSelected, ItemButtonState Selected)
    {
        this.UnSelected = UnSelected;
        this.Selected = Selected;
        
    }

    public void SetActiveState(bool selectState)
    {
        if (selectState)
        {
            this.SwitchState(Selected);
        }
        else
        {
            this.SwitchState(UnSelected);
        }

    }
    public void RefreshNewState(ItemButtonState state)
    {
        this.SwitchState(state);
    }
    private void SwitchState(ItemButtonState state)
    {
        MyTextCtl.SetText(state.text, state.Color);
        // An empty name hides the background by clearing the sprite and using the empty colour,
        // instead of loading a sprite from the element bundle.
        if (state.BackGroundImageName != string.Empty)
        {          
            BackgroundImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", state.BackGroundImageName);
            BackgroundImage.color = Utils_Color.White;
        }
        else
        {
            BackgroundImage.sprite = null;
            BackgroundImage.color = Utils_Color.Empty;
        }
        // Clearing first means only the current state's ConfirmEvent responds to clicks; otherwise
        // handlers from earlier states would pile up.
        this.MyBtn.onClick.RemoveAllListeners();
        if (state.ConfirmEvent != null)
        {
            this.MyBtn.onClick.AddListener(state.ConfirmEvent);
        }

        // States with needBig enlarge the button to 110%; every other state resets the scale to
        // one.
        if (state.needBig)
        {
            this.transform.localScale = Vector3.one * 1.1f;
        }
        else
        {
            this.transform.localScale = Vector3.one;
        }
    }
}
