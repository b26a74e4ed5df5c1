using Dravirel.Scriptable;
using UnityEngine;

namespace Dravirel.World.Entities
{
    /// <summary>
    /// Copies the definition fields into a fresh entity. The state holder is newly selected by the
    /// constructor, and the scene links are cleared so the clone starts unplaced.
    /// </summary>
    public class ChunkEntityCloner : IEntityCloner
    {
        /// <summary>
        /// Clones an entity.
        /// </summary>
        /// <param name="entity">The entity which will have its properties copied to a new instance.</param>
        /// <returns>The cloned entity.</returns>
        public ChunkEntity Clone(ChunkEntity entity)
        {
            ChunkEntity clone = new ChunkEntity(entity.type, entity.prefab, entity.globalCooldown, entity.spawnProbability);
            clone.variation = entity.variation;
            clone.childIndex = entity.childIndex;
            clone.idOnEntitiesIndex = entity.idOnEntitiesIndex;
            clone.expirationTime = entity.expirationTime;

            clone.concreteInstance = null;
            clone.identity = null;

            return clone;
        }
    }
}
