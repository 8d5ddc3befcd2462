using UnityEngine;
using UnityEngine.EventSystems;

public class InputHelper  {
    /// <summary>
    /// Reads touch 0 only; with no active touch GetTouch throws.
    /// </summary>
    public static Vector3 GetMouseOrTouchPoint() {
        return Input.GetTouch(0).position;
    }

    /// <summary>
    /// Despite the name, this checks mouse button 0 only.
    /// </summary>
    public static bool MouseDownOrTouchPoint() {
        return Input.GetMouseButtonDown(0);
    }
    /// <summary>
    /// Uses the first touch's finger id, so a touch must be active.
    /// </summary>
    public static bool isMouseDownOrTouchPointOnGameObject() {
        return EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
    }
}
