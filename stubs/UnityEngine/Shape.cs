// Stand-in for UnityEngine (Unity engine): world-space collider shapes (sphere/capsule as segment+radius, oriented box).
using System;

namespace UnityEngine
{
    internal struct Shape
    {
        internal bool isBox;
        internal Vector3 a, b, half;
        internal float r;
        internal Quaternion rot;

        internal static Shape Sphere(Vector3 c, float r) => new Shape { a = c, b = c, r = r, rot = Quaternion.identity };
        internal static Shape Capsule(Vector3 a, Vector3 b, float r) => new Shape { a = a, b = b, r = r, rot = Quaternion.identity };
        internal static Shape Box(Vector3 c, Vector3 half, Quaternion rot) => new Shape { isBox = true, a = c, b = c, half = half, rot = rot };

        internal Bounds Bounds()
        {
            var bd = new Bounds();
            if (isBox)
            {
                Vector3 ax = rot * Vector3.right, ay = rot * Vector3.up, az = rot * Vector3.forward;
                var e = new Vector3(
                    Math.Abs(ax.x) * half.x + Math.Abs(ay.x) * half.y + Math.Abs(az.x) * half.z,
                    Math.Abs(ax.y) * half.x + Math.Abs(ay.y) * half.y + Math.Abs(az.y) * half.z,
                    Math.Abs(ax.z) * half.x + Math.Abs(ay.z) * half.y + Math.Abs(az.z) * half.z);
                bd.SetMinMax(a - e, a + e);
                return bd;
            }
            var rr = new Vector3(r, r, r);
            bd.SetMinMax(Vector3.Min(a, b) - rr, Vector3.Max(a, b) + rr);
            return bd;
        }

        internal Vector3 ClosestPoint(Vector3 p)
        {
            if (isBox)
            {
                var l = Quaternion.Inverse(rot) * (p - a);
                return a + rot * new Vector3(Mathf.Clamp(l.x, -half.x, half.x), Mathf.Clamp(l.y, -half.y, half.y), Mathf.Clamp(l.z, -half.z, half.z));
            }
            var c = OnSegment(p, a, b);
            var d = p - c;
            return d.sqrMagnitude <= r * r ? p : c + d.normalized * r;
        }

        internal bool Overlaps(Shape o)
        {
            if (!Bounds().Intersects(o.Bounds())) return false;
            if (isBox && o.isBox) return BoxBox(this, o);
            if (isBox) return o.SegmentBoxDistance(this) <= o.r;
            if (o.isBox) return SegmentBoxDistance(o) <= r;
            return SegmentSegment(a, b, o.a, o.b) <= r + o.r;
        }

        float SegmentBoxDistance(Shape box)
        {
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 40; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (PointBox(Vector3.LerpUnclamped(a, b, m1), box) <= PointBox(Vector3.LerpUnclamped(a, b, m2), box)) hi = m2; else lo = m1;
            }
            return PointBox(Vector3.LerpUnclamped(a, b, (lo + hi) * 0.5f), box);
        }

        static float PointBox(Vector3 p, Shape box) => (box.ClosestPoint(p) - p).magnitude;

        internal static Vector3 OnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            var ab = b - a;
            float len = ab.sqrMagnitude;
            if (len < 1E-12f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }

