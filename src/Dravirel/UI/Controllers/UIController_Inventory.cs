/*
 * Drives the inventory window: it shows money, character stats, equipment, accessory and bag
 * slots, and turns clicks and drag-and-drop releases on those slots into equip, unequip, swap,
 * consume and drop calls on PlayerInventory. Start wires the bag and accessory grids. Update waits
 * for PlayerInventory.Instance, then binds the six equipment slots once and from then on calls
 * Show every frame. Show copies the inventory's stacks into the UI slots by index, so grid child
 * order is slot order. Show also refreshes the list of players who can receive dropped items, at
 * most once every five seconds.
 */
using System.Collections.Generic;
using System.Linq;
using Dravirel.UI.Inventory;
using Dravirel.Inventory;
using Dravirel.Item;
using Dravirel.RPG;
using Dravirel.UI.Visualizers;
using TMPro;
using Dravirel.Helpers;
using UnityEngine;
using Dravirel.MONNetwork.Core;
using Dravirel.Economy;
using Wallet = Dravirel.Economy.Wallet;

namespace Dravirel.UI.Controllers
{
    public class UIController_Inventory : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Start, so it is null for any code that reads it before this component has
        /// started.
        /// </summary>
        public static UIController_Inventory Instance;
        public UIStack weapon, armor, helmet, fishingRod, pickaxe, trinket;
        [Space(10)]
        public GameObject accessoriesGrid;
        public List<UIStack> accessoryStacks = new List<UIStack>();
        [Space(10)]
        public GameObject itemGrid;
        public List<UIStack> itemStacks = new List<UIStack>();

        [Space(10)]
        public TextMeshProUGUI gold;
        public TextMeshProUGUI silver, copper;

        [Space(10)]
        public TextMeshProUGUI Stat_health;
        public TextMeshProUGUI Stat_mana, Stat_armor, Stat_magicArmor, Stat_attack, Stat_magicAttack, Stat_moveSpeed, Stat_attackSpeed, Stat_critical, Stat_cooldownReduction, Stat_fishingPower, Stat_gatheringPower, Stat_spirit, Stat_retaliation, Stat_drain;
        public TextMeshProUGUI Regen_health, Regen_mana;

        public TextMeshProUGUI Bonus_fire, Bonus_water, Bonus_air, Bonus_nature, Bonus_earth, Bonus_ice, Bonus_holy, Bonus_blood, Bonus_arcane, Bonus_corruption;

        [Space(10)]
        public GameObject healthPotionCD;
        public GameObject manaPotionCD;

        /// <summary>
        /// Pre-placed UI entries, one per nearby player who can receive a dropped item;
        /// HandlePlayerList shows or hides them and fills in their id and nick.
        /// </summary>
        public List<DropPlayer> dropPlayer = new List<DropPlayer>();

        private PlayerInventory inventory;
        
        [Header("Robin")]
        public GameObject mainInventoryObject;
        public Saver saver;
        /// <summary>
        /// Registers every child of itemGrid and accessoriesGrid as a slot, in child order; Show
        /// later writes inventory.items[i] into itemStacks[i], so the grids need at least
        /// inventorySize and accessoriesSize children.
        /// </summary>
        void Start()
        {
            Instance = this;
            for (int i = 0; i < itemGrid.transform.childCount; i++)
            {
                itemStacks.Add(itemGrid.transform.GetChild(i).GetComponent<UIStack>());
                // The bag-slot right click goes through ItemsRightClickBehaviour, which equips,
                // consumes or ignores the item by its type.
                itemStacks[i].RightClicked.AddListener((ItemStack arg0) =>
                {
                    ItemsRightClickBehaviour(arg0);
                });
                itemStacks[i].OnActionOne.AddListener(Drop);
                itemStacks[i].OnActionTwo.AddListener(Drop10);
                itemStacks[i].OnActionThree.AddListener(Favorite);
                itemStacks[i].OnRelease.AddListener(GenericDrop);
            }
            for (int i = 0; i < accessoriesGrid.transform.childCount; i++)
            {
                accessoryStacks.Add(accessoriesGrid.transform.GetChild(i).GetComponent<UIStack>());
                // Right-clicking an equipped accessory sends it back to the first empty bag slot.
                accessoryStacks[i].RightClicked.AddListener(EquipRightClickBehaviour);
                accessoryStacks[i].OnRelease.AddListener(AccessorieDrop);
            }
        }

