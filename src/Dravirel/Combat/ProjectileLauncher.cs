using UnityEngine;

namespace Dravirel.Combat
{
    using Time = UnityEngine.Time;
    /// <summary>
    /// Spawns a projectile from origin and gives it a straight, gravity-free velocity.
    /// </summary>
    public class ProjectileLauncher : MonoBehaviour
    {
        public Transform origin;
        public Vector2 direction;
        public float velocity;
        public GameObject projectile;
        public GameObject photonViewHolder;

        [SerializeField]
        private ProjectileInstantiator _projectileInstantiator;

        public bool invertDirection;

        /// <summary>
        /// Launch on direction and velocity with damage and hability to invert direction if inverted
        /// </summary>
        /// <param name="damage"> </param>
        public void Launch(float damage, bool inverted)
        {
            GameObject go = _projectileInstantiator.Instantiate(projectile, origin.position, damage, inverted);

            Rigidbody2D rigidbody = go.GetComponent<Rigidbody2D>();
            var simpleHitter = go.GetComponent<Dravirel.DefinitiveCombat.NetworkSimpleHitter>();

            rigidbody.gravityScale = 0;

            Vector2 newDirection = direction;

            // The direction is reversed only if the launcher allows it and the launch is inverted.
            // The sprite is mirrored either way.
            if (invertDirection && inverted == true)
                newDirection = -newDirection;

            // The velocity is scaled by the fixed step, as SpeedKeeper scales it, so the start speed
            // does not depend on frame rate. SpeedKeeper receives the unscaled value.
            rigidbody.velocity = newDirection * velocity * Time.fixedDeltaTime;

            Dravirel.Physics.SpeedKeeper speedKeeper = go.GetComponent<Dravirel.Physics.SpeedKeeper>();
            if(speedKeeper != null)
            {
                speedKeeper.speed = newDirection * velocity;
            }
        }
    }
}
