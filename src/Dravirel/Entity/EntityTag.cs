/*
 * Holds the five Unity tags used for chunk entities and maps a tag string to its EntityType.
 */
using Dravirel.Scriptable;
using UnityEngine;

namespace Dravirel.Entity
{
    public static class EntityTag
    {
        public static string Tree = "TreeEntity";
        public static string Ore = "OreEntity";
        public static string Chest = "ChestEntity";
        public static string Herb = "HerbEntity";
        public static string PowerUp = "PowerUpEntity";
        
        /// <summary>
        /// Returns the object's tag when it is one of the five entity tags, otherwise null.
        /// EntityCacher uses the null to skip untagged children.
        /// </summary>
        public static string HasTag(GameObject obj)
        {
            if(obj.CompareTag(Tree) ||
               obj.CompareTag(Ore) ||
               obj.CompareTag(Chest) ||
               obj.CompareTag(Herb) ||
               obj.CompareTag(PowerUp))
                return obj.tag;

            return null;
        }

        /// <summary>
        /// Uses an exact, case-sensitive string match. Any other tag gives EntityType.None, which
        /// ChunkEntityMapper.Cache discards.
        /// </summary>
        public static EntityType GetEntityType(string tag)
        {
            if (tag.Equals(Tree))
                return EntityType.Tree;

            if (tag.Equals(Ore))
                return EntityType.Ore;
            
            if (tag.Equals(Chest))
                return EntityType.Chest;
            
            if(tag.Equals(Herb))
                return EntityType.Herb;

            if (tag.Equals(PowerUp))
                return EntityType.PowerUp;
                
            return EntityType.None;
        }
    }
}
