/*
 * Familiar effect that heals a percentage of maximum health once per second for a whole number of
 * seconds, scheduling Fx after each heal.
 */
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.Familiars {
    public class PixieDOT : IFamiliarEffect {
        /// <summary>
        /// Apply effect
        /// </summary>
        /// <param name="power">Healův procento</param>
        /// <param name="secondaryPower">Čas v sekundách</param>
        public override void ApplyEffect(float power, float secondaryPower) {
            // Calculate
            float health = Health.Instance.Max * power / 100;
            // Example: Max 200, power 5 and secondaryPower 3.7 give 10 health per tick for 3
            // ticks. Each call starts its own coroutine, so repeated calls overlap.
            StartCoroutine(Run(health, Mathf.FloorToInt(secondaryPower)));
        }

        System.Collections.IEnumerator Run(float health, int time) {
            for (int i = 0; i < time; i++) {
                yield return new WaitForSeconds(1);
                Health.Instance.Add(health);
                Invoke("Fx", 0.45f);
            }
        }
    }
}
