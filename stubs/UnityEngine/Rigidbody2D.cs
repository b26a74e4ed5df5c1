// Stand-in for Unity's Rigidbody2D: velocity, gravity, forces and drag integrated each physics step, swept against solid colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }
    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }
    public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode2D { None = 0, Discrete = 0, Continuous = 1 }
    public enum RigidbodySleepMode2D { NeverSleep, StartAwake, StartAsleep }

    public sealed partial class Rigidbody2D : Component
    {
        internal Vector2 force, impulse;
        internal float torque;
        internal Vector2? movePosition;
        internal float? moveRotation;
        bool sleeping;

        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public RigidbodyConstraints2D constraints { get; set; }
        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints2D.FreezeRotation) != 0;
            set => constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation;
        }
        public bool simulated { get; set; } = true;
        public bool useFullKinematicContacts { get; set; }
        public bool useAutoMass { get; set; }
        public RigidbodyInterpolation2D interpolation { get; set; }
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }
        public RigidbodySleepMode2D sleepMode { get; set; } = RigidbodySleepMode2D.StartAwake;
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public Vector2 centerOfMass { get; set; }
        public Vector2 worldCenterOfMass => (Vector2)transform.TransformPoint(centerOfMass);
        public float inertia { get; set; } = 1f;
        public int attachedColliderCount => Colliders().Count();

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
        public float rotation
        {
            get => transform.eulerAngles.z;
            set { var e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
        }

        public void AddForce(Vector2 f) => AddForce(f, ForceMode2D.Force);
        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Force) force += f; else impulse += f;
            sleeping = false;
        }
        public void AddRelativeForce(Vector2 f) => AddRelativeForce(f, ForceMode2D.Force);
        public void AddRelativeForce(Vector2 f, ForceMode2D mode) => AddForce(transform.TransformDirection(f), mode);
        public void AddForceAtPosition(Vector2 f, Vector2 at) => AddForce(f);
        public void AddForceAtPosition(Vector2 f, Vector2 at, ForceMode2D mode) => AddForce(f, mode);
        public void AddTorque(float t) => AddTorque(t, ForceMode2D.Force);
        public void AddTorque(float t, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Force) torque += t; else angularVelocity += t / Math.Max(inertia, 1e-4f) * Mathf.Rad2Deg;
        }
        public void MovePosition(Vector2 p) => movePosition = p;
        public void MoveRotation(float angle) => moveRotation = angle;
        public void MoveRotation(Quaternion q) => moveRotation = q.eulerAngles.z;
        public void Sleep() { sleeping = true; velocity = Vector2.zero; angularVelocity = 0f; }
        public void WakeUp() => sleeping = false;
        public bool IsSleeping() => sleeping;
        public bool IsAwake() => !sleeping;
        public Vector2 GetPoint(Vector2 world) => transform.InverseTransformPoint(world);
        public Vector2 GetRelativePoint(Vector2 local) => transform.TransformPoint(local);
        public Vector2 GetPointVelocity(Vector2 point) => velocity;

        internal IEnumerable<Collider2D> Colliders() => gameObject.GetComponentsInChildren<Collider2D>().Where(c => c.attachedRigidbody == this);
        public int GetAttachedColliders(Collider2D[] results) => Physics2D.Fill(Colliders(), results);
        public int GetAttachedColliders(List<Collider2D> results) => Physics2D.Fill(Colliders(), results);
        public bool IsTouching(Collider2D collider) => Colliders().Any(c => Physics2D.IsTouching(c, collider));
        public bool IsTouchingLayers() => IsTouchingLayers(Physics2D.AllLayers);
        public bool IsTouchingLayers(int layerMask) => Colliders().Any(c => c.IsTouchingLayers(layerMask));
        public bool OverlapPoint(Vector2 point) => Colliders().Any(c => c.OverlapPoint(point));

        Shape2D[] SolidShapes() => Colliders().Where(c => c.Live && !c.isTrigger).SelectMany(c => c.WorldShapes()).ToArray();
        public int Cast(Vector2 direction, RaycastHit2D[] results) => Cast(direction, results, float.PositiveInfinity);
        public int Cast(Vector2 direction, RaycastHit2D[] results, float distance)
            => Cast(direction, ContactFilter2D.Default(), results, distance);
        public int Cast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance)
            => Physics2D.Fill(Physics2D.CastShapes(SolidShapes(), direction, distance, contactFilter, this, null), results);
        public int Cast(Vector2 direction, ContactFilter2D contactFilter, List<RaycastHit2D> results, float distance)
            => Physics2D.Fill(Physics2D.CastShapes(SolidShapes(), direction, distance, contactFilter, this, null), results);
        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
            => Physics2D.Fill(Physics2D.Overlapping(SolidShapes(), contactFilter, null).Where(c => c.attachedRigidbody != this), results);

        internal override void Live() => Physics2D.Register(this);
        internal override void Cloned() { force = impulse = Vector2.zero; torque = 0f; movePosition = null; moveRotation = null; }

        /// <summary>One physics step of this body.</summary>
        internal void Step(float dt)
        {
            if (bodyType == RigidbodyType2D.Static) { force = impulse = Vector2.zero; torque = 0f; return; }
            if (movePosition.HasValue) { position = movePosition.Value; movePosition = null; }
            if (moveRotation.HasValue) { rotation = moveRotation.Value; moveRotation = null; }
            if (bodyType == RigidbodyType2D.Dynamic && !sleeping)
            {
                float m = Math.Max(mass, 1e-4f);
                var v = velocity + (Physics2D.gravity * gravityScale + force / m) * dt + impulse / m;
                v *= 1f / (1f + drag * dt);
                if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0f;
                if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0f;
                velocity = v;
                if (!freezeRotation)
                {
                    angularVelocity += torque / Math.Max(inertia, 1e-4f) * Mathf.Rad2Deg * dt;
                    angularVelocity *= 1f / (1f + angularDrag * dt);
                }
                else angularVelocity = 0f;
            }
            force = impulse = Vector2.zero; torque = 0f;
            if (sleeping) return;
            var delta = velocity * dt;
            if (bodyType == RigidbodyType2D.Dynamic) Physics2D.SweepMove(this, delta);
            else if (delta != Vector2.zero) position += delta;
            if (angularVelocity != 0f && !freezeRotation) rotation += angularVelocity * dt;
        }
    }
}
