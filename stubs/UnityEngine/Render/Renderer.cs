// Stand-in for the Unity engine (Renderer, MeshRenderer, TrailRenderer, LineRenderer, MeshFilter, Mesh): written for this project's build,
// not Unity's code. Nothing is drawn or heard; state is kept as set. Renderer.bounds is the world box of the local box of
// what the object shows (a TextMesh's text, else the MeshFilter's mesh bounds, else a unit cube) through the transform;
// it is empty while the object is inactive in the hierarchy, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_RendererEnabled = true;
        Material[] m_Materials = new Material[0];

        public bool enabled { get { return m_RendererEnabled; } set { m_RendererEnabled = value; } }
        internal override bool IsEnabled { get { return m_RendererEnabled; } }
        public bool isVisible { get; internal set; } = true;

        // An empty slot on a TextMesh object shows the font's material, as the text does in Unity.
        public Material sharedMaterial
        {
            get
            {
                if (m_Materials.Length > 0 && m_Materials[0] != null) return m_Materials[0];
                var tm = GetComponent<TextMesh>();
                return tm != null && tm.font != null ? tm.font.material : null;
            }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
        // Unity: the first read makes a copy of the shared material that this renderer keeps and uses from then on.
        public Material material
        {
            get
            {
                var m = sharedMaterial;
                if (m == null) return null;
                if (m.m_Owner != this) { m = Instance(m); sharedMaterial = m; }
                return m;
            }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                    if (m_Materials[i] != null && m_Materials[i].m_Owner != this) m_Materials[i] = Instance(m_Materials[i]);
                return (Material[])m_Materials.Clone();
            }
            set { sharedMaterials = value; }
        }
        Material Instance(Material m) { return new Material(m) { name = m.name + " (Instance)", m_Owner = this }; }

        public Bounds bounds { get { return gameObject.activeInHierarchy ? WorldBounds() : new Bounds(); } }
        internal virtual Bounds WorldBounds()
        {
            Bounds local;
            var tm = GetComponent<TextMesh>();
            var mf = GetComponent<MeshFilter>();
            if (tm != null) local = tm.LocalBounds();
            else if (mf != null && mf.sharedMesh != null) local = mf.sharedMesh.bounds;
            else local = new Bounds(Vector3.zero, Vector3.one);
            return ToWorld(local, transform.localToWorldMatrix);
        }
        internal static Bounds ToWorld(Bounds local, Matrix4x4 m)
        {
            Vector3 c = m.MultiplyPoint3x4(local.center), e = local.extents;
            var ext = new Vector3(
                Math.Abs(m.m00) * e.x + Math.Abs(m.m01) * e.y + Math.Abs(m.m02) * e.z,
                Math.Abs(m.m10) * e.x + Math.Abs(m.m11) * e.y + Math.Abs(m.m12) * e.z,
                Math.Abs(m.m20) * e.x + Math.Abs(m.m21) * e.y + Math.Abs(m.m22) * e.z);
            return new Bounds(c, ext * 2f);
        }
    }

    public class MeshRenderer : Renderer { }
    public sealed class TrailRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_Positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };
        Color m_StartColor = Color.white, m_EndColor = Color.white;
        float m_StartWidth = 1f, m_EndWidth = 1f;
        public bool useWorldSpace = true;

        public void SetColors(Color start, Color end) { m_StartColor = start; m_EndColor = end; }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            m_Positions[index] = position;
        }

        internal override Bounds WorldBounds()
        {
            if (m_Positions.Length == 0) return new Bounds(transform.position, Vector3.zero);
            var m = transform.localToWorldMatrix;
            Func<Vector3, Vector3> world = p => useWorldSpace ? p : m.MultiplyPoint3x4(p);
            var b = new Bounds(world(m_Positions[0]), Vector3.zero);
            foreach (var p in m_Positions) b.Encapsulate(world(p));
            b.Expand(Math.Max(m_StartWidth, m_EndWidth));
            return b;
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        // Unity: the first read makes a copy of the shared mesh that this filter keeps; a mesh set here is the filter's own.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) m_Mesh = new Mesh { m_Owner = this };
                else if (m_Mesh.m_Owner != this) m_Mesh = m_Mesh.Copy(m_Mesh.name + " Instance", this);
                return m_Mesh;
            }
            set { m_Mesh = value; if (value != null) value.m_Owner = this; }
        }
    }

    // The arrays are copied in and out and never changed in place, so a copy made by Instantiate shares nothing that changes.
    public sealed class Mesh : Object
    {
        static readonly Vector3[] s_NoV3 = new Vector3[0];
        static readonly Vector2[] s_NoV2 = new Vector2[0];
        static readonly Color[] s_NoColor = new Color[0];
        Vector3[] m_Vertices = s_NoV3, m_Normals = s_NoV3;
        Vector2[] m_UV = s_NoV2, m_UV2 = s_NoV2;
        Color[] m_Colors = s_NoColor;
        int[][] m_SubMeshes = { new int[0] };
        Bounds m_Bounds;
        internal MeshFilter m_Owner;

        public Mesh() { }
        internal Mesh Copy(string newName, MeshFilter owner)
        {
            var c = (Mesh)CloneShallow();
            c.name = newName; c.m_Owner = owner;
            return c;
        }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value == null ? s_NoV3 : (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = value == null ? s_NoV3 : (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { m_UV = value == null ? s_NoV2 : (Vector2[])value.Clone(); } }
        public Vector2[] uv2 { get { return (Vector2[])m_UV2.Clone(); } set { m_UV2 = value == null ? s_NoV2 : (Vector2[])value.Clone(); } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = value == null ? s_NoColor : (Color[])value.Clone(); } }
        public int vertexCount { get { return m_Vertices.Length; } }
        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

        public int subMeshCount
        {
            get { return m_SubMeshes.Length; }
            set
            {
                var n = new int[Math.Max(1, value)][];
                for (int i = 0; i < n.Length; i++) n[i] = i < m_SubMeshes.Length ? m_SubMeshes[i] : new int[0];
                m_SubMeshes = n;
            }
        }
        // Assigning triangles recalculates the bounds, as in Unity.
        public int[] triangles
        {
            get { return m_SubMeshes.SelectMany(s => s).ToArray(); }
            set { m_SubMeshes = new[] { value == null ? new int[0] : (int[])value.Clone() }; RecalculateBounds(); }
        }
        public void SetTriangles(int[] triangles, int submesh)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Length) { Debug.LogError("Failed setting triangles. Submesh index is out of bounds."); return; }
            var n = (int[][])m_SubMeshes.Clone();
            n[submesh] = triangles == null ? new int[0] : (int[])triangles.Clone();
            m_SubMeshes = n;
            RecalculateBounds();
        }

        public void Clear()
        {
            m_Vertices = m_Normals = s_NoV3; m_UV = m_UV2 = s_NoV2; m_Colors = s_NoColor;
            m_SubMeshes = m_SubMeshes.Select(s => new int[0]).ToArray();
            m_Bounds = default(Bounds);
        }
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = default(Bounds); return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices) b.Encapsulate(v);
            m_Bounds = b;
        }
        // Per-vertex normals: the sum of the (area-weighted) normals of the triangles using the vertex, made unit length.
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            foreach (var tris in m_SubMeshes)
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    int a = tris[i], b = tris[i + 1], c = tris[i + 2];
                    if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
                    Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                    n[a] += face; n[b] += face; n[c] += face;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].sqrMagnitude > 0f ? n[i].normalized : Vector3.zero;
            m_Normals = n;
        }
        public void Optimize() { }
    }
}
