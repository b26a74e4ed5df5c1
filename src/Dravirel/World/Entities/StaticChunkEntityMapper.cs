/*
 * Turns a scriptable chunk entity into a runtime ChunkEntity, copying type, prefab, cooldown,
 * spawn chance and index id, and recording the variation. A null scriptable or a negative
 * variation yields null.
 */
namespace Dravirel.World.Entities
{
    public class StaticChunkEntityMapper : IScriptableChunkEntityMapper
    {
        public ChunkEntity Map(Dravirel.Scriptable.ChunkEntity scriptable, int variation)
        {
            if (scriptable == null) return null;
            if (variation < 0) return null;

            return new ChunkEntity(scriptable.type, scriptable.prefab, scriptable.globalCooldown, scriptable.spawnProbability)
            {
                variation = variation,
                idOnEntitiesIndex = scriptable.idOnEntitiesIndex
            };
        }
    }
}
