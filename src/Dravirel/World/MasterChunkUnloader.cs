/*
 * Forwards the unload step to ChunkDestroyer's master-side spatial unload and holds no state of
 * its own.
 */
namespace Dravirel.World
{
    public class MasterChunkUnloader : IChunkUnloader
    {
        private ChunkDestroyer _chunkDestroyer;
        
        public MasterChunkUnloader(ChunkDestroyer chunkDestroyer)
        {
            _chunkDestroyer = chunkDestroyer;
        }
        
        public void UnloadChunks()
        {
            _chunkDestroyer.UnloadSpatialMaster();
        }
    }
}
