// Part of the UnityEngine stand-in (no Unity counterpart of its own): the one scene's registries
// and the object lifecycle behind GameObject/Component/MonoBehaviour: roots, behaviours in
// creation order, Awake on activation, deferred and timed Destroy with OnDestroy, Instantiate
// (deep copy), Invoke, SendMessage delivery, and the placeholder rules of blank prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scene
    {
        static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();

        // ---- roots ----

        // Engine lists compare by reference: Unity's == makes every destroyed object equal to null.
        internal static int IndexOfRef<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (ReferenceEquals(list[i], item)) return i;
            }
            return -1;
        }

        internal static bool RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = IndexOfRef(list, item);
            if (i < 0) return false;
            list.RemoveAt(i);
            return true;
        }

        internal static void AddRoot(GameObject go) { if (IndexOfRef(s_Roots, go) < 0) s_Roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { RemoveRef(s_Roots, go); }
        internal static List<GameObject> Roots() { return new List<GameObject>(s_Roots); }
        internal static int RootIndex(GameObject go) { return IndexOfRef(s_Roots, go); }

        internal static void SetRootIndex(GameObject go, int index)
        {
            if (!RemoveRef(s_Roots, go)) return;
            if (index < 0) index = 0;
            if (index > s_Roots.Count) index = s_Roots.Count;
            s_Roots.Insert(index, go);
        }

        // ---- behaviours and messages ----

        sealed class Messages
        {
            /// <summary>
            /// Only these six messages are looked up, so OnEnable, OnDisable and every other
            /// message are never called; Unity sends OnEnable and OnDisable as behaviours and their
            /// objects are enabled and disabled.
            /// </summary>
            public MethodInfo Awake, Start, Update, LateUpdate, FixedUpdate, OnDestroy;
        }

        static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();

        static Messages MessagesOf(Type t)
        {
            Messages m;
            if (!s_Messages.TryGetValue(t, out m))
            {
                m = new Messages
                {
                    Awake = FindMessage(t, "Awake"),
                    Start = FindMessage(t, "Start"),
                    Update = FindMessage(t, "Update"),
                    LateUpdate = FindMessage(t, "LateUpdate"),
                    FixedUpdate = FindMessage(t, "FixedUpdate"),
                    OnDestroy = FindMessage(t, "OnDestroy"),
                };
                s_Messages[t] = m;
            }
            return m;
        }

        static MethodInfo FindMessage(Type t, string name)
        {
            for (Type cur = t; cur != null && cur != typeof(MonoBehaviour); cur = cur.BaseType)
            {
                MethodInfo mi = cur.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                // Only a void method with no parameters counts, so a Start that returns
                // IEnumerator is never called; Unity runs such a Start as a coroutine.
                if (mi != null && mi.ReturnType == typeof(void)) return mi;
            }
            return null;
        }

        static Action Bind(MonoBehaviour mb, MethodInfo mi)
        {
            return mi == null ? null : (Action)Delegate.CreateDelegate(typeof(Action), mb, mi);
        }

        internal static void RegisterBehaviour(MonoBehaviour mb)
        {
            if (mb.m_Registered) return;
            mb.m_Registered = true;
            Messages m = MessagesOf(mb.GetType());
            mb.m_Update = Bind(mb, m.Update);
            mb.m_LateUpdate = Bind(mb, m.LateUpdate);
            mb.m_FixedUpdate = Bind(mb, m.FixedUpdate);
            s_Behaviours.Add(mb);
        }

        internal static void CallAwake(MonoBehaviour mb)
        {
            if (mb.m_Awoken || mb.m_Destroyed) return;
            mb.m_Awoken = true;
            mb.m_AwakeFrame = Engine.s_Frame;
            MethodInfo mi = MessagesOf(mb.GetType()).Awake;
            if (mi != null) Engine.Call(Bind(mb, mi));
        }

        internal static void CallStart(MonoBehaviour mb)
        {
            mb.m_Started = true;
            MethodInfo mi = MessagesOf(mb.GetType()).Start;
            if (mi != null) Engine.Call(Bind(mb, mi));
        }

        static void CallOnDestroy(MonoBehaviour mb)
        {
            MethodInfo mi = MessagesOf(mb.GetType()).OnDestroy;
            if (mi != null) Engine.Call(Bind(mb, mi));
        }

        /// <summary>Runs pending Awake calls below an object that just became active.</summary>
        internal static void OnActivated(GameObject go)
        {
            if (!go.m_InScene || go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Awoken && go.activeInHierarchy) CallAwake(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf) OnActivated(child.m_GameObject);
            }
        }

        /// <summary>Stops the coroutines of every behaviour below an object that was just deactivated.</summary>
        internal static void OnDeactivated(GameObject go)
        {
            foreach (Component c in go.m_Components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) Coroutines.StopAll(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                if (child.m_GameObject.m_ActiveSelf) OnDeactivated(child.m_GameObject);
            }
        }

        /// <summary>Calls every script method of that name on the object; returns how many received it.</summary>
        internal static int Deliver(GameObject go, string methodName, object[] args)
        {
            int n = 0;
            int argc = args == null ? 0 : args.Length;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                MethodInfo mi = FindMethod(mb.GetType(), methodName, argc);
                if (mi == null) continue;
                n++;
                if (argc == 1)
                {
                    Type pt = mi.GetParameters()[0].ParameterType;
                    object a = args[0];
                    if (a == null ? pt.IsValueType : !pt.IsInstanceOfType(a))
                    {
                        Debug.LogError("Failed to call function " + methodName + " of class " + mb.GetType().Name
                            + ": the parameter type " + pt.Name + " does not match the argument " + (a == null ? "null" : a.GetType().Name));
                        continue;
                    }
                }
                MethodInfo call = mi;
                Engine.Call(() => call.Invoke(mb, args));
            }
            return n;
        }

        internal static MethodInfo FindMethod(Type t, string name, int argc)
        {
            for (Type cur = t; cur != null && cur != typeof(MonoBehaviour); cur = cur.BaseType)
            {
                foreach (MethodInfo mi in cur.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && mi.GetParameters().Length == argc && !mi.IsGenericMethodDefinition) return mi;
                }
            }
            return null;
        }

        // ---- Invoke ----

        sealed class PendingInvoke
        {
            public MonoBehaviour target;
            public MethodInfo method;
            public float due;
            public int frame;
        }

        static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();

        internal static void Invoke(MonoBehaviour mb, string methodName, float time)
        {
            MethodInfo mi = FindMethod(mb.GetType(), methodName, 0);
            if (mi == null)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new PendingInvoke { target = mb, method = mi, due = Time.s_Time + time, frame = Engine.s_Frame });
        }

        internal static bool InvokesPending { get { return s_Invokes.Count > 0; } }

        internal static void RunDueInvokes()
        {
            foreach (PendingInvoke p in s_Invokes.ToArray())
            {
                if (p.frame >= Engine.s_Frame || p.due > Time.s_Time + 1e-5f) continue;
                s_Invokes.Remove(p);
                if (Object.IsNull(p.target)) continue;
                PendingInvoke q = p;
                Engine.Call(() => q.method.Invoke(q.target, null));
            }
        }

        // ---- update passes ----

        internal static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || mb.m_Started || !mb.m_Awoken || mb.m_AwakeFrame >= Engine.s_Frame) continue;
                if (!mb.isActiveAndEnabledInternal) continue;
                CallStart(mb);
            }
        }

        internal static void RunPass(int which)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                Action a = which == 0 ? mb.m_FixedUpdate : which == 1 ? mb.m_Update : mb.m_LateUpdate;
                if (a == null || mb.m_Destroyed || !mb.m_Started || !mb.isActiveAndEnabledInternal) continue;
                Engine.Call(a);
            }
        }

        // ---- Destroy ----

        static readonly List<Object> s_DestroyQueue = new List<Object>();

        sealed class TimedDestroy
        {
            public Object obj;
            public float due;
        }

        static readonly List<TimedDestroy> s_Timed = new List<TimedDestroy>();

        internal static bool TimedDestroysPending { get { return s_Timed.Count > 0; } }

        internal static void QueueDestroy(Object obj, float t)
        {
            if (Object.IsNull(obj)) return;
            if (t > 0)
            {
                s_Timed.Add(new TimedDestroy { obj = obj, due = Time.s_Time + t });
                return;
            }
            Component asComponent = obj as Component;
            GameObject owner = obj as GameObject ?? (asComponent == null ? null : asComponent.m_GameObject);
            if (owner != null && !owner.m_InScene)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.m_PendingDestroy) return;
                go.m_PendingDestroy = true;
            }
            if (IndexOfRef(s_DestroyQueue, obj) < 0) s_DestroyQueue.Add(obj);
        }

        /// <summary>End of frame: queued destroys, then the timed ones that are due.</summary>
        internal static void ProcessDestroys()
        {
            DrainDestroyQueue();
            foreach (TimedDestroy td in s_Timed.ToArray())
            {
                if (td.due > Time.s_Time + 1e-5f) continue;
                s_Timed.Remove(td);
                if (td.obj is GameObject) ((GameObject)td.obj).m_PendingDestroy = false;
                QueueDestroy(td.obj, 0);
            }
            DrainDestroyQueue();
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        /// <summary>Destroys the queued objects, and those their OnDestroy queues in turn.</summary>
        static void DrainDestroyQueue()
        {
            for (int guard = 0; s_DestroyQueue.Count > 0 && guard < 100; guard++)
            {
                Object[] batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> all = new List<GameObject>();
                Collect(go, all);
                // A child that an OnDestroy above it moved elsewhere (a card returned to its pool)
                // is no longer part of the destroyed hierarchy and lives on.
                foreach (GameObject g in all)
                {
                    if (!Below(g, go)) continue;
                    foreach (Component c in g.m_Components.ToArray()) EndComponent(c);
                }
                go.m_Transform.Detach();
                foreach (GameObject g in all)
                {
                    if (!Below(g, go)) continue;
                    foreach (Component c in g.m_Components) c.m_Destroyed = true;
                    g.m_Destroyed = true;
                }
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                EndComponent(comp);
                comp.m_Destroyed = true;
                if (comp.m_GameObject != null) RemoveRef(comp.m_GameObject.m_Components, comp);
                return;
            }
            obj.m_Destroyed = true;
        }

        static bool Below(GameObject g, GameObject root)
        {
            for (Transform t = g.m_Transform; t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, root.m_Transform)) return true;
            }
            return false;
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform t in go.m_Transform.m_Children) Collect(t.m_GameObject, all);
        }

        /// <summary>Stops the component's coroutines and invokes and calls its OnDestroy if it ever woke.</summary>
        static void EndComponent(Component c)
        {
            if (c.m_Destroyed) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            Coroutines.StopAll(mb);
            if (mb.m_Awoken) CallOnDestroy(mb);
            s_Invokes.RemoveAll(p => ReferenceEquals(p.target, mb));
        }

        // ---- find ----

        internal static IEnumerable<Component> FindComponents(Type type, bool firstOnly)
        {
            if (typeof(MonoBehaviour).IsAssignableFrom(type))
            {
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (!mb.m_Destroyed && type.IsInstanceOfType(mb) && mb.m_GameObject.activeInHierarchy)
                    {
                        yield return mb;
                        if (firstOnly) yield break;
                    }
                }
                yield break;
            }
            List<Component> found = new List<Component>();
            foreach (GameObject root in Roots()) CollectActive(root, type, found);
            foreach (Component c in found)
            {
                yield return c;
                if (firstOnly) yield break;
            }
        }

        static void CollectActive(GameObject go, Type type, List<Component> found)
        {
            if (!go.m_ActiveSelf || go.m_Destroyed) return;
            foreach (Component c in go.m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            foreach (Transform t in go.m_Transform.m_Children) CollectActive(t.m_GameObject, type, found);
        }

        // ---- RectTransform ----

        internal static bool NeedsRectTransform(Type t)
        {
            return t.Namespace == "UnityEngine.UI" || t == typeof(Canvas);
        }

        /// <summary>Replaces a plain Transform by a RectTransform in place, as Unity does for UI components.</summary>
        internal static RectTransform EnsureRectTransform(GameObject go)
        {
            RectTransform rt = go.m_Transform as RectTransform;
            if (rt != null) return rt;
            Transform old = go.m_Transform;
            rt = new RectTransform();
            rt.m_GameObject = go;
            rt.m_Parent = old.m_Parent;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_LocalEuler = old.m_LocalEuler;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_Children.AddRange(old.m_Children);
            foreach (Transform ch in rt.m_Children) ch.m_Parent = rt;
            if (old.m_Parent != null)
            {
                int i = IndexOfRef(old.m_Parent.m_Children, old);
                old.m_Parent.m_Children[i] = rt;
            }
            go.m_Components[IndexOfRef(go.m_Components, (Component)old)] = rt;
            go.m_Transform = rt;
            old.m_Children.Clear();
            old.m_Destroyed = true;
            return rt;
        }

        // ---- serializer emulation for components ----

        internal static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral) return false;
            if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static IEnumerable<FieldInfo> ScriptFields(Type t)
        {
            for (Type cur = t; cur != null && cur != typeof(MonoBehaviour) && cur != typeof(Behaviour) && cur != typeof(Component); cur = cur.BaseType)
            {
                foreach (FieldInfo f in cur.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
            }
        }

        /// <summary>
        /// As Unity's serializer does for a new script: serialized List and array fields that are
        /// still null start empty.
        /// </summary>
        internal static void InitSerializedDefaults(Component c)
        {
            if (IsEngineType(c.GetType())) return;
            foreach (FieldInfo f in ScriptFields(c.GetType()))
            {
                if (!IsSerializedField(f) || f.GetValue(c) != null) continue;
                if (f.FieldType.IsArray && f.FieldType.GetArrayRank() == 1) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (JsonUtility.IsList(f.FieldType)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcGo == null && srcComp != null) srcGo = srcComp.m_GameObject;
            if (srcGo == null)
            {
                // A plain asset (sprite, material...): a shallow copy.
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                foreach (FieldInfo f in AllFields(original.GetType())) f.SetValue(copy, f.GetValue(original));
                copy.m_Destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(srcGo, map, pairs);
            clone.name = srcGo.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);

            // Into the scene: register every object and behaviour, then parent, then Awake.
            List<GameObject> all = new List<GameObject>();
            Collect(clone, all);
            foreach (GameObject g in all)
            {
                g.m_InScene = true;
                foreach (Component c in g.m_Components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null) RegisterBehaviour(mb);
                }
            }
            if (parent != null)
            {
                clone.m_Transform.m_Parent = parent;
                parent.m_Children.Add(clone.m_Transform);
            }
            else AddRoot(clone);
            if (worldStays && parent != null)
            {
                Vector3 lp = clone.m_Transform.m_LocalPosition;
                clone.m_Transform.m_LocalPosition = Vector3.zero;
                clone.m_Transform.position = lp;
            }
            if (position.HasValue) clone.m_Transform.position = position.Value;
            if (rotation.HasValue) clone.m_Transform.rotation = rotation.Value;
            if (clone.activeInHierarchy) OnActivated(clone);
            if (srcComp != null) return map[srcComp];
            return clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name, false, src.m_Transform is RectTransform);
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_IsPlaceholder = src.m_IsPlaceholder;
            Transform t = go.m_Transform, st = src.m_Transform;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalScale = st.m_LocalScale;
            t.m_LocalEuler = st.m_LocalEuler;
            t.m_LocalRotation = st.m_LocalRotation;
            if (st is RectTransform) ((RectTransform)t).m_SizeDelta = ((RectTransform)st).m_SizeDelta;
            map[src] = go;
            map[st] = t;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                go.m_Components.Add(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in st.m_Children)
            {
                if (child.m_Destroyed) continue;
                GameObject cc = CloneTree(child.m_GameObject, map, pairs);
                cc.m_Transform.m_Parent = t;
                t.m_Children.Add(cc.m_Transform);
            }
            return go;
        }

        static IEnumerable<FieldInfo> AllFields(Type t)
        {
            for (Type cur = t; cur != null && cur != typeof(object); cur = cur.BaseType)
            {
                foreach (FieldInfo f in cur.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
            }
        }

        /// <summary>
        /// Copies a component's state onto its clone: every field of the stand-in's own types, the
        /// serialized fields of scripts. References into the copied hierarchy are redirected to the
        /// copies; events, delegates and other containers are not shared (they stay fresh).
        /// </summary>
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool engine = IsEngineType(src.GetType());
            foreach (FieldInfo f in ScriptFields(src.GetType()))
            {
                if (f.IsStatic || f.IsLiteral) continue;
                if (!engine && !IsSerializedField(f)) continue;
                object v = f.GetValue(src);
                object nv;
                if (TryCopyValue(v, f.FieldType, map, out nv)) f.SetValue(dst, nv);
            }
            Behaviour sb = src as Behaviour;
            if (sb != null) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
            InitSerializedDefaults(dst);
        }

        static bool TryCopyValue(object v, Type declared, Dictionary<Object, Object> map, out object result)
        {
            result = null;
            // A UnityEvent field is never carried over to the clone, whether null or not: a null
            // one fails this test and a non-null one fails the check below because its type has a
            // namespace; Unity's Instantiate copies a UnityEvent's persistent listeners to the
            // clone.
            if (v == null) return !declared.IsValueType && !typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(declared) && !typeof(Delegate).IsAssignableFrom(declared);
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) { result = v; return true; }
            Object uo = v as Object;
            if (!ReferenceEquals(uo, null))
            {
                Object mapped;
                result = map.TryGetValue(uo, out mapped) ? mapped : uo;
                return true;
            }
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                Array a = (Array)v;
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e;
                    if (TryCopyValue(a.GetValue(i), t.GetElementType(), map, out e)) na.SetValue(e, i);
                }
                result = na;
                return true;
            }
            if (JsonUtility.IsList(t))
            {
                IList l = (IList)v;
                IList nl = (IList)Activator.CreateInstance(t);
                Type et = t.GetGenericArguments()[0];
                foreach (object o in l)
                {
                    object e;
                    nl.Add(TryCopyValue(o, et, map, out e) ? e : null);
                }
                result = nl;
                return true;
            }
