/*
 * Turns a scriptable chunk entity definition into a runtime DynamicChunkEntity for one variation.
 * It returns null for a null definition or a negative variation. The definition's globalCooldown
 * fills both the constructor argument and entityCooldown.
 */
using Dravirel.World.Entities;
using UnityEngine;
using Dravirel.Scriptable;
namespace Dravirel.World
{
    using DynamicChunkEntity = Dravirel.World.Entities.DynamicChunkEntity;
    public class DynamicChunkEntityMapper : IScriptableChunkEntityMapper
    {
        public Dravirel.World.Entities.ChunkEntity Map(Dravirel.Scriptable.ChunkEntity scriptable, int variation)
        {
            if (scriptable == null)
            {
                return null;
            }

            if (variation < 0)
            {
                return null;
            }

            return new DynamicChunkEntity(scriptable.type, scriptable.prefab, scriptable.globalCooldown, scriptable.spawnProbability)
            {
                variation = variation,
                idOnEntitiesIndex = scriptable.idOnEntitiesIndex,
                expirationTime = scriptable.expirationTime,
                entityCooldown = scriptable.globalCooldown
            };
        }
    }
}
