// Stand-in for Unity's 2D colliders: boxes, circles, capsules, polygons, edges and composites as world shapes from their transform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public bool usedByEffector { get; set; }
        public bool usedByComposite { get; set; }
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
    }

    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override IEnumerable<Shape2D> WorldShapes()
        {
            var h = size * 0.5f;
            yield return new Shape2D(new[] { WorldPoint(new Vector2(-h.x, -h.y)), WorldPoint(new Vector2(h.x, -h.y)), WorldPoint(new Vector2(h.x, h.y)), WorldPoint(new Vector2(-h.x, h.y)) },
                true, 0f);
        }
    }

    public partial class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override IEnumerable<Shape2D> WorldShapes() { yield return Shape2D.Circle(WorldPoint(Vector2.zero), radius * ScaleMax); }
    }

    public partial class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override IEnumerable<Shape2D> WorldShapes()
        {
            var s = transform.lossyScale;
            var world = new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y));
            bool vertical = world.y >= world.x;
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
        internal override void Cloned() { base.Cloned(); if (paths != null) paths = paths.Select(p => (Vector2[])p.Clone()).ToList(); }
        internal override IEnumerable<Shape2D> WorldShapes()
        {
            foreach (var p in Paths) if (p.Length > 0) yield return new Shape2D(p.Select(WorldPoint).ToArray(), true, 0f);
        }
    }

    /// <summary>The union of the colliders below it that are marked usedByComposite.</summary>
    public partial class CompositeCollider2D : Collider2D
    {
        public enum GeometryType { Outlines, Polygons }
        public GeometryType geometryType { get; set; }
        public float edgeRadius { get; set; }
        IEnumerable<Collider2D> Parts => gameObject.GetComponentsInChildren<Collider2D>().Where(c => c != this && c.usedByComposite && c.isActiveAndEnabled && c.composite == this);
        public int pathCount => Parts.Sum(p => p.WorldShapes().Count());
        public int GetPath(int index, Vector2[] points)
        {
            var s = Parts.SelectMany(p => p.WorldShapes()).ElementAt(index);
            int n = Math.Min(points.Length, s.pts.Length);
            for (int i = 0; i < n; i++) points[i] = transform.InverseTransformPoint(s.pts[i]);
            return n;
        }
        internal override IEnumerable<Shape2D> WorldShapes()
        {
            foreach (var part in Parts)
                foreach (var s in part.WorldShapes())
                    yield return geometryType == GeometryType.Outlines && s.pts.Length >= 3 ? new Shape2D(s.pts.Concat(new[] { s.pts[0] }).ToArray(), false, edgeRadius) : s;
        }
    }

    /// <summary>Joints keep their settings; the solver does not pull on them.</summary>
    public partial class Joint2D : Behaviour { }
    public partial class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor { get; set; }
    }
    public partial class HingeJoint2D : AnchoredJoint2D { }
    public partial class DistanceJoint2D : AnchoredJoint2D { }
}
