/*
 * Moves a shared portal to a requested spot and records the room it came from. Any client may call
 * OpenPortal, which sends a command to the server. On the server, fromRoom is synced and the
 * position is reapplied by a coroutine.
 */
using System.Collections;
using Mirror;
using Dravirel.Helpers;
using UnityEngine;

public class NetworkPortal : NetworkBehaviour {
    
    public static NetworkPortal Instance;
    [SyncVar]
    public string fromRoom = "none";
    
    
    void Start() {
        Instance = this;
    }

    public void OpenPortal(Vector3 position,string from) {
        CmdOpenPortal(new Vector3(position.x, position.y, 0),from);
    }

    [Command(requiresAuthority = false)]
    public void CmdOpenPortal(Vector3 position,string from) {
        fromRoom = from;
        // Stopping first means a new request replaces any placement still in progress.
        StopCoroutine("SyncPosition");
        StartCoroutine("SyncPosition", position);
    }

    public IEnumerator SyncPosition(Vector3 position) {
        // The position is written 15 times at 0.1 s intervals, over about 1.5 seconds.
        for (int i = 0; i < 15; i++) {
            yield return new WaitForSeconds(0.1f);
            transform.position = position;
        }
    }
    
    void Update(){
        
    }

}
