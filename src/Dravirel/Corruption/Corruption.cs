/*
 * On the owning client, this sums the corruption carried by Corrupted items every 10 seconds and
 * sends the total to the server, which adds it to the shared total in CorruptionManager. It also
 * tracks which rift trigger the player stands in and shows or hides a balloon through
 * MessageDispatcher. When the player presses Interaction inside a rift, it requests travel to the
 * rift's room, records a RiftState and asks that room to generate loot. Input, triggers and
 * updates only act on the instance with authority.
 */
using com.ootii.Messages;
using DebuggingEssentials;
using MEC;
using Mirror;
using Dravirel.AI;
using Dravirel.Buff;
using Dravirel.DayCycle;
using Dravirel.Inventory;
using Dravirel.Item;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.Rooms;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Corruption
{
    /// <summary>
    /// One entry per rift travel: roomId comes from Rift.roomId, level from riftLevel, and onDay is
    /// the day counter at the moment of travel.
    /// </summary>
    [Serializable]
    public class RiftState
    {
        public string roomId;
        public int level;
        public int onDay;
    }

    public class Corruption : NetworkBehaviour
    {
        public static Corruption Instance;
        /// <summary>
        /// Server-synced value that CorruptionManager.RefreshCorruptionSources reads for each
        /// observed player when it builds the source list.
        /// </summary>
        [SyncVar]
        public float corruptionRatio;

        /// <summary>
        /// Set by entering a trigger tagged NoyahRift and cleared on leaving one, so a non-null
        /// value means the player is in a rift area.
        /// </summary>
        public Rift currentRift;
        public bool IsInRiftArea { get => currentRift != null; }

        /// <summary>
        /// Debounce for Interaction. It is set when travel starts and cleared by UnlockE one second
        /// later, so a second press within that second cannot start another travel or add a
        /// duplicate RiftState.
        /// </summary>
        bool lockE = false;

        private Rewired.Player _input;

        /// <summary>
        /// Only the owning client registers as Instance, starts the tally loop and takes Rewired
        /// player 0. On other clients _input stays null, which is harmless because Update returns
        /// before using it.
        /// </summary>
        private void Start()
        {
            if (hasAuthority)
            {
                Corruption.Instance = this;
                // The first tally runs at once, then every 10 s. Each run adds the full sum again
                // on the server, so one item with corruption 2 adds 12 per minute.
                InvokeRepeating("UpdateCorruption", 0, 10f);
                _input = Rewired.ReInput.players.GetPlayer(0);
            }
        }

        /// <summary>
        /// Adds item.corruption for bag items, accessories, and the weapon, helmet and armor slots,
        /// counting only instances with Corrupted rarity. Empty slots have a null instance and are
        /// skipped.
        /// </summary>
        void UpdateCorruption()
        {
            float corruption = 0;

            foreach (ItemStack item in PlayerInventory.Instance.items)
            {
                if (item.instance != null && item.instance.rarity == Rarity.Corrupted)
                {
                    corruption += item.instance.item.corruption;
                }
            }

            foreach (ItemStack item in PlayerInventory.Instance.accessories)
            {
                if (item.instance != null && item.instance.rarity == Rarity.Corrupted)
                {
                    corruption += item.instance.item.corruption;
                }
            }

            ItemInstance weaponInstance = PlayerInventory.Instance.weapon.instance;
            if (weaponInstance != null && weaponInstance.rarity == Rarity.Corrupted)
            {
                corruption += weaponInstance.item.corruption;
            }

            ItemInstance helmetInstance = PlayerInventory.Instance.helmet.instance;
            if (helmetInstance != null && helmetInstance.rarity == Rarity.Corrupted)
            {
                corruption += helmetInstance.item.corruption;
            }

            ItemInstance armorInstance = PlayerInventory.Instance.armor.instance;
            if (armorInstance != null && armorInstance.rarity == Rarity.Corrupted)
            {
                corruption += armorInstance.item.corruption;
            }

            // A sum of zero is still sent, and it adds nothing.
            CmdSendCorruptionDailyAmount(corruption);
        }

        /// <summary>
        /// Runs on the server. It changes the CorruptionManager SyncVar that every client sees, and
        /// the manager's server Update clamps the result to 0..totalCorruptionAmount.
        /// </summary>
        [Command]
        void CmdSendCorruptionDailyAmount(float corruption)
        {
            CorruptionManager.Instance.currentCorruption += corruption;
        }

        /// <summary>
        /// Rift hides its collider while it is not visible, so this can only fire for a visible
        /// rift.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (hasAuthority)
            {
                if (other.CompareTag("NoyahRift"))
                {
                    currentRift = other.gameObject.GetComponent<Rift>();
                    MessageDispatcher.SendMessage(gameObject, "ShowBallon", "NoyahRift", 0);
                }
            }
        }

        /// <summary>
        /// Any NoyahRift-tagged exit clears currentRift, whichever rift was stored.
        /// </summary>
        private void OnTriggerExit2D(Collider2D other)
        {
            if (hasAuthority)
            {
                if (other.CompareTag("NoyahRift"))
                {
                    currentRift = null;
                    MessageDispatcher.SendMessage(gameObject, "HideBallon", "NoyahRift", 0);
                }
            }
        }

        void Update()
        {
            if (hasAuthority)
            {
                if (_input.GetButtonDown("Interaction") && !lockE)
                {
                    if (IsInRiftArea && currentRift != null)
                    {
                        lockE = true;
                        Invoke("UnlockE", 1f);

                        // The destination is Rift.roomName, derived from riftLevel as "co1" to
                        // "co5".
                        Passport.Instance.RequestTravel(currentRift.roomName, "none");
                        riftStates.Add(new RiftState()
                        {
                            level = currentRift.riftLevel,
                            onDay = DayCounter.Instance.CurrentDay,
                            roomId = currentRift.roomId
                        });

                        // The room is looked up by roomName, not roomId. Loot is generated only if
                        // a room with that name is registered.
                        RoomData room = RoomManager.Instance.FindRoomById(currentRift.roomName);
                        if (room != null)
                        {
                            room.GenerateCorruptionLoot();
                        }
                    }
                }
            }
        }

        void UnlockE()
        {
            lockE = false;
        }

        /// <summary>
        /// Client-side entry point. The subtraction happens on the server, and the manager's Update
        /// keeps the total at or above 0.
        /// </summary>
        public void RequestCorruptionRemoval(int amount)
        {
            CmdCorruptionRemoval(amount);
        }

        [Command]
        public void CmdCorruptionRemoval(int amount)
        {
            CorruptionManager.Instance.currentCorruption -= amount;
        }
        /// <summary>
        /// Filled only on the owning client, growing by one entry per rift travel.
        /// </summary>
        public List<RiftState> riftStates = new List<RiftState>();
    }
}