        /// <summary>
        /// PlayerInventory.Instance may not exist yet when this starts, so binding is retried each
        /// frame until it does. Because inventory stays non-null after the first success, the
        /// listeners below are added only once, and Show first runs on the following frame.
        /// </summary>
        void Update()
        {
            if (inventory == null)
            {
                inventory = PlayerInventory.Instance;
                if (inventory == null) return;

                weapon.item = inventory.weapon;
                weapon.RightClicked.AddListener(EquipRightClickBehaviour);
                weapon.OnRelease.AddListener(WeaponDrop);

                armor.item = inventory.armor;
                armor.RightClicked.AddListener(EquipRightClickBehaviour);
                armor.OnRelease.AddListener(ArmorDrop);

                helmet.item = inventory.helmet;
                helmet.RightClicked.AddListener(EquipRightClickBehaviour);
                helmet.OnRelease.AddListener(HelmetDrop);

                fishingRod.item = inventory.fishingRod;
                fishingRod.RightClicked.AddListener(EquipRightClickBehaviour);
                fishingRod.OnRelease.AddListener(FishingRodDrop);

                pickaxe.item = inventory.pickaxe;
                pickaxe.RightClicked.AddListener(EquipRightClickBehaviour);
                pickaxe.OnRelease.AddListener(PickaxeDrop);

                trinket.item = inventory.trinket;
                trinket.RightClicked.AddListener(EquipRightClickBehaviour);
                trinket.OnRelease.AddListener(TrinketDrop);
            }
            else Show();
        }

