/*
 * On Start, tunes the CanvasScaler to the aspect ratio, then records the canvas size, notch data
 * and pixel size in Global.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScale : MonoBehaviour
{

    void Start()
    {
        UpdateScreenInfo();
    }

    public void UpdateScreenInfo()
    {
        // 调整UI布局 数值是根据显示器比例和UI设计计算出来的
        var canvasScaler = GetComponent<CanvasScaler>();

        // Below 16:9, such as 4:3, match width; otherwise match height.
        canvasScaler.matchWidthOrHeight = (Screen.width / (float)Screen.height < 1.77777777778f) ? 0 : 1;
        
        Global.ScreenRealSize = Utils_Transform.GetCanvas().GetComponent<RectTransform>().sizeDelta;

        AutoFringe.GetPhoneScreenInfo();
        
        Global.ScreenSize = new Vector2(Screen.width, Screen.height);

    }

}
