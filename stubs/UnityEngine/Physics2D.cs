// Stand-in for Unity's Physics2D: queries against the live colliders with layer masks, the physics step, and trigger/collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial struct RaycastHit2D
    {
        public Vector2 centroid { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get; set; }
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct ColliderDistance2D
    {
        public Vector2 pointA { get; set; }
        public Vector2 pointB { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public bool isValid { get; set; }
    }

    public partial struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float separation { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Rigidbody2D otherRigidbody => otherCollider != null ? otherCollider.attachedRigidbody : null;
    }

    /// <summary>What OnCollision*2D receives: the other collider and the contact.</summary>
    public partial class Collision2D
    {
        internal ContactPoint2D[] contactList = new ContactPoint2D[0];
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Rigidbody2D otherRigidbody => otherCollider != null ? otherCollider.attachedRigidbody : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
        public Vector2 relativeVelocity { get; internal set; }
        /// <summary>
        /// Always true in this stub; in Unity it is false when the contact's collision response has
        /// been disabled, for example by an effector.
        /// </summary>
        public bool enabled => true;
        public ContactPoint2D[] contacts => (ContactPoint2D[])contactList.Clone();
    }

    [Serializable]
    public partial struct ContactFilter2D
    {
        public bool useTriggers, useLayerMask, useDepth, useOutsideDepth, useNormalAngle, useOutsideNormalAngle;
        public LayerMask layerMask;
        public float minDepth, maxDepth, minNormalAngle, maxNormalAngle;

        public ContactFilter2D NoFilter()
        {
            useTriggers = true; useLayerMask = useDepth = useOutsideDepth = useNormalAngle = useOutsideNormalAngle = false;
            layerMask = Physics2D.AllLayers; minDepth = minNormalAngle = float.NegativeInfinity; maxDepth = maxNormalAngle = float.PositiveInfinity;
            return this;
        }
        public void SetLayerMask(LayerMask mask) { layerMask = mask; useLayerMask = true; }
        public void SetDepth(float min, float max) { minDepth = min; maxDepth = max; useDepth = true; }
        public bool IsFilteringTrigger(Collider2D collider) => !useTriggers && collider.isTrigger;
        public bool IsFilteringLayerMask(GameObject obj) => useLayerMask && (layerMask.value & (1 << obj.layer)) == 0;
        /// <summary>
        /// useOutsideDepth is never read, so this always rejects objects outside the range; in
        /// Unity, setting useOutsideDepth rejects objects inside the range instead.
        /// </summary>
        public bool IsFilteringDepth(GameObject obj) => useDepth && (obj.transform.position.z < minDepth || obj.transform.position.z > maxDepth);
        public bool IsFilteringNormalAngle(Vector2 normal)
        {
            if (!useNormalAngle) return false;
            float a = Mathf.Repeat(Mathf.Atan2(normal.y, normal.x) * Mathf.Rad2Deg, 360f);
            bool inside = a >= minNormalAngle && a <= maxNormalAngle;
            return useOutsideNormalAngle ? inside : !inside;
        }
        internal bool Accepts(Collider2D c) => !IsFilteringTrigger(c) && !IsFilteringLayerMask(c.gameObject) && !IsFilteringDepth(c.gameObject);

        /// <summary>The filter the plain queries use: a layer mask and Physics2D.queriesHitTriggers.</summary>
        internal static ContactFilter2D Legacy(int layerMask, float minDepth, float maxDepth)
        {
            var f = new ContactFilter2D().NoFilter();
            f.useTriggers = Physics2D.queriesHitTriggers;
            f.SetLayerMask(layerMask);
            if (minDepth != float.NegativeInfinity || maxDepth != float.PositiveInfinity) f.SetDepth(minDepth, maxDepth);
            return f;
        }
        internal static ContactFilter2D Default() => Legacy(Physics2D.AllLayers, float.NegativeInfinity, float.PositiveInfinity);
    }

    public static partial class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        const float ContactMargin = 0.02f, Skin = 0.005f;

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;
        public static bool callbacksOnDisable { get; set; } = true;
        public static bool autoSimulation { get; set; } = true;

        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static readonly int[] layerMasks = Enumerable.Repeat(-1, 32).ToArray();
        static readonly HashSet<(int, int)> ignoredPairs = new HashSet<(int, int)>();
        static Dictionary<(int, int), (Collider2D a, Collider2D b, bool trigger)> contacts = new Dictionary<(int, int), (Collider2D, Collider2D, bool)>();

        static (int, int) Key(Collider2D a, Collider2D b) { int x = a.GetInstanceID(), y = b.GetInstanceID(); return x < y ? (x, y) : (y, x); }

        /// <summary>A new run of the player: no colliders, bodies or contacts, and the default settings.</summary>
        internal static void Forget()
        {
            colliders.Clear(); bodies.Clear(); contacts.Clear(); ignoredPairs.Clear();
            for (int i = 0; i < 32; i++) layerMasks[i] = -1;
            gravity = new Vector2(0f, -9.81f);
            queriesHitTriggers = queriesStartInColliders = callbacksOnDisable = autoSimulation = true;
        }

        static void Hook() { EngineHost.FixedStep -= AutoStep; EngineHost.FixedStep += AutoStep; }
        static void AutoStep() { if (autoSimulation && Time.timeScale > 0f) Simulate(Time.fixedDeltaTime); }

        internal static void Register(Collider2D c) { if (!colliders.Contains(c)) colliders.Add(c); Hook(); }
        internal static void Register(Rigidbody2D rb) { if (!bodies.Contains(rb)) bodies.Add(rb); Hook(); }
        internal static void Unregister(Collider2D c)
        {
            colliders.Remove(c);
            var gone = contacts.Where(p => p.Value.a == (object)c || p.Value.b == (object)c).ToArray();
            foreach (var p in gone) contacts.Remove(p.Key);
            if (!callbacksOnDisable) return;
            foreach (var p in gone) Dispatch(p.Value.a, p.Value.b, p.Value.trigger, "Exit");
        }

        // ---- layers and ignored pairs ----
        public static int GetLayerCollisionMask(int layer) => layerMasks[layer];
        public static void IgnoreLayerCollision(int layer1, int layer2) => IgnoreLayerCollision(layer1, layer2, true);
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (ignore) { layerMasks[layer1] &= ~(1 << layer2); layerMasks[layer2] &= ~(1 << layer1); }
            else { layerMasks[layer1] |= 1 << layer2; layerMasks[layer2] |= 1 << layer1; }
        }
        public static void IgnoreCollision(Collider2D a, Collider2D b) => IgnoreCollision(a, b, true);
        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore) { if (ignore) ignoredPairs.Add(Key(a, b)); else ignoredPairs.Remove(Key(a, b)); }

        static bool Collides(Collider2D a, Collider2D b)
        {
            if (a == (object)b) return false;
            var ra = a.attachedRigidbody; var rb = b.attachedRigidbody;
            if (ra != null && ra == rb) return false;
            if ((layerMasks[a.gameObject.layer] & (1 << b.gameObject.layer)) == 0) return false;
            return !ignoredPairs.Contains(Key(a, b));
        }

        // ---- helpers for results ----
        internal static int Fill<T>(IEnumerable<T> found, T[] results)
        {
            int n = 0;
            foreach (var f in found) { if (n >= results.Length) break; results[n++] = f; }
            return n;
        }
        internal static int Fill<T>(IEnumerable<T> found, List<T> results) { results.Clear(); results.AddRange(found); return results.Count; }

        static IEnumerable<Collider2D> Live(ContactFilter2D filter) => colliders.ToArray().Where(c => c && filter.Accepts(c) && c.Live);

        // ---- overlap queries ----
        internal static IEnumerable<Collider2D> Overlapping(Shape2D[] probe, ContactFilter2D filter, Collider2D self)
        {
            foreach (var c in Live(filter))
            {
                if (c == (object)self) continue;
                var shapes = c.WorldShapes().ToArray();
                if (shapes.Any(s => probe.Any(p => s.AabbOverlaps(p, 0f) && s.Distance(p, out _, out _) <= 0f))) yield return c;
            }
        }
        static IEnumerable<Collider2D> Overlap(Shape2D probe, int layerMask, float minDepth, float maxDepth)
            => Overlapping(new[] { probe }, ContactFilter2D.Legacy(layerMask, minDepth, maxDepth), null);

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Overlap(Shape2D.Circle(point, radius), layerMask, minDepth, maxDepth).FirstOrDefault();
        public static int OverlapCircle(Vector2 point, float radius, ContactFilter2D contactFilter, Collider2D[] results)
            => Fill(Overlapping(new[] { Shape2D.Circle(point, radius) }, contactFilter, null), results);
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Overlap(Shape2D.Circle(point, radius), layerMask, minDepth, maxDepth).ToArray();
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Fill(Overlap(Shape2D.Circle(point, radius), layerMask, minDepth, maxDepth), results);
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Overlap(Shape2D.Box(point, size, angle), layerMask, minDepth, maxDepth).ToArray();

        // ---- rays and casts ----
        static IEnumerable<RaycastHit2D> Ray(Vector2 origin, Vector2 direction, float distance, ContactFilter2D filter)
        {
            var dir = direction.normalized;
            if (dir == Vector2.zero) yield break;
            var hits = new List<RaycastHit2D>();
            var end = origin + dir * (float.IsInfinity(distance) ? 1e9f : distance);
            Vector2 lo = Vector2.Min(origin, end), hi = Vector2.Max(origin, end);
            foreach (var c in Live(filter))
            {
                float best = float.MaxValue; Vector2 normal = Vector2.zero;
                foreach (var s in c.WorldShapes())
                    if (s.min.x <= hi.x && s.max.x >= lo.x && s.min.y <= hi.y && s.max.y >= lo.y && s.Raycast(origin, dir, distance, out var t, out var n) && t < best) { best = t; normal = n; }
                if (best == float.MaxValue || (best == 0f && !queriesStartInColliders)) continue;
                var p = origin + dir * best;
                if (filter.IsFilteringNormalAngle(normal)) continue;
                hits.Add(new RaycastHit2D { collider = c, point = p, centroid = p, normal = normal, distance = best, fraction = float.IsInfinity(distance) ? best : best / distance });
            }
            foreach (var h in hits.OrderBy(h => h.distance)) yield return h;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Ray(origin, direction, distance, ContactFilter2D.Legacy(layerMask, minDepth, maxDepth)).FirstOrDefault();
        public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity)
            => Fill(Ray(origin, direction, distance, contactFilter), results);
        public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, List<RaycastHit2D> results, float distance = float.PositiveInfinity)
            => Fill(Ray(origin, direction, distance, contactFilter), results);
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Ray(origin, direction, distance, ContactFilter2D.Legacy(layerMask, minDepth, maxDepth)).ToArray();

        internal static IEnumerable<RaycastHit2D> CastShapes(Shape2D[] shapes, Vector2 direction, float distance, ContactFilter2D filter, Rigidbody2D ownBody, Collider2D self)
        {
            var dir = direction.normalized;
            if (dir == Vector2.zero || shapes.Length == 0) yield break;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Live(filter))
            {
                if (c == (object)self || (ownBody != null && c.attachedRigidbody == ownBody)) continue;
                float best = float.MaxValue; Vector2 point = Vector2.zero, normal = Vector2.zero;
                foreach (var other in c.WorldShapes())
                    foreach (var s in shapes)
                        if (s.Cast(other, dir, distance, out var t, out var p, out var n) && t < best) { best = t; point = p; normal = n; }
                if (best == float.MaxValue || filter.IsFilteringNormalAngle(normal)) continue;
                var centroid = (Vector2)((shapes[0].min + shapes[0].max) * 0.5f) + dir * best;
                hits.Add(new RaycastHit2D { collider = c, point = point, normal = normal, centroid = centroid, distance = best, fraction = float.IsInfinity(distance) ? best : best / distance });
            }
            foreach (var h in hits.OrderBy(h => h.distance)) yield return h;
        }


        // ---- distances and contacts ----
        public static ColliderDistance2D Distance(Collider2D a, Collider2D b)
        {
            var r = new ColliderDistance2D { distance = float.MaxValue };
            if (a == null || b == null) return r;
            foreach (var sa in a.WorldShapes())
                foreach (var sb in b.WorldShapes())
                {
                    float d = sa.Distance(sb, out var pa, out var pb);
                    if (d < r.distance) r = new ColliderDistance2D { distance = d, pointA = pa, pointB = pb, normal = (pb - pa).normalized, isValid = true };
                }
            return r;
        }

        // ---- the step ----
        /// <summary>A live collider as one step sees it: its body, layer and world shapes with their box.</summary>
        sealed class Entry
        {
            public Collider2D c; public Rigidbody2D rb; public Shape2D[] shapes; public Vector2 min, max;
            public Entry(Collider2D c)
            {
                this.c = c; rb = c.attachedRigidbody; shapes = c.WorldShapes().ToArray();
                min = new Vector2(float.MaxValue, float.MaxValue); max = new Vector2(float.MinValue, float.MinValue);
                foreach (var s in shapes) { min = Vector2.Min(min, s.min); max = Vector2.Max(max, s.max); }
            }
            public bool Near(Entry o, float m) => min.x - m <= o.max.x && max.x + m >= o.min.x && min.y - m <= o.max.y && max.y + m >= o.min.y;
            public bool Near(Vector2 a, Vector2 b, float m) => min.x - m <= b.x && max.x + m >= a.x && min.y - m <= b.y && max.y + m >= a.y;
        }
        static Entry[] solids = new Entry[0];

        static bool Collides(Entry a, Entry b)
        {
            if (a.rb != null && a.rb == b.rb) return false;
            if ((layerMasks[a.c.gameObject.layer] & (1 << b.c.gameObject.layer)) == 0) return false;
            return ignoredPairs.Count == 0 || !ignoredPairs.Contains(Key(a.c, b.c));
        }

        /// <summary>Moves one dynamic body by delta, stopping at solid colliders and sliding along them.</summary>
        internal static void SweepMove(Rigidbody2D body, Vector2 delta)
        {
            var own = body.Colliders().Where(c => c.Live && !c.isTrigger).Select(c => new Entry(c)).ToArray();
            if (own.Length == 0) { body.position += delta; return; }
            if (Depenetrate(body, own)) own = own.Select(e => new Entry(e.c)).ToArray();
            for (int pass = 0; pass < 3 && delta.sqrMagnitude > 1e-12f; pass++)
            {
                if (pass > 0) own = own.Select(e => new Entry(e.c)).ToArray();
                var sweepMin = Vector2.Min(own.Select(e => e.min).Aggregate(Vector2.Min), own.Select(e => e.min).Aggregate(Vector2.Min) + delta);
                var sweepMax = Vector2.Max(own.Select(e => e.max).Aggregate(Vector2.Max), own.Select(e => e.max).Aggregate(Vector2.Max) + delta);
                float dist = delta.magnitude; var dir = delta / dist;
                float best = dist; Vector2 normal = Vector2.zero;
                // Other bodies' colliders stop this body as if they were walls, and nothing here
                // pushes them or applies friction or bounce; in Unity's solver, dynamic bodies
                // push one another, and physics materials set friction and bounciness.
                foreach (var other in solids)
                {
                    if (other.rb == body || !other.Near(sweepMin, sweepMax, ContactMargin) || !other.c || !other.c.Live) continue;
                    foreach (var o in own)
                    {
                        if (!Collides(o, other)) continue;
                        foreach (var os in other.shapes)
                            foreach (var s in o.shapes)
                            {
                                if (s.Distance(os, out _, out _) <= 0f) continue;
                                if (s.Cast(os, dir, dist, out var t, out _, out var n) && t < best && Vector2.Dot(n, dir) < 0f) { best = t; normal = n; }
                            }
                    }
                }
                if (normal == Vector2.zero) { body.position += delta; return; }
                float move = Math.Max(0f, best - Skin);
                body.position += dir * move;
                var v = body.velocity;
                float into = Vector2.Dot(v, normal);
                if (into < 0f) body.velocity = v - normal * into;
                var rest = delta - dir * move;
                delta = rest - normal * Vector2.Dot(rest, normal);
            }
        }

        /// <summary>A dynamic body found inside a solid collider is pushed out the shortest way, as the solver does.</summary>
        static bool Depenetrate(Rigidbody2D body, Entry[] own)
        {
            var push = Vector2.zero;
            foreach (var other in solids)
            {
                if (other.rb == body || !other.c || !other.c.Live) continue;
                foreach (var o in own)
                {
                    if (!o.Near(other, 0f) || !Collides(o, other)) continue;
                    foreach (var os in other.shapes)
                        foreach (var sh in o.shapes)
                            if (sh.Distance(os, out _, out _) <= 0f)
                            {
                                var mtv = Separation(sh, os);
                                if (mtv.sqrMagnitude > push.sqrMagnitude) push = mtv;
                            }
                }
            }
            if (push.sqrMagnitude < 1e-8f) return false;
            var n = push.normalized;
            body.position += push + n * Skin;
            float into = Vector2.Dot(body.velocity, n);
            if (into < 0f) body.velocity -= n * into;
            return true;
        }

        /// <summary>The shortest of sixteen directions (up first) that takes the shape out of the other, and how far.</summary>
        static Vector2 Separation(Shape2D shape, Shape2D other)
        {
            float far = (shape.max - shape.min).magnitude + (other.max - other.min).magnitude + 1f;
            float best = float.MaxValue; var bestDir = Vector2.up;
            for (int k = 0; k < 16; k++)
            {
                float a = (90f + k * 22.5f) * Mathf.Deg2Rad;
                var dir = new Vector2(Mathf.Cos(a), Mathf.Sin(a));
                if (!shape.Moved(dir * far).Cast(other, -dir, far, out var t, out _, out _)) continue;
                float depth = far - t;
                if (depth < best - 1e-5f) { best = depth; bestDir = dir; }
            }
            return best == float.MaxValue ? Vector2.zero : bestDir * best;
        }

        /// <summary>Runs one physics step: bodies move, then contacts begin, stay or end with their messages.</summary>
        public static void Simulate(float step)
        {
            // Nothing is returned here; Unity's Physics2D.Simulate returns a bool that says
            // whether the step ran.
            bodies.RemoveAll(b => ReferenceEquals(b, null) || b.destroyed);
            var all = colliders.Where(c => c && c.Live).Select(c => new Entry(c)).ToArray();
            solids = all.Where(e => !e.c.isTrigger).ToArray();
            foreach (var b in bodies.ToArray())
                if (b && b.gameObject.activeInHierarchy) b.Step(step);
            solids = new Entry[0];
            // Only bodies moved during the step: colliders without one keep their shapes.
            UpdateContacts(all.Where(e => e.c && e.c.Live).Select(e => e.rb == null ? e : new Entry(e.c)).ToArray());
        }

        static void UpdateContacts(Entry[] live)
        {
            var now = new Dictionary<(int, int), (Collider2D a, Collider2D b, bool trigger)>();
            for (int i = 0; i < live.Length; i++)
            {
                var a = live[i];
                if (a.rb == null) continue;
                for (int j = 0; j < live.Length; j++)
                {
                    var b = live[j];
                    if (j == i || (b.rb != null && j < i)) continue;
                    bool trigger = a.c.isTrigger || b.c.isTrigger;
                    float margin = trigger ? 0f : ContactMargin;
                    if (!a.Near(b, margin) || !Collides(a, b)) continue;
                    if (!trigger && !(Dynamic(a.rb) || Dynamic(b.rb))) continue;
                    bool touching = false;
                    foreach (var sa in a.shapes)
                    {
                        foreach (var sb in b.shapes)
                            if (sa.AabbOverlaps(sb, margin) && sa.Distance(sb, out _, out _) <= margin) { touching = true; break; }
                        if (touching) break;
                    }
                    if (touching) now[Key(a.c, b.c)] = (a.c, b.c, trigger);
                }
            }
            var before = contacts;
            contacts = now;
            var events = new List<((Collider2D a, Collider2D b, bool trigger) pair, string phase)>();
            foreach (var p in now) events.Add((p.Value, before.ContainsKey(p.Key) ? "Stay" : "Enter"));
            foreach (var p in before) if (!now.ContainsKey(p.Key)) events.Add((p.Value, "Exit"));
            foreach (var e in events) Dispatch(e.pair.a, e.pair.b, e.pair.trigger, e.phase);
        }

        static bool Dynamic(Rigidbody2D rb) => rb != null && rb.bodyType == RigidbodyType2D.Dynamic;

        static void Dispatch(Collider2D a, Collider2D b, bool trigger, string phase)
        {
            if (trigger)
            {
                Send(a, "OnTrigger" + phase + "2D", b);
                Send(b, "OnTrigger" + phase + "2D", a);
                return;
            }
            Send(a, "OnCollision" + phase + "2D", MakeCollision(a, b));
            Send(b, "OnCollision" + phase + "2D", MakeCollision(b, a));
        }

        static Collision2D MakeCollision(Collider2D self, Collider2D other)
        {
            var d = Distance(other, self);
            var va = self.attachedRigidbody != null ? self.attachedRigidbody.velocity : Vector2.zero;
            var vb = other.attachedRigidbody != null ? other.attachedRigidbody.velocity : Vector2.zero;
            var contact = new ContactPoint2D { point = d.pointA, normal = d.normal == Vector2.zero ? Vector2.up : d.normal, separation = d.distance, collider = other, otherCollider = self, relativeVelocity = vb - va };
            // Every collision carries exactly one contact point, taken from the closest points of
            // the two colliders, and its normal is up whenever those points coincide; Unity
            // reports the solver's own contact points, which can be several per collision.
            return new Collision2D { collider = other, otherCollider = self, relativeVelocity = vb - va, contactList = new[] { contact } };
        }

        static void Send(Collider2D self, string message, object arg)
        {
            if (ReferenceEquals(self, null) || self.gameObject == null || self.gameObject.destroyed) return;
            self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject && !rb.gameObject.destroyed)
                rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
