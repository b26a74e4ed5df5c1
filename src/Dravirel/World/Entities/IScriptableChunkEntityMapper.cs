/*
 * Declares mapping a scriptable ChunkEntity and a variation number onto a ChunkEntity, which here
 * resolves to the Dravirel.World.Entities type.
 */
using Dravirel.Scriptable;
using Dravirel.World.Entities;
using UnityEngine;

namespace Dravirel.World.Entities
{
    public interface IScriptableChunkEntityMapper
    {
        ChunkEntity Map(Dravirel.Scriptable.ChunkEntity scriptable, int variation);
    }
}
