// Stand-in for MoreMountains.CorgiEngine: CorgiController, which moves its transform by the forces set on it, with gravity and ray tests against platform colliders.
using System;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    [Serializable]
    public class CorgiControllerParameters
    {
        public float Gravity = -30f;
        public Vector2 MaxVelocity = new Vector2(100f, 100f);
        /// <summary>
        /// Slopes are not handled in this stub, and MaximumSlopeAngle is never read; Corgi Engine's
        /// controller lets the character walk up and down slopes up to this angle.
        /// </summary>
        public float MaximumSlopeAngle = 30f;
    }

    public class CorgiControllerState
    {
        public bool IsCollidingRight { get; set; }
        public bool IsCollidingLeft { get; set; }
        public bool IsCollidingAbove { get; set; }
        public bool IsCollidingBelow { get; set; }
        public bool IsGrounded => IsCollidingBelow;
        public bool WasGroundedLastFrame { get; set; }
        public bool JustGotGrounded { get; set; }
        public bool TouchingLevelBounds { get; set; }

        public void Reset()
        {
            IsCollidingLeft = IsCollidingRight = IsCollidingAbove = IsCollidingBelow = false;
            JustGotGrounded = false;
        }
    }

    [RequireComponent(typeof(BoxCollider2D))]
    public class CorgiController : MonoBehaviour
    {
        /// the local player's controller: the first made live, then the one the local player drives
        public static CorgiController Instance;

        public CorgiControllerParameters DefaultParameters = new CorgiControllerParameters();
        /// <summary>
        /// Always DefaultParameters here; Corgi Engine's controller returns its override parameters
        /// instead while they are set.
        /// </summary>
        public CorgiControllerParameters Parameters => DefaultParameters;
        public CorgiControllerState State { get; protected set; } = new CorgiControllerState();
        /// layers the controller stands on and is stopped by (none until the prefab sets its platform layers)
        public LayerMask PlatformMask = 0;
        /// optional level edges; a zero size means none
        public Bounds LevelBounds;

        public Vector2 Speed => _speed;

        protected Vector2 _speed;
        protected bool _gravityActive = true;
        protected bool _collisionsOn = true;
        protected BoxCollider2D _boxCollider;
        const float Skin = 0.02f;

        protected virtual void Awake()
        {
            if (Instance == null) Instance = this;
            _boxCollider = GetComponent<BoxCollider2D>();
        }

        protected virtual void OnDestroy()
        {
            if (Instance == this) Instance = null;
        }

        public virtual void SetForce(Vector2 force) => _speed = force;
        public virtual void SetHorizontalForce(float x) => _speed.x = x;
        public virtual void SetVerticalForce(float y) => _speed.y = y;
        public virtual void AddHorizontalForce(float x) => _speed.x += x;
        public virtual void GravityActive(bool state) => _gravityActive = state;
        public virtual void CollisionsOn() => _collisionsOn = true;
        public virtual void CollisionsOff() => _collisionsOn = false;
        public virtual void SetTransformPosition(Vector2 position) => transform.position = new Vector3(position.x, position.y, transform.position.z);

        /// Moves after every script's Update, so forces set this frame apply this frame.
        protected virtual void LateUpdate()
        {
            float dt = Time.deltaTime;
            if (dt <= 0f) return;
            State.WasGroundedLastFrame = State.IsGrounded;
            State.Reset();
            if (_gravityActive) _speed.y += Parameters.Gravity * dt;
            _speed.x = Mathf.Clamp(_speed.x, -Parameters.MaxVelocity.x, Parameters.MaxVelocity.x);
            _speed.y = Mathf.Clamp(_speed.y, -Parameters.MaxVelocity.y, Parameters.MaxVelocity.y);

            Vector2 move = _speed * dt;
            if (_collisionsOn && _boxCollider != null)
            {
                move.x = CastHorizontally(move.x);
                move.y = CastVertically(move.y, move.x);
            }
            var p = transform.position + new Vector3(move.x, move.y, 0f);
            State.TouchingLevelBounds = false;
            if (LevelBounds.size.x > 0f || LevelBounds.size.y > 0f)
            {
                var min = LevelBounds.min; var max = LevelBounds.max;
                if (p.x <= min.x || p.x >= max.x || p.y <= min.y || p.y >= max.y) State.TouchingLevelBounds = true;
                p.x = Mathf.Clamp(p.x, min.x, max.x);
                p.y = Mathf.Clamp(p.y, min.y, max.y);
            }
            transform.position = p;

            if (State.IsCollidingBelow && _speed.y < 0f) _speed.y = 0f;
            if (State.IsCollidingAbove && _speed.y > 0f) _speed.y = 0f;
            if ((State.IsCollidingLeft && _speed.x < 0f) || (State.IsCollidingRight && _speed.x > 0f)) _speed.x = 0f;
            State.JustGotGrounded = State.IsGrounded && !State.WasGroundedLastFrame;
        }

        float CastHorizontally(float dx)
        {
            var b = _boxCollider.bounds;
            float dir = dx > 0f ? 1f : dx < 0f ? -1f : 0f;
            if (dir == 0f)
            {
                // still: touching walls on either side is still a collision
                State.IsCollidingLeft = Nearest(SideOrigins(b, -1f), Vector2.left, Skin * 2f) < float.MaxValue;
                State.IsCollidingRight = Nearest(SideOrigins(b, 1f), Vector2.right, Skin * 2f) < float.MaxValue;
                return 0f;
            }
            float d = Nearest(SideOrigins(b, dir), new Vector2(dir, 0f), Mathf.Abs(dx) + Skin);
            if (d == float.MaxValue) return dx;
            if (dir < 0f) State.IsCollidingLeft = true; else State.IsCollidingRight = true;
            return dir * Mathf.Max(0f, d - Skin);
        }

        float CastVertically(float dy, float dx)
        {
            var b = _boxCollider.bounds;
            b.center += new Vector3(dx, 0f, 0f);
            float dir = dy > 0f ? 1f : -1f;
            float d = Nearest(EdgeOrigins(b, dir), new Vector2(0f, dir), Mathf.Abs(dy) + Skin);
            if (d == float.MaxValue) return dy;
            if (dir < 0f) State.IsCollidingBelow = true; else State.IsCollidingAbove = true;
            return dir * Mathf.Max(0f, d - Skin);
        }

        static Vector2[] SideOrigins(Bounds b, float dir)
        {
            float x = dir > 0f ? b.max.x - Skin : b.min.x + Skin;
            // This stub probes each side with three rays; Corgi Engine's controller casts a
            // configurable number of horizontal and vertical rays.
            return new[] { new Vector2(x, b.min.y + Skin * 2f), new Vector2(x, b.center.y), new Vector2(x, b.max.y - Skin * 2f) };
        }

        static Vector2[] EdgeOrigins(Bounds b, float dir)
        {
            float y = dir > 0f ? b.max.y - Skin : b.min.y + Skin;
            return new[] { new Vector2(b.min.x + Skin * 2f, y), new Vector2(b.center.x, y), new Vector2(b.max.x - Skin * 2f, y) };
        }

        /// Distance to the nearest solid collider (not this object's, not a trigger) along the rays, or float.MaxValue.
        float Nearest(Vector2[] origins, Vector2 direction, float length)
        {
            float best = float.MaxValue;
            foreach (var o in origins)
                foreach (var hit in Physics2D.RaycastAll(o, direction, length + Skin, PlatformMask))
                {
                    if (hit.collider == null || hit.collider.isTrigger || hit.collider.transform.IsChildOf(transform)) continue;
                    if (hit.distance < best) best = hit.distance;
                }
            return best;
        }
    }
}
