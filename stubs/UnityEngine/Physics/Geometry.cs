// Stand-in for the Unity engine (collision shapes, contact generation and ray tests behind Physics): written for this project's build, not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A collider's shape placed in some frame: a sphere or an oriented box.
    internal struct Shape
    {
        /// <summary>
        /// Only spheres and oriented boxes are modelled; Unity also has capsule and mesh colliders,
        /// which have no shape here.
        /// </summary>
        internal const int Sphere = 0, Box = 1;
        internal int kind;
        internal Vector3 c, ax, ay, az, e;
        internal float r;

        internal Vector3 Axis(int i) { return i == 0 ? ax : i == 1 ? ay : az; }
        internal float Ext(int i) { return i == 0 ? e.x : i == 1 ? e.y : e.z; }
        internal float MinHalfSize { get { return kind == Box ? Math.Min(e.x, Math.Min(e.y, e.z)) : r; } }

        // Box from a local center/size placed by matrix m (which may carry scale).
        internal static Shape MakeBox(Matrix4x4 m, Vector3 center, Vector3 size)
        {
            Vector3 x = m.MultiplyVector(Vector3.right), y = m.MultiplyVector(Vector3.up), z = m.MultiplyVector(Vector3.forward);
            var s = new Shape { kind = Box, c = m.MultiplyPoint3x4(center) };
            s.e = new Vector3(Math.Abs(size.x) * x.magnitude, Math.Abs(size.y) * y.magnitude, Math.Abs(size.z) * z.magnitude) * 0.5f;
            s.ax = Unit(x, Vector3.right); s.ay = Unit(y, Vector3.up); s.az = Unit(Vector3.Cross(s.ax, s.ay), Vector3.forward);
            s.ay = Vector3.Cross(s.az, s.ax);
            return s;
        }
        internal static Shape MakeSphere(Matrix4x4 m, Vector3 center, float radius)
        {
            float sc = Math.Max(m.MultiplyVector(Vector3.right).magnitude, Math.Max(m.MultiplyVector(Vector3.up).magnitude, m.MultiplyVector(Vector3.forward).magnitude));
            return new Shape { kind = Sphere, c = m.MultiplyPoint3x4(center), r = Math.Abs(radius) * sc };
        }
        static Vector3 Unit(Vector3 v, Vector3 fallback) { float l = v.magnitude; return l > 1e-12f ? v / l : fallback; }

        internal Shape Moved(Quaternion q, Vector3 p)
        {
            var s = this;
            s.c = q * c + p; s.ax = q * ax; s.ay = q * ay; s.az = q * az;
            return s;
        }

        internal Bounds Aabb()
        {
            if (kind == Sphere) return new Bounds(c, Vector3.one * (2f * r));
            Vector3 h = Abs(ax) * e.x + Abs(ay) * e.y + Abs(az) * e.z;
            return new Bounds(c, h * 2f);
        }
        static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }

        internal Vector3 ClosestPoint(Vector3 p)
        {
            if (kind == Sphere) { Vector3 d = p - c; float l = d.magnitude; return l <= r ? p : c + d * (r / l); }
            Vector3 o = p - c, res = c;
            for (int i = 0; i < 3; i++) { Vector3 a = Axis(i); float ex = Ext(i); res += a * Mathf.Clamp(Vector3.Dot(o, a), -ex, ex); }
            return res;
        }
    }

    internal struct ContactGeo { internal Vector3 point, normal; internal float sep; }

    internal static class Geo
    {
        // Closest points between segments p1-q1 and p2-q2.
        static void SegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = d1.sqrMagnitude, e = d2.sqrMagnitude, f = Vector3.Dot(d2, r), s, t;
            if (a < 1e-12f && e < 1e-12f) { c1 = p1; c2 = p2; return; }
            if (a < 1e-12f) { s = 0f; t = Mathf.Clamp01(f / e); }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e < 1e-12f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                else
                {
                    float b = Vector3.Dot(d1, d2), den = a * e - b * b;
                    s = den > 1e-12f ? Mathf.Clamp01((b * f - c * e) / den) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); } else if (t > 1f) { t = 1f; s = Mathf.Clamp01((b - c) / a); }
                }
            }
            c1 = p1 + d1 * s; c2 = p2 + d2 * t;
        }

        // Contacts between a and b with separation up to margin; normals point from a to b.
        internal static void Contacts(ref Shape a, ref Shape b, float margin, List<ContactGeo> outList)
        {
            int start = outList.Count;
            if (a.kind > b.kind) { Contacts(ref b, ref a, margin, outList); Flip(outList, start); return; }
            if (a.kind == Shape.Sphere && b.kind == Shape.Sphere) SphereSphere(a.c, a.r, b.c, b.r, margin, outList);
            else if (a.kind == Shape.Sphere && b.kind == Shape.Box) { SphereBox(a.c, a.r, ref b, margin, outList); Flip(outList, start); }
            else if (a.kind == Shape.Box && b.kind == Shape.Box) BoxBox(ref a, ref b, margin, outList);
        }
        static void Flip(List<ContactGeo> list, int start)
        {
            for (int i = start; i < list.Count; i++) { var c = list[i]; c.normal = -c.normal; list[i] = c; }
        }

        static void SphereSphere(Vector3 ca, float ra, Vector3 cb, float rb, float margin, List<ContactGeo> list)
        {
            Vector3 d = cb - ca; float l = d.magnitude, sep = l - ra - rb;
            if (sep > margin) return;
            Vector3 n = l > 1e-9f ? d / l : Vector3.up;
            list.Add(new ContactGeo { normal = n, sep = sep, point = ca + n * (ra + sep * 0.5f) });
        }

        // Normal from box to sphere.
        static void SphereBox(Vector3 sc, float sr, ref Shape box, float margin, List<ContactGeo> list)
        {
            Vector3 o = sc - box.c;
            float lx = Vector3.Dot(o, box.ax), ly = Vector3.Dot(o, box.ay), lz = Vector3.Dot(o, box.az);
            float qx = Mathf.Clamp(lx, -box.e.x, box.e.x), qy = Mathf.Clamp(ly, -box.e.y, box.e.y), qz = Mathf.Clamp(lz, -box.e.z, box.e.z);
            Vector3 q = box.c + box.ax * qx + box.ay * qy + box.az * qz;
            Vector3 d = sc - q; float l = d.magnitude;
            if (l > 1e-7f)
            {
                float sep = l - sr;
                if (sep > margin) return;
                Vector3 n = d / l;
                list.Add(new ContactGeo { normal = n, sep = sep, point = q + n * (sep * 0.5f) });
                return;
            }
            // Center inside the box: push out through the nearest face.
            float best = float.MaxValue; Vector3 bn = Vector3.up; float depth = 0f;
            for (int i = 0; i < 3; i++)
            {
                float lc = i == 0 ? lx : i == 1 ? ly : lz, ex = box.Ext(i), dist = ex - Math.Abs(lc);
                if (dist < best) { best = dist; depth = dist; bn = box.Axis(i) * (lc >= 0f ? 1f : -1f); }
            }
            float s2 = -depth - sr;
            list.Add(new ContactGeo { normal = bn, sep = s2, point = sc + bn * (depth - (depth + sr) * 0.5f) });
        }

        // Normal from box a to box b. SAT on the 15 axes; face contacts by clipping the incident face, edge contacts by closest points.
        static void BoxBox(ref Shape a, ref Shape b, float margin, List<ContactGeo> list)
        {
            Vector3 d = b.c - a.c;
            float bestSep = float.MinValue; int bestKind = -1, bi = 0, bj = 0; Vector3 bestAxis = Vector3.up;
            for (int k = 0; k < 15; k++)
            {
                Vector3 L; int i = 0, j = 0;
                if (k < 3) L = a.Axis(k);
                else if (k < 6) L = b.Axis(k - 3);
                else
                {
                    i = (k - 6) / 3; j = (k - 6) % 3;
                    L = Vector3.Cross(a.Axis(i), b.Axis(j));
                    float len = L.magnitude;
                    if (len < 1e-4f) continue;
                    L /= len;
                }
                float ra = a.e.x * Math.Abs(Vector3.Dot(a.ax, L)) + a.e.y * Math.Abs(Vector3.Dot(a.ay, L)) + a.e.z * Math.Abs(Vector3.Dot(a.az, L));
                float rb = b.e.x * Math.Abs(Vector3.Dot(b.ax, L)) + b.e.y * Math.Abs(Vector3.Dot(b.ay, L)) + b.e.z * Math.Abs(Vector3.Dot(b.az, L));
                float dl = Vector3.Dot(d, L), sep = Math.Abs(dl) - ra - rb;
                if (sep > margin) return;
                // Prefer face axes: an edge axis must be clearly better.
                bool better = k < 6 ? sep > bestSep : sep > bestSep + 0.05f * Math.Abs(bestSep) + 1e-4f;
                if (better) { bestSep = sep; bestKind = k < 3 ? 0 : k < 6 ? 1 : 2; bestAxis = dl < 0f ? -L : L; bi = k < 3 ? k : k < 6 ? k - 3 : i; bj = j; }
            }
            Vector3 n = bestAxis;
            if (bestKind == 2)
            {
                Vector3 pa = a.c, pb = b.c;
                for (int k = 0; k < 3; k++)
                {
                    if (k != bi) pa += a.Axis(k) * (a.Ext(k) * (Vector3.Dot(a.Axis(k), n) > 0f ? 1f : -1f));
                    if (k != bj) pb += b.Axis(k) * (b.Ext(k) * (Vector3.Dot(b.Axis(k), n) > 0f ? -1f : 1f));
                }
                Vector3 ua = a.Axis(bi) * a.Ext(bi), ub = b.Axis(bj) * b.Ext(bj);
                SegmentSegment(pa - ua, pa + ua, pb - ub, pb + ub, out Vector3 ca, out Vector3 cb);
                list.Add(new ContactGeo { normal = n, sep = bestSep, point = (ca + cb) * 0.5f });
                return;
            }
            // Reference box owns the face; incident box's most opposed face is clipped against the reference face's sides.
            bool refIsA = bestKind == 0;
            Shape rf = refIsA ? a : b, inc = refIsA ? b : a;
            Vector3 nRef = refIsA ? n : -n;
            int rk = bi;
            Vector3 faceC = rf.c + nRef * rf.Ext(rk);
            int ij = 0; float most = -1f;
            for (int k = 0; k < 3; k++) { float dd = Math.Abs(Vector3.Dot(inc.Axis(k), nRef)); if (dd > most) { most = dd; ij = k; } }
            Vector3 incN = inc.Axis(ij) * (Vector3.Dot(inc.Axis(ij), nRef) > 0f ? -1f : 1f);
            Vector3 ic = inc.c + incN * inc.Ext(ij);
            int u1 = (ij + 1) % 3, u2 = (ij + 2) % 3;
            Vector3 e1 = inc.Axis(u1) * inc.Ext(u1), e2 = inc.Axis(u2) * inc.Ext(u2);
            Vector3[] poly = s_PolyA, tmp = s_PolyB;
            poly[0] = ic + e1 + e2; poly[1] = ic - e1 + e2; poly[2] = ic - e1 - e2; poly[3] = ic + e1 - e2;
            int count = 4;
            for (int k = 0; k < 3 && count > 0; k++)
            {
                if (k == rk) continue;
                Vector3 ax = rf.Axis(k); float off = Vector3.Dot(rf.c, ax), ex = rf.Ext(k);
                count = Clip(poly, count, tmp, ax, off + ex);
                count = Clip(tmp, count, poly, -ax, -off + ex);
            }
            for (int i = 0; i < count; i++)
            {
                Vector3 p = poly[i];
                float sep = Vector3.Dot(p - faceC, nRef);
                if (sep > margin) continue;
                list.Add(new ContactGeo { normal = n, sep = sep, point = p - nRef * (sep * 0.5f) });
            }
            if (count == 0) list.Add(new ContactGeo { normal = n, sep = bestSep, point = (a.ClosestPoint(b.c) + b.ClosestPoint(a.c)) * 0.5f });
        }
        static readonly Vector3[] s_PolyA = new Vector3[16], s_PolyB = new Vector3[16];
        // Keeps the part of the polygon with dot(p, n) <= off.
        static int Clip(Vector3[] poly, int count, Vector3[] res, Vector3 n, float off)
        {
            int m = 0;
            for (int i = 0; i < count; i++)
            {
                Vector3 p = poly[i], q = poly[(i + 1) % count];
                float dp = Vector3.Dot(p, n) - off, dq = Vector3.Dot(q, n) - off;
                if (dp <= 0f) res[m++] = p;
                if ((dp < 0f && dq > 0f) || (dp > 0f && dq < 0f)) res[m++] = p + (q - p) * (dp / (dp - dq));
            }
            return m;
        }

        internal static bool Overlap(Shape a, Shape b)
        {
            var tmp = new List<ContactGeo>();
            Contacts(ref a, ref b, 0f, tmp);
            foreach (var c in tmp) if (c.sep <= 0f) return true;
            return false;
        }

        // First hit along the ray (direction normalized) within maxDistance; a ray that starts inside hits nothing, as in Unity.
        internal static bool Ray(ref Shape s, Vector3 o, Vector3 dir, float maxDistance, out float t)
        {
            t = 0f;
            if (s.kind == Shape.Sphere) return RaySphere(s.c, s.r, o, dir, maxDistance, out t);
            Vector3 lo = o - s.c;
            float tmin = float.MinValue, tmax = float.MaxValue; int enter = -1;
            for (int i = 0; i < 3; i++)
            {
                Vector3 a = s.Axis(i); float ex = s.Ext(i), po = Vector3.Dot(lo, a), pd = Vector3.Dot(dir, a);
                if (Math.Abs(pd) < 1e-9f) { if (po < -ex || po > ex) return false; continue; }
                float t1 = (-ex - po) / pd, t2 = (ex - po) / pd;
                if (t1 > t2) { float tt = t1; t1 = t2; t2 = tt; }
                if (t1 > tmin) { tmin = t1; enter = i; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (enter < 0 || tmin < 0f || tmin > maxDistance) return false;
            t = tmin;
            return true;
        }
        static bool RaySphere(Vector3 c, float r, Vector3 o, Vector3 dir, float maxDistance, out float t)
        {
            t = 0f;
            Vector3 m = o - c; float b = Vector3.Dot(m, dir), cc = m.sqrMagnitude - r * r;
            if (cc <= 0f) return false;
            float disc = b * b - cc;
            if (b > 0f || disc < 0f) return false;
            t = -b - MathF.Sqrt(disc);
            if (t > maxDistance) return false;
            return true;
        }
    }
}
