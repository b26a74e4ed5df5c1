/*
 * Asks the Photon master client to open a chest. Request sends the chest's chunk and child
 * indices. The master locates the chest, has the LootSynchronizer on the same object send its
 * loot, and then starts the chest's expiration timer.
 */
using System.Linq;
using Photon.Pun;
using Dravirel.Loot.Network;
using Dravirel.World;
using Dravirel.World.Entities;
using UnityEngine;

namespace Dravirel.Treasures.Network
{
    public class RequestToOpenChest : MonoBehaviour
    {

        private ChunkQuadrantRepository _worldChunks;

        private LootSynchronizer _lootSynchronizer;

        public void Start()
        {
            _worldChunks = GameObject.FindGameObjectWithTag("WorldChunksRepository").GetComponent<ChunkQuadrantRepository>();
            // The LootSynchronizer must sit on this same GameObject, because RequestRPC uses it
            // directly.
            _lootSynchronizer = GetComponent<LootSynchronizer>();
        }

        public void Request(ChunkEntityIdentity identity)
        {
            PhotonView.Get(this).RPC("RequestRPC", RpcTarget.MasterClient, identity.chunkIndex, identity.entityChildIndex);
        }

        [PunRPC]
        public void RequestRPC(int chunkIndex, int childIndex)
        {
            Chest chest = GetChest(chunkIndex, childIndex);
            if(chest != null)
            {
                _lootSynchronizer.SyncLoot(chest, chunkIndex, childIndex);
                // Started after the loot is sent, and only on the master, since the request is
                // addressed only to it.
                chest._entityExpirationTimer.StartTimer();
            }
        }

        /// <summary>
        /// Returns null at the first missing chunk, entity, instance or Chest component.
        /// </summary>
        private Chest GetChest(int chunkIndex, int childIndex)
        {
            if (chunkIndex < 0 || chunkIndex >= _worldChunks.chunks.Count())
            {
                return null;
            }

            Chunk chunk = _worldChunks.chunks[chunkIndex];
            if (chunk.entityHolder.entities.ContainsKey(childIndex))
            {
                ChunkEntity entity = chunk.entityHolder.entities[childIndex];

                if (entity.concreteInstance != null)
                {
                    return entity.concreteInstance.GetComponent<Chest>();
                }
            }

            return null;
        }
    }
}
