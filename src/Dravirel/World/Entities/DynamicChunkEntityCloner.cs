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
            DynamicChunkEntity clone = (DynamicChunkEntity)entity;

            DynamicChunkEntity cloneEntity = new DynamicChunkEntity(clone.type, clone.prefab, clone.globalCooldown, clone.spawnProbability);
            cloneEntity.variation = clone.variation;
            cloneEntity.childIndex = clone.childIndex;
            cloneEntity.idOnEntitiesIndex = clone.idOnEntitiesIndex;
            cloneEntity.expirationTime = clone.expirationTime;

            cloneEntity.concreteInstance = null;
            cloneEntity.identity = null;

            return cloneEntity;

        }

    }
}
