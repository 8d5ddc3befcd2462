// Stand-in for UnityEngine.EventSystems: EventSystem (current, IsPointerOverGameObject as the host
// sets it), PointerEventData, RaycastResult and the pointer/drag handler interfaces. Events come
// from the host through UnityEngine.Engine (Click, Drag, Tap), not from a real pointer.
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class EventSystem : MonoBehaviour
    {
        internal static EventSystem s_Current;
        internal static bool s_PointerOverUI;

        internal override void OnAttached()
        {
            if (s_Current == null) s_Current = this;
        }

        public static EventSystem current { get { return s_Current; } set { s_Current = value; } }

        /// <summary>True only while the host drags onto a named UI object (Engine.Drag's uiHit).</summary>
        public bool IsPointerOverGameObject(int pointerId) { return s_PointerOverUI; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }

        /// <summary>The camera the canvas is seen through: the main camera.</summary>
        public Camera pressEventCamera { get { return Camera.main; } }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
