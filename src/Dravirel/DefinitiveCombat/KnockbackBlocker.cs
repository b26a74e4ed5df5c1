/*
 * Stops the referenced knockback whenever this trigger touches, on entry or while staying, a
 * collider whose layer is in whatIsCollision.
 */
using UnityEngine;

namespace Dravirel.DefinitiveCombat {
    public class KnockbackBlocker : MonoBehaviour {
        public Dravirel.RPG.PXKnockback knockback;
        public LayerMask whatIsCollision;
    
        void OnTriggerEnter2D(Collider2D other) {
            // OR-ing the layer bit into the mask leaves it unchanged only when that layer is
            // already in the mask.
            if (whatIsCollision == (whatIsCollision | (1 << other.gameObject.layer))) {
                knockback.StopKnockback();
            }
        }
    
        void OnTriggerStay2D(Collider2D other) {
            if (whatIsCollision == (whatIsCollision | (1 << other.gameObject.layer))) {
                knockback.StopKnockback();
            }
        }
    }
}
