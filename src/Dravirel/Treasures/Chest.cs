/*
 * Lets a nearby player open this chest's loot window with the interaction button, but only when no
 * other UI partial is showing. Trigger callbacks track which player's PhotonView is inside the
 * collider, and Update acts only for the client that owns that view. On the master client PreOpen
 * marks the chest in use and opens the window directly from the local Loot items. Other clients
 * empty their local item list and send an open request keyed by the ChunkEntityIdentity. The
 * collaborators are looked up in Start, so the scene needs objects tagged UIManager and
 * LootSynchronizers.
 */
using Dravirel.Item;
using Dravirel.Loot;
using Dravirel.Treasures.Network;
using Dravirel.UI;
using Dravirel.World.Entities;
using Photon.Pun;
using Rewired;
using UnityEngine;

namespace Dravirel.Treasures
{
    public class Chest : MonoBehaviour
    {
        [Header("Status")] public bool opened;
        private Collider2D chestCollider;

        [Header("UI")]
        public UIProvider uIProvider;
        /// <summary>
        /// Set while a Player-tagged collider stays in the trigger and cleared when one leaves.
        /// </summary>
        bool _playerIsNear = false;
        private IUIController _chestWindowController;
        private ItemGridProvider _itemGridProvider;
	    private IItemPopulator _itemPopulator;

        private UIManager _UIManager;

        public Loot.Loot loot;
        public ChunkEntityExpirationTimer _entityExpirationTimer;
        public ChunkEntityIdentity chunkEntityIdentity;
        /// <summary>
        /// PhotonView of the last Player collider that reported a trigger stay; cleared on exit
        /// only when it belongs to this client.
        /// </summary>
        private PhotonView _player;
        private RequestToOpenChest _toOpenChest;

        /// <summary>
        /// Set on non-master clients once an open request has been issued, which stops PreOpen from
        /// sending another one.
        /// </summary>
        public bool providingLoot = false;
        /// <summary>
        /// inUse and ImUsing are set by the master client when it opens the chest itself.
        /// </summary>
        public bool inUse = false;
        public bool ImUsing = false;
        public bool waitingToOpen = false;
        private Player _input;

        void Start()
        {
            _input = ReInput.players.GetPlayer(0);
            chestCollider = GetComponent<Collider2D>();
            uIProvider =
                GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIProvider>();
            _chestWindowController = uIProvider.chestLootWindow.controller;
            _itemGridProvider = uIProvider.chestLootWindow.gameObject.GetComponent<ItemGridProvider>();
            _itemPopulator = new SimpleItemPopulator();
            loot = GetComponent<Loot.Loot>();
            _entityExpirationTimer = GetComponent<ChunkEntityExpirationTimer>();
            chunkEntityIdentity = GetComponent<ChunkEntityIdentity>();
            _toOpenChest = GameObject.FindGameObjectWithTag("LootSynchronizers").GetComponent<RequestToOpenChest>();
            _UIManager = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
        }

        void Update()
        {
            // Player 0 is the local Rewired player, so this polls local input only.
            if (_playerIsNear && _input.GetButtonDown("Interaction"))
            {
                // IsMine keeps remote players standing in the trigger from opening the window on
                // this client.
                if (_player.IsMine
                    && _UIManager.currentUIPartial == null)
                {
                    PreOpen();
                }
            }
        }

        /// <summary>
        /// Runs every physics step while overlapping, so _player is overwritten by whichever Player
        /// collider Unity reports last.
        /// </summary>
        private void OnTriggerStay2D(Collider2D collision)
        {
            if (collision.gameObject.tag == "Player")
            {
                _player = PhotonView.Get(collision.gameObject);
                _playerIsNear = true;
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (collision.gameObject.tag == "Player")
            {
                // A remote player leaving keeps _player, but clearing _playerIsNear is enough to
                // stop Update from acting.
                if (_player != null && _player.IsMine)
                {
                    _player = null;
                }

                _playerIsNear = false;
            }
        }

        /// <summary>
        /// The window receives the chunk identity, then its slots are filled from loot.items, so
        /// the window's content is whatever the list holds at this moment.
        /// </summary>
        public void Open()
        {
            // if master. Set Despawn timer.
            if (PhotonNetwork.IsMasterClient)
            {
                _entityExpirationTimer.StartTimer();
            }

            _chestWindowController.Open(chunkEntityIdentity);
            _itemPopulator.PopulateItemsOnUI(loot.items, _itemGridProvider.itemGrid.itemSlots);
        }

        /// <summary>
        /// The master opens straight away from its own loot; any other client must ask through
        /// RequestToOpenChest.
        /// </summary>
        public void PreOpen()
        {
            if (PhotonNetwork.IsMasterClient)
            {
                if (!inUse)
                {
                    inUse = true;
                    ImUsing = true;
                    Open();
                }
            }
            else
            {
                // Skips the request while one is pending or while the window is already open.
                if (!providingLoot && !_chestWindowController.Opened)
                {
                    waitingToOpen = true;
                    providingLoot = true;
                    // The list is emptied before the request, so whatever fills it afterwards
                    // arrives after this request.
                    if (loot.items != null)
                    {
                        loot.items.Clear();
                    }

                    // We send the request only from its source. Avoid spam the server.
                    if (_player.IsMine)
                    {
                        _toOpenChest.Request(chunkEntityIdentity);
                    }
                }
            }
        }
    }
}