        /// <summary>
        /// Repaints the whole window from the singletons each frame; any of Wallet, Health, Mana,
        /// Stats or UIController_Shortcut not yet existing would throw here.
        /// </summary>
        public void Show()
        {
            var money = Wallet.Instance.moneyArray;
            // moneyArray is read by position: index 0 to gold, 1 to silver, 2 to copper.
            gold.text = money[0].ToString();
            silver.text = money[1].ToString();
            copper.text = money[2].ToString();

            // "0.#" keeps at most one decimal and drops a trailing zero: 12.34 shows as "12.3",
            // 12.0 as "12".
            Stat_health.text =          $"{Health.Instance.Current:0.#}/{Health.Instance.Max:0.#}";
            Stat_mana.text =            $"{Mana.Instance.Current:0.#}/{Mana.Instance.Max:0.#}";
            Stat_armor.text =           $"{Stats.Instance.armor.Current:0.#}";
            Stat_magicArmor.text =      $"{Stats.Instance.magicArmor.Current:0.#}";
            Stat_attack.text =          $"{Stats.Instance.attack.Current:0.#}";
            Stat_magicAttack.text =     $"{Stats.Instance.magicAttack.Current:0.#}";
            Stat_moveSpeed.text =       $"{Stats.Instance.moveSpeed.Current:0.#}";
            Stat_attackSpeed.text =     $"{Stats.Instance.attackSpeed.Current:0.#}";
            Stat_retaliation.text =     $"{Stats.Instance.retaliation.Current:0.#}";
            Stat_fishingPower.text =    $"{Stats.Instance.fishingPower.Current:0.#}";
            Stat_gatheringPower.text =  $"{Stats.Instance.gatheringPower.Current:0.#}";
            // The stored value is in tenths of a percent: 150 becomes 15 and shows as "15%".
            Stat_cooldownReduction.text=$"{Stats.Instance.cooldownReduction.Current/10f:0.#}%";
            Stat_spirit.text =          $"{Stats.Instance.spirit.Current:0.#}%";
            Stat_critical.text =        $"{Stats.Instance.critical.Current:0.#}%";
            Stat_drain.text =           $"{Stats.Instance.drain.Current:0.#}%";

            Regen_health.text =         $"{Stats.Instance.healthRegeneration.Current:0.#}";
            Regen_mana.text =           $"{Stats.Instance.manaRegeneration.Current:0.#}";

            Bonus_fire.text =           $"{Stats.Instance.fireBonus.amount:0.#}%";
            Bonus_water.text =          $"{Stats.Instance.waterBonus.amount:0.#}%";
            Bonus_air.text =            $"{Stats.Instance.airBonus.amount:0.#}%";
            Bonus_nature.text =         $"{Stats.Instance.natureBonus.amount:0.#}%";
            Bonus_earth.text =          $"{Stats.Instance.earthBonus.amount:0.#}%";
            Bonus_ice.text =            $"{Stats.Instance.iceBonus.amount:0.#}%";
            Bonus_holy.text =           $"{Stats.Instance.holyBonus.amount:0.#}%";
            Bonus_blood.text =          $"{Stats.Instance.bloodBonus.amount:0.#}%";
            Bonus_arcane.text =         $"{Stats.Instance.arcaneBonus.amount:0.#}%";
            Bonus_corruption.text =     $"{Stats.Instance.corruptionBonus.amount:0.#}%";



            healthPotionCD.SetActive(inventory.healthPotionCooldown.Waiting);
            manaPotionCD.SetActive(inventory.manaPotionCooldown.Waiting);

            for (int i = 0; i < PlayerInventory.inventorySize; i++) itemStacks[i].item = inventory.items[i];
            for (int i = 0; i < PlayerInventory.accessoriesSize; i++) accessoryStacks[i].item = inventory.accessories[i];
            // Collects the items currently placed on shortcut buttons so matching bag stacks can
            // show the favorite marker.
            List<Item.Scriptable.Item> shortcuts = new List<Item.Scriptable.Item>();
            foreach (Visualizer_Shortcut c in UIController_Shortcut.Instance.shortcuts)
                if (c.item != null)
                    shortcuts.Add(c.item);
            // The marker is on when the stack is not empty and its item definition sits on any
            // shortcut, so every stack of a favorited consumable shows it.
            foreach (UIStack a in itemStacks) 
                if (!a.item.IsEmpty && shortcuts.Contains(a.item.instance.item)) a.favorite.SetActive(true);
                else a.favorite.SetActive(false);
            
            // An exception from the player scan is logged and does not stop the rest of the
            // repaint.
            try
            {
                HandlePlayerList();
            }catch(System.Exception e) {
                Debug.Log(e);
            }
        }
        
