// Stand-in for UnityEngine.Transform and RectTransform: hierarchy, sibling order, Find (also
// inactive children, '/' paths; on placeholder objects a missing child is made on demand), and
// position/localPosition/scale kept consistent with rotation ignored (angles are only stored).
// A RectTransform's anchoredPosition is its localPosition x/y; its rect is centred on the pivot.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Vector3 m_LocalEuler = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;

        internal Transform() { }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent)) return;
            GameObject go = m_GameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 wp = position;
            Vector3 ws = lossyScale;
            Detach();
            m_Parent = p;
            if (p != null) p.m_Children.Add(this);
            else if (go.m_InScene) Scene.AddRoot(go);
            if (worldPositionStays)
            {
                position = wp;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            bool isActive = go.activeInHierarchy;
            if (wasActive && !isActive) Scene.OnDeactivated(go);
            else if (!wasActive && isActive) Scene.OnActivated(go);
        }

        internal void Detach()
        {
            if (m_Parent != null) Scene.RemoveRef(m_Parent.m_Children, this);
            else Scene.RemoveRoot(m_GameObject);
            m_Parent = null;
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalEuler; } set { m_LocalEuler = value; } }

        public Vector3 lossyScale
        {
            get
            {
                if (m_Parent == null) return m_LocalScale;
                Vector3 ps = m_Parent.lossyScale;
                return new Vector3(ps.x * m_LocalScale.x, ps.y * m_LocalScale.y, ps.z * m_LocalScale.z);
            }
        }

        public Vector3 position
        {
            get
            {
                if (m_Parent == null) return m_LocalPosition;
                Vector3 pp = m_Parent.position;
                Vector3 ps = m_Parent.lossyScale;
                // Unlike Unity, the world position ignores every rotation: it is the parent's
                // position plus the local position scaled per axis, so a rotated parent does not
                // turn its children.
                return new Vector3(pp.x + ps.x * m_LocalPosition.x, pp.y + ps.y * m_LocalPosition.y, pp.z + ps.z * m_LocalPosition.z);
            }
            set
            {
                if (m_Parent == null) { m_LocalPosition = value; return; }
                Vector3 pp = m_Parent.position;
                Vector3 ps = m_Parent.lossyScale;
                m_LocalPosition = new Vector3(Div(value.x - pp.x, ps.x), Div(value.y - pp.y, ps.y), Div(value.z - pp.z, ps.z));
            }
        }

        public Vector3 eulerAngles
        {
            get { return m_Parent == null ? m_LocalEuler : m_Parent.eulerAngles + m_LocalEuler; }
            set { m_LocalEuler = m_Parent == null ? value : value - m_Parent.eulerAngles; }
        }

        /// <summary>
        /// Here rotation is a stored value tied to neither the parent nor eulerAngles; in Unity it
        /// is the world rotation and stays in step with eulerAngles.
        /// </summary>
        public Quaternion rotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index) { return m_Children[index]; }

        /// <summary>
        /// Direct children by name, also inactive ones; "a/b" walks down. On a placeholder object a
        /// missing child is created (an active blank placeholder) and the walk goes on.
        /// </summary>
        public Transform Find(string n) { return Find(n, true); }

        /// <summary>Find, creating nothing when create is false.</summary>
        internal Transform Find(string n, bool create)
        {
            Transform cur = this;
            foreach (string seg in n.Split('/'))
            {
                Transform next = cur.Child(seg);
                if (next == null)
                {
                    if (!create || !cur.m_GameObject.m_IsPlaceholder) return null;
                    // Unity's Find gives null for a missing child, but on a placeholder object
                    // this stub builds the child and goes on.
                    next = Scene.CreatePlaceholderChild(cur, seg);
                }
                cur = next;
            }
            return cur;
        }

        Transform Child(string name)
        {
            foreach (Transform t in m_Children)
            {
                if (!t.m_Destroyed && t.m_GameObject.name == name) return t;
            }
            return null;
        }

        List<Transform> Siblings()
        {
            if (m_Parent != null) return m_Parent.m_Children;
            return null;
        }

        public int GetSiblingIndex()
        {
            List<Transform> s = Siblings();
            return s == null ? Scene.RootIndex(m_GameObject) : Scene.IndexOfRef(s, this);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> s = Siblings();
            if (s == null) { Scene.SetRootIndex(m_GameObject, index); return; }
            Scene.RemoveRef(s, this);
            if (index < 0) index = 0;
            if (index > s.Count) index = s.Count;
            s.Insert(index, this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 m_SizeDelta = new Vector2(100, 100);

        internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            // Unlike Unity, where anchoredPosition depends on the anchors and pivot, here it is
            // just localPosition x and y.
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
            set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        public Rect rect { get { return new Rect(-m_SizeDelta.x * 0.5f, -m_SizeDelta.y * 0.5f, m_SizeDelta.x, m_SizeDelta.y); } }
    }
}
