/*
 * Builds a biome's grid of chunks from a JSON layout chosen at random. Create picks one of the
 * biome's pattern files with the seeded randomizer. LoadBiomePattern reads that file from
 * StreamingAssets/Biomes into a row-major RoomType matrix. GenerateChunks then turns each cell
 * into a Chunk whose variation is drawn from the biome's rooms for that type. LoadBiomePattern
 * also stores the parsed file in the static biomeData, and Create reads the row width from it
 * afterwards, so the load must come before those lookups and every caller shares that one field.
 */
using Noyah.World;
using Dravirel.Scriptable;
using System;
using System.IO;
using UnityEngine;

namespace Dravirel.World
{
    [System.Serializable]
    public class Biome
    {
        // in chunks
        public static int BIOME_WIDTH = 12;
        /// <summary>
        /// Chunk.CalculatePosition uses this, with CHUNKSIZE, to offset vertically stacked biomes;
        /// BIOME_WIDTH does the same horizontally.
        /// </summary>
        public static int BIOME_HEIGHT = 9;

        public Dravirel.Scriptable.Biome data;
        public Chunk firstSurfaceChunk;
        public Chunk lastSurfaceChunk;
        public Chunk middleSurfaceChunk;
        [SerializeField]
        public Chunk[,] chunks;

        public int order;
        public int vOrder;

        public FactionKind faction;

        public Biome(int order, Dravirel.Scriptable.Biome data, Chunk firstSurfaceChunk, Chunk lastSurfaceChunk, Chunk middleSurfaceChunk, Chunk[,] chunks)
        {
            this.order = order;
            this.data = data;
            this.firstSurfaceChunk = firstSurfaceChunk;
            this.lastSurfaceChunk = lastSurfaceChunk;
            this.middleSurfaceChunk = middleSurfaceChunk;
            this.chunks = chunks;
        }

        /// <summary>
        /// Leaves the surface chunk references, vOrder and faction unset.
        /// </summary>
        public Biome(Dravirel.Scriptable.Biome data, Chunk[,] chunks, int order)
        {
            this.data = data;
            this.chunks = chunks;
            this.order = order;
        }
    }

    public class BiomeFactory
    {
        // Chunk size in units
        public static float CHUNKSIZE = 102f;
        /// <summary>
        /// The last pattern parsed by LoadBiomePattern.
        /// </summary>
        public static BiomePattern biomeData;

        /// <summary>
        /// Mirrors the JSON fields that JsonUtility fills; data holds width × height room codes in
        /// row-major order.
        /// </summary>
        public struct BiomePattern
        {
            public int[] data;
            public int height;
            public int id;
            public string name;
            public float opacity;
            public string type;
            public bool visible;
            public int width;
            public int x;
            public int y;
        }

        public Biome Create(int order, int vOrder, Scriptable.Biome data)
        {
            int patternIndex = SeedManager.randomizer.GetRandomInt(0, data.patterns.Length);
            string patternFileName = data.patterns[patternIndex].fileName;
            // The path has the form "/folder/file.json", which LoadBiomePattern appends to
            // "Biomes" under the streaming assets path.
            RoomType[,] matrix = LoadBiomePattern("/" + data.folderName + "/" + patternFileName + ".json");
            Chunk[,] instancedMatrix = GenerateChunks(order, matrix, data);

            // The surface chunks come from row 0 and use the width just parsed into biomeData.
            // With width 12 the first is [0,0], the middle is [0,6] and the last is [0,11].
            var biome = new Biome(order, data, BiomeHelper.FindFirstSurfaceChunk(instancedMatrix), BiomeHelper.FindLastSurfaceChunk(instancedMatrix, biomeData.width), BiomeHelper.FindMiddleSurfaceChunk(instancedMatrix, biomeData.width), instancedMatrix)
            {
                faction = data.faction,
                vOrder = vOrder
            };
            
            return biome;
        }