#pragma warning disable SYSLIB0050 // [Serializable] is what Unity's serializer looks at
            // A [Serializable] class in the global namespace is shared by reference between
            // original and clone, and one declared in a namespace is not copied at all (a List
            // element of that kind becomes null); Unity's Instantiate gives the clone its own copy
            // of each serialized plain class.
            if ((t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace == null)
#pragma warning restore SYSLIB0050
            {
                result = v;
                return true;
            }
            return false;
        }

        // ---- placeholders ----

        static readonly HashSet<Type> s_AutoAddEngineTypes = new HashSet<Type>
        {
            typeof(RectTransform), typeof(UI.Image), typeof(UI.Text), typeof(UI.Button), typeof(UI.Toggle),
            typeof(UI.ToggleGroup), typeof(UI.Slider), typeof(UI.ScrollRect), typeof(UI.InputField), typeof(CanvasGroup),
            typeof(UI.GridLayoutGroup), typeof(UI.HorizontalLayoutGroup), typeof(UI.VerticalLayoutGroup),
            typeof(Animator), typeof(Animation), typeof(SpriteRenderer), typeof(TextMesh), typeof(AudioSource),
            typeof(ParticleSystemRenderer), typeof(UI.GraphicRaycaster), typeof(EventSystems.EventSystem),
        };

        /// <summary>Scripts that the game's prefabs carry, matched by name (the stand-in cannot see the game's types).</summary>
        static readonly HashSet<string> s_AutoAddScriptNames = new HashSet<string>
        {
            "LocalizationListener", "TextControl", "TipViewHelper", "SelectGroup", "CharacterStateBar",
            "AchievementRow", "CollectionItem", "LoopListView2", "PlaySounds", "VolumeGradient",
        };

        internal static bool MayAutoAdd(Type t)
        {
            if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract) return false;
            return s_AutoAddEngineTypes.Contains(t) || s_AutoAddScriptNames.Contains(t.Name);
        }

        internal static Transform CreatePlaceholderChild(Transform parent, string name)
        {
            GameObject go = new GameObject(name, parent.m_GameObject.m_InScene, true);
            go.m_IsPlaceholder = true;
            go.m_Transform.SetParent(parent, false);
            return go.m_Transform;
        }
    }
}
