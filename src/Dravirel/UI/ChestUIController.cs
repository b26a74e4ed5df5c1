/*
 * Drives the open chest window. A fill bar shows the chest's remaining expiration time, and the
 * window closes when that time runs down or the Interaction button is pressed. Closing frees the
 * chest, tells the master when this player is not master, clears the slots and unfreezes the local
 * player.
 */
using Dravirel.Singletons;
using Dravirel.Treasures;
using Dravirel.Treasures.Network;
using Dravirel.World.Entities;
using UnityEngine;

namespace Dravirel.UI
{
    public class ChestUIController : NavigableUIController
    {
        public ItemGridItemSlotProvider _itemGridProvider;
        public UnityEngine.UI.Image expirationTimeFillbar;
        public CloseChestSync closeChestSync;
        Rewired.Player _player;

        void Start()
        {
            _player = Rewired.ReInput.players.GetPlayer(0);
        }
        void Update()
        {
            if (identity != null)
            {
                // This is the fraction of time left: 30 of 60 gives a half-filled bar.
                expirationTimeFillbar.fillAmount = identity.entity.currentExpirationTime / identity.entity.expirationTime;

                // Closes the window once one unit of time or less is left.
                if (identity.entity.currentExpirationTime <= 1)
                {
                    Close();
                    PlayerManager.unit.Networkparalized = false;
                }
            }
            if (_player.GetButtonDown("Interaction"))
            {
                Close();
                PlayerManager.unit.Networkparalized = false;
            }
		}

        public override void Close()
        {
            if (identity != null)
            {
                Chest chest = this.identity.gameObject.GetComponent<Chest>();
                chest.inUse = false;
                chest.ImUsing = false;

	            // Only players other than the master send the close request to the master.
	            if (!Photon.Pun.PhotonNetwork.IsMasterClient)
	            {
	                closeChestSync.CloseChest(identity.chunkIndex, identity.entityChildIndex);
	            }
			}

            base.Close();
            for(int i = 0; i < _itemGridProvider.itemSlots.Count; i++)
            {
                // Called without grabbing, so items leave only the display and not the loot.
                _itemGridProvider.itemSlots[i].UnloadItem();
            }
            PlayerManager.unit.Networkparalized = false;
        }
    }
}
