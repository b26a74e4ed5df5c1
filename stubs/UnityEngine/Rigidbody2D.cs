// Stand-in for Unity's Rigidbody2D: velocity, gravity, forces and drag integrated each physics step, swept against solid colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public sealed partial class Rigidbody2D : Component
    {
        internal Vector2 force, impulse;

        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        /// <summary>Forces act over the next physics step; impulses change the velocity at that step.</summary>
        public void AddForce(Vector2 f) => AddForce(f, ForceMode2D.Force);
        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Force) force += f; else impulse += f;
        }

        internal IEnumerable<Collider2D> Colliders() => gameObject.GetComponentsInChildren<Collider2D>().Where(c => c.attachedRigidbody == this);
        Shape2D[] SolidShapes() => Colliders().Where(c => c.Live && !c.isTrigger).SelectMany(c => c.WorldShapes()).ToArray();
        /// <summary>Sweeps the body's solid colliders along direction; the hits, nearest first, go into results.</summary>
        public int Cast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance)
            => Physics2D.Fill(Physics2D.CastShapes(SolidShapes(), direction, distance, contactFilter, this, null), results);

        internal override void Live() => Physics2D.Register(this);
        internal override void Cloned() { force = impulse = Vector2.zero; }

        /// <summary>One physics step of this body: gravity, forces and drag on a dynamic body, then the move.</summary>
        internal void Step(float dt)
        {
            if (bodyType == RigidbodyType2D.Static) { force = impulse = Vector2.zero; return; }
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                float m = Math.Max(mass, 1e-4f);
                var v = velocity + (Physics2D.gravity * gravityScale + force / m) * dt + impulse / m;
                velocity = v * (1f / (1f + drag * dt));
            }
            force = impulse = Vector2.zero;
            var delta = velocity * dt;
            if (bodyType == RigidbodyType2D.Dynamic) Physics2D.SweepMove(this, delta);
            else if (delta != Vector2.zero) position += delta;
        }
    }
}
