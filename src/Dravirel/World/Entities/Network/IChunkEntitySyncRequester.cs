/*
 * Declares asking the master for entity updates for one chunk in a quadrant.
 */
using UnityEngine;

namespace Dravirel.World.Entities.Network
{
    public interface IChunkEntitySyncRequester
    {
        void AskMasterForUpdates(int quadrantId, int chunkIndex);
    }
}
