/*
 * Drops a mob's loot where it dies. On Start it subscribes to the sibling IHealth's death event,
 * and ThrowLoot passes the loot list, position and synced mythic value to GodSpawner.
 */
using System.Collections.Generic;
using Mirror;
using Dravirel.DayCycle;
using Dravirel.Helpers;
using Dravirel.RPG;
using UnityEngine;
using Rarity = Dravirel.Item.Rarity;

namespace Dravirel.Economy
{
    public class MobLoot : NetworkBehaviour
    {
        public List<LootSet> loot;

        IHealth _health;

        [SyncVar]
        public int mythic;
        public int Networkmythic { get => mythic; set => mythic = value; } // Mirror weaver property (no hook)

        public int rate = 4;

        void Start()
        {
            _health = GetComponent<IHealth>();

            _health.OnDeath += ThrowLoot;
        }

        /// <summary>
        /// The health values passed by the death event are ignored; only the position at death
        /// matters.
        /// </summary>
        void ThrowLoot(float normalized, float amount, float max, float normalizedShell)
        {
            GodSpawner.Instance.ThrowLootSimple(loot, transform.position, mythic);
        }
    }
}
