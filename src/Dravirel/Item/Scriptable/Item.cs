/*
 * Defines an item asset: display data, equipment stats, farm, cooldown, building and buff
 * settings, plus a rarity curve. Its derived values come from the tier. The level needed is read
 * from the balancing curve, hasLevel compares that with the player's current level, and corruption
 * is a fixed fraction of the tier.
 */
using System.Collections.Generic;
using Dravirel.Data;
using UnityEngine;

namespace Dravirel.Item.Scriptable
{
    [CreateAssetMenu(fileName = "new Item", menuName = "new Item")]
    public class Item : ScriptableObject
    {
        [Header("Info")]
        public string balanceId;
        public string ID;
        public Sprite sprite;
        public ItemType type;
        public int tier = 1;
        public int price;
        public bool stackable;
        public string defaultTitle = "";
        public string defaultDescription = "";

        [Header("Internationalization")]
        public string key;

        [Header("If Item is Equipable:")]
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

        [Header("Farm")]
        public FarmSeed farmSeed;

        [Header("Cooldown")]
        public bool healthPotionCooldown;
        public bool manaPotionCooldown;

        [Header("Familiar Bag")]
        public string familiarId;

        [Header("Contruction")]
        public string buildID;
        public bool isBlueprint;

        [Header("Buffs")]
        [Header("If is consumable")]
        public List<BaseBuff> buffs = new List<BaseBuff>();

        /// <summary>
        /// Keyed by the rarity's integer value: rarity 0 keeps the attribute unchanged, 2
        /// multiplies it by 1.5 and 5 by 2.5.
        /// </summary>
        [Header("Rarity")]
        public AnimationCurve RarityMultiplier = new AnimationCurve(
            new Keyframe(0, 1),
            new Keyframe(1, 1.25f),
            new Keyframe(2, 1.5f),
            new Keyframe(3, 1.8f),
            new Keyframe(4, 2f),
            new Keyframe(5, 2.5f)
        );

        [Header("Passives")]
        public List<GameObject> passives = new List<GameObject>();

        [Header("Papyrus")]
        public bool isDiary;
        public Sprite papyrus;

        #region Item Level;
        /// <summary>
        /// True once the player's current level reaches the level the tier requires; an equal level
        /// counts as enough.
        /// </summary>
        public bool hasLevel
        {
            get
            {
                return Items.ItemBalancing.Instance.LvlNeededPerTier.Evaluate(tier) <= RPG.Level.Instance.current;
            }
        }
        #endregion

        #region Item Level Needed
        public float lvlNeeded
        {
            get
            {
                return Items.ItemBalancing.Instance.LvlNeededPerTier.Evaluate(tier);
            }
        }
        #endregion

        #region Item Corruption
        public float corruption
        {
            get
            {
                // Tier divided by 8: tier 1 gives 0.125, tier 4 gives 0.5.
                return (tier / 2f) / 4f;
            }
        }
        #endregion

        #region Rarity Multiplier
        /// <summary>
        /// Example: an attribute of 10 at rarity value 3 becomes 10 × 1.8 = 18.
        /// </summary>
        public float GetRarityMultipliedValue(Rarity rarity, float attribute)
        {
            return attribute * RarityMultiplier.Evaluate((int)rarity);
        }
        #endregion
    }
}