        /// <summary>
        /// Walks the matrix by row r and column c, and passes c as the chunk's horizontal position
        /// and r as its vertical level. A RoomType with no case here leaves its cell null.
        /// </summary>
        public Chunk[,] GenerateChunks(int order, RoomType[,] chunks, Dravirel.Scriptable.Biome data)
        {
            int rows = chunks.GetLength(0);
            int col = chunks.GetLength(1);
            Chunk[,] chunksMatrix = new Chunk[rows, col];

            for (int r = 0; r < rows; r++)
            {
                for(int c = 0; c < col; c++)
                {
                    switch (chunks[r, c])
                    {
                        case RoomType.SurfacePassage:
                            chunksMatrix[r, c] = GenerateChunk(data.SurfacePassage, RoomType.SurfacePassage, c, r);
                            break;
                        case RoomType.SurfaceUndergroundPassage:
                            chunksMatrix[r, c] = GenerateChunk(data.SurfaceUndergroundPassage, RoomType.SurfaceUndergroundPassage, c, r);
                            break;
                        case RoomType.Pipe:
                            chunksMatrix[r, c] = GenerateChunk(data.Pipe, RoomType.Pipe, c, r);
                            break;
                        case RoomType.Passage:
                            chunksMatrix[r, c] = GenerateChunk(data.Passage, RoomType.Passage, c, r);
                            break;
                        case RoomType.LRightTop:
                            chunksMatrix[r, c] = GenerateChunk(data.LRightTop, RoomType.LRightTop, c, r);
                            break;
                        case RoomType.LRightBottom:
                            chunksMatrix[r, c] = GenerateChunk(data.LRightBottom, RoomType.LRightBottom, c, r);
                            break;
                        case RoomType.LLeftBottom:
                            chunksMatrix[r, c] = GenerateChunk(data.LLeftBottom, RoomType.LLeftBottom, c, r);
                            break;
                        case RoomType.LLeftTop:
                            chunksMatrix[r, c] = GenerateChunk(data.LLeftTop, RoomType.LLeftTop, c, r);
                            break;
                        case RoomType.T:
                            chunksMatrix[r, c] = GenerateChunk(data.T, RoomType.T, c, r);
                            break;
                        case RoomType.InverseT:
                            chunksMatrix[r, c] = GenerateChunk(data.InverseT, RoomType.InverseT, c, r);
                            break;
                        case RoomType.BossRoomLeft:
                            chunksMatrix[r, c] = GenerateChunk(data.BossRoomLeft, RoomType.BossRoomLeft, c, r);
                            break;
                        case RoomType.BossRoomCenter:
                            chunksMatrix[r, c] = GenerateChunk(data.BossRoomCenter, RoomType.BossRoomCenter, c, r);
                            break;
                        case RoomType.BossRoomRight:
                            chunksMatrix[r, c] = GenerateChunk(data.BossRoomRight, RoomType.BossRoomRight, c, r);
                            break;
                        case RoomType.Cross:
                            chunksMatrix[r, c] = GenerateChunk(data.Cross, RoomType.Cross, c, r);
                            break;
                        case RoomType.EndRoomRight:
                            chunksMatrix[r, c] = GenerateChunk(data.EndRoomRight, RoomType.EndRoomRight, c, r);
                            break;
                        case RoomType.EndRoomLeft:
                            chunksMatrix[r, c] = GenerateChunk(data.EndRoomLeft, RoomType.EndRoomLeft, c, r);
                            break;
                        case RoomType.EndRoomTop:
                            chunksMatrix[r, c] = GenerateChunk(data.EndRoomTop, RoomType.EndRoomTop, c, r);
                            break;
                        case RoomType.EndRoomBottom:
                            chunksMatrix[r, c] = GenerateChunk(data.EndRoomBottom, RoomType.EndRoomBottom, c, r);
                            break;
                        case RoomType.HalfHLeft:
                            chunksMatrix[r, c] = GenerateChunk(data.HalfHLeft, RoomType.HalfHLeft, c, r);
                            break;
                        case RoomType.HalfHRight:
                            chunksMatrix[r, c] = GenerateChunk(data.HalfHRight, RoomType.HalfHRight, c, r);
                            break;
                        case RoomType.City:
                            chunksMatrix[r, c] = GenerateChunk(data.City, RoomType.City, c, r);
                            break;
                        case RoomType.Transition:
                            chunksMatrix[r, c] = GenerateChunk(data.Transition, RoomType.Transition, c, r);
                            break;
                    }
                }
            }
            return chunksMatrix;
        }

        /// <summary>
        /// A null room array still gives a chunk with variation 0, while an empty array gives null.
        /// With one room the variation is 0 and no random number is drawn; with more, the variation
        /// is drawn from the seeded randomizer with the bounds 0 and Length.
        /// </summary>
        public Chunk GenerateChunk(Scriptable.Biome.ChunkRoom[] chunkRoom, RoomType roomType, int width, int height)
        {
            if (chunkRoom == null)
                return new Chunk(roomType, 0, width, height);
            else if (chunkRoom.Length == 0)
                return null;

            int index = 0;

            Chunk chunk;

            // Assigns the room count to index and tests it in the same expression.
            if((index = chunkRoom.Length) < 2)
                chunk= new Chunk(roomType, 0, width, height);
            else
            {
                index = SeedManager.randomizer.GetRandomInt(0, index);
                chunk = new Chunk(roomType, index, width, height);
            }

            return chunk;
        }

        /// <summary>
        /// Loads a biome pattern file from the streaming assets and turns it into a room type matrix
        /// </summary>
        /// <param name="biomePatternFilePath"></param>
        public static RoomType[,] LoadBiomePattern(string biomePatternFilePath)
        {
            // For example, "/dir/name.json" becomes the streaming assets path combined with
            // "Biomes/dir/name.json".
            string filePath = Path.Combine(Application.streamingAssetsPath, "Biomes" + biomePatternFilePath);
            Debug.Log(filePath);
            if (File.Exists(filePath))
            {
                string tileData = File.ReadAllText(filePath);
                biomeData = JsonUtility.FromJson<BiomePattern>(tileData);

                return ProcessBiomeMatrix(biomeData.width, biomeData.height, biomeData.data);
            }

            // A missing file gives null and leaves biomeData as it was.
            return null;
        }

        /// <summary>
        /// Fills height rows of width cells from the flat array in row-major order: with width 3,
        /// data index 4 lands at [1,1]. data must hold at least width × height entries.
        /// </summary>
        private static RoomType[,] ProcessBiomeMatrix(int width, int height, int[] data)
        {
            RoomType[,] matrix = new RoomType[height, width];

            int index = 0;
            for (int i = 0; i < height; i++)
            {
                for (int k = 0; k < width; k++)
                {
                    matrix[i, k] = (RoomType)data[index];
                    index++;
                }
            }

            return matrix;

        }
    }
}
