/*
 * Runtime state of one entity spot in a chunk: the chosen prefab and its name (a null name marks
 * an empty spot), the spawned instance, and whether the spot is currently loaded.
 */
using Dravirel.Scriptable;
using UnityEngine;

namespace Dravirel.Entity
{
    public class Entity
    {
        public GameObject prefab;
        public string prefabName;
        public GameObject instance;
        public bool loaded = false;
        public Vector2 position;
        public EntityType type;
    }
}
