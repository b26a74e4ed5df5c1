/*
 * On the server, spawns a pair of networked portal objects at this object's position and shares
 * them and an inUse flag with clients through Mirror SyncVars. On every peer, Update copies inUse
 * onto both portals' colliders and first child, so the portals stay invisible and untouchable
 * while idle. On the server, Update clears inUse once timeActive seconds have passed since
 * lastActive. PortalManager.ActivePortal runs on the server: it sets inUse, moves the biome portal
 * and then calls ActivatePortal. ActivatePortal stamps the start time and, for risky portals, may
 * spawn mobs at the biome portal.
 */
using System.Collections.Generic;
using Mirror;
using UnityEngine;

namespace Dravirel.Portals
{
    using Time = UnityEngine.Time;
    public class NetworkPortalManager : NetworkBehaviour
    {
        public GameObject portal;

        public GameObject fade;

        [SyncVar] public GameObject townPortal;
        public GameObject NetworktownPortal { get => townPortal; set => townPortal = value; } // Mirror weaver property (no hook)
        [SyncVar] public GameObject biomePortal;
        public GameObject NetworkbiomePortal { get => biomePortal; set => biomePortal = value; } // Mirror weaver property (no hook)
        [SyncVar] public bool inUse;
        public bool NetworkinUse { get => inUse; set => inUse = value; } // Mirror weaver property (no hook)


        /// <summary>
        /// Set only by ActivatePortal and not synced, so only the peer that called ActivatePortal
        /// holds the real start time.
        /// </summary>
        public float lastActive;

        [Header("If it's Risky")]
        public bool isRisky;
        public float timeActive = 120f;
        public int mobCount = 2;
        public float chanceToSpawn = 25;

        public List<GameObject> mobs = new List<GameObject>();

        private void Start() 
        {
            if(isServer)
            {
                SpawnPortals();
            }
        }

        private void SpawnPortals()
        {
            GameObject _townPortal = Instantiate(portal, transform.position, Quaternion.identity);
            GameObject _biomePortal = Instantiate(portal, transform.position, Quaternion.identity);

            NetworkServer.Spawn(_townPortal);
            NetworkServer.Spawn(_biomePortal);


            NetworktownPortal = _townPortal;
            NetworkbiomePortal = _biomePortal;
        }

        private void Update() 
        {
            // On clients the SyncVar references can still be null before the spawned portals
            // arrive, so Update waits for both of them.
            if (NetworktownPortal == null || NetworkbiomePortal == null) return;

            NetworktownPortal.GetComponent<Collider2D>().enabled = inUse;
            NetworkbiomePortal.GetComponent<Collider2D>().enabled = inUse;

            NetworktownPortal.transform.GetChild(0).gameObject.SetActive(inUse);
            NetworkbiomePortal.transform.GetChild(0).gameObject.SetActive(inUse);

            if(inUse)
            {
                if(isServer)
                {
                    // Example: lastActive 10 and timeActive 120 keep the portals open until
                    // Time.time passes 130.
                    if(Time.time > (lastActive + timeActive))
                    {
                        NetworkinUse = false;
                    }
                }
            }
        }

        public void ActivatePortal(){            
            lastActive = Time.time;

            if(isRisky)
            {
                // Random.Range with ints excludes its max, so the roll is 0–100. With
                // chanceToSpawn 25, the 26 values 0–25 pass, about 25.7%.
                if(Random.Range(0, 101) <= chanceToSpawn)
                {
                    // One mob type is picked for the whole batch, so all mobCount spawns are
                    // copies of mobs[j]. The mobs list must hold at least one entry.
                    int j = Random.Range(0, mobs.Count);

                    for(int i = 0; i < mobCount; i++)
                    {                    
                        NetworkServer.Spawn(Instantiate(mobs[j], NetworkbiomePortal.transform.position, Quaternion.identity));
                    }
                }
            }
        }
    }
}
