/*
 * On the Photon master client, once the Damageable's health reaches zero, tells the faction to
 * remove the building for its chunk a single time.
 */
using Photon.Pun;
using Dravirel.Combat;
using Dravirel.World;
using UnityEngine;

namespace Dravirel.Factions {
    public class FactionDespawner : MonoBehaviour {
        private Damageable _damageable;
        public Chunk chunkInstance;
        public Faction factionInstance;
        public bool despawned;

        private void Start() {
            _damageable = GetComponent<Damageable>();
        }

        private void Update() {
            // despawned stops the removal from repeating on every later frame while health stays
            // at or below zero.
            if ((PhotonNetwork.IsMasterClient) && _damageable.currentHealthPoints <= 0 && !despawned) {
                factionInstance.RemoveBuilding(chunkInstance);
                despawned = true;
            }
        }
    }
}
