// Stand-in for UnityEngine.GameObject: components, tag, layer, SetActive/activeSelf/
// activeInHierarchy, GetComponent(s)(InChildren), AddComponent, SendMessage/BroadcastMessage by
// name and GameObject.Find (active objects only). On objects made from blank placeholder prefabs,
// GetComponent<T> adds a missing component of a whitelisted type (Scene.MayAutoAdd).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal Transform m_Transform;
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        /// <summary>Made from a blank placeholder prefab (or one of its descriptions).</summary>
        internal bool m_IsPlaceholder;
        /// <summary>False for Resources prefab assets, which live outside the scene.</summary>
        internal bool m_InScene;
        internal bool m_PendingDestroy;
        string m_Tag = "Untagged";
        int m_Layer;

        public GameObject() : this("New Game Object", true, false) { }

        public GameObject(string name) : this(name, true, false) { }

        internal GameObject(string name, bool inScene, bool rect)
        {
            this.name = name;
            m_InScene = inScene;
            Transform t = rect ? new RectTransform() : new Transform();
            t.m_GameObject = this;
            m_Transform = t;
            m_Components.Add(t);
            if (inScene) Scene.AddRoot(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy { get { return m_InScene && ActiveChain(); } }
        public int layer { get { return m_Layer; } set { m_Layer = value; } }
        public string tag { get { return m_Tag; } set { m_Tag = value; } }

        internal bool ActiveChain()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.m_ActiveSelf) return false;
            }
            return true;
        }

        public bool CompareTag(string tag) { return m_Tag == tag; }

        /// <summary>
        /// Deactivating stops the coroutines of every behaviour below that was active; activating
        /// runs the pending Awake of behaviours that were never active.
        /// </summary>
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            if (!value)
            {
                bool was = activeInHierarchy;
                m_ActiveSelf = false;
                if (was) Scene.OnDeactivated(this);
            }
            else
            {
                m_ActiveSelf = true;
                if (activeInHierarchy) Scene.OnActivated(this);
            }
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform)) return Scene.EnsureRectTransform(this);
                return m_Transform;
            }
            foreach (object a in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type req = ((RequireComponent)a).m_Type0;
                if (req != null && FindComponent(req) == null) AddComponent(req);
            }
            if (Scene.NeedsRectTransform(type)) Scene.EnsureRectTransform(this);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            Scene.InitSerializedDefaults(c);
            c.OnAttached();
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && m_InScene)
            {
                Scene.RegisterBehaviour(mb);
                if (activeInHierarchy) Scene.CallAwake(mb);
            }
            return c;
        }

        internal Component FindComponent(Type type)
        {
            for (int i = 0; i < m_Components.Count; i++)
            {
                Component c = m_Components[i];
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            for (int i = 0; i < m_Components.Count; i++)
            {
                Component c = m_Components[i];
                if (!c.m_Destroyed && c is T) return (T)(object)c;
            }
            if (m_IsPlaceholder && Scene.MayAutoAdd(typeof(T)))
            {
                // The prefab carried it since it was made, so its Awake has run even when the
                // object is inactive now.
                Component added = AddComponent(typeof(T));
                if (m_InScene && added is MonoBehaviour) Scene.CallAwake((MonoBehaviour)added);
                return (T)(object)added;
            }
            return default(T);
        }

        /// <summary>
        /// The object itself (even when inactive), then descendants that are active in the
        /// hierarchy, depth first. Never adds anything.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            CollectComponents(this, list, true);
            return list.ToArray();
        }

        static void CollectComponents<T>(GameObject go, List<T> list, bool root)
        {
            foreach (Component c in go.m_Components)
            {
                if (!c.m_Destroyed && c is T) list.Add((T)(object)c);
            }
            if (root && !go.ActiveChain()) return;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                if (child.m_GameObject.m_ActiveSelf) CollectComponents(child.m_GameObject, list, false);
            }
        }

        /// <summary>First component of the type on this object or an active descendant; null when this object is inactive.</summary>
        public T GetComponentInChildren<T>()
        {
            if (!ActiveChain()) return default(T);
            return FindInChildren<T>(this);
        }

        static T FindInChildren<T>(GameObject go)
        {
            foreach (Component c in go.m_Components)
            {
                if (!c.m_Destroyed && c is T) return (T)(object)c;
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                if (!child.m_GameObject.m_ActiveSelf) continue;
                T found = FindInChildren<T>(child.m_GameObject);
                if (found != null) return found;
            }
            return default(T);
        }

        // ---- messages ----

        /// <summary>Calls the named method (any visibility, no arguments) on every script of this object.</summary>
        public void SendMessage(string methodName)
        {
            if (!activeInHierarchy) return;
            int received = Scene.Deliver(this, methodName, null);
            if (received == 0) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>The same with one argument (the way native plugins reply to a script by name).</summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            int received = Scene.Deliver(this, methodName, new object[] { value });
            if (received == 0) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Calls the named method with one argument on every script of this object and of its
        /// active descendants; a receiver whose parameter type does not fit is logged and skipped.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter)
        {
            if (!activeInHierarchy) return;
            int received = Broadcast(this, methodName, parameter);
            if (received == 0) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        static int Broadcast(GameObject go, string methodName, object parameter)
        {
            int n = Scene.Deliver(go, methodName, new object[] { parameter });
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf && !child.m_GameObject.m_Destroyed) n += Broadcast(child.m_GameObject, methodName, parameter);
            }
            return n;
        }

        // ---- find ----

        /// <summary>The first active scene object with this name (or "a/b" path from a root).</summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject root in Scene.Roots())
                {
                    if (!root.m_ActiveSelf || root.name != first) continue;
                    if (slash < 0) return root;
                    Transform t = root.m_Transform.Find(path.Substring(slash + 1), false);
                    if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
                }
                return null;
            }
            foreach (GameObject root in Scene.Roots())
            {
                GameObject found = FindActive(root, name);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject FindActive(GameObject go, string name)
        {
            if (!go.m_ActiveSelf || go.m_Destroyed) return null;
            if (go.name == name) return go;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                GameObject found = FindActive(child.m_GameObject, name);
                if (found != null) return found;
            }
            return null;
        }
    }
}
