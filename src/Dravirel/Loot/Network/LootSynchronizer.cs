/*
 * Copies a chest's loot from the sending peer to all other Photon peers. If the chest is in use,
 * SyncLoot sends a cancel RPC instead. Otherwise it marks the chest in use, sends one RPC per
 * stack (one per frame), and then an open RPC. Receivers find the chest by chunk index and child
 * key, append each stack, and open the chest if it was waiting. Chests that are out of range or
 * not instantiated on a receiver are skipped silently.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using Dravirel.Framework.UI;
using Dravirel.Items;
using Dravirel.Treasures;
using Dravirel.World;
using Dravirel.World.Entities;
using UnityEngine;

namespace Dravirel.Loot.Network
{
    public class LootSynchronizer : MonoBehaviour
    {
        private List<ItemCollection> _items;
        private ChunkQuadrantRepository _worldChunks;
        private ItemIndex _itemIndex;
        private PhotonView _photonView;
        
        public void Start()
        {
            _worldChunks = GameObject.FindGameObjectWithTag("WorldChunksRepository").GetComponent<ChunkQuadrantRepository>();
            _itemIndex = GameObject.FindGameObjectWithTag("ItemIndex").GetComponent<ItemIndex>();
            _photonView = PhotonView.Get(this);
        }

        public void SyncLoot(Chest chest, int chunkIndex, int childIndex)
        {

            var loot = chest.loot.items;
            
            if (!chest.inUse)
            {
                // The chest is marked in use before streaming starts, so a second request for the
                // same chest takes the cancel path.
                chest.inUse = true;
                Debug.Log("OLÁAAAAAA FULANO AQUI!");
                StartCoroutine(SyncLootRoutine(loot, chunkIndex, childIndex));
            }
            else
            {
                _photonView.RPC("CancelLootSyncBecauseChestIsInUseRPC", RpcTarget.Others, chunkIndex, childIndex);
            }
           
           
        }

        IEnumerator SyncLootRoutine(List<ItemCollection> loot, int chunkIndex, int childIndex)
        {
            for (int i = 0; i < loot.Count; i++)
            {
                Debug.Log("MANDANDO RPC DO ITEM");
                // Items travel by their ItemIndex id, so peers need the same index order. A stack
                // with no item is sent as 0.
                _photonView.RPC("SyncLootItemRPC", RpcTarget.Others, chunkIndex, childIndex, loot[i].item != null ? loot[i].item.id : 0, loot[i].amount);
                yield return null;
            }
            
            // This is sent after all the item RPCs, so receivers already hold the items when the
            // chest opens.
            _photonView.RPC("OpenChestOnClientRPC", RpcTarget.Others, chunkIndex, childIndex);
        }
        

        [PunRPC]
        public void SyncLootItemRPC(int chunkIndex, int childIndex, int itemId, int itemAmount)
        {
            // Rejects ids outside the local index, for example 7 when only 5 items are indexed.
            if (itemId < 0 || itemId >= _itemIndex.items.Count)
            {
                return;
            }

            var chest = GetChest(chunkIndex, childIndex);

            if (chest != null)
            {
                // SetItem tags the new stack with this chest and its next index.
                chest.loot.SetItem(new ItemCollection(itemAmount, _itemIndex.items[itemId]));
            }
        }
        
        [PunRPC]
        public void OpenChestOnClientRPC(int chunkIndex, int childIndex)
        {
            var chest = GetChest(chunkIndex, childIndex);
            
            if (chest != null)
            {
                Debug.Log("TENTANDO ABRIR BAU NO CLIENT");
                if (chest.waitingToOpen)
                {
                    Debug.Log("EITA VIADO WAITING ERA TRUE FUDEU!");
                    chest.Open();
                    chest.waitingToOpen = false;
                }
                // This is cleared whether or not the chest opened, which ends the pending loot
                // request.
                chest.providingLoot = false;
            }
        }

        [PunRPC]
        public void CancelLootSyncBecauseChestIsInUseRPC(int chunkIndex, int childIndex)
        {
            var chest = GetChest(chunkIndex, childIndex);
            
            if (chest != null)
            {
                // A chest with ImUsing set keeps its providingLoot flag.
                if (!chest.ImUsing)
                {
                    chest.providingLoot = false;
                }

                if (chest.waitingToOpen)
                {
                    chest.waitingToOpen = false;
                }
            }
        }

        Chest GetChest(int chunkIndex, int childIndex)
        {
            if (chunkIndex < 0 || chunkIndex >= _worldChunks.chunks.Count())
            {
                return null;
            }

            var targetChunk = _worldChunks.chunks[chunkIndex];
            // The child index is a dictionary key, not a list position, which is why ContainsKey
            // is used.
            if (targetChunk.entityHolder.entities.ContainsKey(childIndex))
            {
                var targetChest = targetChunk.entityHolder.entities[childIndex];

                // No concrete instance means the entity is not instantiated here, so there is no
                // Chest to update.
                if (targetChest.concreteInstance != null)
                {
                    return targetChest.concreteInstance.GetComponent<Chest>();
                }
            }
            return null;

        }
    }
}
