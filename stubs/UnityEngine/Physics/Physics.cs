// Stand-in for the Unity engine (Physics, RaycastHit, Collision, ContactPoint): written for this project's build, not Unity's code.
// One fixed step (Physics.Step): gather rigidbodies and colliders of active scene objects, integrate, find contacts
// (in sub-steps when something moves fast), solve them with sequential impulses, write the transforms back, then send
// the OnCollision*/OnTrigger* messages from the difference between this step's touching pairs and the last step's.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Answers ray and sphere queries by testing each live collider of the scene in turn, and runs
    /// the fixed step with the same friction, restitution, contact margin and sleep rule for every
    /// pair and body, where Unity reads these from physic materials and per-body settings.
    /// </summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        static readonly Vector3 s_DefaultGravity = new Vector3(0f, -9.81f, 0f);
        public static Vector3 gravity { get; set; } = s_DefaultGravity;

        const float kMargin = 0.01f;        // contacts are found this far apart (Unity's default contact offset)
        const float kTouch = 0.002f;        // closer than this the pair counts as touching for the messages
        const float kSlop = 0.001f;         // penetration left alone
        const float kPosFactor = 0.3f;      // share of the remaining penetration removed per sub-step
        const float kMaxDepenetration = 10f;
        /// <summary>
        /// These fixed values apply to every contact, and physic materials are never consulted.
        /// With restitution 0.3, any impact closing faster than 1 m/s bounces here, whereas Unity's
        /// default material has bounciness 0 and its default bounce threshold is 2.
        /// </summary>
        const float kRestitution = 0.3f, kBounceThreshold = 1f, kFriction = 0.6f;
        const int kVelIters = 10, kPosIters = 4, kMaxSubsteps = 40;
        /// <summary>
        /// A body sleeps here once its linear and angular speeds stay under these fixed limits for
        /// 0.5 s (EndBody). Unity instead compares the mass-normalized kinetic energy with
        /// Rigidbody.sleepThreshold.
        /// </summary>
        const float kSleepLin = 0.05f, kSleepAng = 0.1f, kSleepTime = 0.5f;

        static Physics() { Host.Resetting += () => { s_Pairs.Clear(); s_Cache.Clear(); gravity = s_DefaultGravity; }; }

        // ---------------------------------------------------------------- queries
        internal static bool Live(Collider c)
        {
            var go = c.m_GameObject;
            return !c.m_Destroyed && c.enabled && go != null && go.InScene && go.activeInHierarchy;
        }
        static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (var go in Engine.s_Objects)
                if (go.InScene && go.activeInHierarchy)
                    foreach (var c in go.m_Components) if (c is Collider col && !col.m_Destroyed && col.enabled) list.Add(col);
            return list;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool any = false;
            foreach (var h in RaycastAll(ray, maxDistance, layerMask))
                if (!any || h.distance < hitInfo.distance) { hitInfo = h; any = true; }
            return any;
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            if (ray.direction == Vector3.zero) return hits.ToArray();
            foreach (var c in LiveColliders())
            {
                if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
                Shape s = c.WorldShape();
                if (Geo.Ray(ref s, ray.origin, ray.direction, maxDistance, out float t)) hits.Add(new RaycastHit(c, ray.GetPoint(t), t));
            }
            // Hits are returned nearest first here, whereas Unity leaves the order of RaycastAll
            // results undefined.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var sphere = new Shape { kind = Shape.Sphere, c = position, r = radius };
            var list = new List<Collider>();
            foreach (var c in LiveColliders())
                if (((1 << c.gameObject.layer) & layerMask) != 0 && Geo.Overlap(sphere, c.WorldShape())) list.Add(c);
            return list.ToArray();
        }

        // Distance from p to the nearest collider of the body (AddExplosionForce).
        internal static float DistanceToBody(Rigidbody rb, Vector3 p, Vector3 com)
        {
            float best = float.MaxValue;
            foreach (var c in LiveColliders())
                if (!c.isTrigger && c.attachedRigidbody == rb) best = Math.Min(best, (c.WorldShape().ClosestPoint(p) - p).magnitude);
            return best == float.MaxValue ? (com - p).magnitude : best;
        }

        // ---------------------------------------------------------------- simulation state
        sealed class Body
        {
            internal Rigidbody rb;                 // null: the static world
            internal bool kinematic, awake, moving, everMoved, teleported;
            internal Vector3 pos, com, v, w, vp, wp, invI;
            internal Quaternion rot = Quaternion.identity;
            internal float invMass, minHalf = float.MaxValue, reach;
            internal Bounds sweep;
            internal Vector3 kinFromPos, kinToPos; internal Quaternion kinFromRot, kinToRot; internal bool kinMove;
            internal readonly List<Col> cols = new List<Col>();

            internal Vector3 WorldCom { get { return pos + rot * com; } }
            internal float InvMass { get { return awake ? invMass : 0f; } }
            internal Vector3 i0, i1, i2;           // rows of the world inverse inertia, set by UpdateInertia
            internal Vector3 InvIWorld(Vector3 x) { return awake ? new Vector3(Vector3.Dot(i0, x), Vector3.Dot(i1, x), Vector3.Dot(i2, x)) : Vector3.zero; }
            internal void UpdateInertia()
            {
                Vector3 c0 = rot * Vector3.right, c1 = rot * Vector3.up, c2 = rot * Vector3.forward;
                i0 = c0 * (invI.x * c0.x) + c1 * (invI.y * c1.x) + c2 * (invI.z * c2.x);
                i1 = c0 * (invI.x * c0.y) + c1 * (invI.y * c1.y) + c2 * (invI.z * c2.y);
                i2 = c0 * (invI.x * c0.z) + c1 * (invI.y * c1.z) + c2 * (invI.z * c2.z);
            }
            internal Vector3 VelAt(Vector3 r) { return v + Vector3.Cross(w, r); }
            internal Vector3 PseudoAt(Vector3 r) { return vp + Vector3.Cross(wp, r); }
            internal void Impulse(Vector3 P, Vector3 r) { if (!awake) return; v += P * invMass; w += InvIWorld(Vector3.Cross(r, P)); }
            internal void PseudoImpulse(Vector3 P, Vector3 r) { if (!awake) return; vp += P * invMass; wp += InvIWorld(Vector3.Cross(r, P)); }
            internal void Wake() { if (awake || kinematic || rb == null) return; awake = moving = everMoved = true; rb.WakeUp(); UpdateInertia(); }
        }
        sealed class Col
        {
            internal Collider c; internal Body b; internal Shape local, world; internal Bounds box; internal bool trigger;
        }
        sealed class Contact
        {
            internal Body a, b; internal long key;
            internal Vector3 p, n, ra, rb, t1, t2;
            internal float sep, kn, kt1, kt2, ln, lt1, lt2, lp, target;
        }
        sealed class Pair
        {
            internal Collider a, b; internal Rigidbody ra, rb; internal bool trigger, carried;
            internal ContactGeo[] points;
        }
        struct Cached { internal Vector3 p; internal float ln; internal Vector3 lt; }

        static Dictionary<long, Pair> s_Pairs = new Dictionary<long, Pair>();
        static readonly Dictionary<long, List<Cached>> s_Cache = new Dictionary<long, List<Cached>>();

        static long Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            if (x > y) { int t = x; x = y; y = t; }
            return ((long)x << 32) | (uint)y;
        }

        // ---------------------------------------------------------------- the step
        internal static void Step(float dt)
        {
            if (dt <= 0f) return;
            try { Simulate(dt); } catch (Exception e) { Debug.LogException(e); }
        }
        static void Simulate(float dt)
        {
            var world = new Body { rot = Quaternion.identity };
            var bodies = new List<Body>();
            var byRb = new Dictionary<Rigidbody, Body>();
            var colliders = new List<Collider>();
            foreach (var go in Engine.s_Objects.ToArray())
            {
                if (!go.InScene || !go.activeInHierarchy) continue;
                foreach (var comp in go.m_Components)
                {
                    if (comp.m_Destroyed) continue;
                    if (comp is Collider c && c.enabled) colliders.Add(c);
                    else if (comp is Rigidbody rb && !byRb.ContainsKey(rb)) { var b = new Body { rb = rb }; byRb[rb] = b; bodies.Add(b); }
                }
            }
            foreach (var b in bodies) BeginBody(b, dt);

            var cols = new List<Col>();
            var colOf = new Dictionary<Collider, Col>();
            foreach (var c in colliders)
            {
                var rb = c.attachedRigidbody;
                Body b = rb != null && byRb.TryGetValue(rb, out var rbBody) ? rbBody : world;
                var col = new Col { c = c, b = b, trigger = c.isTrigger };
                if (b == world) { col.world = col.local = c.WorldShape(); col.box = col.world.Aabb(); }
                else col.local = c.MakeShape(Matrix4x4.TRS(b.pos, b.rot, Vector3.one).inverse * c.transform.localToWorldMatrix);
                b.cols.Add(col); cols.Add(col); colOf[c] = col;
            }
            // Colliders of bodies first, the static world's last: pair loops stop when both sides are static.
            cols.Sort((x, y) => (x.b == world ? 1 : 0).CompareTo(y.b == world ? 1 : 0));
            foreach (var c in world.cols) c.box.Expand(2f * kMargin);
            foreach (var b in bodies) MassProperties(b, dt);

            // Sub-steps: a moving body travels at most half its smallest half-size per sub-step, when its path
            // over the step comes near anything else.
            foreach (var b in bodies)
            {
                b.sweep = new Bounds(b.pos, Vector3.zero); bool first = true;
                foreach (var c in b.cols)
                {
                    c.world = c.local.Moved(b.rot, b.pos); c.box = c.world.Aabb(); c.box.Expand(2f * kMargin);
                    if (first) { b.sweep = c.box; first = false; } else b.sweep.Encapsulate(c.box);
                }
                Vector3 move = b.kinMove ? b.kinToPos - b.kinFromPos : b.awake ? b.v * dt : Vector3.zero;
                var moved = b.sweep; moved.center += move; b.sweep.Encapsulate(moved);
                b.sweep.Expand(2f * b.w.magnitude * b.reach * dt);
            }
            float need = 1f;
            foreach (var b in bodies)
            {
                if (!(b.awake || b.kinMove)) continue;
                float steps = (b.v.magnitude + b.w.magnitude * b.reach) * dt / Math.Max(0.5f * b.minHalf, 1e-3f);
                if (steps <= need) continue;
                foreach (var c in cols)
                    if (c.b != b && !c.trigger && b.sweep.Intersects(c.b == world ? c.box : c.b.sweep)) { need = steps; break; }
            }
            int n = Math.Min(kMaxSubsteps, (int)Math.Ceiling(need));
            float h = dt / n;

            var found = new Dictionary<long, Pair>();
            var contacts = new List<Contact>();
            var geo = new List<ContactGeo>();
            for (int s = 0; s < n; s++)
            {
                foreach (var b in bodies)
                {
                    if (b.kinMove) { float f = (float)s / n; b.pos = Vector3.Lerp(b.kinFromPos, b.kinToPos, f); b.rot = Quaternion.Slerp(b.kinFromRot, b.kinToRot, f); }
                    if (b.awake) b.UpdateInertia();
                    foreach (var c in b.cols) { c.world = c.local.Moved(b.rot, b.pos); c.box = c.world.Aabb(); c.box.Expand(2f * kMargin); }
                }
                WakeTouched(cols);
                foreach (var b in bodies)
                {
                    if (!b.awake) continue;
                    if (b.rb.useGravity) b.v += gravity * h;
                    b.v *= Math.Max(0f, 1f - b.rb.drag * h);
                    b.w *= Math.Max(0f, 1f - b.rb.angularDrag * h);
                    float wm = b.w.magnitude, max = b.rb.maxAngularVelocity;
                    if (wm > max) b.w *= max / wm;
                }

                contacts.Clear();
                for (int i = 0; i < cols.Count; i++)
                    for (int j = i + 1; j < cols.Count; j++)
                    {
                        Col A = cols[i], B = cols[j];
                        Body ba = A.b, bb = B.b;
                        if (ba.rb == null) break;
                        if (ba == bb || !(ba.moving || bb.moving) || !A.box.Intersects(B.box)) continue;
                        bool trigger = A.trigger || B.trigger;
                        if (trigger)
                        {
                            if (!Geo.Overlap(A.world, B.world)) continue;
                            long k = Key(A.c, B.c);
                            if (!found.ContainsKey(k)) found[k] = new Pair { a = A.c, b = B.c, ra = ba.rb, rb = bb.rb, trigger = true };
                            continue;
                        }
                        if ((ba.rb == null || ba.kinematic) && (bb.rb == null || bb.kinematic)) continue;
                        geo.Clear();
                        Geo.Contacts(ref A.world, ref B.world, kMargin, geo);
                        if (geo.Count == 0) continue;
                        if (ba.awake || bb.awake)
                            foreach (var g in geo) contacts.Add(MakeContact(ba, bb, g, h, Key(A.c, B.c)));
                        // Touching: in contact, or closing the gap within this sub-step (what the solver then stops).
                        float closest = float.MaxValue;
                        foreach (var g in geo)
                        {
                            float vn = Vector3.Dot(bb.VelAt(g.point - bb.WorldCom) - ba.VelAt(g.point - ba.WorldCom), g.normal);
                            closest = Math.Min(closest, g.sep + Math.Min(vn, 0f) * h);
                        }
                        long key = Key(A.c, B.c);
                        if (closest <= kTouch && !found.ContainsKey(key))
                            found[key] = new Pair { a = A.c, b = B.c, ra = ba.rb, rb = bb.rb, points = geo.ToArray() };
                    }

                Solve(contacts, h);

                foreach (var b in bodies)
                {
                    if (b.awake)
                    {
                        Vector3 cw = b.WorldCom + (b.v + b.vp) * h;
                        Vector3 av = b.w + b.wp;
                        var q = b.rot;
                        var dq = new Quaternion(av.x, av.y, av.z, 0f) * q;
                        b.rot = Quaternion.Normalize(new Quaternion(q.x + 0.5f * h * dq.x, q.y + 0.5f * h * dq.y, q.z + 0.5f * h * dq.z, q.w + 0.5f * h * dq.w));
                        b.pos = cw - b.rot * b.com;
                        b.vp = b.wp = Vector3.zero;
                    }
                    else if (b.kinMove) { float f = (float)(s + 1) / n; b.pos = Vector3.Lerp(b.kinFromPos, b.kinToPos, f); b.rot = Quaternion.Slerp(b.kinFromRot, b.kinToRot, f); }
                }
            }

            foreach (var b in bodies) EndBody(b, dt);
            Messages(found, colOf);
        }

        static void BeginBody(Body b, float dt)
        {
            var rb = b.rb; var tr = rb.transform;
            b.pos = tr.position; b.rot = tr.rotation;
            b.teleported = rb.m_Synced && ((b.pos - rb.m_LastPos).sqrMagnitude > 1e-12f || Math.Abs(Quaternion.Dot(b.rot, rb.m_LastRot)) < 1f - 1e-6f);
            b.kinematic = rb.isKinematic;
            if (b.kinematic)
            {
                b.kinFromPos = b.pos; b.kinFromRot = b.rot;
                b.kinToPos = rb.m_HasMovePos ? rb.m_MovePos : b.pos;
                b.kinToRot = b.rot;
                b.kinMove = rb.m_HasMovePos;
                // Velocity seen by what it pushes: the planned move, or how far a script carried it since the last step.
                Vector3 from = b.kinMove ? b.kinFromPos : rb.m_Synced ? rb.m_LastPos : b.pos;
                Quaternion fromRot = b.kinMove ? b.kinFromRot : rb.m_Synced ? rb.m_LastRot : b.rot;
                b.v = ((b.kinMove ? b.kinToPos : b.pos) - from) / dt;
                b.w = AngularVelocity(fromRot, b.kinMove ? b.kinToRot : b.rot, dt);
                b.moving = b.everMoved = b.kinMove || b.teleported || !rb.m_Synced;
            }
            else
            {
                if (b.teleported) rb.WakeUp();
                if (rb.m_HasMovePos) { b.pos = rb.m_MovePos; b.teleported = true; }
                b.awake = b.moving = b.everMoved = !rb.m_Sleeping;
                b.v = rb.m_Velocity; b.w = rb.m_AngularVelocity;
            }
            rb.m_HasMovePos = false;
        }
        static Vector3 AngularVelocity(Quaternion from, Quaternion to, float dt)
        {
            Quaternion d = to * Quaternion.Inverse(from);
            if (d.w < 0f) d = new Quaternion(-d.x, -d.y, -d.z, -d.w);
            Vector3 axis = new Vector3(d.x, d.y, d.z); float s = axis.magnitude;
            if (s < 1e-7f) return Vector3.zero;
            return axis / s * (2f * MathF.Atan2(s, d.w) / dt);
        }

        static void MassProperties(Body b, float dt)
        {
            var rb = b.rb;
            bool anySolid = b.cols.Exists(c => !c.trigger);
            var box = new Bounds(); bool first = true; int used = 0; Shape only = default(Shape);
            foreach (var c in b.cols)
            {
                if (anySolid && c.trigger) continue;
                b.minHalf = Math.Min(b.minHalf, Math.Max(c.local.MinHalfSize, 1e-3f));
                var cb = c.local.Aabb();
                if (first) { box = cb; first = false; } else box.Encapsulate(cb);
                used++; only = c.local;
            }
            if (first) { box = new Bounds(Vector3.zero, Vector3.one); b.minHalf = 0.5f; }
            // Centre of mass and inertia come from the combined bounding box of the colliders, or
            // from a solid sphere when the only collider used is a sphere. Unity derives both from
            // the actual collider shapes. Example: a 1×2×1 box of mass 12 gets I = (5, 2, 5).
            Vector3 auto = used == 1 && only.kind == Shape.Sphere ? only.c : box.center;
            rb.m_AutoCom = auto;
            b.com = rb.CenterOfMassSet ? rb.centerOfMass : auto;
            b.reach = (box.extents + new Vector3(Math.Abs(box.center.x - b.com.x), Math.Abs(box.center.y - b.com.y), Math.Abs(box.center.z - b.com.z))).magnitude;
            float m = rb.mass;
            Vector3 I;
            if (used == 1 && only.kind == Shape.Sphere) I = Vector3.one * (0.4f * m * only.r * only.r);
            else
            {
                Vector3 sz = box.size;
                I = new Vector3(sz.y * sz.y + sz.z * sz.z, sz.x * sz.x + sz.z * sz.z, sz.x * sz.x + sz.y * sz.y) * (m / 12f);
            }
            b.invMass = b.kinematic ? 0f : 1f / m;
            b.invI = b.kinematic ? Vector3.zero : new Vector3(1f / Math.Max(I.x, 1e-9f), 1f / Math.Max(I.y, 1e-9f), 1f / Math.Max(I.z, 1e-9f));
            if (!b.kinematic)
            {
                // What scripts added since the last step.
                b.v += rb.m_LinDeltaV + rb.m_LinAccel * dt;
                if (!b.awake) b.w = Vector3.zero;
                if (!b.awake) b.v = Vector3.zero;
            }
            rb.m_LinDeltaV = rb.m_LinAccel = Vector3.zero;
        }

        // Sleeping bodies wake when something moving comes near them, and with them what they touch (the whole pile, as an island).
        static void WakeTouched(List<Col> cols)
        {
            var woken = new Queue<Body>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Col A = cols[i], B = cols[j];
                    Body ba = A.b, bb = B.b;
                    if (ba.rb == null) break;
                    if (ba == bb || A.trigger || B.trigger) continue;
                    bool aSleeps = Sleeps(ba), bSleeps = Sleeps(bb);
                    if (!(aSleeps && Stirring(bb)) && !(bSleeps && Stirring(ba))) continue;
                    if (!A.box.Intersects(B.box)) continue;
                    if (aSleeps) { ba.Wake(); woken.Enqueue(ba); }
                    if (bSleeps) { bb.Wake(); woken.Enqueue(bb); }
                }
            while (woken.Count > 0)
            {
                var x = woken.Dequeue();
                foreach (var A in x.cols)
                    if (!A.trigger)
                        foreach (var B in cols)
                            if (!B.trigger && Sleeps(B.b) && A.box.Intersects(B.box)) { B.b.Wake(); woken.Enqueue(B.b); }
            }
        }
        static bool Sleeps(Body b) { return b.rb != null && !b.kinematic && !b.awake; }
        static bool Stirring(Body b)
        {
            if (b.kinematic) return b.moving;
            return b.awake && (b.v.magnitude > kSleepLin || b.w.magnitude > kSleepAng || b.teleported);
        }

        static Contact MakeContact(Body a, Body b, ContactGeo g, float h, long key)
        {
            var c = new Contact { a = a, b = b, p = g.point, n = g.normal, sep = g.sep, key = key };
            c.ra = c.p - a.WorldCom; c.rb = c.p - b.WorldCom;
            c.kn = 1f / Math.Max(EffMass(c, c.n), 1e-12f);
            Vector3 dv = b.VelAt(c.rb) - a.VelAt(c.ra);
            float vn = Vector3.Dot(dv, c.n);
            c.target = c.sep > 0f ? -c.sep / h : 0f;
            if (vn < -kBounceThreshold && c.sep + vn * h < 0f) c.target = Math.Max(c.target, -kRestitution * vn);
            Vector3 vt = dv - c.n * vn;
            c.t1 = vt.sqrMagnitude > 1e-10f ? vt.normalized : Vector3.Cross(c.n, Math.Abs(c.n.x) < 0.9f ? Vector3.right : Vector3.up).normalized;
            c.t2 = Vector3.Cross(c.n, c.t1);
            c.kt1 = 1f / Math.Max(EffMass(c, c.t1), 1e-12f);
            c.kt2 = 1f / Math.Max(EffMass(c, c.t2), 1e-12f);
            return c;
        }
        static float EffMass(Contact c, Vector3 d)
        {
            return c.a.InvMass + c.b.InvMass
                + Vector3.Dot(d, Vector3.Cross(c.a.InvIWorld(Vector3.Cross(c.ra, d)), c.ra))
                + Vector3.Dot(d, Vector3.Cross(c.b.InvIWorld(Vector3.Cross(c.rb, d)), c.rb));
        }
        static void Apply(Contact c, Vector3 P) { c.a.Impulse(-P, c.ra); c.b.Impulse(P, c.rb); }

        static void Solve(List<Contact> contacts, float h)
        {
            // Warm start resting contacts from the last sub-step's impulses at about the same place.
            foreach (var c in contacts)
            {
                if (c.target > 0f || !s_Cache.TryGetValue(c.key, out var old)) continue;
                foreach (var o in old)
                    if ((o.p - c.p).sqrMagnitude < 4e-4f)
                    {
                        c.ln = o.ln * 0.9f; c.lt1 = Vector3.Dot(o.lt, c.t1) * 0.9f; c.lt2 = Vector3.Dot(o.lt, c.t2) * 0.9f;
                        Apply(c, c.n * c.ln + c.t1 * c.lt1 + c.t2 * c.lt2);
                        break;
                    }
            }
            for (int it = 0; it < kVelIters; it++)
                foreach (var c in contacts)
                {
                    Vector3 dv = c.b.VelAt(c.rb) - c.a.VelAt(c.ra);
                    float t1 = c.lt1 - c.kt1 * Vector3.Dot(dv, c.t1), t2 = c.lt2 - c.kt2 * Vector3.Dot(dv, c.t2);
                    float lim = kFriction * c.ln, mag = MathF.Sqrt(t1 * t1 + t2 * t2);
                    if (mag > lim) { t1 *= lim / mag; t2 *= lim / mag; }
                    Apply(c, c.t1 * (t1 - c.lt1) + c.t2 * (t2 - c.lt2));
                    c.lt1 = t1; c.lt2 = t2;

                    dv = c.b.VelAt(c.rb) - c.a.VelAt(c.ra);
                    float ln = Math.Max(c.ln + c.kn * (c.target - Vector3.Dot(dv, c.n)), 0f);
                    Apply(c, c.n * (ln - c.ln));
                    c.ln = ln;
                }
            // Push out of penetration with pseudo velocities that move the bodies but add no speed.
            for (int it = 0; it < kPosIters; it++)
                foreach (var c in contacts)
                {
                    if (c.sep >= -kSlop) continue;
                    float target = Math.Min(kPosFactor * (-c.sep - kSlop) / h, kMaxDepenetration);
                    float vn = Vector3.Dot(c.b.PseudoAt(c.rb) - c.a.PseudoAt(c.ra), c.n);
                    float lp = Math.Max(c.lp + c.kn * (target - vn), 0f);
                    Vector3 P = c.n * (lp - c.lp);
                    c.a.PseudoImpulse(-P, c.ra); c.b.PseudoImpulse(P, c.rb);
                    c.lp = lp;
                }
            s_Cache.Clear();
            foreach (var c in contacts)
            {
                if (!s_Cache.TryGetValue(c.key, out var list)) s_Cache[c.key] = list = new List<Cached>();
                list.Add(new Cached { p = c.p, ln = c.ln, lt = c.t1 * c.lt1 + c.t2 * c.lt2 });
            }
        }

        static void EndBody(Body b, float dt)
        {
            var rb = b.rb; var tr = rb.transform;
            if (b.awake)
            {
                tr.position = b.pos; tr.rotation = b.rot;
                rb.m_Velocity = b.v; rb.m_AngularVelocity = b.w;
                if (b.v.magnitude < kSleepLin && b.w.magnitude < kSleepAng && !b.teleported) rb.m_QuietTime += dt; else rb.m_QuietTime = 0f;
                if (rb.m_QuietTime >= kSleepTime) rb.Sleep();
            }
            else if (b.kinMove) { tr.position = b.kinToPos; tr.rotation = b.kinToRot; }
            rb.m_LastPos = tr.position; rb.m_LastRot = tr.rotation; rb.m_Synced = true;
        }

        // ---------------------------------------------------------------- messages
        static void Messages(Dictionary<long, Pair> found, Dictionary<Collider, Col> colOf)
        {
            var prev = s_Pairs;
            // Pairs whose bodies all rested this step stay in touch without being looked at (no Stay, as with sleeping bodies in Unity).
            foreach (var kv in prev)
            {
                if (found.ContainsKey(kv.Key)) continue;
                var p = kv.Value;
                if (colOf.TryGetValue(p.a, out var ca) && colOf.TryGetValue(p.b, out var cb) && !ca.b.everMoved && !cb.b.everMoved && p.trigger == (ca.trigger || cb.trigger))
                { p.carried = true; found[kv.Key] = p; }
            }
            s_Pairs = found;
            var sends = new List<Action>();
            foreach (var kv in found)
            {
                var p = kv.Value;
                bool had = prev.TryGetValue(kv.Key, out var old);
                if (!had) sends.Add(() => Send(p, p.trigger ? "OnTriggerEnter" : "OnCollisionEnter", false));
                else if (!p.carried) sends.Add(() => Send(p, p.trigger ? "OnTriggerStay" : "OnCollisionStay", false));
            }
            foreach (var kv in prev)
            {
                if (found.ContainsKey(kv.Key)) continue;
                var p = kv.Value;
                // What rested on the pair wakes up (its support may be gone).
                foreach (var r in new[] { p.ra, p.rb }) if (r != null && !r.m_Destroyed && !r.isKinematic) r.WakeUp();
                // A destroyed collider leaves silently; a disabled or deactivated one ends the contact.
                if (p.a.m_Destroyed || p.b.m_Destroyed || p.a.m_GameObject.m_Destroyed || p.b.m_GameObject.m_Destroyed) continue;
                sends.Add(() => Send(p, p.trigger ? "OnTriggerExit" : "OnCollisionExit", true));
            }
            foreach (var a in sends) a();
        }
        static void Send(Pair p, string message, bool exit)
        {
            SendSide(p, p.a, p.b, message, exit);
            SendSide(p, p.b, p.a, message, exit);
        }
        static void SendSide(Pair p, Collider self, Collider other, string message, bool exit)
        {
            if (self.m_Destroyed || self.m_GameObject == null) return;
            object arg = other;
            if (!p.trigger)
            {
                var points = new List<ContactPoint>();
                if (!exit && p.points != null)
                    foreach (var g in p.points) points.Add(new ContactPoint(g.point));
                arg = new Collision(other, points.ToArray());
            }
            var go = self.m_GameObject;
            if (go.InScene && go.activeInHierarchy) Engine.Send(go, message, arg);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.m_GameObject != go && rb.m_GameObject.InScene && rb.m_GameObject.activeInHierarchy) Engine.Send(rb.m_GameObject, message, arg);
        }
    }

    /// <summary>
    /// This stub carries only point, distance, rigidbody and transform. Unity's RaycastHit also has
    /// collider, normal, triangleIndex and texture coordinates, which do not exist here.
    /// </summary>
    public struct RaycastHit
    {
        Vector3 m_Point; float m_Distance; Collider m_Collider;
        internal RaycastHit(Collider collider, Vector3 point, float distance) { m_Collider = collider; m_Point = point; m_Distance = distance; }
        public Vector3 point { get { return m_Point; } }
        public float distance { get { return m_Distance; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
        // The rigidbody's transform when the collider belongs to one, as in Unity.
        public Transform transform { get { var rb = rigidbody; return rb != null ? rb.transform : m_Collider != null ? m_Collider.transform : null; } }
    }

    /// <summary>
    /// This stub only stores the point. Unity's ContactPoint also gives normal, separation,
    /// impulse, thisCollider and otherCollider.
    /// </summary>
    public struct ContactPoint
    {
        Vector3 m_Point;
        internal ContactPoint(Vector3 point)
        { m_Point = point; }
        public Vector3 point { get { return m_Point; } }
    }

    // What a collision message carries about the other side.
    public class Collision
    {
        /// <summary>
        /// This stub has only collider, rigidbody, gameObject and contacts. Unity's Collision also
        /// offers relativeVelocity, impulse, transform, contactCount and GetContact, which are
        /// absent here.
        /// </summary>
        readonly Collider m_Collider; readonly Rigidbody m_Rigidbody; readonly ContactPoint[] m_Contacts;
        internal Collision(Collider other, ContactPoint[] contacts)
        { m_Collider = other; m_Rigidbody = other.attachedRigidbody; m_Contacts = contacts; }
        public Collider collider { get { return m_Collider; } }
        public Rigidbody rigidbody { get { return m_Rigidbody; } }
        public GameObject gameObject { get { return m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider != null ? m_Collider.gameObject : null; } }
        public ContactPoint[] contacts { get { return m_Contacts; } }
    }
}
