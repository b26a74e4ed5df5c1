/*
 * Per-chunk index of entity spots, filled by EntityCacher and read by EntityDirector. Cache turns
 * a tag into an EntityType, drops tags that map to None, and appends a ChunkEntityMap to the list
 * that matches the tag, so each cached spot lands in exactly one of the five lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Entity
{
    public class ChunkEntityMapper
    {
        //conter apenas o señário com as árvores, minérios, baús, ervas...
        public bool cached = false;
        
        public List<ChunkEntityMap> trees = new List<ChunkEntityMap>();
        public List<ChunkEntityMap> ores = new List<ChunkEntityMap>();
        public List<ChunkEntityMap> chests = new List<ChunkEntityMap>();
        public List<ChunkEntityMap> herb = new List<ChunkEntityMap>();
        public List<ChunkEntityMap> powerUp = new List<ChunkEntityMap>();

        /// <summary>
        /// Caching a child tagged EntityTag.Ore appends it to ores with type EntityType.Ore.
        /// Nothing removes duplicates, so caching the same child twice stores it twice.
        /// </summary>
        public void Cache(int childIndex, Vector2 position, string entityType)
        {
            var type =  EntityTag.GetEntityType(entityType);
            if (type == Scriptable.EntityType.None)
                return;
            
            var map = new ChunkEntityMap()
            {
                childIndex = childIndex,
                position = position,
                type = type
            };
            
            if (entityType.Equals(EntityTag.Tree))
            {
                trees.Add(map);
                return;
            }

            if (entityType.Equals(EntityTag.Ore))
            {
                ores.Add(map);
                return;
            }
            
            if (entityType.Equals(EntityTag.Chest))
            {
                chests.Add(map);
                return;
            }
            
            if (entityType.Equals(EntityTag.Herb))
            {
                herb.Add(map);
                return;
            }
            
            if (entityType.Equals(EntityTag.PowerUp))
            {
                powerUp.Add(map);
                return;
            }
        }
    }
}
