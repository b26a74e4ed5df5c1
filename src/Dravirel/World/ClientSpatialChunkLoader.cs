/*
 * Starts a spatial chunk load around the local player's unit, using its GPS world coordinate, and
 * does nothing while no unit exists.
 */
using UnityEngine;
using Photon.Pun;

namespace Dravirel.World
{
    public class ClientSpatialChunkLoader : IChunkLoader
    {
        private ChunkInstantiator _chunkInstantiator;

        public Transform transform;
        public ClientSpatialChunkLoader(ChunkInstantiator chunkInstantiator)
        {
            this._chunkInstantiator = chunkInstantiator;
        }
        public void LoadChunks()
        {
            if (Singletons.PlayerManager.unit != null)
            {
                // The unit's transform is cached on first use and is not looked up again
                // afterwards.
                if (transform == null)
                {
                    transform = Singletons.PlayerManager.unit.transform;
                }

                if (transform != null)
                {
                    var actual = GPS.GetPositionInWorld(transform.position).coordinate;
                    _chunkInstantiator.LoadSpatialChunks(actual);
                }
            }
        }
    }
}
