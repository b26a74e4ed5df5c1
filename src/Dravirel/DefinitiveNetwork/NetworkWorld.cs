/*
 * Shares one world seed between server and clients and starts world generation with it. The server
 * either draws a fresh seed for a new world or takes the saved id and seed, then writes the seed
 * into a SyncVar that clients read. Each side seeds SeedManager and calls WorldMaker.Init, and
 * worldGenerated limits this to one run per instance. A new world also gets a GUID id that is
 * registered with PersistenceManager.
 */
using System;
using Mirror;
using Dravirel.DefinitiveNetwork;
using Dravirel.Game;
using Dravirel.Helpers;
using Dravirel.Singletons;
using Dravirel.World;
using UnityEngine;

namespace Dravirel.DefinitiveNetwork
{
    public class NetworkWorld : NetworkBehaviour
    {
        public bool worldGenerated;
        public WorldMaker worldMaker;

        /// <summary>
        /// Initial value, kept until the server writes a seed.
        /// </summary>
        [SyncVar] public int seed = -1300;
        [SyncVar] public string id = "";
        
        NetworkIdentity _networkIdentity;

        public new void Awake()
        {
            AccessUtility.networkWorld = this;

            worldMaker = GameObject.FindGameObjectWithTag("SpawnManager").GetComponent<WorldMaker>();

            _networkIdentity = GetComponent<NetworkIdentity>();
        }

        // Start is called before the first frame update
        public void Start()
        {
            MakeWorld();
        }

        public void MakeWorld()
        {
            if (worldGenerated) return;

            // A local copy is used so that the server can pick its seed before the SyncVar is
            // written.
            var seed = this.seed;

            Debug.Log(isServer);
            Debug.Log(isClient);
            Debug.Log(isLocalPlayer);
            Debug.Log(_networkIdentity);

            if (isServer)
            {
                if (Game.World.worldNew)
                {
                    // Random.Range with int arguments excludes the upper bound, so the seed falls
                    // in 0 to 999999998.
                    seed = UnityEngine.Random.Range(0, 999999999);
                }
                else
                {
                    id = Game.World.id;
                    seed = Game.World.seed;
                }
            }

            Debug.Log(seed);
            SeedManager.randomizer = new Randomizer(seed);
            SeedManager.seed = seed;

            if (isServer && Game.World.worldNew)
            {
                id = Guid.NewGuid().ToString();
                Game.World.id = id;

                PersistenceManager.AddWorld(seed, id, PersistenceManager.isMultiplayer);
            }
            
            // Written back to the SyncVar so that clients receive the server's seed.
            this.seed = seed;

            worldGenerated = true;
            worldMaker.Init();
        }

        private void OnGUI()
        {
            GUI.Label(new Rect(10, 10, 400, 40), seed.ToString());
        }
    }
}
