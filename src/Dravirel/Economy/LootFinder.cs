/*
 * Sits on each networked player. The locally owned instance becomes Instance, shows or hides a
 * loot balloon as LootHandler gains or loses bags, and on E either opens the loot window or
 * triggers auto-loot. It also lets one player drop a bag for another. CreateLootBagFor sends a
 * command to the server, which finds the target by PlayerName ID among this player's observers.
 * The server then issues a ClientRpc on the target's LootFinder, and only the client owning that
 * object spawns the bag.
 */
using System.Collections.Generic;
using com.ootii.Messages;
using Mirror;
using Dravirel.Helpers;
using Dravirel.Inventory;
using UnityEngine;
using SensorToolkit;
using System.Linq;
using Ludiq.OdinSerializer.Utilities;
using Lean.Pool;
using Dravirel.Item;
using Dravirel.Item.Scriptable;
using Dravirel.RPG;
using Dravirel.Scripts;
using Dravirel.UI.RPG;

namespace Dravirel.Economy
{
    public class LootFinder : NetworkBehaviour
    {
        /// <summary>
        /// Tracks the balloon state so the show and hide messages go out once per change rather
        /// than every frame.
        /// </summary>
        public bool showingLootBallon;

        public static LootFinder Instance;

        [SerializeField] RangeSensor2D _sensor;

        void Start()
        {
            if (hasAuthority)
                Instance = this;
        }

        void Update()
        {   
            if (!hasAuthority) return;

            if (LootHandler.Instance.HasLoot)
            {
                if (!showingLootBallon)
                {
                    MessageDispatcher.SendMessage(gameObject, "ShowBallon", "Loot", 0f);
                    showingLootBallon = true;
                }
            }
            else if (showingLootBallon)
            {
                MessageDispatcher.SendMessage(gameObject, "HideBallon", "Loot", 0f);
                showingLootBallon = false;
            }

            if (!LootHandler.Instance.HasLoot) return;

            // The key is ignored while Gathering reports the player is in a gather area.
            if (Gathering.Instance.IsOnGatherArea) return;

            if (Input.GetKeyDown(KeyCode.E) && LootHandler.Instance.HasLoot)
            {
                if (!LootHandler.Instance.autoLoot)
                {
                    MessageDispatcher.SendMessage("OpenLootWindow");
                }
                else
                {
                    MessageDispatcher.SendMessage("AutoLoot");
                }
            }
        }

        PXTimer _timer = new PXTimer();

        public void CreateLootBagFor(string id, ItemStack stack)
        {
            // Only the item ID and amount cross the network. The stack's rarity and affixes are
            // not sent, so TryCreate rolls them again on the receiving client.
            CmdCreateLootBag(id, stack.instance.item.ID, stack.amount, transform.position);
        }

        [Command]
        public void CmdCreateLootBag(string id, string itemId, int amount, Vector3 position)
        {
            List<PlayerName> players = new List<PlayerName>();

            // A target whose identity is not among this player's observers is never found, so no
            // bag is spawned.
            netIdentity.observers.ForEach(p => {
                var name = p.Value.identity.gameObject.GetComponent<PlayerName>();
                players.Add(name);
            });

            var target = players.FirstOrDefault(p => p.ID == id);

            if(target != null)
            {
                var targetLootFinder = target.GetComponent<LootFinder>();
                if (targetLootFinder != null)
                {
                    targetLootFinder.SpawnBagOn(itemId,amount, position);
                }
            }
        }

        public void SpawnBagOn(string itemId, int amount, Vector3 position)
        {
            RpcSpawnBagOn(itemId, amount, position);
        }

        [ClientRpc]
        public void RpcSpawnBagOn(string itemId, int amount, Vector3 position)
        {
            // The Rpc reaches every client's copy of the target player, but only the owner spawns,
            // so the bag exists on one client only.
            if (hasAuthority)
            {
                var bag = LeanPool.Spawn(CombatUIConfig.Instance.LootPrefab, position, Quaternion.identity, null, true);
                bag.GetComponent<Rigidbody2D>().AddForce(Vector2.up * 18,ForceMode2D.Impulse);

                var newList = new List<LootSet>();
                // A chance of 10000 lies far above LootSet's 0–100 range. With min and max both
                // equal to the sent amount the base amount is fixed, though TryCreate still raises
                // stackable amounts by the loot rate.
                newList.Add(new LootSet()
                    {
                        chance = 10000,
                        item = GlobalItemManager.Get(itemId),
                        maxAmount = amount,
                        minAmount = amount
                    });

                bag.GetComponent<LootBag>().GenerateLoot(newList);
            }
        }
    }
}
