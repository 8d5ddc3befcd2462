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
        HighAction clone = HighActionDictionary.GetNewParam(source.ID);
        //有可能引用出错的风险
        clone.ActionTarget = source.ActionTarget;
        clone.PreActionWorkTime = source.PreActionWorkTime;
        clone.PreBuffDuration = source.PreBuffDuration;
        clone.TargetVfx = source.TargetVfx;
        clone.actionWorkTime = source.actionWorkTime;
        clone.BuffDuration = source.BuffDuration;
        // Only element 0's values are copied, and the array reference is shared with the source.
        // When clone has this array, source must have at least one entry.
        if (clone.BaseAction1 != null)
        {
            clone.BaseAction1[0].values = source.BaseAction1[0].values;
        }
        if (clone.BaseAction2 != null)
        {
            clone.BaseAction2[0].values = source.BaseAction2[0].values;
        }

        return clone;
    }
}
