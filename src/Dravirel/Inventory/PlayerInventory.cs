/*
 * Holds the authoritative player's bag of item stacks, equipment slots and accessories, and
 * implements adding, stacking, consuming, removing and swapping against that bag. Adds top up a
 * partly filled stack of the same item first, then take the first empty slot, and report a full
 * bag through InventoryFull. Removals walk slots in order, taking what each stack gives. Equip and
 * Unequip push and pull stat modifiers keyed by item ID. Drops travel from the owning client to
 * the server as a Mirror command and back to all clients as an RPC.
 */
using TordeVel;
using TordeVel.Internationalization;
using Mirror;
using Dravirel.Data;
using Dravirel.Familiars;
using Dravirel.Helpers;
using Dravirel.Invasion;
using Dravirel.Item;
using Dravirel.Item.Scriptable;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG;
using Dravirel.RPG.Talents;
using Dravirel.Rooms;
using Dravirel.Scripts;
using Dravirel.UI.Controllers;
using Dravirel.UI.Inventory;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dravirel.Inventory
{
    public class PlayerInventory : NetworkBehaviour
    {
        #region Variables

        /// <summary>
        /// Filled with inventorySize empty stacks at start, so helpers treat an empty stack, not
        /// null, as a free slot and slot positions stay stable.
        /// </summary>
        public List<ItemStack> items = new List<ItemStack>();

        /// <summary>
        /// Set only on the instance the local client has authority over, after its slots exist.
        /// </summary>
        public static PlayerInventory Instance;

        public static int inventorySize = 90;
        public ItemStack weapon;
        public ItemStack armor;
        public ItemStack helmet;
        public ItemStack fishingRod;
        public ItemStack pickaxe;
        public ItemStack trinket;
        public List<ItemStack> accessories = new List<ItemStack>();
        public static int accessoriesSize = 8;

        public PXTimer healthPotionCooldown = new PXTimer();
        public PXTimer manaPotionCooldown = new PXTimer();

        #endregion

        private void Start()
        {
            // Copies without authority keep an empty items list and never become Instance.
            if (!this.hasAuthority)
                return;

            PopulateInventoryWithEmptyItems();
            Instance = this;
        }

        public void PopulateInventoryWithEmptyItems()
        {
            // items is rebuilt to exactly inventorySize empty stacks, while accessories is
            // appended to, gaining accessoriesSize stacks per call.
            this.items.Clear();
            for (int i = 0; i < inventorySize; i++)
                this.items.Add(new ItemStack());
            for (int i = 0; i < accessoriesSize; i++)
                this.accessories.Add(new ItemStack());
        }

        /// <summary>
        /// Orders by item type in enum order, then ID descending, then rarity descending. Empty
        /// stacks are keyed as Trinket with an empty ID, which sorts last in descending order, so
        /// they land after the trinkets. OrderBy is stable, and items is replaced with a new list.
        /// </summary>
        public void Sort()
            => items = items.OrderBy(i => i.IsEmpty ? ItemType.Trinket : i.instance.item.type)
                    .ThenByDescending(i => i.IsEmpty ? "" : i.instance.item.ID)
                        .ThenByDescending(i => i.IsEmpty ? Rarity.Common : i.instance.rarity).ToList();

        #region Network

        /// <summary>
        /// The owning client calls the command, the server rebroadcasts it to every client, and
        /// each client decides whether to spawn.
        /// </summary>
        public void DropItem(string id, string itemName, int amount, string suffix, string prefix, Rarity rarity, int power, Vector3 position, int mythic)
            => CmdDropItem(id, itemName, amount, suffix, prefix, rarity, power, position, mythic);

        [Command]
        public void CmdDropItem(string id, string itemName, int amount, string suffix, string prefix, Rarity rarity, int power, Vector3 position, int mythic)
            => this.RpcDropItem(id, itemName, amount, suffix, prefix, rarity, power, position, mythic);

        [ClientRpc]
        public void RpcDropItem(string id, string itemName, int amount, string suffix, string prefix, Rarity rarity, int power, Vector3 position, int mythic)
        {
            // Only the client whose own id equals id spawns loot; clients with no NoyahID
            // instance, or another id, ignore the broadcast.
            if (NoyahID.Instance == null)
                return;

            if (NoyahID.Instance.GetID() != id)
                return;

            for (int i = 0; i < amount; i++)
            {
                // Each spawn is wrapped separately, so a failing one is logged and the remaining
                // copies of amount are still attempted.
                try
                {
                    GodSpawner.Instance.SpawnLoot(itemName, suffix, prefix, rarity, power, position, mythic);
                }
                catch (System.Exception e)
                {
                    Debug.Log(e);
                }
            }

        }

        #endregion

        #region Actions

        /// <summary>
        /// Moves as much of from into the bag as fits and returns the units taken, clearing or
        /// shrinking from. The notification is sent even when 0 were taken. rarity and id are read
        /// first because from may be cleared or swapped below.
        /// </summary>
        public int AddItem(ItemStack from)
        {
            if (from.IsEmpty)
                return 0;

            int amountGrabbed = 0;

            Rarity rarity = from.instance.rarity;
            string id = from.instance.item.ID;

            if (from.instance.item.stackable)
            {
                // Goes through AddItemByID with from's rarity, building a new ItemInstance; if
                // from holds 10 and 6 fit, from.amount becomes 4.
                int grabbed = AddItemByID(from.instance.item.ID, from.amount, from.instance.rarity);
                if (grabbed >= from.amount)
                    from.Clear();
                else
                    from.amount -= grabbed;

                amountGrabbed = grabbed;
            }
            else if (!IsFull(from.instance.item))
            {
                // Swapping with the first empty slot moves the stack in and leaves from holding
                // the empty contents.
                Swap(GetEmptySlot(), from);
                amountGrabbed = 1;
            }

            InventoryNotificator.Instance.Notify(new ItemInstance(GetItemInDatabase(id), rarity), amountGrabbed);
            return amountGrabbed;
        }

        /// <summary>
        /// Adds amount units of the database item with this id and returns how many were actually
        /// added; an unknown id adds nothing and returns 0.
        /// </summary>
        public int AddItemByID(string id, int amount = 1, Rarity rarity = Rarity.Common, int power = 0)
        {
            Item.Scriptable.Item item = GetItemInDatabase(id);
            var initialAmount = amount;
            if (item != null)
            {
                if (item.stackable)
                {
                    ItemStack slot;

                    int index = 0;
                    while (amount > 0)
                    {
                        // A partly filled stack of this item is used before a new slot; only when
                        // neither exists is the bag full, and the count added so far is returned.
                        slot = GetStackbleSlot(item);
                        if (slot == null)
                        {
                            slot = GetEmptySlot();

                            if (slot == null)
                            {
                                InventoryFull();
                                return initialAmount - amount;
                            }
                        }

                        // A slot holding maxStackSize - 3 with amount 5 takes 3, is set to
                        // maxStackSize, and 2 remain for the next pass, which finds another stack
                        // or an empty slot.
                        if (amount + slot.amount > ItemStack.maxStackSize)
                        {
                            amount -= ItemStack.maxStackSize - slot.amount;
                            slot.Put(new ItemInstance(item, rarity), ItemStack.maxStackSize);
                        }
                        else
                        {
                            slot.Put(new ItemInstance(item, rarity), slot.amount + amount);
                            amount = 0;
                        }

                        index++;
                    }
                }
                else
                {
                    int index = 0;
                    while (amount > 0)
                    {
                        // Non-stackable items take one empty slot per unit, each with its own
                        // instance and its own prefix and suffix from AffixDatabase, with the
                        // weapon flag set for the Weapons type.
                        ItemStack slot = GetEmptySlot();

                        if (slot == null)
                        {
                            InventoryFull();
                            return initialAmount - amount;
                        }

                        //Create new item
                        slot.Put(new ItemInstance(item, rarity, AffixDatabase.Instance.GetPrefix(item.type == ItemType.Weapons), AffixDatabase.Instance.GetSuffix(item.type == ItemType.Weapons), power), 1);

                        amount--;
                        index++;
                    }
                }
            }

            return initialAmount - amount;
        }

        /// <summary>
        /// Places units like AddItemByID but puts the given instance itself into every slot it
        /// fills, and returns the units left over rather than the units added. The notification
        /// reports the added count and is skipped when the bag fills midway, since that path
        /// returns early.
        /// </summary>
        public int AddItemByItemInstance(ItemInstance itemInstance, int amount = 1)
        {
            Item.Scriptable.Item item = itemInstance.item;
            var initialAmount = amount;
            if (item != null)
            {
                if (item.stackable)
                {
                    ItemStack slot;

                    int index = 0;
                    while (amount > 0)
                    {
                        slot = GetStackbleSlot(item);
                        if (slot == null)
                        {
                            slot = GetEmptySlot();

                            if (slot == null)
                            {
                                InventoryFull();
                                return amount;
                            }
                        }

                        if (amount + slot.amount > ItemStack.maxStackSize)
                        {
                            amount -= ItemStack.maxStackSize - slot.amount;
                            slot.Put(itemInstance, ItemStack.maxStackSize);
                        }
                        else
                        {
                            slot.Put(itemInstance, slot.amount + amount);
                            amount = 0;
                        }

                        index++;
                    }
                }
                else
                {
                    int index = 0;
                    while (amount > 0)
                    {
                        ItemStack slot = GetEmptySlot();

                        if (slot == null)
                        {
                            InventoryFull();
                            return amount;
                        }

                        //Create new item
                        slot.Put(itemInstance, 1);

                        amount--;
                        index++;
                    }
                }

            }

            InventoryNotificator.Instance.Notify(itemInstance, initialAmount - amount);
            return amount;
        }

        /// <summary>
        /// Sums units across all bag slots matched by ID only, so stacks of different rarity count
        /// together.
        /// </summary>
        public int Has(Item.Scriptable.Item item)
        {
            int count = 0;
            for (int i = 0; i < this.items.Count; i++)
            {
                ItemStack slot = items[i];
                if (slot.IsEmpty || !slot.instance.item.ID.Equals(item.ID))
                    continue;

                count += slot.amount;
            }

            return count;
        }

        public int GeneralHas(Item.Scriptable.Item item)
            => Has(item) + UIController_Storage.Instance.Has(item);

        /// <summary>
        /// Nothing is touched when a potion cooldown blocks use. For each matching slot the item's
        /// effect runs once, either its special handler or, if that returns false, the buffs of a
        /// Consumable. The slot then gives up what it can toward amount, and the loop stops once
        /// amount reaches zero.
        /// </summary>
        public void Consume(Item.Scriptable.Item item, int amount)
        {
            if (!this.CanUseCooldownItem(item))
                return;


            for (int index = 0; index < items.Count; index++)
            {
                ItemStack slot = items[index];

                if (!slot.IsEmpty && slot.instance.item.ID.Equals(item.ID))
                {
                    if (!this.SpecialConditions(item))
                    {
                        if (item.type == ItemType.Consumables)
                        {
                            foreach (BaseBuff buff in item.buffs)
                                if (buff != null)
                                    buff.Use();
                        }
                    }

                    // amount drops by what slot.Remove returns; with 5 requested and a slot
                    // returning 2, later slots are searched for 3 more.
                    amount -= slot.Remove(amount);
                }

                if (amount == 0)
                    break;
            }
        }

        /// <summary>
        /// Takes up to amount units from matching bag slots in slot order and returns what could
        /// not be removed, 0 or less once satisfied.
        /// </summary>
        public int Remove(Item.Scriptable.Item item, int amount)
        {
            for (int i = 0; i < this.items.Count; i++)
            {
                ItemStack slot = items[i];
                if (!slot.IsEmpty && slot.instance.item.ID.Equals(item.ID))
                    amount -= slot.Remove(amount);

                if (amount <= 0)
                    return amount;
            }

            return amount;
        }

        /// <summary>
        /// amount - (amount - r) equals r, the shortfall Remove could not take from the bag, so
        /// storage covers only that: asking for 10 with 4 in the bag takes 4 there and 6 from
        /// storage.
        /// </summary>
        public void GeneralRemove(Item.Scriptable.Item item, int amount)
            => UIController_Storage.Instance.Remove(item, amount - (amount - Remove(item, amount)));

        /// <summary>
        /// Returns false while the matching cooldown runs; otherwise it restarts it, 60 seconds for
        /// health potions and 20 for mana potions, before returning true, so a true answer already
        /// starts the cooldown.
        /// </summary>
        public bool CanUseCooldownItem(Item.Scriptable.Item item)
        {
            if (item.healthPotionCooldown)
                if (healthPotionCooldown.Waiting)
                    return false;
                else
                {
                    healthPotionCooldown.ClearTimer();
                    healthPotionCooldown.StartTimer(60f, false);
                }

            if (item.manaPotionCooldown)
                if (manaPotionCooldown.Waiting)
                    return false;
                else
                {
                    manaPotionCooldown.ClearTimer();
                    manaPotionCooldown.StartTimer(20f, false);
                }

            return true;
        }

        /// <summary>
        /// Runs an item's scripted effect and returns true when it replaces the normal buffs; false
        /// lets Consume apply buffs as usual, and Consume removes the item either way.
        /// </summary>
        public bool SpecialConditions(Item.Scriptable.Item item)
        {
            switch (item.ID)
            {
                case "phoenix-feather":
                    // Revives only when an InvasionManager exists and no invasion is running;
                    // otherwise it breaks out and is treated as an ordinary item.
                    if (Dravirel.Invasion.InvasionManager.Instance != null && !InvasionManager.Instance.invasionInProgress)
                    {
                        Stats.Instance.CmdReviveAllNpcs();
                        return true;
                    }
                    else
                        break;
                case "potion-of-amnesia":
                    {
                        UIController_Perk.Instance.ResetPoints();
                        return true;
                    }
                case "potion-of-refreshment":
                    {
                        TalentManager.Instance.ResetPoints();
                        return true;
                    }
                case "scroll-of-portal":
                    {
                        // In any listed location no portal opens and false is returned.
                        if (Passport.Instance.whereIam == "co1" || Passport.Instance.whereIam == "co2" || Passport.Instance.whereIam == "co3" || Passport.Instance.whereIam == "co4" || Passport.Instance.whereIam == "co5" ||
                        Passport.Instance.whereIam == "w1" || Passport.Instance.whereIam == "w2" || Passport.Instance.whereIam == "w3" || Passport.Instance.whereIam == "di1" || Passport.Instance.whereIam == "di3" ||
                        Passport.Instance.whereIam == "dj1" || Passport.Instance.whereIam == "dj3" || Passport.Instance.whereIam == "hd1" || Passport.Instance.whereIam == "hd3" ||
                        Passport.Instance.whereIam == "od1" || Passport.Instance.whereIam == "od3" || Passport.Instance.whereIam == "vr" || Passport.Instance.whereIam == "vc")
                            return false;

                        try
                        {
                            // A failed portal opening is logged and the scroll still reports true.
                            NetworkPortal.Instance.OpenPortal(Stats.Instance.transform.position, Passport.Instance.whereIam);
                        }
                        catch (Exception)
                        {
                            Debug.Log(item.ID + " deu kao");
                        }
                        return true;
                    }
                default:
                    // Other items unlock their familiar when familiarId is set but still return
                    // false, so their buffs also run.
                    if (string.IsNullOrEmpty(item.familiarId))
                        break;

                    try
                    {
                        FamiliarBag.Instance.UnlockFamiliar(item.familiarId);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }

                    break;
            }

            return false;
        }

        /// <summary>
        /// When both sides hold the same stackable item, they merge into to: with to at
        /// maxStackSize - 2 and from at 5, to ends full and from keeps 3. Any other pairing,
        /// including an empty side, exchanges instance and amount.
        /// </summary>
        public void Swap(ItemStack to, ItemStack from)
        {
            if (!to.IsEmpty && !from.IsEmpty && to.instance.item.stackable && to.instance.item.ID.Equals(from.instance.item.ID))
            {
                if (to.amount + from.amount > ItemStack.maxStackSize)
                {
                    from.amount = (to.amount + from.amount) - ItemStack.maxStackSize;
                    to.amount = ItemStack.maxStackSize;
                    return;
                }
                else
                {
                    to.amount += from.amount;
                    from.Clear();
                    return;
                }
            }

            ItemInstance tmp = to.instance;
            int amount = to.amount;

            to.Put(from.instance, from.amount);
            from.Put(tmp, amount);
        }

        #endregion

        #region Helper

        public bool IsFull(Item.Scriptable.Item item)
        {
            if (item.stackable && GetStackbleSlot(item) != null)
                return false;

            if (GetEmptySlot() != null)
                return false;

            return true;
        }

        /// <summary>
        /// Returns the first empty slot in bag order, or null, which the add methods treat as a
        /// full bag.
        /// </summary>
        public ItemStack GetEmptySlot()
            => items.FirstOrDefault(s => s.IsEmpty);

        public int GetAllEmptySlot()
            => items.FindAll(s => s.IsEmpty).Count;

        /// <summary>
        /// Returns the first non-empty stack with this ID below maxStackSize, or null; rarity is
        /// not compared.
        /// </summary>
        public ItemStack GetStackbleSlot(Item.Scriptable.Item item)
            => items.FirstOrDefault(s => !s.IsEmpty && s.instance.item.ID.Equals(item.ID) && s.amount < ItemStack.maxStackSize);

        public ItemStack GetAccessoriesEmptySlot()
            => accessories.FirstOrDefault(s => s.IsEmpty);

        /// <summary>
        /// If the exact ID has no match, the lookup retries with every "_blocktranslate" removed
        /// from id; it returns null when both fail.
        /// </summary>
        public Item.Scriptable.Item GetItemInDatabase(string id)
        {
            Item.Scriptable.Item item = Database.Instance.items.FirstOrDefault(i => i.ID.Equals(id));

            if (item == null)
            {
                string newId = id.Replace("_blocktranslate", "");
                item = Database.Instance.items.FirstOrDefault(i => i.ID.Equals(newId));
            }
            return item;
        }

        /// <summary>
        /// Counts equipped slots holding the item, plus 1 if any accessory matches, however many
        /// do, plus the units in the bag and storage.
        /// </summary>
        public int IsPresent(Item.Scriptable.Item item)
        {
            int count = 0;

            if (!weapon.IsEmpty && weapon.instance.item.ID.Equals(item.ID))
                count++;

            if (!armor.IsEmpty && armor.instance.item.ID.Equals(item.ID))
                count++;

            if (!helmet.IsEmpty && helmet.instance.item.ID.Equals(item.ID))
                count++;

            if (!fishingRod.IsEmpty && fishingRod.instance.item.ID.Equals(item.ID))
                count++;

            if (!pickaxe.IsEmpty && pickaxe.instance.item.ID.Equals(item.ID))
                count++;

            if (!trinket.IsEmpty && trinket.instance.item.ID.Equals(item.ID))
                count++;

            if (HasAccessory(item.ID))
                count++;

            count += GeneralHas(item);

            return count;
        }

        /// <summary>
        /// Adds one modifier per stat from the stack's values, each tagged with the item ID, then
        /// starts its passives; Unequip removes by that same ID.
        /// </summary>
        public void Equip(ItemStack item)
        {
            if (item.IsEmpty)
                return;

            Health.Instance.AddModifier(new AttributeModifier(item.HP, item.instance.item.ID, AttributeType.Simple));
            Mana.Instance.AddModifier(new AttributeModifier(item.Mana, item.instance.item.ID, AttributeType.Simple));
            Stats.Instance.armor.AddModifier(new AttributeModifier(item.Armor, item.instance.item.ID, AttributeType.Simple));
            Stats.Instance.magicArmor.AddModifier(new AttributeModifier(item.MagicArmor, item.instance.item.ID, AttributeType.Simple));
            Stats.Instance.attack.AddModifier(new AttributeModifier(item.Attack, item.instance.item.ID, AttributeType.Simple));
            Stats.Instance.magicAttack.AddModifier(new AttributeModifier(item.MagicAttack, item.instance.item.ID, AttributeType.Simple));
            Stats.Instance.moveSpeed.AddModifier(new AttributeModifier(item.MoveSpeed, item.instance.item.ID, AttributeType.Simple));
            Stats.Instance.attackSpeed.AddModifier(new AttributeModifier(item.AttackSpeed, item.instance.item.ID, AttributeType.Simple));
            Stats.Instance.critical.AddModifier(new AttributeModifier(item.Critical, item.instance.item.ID, AttributeType.Simple));
            Stats.Instance.cooldownReduction.AddModifier(new AttributeModifier(item.CooldownReduction, item.instance.item.ID, AttributeType.Simple));
            Stats.Instance.fishingPower.AddModifier(new AttributeModifier(item.FishingPower, item.instance.item.ID, AttributeType.Simple));
            Stats.Instance.gatheringPower.AddModifier(new AttributeModifier(item.GatheringPower, item.instance.item.ID, AttributeType.Simple));

            item.instance.InitPassives();
        }

        public void Unequip(ItemStack item)
        {
            if (item.IsEmpty)
                return;

            Health.Instance.RemoveModifier(item.instance.item.ID);
            Mana.Instance.RemoveModifier(item.instance.item.ID);
            Stats.Instance.armor.RemoveModifier(item.instance.item.ID);
            Stats.Instance.magicArmor.RemoveModifier(item.instance.item.ID);
            Stats.Instance.attack.RemoveModifier(item.instance.item.ID);
            Stats.Instance.magicAttack.RemoveModifier(item.instance.item.ID);
            Stats.Instance.moveSpeed.RemoveModifier(item.instance.item.ID);
            Stats.Instance.attackSpeed.RemoveModifier(item.instance.item.ID);
            Stats.Instance.critical.RemoveModifier(item.instance.item.ID);
            Stats.Instance.cooldownReduction.RemoveModifier(item.instance.item.ID);
            Stats.Instance.fishingPower.RemoveModifier(item.instance.item.ID);
            Stats.Instance.gatheringPower.RemoveModifier(item.instance.item.ID);

            item.instance.RemovePassives();
        }

        /// <summary>
        /// Plays the error sound and writes the localized "inventory-full" text to chat, with
        /// "Inventory Full" passed as its default.
        /// </summary>
        public void InventoryFull()
        {
            UISoundDatabase.Instance.uiError.Play();
            Chat.Instance.WriteText(InternationalizationManager.GetString("inventory-full", 0, "Inventory Full"), true);
        }

        public bool HasAccessory(string id)
        {
            foreach (ItemStack accessory in accessories)
                if (accessory != null && accessory.instance != null && accessory.instance.item != null && accessory.instance.item.ID.Equals(id))
                    return true;
            return false;
        }

        #endregion
    }
}
