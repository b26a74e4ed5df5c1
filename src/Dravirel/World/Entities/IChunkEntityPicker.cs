/*
 * Declares filling an int-keyed dictionary of entities for a chunk instance, given its biome and
 * level range.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.World.Entities
{
    public interface IChunkEntityPicker
    {
        void DefineEntities(GameObject chunkInstance, Biomes biome, Levels level, Dictionary<int, ChunkEntity> entities);
    }
}
