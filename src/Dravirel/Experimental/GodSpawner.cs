/*
 * Spawns a copy of the enemy prefab on the server, either when the owning client presses Z or when
 * SpawnMob is called. When the copy is a summon, its stats are scaled by the caster Unit's
 * magicAttack and it is given the object to follow. All of this happens before NetworkServer.Spawn
 * puts it on the network.
 */
using Mirror;
using Dravirel.UtilityAI;
using UnityEngine;

namespace Dravirel.Experimental {
    public class GodSpawner : NetworkBehaviour {
        public GameObject enemy;

        public Transform spawnPoint;

        public bool useKey = true;

        public bool isSummon = false;
        
        public Unit caster;

        public GameObject summonFollowPoint;

        private void Awake() {
            caster = GetComponent<Unit>();
        }

        private void Update() {
            // Only the client with authority over this object reads input, so other copies never
            // send the command.
            if (!hasAuthority) {
                return;
            }
            
            if (useKey && Input.GetKeyDown(KeyCode.Z)) {
                CmdSpawnThatShit();
            }
        }

        public void SpawnMob() {
            CmdSpawnThatShit();
        }

        /// <summary>
        /// Mirror runs this on the server when it is called from the client that has authority.
        /// </summary>
        [Command]
        public void CmdSpawnThatShit() {
            var enemyInstantiate = Instantiate(enemy, spawnPoint.transform.position, Quaternion.identity);

            if (isSummon) {
                Unit status = enemyInstantiate.GetComponent<Unit>();
                // With magicAttack 50, hp is multiplied by 5, while armor and magicArmor are
                // multiplied by 2; each stat has its own divisor.
                status.hp = status.hp * (caster.magicAttack / 10);
                status.armor = status.armor * (caster.magicAttack / 25);
                status.magicArmor = status.magicArmor * (caster.magicAttack / 25);
                status.physicAttack = status.physicAttack * (caster.magicAttack / 14);
                // The spawned prefab must carry SummonFlyMeleeUtilityAI, otherwise GetComponent
                // returns null here.
                status.GetComponent<SummonFlyMeleeUtilityAI>().father = summonFollowPoint;
            }

            NetworkServer.Spawn(enemyInstantiate);
        }
    }
}
