/*
 * Rolls a container's loot once from its drop table on the Photon master client and hands it to
 * the ILoot component on the same object.
 */
using System.Collections.Generic;
using Dravirel.Items;
using Dravirel.Scriptable;
using UnityEngine;
using Photon.Pun;

namespace Dravirel.Loot {
    public class LootProvider : MonoBehaviour
    {
        public List<LootInfo> loots = new List<LootInfo>();

        private ILootSelector _lootSelector;
        private ILoot _loot;

        public bool wasLootProvided = false;
    
        private void Awake()
        {
            // The selector is built in Awake so it exists before Start runs. Stacks are capped at
            // 99.
            _lootSelector = new SimpleLootSelector(loots, 99);
        }

        void Start()
        {
            if (PhotonNetwork.IsMasterClient && !wasLootProvided)
            {
                _loot = GetComponent<ILoot>();
                _loot.SetLoot(_lootSelector.SelectLoot());
                wasLootProvided = true;
            }
            
        }
    
    }
}
