/*
 * Delivers one item to one player across the Photon room: SendItem broadcasts an RPC to every
 * client, and only the client whose playerIdentity matches adds one unit through the tagged
 * InventoryManipulator.
 */
using Photon.Pun;
using Dravirel.Items;
using System;
using UnityEngine;

namespace Dravirel.Inventory.Network
{
    public class ItemReceiver : MonoBehaviour
    {
        public string playerIdentity;

        private InventoryManipulator _manipulator;
        private ItemIndex _itemIndex;
        private PhotonView _photonView;
        private void Awake()
        {
            _photonView = PhotonView.Get(this);
            _manipulator = GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryManipulator>();
            _itemIndex = GameObject.FindGameObjectWithTag("ItemIndex").GetComponent<ItemIndex>();
        }

        public void SendItem(int itemId, string playerId)
            => _photonView.RPC("ReceiveItemRPC", RpcTarget.All, itemId, playerId);

        [PunRPC]
        public void ReceiveItemRPC(int itemId, string playerId)
        {
            // itemId is used directly as an index into the ItemIndex items list.
            if (playerIdentity.Equals(playerId))
                _manipulator.AddItem(_itemIndex.items[itemId], 1);
        }
    }
}
