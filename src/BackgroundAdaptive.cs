/*
 * Scales the attached Image so that it covers the whole screen while keeping its aspect ratio.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 背景动态缩放
/// </summary>
public class BackgroundAdaptive : MonoBehaviour {

    // Use this for initialization
    public void Start() {
        Image image = GetComponent<Image>();
        if (image != null) {
            image.SetNativeSize();

            Vector2 size = image.rectTransform.sizeDelta;
            // A screen relatively wider than the image scales by width. For example, a 1920x1080
            // screen and a 1024x1024 image give 1.875, so the height overflows rather than leaving
            // gaps.
            if (Global.ScreenRealSize.x / Global.ScreenRealSize.y > (size.x / size.y)) {
                transform.localScale = Vector3.one * (Global.ScreenRealSize.x / size.x);
            } else {
                transform.localScale = Vector3.one * (Global.ScreenRealSize.y / size.y);
            }
        }
    }
}
