/*
 * Server-side distance culling for mobs. After Init, ShouldDespawn runs on a repeating timer and
 * destroys the networked object once no connected player is within despawnDistance. The static
 * ShouldSpawnStatic checks a candidate position against spawnDistance instead. Both scan every
 * server connection that has a player identity.
 */
using Mirror;
using Dravirel.Helpers;
using UnityEngine;

public class MobDistanceDespawner : MonoBehaviour {

    void Start() { }

    public void Init(bool startSpawn = false) {
        // Delay and period are equal, and startSpawn doubles both; despawnTime 5 gives checks at
        // 10, 20, 30 seconds.
        InvokeRepeating("ShouldDespawn", GodSpawner.Instance.despawnTime * (startSpawn ? 2 : 1), GodSpawner.Instance.despawnTime * (startSpawn ? 2 : 1));
    }
    
    private void ShouldDespawn() {
        foreach (NetworkConnectionToClient connection in NetworkServer.connections.Values) {
            if (connection != null && connection.identity != null) {
                Transform playerPos = connection.identity.transform;
                // A single player in range keeps the mob alive, because the method returns before
                // reaching Destroy.
                if(Vector2.Distance(transform.position, playerPos.position) < GodSpawner.Instance.despawnDistance) return;
            }
        }
        NetworkServer.Destroy(gameObject);
    }

    public static bool ShouldSpawnStatic(Vector2 position) {
        foreach (NetworkConnectionToClient connection in NetworkServer.connections.Values) {
            if (connection != null && connection.identity != null) {
                Transform playerPos = connection.identity.transform;
                if (Vector2.Distance(position, playerPos.position) < GodSpawner.Instance.spawnDistance) return true;
            }
        }
        return false;
    }
}
