/*
 * Record of one tagged child in a chunk: its entity type, its index among the chunk's children and
 * its position.
 */
using Mirror;
using Dravirel.Scriptable;
using UnityEngine;

namespace Dravirel.Entity
{
    public class ChunkEntityMap
    {
        public EntityType type;
        public int childIndex;
        public Vector2 position;
    }
}
