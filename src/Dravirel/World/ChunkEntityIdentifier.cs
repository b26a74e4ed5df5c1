/*
 * Marks a chunk entity with its quadrant, chunk and child indices, its type and whether it is
 * dynamic. On Start it looks up scene managers by tag. Each lookup runs only while its field is
 * still null, so calling GetChunkComponents again only fills the gaps.
 */
using Photon.Pun;
using Dravirel.Network;
using Dravirel.World.Entities;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.World
{
    public class ChunkEntityIdentifier : MonoBehaviour
    {
        public int quadrantID;
        public int chunkIndex;
        public int childIndex;
        public bool isDynamic;

        public ChunkEntityType type;

        private void Start()
        {
            GetChunkComponents();
        }


        ChunkManager chunkManager;
        DynamicEntityManager dynamicEntityManager;
        EntityInstantiatorDeprecated _entityInstantiatorDeprecated;
        ChunkEntitySync chunkEntitySync;
        EntityCooldownManager _entityCooldownManager;
        List<Chunk> tempChunkList;
        Chunk tempChunk;
        DynamicChunkEntity tempDynamicEntity;

        public void RemoveDynamicEntityFromChunk()
        {

        }

        private void DestroyEntity()
        {
            // Only deactivates the object; it stays in the hierarchy and can be activated again.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Every lookup needs an object with the given tag in the scene; otherwise GetComponent on
        /// the null result throws.
        /// </summary>
        private void GetChunkComponents()
        {
            if (chunkManager == null)
            {
                chunkManager = GameObject.FindGameObjectWithTag("ChunkManager").GetComponent<ChunkManager>();
            }
            if (dynamicEntityManager == null)
            {
                dynamicEntityManager = GameObject.FindGameObjectWithTag("EntityManager").GetComponent<DynamicEntityManager>();
            }
            if (_entityInstantiatorDeprecated == null)
            {
                _entityInstantiatorDeprecated = GameObject.FindGameObjectWithTag("EntityRepository").GetComponent<EntityInstantiatorDeprecated>();
            }
            if (chunkEntitySync == null)
            {
                // Taken from the object tagged ChunkManager, the same object that supplies the
                // ChunkManager component above.
                chunkEntitySync = GameObject.FindGameObjectWithTag("ChunkManager").GetComponent<ChunkEntitySync>();
            }
            if (_entityCooldownManager == null)
            {
                _entityCooldownManager = GameObject.FindGameObjectWithTag("EntityCooldownManager").GetComponent<EntityCooldownManager>();
            }
        }
    }
}
