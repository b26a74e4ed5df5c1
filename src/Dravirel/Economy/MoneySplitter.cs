/*
 * Breaks a total amount into gold, silver and copper, where one gold is 10000 and one silver is
 * 100.
 */
using MEC;
using Dravirel.Corruption;
using Dravirel.DayCycle;
using Dravirel.RPG;
using Dravirel.UI.Inventory;
using UnityEngine;

namespace Dravirel.Economy
{
    public class MoneySplitter
    {
        private const int _valueForGold = 10000;
        private const int _valueForSilver = 100;

        /// <summary>
        /// Example: 123456 gives 12 gold with 3456 left, then 34 silver with 56 left, so it returns
        /// {12, 34, 56}.
        /// </summary>
        public static int[] Split(int money)
        {
            int gold = money / _valueForGold;
            int left;
            if (gold > 0)
                left = money % _valueForGold;
            else
                left = money;

            int silver = left / _valueForSilver;
            int left2;
            if (silver > 0)
                left2 = left % _valueForSilver;
            else
                left2 = left;

            int copper = left2;
            return new int[3] { gold, silver, copper };
        }
    }
}
