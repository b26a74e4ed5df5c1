/*
 * Lists every stack in the bags LootHandler currently holds. It listens for OpenLootWindow,
 * RefreshLootWindow and AutoLoot messages. Opening stuns the player and rebuilds the list, and
 * Escape closes the window and lifts the stun. RetrieveStacks gathers stacks from active bags,
 * links each to its bag, and FillContainer replaces the pooled row views. Items are taken through
 * ItemStack.GetLoot, after which RefreshLootHandler prunes emptied bags.
 */
using System;
using System.Collections.Generic;
using Lean.Pool;
using Dravirel.Inventory;
using UnityEngine;
using UnityEngine.UI;
using com.ootii.Messages;
using Dravirel.Item;

namespace Dravirel.Economy
{
    [System.Serializable]
    public class LootWindow : MonoBehaviour
    {
        public Button getAllButton;
        
        public List<ItemStack> stacks = new List<ItemStack>();

        public bool isOpen;
        
        public GameObject stackPrefab;

        public GameObject stackContainer;

        void Awake()
        {
            // Listeners are registered before the object deactivates itself, so the messages still
            // reach it while it is hidden.
            getAllButton.onClick.AddListener(GetAll);

            isOpen = false;

            MessageDispatcher.AddListener("OpenLootWindow", Open);

            MessageDispatcher.AddListener("RefreshLootWindow", Refresh);

            MessageDispatcher.AddListener("AutoLoot", AutoLoot);

            gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            MessageDispatcher.RemoveListener("OpenLootWindow", Open);
            MessageDispatcher.RemoveListener("RefreshLootWindow", Refresh);
            MessageDispatcher.RemoveListener("AutoLoot", AutoLoot);
        }

        public void Open(IMessage msg)
        {
            isOpen = true;
            MessageDispatcher.SendMessage("AddStun");
            gameObject.SetActive(true);
            RetrieveStacks();
        }

        public void Refresh(IMessage msg)
        {
            RetrieveStacks();
        }

        public void GetAll()
        {
            // Walking from the end stays valid if GetLoot shortens the list.
            for (var i = stacks.Count - 1; i >= 0; i--)
            {
                stacks[i].GetLoot();
            }

            MessageDispatcher.SendMessage("RefreshLootHandler");
            MessageDispatcher.SendMessage("RefreshLootHandler");
        }

        public void AutoLoot(IMessage message)
        {
            // Auto-loot rebuilds the list first, because the window may be closed and its stacks
            // stale, then takes everything without showing the window.
            RetrieveStacks();
            for (var i = stacks.Count - 1; i >= 0; i--)
            {
                stacks[i].GetLoot();
            }

            MessageDispatcher.SendMessage("RefreshLootHandler");
        }

        public void Close()
        {
            isOpen = false;
            // This pairs with the AddStun sent by Open; Escape reaches Close only while isOpen is
            // true.
            MessageDispatcher.SendMessage("RemoveStun");
            gameObject.SetActive(false);
            MessageDispatcher.SendMessage("RefreshLootHandler");
        }

        public void Update()
        {
            if(Input.GetKeyDown(KeyCode.Escape) && isOpen)
            {
                Close();
            }
        }

        public void RetrieveStacks()
        {
            stacks.Clear();

            if (LootHandler.Instance.HasLoot)
            {
                foreach (var bag in LootHandler.Instance.bags)
                {
                    // Bags already despawned to the pool are inactive and are skipped even if they
                    // are still listed.
                    if (bag != null && bag.gameObject.activeInHierarchy)
                    {
                        foreach (var stack in bag.items)
                        {
                            if (stack != null)
                            {
                                // Each stack is linked back to its bag as owner before it is
                                // listed.
                                stack.owner = bag;
                                stacks.Add(stack);
                            }
                        }
                    }
                }
            }

            FillContainer();

            // Prunes emptied bags from LootHandler after each rebuild.
            MessageDispatcher.SendMessage("RefreshLootHandler");
        }

        public void FillContainer()
        {
            var container = stackContainer.transform;

            // Old rows are despawned from the end so the child indices stay valid while the loop
            // removes them.
            for (var i = container.childCount - 1; i >= 0; i--)
            {
                LeanPool.Despawn(container.GetChild(i));
            }

            foreach (var stack in stacks)
            {
                var view = LeanPool.Spawn(stackPrefab, Vector3.zero, Quaternion.identity, stackContainer.transform, true).GetComponent<LootWindowStackView>();
                view.Load(stack);
            }
        }
    }
}
