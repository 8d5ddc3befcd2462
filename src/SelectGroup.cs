/*
 * Coordinates SelectComponents so the selected list stays within maxSelectCount by evicting the
 * oldest entry. InitCompent creates both lists fresh, so it must run before AddElement. Each click
 * on a component reaches OnSelected, which updates the list and fires the optional per-element and
 * enough-selected callbacks. It then resets every registered element that is not in the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SelectGroup : MonoBehaviour
{
    public List<SelectComponent> selectElememts;            //子选中
    public List<SelectComponent> selectedList;              //被选的子选中
    private int limitSelectCount = 1;
    private int maxSelectCount = 1;
    private UnityAction<bool, GameObject> OnElementSelected;
    private UnityAction<bool> OnSelectEnough;

    public void InitCompent(int maxSelectCount, int limitSelectCount, UnityAction<bool, GameObject> OnElementSelected = null, UnityAction<bool> OnSelectEnough = null)
    {
        selectElememts = new List<SelectComponent>();
        selectedList = new List<SelectComponent>();
        this.limitSelectCount = limitSelectCount;
        this.maxSelectCount = maxSelectCount;
        this.OnElementSelected = OnElementSelected;
        this.OnSelectEnough = OnSelectEnough;
    }

    public void AddElement(SelectComponent sc)
    {
        if (selectElememts.Contains(sc) == false)     //保证不重复
            selectElememts.Add(sc);
        // Assigned even when the component was already in the list, so its clicks are routed
        // through this group.
        sc.selectGroup = this;
    }

    //注意事项：
    //1.如果选中添加到已选list，如果超出最大个数则删除选中的第一个（注意要让被删除的状态为不选中）
    //2.如果是非选中，则从已选list里移除
    public void OnSelected(bool state, SelectComponent sc)
    {
        if (state == true)
        {
            // With maxSelectCount 2 and [A, B] selected, selecting C calls A's callback with
            // false, drops A and leaves [B, C].
            if (selectedList.Count >= maxSelectCount)
            {
                selectedList[0].OnSelected(false);
                selectedList.Remove(selectedList[0]);
            }
            selectedList.Add(sc);
            sc.OnSelected(true);
            sc.selectState = true;
        }
        else
        {
            selectedList.Remove(sc);
            sc.OnSelected(false);
            sc.selectState = false;
        }
        if (OnElementSelected != null)
            OnElementSelected.Invoke(state, sc.gameObject);
        if (OnSelectEnough != null)
        {
            // Reports whether the minimum is met; with limitSelectCount 2 and one element
            // selected, it passes false.
            OnSelectEnough.Invoke(selectedList.Count >= limitSelectCount);
        }
        //只要执行了选择操作，就进行一次处理
        for (int i = 0; i < selectElememts.Count; i++)
        {
            // This pass also clears selectState on an element evicted above, which was only
            // notified there and not reset.
            if (isNeedSelect(selectElememts[i]) == false)//如果在选中列表里不存在，则改变状态
            {
                selectElememts[i].OnSelected(false);
                selectElememts[i].selectState = false;
            }
        }
    }

    public void UnselectAll()
    {
        // No group callbacks fire here; only each element's own OnSelected receives false.
        selectedList.Clear();
        for (int i = 0; i < selectElememts.Count; i++)
        {
            selectElememts[i].OnSelected(false);
            selectElememts[i].selectState = false;
        }
    }

    public bool isNeedSelect(SelectComponent sc)
    {
        return selectedList.Contains(sc);
    }
}
