/*
 * Moves a 2D projectile at a fixed velocity every physics step, and can schedule its own
 * destruction a set time after that call.
 */
using Mirror;
using Dravirel.UtilityAI;
using UnityEngine;
using RaycastHit2D = UnityEngine.RaycastHit2D;
using Time = UnityEngine.Time;
using Vector3 = UnityEngine.Vector3;

namespace Dravirel.Experimental {
    public class AcidProjectile : MonoBehaviour {
        [SerializeField]
        Rigidbody2D _rigidbody2D;

        public Vector3 projectilDirection;
        public float projectileSpeed;

        public float timeToDestroy = 4f;

        /// <summary>
        /// The countdown starts only when this is called, and it uses timeToDestroy as it stands at
        /// that moment (4 seconds by default).
        /// </summary>
        public void ScheduleDestruction() {
            Destroy(gameObject, timeToDestroy);
        }

        void FixedUpdate() {
            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep. So with direction
            // (1,0,0), speed 500 and a 0.02 s step the velocity is (10, 0). The z component is
            // dropped in the conversion to 2D.
            _rigidbody2D.velocity = projectilDirection * UnityEngine.Time.deltaTime * projectileSpeed;
        }
    }
}
