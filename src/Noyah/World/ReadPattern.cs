namespace Noyah.World
{
    /// <summary>
    /// Reads a biome pattern file into a matrix of room types.
    /// </summary>
    public static class ReadPattern
    {
        /// <summary>
        /// path is under StreamingAssets/Biomes and starts with a slash, as "/Lorem/01.json"; the
        /// file is read as BiomeFactory reads it. Null when the file is missing.
        /// </summary>
        public static RoomType[,] LoadBiomePattern(string path)
        {
            return Dravirel.World.BiomeFactory.LoadBiomePattern(path);
        }
    }
}
