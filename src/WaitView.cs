/*
 * Finds its Image child and schedules Close twenty seconds after Awake.
 */
using UnityEngine;
using DG.Tweening;

public class WaitView : ViewBase<WaitView>
{

    public Transform rotationGO;
    void Awake()
    {
        rotationGO = this.transform.Find("Image");
        Invoke("Close", 20);
    }


}
