// Stand-in for the Unity engine (Camera, CameraClearFlags, RenderingPath): written for this project's build, not Unity's code.
// No image is drawn; the camera's projection serves the screen/world conversions, the visibility messages
// (OnBecameVisible / OnBecameInvisible) and Render() into a RenderTexture (filled with the background colour).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Color = 2, Depth = 3, Nothing = 4 }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }

    public class Camera : Behaviour
    {
        float m_Fov = 60f, m_Near = 0.3f, m_Far = 1000f, m_OrthoSize = 5f, m_Aspect = -1f, m_Depth;
        bool m_Ortho;
        Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
        public int cullingMask = -1;
        public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
        public RenderTexture targetTexture;

        public float fieldOfView { get { return m_Fov; } set { m_Fov = value; } }
        public float near { get { return m_Near; } }
        public float far { get { return m_Far; } }
        public bool orthographic { get { return m_Ortho; } set { m_Ortho = value; } }
        public float orthographicSize { get { return m_OrthoSize; } set { m_OrthoSize = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        // Width over height of the viewport unless a script sets it.
        public float aspect
        {
            get { if (m_Aspect > 0f) return m_Aspect; Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; }
            set { m_Aspect = value; }
        }
        public void ResetAspect() { m_Aspect = -1f; }
        public Rect pixelRect
        {
            get { float w = TargetWidth, h = TargetHeight; return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h); }
        }
        float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (var go in Engine.s_Objects)
                    if (go.InScene && go.CompareTag("MainCamera") && go.activeInHierarchy)
                        foreach (var c in go.m_Components) if (c is Camera cam && !cam.m_Destroyed && cam.enabled) return cam;
                return null;
            }
        }
        public static Camera current { get; private set; }
        public static Camera[] allCameras
        {
            get
            {
                var list = new List<Camera>();
                foreach (var go in Engine.s_Objects)
                    if (go.InScene && go.activeInHierarchy)
                        foreach (var c in go.m_Components) if (c is Camera cam && !cam.m_Destroyed && cam.enabled) list.Add(cam);
                list.Sort((a, b) => a.depth.CompareTo(b.depth));
                return list.ToArray();
            }
        }

        // World to camera space: Unity's camera looks along its +Z while camera space (OpenGL style) looks along -Z.
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Matrix4x4 flip = Matrix4x4.identity; flip.m22 = -1f;
                return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
            }
        }
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (!m_Ortho) return Matrix4x4.Perspective(m_Fov, aspect, m_Near, m_Far);
                float hw = m_OrthoSize * aspect;
                return Matrix4x4.Ortho(-hw, hw, -m_OrthoSize, m_OrthoSize, m_Near, m_Far);
            }
        }

        // Viewport: (0,0) bottom-left to (1,1) top-right of the camera's rect; z is the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = worldToCameraMatrix.MultiplyPoint3x4(position);
            float dist = -v.z;
            Vector4 clip = projectionMatrix * new Vector4(v.x, v.y, v.z, 1f);
            float w = Math.Abs(clip.w) < 1e-12f ? 1e-12f : clip.w;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, dist);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float x = position.x * 2f - 1f, y = position.y * 2f - 1f, d = position.z;
            Vector3 local;
            if (m_Ortho) local = new Vector3(x * m_OrthoSize * aspect, y * m_OrthoSize, d);
            else { float t = MathF.Tan(m_Fov * 0.5f * Mathf.Deg2Rad); local = new Vector3(x * t * aspect * d, y * t * d, d); }
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.width != 0f ? (position.x - p.x) / p.width : 0f, p.height != 0f ? (position.y - p.y) / p.height : 0f, position.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }
        // From the near plane through the point.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 start = ViewportToWorldPoint(new Vector3(position.x, position.y, m_Near));
            if (m_Ortho) return new Ray(start, transform.forward);
            return new Ray(start, start - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        // Nothing is drawn; a target texture gets the clear colour.
        public void Render()
        {
            var before = current; current = this;
            try
            {
                var rt = targetTexture;
                // With Skybox the target texture also gets backgroundColor here, whereas Unity
                // would draw the skybox; Depth and Nothing leave the pixels as they are.
                if (rt != null && (clearFlags == CameraClearFlags.SolidColor || clearFlags == CameraClearFlags.Skybox))
                {
                    rt.Create();
                    for (int i = 0; i < rt.pixels.Length; i++) rt.pixels[i] = backgroundColor;
                }
            }
            finally { current = before; }
        }

        // ---- visibility: once a frame, from whichever enabled camera the engine updates first.
        static int s_VisFrame = -1;
        static readonly Dictionary<Renderer, bool> s_Visible = new Dictionary<Renderer, bool>();
        static Camera() { Host.Resetting += () => { s_Visible.Clear(); s_VisFrame = -1; }; }

        internal override void EngineUpdate(float dt)
        {
            if (s_VisFrame == Time.frameCount) return;
            s_VisFrame = Time.frameCount;
            UpdateVisibility();
        }

        internal static void UpdateVisibility()
        {
            var cams = allCameras;
            var planes = new List<Vector4[]>();
            foreach (var c in cams) planes.Add(c.FrustumPlanes());
            var seen = new HashSet<Renderer>();
            var sends = new List<KeyValuePair<GameObject, string>>();
            foreach (var go in Engine.s_Objects.ToArray())
            {
                if (!go.InScene || !go.activeInHierarchy) continue;
                foreach (var comp in go.m_Components)
                {
                    if (!(comp is Renderer r) || r.m_Destroyed || !r.enabled) continue;
                    seen.Add(r);
                    Bounds b = r.bounds;
                    bool vis = false;
                    // A renderer counts as visible only when its bounds touch a game camera's
                    // frustum and its layer is in that camera's culling mask; in Unity, a renderer
                    // needed for shadows also counts, and in the editor so does the Scene view
                    // camera.
                    for (int i = 0; i < cams.Length && !vis; i++)
                        vis = (cams[i].cullingMask & (1 << go.layer)) != 0 && Inside(planes[i], b);
                    bool had = s_Visible.TryGetValue(r, out bool was);
                    s_Visible[r] = vis;
                    r.isVisible = vis;
                    if (vis && !(had && was)) sends.Add(new KeyValuePair<GameObject, string>(go, "OnBecameVisible"));
                    else if (!vis && had && was) sends.Add(new KeyValuePair<GameObject, string>(go, "OnBecameInvisible"));
                }
            }
            // Renderers switched off or deactivated are no longer seen.
            foreach (var r in new List<Renderer>(s_Visible.Keys))
            {
                if (seen.Contains(r)) continue;
                bool was = s_Visible[r];
                s_Visible.Remove(r);
                if (was && !r.m_Destroyed && r.m_GameObject != null && !r.m_GameObject.m_Destroyed)
                {
                    s_Visible[r] = false;
                    if (r.m_GameObject.activeInHierarchy) sends.Add(new KeyValuePair<GameObject, string>(r.m_GameObject, "OnBecameInvisible"));
                }
            }
            foreach (var s in sends) if (s.Key.InScene && s.Key.activeInHierarchy) Engine.Send(s.Key, s.Value, null);
        }

        // Clip planes (a,b,c,d: inside where a*x+b*y+c*z+d >= 0) from projection * view.
        Vector4[] FrustumPlanes()
        {
            Matrix4x4 m = projectionMatrix * worldToCameraMatrix;
            Vector4 r0 = m.GetRow(0), r1 = m.GetRow(1), r2 = m.GetRow(2), r3 = m.GetRow(3);
            return new[] { r3 + r0, r3 - r0, r3 + r1, r3 - r1, r3 + r2, r3 - r2 };
        }
        static bool Inside(Vector4[] planes, Bounds b)
        {
            Vector3 c = b.center, e = b.extents;
            foreach (var p in planes)
            {
                float dist = p.x * c.x + p.y * c.y + p.z * c.z + p.w;
                float reach = Math.Abs(p.x) * e.x + Math.Abs(p.y) * e.y + Math.Abs(p.z) * e.z;
                if (dist + reach < 0f) return false;
            }
            return true;
        }
    }
}
