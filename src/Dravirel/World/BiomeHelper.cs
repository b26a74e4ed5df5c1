/*
 * Picks reference chunks from the top row (row 0) of a biome's chunk grid.
 */
using UnityEngine;

namespace Dravirel.World
{
    public static class BiomeHelper
    {
        public static Chunk FindFirstSurfaceChunk(Chunk[,] chunkMatrix)
        {
            return chunkMatrix[0, 0];
        }

        public static Chunk FindMiddleSurfaceChunk(Chunk[,] chunkMatrix, int width)
        {
            if(width % 2 == 0)
            {
                return chunkMatrix[0, width / 2];
            }
            else
            {
                // width / 2 is integer division, so for width 5 it gives 2; adding 0.5 and
                // flooring keeps index 2, the centre column. An even width of 12 takes index 6 on
                // the branch above.
                return chunkMatrix[0, Mathf.FloorToInt(width / 2 + 0.5f)];
            }
        }

        public static Chunk FindLastSurfaceChunk(Chunk[,] chunkMatrix, int width)
        {
            return chunkMatrix[0, width - 1];
        }
    }
}
