/*
 * Copies a chunk's entity layout from the master client to the other clients over Photon.
 * SyncEntities runs on the master. It sends one SyncEntity RPC per entity in ascending child-index
 * order, carrying the entity's id in ChunkEntityIndex, and then a single InstantiateEntitiesRPC.
 * Each receiver clones the indexed entity into the same child slot of its own chunk. It then
 * instantiates the holder's entities on the chunk's concrete instance.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;

namespace Dravirel.World.Entities.Network
{
    public class ChunkEntitiesSynchronizer : MonoBehaviour, IChunkEntitySynchronizer
    {
        private ChunkQuadrantRepository _worldChunks;
        private PhotonView _photonView;
        private ChunkEntityIndex _entityIndex;
        private IEntityCloner _entityCloner;
        private IEntityCloner _dynamicEntityCloner;

        private void Start()
        {
            // Both lookups need objects with these tags in the scene at Start; otherwise
            // GetComponent is called on nothing and Start fails.
            _worldChunks = GameObject
                .FindGameObjectWithTag("WorldChunksRepository")
                .GetComponent<ChunkQuadrantRepository>();

            _entityIndex = GameObject
                .FindGameObjectWithTag("ChunkEntityIndex")
                .GetComponent<ChunkEntityIndex>();

            _photonView = PhotonView.Get(this);
            _entityCloner = new ChunkEntityCloner();
            _dynamicEntityCloner = new DynamicChunkEntityCloner();
        }

        /// <summary>
        /// Only the quadrant key is checked; chunkIndex must be a valid index into that quadrant's
        /// chunks.
        /// </summary>
        public void SyncEntities(int quadrantId, int chunkIndex)
        {
            if (_worldChunks.quadrantChunks.ContainsKey(quadrantId))
            {
            Chunk chunk = _worldChunks.quadrantChunks[quadrantId][chunkIndex];
                
                if (chunk != null)
                {
                    // Sorting by child index makes the send order fixed; for example, keys {3, 0,
                    // 1} go out as 0, 1, 3.
                    var entities = chunk.entityHolder.entities.OrderBy(e => e.Key).ToList();
                    for (int i = 0; i < entities.Count; i++)
                    {
                        _photonView.RPC("SyncEntity", RpcTarget.Others, entities[i].Value.idOnEntitiesIndex, entities[i].Key,
                            quadrantId,
                            chunkIndex);
                    }
                    // Sent after every SyncEntity, so receivers have filled the holder before they
                    // instantiate.
                    _photonView.RPC("InstantiateEntitiesRPC", RpcTarget.Others, quadrantId, chunkIndex);
                }
            }
        }

        [PunRPC]
        public void SyncEntity(int entityId, int childIndex, int quadrantId, int chunkIndex)
        {
            if (_worldChunks.quadrantChunks.ContainsKey(quadrantId))
            {
                Chunk chunk = _worldChunks.quadrantChunks[quadrantId][chunkIndex];
            
                if (chunk != null)
                {
                    // Once this chunk's entities are instantiated, incoming layouts are ignored
                    // and the existing set stays.
                    if (chunk.entityHolder.entitiesLoaded) return;
                    
                    // An existing slot is overwritten with a clone of the master's entity,
                    // replacing any local pick; otherwise the slot is added below.
                    if (chunk.entityHolder.entities.ContainsKey(childIndex)) 
                    {
                        // entityId indexes this peer's ChunkEntityIndex, so both peers' indexes
                        // must list entities in the same order for the clone to match.
                        var entity = _entityIndex.entities[entityId];
                        ChunkEntity clone;
                        // Dynamic entities go through their own cloner; all others use
                        // ChunkEntityCloner.
                        if (entity is DynamicChunkEntity)
                        {
                            clone = _dynamicEntityCloner.Clone(entity);
                        }
                        else
                        {
                            clone = _entityCloner.Clone(entity);
                        }
                        
                        chunk.entityHolder.entities[childIndex] = clone; 
                        return;
                    }

                    var otherEntity = _entityIndex.entities[entityId];
                    ChunkEntity otherClone;
                    if (otherEntity is DynamicChunkEntity)
                    {
                        otherClone = _dynamicEntityCloner.Clone(otherEntity);
                    }
                    else
                    {
                        otherClone = _entityCloner.Clone(otherEntity);
                    }
                    chunk.entityHolder.entities.Add(childIndex, otherClone);
                }
            }
        }

        [PunRPC]
        public void InstantiateEntitiesRPC(int quadrantId, int chunkIndex)
        {
            if (_worldChunks.quadrantChunks.ContainsKey(quadrantId))
            {
                Chunk chunk = _worldChunks.quadrantChunks[quadrantId][chunkIndex];

                // A chunk that is not loaded here keeps the synced data in its holder without
                // instantiating it.
                if (chunk != null && chunk.isLoaded && !chunk.entityHolder.entitiesLoaded)
                {
                    if (!chunk.entityHolder.entitiesLoaded)
                    {
                        chunk.entityHolder.InstantiateEntities(chunk.concreteInstance);
                    }
                    
                    // After instantiation, a new ChunkDetails component receives a list of the
                    // holder's entities.
                    chunk.concreteInstance.AddComponent<ChunkDetails>().entities = chunk.entityHolder.entities.Values.ToList();
                }
            }
        }
    }
}
