/*
 * Declares picking a random dynamic chunk entity and fetching an entity queue by integer index.
 */
using Dravirel.Scriptable;
using Dravirel.World.Entities;
using UnityEngine;

namespace Dravirel.World.Entities
{
    public interface IDynamicChunkEntityService
    {
        DynamicChunkEntity GetRandomEntity();
        IChunkEntityQueue GetEntityQueueByIndex(int index);
    }
}