        /// <summary>
        /// Runs only while the main inventory window is active and the refresh timer is not
        /// waiting. If no tagged players are found, the timer is not started, so the scan repeats
        /// on every frame until some appear.
        /// </summary>
        private void HandlePlayerList()
        {
            if (mainInventoryObject != null && mainInventoryObject.activeInHierarchy)
            {
                if (!_refreshPlayerListTimer.Waiting)
                {
                    playerList.Clear();
                    var playerObjects = GameObject.FindGameObjectsWithTag("Player");
                    if (playerObjects.Length > 0)
                    {
                        //! load a max player every 5 sec
                        _refreshPlayerListTimer.ClearTimer();
                        // Started only after at least one player was found; for the next five
                        // seconds the list and the drop entries keep their last state.
                        _refreshPlayerListTimer.StartTimer(5, false);
                        foreach (var playerObject in playerObjects)
                        {
                            if (playerObject == null) continue;
                            var noyahID = playerObject.GetComponent<NoyahID>();
                            var playerName = playerObject.GetComponent<PlayerName>();
                            // Objects tagged "Player" that lack either component are skipped, so
                            // playerList can be shorter than the number of tagged objects.
                            if (noyahID == null || playerName == null) continue;
                            playerList.Add(new(noyahID.GetID(), playerName.playerName));
                        }
                    }

                    //! refresh in all cases, to handle activation/desactivation
                    for (var i = 0; i < dropPlayer.Count; i++)
                    {
                        // Entries are matched to players by position: with 3 players and 5
                        // entries, entries 0 to 2 are shown with those players' id and name, and
                        // entries 3 and 4 are hidden.
                        var drop = dropPlayer[i];
                        if (i < playerList.Count)
                        {
                            var player = playerList[i];
                            drop.gameObject.SetActive(true);
                            drop.id = player.Item1;
                            drop.nick = player.Item2;
                        }
                        else
                        {
                            drop.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gates the player scan in HandlePlayerList.
        /// </summary>
        private PXTimer _refreshPlayerListTimer = new();
        /// <summary>
        /// Each tuple holds a player's NoyahID id (Item1) and display name (Item2), in the order
        /// FindGameObjectsWithTag returned them.
        /// </summary>
        public List<System.Tuple<string, string>> playerList = new List<System.Tuple<string, string>>();
        
        /// <summary>
        /// Gives one unit of the stack to the first drop entry that is active and selected; with no
        /// such entry it does nothing. The local amount is lowered here as well, and the stack is
        /// cleared once it falls below 1.
        /// </summary>
        public void Drop(ItemStack item)
        {
            if (item == null) return;
            if (item.instance == null) return;
            if (item.instance.item == null) return;

            DropPlayer pl = dropPlayer.FirstOrDefault(d => d != null && d.gameObject != null && d.gameObject.activeInHierarchy && d.Selected);
            if (pl != null)
            {
                // Cancelling before scheduling keeps a single pending save that runs 0.5 s after
                // the last drop, so a burst of drops saves once.
                CancelInvoke("SaveAfterDrop");
                Invoke("SaveAfterDrop", 0.5f);

                // Absent prefix or suffix is sent as an empty string. The position is the player's
                // x and y with z forced to 0.
                PlayerInventory.Instance.DropItem(
                    pl.id,
                    item.instance.item.ID,
                    1,
                    item.instance.suffix != null ? item.instance.suffix.id : "",
                    item.instance.prefix != null ? item.instance.prefix.id : "",
                    item.instance.rarity, item.instance.power,
                    new Vector3(Stats.Instance.transform.position.x, Stats.Instance.transform.position.y, 0f)
                    ,
                    item.instance.mythic
                );

                item.amount -= 1;
                if (item.amount < 1) item.Clear();
            }

        }
        
        public void SaveAfterDrop()
        {
            saver.Save();
        }

        /// <summary>
        /// Repeats the single drop ten times, each call going through the same checks; the saves
        /// collapse into one through the cancel-and-reschedule in Drop.
        /// </summary>
        public void Drop10(ItemStack item)
        {
            for (int i = 0; i < 10; i++) Drop(item);
        }

        /// <summary>
        /// Only consumables can be placed on the shortcut bar; other types are ignored.
        /// </summary>
        public void Favorite(ItemStack item)
        {
            if (item.instance.item.type == ItemType.Consumables) UIController_Shortcut.Instance.Favorite(item.instance.item);
        }

        public void Sort()
        {
            inventory.Sort();
        }

        /// <summary>
        /// Bag-slot right click; passing no forced slot means accessories go to a slot chosen by
        /// EquipItem.
        /// </summary>
        public void ItemsRightClickBehaviour(ItemStack item)
        {
            EquipItem(item, null);
        }
        
        /// <summary>
        /// Acts on a bag stack by its item type: reagents do nothing, consumables use one unit, and
        /// levelled gear replaces whatever is in its matching equipment slot. For gear the order is
        /// unequip the old piece, equip the new one, then swap the two stacks, so the equipment
        /// slot ends up holding the new item and the bag slot the old one. force is the accessory
        /// slot the item was dropped onto, or null.
        /// </summary>
        public void EquipItem(ItemStack item, ItemStack force = null)
        {
            if (!item.IsEmpty)
            {
                switch (item.instance.item.type)
                {
                    case ItemType.Reagents:
                        break;
                    case ItemType.Consumables:
                        // Consume(1) is called on the clicked stack itself.
                        item.Consume(1);
                        break;
                    case ItemType.Weapons:
                        // Items without a level cannot be equipped and are left in place.
                        if (item.instance.item.hasLevel)
                        {
                            inventory.Unequip(inventory.weapon);
                            inventory.Equip(item);
                            inventory.Swap(inventory.weapon, item);
                        }
                        break;
                    case ItemType.Armors:
                        if (item.instance.item.hasLevel)
                        {
                            inventory.Unequip(inventory.armor);
                            inventory.Equip(item);
                            inventory.Swap(inventory.armor, item);
                        }
                        break;
                    case ItemType.Helmets:
                        if (item.instance.item.hasLevel)
                        {
                            inventory.Unequip(inventory.helmet);
                            inventory.Equip(item);
                            inventory.Swap(inventory.helmet, item);
                        }
                        break;
                    case ItemType.FishingRod:
                        if (item.instance.item.hasLevel)
                        {
                            inventory.Unequip(inventory.fishingRod);
                            inventory.Equip(item);
                            inventory.Swap(inventory.fishingRod, item);
                        }
                        break;
                    case ItemType.Pickaxe:
                        if (item.instance.item.hasLevel)
                        {
                            inventory.Unequip(inventory.pickaxe);
                            inventory.Equip(item);
                            inventory.Swap(inventory.pickaxe, item);
                        }
                        break;
                    case ItemType.Trinket:
                        if (item.instance.item.hasLevel)
                        {
                            inventory.Unequip(inventory.trinket);
                            inventory.Equip(item);
                            inventory.Swap(inventory.trinket, item);
                        }
                        break;
                    case ItemType.Accessories:
                        if (item.instance.item.hasLevel)
                        {
                            ItemStack move;
                            // An accessory with the same ID already equipped decides the target,
                            // so two copies of one accessory are never equipped at once through
                            // this path.
                            ItemStack sameSlot = inventory.accessories.FirstOrDefault(i => !i.IsEmpty && i.instance.item.ID == item.instance.item.ID);

                            if (sameSlot == null)
                            {
                                move = inventory.GetAccessoriesEmptySlot();
                                // A drag target overrides the first empty slot, which allows
                                // replacing an occupied accessory slot by dragging.
                                if (force != null) move = force;
                            }
                            else
                            {
                                move = sameSlot;
                                // With a copy already equipped, the swap happens only when the
                                // item is dropped onto that copy's slot. Example: ring ID 7 in
                                // accessory slot 2, dragged onto slot 2 swaps them; dropped onto
                                // slot 3, or right-clicked from the bag (force null), does
                                // nothing.
                                if (force != sameSlot) move = null;
                            }

                            // move is also null when no accessory slot is free and no target was
                            // given, and then nothing changes.
                            if (move != null)
                            {
                                inventory.Unequip(move);
                                inventory.Equip(item);
                                inventory.Swap(move, item);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Moves an equipped item back into the bag: unequip first, then swap it into the first
        /// empty bag slot. With no empty bag slot the item stays equipped and InventoryFull is
        /// reported.
        /// </summary>
        public void EquipRightClickBehaviour(ItemStack item)
        {
            ItemStack emptySlot = inventory.GetEmptySlot();
            if (emptySlot != null)
            {
                inventory.Unequip(item);
                inventory.Swap(emptySlot, item);
            }
            else
            {
                inventory.InventoryFull();
            }
        }

        /// <summary>
        /// Handles a release over a bag slot. When the drag began on an equipment or accessory
        /// slot, the swap is allowed only if the bag slot is empty or holds the same item type, so
        /// an equipment slot never receives a different kind of item. Drags between bag slots
        /// always swap.
        /// </summary>
        public void GenericDrop(ItemStack item)
        {
            if (DragNDrop.Instance.source == weapon || 
                    DragNDrop.Instance.source == armor ||
                    DragNDrop.Instance.source == helmet ||
                    DragNDrop.Instance.source == fishingRod ||
                    DragNDrop.Instance.source == pickaxe ||
                    DragNDrop.Instance.source == trinket ||
                    accessoryStacks.Contains(DragNDrop.Instance.source))
            {
                    if (DragNDrop.Instance.target.item.IsEmpty || DragNDrop.Instance.target.item.instance.item.type == DragNDrop.Instance.source.item.instance.item.type)
                    {
                        // Stats are moved before the stacks swap: the leaving item is unequipped
                        // and the bag slot's contents, which will land in the equipment slot, are
                        // equipped.
                        PlayerInventory.Instance.Unequip(DragNDrop.Instance.source.item);
                        PlayerInventory.Instance.Equip(DragNDrop.Instance.target.item);
                        DragNDrop.Instance.Swap();
                    }
            }
            else DragNDrop.Instance.Swap();
        }

        /// <summary>
        /// Releases on an accessory slot accept only accessories; the slot dropped onto is passed
        /// as force so EquipItem can target it.
        /// </summary>
        public void AccessorieDrop(ItemStack item)
        {
            if (DragNDrop.Instance.source.item.instance.item.type == ItemType.Accessories)
            {
                EquipItem(DragNDrop.Instance.source.item, item);
            }
        }

        /// <summary>
        /// The drag source must be a weapon; EquipItem then always uses inventory.weapon, so the
        /// released slot only serves as the drop zone.
        /// </summary>
        public void WeaponDrop(ItemStack item)
        {
            if (DragNDrop.Instance.source.item.instance.item.type == ItemType.Weapons)
            {
                EquipItem(DragNDrop.Instance.source.item, null);
            }
        }

        /// <summary>
        /// Same pattern as WeaponDrop for armor.
        /// </summary>
        public void ArmorDrop(ItemStack item)
        {
            if (DragNDrop.Instance.source.item.instance.item.type == ItemType.Armors)
            {
                EquipItem(DragNDrop.Instance.source.item, null);
            }
            
        }
        
        /// <summary>
        /// Same pattern as WeaponDrop for helmets.
        /// </summary>
        public void HelmetDrop(ItemStack item)
        {
            if (DragNDrop.Instance.source.item.instance.item.type == ItemType.Helmets)
            {
                EquipItem(DragNDrop.Instance.source.item, null);
            }
        }

        /// <summary>
        /// Same pattern as WeaponDrop for fishing rods.
        /// </summary>
        public void FishingRodDrop(ItemStack item)
        {
            if (DragNDrop.Instance.source.item.instance.item.type == ItemType.FishingRod)
            {
                EquipItem(DragNDrop.Instance.source.item, null);
            }
        }
        
        /// <summary>
        /// Same pattern as WeaponDrop for pickaxes.
        /// </summary>
        public void PickaxeDrop(ItemStack item)
        {
            if (DragNDrop.Instance.source.item.instance.item.type == ItemType.Pickaxe)
            {
                EquipItem(DragNDrop.Instance.source.item, null);
            }
        }
        
        /// <summary>
        /// Same pattern as WeaponDrop for trinkets; items without a level are still refused inside
        /// EquipItem.
        /// </summary>
        public void TrinketDrop(ItemStack item)
        {
            if (DragNDrop.Instance.source.item.instance.item.type == ItemType.Trinket)
            {
                EquipItem(DragNDrop.Instance.source.item, null);
            }
        }
    }
}
