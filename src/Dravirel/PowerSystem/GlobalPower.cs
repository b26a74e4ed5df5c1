/*
 * Grows a global enemy power value day by day and derives four tier values from it. Start moves
 * day from -1 to 0. Each NewDayCalculator call advances the day, compounds globalPower by perDay
 * percent, then refreshes the tiers.
 */
using UnityEngine;

namespace Dravirel.PowerSystem
{
   public class GlobalPower : MonoBehaviour
   {
      [Header("GLOBAL POWER")]
      [SerializeField] public float globalPower;
      [SerializeField] public float basePower;

      [Header("Bonus(%)")]
      [SerializeField] public float perDayAtStart; // Bonus per day at start
      [SerializeField] public float mayhemMoon;    // Bonus when Mayhem Moon is active
      [SerializeField] public float ascension;     // Bonus per Ascension
      [SerializeField] public float perFort;       // Bonus per Fort

      [SerializeField] public float forTier1;
      [SerializeField] public float forTier2;
      [SerializeField] public float forTier3;
      [SerializeField] public float forTier4;

      [SerializeField] public float powerTier1;
      [SerializeField] public float powerTier2;
      [SerializeField] public float powerTier3;
      [SerializeField] public float powerTier4;

      [SerializeField] public float perDay;
      [Header("Debug (Don't edit)")]
      [SerializeField] public float day = -1;
      [SerializeField] public bool isMayhemMoon;

      void Start()
      {
         day++;
      }

      public void NewDayCalculator()
      {
        day++;

        if(day < 70)
        {
         // The growth rate falls as days pass. With perDayAtStart 5, day 1 gives about 4.97 and
         // day 69 about 2.49, since exp(69/13)/200 is about 1.01. From day 70 on, perDay keeps its
         // last value.
         perDay = perDayAtStart / (1 + Mathf.Exp(day / 13)/200);
        }
        
        globalPower *= 1 + (perDay / 100);

        UpdateTierPower();
      }

      public void UpdateTierPower()
      {
        // Each tier is a percentage above globalPower: forTier1 of 25 with globalPower 200 gives
        // 250.
        powerTier1 = globalPower * (1 + (forTier1 / 100));
        powerTier2 = globalPower * (1 + (forTier2 / 100));
        powerTier3 = globalPower * (1 + (forTier3 / 100));
        powerTier4 = globalPower * (1 + (forTier4 / 100));
      }

      public void SetIsMayhemMoon(bool state)
      {
         isMayhemMoon = state;

      }

      
   }
}
