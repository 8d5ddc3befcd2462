/*
 * Makes a UI object selectable by pointer click, either toggling its state or forcing it on when
 * canDoubleClick is set. It then passes the change to its SelectGroup when one is assigned, and
 * otherwise to its own OnSelected callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectComponent : MonoBehaviour, IPointerClickHandler
{
    public SelectGroup selectGroup;
    public bool canDoubleClick;//能否连点
    public bool selectState;

    public UnityAction<bool> OnSelected;//响应事件

    private void Awake()
    {
        // Set in Awake, so any callback assigned before Awake is replaced by the default.
        OnSelected = DefaultOnSelected;                        //默认响应
    }

    private void OnValueChange(bool state)
    {
        if (OnSelected == null)
            OnSelected = DefaultOnSelected;
        if (selectGroup != null)
            selectGroup.OnSelected(state, this);
        else
            OnSelected.Invoke(state);
    }

    public void ChangeState(bool state)
    {
        selectState = state;
    }

    public void DefaultOnSelected(bool state)
    {
        ChangeState(state);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (canDoubleClick == true)                 //可连点
            selectState = true;
        else
            selectState = !selectState;
        OnValueChange(selectState);
    }
}
