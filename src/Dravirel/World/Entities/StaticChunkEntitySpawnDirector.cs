/*
 * Rolls whether an entity spawns, returning it on a win and an empty None entity otherwise,
 * including for null input.
 */
using UnityEngine;

namespace Dravirel.World.Entities
{
    public class StaticChunkEntitySpawnDirector : IChunkEntitySpawnDirector
    {
        public ChunkEntity DefineSpawn(ChunkEntity entity)
        {
            if (entity != null)
            {
                // With spawnProbability 30 the threshold is 70, and a roll in [0, 101] wins from
                // 70 up, about 31 in 101; with 100 the threshold is 0, so the roll always wins.
                var value     = 100f - entity.spawnProbability;
                var dice      = Random.Range(.0f, 101.0f);
                var diceWins  = dice >= value;

                return diceWins ? entity : new ChunkEntity(ChunkEntityType.None, null, 0);
            }
            
            return new ChunkEntity(ChunkEntityType.None, null, 0);
        }
    }
}
