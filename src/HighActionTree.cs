using System;
using UnityEngine;


[Serializable]
public class HighActionTree
{
    public Determine Determine;
    public HighAction[] middleActions1;
    public HighAction[] middleActions2;

    /// <summary>
    /// Builds a fresh HighAction from the dictionary by ID, then copies targeting, timing, duration
    /// and vfx fields over it.
    /// </summary>
    public static HighAction CloneHighAction(HighAction source)
    {     
        HighAction temp = HighActionDictionary.GetNewParam(source.ID);
        //有可能引用出错的风险
        temp.ActionTarget = source.ActionTarget;
        temp.PreActionWorkTime = source.PreActionWorkTime;
        temp.PreBuffDuration = source.PreBuffDuration;
        temp.TargetVfx = source.TargetVfx;
        temp.actionWorkTime = source.actionWorkTime;
        temp.BuffDuration = source.BuffDuration;
        // Only element 0's values are copied, and the array reference is shared with the source.
        // When temp has this array, source must have at least one entry.
        if (temp.BaseAction1 != null)
        {
            temp.BaseAction1[0].values = source.BaseAction1[0].values;
        }
        if (temp.BaseAction2 != null)
        {
            temp.BaseAction2[0].values = source.BaseAction2[0].values;
        }

        return temp;
    }
}
