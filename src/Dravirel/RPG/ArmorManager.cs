/*
 * Converts incoming damage into damage taken in two percentage cuts. First, armor maps through a
 * curve to a reduction. Then, if the defender outranks the attacker, the level gap maps through a
 * second curve to a further reduction. Instance is set in Start.
 */
using Mirror;
using Dravirel.Helpers;
using UnityEngine;

namespace Dravirel.RPG
{
    public class ArmorManager : MonoBehaviour
    {
        public static ArmorManager Instance;
        [SerializeField] AnimationCurve damageReductionCurve = new AnimationCurve(
            new Keyframe(0, 0),
            new Keyframe(1000, 80));
        [SerializeField] AnimationCurve levelReductionCurve = new AnimationCurve(
            new Keyframe(0, 0),
            new Keyframe(5, 0),
            new Keyframe(9, 0),
            new Keyframe(10, 10),
            new Keyframe(50, 50));
        private void Start()
        {
            Instance = this;
        }

        public float ReduceDamage(float damage, float armor, float attackerLevel, float defenderLevel)
        {
            //Calculando dano real
            
            //Dano Bruto
            var damageReductionInPercentage = damageReductionCurve.Evaluate(armor);
            var damageReduced = damage * (damageReductionInPercentage / 100);
            // Example: armor 1000 evaluates to 80, so 100 damage loses 80 and leaves 20. The
            // result is rounded up and never drops below 1.
            var realDamage =  Mathf.Clamp(Mathf.Abs(Mathf.Ceil(damage - damageReduced)), 1, 99999999);


            //Dano liquido
            //Calculando diferença de level entre jogador e mob
            if (defenderLevel > attackerLevel)
            {
                // The gap is clamped to 0..50. Gaps up to 9 evaluate to 0, a gap of 10 gives 10%,
                // and a gap of 50 gives 50%.
                var reductionByLevel =
                    levelReductionCurve.Evaluate(Mathf.Clamp(defenderLevel - attackerLevel, 0, 50));
                if (reductionByLevel > 0)
                {
                    var removeByLevel = realDamage * (reductionByLevel / 100);
                    // Example: a realDamage of 20 with a gap of 10 gives 18. This path is not
                    // rounded up, so it can return a fraction, but never less than 1.
                    return Mathf.Clamp(realDamage - removeByLevel, 1, 99999999);
                }
               
            }

            return realDamage;
        }
    }
}
