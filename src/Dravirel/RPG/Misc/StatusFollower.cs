/*
 * Keeps a pooled status particle on a pivot transform. Init arms it, stores the pivot and swaps in
 * a particle adapted to the sprite. Each LateUpdate then copies the pivot's position. Once the
 * pivot is destroyed, the follower disarms and despawns itself.
 */
using Lean.Pool;
using UnityEngine;

namespace Dravirel.RPG.Misc
{
	public class StatusFollower : MonoBehaviour
    {
        // Private
        private Transform pivot;

        // Public
        public bool enabled;
        public ParticleSystem fx;

        // Cache
        private Transform _transform;

        void Awake()
        {
            _transform = GetComponent<Transform>();
        }

        public ParticleSystem Init(Transform pivot, Sprite sprite)
        {
            enabled = true;

            this.pivot = pivot;

            fx = StatusParticleSpawner.AdaptSprite(gameObject, sprite);

            return fx;
        }

        /// <summary>
        /// Runs in LateUpdate so the position is copied after the pivot has moved this frame.
        /// </summary>
        private void LateUpdate()
        {
            if (!enabled)
                return;

            if (pivot == null && enabled)
            {
                enabled = false;
                LeanPool.Despawn(gameObject);
                return;
            }

            if (pivot == null)
                return;

            _transform.position = pivot.position;
        }
    }
}
