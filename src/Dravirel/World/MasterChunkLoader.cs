/*
 * On the master side, loads the chunks around every connected client. Each client transform's
 * position is converted through GPS into a chunk cell and handed to ChunkInstantiator. Both lists
 * are held by reference from ClientTransformSync at construction. Changes to their contents are
 * seen, but a replaced list is not.
 */
using System.Collections.Generic;
using Dravirel.Network;
using UnityEngine;

namespace Dravirel.World
{
    public class MasterChunkLoader : IChunkLoader
    {
        private QuadrantManager _quadrantManager;
        private ChunkInstantiator _chunkInstantiator;
        private List<Transform> _playersTransform;
        private List<PlayerQuadrantRelationship> _playersQuadrant;
        private ClientTransformSync _clientTransformSync;
        

        public MasterChunkLoader(QuadrantManager quadrantManager, ChunkInstantiator chunkInstantiator, ClientTransformSync clientTransformSync)
        {
            _quadrantManager = quadrantManager;
            _chunkInstantiator = chunkInstantiator;
            _clientTransformSync = clientTransformSync;
            _playersTransform = clientTransformSync.clientTransformList;
            _playersQuadrant = clientTransformSync.playerQuadrantRelationshipsList;
        }
        
        public void LoadChunks()
        {
            for (int i = 0; i < _playersTransform.Count; i++)
            {
                var playerTransform = _playersTransform[i];

                // Only the chunk cell is passed on; the biome and level parts of the coordinate
                // are dropped.
                _chunkInstantiator.LoadSpatialChunks(GPS.GetPositionInWorld(playerTransform.position).coordinate);
            }
        }

    }
}
