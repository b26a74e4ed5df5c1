/*
 * Holds a global static seed and Randomizer, which stay unset until code assigns them.
 */
using UnityEngine;

namespace Dravirel.World
{
    public static class SeedManager
    {
        public static int seed;
        public static Randomizer randomizer;
    }
}
