/*
 * Implements IChunkUnloader by starting the chunk destroyer's spatial unload, which measures from
 * the local player's unit in GPS world coordinates rather than from a quadrant.
 */
using UnityEngine;

namespace Dravirel.World
{
    public class ClientChunkUnloader : IChunkUnloader
    {
        private QuadrantManager _quadrantManager;

        private Transform _player;
        private ChunkDestroyer _chunkDestroyer;
        private Quadrant _playerQuadrant;
        public ClientChunkUnloader(QuadrantManager quadrantManager, Transform player, ChunkDestroyer chunkDestroyer)
        {
            _quadrantManager = quadrantManager;
            _player = player;
            _chunkDestroyer = chunkDestroyer;

            _playerQuadrant = new Quadrant(0, 0);
        }
        /// <summary>
        /// Each call starts a new routine while earlier ones may still be running.
        /// </summary>
        public void UnloadChunks()
        {
            _chunkDestroyer.UnloadSpatial();
        }

        private void UpdatePlayerQuadrant(Transform playerTransform)
        {
            _playerQuadrant.SetNewQuadrantByPosition(playerTransform.position, _quadrantManager.quadrantCellSize);
        }
    }
}
