/*
 * Bundles a button's text, color, background image name, size flag and confirm callback.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 按钮信息载体
/// </summary>
public struct ItemButtonState
{
    public bool needBig;
    public string text;
    public Color Color;
    public string BackGroundImageName;
    public UnityAction ConfirmEvent;
}
