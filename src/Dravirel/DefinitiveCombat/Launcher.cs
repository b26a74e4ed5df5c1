/*
 * Spawns projectile prefabs at a launch point, optionally mirrored, and sends them along a fixed
 * direction or toward a target position. On the copy flagged isServer, the hitter and damager are
 * bound to the owner's Unit, so only that copy resolves hits; copies spawned through the RPCs are
 * visual replicas. LaunchOnNetwork launches a hit-resolving copy locally, then sends a Command so
 * the server replays the launch on the other clients.
 */
using Mirror;
using UnityEngine;
using Dravirel.Physics;

namespace Dravirel.DefinitiveCombat
{
    using Time = UnityEngine.Time;
    public class Launcher : NetworkBehaviour
    {
        public Unit unit;
        public Vector2 velocity = new Vector2(20, 0);
        public Vector2 defaultDirection = new Vector2(1, 0);
        public Transform launchPoint;
        public GameObject prefab;
        public bool invertDirection;
        public void Start()
        {
            unit = GetComponent<Unit>();
        }
        /// <summary>
        /// Mirroring negates the x scale of the projectile and of its direct children only, so
        /// deeper descendants keep their scale. The damager's unit is filled only if the prefab
        /// left it empty.
        /// </summary>
        public GameObject InstantiateProjectile(bool inverted, bool isServer = false)
        {
            var projectile = Instantiate(prefab, launchPoint.position, Quaternion.identity);

            if (isServer)
            {
                var hitter = projectile.GetComponent<NetworkProjectileHitter>();
                hitter.unit = unit;
                hitter.isServer = true;
                var damager = projectile.GetComponent<NetworkDamager>();
                if (damager.unit == null)
                {
                    damager.unit = unit;
                }
            }

            if (inverted)
            {
                var scale = projectile.transform.localScale;
                scale.x *= -1;
                projectile.transform.localScale = scale;
                for (var i = 0; i < projectile.transform.childCount; i++)
                {
                    var child = projectile.transform.GetChild(i);
                    var childScale = child.localScale;
                    childScale.x *= -1;
                    child.localScale = childScale;
                }
            }
            return projectile;
        }

        public void Launch(bool inverted, bool isServer = false)
        {
            var projectile = InstantiateProjectile(inverted, isServer);
            var rigidbody = projectile.GetComponent<Rigidbody2D>();
            rigidbody.gravityScale = 0;

            var direction = defaultDirection;

            if (inverted)
                direction *= -1;

            // The vectors are multiplied component-wise: with velocity (20, 0), direction (-1, 0)
            // and a fixedDeltaTime of 0.02, the body gets (-0.4, 0), while SpeedKeeper gets the
            // unscaled (-20, 0).
            rigidbody.velocity = direction * velocity * Time.fixedDeltaTime;
            var speedKeeper = projectile.GetComponent<SpeedKeeper>();
            if (speedKeeper != null)
            {
                speedKeeper.speed = direction * velocity ;
            }
        }

        public void Launch(Vector2 position, bool isServer = false)
        {
            var projectile = default(GameObject);
            // Because velocity multiplies this direction component-wise, a y velocity of 0 drops
            // vertical aim: direction (0.6, 0.8) with velocity (20, 0) gives (12, 0) before the
            // time scaling.
            var direction = ( position - (Vector2)launchPoint.position).normalized;

            // Facing is decided from the launcher's own position, not the launch point, and a
            // target level with it counts as left.
            if (transform.position.x >= position.x)
            {
                projectile = InstantiateProjectile(true, isServer);
            }
            else
            {
                projectile = InstantiateProjectile(false, isServer);
            }
            var rigidbody = projectile.GetComponent<Rigidbody2D>();
            rigidbody.gravityScale = 0;

            rigidbody.velocity = direction * velocity * Time.fixedDeltaTime;
            var speedKeeper = projectile.GetComponent<SpeedKeeper>();
            if (speedKeeper != null)
            {
                speedKeeper.speed = direction * velocity;
            }
        }

        [Command]
        public void CmdLaunch(bool inverted)
        {
            RpcLaunch(inverted);
        }

        [ClientRpc]
        public void RpcLaunch(bool inverted)
        {
            // The authority client already spawned its own copy in LaunchOnNetwork, so it skips
            // this one to avoid a duplicate.
            if (hasAuthority)
                return;
            Launch(inverted);
        }
        public void LaunchOnNetwork(bool inverted)
        {
            Launch(inverted, true);
            CmdLaunch(inverted);
        }

        public void LaunchOnNetworkWithPosition(Vector2 position)
        {
            Launch(position, true);
            RpcLaunchWithPosition(position);
        }

        [ClientRpc]
        public void RpcLaunchWithPosition(Vector2 position)
        {
            // The server, including a host, already launched its own copy in
            // LaunchOnNetworkWithPosition.
            if (isServer)
                return;
            Launch(position);
        }
    }
}
