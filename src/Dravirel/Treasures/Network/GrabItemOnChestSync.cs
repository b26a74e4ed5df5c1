/*
 * Applies, on the Photon master client, an item taken from a chest by another player.
 * RemoveItemFromChest sends the chest's chunk and child indices along with the item's loot index.
 * The master finds the chest and overwrites that loot slot with an empty item.
 */
using System.Linq;
using Photon.Pun;
using Dravirel.Items;
using Dravirel.World;
using Dravirel.World.Entities;
using Project.Framework.Items;
using UnityEngine;

namespace Dravirel.Treasures.Network
{
    public class GrabItemOnChestSync : MonoBehaviour
    {
        private ChunkQuadrantRepository _worldChunks;

        public void Start()
        {
            _worldChunks = GameObject.FindGameObjectWithTag("WorldChunksRepository").GetComponent<ChunkQuadrantRepository>();
        }

        public void RemoveItemFromChest(ChunkEntityIdentity identity, int itemIndex)
        {
            PhotonView.Get(this).RPC("RemoveItemFromChestRPC", RpcTarget.MasterClient, identity.chunkIndex, identity.entityChildIndex, itemIndex);
        }

        [PunRPC]
        public void RemoveItemFromChestRPC(int chunkIndex, int childIndex, int itemIndex)
        {
            Chest chest = GetChest(chunkIndex, childIndex);
            // Every link and the index range are checked, so a chest without loot, or an
            // out-of-range index, leaves the loot untouched.
            if (chest != null && chest.loot != null && chest.loot.items != null
                    && itemIndex >= 0 && itemIndex < chest.loot.items.Count)
            {
                EmptyItemFactory factory = new EmptyItemFactory(chest.loot);
                // Replacing the entry rather than removing it keeps the list length, so the other
                // items keep their loot indices.
                chest.loot.items[itemIndex] = factory.Create();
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
