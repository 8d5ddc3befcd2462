/*
 * Counts finished tasks and fires a callback once the count reaches a target.
 */
using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// 等待批量任务处理
/// </summary>
public class WaitAllFinishHandle
{
    UnityAction CallBack;
    public int TargetNum;
    public int CurrentNum;
    public WaitAllFinishHandle(UnityAction CallBack, int TargetNum,int CurrentNum = 0)
    {
        this.CallBack = CallBack;
        this.TargetNum = TargetNum;
        this.CurrentNum = CurrentNum;
    }

    public void UpdateNum()
    {
        CurrentNum++;
        // The test is equality: with TargetNum 3 the third UpdateNum fires the callback, later
        // calls never fire it again, and a starting count already past the target never fires it.
        if (CallBack != null && CurrentNum == TargetNum)
        {
            CallBack();
        }
    }
}
