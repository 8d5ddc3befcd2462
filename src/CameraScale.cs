/*
 * Sets the orthographic camera size so a 1920x1080 reference area stays in view, enlarging the
 * view only for screens taller than 16:9.
 */
using UnityEngine;

/// <summary>
/// 自适应屏幕，使墙壁覆盖到屏幕边缘
/// </summary>
public class CameraScale : MonoBehaviour
{

    void Start()
    {
        ReSetCameraSize();
    }

    /// <summary>
    /// 自适应屏幕，使墙壁覆盖到屏幕边缘
    /// </summary>
    public void ReSetCameraSize()
    {
        int aimWidth = 1920; // 设置的区域，所以要按这个区域缩放
        int aimHeight = 1080;
        int setHeight;
        if (System.Convert.ToSingle(Screen.height) / System.Convert.ToSingle(Screen.width) > System.Convert.ToSingle(aimHeight) / System.Convert.ToSingle(aimWidth))
        {
            // Example: a 1920x1440 screen gives setHeight 1440, so orthographicSize becomes 5.4 *
            // 1440/1080 = 7.2.
            setHeight = Mathf.RoundToInt(System.Convert.ToSingle(aimWidth) / Screen.width * Screen.height);
        }
        else
        {
            setHeight = aimHeight;
        }
        Camera camera = this.GetComponent<Camera>();

        float screenratio = setHeight / 1080f;
        // 这里根据最小轴设定大小
        camera.orthographicSize = 5.4f * screenratio; 



    }
}
