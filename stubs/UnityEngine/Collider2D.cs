// Stand-in for Unity's 2D colliders: boxes, circles, capsules, polygons, edges and composites as world shapes from their transform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed partial class PhysicsMaterial2D : Object
    {
        public float friction { get; set; } = 0.4f;
        public float bounciness { get; set; }
    }

    public partial class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public bool usedByEffector { get; set; }
        public bool usedByComposite { get; set; }
        public float density { get; set; } = 1f;
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    foreach (var c in t.gameObject.components)
                        if (c is Rigidbody2D rb && !rb.destroyed) return rb;
                return null;
            }
        }
        public CompositeCollider2D composite => usedByComposite ? gameObject.GetComponentInParent<CompositeCollider2D>(true) : null;
        public Bounds bounds
        {
            get
            {
                var shapes = WorldShapes().ToArray();
                if (shapes.Length == 0) return new Bounds(transform.position, Vector3.zero);
                var b = shapes[0].bounds;
                foreach (var s in shapes.Skip(1)) b.Encapsulate(s.bounds);
                return b;
            }
        }

        internal virtual IEnumerable<Shape2D> WorldShapes() { yield break; }
        internal Vector2 WorldPoint(Vector2 local) => transform.TransformPoint(local + offset);
        internal float ScaleMax { get { var s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        /// <summary>Takes part in contacts and queries: live, enabled, and not merged into a composite.</summary>
        internal bool Live => !destroyed && isActiveAndEnabled && !(usedByComposite && composite != null);

        void OnEnable() => Physics2D.Register(this);
        void OnDisable() => Physics2D.Unregister(this);

        public bool OverlapPoint(Vector2 point) => WorldShapes().Any(s => s.Contains(point));
        public Vector2 ClosestPoint(Vector2 position)
        {
            float best = float.MaxValue; var p = position;
            var probe = Shape2D.Circle(position, 0f);
            foreach (var s in WorldShapes())
            {
                float d = s.Distance(probe, out var on, out _);
                if (d < best) { best = d; p = d <= 0f ? position : on; }
            }
            return p;
        }
        public ColliderDistance2D Distance(Collider2D collider) => Physics2D.Distance(this, collider);
        public bool IsTouching(Collider2D collider) => Physics2D.IsTouching(this, collider);
        public bool IsTouchingLayers() => IsTouchingLayers(Physics2D.AllLayers);
        public bool IsTouchingLayers(int layerMask) => Physics2D.Touching(this).Any(c => (layerMask & (1 << c.gameObject.layer)) != 0);
        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
            => Physics2D.Fill(Physics2D.Overlapping(WorldShapes().ToArray(), contactFilter, this), results);
        public int OverlapCollider(ContactFilter2D contactFilter, List<Collider2D> results)
            => Physics2D.Fill(Physics2D.Overlapping(WorldShapes().ToArray(), contactFilter, this), results);
        public int Cast(Vector2 direction, RaycastHit2D[] results) => Cast(direction, results, float.PositiveInfinity);
        public int Cast(Vector2 direction, RaycastHit2D[] results, float distance)
            => Physics2D.Fill(Physics2D.CastShapes(WorldShapes().ToArray(), direction, distance, ContactFilter2D.Default(), attachedRigidbody, this), results);
        public int Cast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance)
            => Physics2D.Fill(Physics2D.CastShapes(WorldShapes().ToArray(), direction, distance, contactFilter, attachedRigidbody, this), results);
    }

    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public float edgeRadius { get; set; }
        public bool autoTiling { get; set; }
        internal override IEnumerable<Shape2D> WorldShapes()
        {
            var h = size * 0.5f;
            yield return new Shape2D(new[] { WorldPoint(new Vector2(-h.x, -h.y)), WorldPoint(new Vector2(h.x, -h.y)), WorldPoint(new Vector2(h.x, h.y)), WorldPoint(new Vector2(-h.x, h.y)) },
                true, edgeRadius * ScaleMax);
        }
    }

    public partial class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override IEnumerable<Shape2D> WorldShapes() { yield return Shape2D.Circle(WorldPoint(Vector2.zero), radius * ScaleMax); }
    }

    public enum CapsuleDirection2D { Vertical, Horizontal }

    public partial class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public CapsuleDirection2D direction { get; set; }
        internal override IEnumerable<Shape2D> WorldShapes()
        {
            var s = transform.lossyScale;
            var world = new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y));
            bool vertical = direction == CapsuleDirection2D.Vertical;
            float r = (vertical ? world.x : world.y) * 0.5f;
            float half = Math.Max(0f, (vertical ? world.y : world.x) * 0.5f - r);
            var c = WorldPoint(Vector2.zero);
            var axis = (Vector2)(transform.rotation * (vertical ? Vector3.up : Vector3.right)) * half;
            yield return new Shape2D(new[] { c - axis, c + axis }, false, r);
        }
    }

    public partial class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> paths;
        public bool autoTiling { get; set; }
        List<Vector2[]> Paths
        {
            get
            {
                if (paths == null)
                {
                    var sr = GetComponent<SpriteRenderer>();
                    var b = sr != null && sr.sprite != null ? sr.sprite.bounds : new Bounds(Vector3.zero, Vector3.one);
                    paths = new List<Vector2[]> { new[] { new Vector2(b.min.x, b.min.y), new Vector2(b.max.x, b.min.y), new Vector2(b.max.x, b.max.y), new Vector2(b.min.x, b.max.y) } };
                }
                return paths;
            }
        }
        public Vector2[] points { get => (Vector2[])Paths[0].Clone(); set => Paths[0] = (Vector2[])value.Clone(); }
        public int pathCount { get => Paths.Count; set { while (Paths.Count < value) Paths.Add(new Vector2[0]); if (Paths.Count > value) Paths.RemoveRange(value, Paths.Count - value); } }
        public Vector2[] GetPath(int index) => (Vector2[])Paths[index].Clone();
        public void SetPath(int index, Vector2[] points) { pathCount = Math.Max(pathCount, index + 1); Paths[index] = (Vector2[])points.Clone(); }
        public void SetPath(int index, List<Vector2> points) => SetPath(index, points.ToArray());
        public int GetTotalPointCount() => Paths.Sum(p => p.Length);
        internal override void Cloned() { base.Cloned(); if (paths != null) paths = paths.Select(p => (Vector2[])p.Clone()).ToList(); }
        internal override IEnumerable<Shape2D> WorldShapes()
        {
            foreach (var p in Paths) if (p.Length > 0) yield return new Shape2D(p.Select(WorldPoint).ToArray(), true, 0f);
        }
    }

    public partial class EdgeCollider2D : Collider2D
    {
        Vector2[] pts = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
        public float edgeRadius { get; set; }
        public Vector2[] points { get => (Vector2[])pts.Clone(); set => pts = (Vector2[])value.Clone(); }
        public int pointCount => pts.Length;
        public int edgeCount => Math.Max(0, pts.Length - 1);
        public bool SetPoints(List<Vector2> points) { pts = points.ToArray(); return true; }
        internal override void Cloned() { base.Cloned(); pts = (Vector2[])pts.Clone(); }
        internal override IEnumerable<Shape2D> WorldShapes() { yield return new Shape2D(pts.Select(WorldPoint).ToArray(), false, edgeRadius * ScaleMax); }
    }

    /// <summary>The union of the colliders below it that are marked usedByComposite.</summary>
    public partial class CompositeCollider2D : Collider2D
    {
        public enum GeometryType { Outlines, Polygons }
        public enum GenerationType { Synchronous, Manual }
        public GeometryType geometryType { get; set; }
        public GenerationType generationType { get; set; }
        public float vertexDistance { get; set; } = 0.0005f;
        public float edgeRadius { get; set; }
        IEnumerable<Collider2D> Parts => gameObject.GetComponentsInChildren<Collider2D>().Where(c => c != this && c.usedByComposite && c.isActiveAndEnabled && c.composite == this);
        public int pathCount => Parts.Sum(p => p.WorldShapes().Count());
        public int pointCount => Parts.SelectMany(p => p.WorldShapes()).Sum(s => s.pts.Length);
        public int GetPath(int index, Vector2[] points)
        {
            var s = Parts.SelectMany(p => p.WorldShapes()).ElementAt(index);
            int n = Math.Min(points.Length, s.pts.Length);
            for (int i = 0; i < n; i++) points[i] = transform.InverseTransformPoint(s.pts[i]);
            return n;
        }
        public int GetPathPointCount(int index) => Parts.SelectMany(p => p.WorldShapes()).ElementAt(index).pts.Length;
        public void GenerateGeometry() { }
        internal override IEnumerable<Shape2D> WorldShapes()
        {
            foreach (var part in Parts)
                foreach (var s in part.WorldShapes())
                    yield return geometryType == GeometryType.Outlines && s.pts.Length >= 3 ? new Shape2D(s.pts.Concat(new[] { s.pts[0] }).ToArray(), false, edgeRadius) : s;
        }
    }

    [Serializable]
    public struct JointAngleLimits2D { public float min { get; set; } public float max { get; set; } }
    [Serializable]
    public struct JointMotor2D { public float motorSpeed { get; set; } public float maxMotorTorque { get; set; } }

    /// <summary>Joints keep their settings; the solver does not pull on them.</summary>
    public partial class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
        public bool enableCollision { get; set; }
        public float breakForce { get; set; } = float.PositiveInfinity;
        public float breakTorque { get; set; } = float.PositiveInfinity;
        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
    }
    public partial class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor { get; set; }
        public Vector2 connectedAnchor { get; set; }
        public bool autoConfigureConnectedAnchor { get; set; } = true;
    }
    public partial class HingeJoint2D : AnchoredJoint2D
    {
        public bool useMotor { get; set; }
        public bool useLimits { get; set; }
        public JointMotor2D motor { get; set; }
        public JointAngleLimits2D limits { get; set; }
    }
    public partial class DistanceJoint2D : AnchoredJoint2D
    {
        public float distance { get; set; } = 1f;
        public bool maxDistanceOnly { get; set; }
        public bool autoConfigureDistance { get; set; } = true;
    }
    public partial class SpringJoint2D : AnchoredJoint2D
    {
        public float distance { get; set; } = 1f;
        public float dampingRatio { get; set; }
        public float frequency { get; set; } = 1f;
    }
    public partial class FixedJoint2D : AnchoredJoint2D { }
}
