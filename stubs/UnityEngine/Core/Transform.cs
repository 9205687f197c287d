// Stand-in for the Unity engine (UnityEngine.Transform): written for this project's build, not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        /// <summary>
        /// This stub's localEulerAngles is read-only, unlike Unity, where it can also be set.
        /// </summary>
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } }

        // Like Unity, a new parent keeps the world position, rotation and scale.
        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
                if (m_Parent != null) m_Parent.m_Children.Remove(this);
                m_Parent = value;
                if (value != null) value.m_Children.Add(this);
                position = pos; rotation = rot;
                Vector3 ps = value == null ? Vector3.one : value.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
        }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        /// <summary>
        /// This stub's lossyScale is internal, unlike Unity, where any caller can read it.
        /// </summary>
        internal Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
                return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        // Moves in the object's own axes.
        public void Translate(Vector3 translation) { position += rotation * translation; }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        public int childCount { get { return m_Children.Count; } }
        public int GetChildCount() { return m_Children.Count; }
        /// <summary>
        /// A bad index throws the list's ArgumentOutOfRangeException in this stub, unlike Unity,
        /// which throws its own UnityException.
        /// </summary>
        public Transform GetChild(int index) { return m_Children[index]; }
        internal Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (var part in name.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.m_Children) if (c.name == part && !c.m_Destroyed) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (var c in new List<Transform>(m_Children))
                foreach (var d in c.SelfAndDescendants()) yield return d;
        }
    }
}
