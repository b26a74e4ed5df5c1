/*
 * Scene component that spawns and removes chunk entities over Mirror. It registers itself in
 * AccessUtility on Awake so EntityDirector can reach it. Each request runs as a coroutine that
 * handles one list entry per frame, spreading the work for a large chunk across frames. The loaded
 * flag on each Entity records which entries have been processed, so an entry already in the wanted
 * state is skipped.
 */
using System.Collections;
using System.Collections.Generic;
using Mirror;
using Dravirel.Singletons;
using UnityEngine;

namespace Dravirel.Entity
{
    public class EntityInstancer : MonoBehaviour
    {
        public void Awake()
        {
            AccessUtility.EntityInstancer = this;
        }

        public void Instantiate(List<Entity> entities)
        {
            StartCoroutine(InstantiateRoutine(entities));
        }

        public void Destroy(List<Entity> entities)
        {
            StartCoroutine(DestroyRoutine(entities));
        }
        
        private IEnumerator InstantiateRoutine(List<Entity> entities)
        {
            for (var index = 0; index < entities.Count; index++)
            {
                var entity = entities[index];
                // Entries with no prefab are still marked loaded, so the destroy pass flips them
                // back.
                if (!entity.loaded)
                {
                    if (entity.prefabName != null)
                    {
                        entity.instance = Object.Instantiate(entity.prefab, entity.position, Quaternion.identity);
                        // The object is instantiated locally and then spawned for clients through
                        // NetworkServer.Spawn.
                        NetworkServer.Spawn(entity.instance);
                    }

                    entity.loaded = true;
                }
                // Yields after every entry, loaded or not, so a list of n entries takes n frames.
                yield return null;
            }
        }

        private IEnumerator DestroyRoutine(List<Entity> entities)
        {
            for (var index = 0; index < entities.Count; index++)
            {
                var entity = entities[index];
                if (entity.loaded)
                {
                    if (entity.prefabName != null)
                    {
                        // NetworkServer.Destroy removes the networked object, and the stored
                        // reference is cleared afterwards.
                        NetworkServer.Destroy(entity.instance);
                        entity.instance = null;
                    }

                    entity.loaded = false;
                }
                yield return null;
            }
        }
    }
}
