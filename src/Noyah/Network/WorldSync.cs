/*
 * Forwards the host's world seed to the other Photon players and rebuilds the world when it
 * arrives. Sync sends only from the master client, as a buffered RPC to others, so players who
 * join later also receive it. The RPC reseeds SeedManager, runs worldMaker.Init and logs the first
 * and last five generated numbers along with their count.
 */
using System;
using Mirror;
using Photon.Pun;
using Dravirel.World;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Noyah.Network
{
    public class WorldSync: MonoBehaviourPunCallbacks
    {
        public WorldMaker worldMaker;
        
        public void Sync(int seed)
        {
            if (PhotonNetwork.IsMasterClient)
            {
                // The string must match the RPC method's name exactly, or Photon cannot route the
                // call.
                PhotonView.Get(this).RPC("SendSeedAnCreateWorldRPG", RpcTarget.OthersBuffered, seed);
            }
        }
        
        [PunRPC]
        public void SendSeedAnCreateWorldRPG(int seed)
        {
            Debug.Log(seed);
            SeedManager.randomizer = new Randomizer(seed);
            SeedManager.seed = seed;
            
            worldMaker.Init();
            
            Debug.Log("===============================================================");
            
            for (int i = 0; i < 5; i++)
            {
                Debug.Log(SeedManager.randomizer.generatedNumbers[i]);
            }
            
            Debug.Log("===============================================================");
            
            for (int i = SeedManager.randomizer.generatedNumbers.Count - 5; i < SeedManager.randomizer.generatedNumbers.Count; i++)
            {
                Debug.Log(SeedManager.randomizer.generatedNumbers[i]);
            }
            
            Debug.Log("===============================================================");
            Debug.Log(SeedManager.randomizer.generatedNumbers.Count);
        }
    }
}
