/*
 * Converts world positions into chunk grid cells 102 units wide and into biome cells of 12 by 9
 * chunks. Chunk rows are counted downward, so y is negated. ChunkStat goes the other way, scaling
 * a grid cell back into a position key. biomes must be assigned before GetBiomeObject returns
 * anything other than null.
 */
using System;
using System.Collections.Generic;
using Dravirel.Scriptable;
using UnityEngine;

namespace Dravirel.World
{
    public class ChunkStat
    {
        public Vector2 pos;
        public string key;

        public ChunkStat(Vector2 pos)
        {
            this.pos = pos;
            Vector2 gridCoord = GPS.GetCoordPosition(pos);
            // The key uses the scaled position, not the cell: pos (2, 1) gives the key
            // "X204Y-102".
            key = string.Format("X{0}Y{1}", gridCoord.x, gridCoord.y);
        }
    }

    public static class GPS
    {
        private static float CHUNK_WIDTH = 102;
        private static float CHUNK_HEIGTH = 102;
        public static int BIOME_WIDTH = 12;
        public static int BIOME_HEIGHT = 9;

        public static Dravirel.Scriptable.Biome[,] biomes;
        
        /// <summary>
        /// Fills the caller's WorldCoordinate when one is passed in, so it can be reused every
        /// frame; otherwise it allocates a new one.
        /// </summary>
        public static WorldCoordinate GetPositionInWorld(Vector2 pos, WorldCoordinate worldCoordinate = null)
        {
            float coordX = pos.x / CHUNK_WIDTH;
            // Dividing by the negative height and adding 1 numbers the rows downward. For pos
            // (250, -30): x is 2.45, floored to 2; y is 0.29 + 1, floored to 1. For y = 10, the
            // result is 0.90, floored to 0.
            float coordY = ((pos.y / -CHUNK_HEIGTH) + 1f);

            coordX = Mathf.FloorToInt(coordX);
            coordY = Mathf.FloorToInt(coordY);

            // Biome cell from the chunk cell: chunk (2, 1) gives biome (0, 0), and chunk (12, 9)
            // gives biome (1, 1).
            float x = coordX / BIOME_WIDTH;
            float y = coordY / BIOME_HEIGHT;

            x = Mathf.FloorToInt(x);
            y = Mathf.FloorToInt(y);

            if (worldCoordinate == null)
            {
                worldCoordinate = new WorldCoordinate();
            }

            worldCoordinate.coordinate = new Vector2(coordX, coordY);
            worldCoordinate.biome = new Vector2(x, y);
            // The chunk row doubles as the level.
            worldCoordinate.level = (int)coordY;
            worldCoordinate.rawPosition = pos;

            return worldCoordinate;
        }

        /// <summary>
        /// Scales grid coordinates into world units and negates y: (2, 1) gives (204, -102). It
        /// does not apply the +1 row offset used in GetPositionInWorld.
        /// </summary>
        public static Vector2 GetCoordPosition(Vector2 coord)
        {
            float x = coord.x * CHUNK_WIDTH;
            float y = coord.y * -CHUNK_HEIGTH;

            var coordX = Mathf.FloorToInt(x);
            var coordY = Mathf.FloorToInt(y);

            return new Vector2(coordX, coordY);
        }

        /// <summary>
        /// Returns the eight cells around coord, leaving out coord itself: the right column first,
        /// then the left column, then the cells directly above and below.
        /// </summary>
        public static List<ChunkStat> GetNearChunks(Vector2 coord)
        {
            List<ChunkStat> chunks = new List<ChunkStat>();

            chunks.Add(new ChunkStat(new Vector2(coord.x + 1, coord.y)));
            chunks.Add(new ChunkStat(new Vector2(coord.x + 1, coord.y + 1)));
            chunks.Add(new ChunkStat(new Vector2(coord.x + 1, coord.y - 1)));
            chunks.Add(new ChunkStat(new Vector2(coord.x - 1, coord.y)));
            chunks.Add(new ChunkStat(new Vector2(coord.x - 1, coord.y + 1)));
            chunks.Add(new ChunkStat(new Vector2(coord.x - 1, coord.y - 1)));
            chunks.Add(new ChunkStat(new Vector2(coord.x, coord.y + 1)));
            chunks.Add(new ChunkStat(new Vector2(coord.x, coord.y - 1)));

            return chunks;
        }

        public static Dravirel.Scriptable.Biome GetBiomeObject(WorldCoordinate worldCoordinate)
        {
            // Any exception becomes null: indices outside the array, negative biome cells, an
            // unassigned biomes array or a null worldCoordinate.
            try
            {
                return biomes[(int) worldCoordinate.biome.x, (int) worldCoordinate.biome.y];
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