        static float SegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, rr = p1 - p2;
            float aa = d1.sqrMagnitude, e = d2.sqrMagnitude, f = Vector3.Dot(d2, rr), s, t;
            if (aa < 1E-12f && e < 1E-12f) return rr.magnitude;
            if (aa < 1E-12f) { s = 0f; t = Mathf.Clamp01(f / e); }
            else
            {
                float c = Vector3.Dot(d1, rr);
                if (e < 1E-12f) { t = 0f; s = Mathf.Clamp01(-c / aa); }
                else
                {
                    float bb = Vector3.Dot(d1, d2), denom = aa * e - bb * bb;
                    s = denom != 0f ? Mathf.Clamp01((bb * f - c * e) / denom) : 0f;
                    t = (bb * s + f) / e;
                    if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / aa); }
                    else if (t > 1f) { t = 1f; s = Mathf.Clamp01((bb - c) / aa); }
                }
            }
            return ((p1 + d1 * s) - (p2 + d2 * t)).magnitude;
        }

        static bool BoxBox(Shape x, Shape y)
        {
            Vector3[] ax = { x.rot * Vector3.right, x.rot * Vector3.up, x.rot * Vector3.forward };
            Vector3[] ay = { y.rot * Vector3.right, y.rot * Vector3.up, y.rot * Vector3.forward };
            var t = y.a - x.a;
            for (int i = 0; i < 3; i++)
            {
                if (Separated(ax[i], x, ax, y, ay, t) || Separated(ay[i], x, ax, y, ay, t)) return false;
                for (int j = 0; j < 3; j++)
                {
                    var c = Vector3.Cross(ax[i], ay[j]);
                    if (c.sqrMagnitude > 1E-10f && Separated(c, x, ax, y, ay, t)) return false;
                }
            }
            return true;
        }

        static bool Separated(Vector3 axis, Shape x, Vector3[] ax, Shape y, Vector3[] ay, Vector3 t)
        {
            float rx = 0f, ry = 0f;
            for (int i = 0; i < 3; i++)
            {
                rx += Math.Abs(Vector3.Dot(ax[i], axis)) * x.half[i];
                ry += Math.Abs(Vector3.Dot(ay[i], axis)) * y.half[i];
            }
            return Math.Abs(Vector3.Dot(t, axis)) > rx + ry;
        }

        internal bool Raycast(Ray ray, out float dist, out Vector3 normal)
        {
            dist = 0f;
            normal = Vector3.zero;
            if (isBox)
            {
                var inv = Quaternion.Inverse(rot);
                Vector3 o = inv * (ray.origin - a), d = inv * ray.direction;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                int axis = 0;
                float sign = 1f;
                for (int i = 0; i < 3; i++)
                {
                    if (Math.Abs(d[i]) < 1E-12f)
                    {
                        if (o[i] < -half[i] || o[i] > half[i]) return false;
                        continue;
                    }
                    float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
                    float s = -1f;
                    if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
                    if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                    tmax = Math.Min(tmax, t2);
                    if (tmin > tmax) return false;
                }
                if (tmin < 0f) return false;
                dist = tmin;
                var n = Vector3.zero;
                n[axis] = sign;
                normal = rot * n;
                return true;
            }
            if ((OnSegment(ray.origin, a, b) - ray.origin).sqrMagnitude < r * r) return false;
            float best = float.PositiveInfinity;
            if (RaySphere(ray, a, r, out float ta)) best = ta;
            if (RaySphere(ray, b, r, out float tb) && tb < best) best = tb;
            var ba = b - a;
            float baba = ba.sqrMagnitude;
            if (baba > 1E-12f)
            {
                Vector3 oa = ray.origin - a, rd = ray.direction;
                float bard = Vector3.Dot(ba, rd), baoa = Vector3.Dot(ba, oa), rdoa = Vector3.Dot(rd, oa), oaoa = oa.sqrMagnitude;
                float qa = baba - bard * bard, qb = baba * rdoa - baoa * bard, qc = baba * oaoa - baoa * baoa - r * r * baba;
                float h = qb * qb - qa * qc;
                if (qa > 1E-12f && h >= 0f)
                {
                    float t = (-qb - (float)Math.Sqrt(h)) / qa, yy = baoa + t * bard;
                    if (t >= 0f && yy > 0f && yy < baba && t < best) best = t;
                }
            }
            if (float.IsPositiveInfinity(best)) return false;
            dist = best;
            var p = ray.GetPoint(best);
            normal = (p - OnSegment(p, a, b)).normalized;
            return true;
        }

        static bool RaySphere(Ray ray, Vector3 c, float r, out float t)
        {
            var oc = ray.origin - c;
            float bb = Vector3.Dot(oc, ray.direction), cc = oc.sqrMagnitude - r * r, h = bb * bb - cc;
            t = 0f;
            if (h < 0f) return false;
            t = -bb - (float)Math.Sqrt(h);
            return t >= 0f;
        }
    }
}
