/*
 * Holds the item stacks of one dropped bag or chest and shows the bag model that matches its best
 * item. A GenerateLoot overload fills it through ProcessBag, which assigns a fresh ID, rolls each
 * LootSet through ItemStackFactory, and despawns the object when nothing dropped. The
 * RangeSensor2D registers the bag with LootHandler when the local player's LootFinder enters range
 * and unregisters it on exit. RemoveStack despawns the bag once its last stack is gone.
 * LootHandler tells bags apart by ID.
 */
using System;
using System.Collections.Generic;
using Lean.Pool;
using Dravirel.Helpers;
using Dravirel.Inventory;
using Dravirel.Item;
using Dravirel.Rooms;
using SensorToolkit;
using UnityEngine;

namespace Dravirel.Economy
{
    public class LootBag : MonoBehaviour
    {
        /// <summary>
        /// This flag guards against double registration: OnDetect acts only while it is false and
        /// OutDetect only while it is true. ProcessBag resets it so reused pooled instances start
        /// unselected.
        /// </summary>
        public bool selected;
        public string ID;

        public List<ItemStack> items = new List<ItemStack>();

        public bool IsEmpty
        {
            get { return items.Count < 1; }
        }
        
        [SerializeField] RangeSensor2D _sensor;

        /// <summary>
        /// The list is indexed by the integer value of Rarity, so entry 0 must be the Common model
        /// and every entry up to Legendary must exist.
        /// </summary>
        public List<GameObject> bags = new List<GameObject>();

        public GameObject currentBag;

        Animator _animator;

        [Header("Rarities")]
        public Rarity MostValuableItemRarity;

        [Header("Chest")]
        public bool IsAChest;
        public bool IsAEpicChest;
        [Header("If is a normal chest")]
        public List<LootSet> chestLoot = new List<LootSet>();

        public RoomData ownerRoom;

        public GatheringMark mark;

        void Start()
        {
            // currentBag must be assigned before Start, because its animator drives the outline
            // highlight until ProcessBag swaps it.
            _animator = currentBag.GetComponent<Animator>();
            currentBag.SetActive(true);
            _sensor.OnDetected.AddListener(OnDetect);
            _sensor.OnLostDetection.AddListener(OutDetect);
        }

        void OnDetect(GameObject target, Sensor sensor)
        {
            if (selected) return;
            var player = target.GetComponent<LootFinder>();
            // Only the player object owned by this client reacts, so each client tracks just its
            // own nearby bags.
            if (player != null && player.hasAuthority)
            {
                selected = true;

                // Entering range, not taking loot, is what marks the room's epic chest collected
                // and starts the gathering card's cooldown. Both happen each time the bag becomes
                // selected.
                if (ownerRoom != null)
                {
                    ownerRoom.SetEpicChestAsCollected();
                }

                if(mark != null)
                {
                    mark.Destroy();
                }

                LootHandler.Instance.AddBag(this);

                _animator.SetBool("Outline", true);
            }
        }
        
        void OutDetect(GameObject target, Sensor sensor)
        {
            if (!selected) return;
            var player = target.GetComponent<LootFinder>();
            if (player != null && player.hasAuthority)
            {
                selected = false;

                LootHandler.Instance.RemoveBag(this);

                _animator.SetBool("Outline", false);
            }
        }

        void Update()
        {
        }

        public void RemoveStack(ItemStack stack)
        {
            // Every stack sharing the given stack's ID is removed, not only that reference.
            items.RemoveAll(a => a.ID.Equals(stack.ID));
           
            if(items.Count < 1)
            {
                LeanPool.Despawn(gameObject);
            }
        }

        public void GenerateLoot(List<LootSet> loot)
        {
            ProcessBag(loot);
        }

        public void GenerateLoot(List<LootSet> loot, RoomData ownerRoom)
        {
            this.ownerRoom = ownerRoom;
            ProcessBag(loot);
        }

        public void GenerateLoot(GatheringMark mark)
        {
            this.mark = mark;
            ProcessBag(chestLoot);
        }

        public void GenerateLoot()
        {
            ProcessBag(chestLoot);
        }

        public void ProcessBag(List<LootSet> loot)
        {
            ID = Guid.NewGuid().ToString();
            selected = false;

            foreach (var set in loot)
            {
                // A set is skipped when its minimum difficulty ranks above the current difficulty
                // type by enum order.
                if (set.thereIsAMinimumDifficulty && set.minimumDifficulty > RPG.Difficulty.Instance.currentDifficultyType) continue;

                var stack = ItemStackFactory.TryCreate(set);
                if (stack != null)
                    items.Add(stack);
            }

            // An empty roll despawns the object and returns before any model setup.
            if (items.Count < 1)
            {
                LeanPool.Despawn(gameObject);
                return;
            }

            // Finds the highest rarity value among the stacks, ignoring Corrupted. For example,
            // Common, Rare and Corrupted stacks yield the Rare index. Because the search starts at
            // 0, an all-corrupted bag counts as Common.
            var index = 0;
            foreach (var stack in items)
            {
                if((int)stack.instance.rarity > index && stack.instance.rarity != Rarity.Corrupted)
                {
                    index = (int)stack.instance.rarity;
                }
            }

            // Plain bags hide every model and then show the one for the best rarity, while chests
            // always use the Common model.
            if (!IsAChest)
            {
                foreach (var bag in bags)
                {
                    if (bag != null)
                    {
                        var animator = bag.GetComponent<Animator>();
                        bag.SetActive(false);
                    }
                }

                // The cast relies on Common through Legendary matching the list indices used
                // below; any other value reaches the default case and throws.
                MostValuableItemRarity = (Rarity)index;

                switch (MostValuableItemRarity)
                {
                    case Rarity.Common:
                        bags[(int)Rarity.Common].SetActive(true);
                        _animator = bags[(int)Rarity.Common].GetComponent<Animator>();
                        currentBag = bags[(int)Rarity.Common];
                        break;
                    case Rarity.Uncommon:
                        bags[(int)Rarity.Uncommon].SetActive(true);
                        _animator = bags[(int)Rarity.Uncommon].GetComponent<Animator>();
                        currentBag = bags[(int)Rarity.Uncommon];
                        break;
                    case Rarity.Rare:
                        bags[(int)Rarity.Rare].SetActive(true);
                        _animator = bags[(int)Rarity.Rare].GetComponent<Animator>();
                        currentBag = bags[(int)Rarity.Rare];
                        break;
                    case Rarity.Epic:
                        bags[(int)Rarity.Epic].SetActive(true);
                        _animator = bags[(int)Rarity.Epic].GetComponent<Animator>();
                        currentBag = bags[(int)Rarity.Epic];
                        break;
                    case Rarity.Legendary:
                        bags[(int)Rarity.Legendary].SetActive(true);
                        _animator = bags[(int)Rarity.Legendary].GetComponent<Animator>();
                        currentBag = bags[(int)Rarity.Legendary];
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // Keeps the Common model hidden whenever a higher rarity was chosen.
                if (index != 0)
                    bags[(int)Rarity.Common].SetActive(false);
            }
            else
            {
                bags[(int)Rarity.Common].SetActive(true);
                _animator = bags[(int)Rarity.Common].GetComponent<Animator>();
                currentBag = bags[(int)Rarity.Common];
            }

            // The bag starts without an outline; OnDetect turns it on once the player is in range.
            _animator.SetBool("Outline", false);
        }
    }
}
