/*
 * Scans the direct children of a chunk's concrete instance, records each child that carries an
 * entity tag into the mapper, and then marks the mapper cached.
 */
using UnityEngine;

namespace Dravirel.Entity
{
    public static class EntityCacher
    {
        public static void Cache(Dravirel.World.Chunk chunk, ChunkEntityMapper mapper)
        {
            // A null chunk, or one without a concrete instance, records nothing but still marks
            // the mapper cached.
            if(chunk != null && chunk.concreteInstance != null)
            {
                var concreteInstance = chunk.concreteInstance;
                var childCount = concreteInstance.transform.childCount;

                for (var i = 0; i < childCount; i++)
                {
                    var child = concreteInstance.transform.GetChild(i);
                    var result = EntityTag.HasTag(child.gameObject);

                    if (result != null)
                    {
                        // The loop index is the child's position under the chunk. The world
                        // position loses its z component when it is passed as a Vector2.
                        mapper.Cache(i, child.position, result);
                    }
                }
            }

            mapper.cached = true;
        }
    }
}
