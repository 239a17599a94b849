// Stand-in for UnityEngine's Transform and RectTransform (engine, not rebuilt): hierarchy, position and scale composed
// through parents (rotation kept as Euler angles, not applied to positions), anchors/pivot/rect for UI.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();
        internal Vector3 m_local, m_euler, m_scale = Vector3.one;

        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];
        /// <summary>
        /// Enumerates a copy of the child list, so reparenting or reordering inside a foreach still
        /// visits every original child; Unity's enumerator reads children live by index and can
        /// skip some.
        /// </summary>
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent) return;
            Vector3 pos = position, scale = lossyScale, euler = eulerAngles;
            bool was = gameObject.activeInHierarchy;
            if (m_parent != null) m_parent.m_children.Remove(this);
            else Engine.s_roots.Remove(gameObject);
            m_parent = p;
            if (p != null) p.m_children.Add(this);
            else if (!gameObject.m_asset) Engine.s_roots.Add(gameObject);
            if (worldPositionStays)
            {
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_scale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                m_euler = euler - (p == null ? Vector3.zero : p.WorldEuler());
                position = pos;
            }
            if (was && !gameObject.activeInHierarchy) Engine.Deactivate(gameObject);
            else if (!was && gameObject.activeInHierarchy) Engine.Activate(gameObject);
        }
        static float Div(float a, float b) => b == 0 ? a : a / b;

        internal virtual Vector3 GetLocal() => m_local;
        internal virtual void SetLocal(Vector3 v) { m_local = v; }
        public Vector3 localPosition { get { return GetLocal(); } set { SetLocal(value); } }
        public Vector3 position
        {
            get { return m_parent == null ? GetLocal() : m_parent.TransformPoint(GetLocal()); }
            set { SetLocal(m_parent == null ? value : m_parent.InverseTransformPoint(value)); }
        }
        public Vector3 localScale { get { return m_scale; } set { m_scale = value; } }
        /// <summary>
        /// Composed axis by axis, while Unity's lossyScale also folds in parent rotations, so the
        /// two differ once a parent is rotated.
        /// </summary>
        public Vector3 lossyScale => m_parent == null ? m_scale : Vector3.Scale(m_parent.lossyScale, m_scale);
        /// <summary>
        /// World angles are the plain sum of each level's Euler angles, while Unity composes
        /// rotations as quaternions; the results agree only when every rotation is about one axis,
        /// such as z alone.
        /// </summary>
        internal Vector3 WorldEuler() => m_parent == null ? m_euler : m_parent.WorldEuler() + m_euler;
        public Vector3 localEulerAngles { get { return Mathf.Wrap(m_euler); } set { m_euler = value; } }
        public Vector3 eulerAngles { get { return Mathf.Wrap(WorldEuler()); } set { m_euler = value - (m_parent == null ? Vector3.zero : m_parent.WorldEuler()); } }
        public Quaternion localRotation { get { return Quaternion.Euler(m_euler); } set { m_euler = value.raw; } }
        public Quaternion rotation { get { return Quaternion.Euler(WorldEuler()); } set { eulerAngles = value.raw; } }

        public Vector3 TransformPoint(Vector3 p) => position + Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, d = p - position;
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }

        // Path of child names ("a/b"), inactive children too.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.m_children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public int GetSiblingIndex() => m_parent != null ? m_parent.m_children.IndexOf(this) : Engine.s_roots.IndexOf(gameObject);
        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place here, while Unity reorders it among the scene's root
            // objects.
            if (m_parent == null) return;
            var list = m_parent.m_children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        internal virtual void CopyFrom(Transform src) { m_local = src.m_local; m_euler = src.m_euler; m_scale = src.m_scale; }

        // Swaps this plain Transform for a RectTransform in place (as adding a RectTransform does in Unity).
        internal RectTransform ToRect()
        {
            var r = new RectTransform();
            r.m_gameObject = m_gameObject;
            r.m_parent = m_parent;
            r.m_children = m_children;
            r.CopyFrom(this);
            r.SetLocal(m_local);
            if (m_parent != null) m_parent.m_children[m_parent.m_children.IndexOf(this)] = r;
            foreach (var c in m_children) c.m_parent = r;
            m_gameObject.ReplaceTransform(r);
            Engine.s_live.Add(r);
            m_destroyed = true;
            return r;
        }
    }

    public class RectTransform : Transform
    {

        internal Vector2 m_anchorMin = new Vector2(0.5f, 0.5f), m_anchorMax = new Vector2(0.5f, 0.5f), m_pivot = new Vector2(0.5f, 0.5f);
        internal Vector2 m_anchoredPosition, m_sizeDelta = new Vector2(100, 100);

        public Vector2 anchorMin { get { return m_anchorMin; } set { m_anchorMin = value; } }
        public Vector2 anchorMax { get { return m_anchorMax; } set { m_anchorMax = value; } }
        public Vector2 pivot { get { return m_pivot; } set { m_pivot = value; } }
        public Vector2 anchoredPosition { get { return m_anchoredPosition; } set { m_anchoredPosition = value; } }
        public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }
        public Vector2 offsetMin
        {
            get { return m_anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot); }
            set { Vector2 d = value - offsetMin; m_sizeDelta -= d; m_anchoredPosition += Vector2.Scale(d, Vector2.one - m_pivot); }
        }
        public Vector2 offsetMax
        {
            get { return m_anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot); }
            set { Vector2 d = value - offsetMax; m_sizeDelta += d; m_anchoredPosition += Vector2.Scale(d, m_pivot); }
        }
        public Rect rect
        {
            get
            {
                Vector2 size = Vector2.Scale(ParentSize(), m_anchorMax - m_anchorMin) + m_sizeDelta;
                return new Rect(-Vector2.Scale(size, m_pivot), size);
            }
        }
        Vector2 ParentSize() { var p = m_parent as RectTransform; return p != null ? p.rect.size : Vector2.zero; }

        // The point in the parent's local space that anchoredPosition is measured from.
        Vector2 AnchorPoint()
        {
            var p = m_parent as RectTransform;
            if (p == null) return Vector2.zero;
            Rect pr = p.rect;
            Vector2 a = m_anchorMin + Vector2.Scale(m_anchorMax - m_anchorMin, m_pivot);
            return pr.position + Vector2.Scale(pr.size, a);
        }
        internal override Vector3 GetLocal() { Vector2 v = AnchorPoint() + m_anchoredPosition; return new Vector3(v.x, v.y, m_local.z); }
        internal override void SetLocal(Vector3 v) { m_anchoredPosition = (Vector2)v - AnchorPoint(); m_local.z = v.z; }

        internal override void CopyFrom(Transform src)
        {
            base.CopyFrom(src);
            var r = src as RectTransform;
            if (r == null) return;
            m_anchorMin = r.m_anchorMin; m_anchorMax = r.m_anchorMax; m_pivot = r.m_pivot;
            m_anchoredPosition = r.m_anchoredPosition; m_sizeDelta = r.m_sizeDelta;
        }
    }
}
