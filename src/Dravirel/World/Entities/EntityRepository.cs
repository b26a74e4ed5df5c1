/*
 * Base for inspector-filled repositories of scriptable entities, each with a tag, that hand out
 * random concrete entities.
 */
using System.Collections.Generic;
using Dravirel.Scriptable;
using UnityEngine;

namespace Dravirel.World.Entities
{
    public abstract class EntityRepository : MonoBehaviour
    {
        public List<Scriptable.ChunkEntity> entites = new List<Scriptable.ChunkEntity>();
        public string tag;
        public abstract ChunkEntity GetRandomEntity(Biomes biome, Levels level);

    }
}
