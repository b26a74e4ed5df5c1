/*
 * Relays a chest's expiration timer and its removal over Photon. The sending methods broadcast to
 * every other player. Each receiver finds the entity by chunk index in the world chunk repository
 * and by child index in that chunk's entity table, then updates its timer or hides its object. A
 * message naming an unknown chunk, an unknown child or an entity without an instance is ignored.
 */
using System.Linq;
using Photon.Pun;
using Dravirel.World;
using Dravirel.World.Entities;
using UnityEngine;

namespace Dravirel.Treasures.Network
{
    public class ChestTimerSync : MonoBehaviour
    {
        private PhotonView _photonView;

        private ChunkQuadrantRepository _worldChunks;

        void Start()
        {
            _photonView = PhotonView.Get(this);
            // Needs a GameObject tagged WorldChunksRepository that carries a
            // ChunkQuadrantRepository, and both RPC handlers depend on this lookup having run.
            _worldChunks = GameObject.FindGameObjectWithTag("WorldChunksRepository").GetComponent<ChunkQuadrantRepository>();
        }

        public void UpdateTimeOverNetwork(int chunkIndex, int childIndex, int currentTime)
        {
            _photonView.RPC("UpdateTimeOverNetworkRPC", RpcTarget.Others, chunkIndex, childIndex, currentTime);
        }

        [PunRPC]
        public void UpdateTimeOverNetworkRPC(int chunkIndex, int childIndex, int currentTime)
        {
            // Guards the list index, so a negative or too-large chunk index drops the message.
            if (chunkIndex < 0 || chunkIndex >= _worldChunks.chunks.Count())
            {
                return;
            }

            Chunk chunk = _worldChunks.chunks[chunkIndex];
            if (chunk.entityHolder.entities.ContainsKey(childIndex))
            {
                ChunkEntity entity = chunk.entityHolder.entities[childIndex];

                // Only an entity with a concreteInstance takes the new value; any other entity
                // keeps its current one.
                if (entity.concreteInstance != null)
                {
                    entity.currentExpirationTime = currentTime;
                }
            }
        }

        public void RemoveChest(int chunkIndex, int childIndex)
        {
            _photonView.RPC("RemoveChestRPC", RpcTarget.Others, chunkIndex, childIndex);
        }

        [PunRPC]
        public void RemoveChestRPC(int chunkIndex, int childIndex)
        {
            if (chunkIndex < 0 || chunkIndex >= _worldChunks.chunks.Count())
            {
                return;
            }

            Chunk chunk = _worldChunks.chunks[chunkIndex];
            if (chunk.entityHolder.entities.ContainsKey(childIndex))
            {
                ChunkEntity entity = chunk.entityHolder.entities[childIndex];

                if (entity.concreteInstance != null)
                {
                    // The object is deactivated, not destroyed, so the entity's entry stays in the
                    // table.
                    entity.concreteInstance.SetActive(false);
                }
            }
        }
    }
}
