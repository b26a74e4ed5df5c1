using Dravirel.Scriptable;
using UnityEngine;

namespace Dravirel.World.Entities
{
    /// <summary>
    /// Like ChunkEntityCloner, but it keeps the dynamic type. The input must be a
    /// DynamicChunkEntity or the cast throws. The queue link and cooldown fields are not copied.
    /// </summary>
    public class DynamicChunkEntityCloner : IEntityCloner
    {
        /// <summary>
        /// Clones an entity.
        /// </summary>
        /// <param name="entity">The entity which will have its properties copied to a new instance.</param>
        /// <returns>The cloned entity.</returns>
        public ChunkEntity Clone(ChunkEntity entity)
        {
            DynamicChunkEntity dynamicEntity = (DynamicChunkEntity)entity;

            DynamicChunkEntity cloneEntity = new DynamicChunkEntity(dynamicEntity.type, dynamicEntity.prefab, dynamicEntity.globalCooldown, dynamicEntity.spawnProbability);
            cloneEntity.variation = dynamicEntity.variation;
            cloneEntity.childIndex = dynamicEntity.childIndex;
            cloneEntity.idOnEntitiesIndex = dynamicEntity.idOnEntitiesIndex;
            cloneEntity.expirationTime = dynamicEntity.expirationTime;

            cloneEntity.concreteInstance = null;
            cloneEntity.identity = null;

            return cloneEntity;

        }

    }
}
