/*
 * A debuff that deals magic damage to the player on a repeating PXInterval. It is registered with
 * BuffManager under the HP archetype with a very long default duration. Use starts the interval,
 * hands it to the BuffInfo and subscribes Action; Remove stops it. In percentage mode the damage
 * grows with how long the interval has been running, read from damageCurve.
 */
using System;
using Dravirel.Helpers;
using Dravirel.RPG;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Dravirel.Data
{
    [CreateAssetMenu(fileName = "new Corruption Damage Over Time", menuName = "Buffs/CorruptionDamageOverTime", order = 0)]
    public class DBCorruptionDamageOverTime : BaseBuff
    {
        
        public float interval = 5f;
        public float duration = 1e9f;
        public float healAmount;
        public bool isPercentage;
        public GameObject particle;
        public AudioClip sfx;
        [Header("Damage")]
        public AnimationCurve damageCurve =
            new AnimationCurve(new Keyframe(0, 1),
                new Keyframe(10, 2),
                new Keyframe(30, 5),
                new Keyframe(60, 10),
                new Keyframe(90, 15),
                new Keyframe(120, 20),
                new Keyframe(200, 25));

        private PXInterval _interval;

        public override void Use()
        {
            var buffInfo = new BuffInfo(id, BuffArchetype.HP, Remove, duration, false)
            {
                icon = icon, translationId = translationId, defaultDescription = defaultDescription, defaultName = defaultTitle
            };
            BuffManager.Instance.AddBuff(buffInfo);
            _interval = new PXInterval(interval);
            _interval.StartInterval();
            buffInfo.interval = _interval;
            _interval.OnInterval += Action;
        }

        public void Action()
        {
            var healAmount = this.healAmount;
            var currentHp = Health.Instance.Current;
            var maxHp = Health.Instance.Max;
            
            // Without isPercentage, healAmount is dealt as flat damage on each tick and the curve
            // is unused.
            var finalDamage = healAmount;
            if (isPercentage)
            {
                var time = _interval.TimeRunning;
                // Where the curve evaluates to 5 with 200 max HP, damage is 5*200/100 + 1 = 11;
                // the +1 adds one flat point on top of the curve's share.
                finalDamage = damageCurve.Evaluate(time) * maxHp / 100 + 1;
            }
            Health.Instance.RemoveHP(finalDamage ,DamageType.Magic, false);
            BuffFXer.Instance.ShowFX(particle, sfx);
        }
        
        public override void Remove()
        {
            _interval.StopInterval();
        }
    }
}
