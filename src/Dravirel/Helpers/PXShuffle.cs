using System.Collections.Generic;

namespace Dravirel.Helpers
{
    public static class PXShuffle
    {
        /// <summary>
        /// Shuffles the list in place (Fisher-Yates) with PXDice.
        /// </summary>
        public static void Shuffle<T>(IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = PXDice.Range(0, i + 1);
                T tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
        }
    }
}
