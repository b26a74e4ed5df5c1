/*
 * Holds the result of GPS.GetPositionInWorld: raw position, chunk cell, biome cell and row.
 */
using UnityEngine;

namespace Dravirel.World
{
    public class WorldCoordinate
    {
        public Vector2 rawPosition;
        public Vector2 coordinate;
        public Vector2 biome;
        public int level;
    }
}
