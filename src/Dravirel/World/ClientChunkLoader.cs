/*
 * Loads chunks around the player by quadrant. Each LoadChunks call moves the stored quadrant to
 * the player's current position, using the quadrant manager's cell size, and hands it to the chunk
 * instantiator.
 */
using UnityEngine;

namespace Dravirel.World
{
    public class ClientChunkLoader : IChunkLoader
    {
        private QuadrantManager _quadrantManager;

        private Transform _player;
        private ChunkInstantiator _chunkInstantiator;
        private Quadrant _playerQuadrant;
        public ClientChunkLoader(QuadrantManager quadrantManager, Transform player, ChunkInstantiator chunkInstantiator)
        {
            _quadrantManager = quadrantManager;
            _player = player;
            _chunkInstantiator = chunkInstantiator;

            // Created once at (0,0) and updated through SetNewQuadrantByPosition on every
            // LoadChunks call.
            _playerQuadrant = new Quadrant(0, 0);
        }
        public void LoadChunks()
        {
            UpdatePlayerQuadrant(_player);
            _chunkInstantiator.LoadQuadrantChunks(_playerQuadrant);
        }

        private void UpdatePlayerQuadrant(Transform playerTransform)
        {
            _playerQuadrant.SetNewQuadrantByPosition(playerTransform.position, _quadrantManager.quadrantCellSize);
        }
    }
}
