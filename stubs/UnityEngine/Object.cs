// Stand-in for UnityEngine.Object, the base of every engine object: Unity's "fake null" (a
// destroyed object compares equal to null and converts to false), Instantiate (a deep copy whose
// root is named "<name>(Clone)"), Destroy (deferred to the end of the frame, or after a delay) and
// FindObjectOfType(s) (active scene objects only).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name = "";

        public string name { get { return GetName(); } set { SetName(value); } }

        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value; }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // ---- Destroy ----

        /// <summary>Destroyed at the end of the current frame (null is a no-op).</summary>
        public static void Destroy(Object obj) { Scene.QueueDestroy(obj, 0f); }

        /// <summary>Destroyed at the end of the first frame at least t seconds later.</summary>
        public static void Destroy(Object obj, float t) { Scene.QueueDestroy(obj, t); }

        // ---- Instantiate ----

        public static Object Instantiate(Object original, Transform parent)
        {
            return Scene.Instantiate(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Scene.Instantiate(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Scene.Instantiate(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Scene.Instantiate(original, parent, false, position, rotation);
        }

        // ---- Find ----

        /// <summary>First component of the type on an active scene object (prefab assets are not seen).</summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (Component c in Scene.FindComponents(type, true)) return c;
            return null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> list = new List<Object>();
            foreach (Component c in Scene.FindComponents(type, false)) list.Add(c);
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject == null ? null : m_GameObject.m_Transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

        internal override string GetName() { return m_GameObject == null ? base.GetName() : m_GameObject.name; }
        internal override void SetName(string value) { if (m_GameObject == null) base.SetName(value); else m_GameObject.name = value; }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }

        /// <summary>Called by the stand-in right after the component is attached, before Awake.</summary>
        internal virtual void OnAttached() { }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        internal bool isActiveAndEnabledInternal
        {
            get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
        }
    }

    /// <summary>
    /// Game scripts. Awake runs when the component is attached to an active scene object (or when
    /// its object first becomes active); Start runs in the next frame before the first Update;
    /// Update/LateUpdate/FixedUpdate/OnDestroy are found by name, any visibility.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Registered;
        internal bool m_Awoken;
        internal bool m_Started;
        internal int m_AwakeFrame;
        internal Action m_Update;
        internal Action m_LateUpdate;
        internal Action m_FixedUpdate;

        /// <summary>
        /// Runs the routine at once up to its first yield; the coroutine belongs to this behaviour
        /// and stops when it is destroyed, when its object is deactivated, or on StopAllCoroutines.
        /// </summary>
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            return Coroutines.Start(this, routine);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        /// <summary>Calls the named method (any visibility, no arguments) after time seconds.</summary>
        public void Invoke(string methodName, float time)
        {
            Scene.Invoke(this, methodName, time);
        }
    }
}
