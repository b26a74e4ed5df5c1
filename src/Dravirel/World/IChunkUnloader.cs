/*
 * Declares one parameterless call that unloads chunks.
 */
namespace Dravirel.World
{
    public interface IChunkUnloader
    {
        void UnloadChunks();
    }
}
