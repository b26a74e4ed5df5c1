/*
 * Spawns the particle prefab at a given enemy's position with identity rotation; the instance is
 * neither parented nor destroyed here.
 */
using Mirror;
using UnityEngine;

namespace Dravirel.FX {
    public class CombatParticleOnEnemy : MonoBehaviour {
        public GameObject particle;

        public void PlayHitParticle(GameObject enemy) {
            Instantiate(particle, enemy.transform.position, Quaternion.identity);
        }

        void Start() {}

        void Update() {}
    }
}
