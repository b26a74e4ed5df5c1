/*
 * Declares producing a ChunkEntity copy from an existing one.
 */
using UnityEngine;

namespace Dravirel.World.Entities
{
    public interface IEntityCloner
    {
        ChunkEntity Clone(ChunkEntity entity);
    }
}
