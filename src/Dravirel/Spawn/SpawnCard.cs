/*
 * Spawns mobs on a timer from this object's position, but only while no connected player is near
 * it. Start reads the shared SpawnManager and schedules Spawn. Each Spawn call refreshes the list
 * of player transforms and asks SpawnManager to create a mob through its capped overload.
 */
using System.Collections.Generic;
using System.Linq;
using Mirror;
using Dravirel.DefinitiveNetwork;
using Dravirel.Network;
using Dravirel.Singletons;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Dravirel.Spawn{
    public class SpawnCard : MonoBehaviour{
        SpawnManager spawnManager;
        List<Transform> clients = new List<Transform>();
        int count;
        public void Start()
        {
            clients = new List<Transform>();
            spawnManager = AccessUtility.spawnManager;
            // The interval is read once: a spawnRate of 2 gives a call every 5 seconds after a 1
            // second delay. Later rate changes do not affect this card.
            InvokeRepeating("Spawn", 1, 10/AccessUtility.spawnManager.spawnRate);
            
            // Only the server gathers player transforms; on clients the list stays empty.
            if (NetworkInfo.isServer)
            {
                List<NetworkConnectionToClient> connections = NetworkServer.connections.Values.ToList(); 
            
                clients.Clear();
                foreach (NetworkConnectionToClient conn in connections)
                {
                    // Connections that have no player object yet are skipped.
                    if (conn.identity != null)
                    {
                        clients.Add(conn.identity.transform);
                    }
                }
            }
        }
        
        public void Spawn(){
            // The distance test runs before the refresh below, so it uses the players gathered at
            // Start or on the previous call.
            if(NetworkInfo.isServer && IsThisPointIdeal(transform.position)){
                List<NetworkConnectionToClient> connections = NetworkServer.connections.Values.ToList(); 
            
                clients.Clear();
                foreach (NetworkConnectionToClient conn in connections)
                {
                    if (conn.identity != null)
                    {
                        clients.Add(conn.identity.transform);
                    }
                }
                // The bool overload is used so the 30-mob cap applies.
                if(spawnManager.InstantiateEnemy(transform.position, true)){
                    count++;
                }
            }
        }

        bool IsThisPointIdeal(Vector3 point){
            for(int i = 0; i < clients.Count; i++){
                Transform current = clients[i];
                // Being exactly 40 units away still blocks spawning.
                if(current != null && Vector2.Distance(current.position, point) <= 40) return false;
            }
            return true;
        }
    }
}
