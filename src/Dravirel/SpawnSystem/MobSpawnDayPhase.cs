/*
 * Defines the mob spawn phases; Any is an alias of Both at 0, with Day at 1 and Night at 2.
 */
using UnityEngine;

namespace Dravirel.SpawnSystem
{
    public enum MobSpawnDayPhase
    {
        Both,
        Any = Both,
        Day,
        Night
    }
}
