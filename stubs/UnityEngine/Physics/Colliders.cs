// Stand-in for the Unity engine (Collider, BoxCollider, SphereCollider): written for this project's build, not Unity's code.
namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_ColliderEnabled = true;
        bool m_IsTrigger;

        public bool enabled { get { return m_ColliderEnabled; } set { m_ColliderEnabled = value; } }
        internal override bool IsEnabled { get { return m_ColliderEnabled; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        // The Rigidbody on this object or the nearest parent that has one.
        public Rigidbody attachedRigidbody
        {
            get
            {
                if (m_GameObject == null) return null;
                for (var t = transform; t != null; t = t.parent)
                    foreach (var c in t.gameObject.m_Components) if (c is Rigidbody rb && !rb.m_Destroyed) return rb;
                return null;
            }
        }
        // World-space box around the collider.
        public Bounds bounds { get { return WorldShape().Aabb(); } }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (!Physics.Live(this)) return false;
            Shape s = WorldShape();
            if (!Geo.Ray(ref s, ray.origin, ray.direction, maxDistance, out float t)) return false;
            hitInfo = new RaycastHit(this, ray.GetPoint(t), t);
            return true;
        }

        // The shape in the collider's local space placed by m (local-to-frame, scale included).
        internal virtual Shape MakeShape(Matrix4x4 m) { return Shape.MakeBox(m, Vector3.zero, Vector3.one); }
        internal Shape WorldShape() { return MakeShape(transform.localToWorldMatrix); }
    }

    public class BoxCollider : Collider
    {
        Vector3 m_Center = Vector3.zero, m_Size = Vector3.one;
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
        internal override Shape MakeShape(Matrix4x4 m) { return Shape.MakeBox(m, m_Center, m_Size); }
    }

    public class SphereCollider : Collider
    {
        Vector3 m_Center = Vector3.zero;
        float m_Radius = 0.5f;
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        internal override Shape MakeShape(Matrix4x4 m) { return Shape.MakeSphere(m, m_Center, m_Radius); }
    }
}
