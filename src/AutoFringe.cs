/*
 * Shrinks UI elements to the screen area between notch insets. GetPhoneScreenInfo maps the
 * resolution to a phone ID and stores that ID's offsets in Global. Awake reads those offsets, so
 * it only adjusts elements that wake after that lookup.
 */
using UnityEngine;

/// <summary>
/// 自适应刘海屏幕
/// </summary>
public class AutoFringe : MonoBehaviour
{
    public void Awake()
    {
        var config = Global.PhoneFringe;
        // Example: left and right offsets of 40 and 20 cut the width by 60 and shift x right by
        // 10.
        if (config == null || config.ID == 0) return;
        var rect = this.GetComponent<RectTransform>();
        // 刘海屏左边右边都会有间隔， 要把一些元素的长度刚好缩短到中间，所以要加上两边间隔
        rect.sizeDelta = new Vector2(rect.sizeDelta.x - (config.LeftOffset + config.RightOffset), rect.sizeDelta.y);
        // 然后位置有一点偏移，要把偏移加回去 （左右偏移不一样）
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x + (config.LeftOffset - config.RightOffset) / 2, rect.anchoredPosition.y);
    }

    static public void GetPhoneScreenInfo()
    {
        // An unmatched resolution leaves Global.PhoneID at whatever value it held before.
        if (Screen.width == 2436 && Screen.height == 1125)//iPhone X 1
        {
            Global.PhoneID = 1;
        }
        if (Screen.width == 1792 && Screen.height == 828)// iPhone X 2
        {
            Global.PhoneID = 1;
        }
        if (Screen.width == 2688 && Screen.height == 1242)// iPhone X 3
        {
            Global.PhoneID = 1;
        }

        //以上参数请根据实际需求进行修改  目前的实际情况有三种
        //根据不同ID 获取对应的刘海 UI数值
        Global.PhoneFringe = FringeConfigDictionary.GetParam(Global.PhoneID);
        Global.Fringe = new Vector2((Global.PhoneFringe.LeftOffset > Global.PhoneFringe.RightOffset) ?
                   Global.PhoneFringe.LeftOffset : Global.PhoneFringe.RightOffset, 0);

    }
}
