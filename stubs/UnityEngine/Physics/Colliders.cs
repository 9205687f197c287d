// Stand-in for the Unity engine (Collider, BoxCollider, SphereCollider, CapsuleCollider, MeshCollider): written for this project's build, not Unity's code.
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
            if (!Geo.Ray(ref s, ray.origin, ray.direction, maxDistance, out float t, out Vector3 n)) return false;
            hitInfo = new RaycastHit(this, ray.GetPoint(t), n, t);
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
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        internal override Shape MakeShape(Matrix4x4 m) { return Shape.MakeSphere(m, m_Center, m_Radius); }
    }

    public class CapsuleCollider : Collider
    {
        Vector3 m_Center = Vector3.zero;
        float m_Radius = 0.5f, m_Height = 2f;
        int m_Direction = 1;
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }
        // 0 = X, 1 = Y, 2 = Z axis.
        public int direction { get { return m_Direction; } set { m_Direction = value; } }
        internal override Shape MakeShape(Matrix4x4 m) { return Shape.MakeCapsule(m, m_Center, m_Radius, m_Height, m_Direction); }
    }

    // Treated as a box: its own center/size when a size is set, else the box of its mesh (sharedMesh or the MeshFilter's),
    // else the renderer's box brought back to local space.
    public class MeshCollider : Collider
    {
        Vector3 m_Center = Vector3.zero, m_Size = Vector3.zero;
        public Mesh sharedMesh;
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
        internal override Shape MakeShape(Matrix4x4 m)
        {
            if (m_Size != Vector3.zero) return Shape.MakeBox(m, m_Center, m_Size);
            var mesh = sharedMesh;
            if (mesh == null) { var mf = GetComponent<MeshFilter>(); if (mf != null) mesh = mf.sharedMesh; }
            if (mesh != null) return Shape.MakeBox(m, mesh.bounds.center, mesh.bounds.size);
            var r = GetComponent<Renderer>();
            if (r == null) return Shape.MakeBox(m, Vector3.zero, Vector3.one);
            Bounds wb = r.bounds;
            Matrix4x4 w2l = transform.worldToLocalMatrix;
            var lb = new Bounds(w2l.MultiplyPoint3x4(wb.center), Vector3.zero);
            Vector3 ex = wb.extents;
            for (int i = 0; i < 8; i++)
                lb.Encapsulate(w2l.MultiplyPoint3x4(wb.center + new Vector3((i & 1) != 0 ? ex.x : -ex.x, (i & 2) != 0 ? ex.y : -ex.y, (i & 4) != 0 ? ex.z : -ex.z)));
            return Shape.MakeBox(m, lb.center, lb.size);
        }
    }
}
