/*
 * Declares one parameterless call that loads chunks.
 */
using UnityEngine;

namespace Dravirel.World
{
    public interface IChunkLoader
    {
        void LoadChunks();
    }
}
