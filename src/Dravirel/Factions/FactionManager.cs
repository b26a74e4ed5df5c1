/*
 * Tracks one faction's building count and runs its invasion event. On each time period the
 * director calls SpawnFactionBuilding, which may add a building. Once the count reaches
 * buildingsToCallEvent while the world event is "none" or "rain", the count resets and an invasion
 * starts: the shared event changes on every client and the portal object is shown. StopAttack ends
 * the invasion and clears the event. A separate pair of counters limits how many building
 * instances are placed on chunks.
 */
using Mirror;
using Dravirel.Singletons;
using UnityEngine;

namespace Dravirel.Factions {
    public class FactionManager : NetworkBehaviour {
        public float chanceToSpawnWhenDayPass = 25;

        public FactionsDirector director;

        public int buildingsToCallEvent = 5;

        public int maxBuildings = 20;

        public FactionKind type;

        /// <summary>
        /// Mirror SyncVars: values set on the server are sent to clients.
        /// </summary>
        [SyncVarAttribute]
        public int currentBuildings;

        [SyncVarAttribute]
        public int spawnedBuildings;

        public Notification notification;

        public string message;

        public string invasionMessage;

        public string eventKey = "faction";

        public GameObject InvasionObject;

        [SyncVarAttribute]
        public bool invasionActive = false;

        public void Start() {
            HidePortals();
        }

        public void ShowPortals() {
            InvasionObject.SetActive(true);
        }

        public void HidePortals() {
            InvasionObject.SetActive(false);
        }

        /// <summary>
        /// Portal visibility follows invasionActive every frame, so clients track the synced flag
        /// without any separate call.
        /// </summary>
        public void Update() {
            if (invasionActive) {
                ShowPortals();
                return;
            }

            HidePortals();
        }

        public void SpawnFactionBuilding() {
            // No buildings are added until daysPassed reaches 6.
            if (AccessUtility.dayCounter.daysPassed < 6) {
                return;
            }

            if (currentBuildings < maxBuildings) {
                // Random.Range with floats includes both ends, so with a chance of 25 a roll
                // between 0 and 101 succeeds about 25 times in 101.
                if (Random.Range(0f, 101f) <= chanceToSpawnWhenDayPass) {
                    CreateBuilding();
                }
            }
        }

        public void CreateBuilding() {
            currentBuildings++;
            StartAttack();
        }

        public void StartAttack() {
            string actualEventKey = AccessUtility.eventManager.actualEventKey;
            // An invasion cannot replace any event other than "none" or "rain". In that case the
            // count keeps its value and is checked again on the next CreateBuilding.
            if (actualEventKey.Equals("none") || actualEventKey.Equals("rain")) {
                if (currentBuildings >= buildingsToCallEvent) {
                    currentBuildings = 0;
                    invasionActive = true;
                    // Example: with buildingsToCallEvent at 5, the fifth building resets the count
                    // to 0 and starts the event.
                    RpcStartEvent();
                }
            }
        }

        public void StopAttack() {
            RpcClearEvent();
            currentBuildings = 0;
            invasionActive = false;
        }

        [ClientRpc]
        public void RpcClearEvent() {
            AccessUtility.eventManager.Clear();
        }

        [ClientRpc]
        public void RpcStartEvent() {
            AccessUtility.eventManager.Clear();
            AccessUtility.eventManager.SetEvent(eventKey);
        }

        public void DestroyBuilding() {
            currentBuildings--;
        }

        public bool SpawnBuildingOnChunk() {
            // Example: with currentBuildings 3 and spawnedBuildings 2, this returns true once and
            // then false until one of the counts changes.
            if (spawnedBuildings < currentBuildings) {
                spawnedBuildings++;
                return true;
            }

            return false;
        }

        public void DespawnBuildingOnChunk() {
            spawnedBuildings--;
        }
    }
}
