/*
 * Holds one named set of balance curves, one curve per item stat, each evaluated by tier in
 * ItemBalancing. It also holds a curve that maps a rarity's integer value to a multiplier.
 */
using UnityEngine;
using System;

namespace Dravirel.Items
{
    [Serializable]
    public class ItemBalanceTree
    {
        public string id;

        /// <summary>
        /// Every stat curve defaults to rising from 10 at tier 1 to 100 at tier 10. The keys have
        /// flat tangents, so the curve eases in and out rather than rising in a straight line. By
        /// default AnimationCurve clamps outside its keys, so tier 0 reads 10 and tier 15 reads
        /// 100.
        /// </summary>
        public AnimationCurve hp = new AnimationCurve(new Keyframe(1, 10), new Keyframe(10, 100));
        public AnimationCurve mana = new AnimationCurve(new Keyframe(1, 10), new Keyframe(10, 100));
        public AnimationCurve armor = new AnimationCurve(new Keyframe(1, 10), new Keyframe(10, 100));
        public AnimationCurve magicArmor = new AnimationCurve(new Keyframe(1, 10), new Keyframe(10, 100));
        public AnimationCurve attack = new AnimationCurve(new Keyframe(1, 10), new Keyframe(10, 100));
        public AnimationCurve magicAttack = new AnimationCurve(new Keyframe(1, 10), new Keyframe(10, 100));
        public AnimationCurve moveSpeed = new AnimationCurve(new Keyframe(1, 10), new Keyframe(10, 100));
        public AnimationCurve attackSpeed = new AnimationCurve(new Keyframe(1, 10), new Keyframe(10, 100));
        public AnimationCurve critical = new AnimationCurve(new Keyframe(1, 10), new Keyframe(10, 100));
        public AnimationCurve cooldownReduction = new AnimationCurve(new Keyframe(1, 10), new Keyframe(10, 100));
        public AnimationCurve fishingPower = new AnimationCurve(new Keyframe(1, 10), new Keyframe(10, 100));
        public AnimationCurve gatheringPower = new AnimationCurve(new Keyframe(1, 10), new Keyframe(10, 100));

        /// <summary>
        /// Defaults to 1 at rarity value 1 and 2 at rarity value 6. ItemBalancing evaluates it at
        /// the rarity cast to int, so the order of the enum values matters.
        /// </summary>
        [Header("Rarity Multiplier")]
        public AnimationCurve rarityMultiplier = new AnimationCurve(new Keyframe(1, 1), new Keyframe(6, 2));
    }
}
