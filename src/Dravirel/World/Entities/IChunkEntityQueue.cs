/*
 * Declares a queue of dynamic chunk entities with enqueue, dequeue, lookup by integer index and a
 * settable current Entity.
 */
using Dravirel.Scriptable;
using UnityEngine;

namespace Dravirel.World.Entities
{
    public interface IChunkEntityQueue
    {
        Dravirel.Scriptable.DynamicChunkEntity Entity { get; set; }
        void Enqueue(DynamicChunkEntity dynamicEntity);
        DynamicChunkEntity Dequeue();
        DynamicChunkEntity GetEntityByIndex(int id);
    }
}
