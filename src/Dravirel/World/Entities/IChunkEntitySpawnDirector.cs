/*
 * Declares taking a ChunkEntity and returning the ChunkEntity chosen to spawn.
 */
using UnityEngine;

namespace Dravirel.World.Entities
{
    public interface IChunkEntitySpawnDirector
    {
        ChunkEntity DefineSpawn(ChunkEntity entity);
    }
}
