/*
 * Abstract MonoBehaviour contract for scene components that hand out chunk entity prefabs by biome
 * and level, at random, or by integer id.
 */
using Dravirel.World;
using UnityEngine;

namespace Dravirel.Repositories{
    public abstract class ChunkEntityRepository : MonoBehaviour
    {
        public abstract GameObject[] GetByBiomeAndLevel(Biomes biome, Levels levels);
        public abstract EntityContainer GetRandomEntityByBiomeAndLevel(Biomes biome, Levels levels);
        public abstract GameObject GetPrefabById(int id);
    }
}
