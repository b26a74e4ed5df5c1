/*
 * Holds integer min and max ranges for the x and y axes of a loot throw.
 */
using System;

namespace Dravirel.Scriptable
{
    [Serializable]
    public struct LootThrowValues
    {
        public MinMaxRange x;
        public MinMaxRange y;
    }

    [Serializable]
    public struct MinMaxRange
    {
        public int min;
        public int max;
    }
}
