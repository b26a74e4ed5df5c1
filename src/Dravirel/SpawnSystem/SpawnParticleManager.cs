/*
 * Networked singleton that plays a pooled particle effect on every client: ShowParticle sends the
 * point's position through a ClientRpc, and each client spawns the prefab there and despawns it
 * after five seconds.
 */
using Lean.Pool;
using Mirror;
using UnityEngine;

namespace Dravirel.SpawnSystem {
    public class SpawnParticleManager : NetworkBehaviour {
        public static SpawnParticleManager Instance;

        public GameObject prefab;

        void Start() {
            Instance = this;
        }

        public void ShowParticle(Transform _point) {
            RpcShowParticle(_point.position);
        }

        [ClientRpc]
        public void RpcShowParticle(Vector3 position)
        {
            GameObject vfx = LeanPool.Spawn(prefab, position, Quaternion.identity, null);
            vfx.GetComponent<ParticleSystem>().Play();
            LeanPool.Despawn(vfx, 5);
        }
    }
}
