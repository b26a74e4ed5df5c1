/*
 * On the server, Dead destroys this NPC's networked object for every client if NpcName has an
 * entry in MistsOfNoyah.NpcStates. Clients and unlisted names do nothing.
 */
using Dravirel.Game;
using Dravirel.Singletons;
using Dravirel.Save;
using UnityEngine;
using Mirror;

namespace Dravirel.NPC
{
	public class NPCDead : NetworkBehaviour {
   
        public string NpcName;

        public void Dead ()
        {
            if (!isServer) {
                return;
            }

            if (AccessUtility.MistsOfNoyah.NpcStates.ContainsKey(NpcName)) {
                NetworkServer.Destroy(this.gameObject);
            }
        }
    }

}
