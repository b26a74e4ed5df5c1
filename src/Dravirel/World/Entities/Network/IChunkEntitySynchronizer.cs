/*
 * Declares syncing the entities of one chunk index within a quadrant id.
 */
using UnityEngine;

namespace Dravirel.World.Entities.Network
{
    public interface IChunkEntitySynchronizer
    {
        void SyncEntities(int quadrantId, int chunkIndex);
    }
}
