/*
 * Links a spawned entity instance back to its chunk, holder and ChunkEntity; EntityInstantiator
 * fills it in.
 */
using UnityEngine;

namespace Dravirel.World.Entities
{
    public class ChunkEntityIdentity : MonoBehaviour
    {
        public int chunkIndex;
        public int entityChildIndex;
        public Chunk chunk;
        public EntityHolder entityHolder;
        public ChunkEntity entity;
    }
}
