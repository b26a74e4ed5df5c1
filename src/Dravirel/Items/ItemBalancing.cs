/*
 * Turns a raw stat value into a balanced one. It multiplies three factors: a tier curve from the
 * ItemBalanceTree whose id matches, a step multiplier on the raw value, and that tree's rarity
 * curve. GetAttributeValue is the runtime entry point. Simulate runs the same formula on the
 * inspector fields and logs each stat. The component publishes itself through a static Instance
 * set in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Dravirel.Items
{
    public class ItemBalancing : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Start, so other scripts can read it only after this component has started.
        /// If several instances exist, the last one to start wins.
        /// </summary>
        public static ItemBalancing Instance;

        /// <summary>
        /// Looked up by id. The first entry is the fallback for an unknown id, so the list must not
        /// be empty.
        /// </summary>
        public List<ItemBalanceTree> balanceTrees = new List<ItemBalanceTree>();

        /// <summary>
        /// Inspector inputs read only by Simulate: a tree id, a tier, a rarity and one raw value
        /// per stat.
        /// </summary>
        [Header("----------------- Simulador -----------------")]
        public string id;
        public int tier;
        public Dravirel.Item.Rarity rarity;

        [Header("----------------------")]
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

        /// <summary>
        /// Per-tier table from tier 0 to 10, for example tier 5 reads 20. Tiers between keys are
        /// interpolated.
        /// </summary>
        public AnimationCurve LvlNeededPerTier = new AnimationCurve(new Keyframe(0, 0), 
                                                                    new Keyframe(1, 0),
                                                                    new Keyframe(2, 5),
                                                                    new Keyframe(3, 10),
                                                                    new Keyframe(4, 15),
                                                                    new Keyframe(5, 20),
                                                                    new Keyframe(6, 25), 
                                                                    new Keyframe(7, 28),
                                                                    new Keyframe(8, 30),
                                                                    new Keyframe(9, 35),
                                                                    new Keyframe(10, 40));

        public AnimationCurve xpCraftingPerTier = new AnimationCurve(new Keyframe(0, 1), 
                                                                     new Keyframe(1, 10),
                                                                     new Keyframe(2, 10),
                                                                     new Keyframe(3, 20),
                                                                     new Keyframe(4, 30),
                                                                     new Keyframe(5, 40),
                                                                     new Keyframe(6, 50), 
                                                                     new Keyframe(7, 60),
                                                                     new Keyframe(8, 70),
                                                                     new Keyframe(9, 80),
                                                                     new Keyframe(10, 90));

        public AnimationCurve mythicMultiplier = new AnimationCurve();

        void Start() {
            Instance = this;
        }

        /// <summary>
        /// For example, with default curves, tier 1, attribute 5 and rarity value 1, the result is
        /// 10 × 1.5 × 1 = 15. At rarity value 6 the result is 30.
        /// </summary>
        public float GetAttributeValue(float attribute, string treeId, ItemStat stat, Item.Rarity rarity, int tier) {
            ItemBalanceTree tree = balanceTrees.FirstOrDefault( t => t.id == treeId );

            if (tree == null) {
                // Falls back to the first tree when no id matches, so a missing tree still yields
                // a value.
                tree = balanceTrees[0];
            }

            switch(stat) {
                case ItemStat.PhysicAttack:
                    return tree.attack.Evaluate(tier) * Multiplier(attribute) * RarityMultiplier(tree, rarity);
                case ItemStat.MagicAttack:
                    return tree.magicAttack.Evaluate(tier) * Multiplier(attribute) * RarityMultiplier(tree, rarity);
                case ItemStat.HP:
                    return tree.hp.Evaluate(tier) * Multiplier(attribute) * RarityMultiplier(tree, rarity);
                case ItemStat.Mana:
                    return tree.mana.Evaluate(tier) * Multiplier(attribute) * RarityMultiplier(tree, rarity);
                case ItemStat.Armor:
                    return tree.armor.Evaluate(tier) * Multiplier(attribute) * RarityMultiplier(tree, rarity);
                case ItemStat.MagicArmor:
                    return tree.magicArmor.Evaluate(tier) * Multiplier(attribute) * RarityMultiplier(tree, rarity);
                case ItemStat.AttackSpeed:
                    return tree.attackSpeed.Evaluate(tier) * Multiplier(attribute) * RarityMultiplier(tree, rarity);
                case ItemStat.CooldownReduction:
                    return tree.cooldownReduction.Evaluate(tier) * Multiplier(attribute) * RarityMultiplier(tree, rarity);
                case ItemStat.MoveSpeed:
                    return tree.moveSpeed.Evaluate(tier) * Multiplier(attribute) * RarityMultiplier(tree, rarity);
                case ItemStat.Critical:
                    return tree.critical.Evaluate(tier) * Multiplier(attribute) * RarityMultiplier(tree, rarity);
                case ItemStat.FishingPower:
                    return tree.fishingPower.Evaluate(tier) * Multiplier(attribute) * RarityMultiplier(tree, rarity);
                case ItemStat.GatheringPower:
                    return tree.gatheringPower.Evaluate(tier) * Multiplier(attribute) * RarityMultiplier(tree, rarity);
                // Stats not handled above give 0.
                default: 
                    return 0;
            }
        }

        public void Simulate() {
            // Has no fallback tree, unlike GetAttributeValue. An unknown id leaves tree null, and
            // the first log line throws.
            ItemBalanceTree tree = balanceTrees.FirstOrDefault( t => t.id == id );

            Debug.Log("Attack: " + ( tree.attack.Evaluate(tier) * Multiplier(physicAttack) * RarityMultiplier(tree, rarity) ));
            Debug.Log("Magic Attack: " + ( tree.magicAttack.Evaluate(tier) * Multiplier(magicAttack) * RarityMultiplier(tree, rarity) ));
            Debug.Log("HP: " + ( tree.hp.Evaluate(tier) * Multiplier(hp) * RarityMultiplier(tree, rarity) ));
            Debug.Log("Mana: " + ( tree.mana.Evaluate(tier) * Multiplier(mana) * RarityMultiplier(tree, rarity) ));
            Debug.Log("Armor: " + ( tree.armor.Evaluate(tier) * Multiplier(armor) * RarityMultiplier(tree, rarity) ));
            Debug.Log("MagicArmor: " + ( tree.magicArmor.Evaluate(tier) * Multiplier(magicArmor) * RarityMultiplier(tree, rarity) ));
            Debug.Log("Attack Speed: " + ( tree.attackSpeed.Evaluate(tier) * Multiplier(attackSpeed) * RarityMultiplier(tree, rarity) ));
            Debug.Log("CDR: " + ( tree.cooldownReduction.Evaluate(tier) * Multiplier(cooldownReduction) * RarityMultiplier(tree, rarity) ));
            Debug.Log("Move Speed: " + ( tree.moveSpeed.Evaluate(tier) * Multiplier(moveSpeed) * RarityMultiplier(tree, rarity) ));
            Debug.Log("Critical: " + ( tree.critical.Evaluate(tier) * Multiplier(critical) * RarityMultiplier(tree, rarity) ));
            Debug.Log("Fishing Power: " + ( tree.fishingPower.Evaluate(tier) * Multiplier(fishingPower) * RarityMultiplier(tree, rarity) ));
            Debug.Log("Gathering Power: " + ( tree.gatheringPower.Evaluate(tier) * Multiplier(gatheringPower) * RarityMultiplier(tree, rarity) ));
        }

        /// <summary>
        /// A raw value of 0 gives 0, which cancels the stat. Any other value below 2, negatives
        /// included, gives 1. From 2 upward the result is 1 + value/10, so 2 gives 1.2 and 10 gives
        /// 2.
        /// </summary>
        public float Multiplier(float value) {
            if (value == 0) {
                return 0;
            }
            else if (value < 2) {
                return 1;
            }

            return 1 + ( value / 10 );
        }

        /// <summary>
        /// Uses the enum's integer value as the curve time. With the default curve, values below 1
        /// clamp to 1 and values above 6 clamp to 2.
        /// </summary>
        public float RarityMultiplier(ItemBalanceTree tree, Dravirel.Item.Rarity rarity) {
            int rarityNumber = (int)rarity;
            return tree.rarityMultiplier.Evaluate(rarityNumber);
        }
    }
}
