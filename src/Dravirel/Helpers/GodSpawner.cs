/*
 * Keeps a name-keyed registry of prefabs and spawns networked copies of them, optionally setting
 * an enemy level, and turns LootSet lists into pooled loot bags or item entities. Awake publishes
 * the instance through the static Instance field and copies the registry names into gsl. Every
 * item-throwing method skips loot sets whose minimum difficulty is above the current difficulty,
 * then builds stacks through ItemStackFactory.TryCreate. The loot methods differ in when the
 * entities appear, either in one frame or spread over frames, and in whether a mythic value is
 * applied.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lean.Pool;
using Mirror;
using Dravirel.Corruption;
using Dravirel.Economy;
using Dravirel.Inventory;
using Dravirel.Item;
using Dravirel.Item.Scriptable;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.Scripts;
using Dravirel.UI.RPG;
using UnityEngine;
using Item = Dravirel.Item.Scriptable.Item;
using Vector3 = UnityEngine.Vector3;

namespace Dravirel.Helpers
{
    [System.Serializable]
    public class GodSpawnerItem
    {
        public string name;
        public GameObject prefab;
    }

    [System.Serializable]
    public class GodSpawnerList
    {
        public List<string> idList = new List<string>();
    }
    
    public class GodSpawner : MonoBehaviour
    {
        public static GodSpawner Instance;
        public List<GodSpawnerItem> spawnerItems = new List<GodSpawnerItem>();
        
        [Header("Spawn System")]
        public float despawnTime = 5f;
        public float despawnDistance = 10f;
        public float spawnDistance = 30f;
        public float dynamicTimer = 0.1f;
        public LayerMask enemyLayerMask;
        public LayerMask groundLayerMask;
        public GameObject enemyAffixHeal;
        public GameObject networkPortal;
        public GameObject staticSealParticle;


        [Header("BloodBat")]
        public GameObject bloodBatFx;

        [Header("Chests")]
        public GameObject epicChest;

        [Header("Corruption")]
        public GameObject noyahRift;
        public GameObject CollisionFixer;
        public GameObject tikiAOE;
        /// <summary>
        /// Holds only the names from spawnerItems, in the same order, and is rebuilt by
        /// GetMobIdList.
        /// </summary>
        public GodSpawnerList gsl = new GodSpawnerList();

        /// <summary>
        /// Clears first, so repeated calls leave one entry per registry item instead of appending
        /// duplicates.
        /// </summary>
        public void GetMobIdList()
        {
            gsl.idList.Clear();
            foreach (var spawn in spawnerItems)
            {
                gsl.idList.Add(spawn.name);
            }
        }

        private void Awake()
        {
            Instance = this;
            GetMobIdList();
        }

        /// <summary>
        /// Spawns a random number of loot bags, drawn by PXDice.Range between 1 and rate + 1. Each
        /// bag receives the whole loot list and rolls its own contents in GenerateLoot, so a higher
        /// rate gives more bags, not more items per bag.
        /// </summary>
        public void ThrowLoot(List<LootSet> loot, Vector3 position, int rate)
        {
            int drop = PXDice.Range(1, rate + 1);
            for (int i = 0; i < drop; i++)
            {
                var go = LeanPool.Spawn(CombatUIConfig.Instance.LootPrefab, position, Quaternion.identity);
                // The upward impulse is redrawn for each bag, so bags spawned at the same point
                // separate as they fly.
                go.GetComponent<Rigidbody2D>().AddForce(Vector2.up * (PXDice.Range(20, 28)), ForceMode2D.Impulse);
                go.GetComponent<LootBag>().GenerateLoot(loot);
            }
        }

        public void ThrowLootPartial(List<LootSet> loot, Vector3 position)
        {
            StartCoroutine(ThrowLootRoutine(loot, position));
        }
        
        /// <summary>
        /// Collects every unit first, then spawns them over several frames. The same stack object
        /// is pushed once per unit of its amount, and the stack pops last-in-first-out, so the last
        /// qualifying loot set comes out first.
        /// </summary>
        public IEnumerator ThrowLootRoutine(List<LootSet> loot, Vector3 position)
        {
            Stack<ItemStack> spawnStack = new Stack<ItemStack>();

            foreach (var lootSet in loot)
            {
                if (lootSet.thereIsAMinimumDifficulty && lootSet.minimumDifficulty > Difficulty.Instance.currentDifficultyType)
                {
                    continue;
                }
                
                // TryCreate can return null, and such a set adds nothing.
                var stack = ItemStackFactory.TryCreate(lootSet);
                if (stack != null)
                {
                    for (int i = 0; i < stack.amount; i++)
                    {
                        spawnStack.Push(stack);
                    }
                }
            }

            int count = 0;
            while (spawnStack.Any())
            {
                var item = LeanPool.Spawn(CombatUIConfig.Instance.ItemEntity, position, Quaternion.identity).GetComponent<Project.Framework.Items.ItemEntity>().LoadItem( spawnStack.Pop().instance );
                count++;

                // Paces the output: one entity per frame, plus a one-second pause after every
                // tenth. For example, 25 units spawn as 10 over ten frames, a pause, 10 more,
                // another pause, then the last 5.
                if (count >= 10)
                {
                    count = 0;
                    yield return new WaitForSeconds(1);
                }
                else
                {
                    yield return null;
                }
            }
        }
        
        /// <summary>
        /// Spawns every unit in the same frame and returns how many item entities it created. A
        /// stack with amount 3 adds 3 to the total and makes 3 entities.
        /// </summary>
        public int ThrowLootSimple(List<LootSet> loot, Vector3 position)
        {
            int total = 0;
            foreach (var lootSet in loot)
            {
                if (lootSet.thereIsAMinimumDifficulty && lootSet.minimumDifficulty > Difficulty.Instance.currentDifficultyType)
                {
                    continue;
                }
                
                var stack = ItemStackFactory.TryCreate(lootSet);
                if (stack != null)
                {
                    total += stack.amount;
                    
                    for (int i = 0; i < stack.amount; i++)
                    {
                        var item = LeanPool.Spawn(CombatUIConfig.Instance.ItemEntity, position, Quaternion.identity).GetComponent<Project.Framework.Items.ItemEntity>().LoadItem( stack.instance );
                    }
                }
            }

            return total;
        }
        
        /// <summary>
        /// Like the counting overload, but it returns nothing and can stamp a mythic value onto the
        /// items first.
        /// </summary>
        public void ThrowLootSimple(List<LootSet> loot, Vector3 position, int mythic)
        {
            foreach (var lootSet in loot)
            {
                if (lootSet.thereIsAMinimumDifficulty && lootSet.minimumDifficulty > Difficulty.Instance.currentDifficultyType)
                {
                    continue;
                }
                
                var stack = ItemStackFactory.TryCreate(lootSet);
                if (stack != null)
                {
                   
                    // The mythic value is applied only to non-stackable items and only when mythic
                    // is positive, so 0 or a negative value leaves the rolled item unchanged.
                    if (!stack.instance.item.stackable && mythic > 0)
                    {
                        stack.instance.mythic = mythic;
                    }
                    
                    for (int i = 0; i < stack.amount; i++)
                    {
                        var item = LeanPool.Spawn(CombatUIConfig.Instance.ItemEntity, position, Quaternion.identity).GetComponent<Project.Framework.Items.ItemEntity>().LoadItem( stack.instance );
                    }
                }
            }

        }
        
        
        /// <summary>
        /// Builds one specific item instead of rolling it. The item is looked up by ID in the
        /// database, and the prefix and suffix are resolved by name through AffixDatabase. Nothing
        /// spawns when the item list is null or no ID matches.
        /// </summary>
        public void SpawnLoot(string itemName, string suffix, string prefix, Rarity rarity, int power, Vector3 position, int mythic)
        {
           if (Database.Instance.items != null)
            {
                var res =
                    Database.Instance.items.FirstOrDefault(i => i != null && i.ID == itemName);

                if (res != null)
                {
                    var item = new ItemInstance(res, rarity, AffixDatabase.Instance.GetPrefix(prefix), AffixDatabase.Instance.GetSuffix(suffix), power);
                    // The mythic value is set whatever its sign, unlike in the ThrowLootSimple
                    // overload.
                    item.mythic = mythic;
                    var loot = LeanPool.Spawn(CombatUIConfig.Instance.ItemEntity, position, Quaternion.identity).GetComponent<Project.Framework.Items.ItemEntity>().LoadItem( item );
                }
            }
        }

        /// <summary>
        /// Places the copies beside Stats.Instance and spaces them along x by (i + 1) * 2, so the
        /// first copy is 2 units to the right and 1 up, and the second is 4 to the right. A level
        /// of 0 keeps the prefab's own level. The spawned object is returned only when amount is 1.
        /// For larger amounts everything still spawns, but the result is null, and an unknown name
        /// also gives null.
        /// </summary>
        public GameObject Spawn(string name, int amount, int level = 0)
        {
            for (int i = 0; i < amount; i++)
            {
                GodSpawnerItem god = spawnerItems.FirstOrDefault(s => s.name.Equals(name));

                if (god != null)
                {
                    GameObject go = Instantiate(god.prefab, Stats.Instance.transform.position + new Vector3((i + 1) * 2, 1, 0), Quaternion.identity);
                    NetworkServer.Spawn(go);

                    if (level != 0)
                    {
                        var stats = go.GetComponent<EnemyStats>();
                        if (stats != null)
                        {
                            stats.SetLevel(level);
                        }
                    }

                    // Returning inside the loop is fine here because with amount 1 it is the only
                    // iteration.
                    if (amount == 1)
                        return go;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same offset pattern as the other overload, but around the given position, and
        /// it returns every spawned object. The list is empty when the name is not in the registry
        /// or amount is 0 or less.
        /// </summary>
        public List<GameObject> Spawn(string name, int amount, Vector3 position, int level = 0)
        {
            List<GameObject> spawnedObjects = new List<GameObject>();
            
            for (int i = 0; i < amount; i++)
            {
                GodSpawnerItem god = spawnerItems.FirstOrDefault(s => s.name.Equals(name));

                if (god != null)
                {
                    GameObject go = Instantiate(god.prefab, position + new Vector3((i + 1) * 2, 1, 0), Quaternion.identity);
                    NetworkServer.Spawn(go);
                    spawnedObjects.Add(go);

                    if (level != 0)
                    {
                        go.GetComponent<EnemyStats>()?.SetLevel(level);
                    }
                }
            }

            return spawnedObjects;
        }
    }
}
