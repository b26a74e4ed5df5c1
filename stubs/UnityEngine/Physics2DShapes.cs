// Stand-in for Unity's 2D physics geometry: colliders as world shapes (a point, segment, chain or polygon with a radius); distance, overlap and ray tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A world shape: points (1 = circle, 2 = capsule/segment, more = chain or closed polygon) grown by a radius.</summary>
    internal sealed class Shape2D
    {
        public readonly Vector2[] pts;
        public readonly bool closed;
        public readonly float radius;
        public readonly Vector2 min, max;

        public Shape2D(Vector2[] pts, bool closed, float radius)
        {
            this.pts = pts; this.closed = closed && pts.Length >= 3; this.radius = Math.Max(0f, radius);
            var a = new Vector2(float.MaxValue, float.MaxValue); var b = new Vector2(float.MinValue, float.MinValue);
            foreach (var p in pts) { a = Vector2.Min(a, p); b = Vector2.Max(b, p); }
            var r = new Vector2(this.radius, this.radius);
            min = a - r; max = b + r;
        }

        public static Shape2D Circle(Vector2 c, float r) => new Shape2D(new[] { c }, false, r);
        public static Shape2D Box(Vector2 center, Vector2 size, float angle)
        {
            var h = size * 0.5f; var q = Quaternion.Euler(0, 0, angle);
            var pts = new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) };
            for (int i = 0; i < 4; i++) pts[i] = center + (Vector2)(q * (Vector3)pts[i]);
            return new Shape2D(pts, true, 0f);
        }

        public Shape2D Moved(Vector2 d)
        {
            var p = new Vector2[pts.Length];
            for (int i = 0; i < p.Length; i++) p[i] = pts[i] + d;
            return new Shape2D(p, closed, radius);
        }

        public Bounds bounds => new Bounds((Vector3)((min + max) * 0.5f), (Vector3)(max - min));
        public bool AabbOverlaps(Shape2D o, float margin) =>
            min.x - margin <= o.max.x && max.x + margin >= o.min.x && min.y - margin <= o.max.y && max.y + margin >= o.min.y;

        int EdgeCount => pts.Length == 1 ? 1 : closed ? pts.Length : pts.Length - 1;
        void Edge(int i, out Vector2 a, out Vector2 b) { a = pts[i]; b = pts.Length == 1 ? pts[0] : pts[(i + 1) % pts.Length]; }

        /// <summary>Inside the closed polygon (even-odd rule), before the radius.</summary>
        public bool InsideCore(Vector2 p)
        {
            if (!closed) return false;
            bool inside = false;
            for (int i = 0, j = pts.Length - 1; i < pts.Length; j = i++)
                if ((pts[i].y > p.y) != (pts[j].y > p.y) && p.x < (pts[j].x - pts[i].x) * (p.y - pts[i].y) / (pts[j].y - pts[i].y) + pts[i].x)
                    inside = !inside;
            return inside;
        }

        public bool Contains(Vector2 p) => Distance(Circle(p, 0f), out _, out _) <= 0f;

        /// <summary>Gap between the two shapes (0 when they touch or overlap), with the nearest points.</summary>
        public float Distance(Shape2D o, out Vector2 onThis, out Vector2 onOther)
        {
            foreach (var p in o.pts) if (InsideCore(p)) { onThis = onOther = p; return 0f; }
            foreach (var p in pts) if (o.InsideCore(p)) { onThis = onOther = p; return 0f; }
            float best = float.MaxValue; onThis = onOther = pts[0];
            for (int i = 0; i < EdgeCount; i++)
            {
                Edge(i, out var a, out var b);
                for (int j = 0; j < o.EdgeCount; j++)
                {
                    o.Edge(j, out var c, out var d);
                    float dist = SegSeg(a, b, c, d, out var p, out var q);
                    if (dist < best) { best = dist; onThis = p; onOther = q; }
                }
            }
            // Overlapping shapes give a distance of 0 here, while Unity's collider distance query
            // gives a negative distance for colliders that overlap.
            float gap = best - radius - o.radius;
            if (best > 1e-6f)
            {
                var n = (onOther - onThis) / best;
                onThis += n * Math.Min(radius, best); onOther -= n * Math.Min(o.radius, best);
            }
            return Math.Max(0f, gap);
        }

        static Vector2 ClosestOnSeg(Vector2 p, Vector2 a, Vector2 b)
        {
            var ab = b - a; float l = ab.sqrMagnitude;
            if (l < 1e-12f) return a;
            return a + ab * Mathf.Clamp01(Vector2.Dot(p - a, ab) / l);
        }

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        static float SegSeg(Vector2 a, Vector2 b, Vector2 c, Vector2 d, out Vector2 p, out Vector2 q)
        {
            var r = b - a; var s = d - c; float den = Cross(r, s);
            if (Math.Abs(den) > 1e-12f)
            {
                float t = Cross(c - a, s) / den, u = Cross(c - a, r) / den;
                if (t >= 0f && t <= 1f && u >= 0f && u <= 1f) { p = q = a + r * t; return 0f; }
            }
            float best = float.MaxValue; p = a; q = c;
            void Try(Vector2 x, Vector2 y, ref float bst, ref Vector2 px, ref Vector2 qy, bool swap)
            {
                float dd = (x - y).magnitude;
                if (dd < bst) { bst = dd; if (swap) { px = y; qy = x; } else { px = x; qy = y; } }
            }
            Try(a, ClosestOnSeg(a, c, d), ref best, ref p, ref q, false);
            Try(b, ClosestOnSeg(b, c, d), ref best, ref p, ref q, false);
            Try(c, ClosestOnSeg(c, a, b), ref best, ref p, ref q, true);
            Try(d, ClosestOnSeg(d, a, b), ref best, ref p, ref q, true);
            return best;
        }

        /// <summary>First hit of a ray within maxDistance: the distance along it and the surface normal there.</summary>
        public bool Raycast(Vector2 origin, Vector2 dir, float maxDistance, out float t, out Vector2 normal)
        {
            t = float.MaxValue; normal = -dir;
            if (Contains(origin)) { t = 0f; return true; }
            for (int i = 0; i < EdgeCount; i++)
            {
                Edge(i, out var a, out var b);
                if (radius <= 0f) RaySeg(origin, dir, a, b, ref t, ref normal);
                else
                {
                    RayCircle(origin, dir, a, radius, ref t, ref normal);
                    RayCircle(origin, dir, b, radius, ref t, ref normal);
                    var e = b - a;
                    if (e.sqrMagnitude > 1e-12f)
                    {
                        var n = new Vector2(-e.y, e.x).normalized * radius;
                        RaySeg(origin, dir, a + n, b + n, ref t, ref normal);
                        RaySeg(origin, dir, a - n, b - n, ref t, ref normal);
                    }
                }
            }
            return t <= maxDistance;
        }

        static void RaySeg(Vector2 o, Vector2 dir, Vector2 a, Vector2 b, ref float best, ref Vector2 normal)
        {
            var s = b - a; float den = Cross(dir, s);
            if (Math.Abs(den) < 1e-12f) return;
            float t = Cross(a - o, s) / den, u = Cross(a - o, dir) / den;
            if (t < 0f || u < 0f || u > 1f || t >= best) return;
            best = t;
            var n = new Vector2(-s.y, s.x).normalized;
            normal = Vector2.Dot(n, dir) > 0f ? -n : n;
        }

        static void RayCircle(Vector2 o, Vector2 dir, Vector2 c, float r, ref float best, ref Vector2 normal)
        {
            var m = o - c; float b = Vector2.Dot(m, dir), cc = m.sqrMagnitude - r * r;
            if (cc > 0f && b > 0f) return;
            float disc = b * b - cc;
            if (disc < 0f) return;
            float t = Math.Max(0f, -b - (float)Math.Sqrt(disc));
            if (t >= best) return;
            best = t;
            normal = (o + dir * t - c).normalized;
        }

        /// <summary>Moves this shape along dir (unit) until it touches the other, up to maxDistance (conservative advancement).</summary>
        public bool Cast(Shape2D other, Vector2 dir, float maxDistance, out float t, out Vector2 point, out Vector2 normal)
        {
            t = 0f; point = Vector2.zero; normal = -dir;
            var moved = this;
            // A cast that has not touched after 256 advancement steps reports no hit, even within
            // maxDistance; Unity's shape casts have no such step limit.
            for (int i = 0; i < 256; i++)
            {
                float d = moved.Distance(other, out var pa, out var pb);
                if (d <= 1e-4f)
                {
                    point = pb;
                    var n = pa - pb;
                    if (n.sqrMagnitude < 1e-10f) n = (Vector2)((min + max) * 0.5f) + dir * t - pb;
                    normal = n.sqrMagnitude > 1e-10f ? n.normalized : -dir;
                    return t <= maxDistance;
                }
                t += d;
                if (t > maxDistance) return false;
                moved = Moved(dir * t);
            }
            return false;
        }
    }
}
