/*
 * Creates the scene object for one chunk entity at the position of its marker child and links it
 * back to its chunk. The instance is parented to the chunk instance and gets a ChunkEntityIdentity
 * carrying the chunk's world index, child index, holder and entity. If the entity has a state
 * holder, saved state is loaded onto the instance. Entities with a long expiration time, and all
 * chests, get an expiration timer component, and the marker child is hidden.
 */
using Dravirel.Treasures;
using Dravirel.Treasures.Network;
using UnityEngine;

namespace Dravirel.World.Entities
{
    public class EntityInstantiator : MonoBehaviour
    {
        /// <summary>
        /// Instantiates a entity into its provided chunk.
        /// </summary>
        /// <param name="chunkInstance">The instance of the chunk.</param>
        /// <param name="chunkEntity">The chunk entity to be instatiated.</param>
        /// <param name="childIndex">The index of the parent instance children.</param>
        /// <param name="chunk">The chunk the entity will be spawned on.</param>
        public void InstantiateStaticEntity(
            GameObject chunkInstance,
            ChunkEntity chunkEntity,
            int childIndex,
            Chunk chunk)
        {
            if (chunkInstance != null)
            {
                Transform parent = chunkInstance.transform;
                // GetChild throws when childIndex is outside the range of the chunk instance's
                // children.
                Transform parentChild = chunkInstance.transform.GetChild(childIndex);

                if (chunkEntity != null)
                {
                    if (chunkEntity.type != ChunkEntityType.None && chunkEntity.prefab != null)
                    {
                        var concreteEntity = Instantiate(chunkEntity.prefab, parentChild.position, Quaternion.identity, parent);
                        chunkEntity.concreteInstance = concreteEntity;

                        var identity = concreteEntity.AddComponent<ChunkEntityIdentity>();
                        identity.entityChildIndex = childIndex;
                        identity.chunkIndex = chunk.worldChunkIndex;
                        identity.chunk = chunk;
                        identity.entityHolder = chunk.entityHolder;
                        identity.entity = chunkEntity;

                        chunkEntity.identity = concreteEntity.GetComponent<ChunkEntityIdentity>();

                        // An expirationTime of 10 or less gets a timer only for chests; for
                        // example, 10 gives no timer and 11 gives one.
                        if(chunkEntity.expirationTime > 10 || chunkEntity.type == ChunkEntityType.Chest)
                        {
                            var expirationTimer = concreteEntity.AddComponent<ChunkEntityExpirationTimer>();
                            expirationTimer.chunkEntityIdentity = identity;
                        }

                        if(chunkEntity.state != null)
                        {
                            chunkEntity.state.Load(concreteEntity);
                        }

                        Debug.Log("Index" + identity.chunkIndex + "," + identity.entityChildIndex);
                    }
                    // The marker child is hidden even when the type is None or the prefab is
                    // missing, so empty slots disappear as well.
                    parentChild.gameObject.SetActive(false);

                    chunk.entityHolder.entitiesLoaded = true;
                }
            }
        }

    }
}
