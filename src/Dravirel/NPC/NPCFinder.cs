/*
 * A networked NPC marker driven by the PlayMaker FSM on FSMObj. RpcOnFound sends "OnFound" to that
 * FSM only on clients that are not the server, so a host skips it. DeleteNpc destroys the object
 * for everyone when called on the server and is ignored on clients.
 */
using Dravirel.Game;
using Dravirel.Singletons;
using Dravirel.Save;
using UnityEngine;
using Mirror;

namespace Dravirel.NPC {
    public class NPCFinder : NetworkBehaviour {

        public string NpcName;

        public bool founded;
        public GameObject FSMObj;
        PlayMakerFSM _fsm;

        public GameObject NPCPrefab;

        private void Start() {
            // FSMObj must be assigned and carry a PlayMakerFSM before RpcOnFound arrives.
            _fsm = FSMObj.GetComponent<PlayMakerFSM>();
        }

        [Server]
        public void Found() {
        }

        [ClientRpc]
        public void RpcOnFound() {
            if (!isServer) {
                this._fsm.SendEvent("OnFound");
            }
        }

        public void DeleteNpc() {

            if (!isServer) {
                return;
            }

            NetworkServer.Destroy(gameObject);
        }
    }

}
