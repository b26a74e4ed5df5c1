using UnityEngine;
using Random = UnityEngine.Random;

namespace Dravirel.Helpers
{
    /// <summary>
    /// Dice rolls on Unity's seeded generator.
    /// </summary>
    public static class PXDice
    {
        /// <summary>
        /// True with the given chance in percent (0 - 100), as Probability.GiveMe.
        /// </summary>
        public static bool GiveMe(float percentage)
        {
            return Probability.GiveMe(percentage);
        }

        /// <summary>
        /// Whole number from min to max, max excluded, so it can index a list of max items.
        /// </summary>
        public static int Range(int min, int max)
        {
            return Random.Range(min, max);
        }

        /// <summary>
        /// Number from min to max, both included.
        /// </summary>
        public static float Range(float min, float max)
        {
            return Random.Range(min, max);
        }
    }
}
