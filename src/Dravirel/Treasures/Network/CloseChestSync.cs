/*
 * Lets a non-master player tell the Photon master client that a chest is no longer open.
 * CloseChest sends the chunk and child indices to the master. The master looks the chest up
 * through GetChest and clears its inUse flag.
 */
using System.Linq;
using Photon.Pun;
using Dravirel.Items;
using Dravirel.Treasures;
using Dravirel.Treasures.Network;
using Dravirel.World;
using Dravirel.World.Entities;
using Project.Framework.Items;
using UnityEngine;

namespace Dravirel.Treasures.Network
{
    public class CloseChestSync : MonoBehaviour
    {
        private ChunkQuadrantRepository _worldChunks;
        private PhotonView _photonView;

        public void Start()
        {
            _worldChunks = GameObject.FindGameObjectWithTag("WorldChunksRepository").GetComponent<ChunkQuadrantRepository>();
            _photonView = PhotonView.Get(this);
        }

        public void CloseChest(int chunkIndex, int childIndex)
        {
            _photonView.RPC("CloseChestRPC", RpcTarget.MasterClient, chunkIndex, childIndex);
        }

        [PunRPC]
        public void CloseChestRPC(int chunkIndex, int childIndex)
        {
            // If the chest cannot be found there is nothing to change, so the request is dropped.
            Chest chest = GetChest(chunkIndex, childIndex);
            if (chest != null)
            {
                chest.inUse = false;
            }
        }

        /// <summary>
        /// Walks the chunk list, the entity table and the spawned instance in turn. It returns null
        /// at the first missing link, or when the instance has no Chest component.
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
