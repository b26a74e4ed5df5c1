/*
 * Represents one inventory or loot slot: an item instance plus a count, with derived stat values,
 * conversion to an ItemState, and methods that fill, drain or transfer the slot. Each stat is
 * computed on every read from the ItemBalancing attribute value, scaled by a power multiplier from
 * PowerFunction and by the instance's Mythic factor, then rounded up. Put and Clear set the
 * contents directly, and Consume runs item effects before delegating to Remove. GetLoot pushes the
 * stack into PlayerInventory and either keeps the leftover or detaches itself from its owning
 * LootBag, then asks the loot window to refresh.
 */
using System;
using System.Linq;
using Dravirel.Economy;
using Dravirel.Items;
using Dravirel.Scripts;
using Project.Game.UI.Controllers;
using com.ootii.Messages;
using UnityEngine;
using Random = System.Random;

namespace Dravirel.Inventory
{
	[Serializable]
	public class ItemStack
	{
		#region Variables
		/// <summary>
		/// Static, so it is shared by every stack; IsFull compares against it.
		/// </summary>
		public static int maxStackSize = 99;
		
		/// <summary>
		/// Set to a new GUID string by the constructor, so each stack gets its own ID.
		/// </summary>
		public string ID;
		public ItemInstance instance;
		public int amount;
		/// <summary>
		/// GetLoot calls RemoveStack on this bag when the whole amount is picked up.
		/// </summary>
		public LootBag owner;
		public bool locked;

		private ItemBalanceTree _balanceTree;

		#endregion

