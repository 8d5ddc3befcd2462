// Stand-in for Unity's input, camera and canvas space: Input and Touch (the pointer the host
// sets), Camera (orthographic, size 5.4 on a 1920x1080 screen: 0.01 world units a pixel, linear
// conversions), Canvas (world scale 0.01, so one canvas unit is one pixel), CanvasGroup,
// RectTransformUtility, Physics.Raycast/Ray/RaycastHit/Collider (the host names the hit while it
// drags; there is no physics engine) and GUI (immediate-mode calls do nothing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; set; }
        public int fingerId { get; set; }
    }

    public static class Input
    {
        internal static Vector2 s_Pointer = new Vector2(960, 540);
        internal static bool s_MouseDown;

        public static Vector3 mousePosition { get { return s_Pointer; } }

        /// <summary>The host's pointer is always touch 0.</summary>
        public static int touchCount { get { return 1; } }

        /// <summary>Never throws: touch 0 is the host's pointer, finger id 0.</summary>
        public static Touch GetTouch(int index) { return new Touch { position = s_Pointer, fingerId = 0 }; }

        /// <summary>True only in the frame after Engine.Tap.</summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
    }

    public class Camera : Behaviour
    {
        static readonly List<Camera> s_Cameras = new List<Camera>();
        float m_OrthographicSize = 5.4f;

        internal override void OnAttached() { s_Cameras.Add(this); }

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                s_Cameras.RemoveAll(c => c.m_Destroyed);
                foreach (Camera c in s_Cameras)
                {
                    if (c.enabled && c.m_GameObject.activeInHierarchy && c.m_GameObject.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

        static float UnitsPerPixel(Camera cam) { return 2f * (cam == null ? 5.4f : cam.m_OrthographicSize) / Screen.height; }
        static Vector3 Eye(Camera cam) { return cam == null ? new Vector3(0, 0, -10) : cam.transform.position; }

        internal static Vector3 ScreenToWorld(Camera cam, Vector3 p)
        {
            float u = UnitsPerPixel(cam);
            Vector3 eye = Eye(cam);
            return new Vector3(eye.x + (p.x - Screen.width / 2f) * u, eye.y + (p.y - Screen.height / 2f) * u, eye.z + p.z);
        }

        internal static Vector2 WorldToScreen(Camera cam, Vector3 w)
        {
            float u = UnitsPerPixel(cam);
            Vector3 eye = Eye(cam);
            return new Vector2((w.x - eye.x) / u + Screen.width / 2f, (w.y - eye.y) / u + Screen.height / 2f);
        }

        /// <summary>Physics.Raycast does not look at the ray, so it carries nothing.</summary>
        public Ray ScreenPointToRay(Vector3 pos) { return new Ray(); }

        /// <summary>pos.z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ScreenToWorld(this, position); }
    }

    /// <summary>A screen-space canvas seen by the camera: its object gets world scale 0.01 and a 1920x1080 rect.</summary>
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }

        internal override void OnAttached()
        {
            RectTransform rt = Scene.EnsureRectTransform(m_GameObject);
            if (rt.m_Parent == null)
            {
                rt.m_LocalScale = new Vector3(0.01f, 0.01f, 0.01f);
                rt.m_SizeDelta = new Vector2(Screen.width, Screen.height);
            }
        }
    }

    public class CanvasGroup : Behaviour
    {
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return Camera.WorldToScreen(cam, worldPoint);
        }

        /// <summary>The screen point on the rectangle's plane, in the rectangle's local units.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 w;
            ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out w);
            Vector3 p = rect.position;
            Vector3 s = rect.lossyScale;
            localPoint = new Vector2(s.x == 0 ? 0 : (w.x - p.x) / s.x, s.y == 0 ? 0 : (w.y - p.y) / s.y);
            return true;
        }

        /// <summary>The world point under the screen point on the rectangle's plane (z of the rectangle).</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            Vector3 w = Camera.ScreenToWorld(cam, new Vector3(screenPoint.x, screenPoint.y, 0));
            worldPoint = new Vector3(w.x, w.y, rect.position.z);
            return true;
        }
    }

    public struct Ray
    {
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Collider collider { get { return m_Collider; } }
    }

    public class Collider : Component
    {
    }

    /// <summary>No physics engine: a ray hits only what the host names while it drags (Engine.Drag).</summary>
    public static class Physics
    {
        internal static Collider s_Hit;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            if (Object.IsNull(s_Hit) || !s_Hit.m_GameObject.activeInHierarchy) return false;
            hitInfo.m_Collider = s_Hit;
            return true;
        }
    }

    public static class GUI
    {
        public static bool Button(Rect position, string text) { return false; }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
        public static void EndScrollView() { }
    }
}
