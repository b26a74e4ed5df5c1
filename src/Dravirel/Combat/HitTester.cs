/*
 * Stores in objectToHit the last object tagged DemagableGatherEntity to enter this 2D trigger,
 * replacing any earlier one.
 */
using UnityEngine;

namespace Dravirel.Combat
{
    public class HitTester : MonoBehaviour
    {
        public GameObject objectToHit;
        public float hitAmount = 50f;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.tag.Equals("DemagableGatherEntity"))
            {
                objectToHit = collision.gameObject;
            }
        }
    }
}