		#region Properties
		public bool IsEmpty => amount < 1;  // We use the amount to compare if a slot is empty or not because it is the one which has to decide
		public bool IsFull => amount >= maxStackSize;
		/// <summary>
		/// A stack with amount 0 returns 0 here without reading instance. Worked example: a
		/// balanced value of 10, power 2 and Mythic 1 gives PowerFunction 1.4, so 10 * 1.014 =
		/// 10.14, which rounds up to 11.
		/// </summary>
		public float HP => IsEmpty ? 0 : Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(instance.item.hp, instance.item.balanceId,ItemStat.HP, instance.rarity, instance.item.tier) * (1 + PowerFunction(instance.power) / 100) * instance.Mythic);
		public float Mana => IsEmpty ? 0 : Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(instance.item.mana, instance.item.balanceId,ItemStat.Mana, instance.rarity, instance.item.tier) * (1 + PowerFunction(instance.power) / 100) * instance.Mythic);
		public float Armor => IsEmpty ? 0 : Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(instance.item.armor, instance.item.balanceId,ItemStat.Armor, instance.rarity, instance.item.tier) * (1 + PowerFunction(instance.power) / 100) * instance.Mythic);
		public float MagicArmor => IsEmpty ? 0 : Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(instance.item.magicArmor, instance.item.balanceId,ItemStat.MagicArmor, instance.rarity, instance.item.tier) * (1 + PowerFunction(instance.power) / 100) * instance.Mythic);
		public float Attack => IsEmpty ? 0 : Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(instance.item.physicAttack, instance.item.balanceId,ItemStat.PhysicAttack, instance.rarity, instance.item.tier) * (1 + PowerFunction(instance.power) / 100) * instance.Mythic);
		public float MagicAttack => IsEmpty ? 0 : Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(instance.item.magicAttack, instance.item.balanceId,ItemStat.MagicAttack, instance.rarity, instance.item.tier) * (1 + PowerFunction(instance.power) / 100) * instance.Mythic);
		public float MoveSpeed =>  IsEmpty ? 0 : Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(instance.item.moveSpeed, instance.item.balanceId,ItemStat.MoveSpeed, instance.rarity, instance.item.tier) * (1 + PowerFunction(instance.power) / 100) * instance.Mythic);
		
		
		public float AttackSpeed =>  IsEmpty ? 0 : Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(instance.item.attackSpeed, instance.item.balanceId,ItemStat.AttackSpeed, instance.rarity, instance.item.tier) * (1 + PowerFunction(instance.power) / 100) * instance.Mythic);
		public float Critical =>  IsEmpty ? 0 : Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(instance.item.critical, instance.item.balanceId,ItemStat.Critical, instance.rarity, instance.item.tier) * (1 + PowerFunction(instance.power) / 100) * instance.Mythic);
		/// <summary>
		/// This is the only stat not scaled by PowerFunction; only the balanced value and Mythic
		/// apply.
		/// </summary>
		public float CooldownReduction =>  IsEmpty ? 0 : Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(instance.item.cooldownReduction, instance.item.balanceId,ItemStat.CooldownReduction, instance.rarity, instance.item.tier) * instance.Mythic);
		public float FishingPower => IsEmpty ? 0 : Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(instance.item.fishingPower, instance.item.balanceId,ItemStat.FishingPower, instance.rarity, instance.item.tier) * (1 + PowerFunction(instance.power) / 100) * instance.Mythic);
		public float GatheringPower => IsEmpty ? 0 : Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(instance.item.gatheringPower, instance.item.balanceId,ItemStat.GatheringPower, instance.rarity, instance.item.tier) * (1 + PowerFunction(instance.power) / 100) * instance.Mythic);
		#endregion


		#region Constructor & Initializer

		/// <summary>
		/// With a null instance only id is set to an empty string, and the other fields keep their
		/// defaults. Item, prefix and suffix are null-checked separately and map to empty strings.
		/// </summary>
		public ItemState ToItemState()
		{
			if (instance == null)
			{
				return new ItemState
				{
					id = ""
				};
			}
			return new ItemState
			{
				amount = amount,
				id = instance.item == null ? "" : instance.item.ID,
				rarity = instance.rarity,
				power = instance.power,
				prefixId = instance.prefix == null ? "" : instance.prefix.id,
				suffixId = instance.suffix == null ? "" : instance.suffix.id,
				mythic = instance.mythic
			};
		}


		public ItemStack()
		{
			ID = Guid.NewGuid().ToString();
		}

		#endregion
		#region Private Methods

		/// <summary>
		/// Returns null for an empty stack. Otherwise it searches for the tree whose id equals the
		/// item ID and falls back to the first tree. The result is re-searched on every call even
		/// though it is stored in _balanceTree.
		/// </summary>
		private ItemBalanceTree GetBalanceTree()
		{
			if (IsEmpty || instance == null)
			{
				return null;
			}

			_balanceTree = ItemBalancing.Instance.balanceTrees.FirstOrDefault(t => t.id == instance.item.ID);
			if (_balanceTree == null)
			{
				_balanceTree = ItemBalancing.Instance.balanceTrees[0];
			}

			return _balanceTree;
		}

		#endregion

		#region Public Methods

		// This methods places an item into this stack "by hand"
		public void Put(ItemInstance instance, int amount = 1)
		{
			this.instance = instance;
			this.amount = amount;
		}
		
		// This methods places an item into this stack "by hand"
		public void Put(string id, int amount, Item.Rarity rarity = Item.Rarity.Common)
		{
			// Builds a new instance with no prefix or suffix and power 0.
			instance = new ItemInstance(PlayerInventory.Instance.GetItemInDatabase(id), rarity, null, null, 0, 0);
			this.amount = amount;
		}

		public void Put(string id, int amount,int power, string prefixId, string suffixId, Item.Rarity rarity = Item.Rarity.Common)
		{
			instance = new ItemInstance(PlayerInventory.Instance.GetItemInDatabase(id), rarity, AffixDatabase.Instance.GetPrefix(prefixId), AffixDatabase.Instance.GetSuffix(suffixId), power, 0);
			this.amount = amount;
		}

		// Removes all stored data from this stack
		public void Clear()
		{
			instance = null;
			amount = 0;
		}
    
		// We remove a defined amount of items from the stack
		public void Consume(int amount)
		{
			// While the item is on cooldown nothing happens and no amount is removed.
			if (!PlayerInventory.Instance.CanUseCooldownItem(instance.item)) 
				return;
			
			PlayerInventory.Instance.SpecialConditions(instance.item);
			
			// Diary items open the reader and return before Remove, so reading them does not use
			// them up.
			if (instance.item.isDiary)
			{
				UIController_Papyrus.Instance.Read(instance.item);
				return;
			}
			
			if (instance.item.type == Item.ItemType.Consumables)
			{
				// Null entries in the buff list are skipped.
				foreach (var buff in instance.item.buffs)
				{
					if (buff != null) buff.Use();
				}
			}

			Remove(amount);
		}
	
		// We remove a defined amount of items from the stack
		public int Remove(int amount)
		{
			var removed = 0;
			
			// Example: with 5 held, Remove(8) returns 5 and clears the slot, while Remove(3)
			// leaves 2 and returns 3.
			if (amount >= this.amount) // There is not enough items for the user requested amount, so we remove what is remining
			{
				removed = this.amount;
				Clear();
				return removed;
			}

			// We remove from the slot the specificied amount
			removed = amount;
			this.amount -= amount;
			
			return removed;
		}

		public void GetLoot()
		{
			// A temporary stack is used so that AddItem can lower its amount without touching this
			// stack first. It shares this stack's instance.
			var tempStack = new ItemStack();
			tempStack.amount = amount;
			tempStack.instance = instance;

			var addedAmount = PlayerInventory.Instance.AddItem(tempStack);
			
			if (!tempStack.IsEmpty) // AddItem returns what it placed and leaves the rest in tempStack
			{
				// We could only add partial amount
				amount = tempStack.amount;
			}
			else
			{
				// item got picked up completely, we are removing our reference to this stack!
				owner.RemoveStack(this);
			}
			
			// Sent after both a full and a partial pickup, with a delay of 0.
			MessageDispatcher.SendMessage("RefreshLootWindow", 0f);
		}
		
		#endregion
		#region Power Function
		public float PowerFunction(int p)
		{
			// Gives the percent bonus used by the stat properties. For example, p = 3 gives 0.9 +
			// 1.5 = 2.4, and p = 10 gives 15, which is a 15% increase.
			return (float) System.Math.Round(0.1 * System.Math.Pow(p, 2) + 0.5 * p, 2);
		}
		#endregion
	}
}
