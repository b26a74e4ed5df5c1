/*
 * Casts a 2D ray capped at a set distance and filtered by a layer mask, and returns the hit, whose
 * collider is null on a miss.
 */
using UnityEngine;

namespace Noyah.AI
{
    public class AISensor
    {
        public AISensor(float distance, LayerMask mask)
        {
            this.distance = distance;
            this.mask = mask;
        }

        public float distance;
        public LayerMask mask;

        public RaycastHit2D Fire(Vector2 origin, Vector2 direction)
        {
            return Physics2D.Raycast(origin, direction, distance, (int)mask);
        }
    }
}
