using UnityEngine;
using UnityEngine.EventSystems;

public class InputHelper  {
    /// <summary>
    /// Touch 0 while a touch is active, else the mouse position.
    /// </summary>
    public static Vector3 GetMouseOrTouchPoint() {
        return Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
    }

    /// <summary>
    /// Despite the name, this checks mouse button 0 only.
    /// </summary>
    public static bool MouseDownOrTouchPoint() {
        return Input.GetMouseButtonDown(0);
    }
    /// <summary>
    /// Uses the first touch's finger id, or the mouse pointer (-1) when no touch is active.
    /// </summary>
    public static bool isMouseDownOrTouchPointOnGameObject() {
        return EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1);
    }
}
