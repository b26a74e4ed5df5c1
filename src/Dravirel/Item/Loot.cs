/*
 * Models item drops and item state. Loot rolls its configured entries once in Start and keeps the
 * results. ThrowLoot later spawns one networked object per unit of each result, using a coin
 * prefab for the three coin IDs and the generic item prefab for everything else. ItemEntity holds
 * an item's stats and power level. ItemEntityState and ItemEntityNetwork are flat snapshots of a
 * slot and of an entity's stats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Project.Framework.Items;
using Mirror;

namespace Dravirel.Item
{
    public class ItemEntityState
    {
        public string id;
        public Rarity rarity;
        public int power;
        public int amount;
        public bool isEmpty;

        /// <summary>
        /// Returns a state with isEmpty true when the slot has no item or an amount of zero or
        /// less. Otherwise it copies the item's ID, rarity, power and the slot amount.
        /// </summary>
        public static ItemEntityState Build(UI.Slot item) {
            if (item.item != null && item.amount > 0) {
                return new ItemEntityState() { 
                    id = item.item.data.ID,
                    rarity = item.item.rarity,
                    power = item.item.power,
                    amount = item.amount,
                    isEmpty = false
                };
            }

            return new ItemEntityState() { isEmpty = true }; 
        }
    }

    public class ItemEntityNetwork {
        public Rarity rarity;
        public int power;
        public float physicAttack;
        public float magicAttack;
        public float hp;
        public float mana;
        public float armor;
        public float magicArmor;
        public float attackSpeed;
        public float cooldownReduction;
        public float moveSpeed;
        public float critical;
        public float fishingPower;
        public float gatheringPower;

        public ItemEntityNetwork() {}

        /// <summary>
        /// Copies the stats and rarity but not power or data, so power stays 0 on the copy.
        /// </summary>
        public ItemEntityNetwork(ItemEntity item) {
            this.physicAttack = item.physicAttack;
            this.magicAttack = item.magicAttack;
            this.hp = item.hp;
            this.mana = item.mana;
            this.armor = item.armor;
            this.magicArmor = item.magicArmor;
            this.attackSpeed = item.attackSpeed;
            this.cooldownReduction = item.cooldownReduction;
            this.moveSpeed = item.moveSpeed;
            this.critical = item.critical;
            this.fishingPower = item.fishingPower;
            this.gatheringPower = item.gatheringPower;
            this.rarity = item.rarity; 
        }
    }

    public class ItemEntity {
        // Entity
        public Scriptable.Item data;

        public Rarity rarity;
        public int power;
        // Itens Status
        public float physicAttack;
        public float magicAttack;

        public float hp;
        public float mana;
        public float armor;
        public float magicArmor;
        public float attackSpeed;
        public float cooldownReduction;
        public float moveSpeed;
        public float critical;
        public float fishingPower;
        public float gatheringPower;

        public ItemEntity(Scriptable.Item item) {
            data = item;
            // Starts at factor 1, which is what PowerFunction returns for power 0.
            CalcItemAttributes(1);
        }

        public void CalcItemAttributes(float factor) {
        
        }

        /// <summary>
        /// Returns 1 plus a fifth-degree polynomial of power divided by 100. For example, power 0
        /// gives 1, power 1 gives about 1.068, and power 2 gives about 1.123.
        /// </summary>
        public float PowerFunction(int power) {
            return (1+(((0.000067f * Mathf.Pow(power, 5)) - (0.003333f * Mathf.Pow(power, 4)) + (0.091667f * Mathf.Pow(power, 3)) - (0.916667f * Mathf.Pow(power, 2)) + (7.666667f * power))) / 100);
        }

        /// <summary>
        /// Raises power by one, then recomputes the stats with the new factor from PowerFunction.
        /// </summary>
        public void Enchant() {
            power = power+1;
            CalculatePower();
        }

        public void CalculatePower() {
            CalcItemAttributes(PowerFunction(power));
        }
    }

    public class ItemEntityStack {
        public ItemEntity item;
        public int amount = 1;
        public bool empty;
    }

    [System.Serializable]
    public class LootConfig {
        public Scriptable.Item item;
        /// <summary>
        /// Percent chance compared against a roll from 0 to 100 inclusive.
        /// </summary>
        public float chance;
        public LootTime time;
        /// <summary>
        /// minAmount and maxAmount are both inclusive bounds on how many units drop.
        /// </summary>
        public int minAmount = 1;
        public int maxAmount = 1;
    }

    [System.Serializable]
    public class LootResult {
        public ItemEntity entity;
        public int amount;
    }

    public class Loot : MonoBehaviour
    {
        public List<LootConfig> loot = new List<LootConfig>();
        public Transform lootPoint;
        /// <summary>
        /// Filled by CalcLoot and never cleared here. Each CalcLoot call appends to it, and each
        /// ThrowLoot spawns the whole list again.
        /// </summary>
        List<LootResult> choosedLoot = new List<LootResult>();

        public void Start() {
            CalcLoot();
        }

        public void CalcPerItem(LootConfig loot, ref List<LootResult> lootList) {
            // The integer Random.Range excludes its upper bound, so the roll is 0..100. A chance
            // of 100 always passes, and a chance of 0 still passes when the roll is 0.
            var drop = Random.Range(0,101);
            if (drop <= loot.chance) {
                // Adding 1 makes maxAmount reachable. With min 1 and max 3, the amount is 1, 2 or
                // 3.
                var amount = Random.Range(loot.minAmount, loot.maxAmount + 1);
                lootList.Add(new LootResult() { entity=new ItemEntity(loot.item), amount=amount });
            }
        }

        public void CalcLoot() {
            foreach (LootConfig loot in this.loot) {
                // Runs once from Start, so the drops are fixed when the object appears, well
                // before ThrowLoot spawns them.
                CalcPerItem(loot, ref choosedLoot);
            }
        }

        public void ThrowLoot() {
            StartCoroutine("LootRoutine");
        }

        /// <summary>
        /// Spawns one object per unit and yields a frame after each one, so large drops are spread
        /// over many frames.
        /// </summary>
        public IEnumerator LootRoutine() {
            for (var i = 0; i < choosedLoot.Count; ++i) {
                var loot = choosedLoot[i];

                for (var j = 0; j < loot.amount; ++j) {
                    GameObject go = null;

                    // The three coin IDs have dedicated prefabs in GlobalItemManager. Any other ID
                    // uses itemPrefab.
                    if (loot.entity.data.ID.Equals("copper_coin")) {
                        go = Instantiate(GlobalItemManager.copperCoinPrefab, lootPoint.position, Quaternion.identity);
                    }
                    else if (loot.entity.data.ID.Equals("silver_coin")) {
                        go = Instantiate(GlobalItemManager.silverCoinPrefab, lootPoint.position, Quaternion.identity);
                    }
                    else if (loot.entity.data.ID.Equals("gold_coin")) {
                        go = Instantiate(GlobalItemManager.goldCoinPrefab, lootPoint.position, Quaternion.identity);
                    }
                    else {
                        go = Instantiate(GlobalItemManager.itemPrefab, lootPoint.position, Quaternion.identity);
                    }

                    // Sets the ID on the prefab's Project.Framework.Items.ItemEntity component,
                    // which is a different type from ItemEntity in this file. Each prefab must
                    // carry that component.
                    go.GetComponent<Project.Framework.Items.ItemEntity>().id = loot.entity.data.ID;

                    // Mirror spawning needs an active server, so ThrowLoot is meant to run on the
                    // server.
                    NetworkServer.Spawn(go);

                    yield return null;
                }

                yield return null;
            }
        }
    }
}
