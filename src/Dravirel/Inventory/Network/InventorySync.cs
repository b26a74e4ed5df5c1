/*
 * Copies the owning player's local inventory into a fixed table of 50 id/amount pairs and streams
 * that table over Photon so the master client holds a copy. SyncInventory fills the table across
 * frames; serialization then sends it from the owner and overwrites the master's copy.
 */
using Photon.Pun;
using Dravirel.Items;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Inventory.Network
{
    [Serializable]
    public class InventoryInfo
    {
        public int itemId;
        public int amount;
    }

    public class InventorySync : MonoBehaviour, IPunObservable
    {
        public List<InventoryInfo> inventoryInfo = new List<InventoryInfo>();
        private Dravirel.Inventory.Inventory inventory;
        private PhotonView _photonView;


        private void Start()
        {
            _photonView = PhotonView.Get(this);
            // Only the owning client looks up the tagged Inventory, so elsewhere inventory stays
            // null and the writing branch below sends nothing.
            if (_photonView.IsMine)
                inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Dravirel.Inventory.Inventory>();

            StartInventoryInfo();
        }

        private void StartInventoryInfo()
        {
            for (int i = 0; i < 50; i++)
                inventoryInfo.Add(new InventoryInfo { itemId = 0, amount = 0 });
        }
        
        public void SyncInventory()
            => StartCoroutine(SyncInventoryRoutine());

        private IEnumerator SyncInventoryRoutine()
        {
            // Slot i goes into entry i, and empty stacks become id 0, amount 0; the yield sits
            // inside the non-null check, so only non-null slots cost a frame.
            for (int i = 0; i < inventory.items.Count; i++)
            {
                Debug.Log("syncando!!!");
                if (inventory.items[i] != null)
                {
                    if (inventory.items[i].item != null)
                    {
                        inventoryInfo[i].itemId = inventory.items[i].item.id;
                        inventoryInfo[i].amount = inventory.items[i].amount;
                    }
                    else
                    {
                        inventoryInfo[i].itemId = 0;
                        inventoryInfo[i].amount = 0;
                    }

                    yield return null;
                }
            }
        }


        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            // Each entry is written and read as itemId then amount in list order, so both sides
            // must hold the same 50 entries for the stream to line up.
            if (stream.IsWriting)
            {
                if (!PhotonNetwork.IsMasterClient && inventory != null)
                    inventoryInfo.ForEach(i => { stream.SendNext(i.itemId); stream.SendNext(i.amount); });
            }
            else
            {
                if (PhotonNetwork.IsMasterClient)
                    inventoryInfo.ForEach(it => { it.itemId = (int)stream.ReceiveNext(); it.amount = (int)stream.ReceiveNext(); });
            }
        }
    }
}
