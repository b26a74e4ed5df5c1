/*
 * Holds an integer level range between two bounds, serializable by Unity.
 */
using System;

namespace Dravirel.World
{
    [Serializable]
    public struct Levels
    {
        public int from;
        public int to;
    }
}
