// Part of the UnityEngine stand-in, with no Unity counterpart: the host's handle on the engine.
//
// UnityEngine.Engine drives the one scene on a simulated clock (a fixed 1/30 s a frame, no
// sleeping) and plays the player's input into it. The host (the Unity player's part) uses:
//
//   Step()              one frame, in this order:
//                         1. the clock moves on by 1/30 s (Time.time, Time.deltaTime)
//                         2. Start of behaviours that woke in an earlier frame
//                         3. queued host input (Click, the steps of a Drag, the mouse-down of a Tap)
//                         4. FixedUpdate, then Update of active, enabled, started behaviours (creation order)
//                         5. due Invoke calls
//                         6. coroutines whose wait is over
//                         7. the TweenStep event (the DOTween stand-in moves its tweens here)
//                         8. LateUpdate
//                         9. end of frame: queued Destroy calls (OnDestroy on every script below,
//                            their coroutines and invokes cancelled), then due timed destroys.
//   RunUntilIdle(f)     frames until IsIdle has held for 60 frames in a row (run on while anything
//                       timed starts again within those); past 30 s of simulated time every frame
//                       counts. f (optional) runs after each frame.
//   IsIdle              nothing timed is pending: no coroutine waits on WaitForSeconds or a
//                       request, no Invoke, no timed Destroy, no queued input, and every
//                       PendingChecks entry returns false. WaitUntil and yield-null waits do not count.
//   TakeLog()           Debug.Log/LogError lines and caught exceptions since the last call.
//   IsClickable(go)     the gates Unity's event system applies to a click (see IsClickable).
//   Click(go)           a click: checked now, delivered in step 3 of the next Step (so call Step or
//                       RunUntilIdle after it). Returns false, doing nothing, when blocked.
//   Tap()               a tap on empty space: Input.GetMouseButtonDown(0) is true during the next
//                       Step only; the pointer is over no UI and the GraphicRaycaster finds nothing.
//   Drag(...)           a drag over three frames (runs those three Steps itself).
//   WorldToScreen(p)    the main camera's conversion of a world point to a screen point.
//   ListenerCount(e)    the listeners added to a UnityEvent (Unity has no public way to ask).
//
// For the DOTween stand-in: TweenStep is raised once a frame with the frame's delta time (step 7),
// and PendingChecks keeps the engine from being idle while any entry returns true.
//
// Every callback into game code (messages, coroutine steps, invokes, event handlers, tween
// callbacks) runs in its own try/catch; an exception is logged and the frame goes on, as in Unity.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        internal static int s_Frame;

        /// <summary>Raised once a frame with the frame's delta time, after coroutines and before LateUpdate.</summary>
        public static event Action<float> TweenStep;

        /// <summary>The engine is not idle while any of these returns true.</summary>
        public static readonly List<Func<bool>> PendingChecks = new List<Func<bool>>();

        static readonly List<Action> s_Input = new List<Action>();
        static bool s_TapQueued;

        // ---- frames ----

        public static void Step()
        {
            s_Frame++;
            Time.s_DeltaTime = FrameTime * Time.s_TimeScale;
            Time.s_Time += Time.s_DeltaTime;
            Time.s_RealTime += FrameTime;

            Scene.RunStarts();

            Input.s_MouseDown = s_TapQueued;
            s_TapQueued = false;
            Action[] input = s_Input.ToArray();
            s_Input.Clear();
            foreach (Action a in input) Call(a);

            Scene.RunPass(0);
            Scene.RunPass(1);
            Scene.RunDueInvokes();
            Coroutines.RunFrame();

            Action<float> tween = TweenStep;
            if (tween != null)
            {
                foreach (Action<float> h in tween.GetInvocationList())
                {
                    Action<float> handler = h;
                    Call(() => handler(Time.s_DeltaTime));
                }
            }

            Scene.RunPass(2);
            Scene.ProcessDestroys();
            Input.s_MouseDown = false;
        }

        public static bool IsIdle
        {
            get
            {
                if (s_Input.Count > 0 || s_TapQueued) return false;
                if (Coroutines.TimedPending || Scene.InvokesPending || Scene.TimedDestroysPending) return false;
                foreach (Func<bool> check in PendingChecks.ToArray())
                {
                    bool pending = false;
                    Call(() => pending = check());
                    if (pending) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Frames until idle, then 60 more frames; a flow that starts something timed again
        /// within those 60 frames (a chain of waits and tweens) is run on until idle again. Past
        /// 30 s of simulated time every frame counts towards the 60. afterFrame, when given, runs
        /// after each frame (the host shows changes of the screen there).
        /// </summary>
        public static void RunUntilIdle(Action afterFrame = null)
        {
            float start = Time.s_Time;
            int quiet = 0;
            while (quiet < 60)
            {
                Step();
                quiet = IsIdle || Time.s_Time - start >= 30f ? quiet + 1 : 0;
                if (afterFrame != null) afterFrame();
            }
        }

        // ---- log ----

        static readonly List<string> s_Log = new List<string>();

        internal static void AddLog(string line)
        {
            if (s_Log.Count >= 100000) s_Log.RemoveRange(0, 50000);
            s_Log.Add(line);
        }

        public static List<string> TakeLog()
        {
            List<string> l = new List<string>(s_Log);
            s_Log.Clear();
            return l;
        }

        /// <summary>Runs a callback into game code, logging (not throwing) what it throws.</summary>
        internal static void Call(Action a)
        {
            if (a == null) return;
            try
            {
                a();
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }

        internal static void LogException(Exception ex)
        {
            while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
            AddLog("[Exception] " + ex.GetType().Name + ": " + ex.Message + TopGameFrame(ex));
        }

        static string TopGameFrame(Exception ex)
        {
            StackTrace st = new StackTrace(ex, true);
            foreach (StackFrame f in st.GetFrames())
            {
                MethodBase m = f.GetMethod();
                if (m == null || m.DeclaringType == null) continue;
                string asm = m.DeclaringType.Assembly.GetName().Name;
                if (asm == "UnityEngine" || asm.StartsWith("System") || asm.StartsWith("Microsoft") || asm.StartsWith("Newtonsoft") || asm == "mscorlib" || asm == "netstandard") continue;
                Type t = m.DeclaringType;
                string method = m.Name;
                // An iterator or lambda: name the method it was written in.
                while (t.DeclaringType != null && t.Name.StartsWith("<"))
                {
                    string n = t.Name;
                    int close = n.IndexOf('>');
                    if (close > 1) method = n.Substring(1, close - 1);
                    t = t.DeclaringType;
                }
                string where = " (at " + t.Name + "." + method;
                string file = f.GetFileName();
                if (!string.IsNullOrEmpty(file)) where += " " + Path.GetFileName(file) + ":" + f.GetFileLineNumber();
                return where + ")";
            }
            return "";
        }

        // ---- input ----

        /// <summary>
        /// The gates Unity's event system applies: the object is active in the hierarchy; every
        /// CanvasGroup on it and above is interactable and blocks raycasts; its Graphic (if any) is a
        /// raycast target; and the first object up from it with an enabled IPointerClickHandler has
        /// one that acts (a Button/Toggle must be interactable, any other handler always acts).
        /// </summary>
        public static bool IsClickable(GameObject go)
        {
            if (!PassesRaycastGates(go)) return false;
            GameObject target = HandlerObject<IPointerClickHandler>(go);
            if (target == null) return false;
            foreach (IPointerClickHandler h in Handlers<IPointerClickHandler>(target))
            {
                UI.Selectable s = h as UI.Selectable;
                if (s == null || s.interactable) return true;
            }
            return false;
        }

        static bool PassesRaycastGates(GameObject go)
        {
            if (Object.IsNull(go) || !go.activeInHierarchy) return false;
            for (Transform t = go.transform; t != null; t = t.m_Parent)
            {
                foreach (Component c in t.m_GameObject.m_Components)
                {
                    CanvasGroup g = c as CanvasGroup;
                    if (g != null && !g.m_Destroyed && g.enabled && (!g.interactable || !g.blocksRaycasts)) return false;
                }
            }
            UI.Graphic graphic = go.FindComponent(typeof(UI.Graphic)) as UI.Graphic;
            if (graphic != null && !graphic.raycastTarget) return false;
            return true;
        }

        static GameObject HandlerObject<T>(GameObject go) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.m_Parent)
            {
                if (Handlers<T>(t.m_GameObject).Count > 0) return t.m_GameObject;
            }
            return null;
        }

        static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> list = new List<T>();
            foreach (Component c in go.m_Components)
            {
                T h = c as T;
                if (h == null || c.m_Destroyed) continue;
                Behaviour b = c as Behaviour;
                if (b != null && !b.enabled) continue;
                list.Add(h);
            }
            return list;
        }

        /// <summary>
        /// A click on the object (no mouse-down): every enabled IPointerClickHandler on the first
        /// object up from it that has one (Button.onClick through the Button's own handler) gets
        /// OnPointerClick with a PointerEventData at the object's screen position. Checked now,
        /// delivered in step 3 of the next Step. False (and nothing queued) when blocked.
        /// </summary>
        public static bool Click(GameObject go)
        {
            if (!IsClickable(go)) return false;
            GameObject target = HandlerObject<IPointerClickHandler>(go);
            s_Input.Add(() =>
            {
                if (Object.IsNull(target) || !target.activeInHierarchy) return;
                Vector2 p = WorldToScreen(go.transform.position);
                Input.s_Pointer = p;
                foreach (IPointerClickHandler h in Handlers<IPointerClickHandler>(target))
                {
                    PointerEventData e = new PointerEventData(EventSystem.current) { position = p, pressPosition = p };
                    e.pointerCurrentRaycast = new RaycastResult { gameObject = go };
                    IPointerClickHandler handler = h;
                    Call(() => handler.OnPointerClick(e));
                }
            });
            return true;
        }

        /// <summary>A tap on empty space: GetMouseButtonDown(0) is true during the next Step only.</summary>
        public static void Tap()
        {
            s_TapQueued = true;
            EventSystem.s_PointerOverUI = false;
        }

        /// <summary>
        /// Drags the object over three frames (Step is run three times here): OnBeginDrag at the
        /// object's screen position, then OnDrag and OnEndDrag at screenTo, on the enabled
        /// IBeginDragHandler/IDragHandler/IEndDragHandler scripts of the first object up from it
        /// that has one. Input.GetTouch(0) and mousePosition follow the pointer. From the OnDrag
        /// frame on, Physics.Raycast hits worldHit's Collider when worldHit is given, and when
        /// uiHit is given the pointer is over it (pointerCurrentRaycast, IsPointerOverGameObject).
        /// False (no frames run) when the raycast gates of IsClickable block the object.
        /// </summary>
        public static bool Drag(GameObject dragged, Vector2 screenTo, GameObject worldHit, GameObject uiHit)
        {
            if (!PassesRaycastGates(dragged)) return false;
            GameObject target = HandlerObject<IBeginDragHandler>(dragged) ?? HandlerObject<IDragHandler>(dragged);
            if (target == null) return false;
            Vector2 from = WorldToScreen(dragged.transform.position);
            PointerEventData e = new PointerEventData(EventSystem.current) { position = from, pressPosition = from };
            Input.s_Pointer = from;

            s_Input.Add(() =>
            {
                Input.s_Pointer = from;
                foreach (IBeginDragHandler h in Handlers<IBeginDragHandler>(target)) { IBeginDragHandler x = h; Call(() => x.OnBeginDrag(e)); }
            });
            Step();

            Physics.s_Hit = Object.IsNull(worldHit) ? null : worldHit.FindComponent(typeof(Collider)) as Collider;
            EventSystem.s_PointerOverUI = !Object.IsNull(uiHit);
            e.position = screenTo;
            e.pointerCurrentRaycast = new RaycastResult { gameObject = uiHit };
            s_Input.Add(() =>
            {
                Input.s_Pointer = screenTo;
                foreach (IDragHandler h in Handlers<IDragHandler>(target)) { IDragHandler x = h; Call(() => x.OnDrag(e)); }
            });
            Step();

            s_Input.Add(() =>
            {
                foreach (IEndDragHandler h in Handlers<IEndDragHandler>(target)) { IEndDragHandler x = h; Call(() => x.OnEndDrag(e)); }
            });
            Step();

            Physics.s_Hit = null;
            EventSystem.s_PointerOverUI = false;
            return true;
        }

        /// <summary>Screen point (pixels, origin bottom left) of a world point through the main camera.</summary>
        public static Vector2 WorldToScreen(Vector3 world)
        {
            return Camera.WorldToScreen(Camera.main, world);
        }

        public static int ListenerCount(Events.UnityEventBase e)
        {
            return e == null ? 0 : e.ListenerCount;
        }
    }
}
