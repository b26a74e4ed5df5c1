/*
 * Owns the entities of one chunk, keyed by the index of the child slot they occupy in the chunk
 * instance. On the master client, LoadEntities picks static entities once and fills the remaining
 * slots with dynamic ones on every load. It then starts spawning them one frame at a time through
 * the EntityInstantiator and calls the synchronizer with the chunk's quadrant and index. Other
 * clients only ask the master for updates. UnloadEntities saves each state and clears the loaded
 * flag so the next load spawns again. The constructor finds its helpers by tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Noyah.World;
using Dravirel.Game;
using Dravirel.Scriptable;
using Dravirel.World.Entities.Network;
using UnityEngine;

namespace Dravirel.World.Entities
{
    public class EntityHolder
    {
        public Dictionary<int, ChunkEntity> entities = new Dictionary<int, ChunkEntity>();
        public Chunk chunk;
        public bool staticEntitiesDefined;

        private EntityRepositoryProvider _repositoryProvider;
        private EntityInstantiator _entityInstantiator;

        private IChunkEntitySpawnDirector _spawnDirector;

        private IChunkEntityPicker _staticEntityPicker;
        private IChunkEntityPicker _dynamicEntityPicker;

        private IChunkEntitySyncRequester _syncRequester;
        private IChunkEntitySynchronizer _entitySynchronizer;

        public bool entitiesLoaded;

        public EntityHolder(Chunk chunk)
        {
            this.chunk = chunk;
            _repositoryProvider = GameObject.FindGameObjectWithTag("EntityRepositoryProvider").GetComponent<EntityRepositoryProvider>();
            _entityInstantiator = GameObject.FindGameObjectWithTag("EntityInstantiator").GetComponent<EntityInstantiator>();
            _syncRequester = GameObject.FindGameObjectWithTag("ChunkEntitySynchronizer").GetComponent<ChunkEntitySyncRequester>();
            _entitySynchronizer = GameObject.FindGameObjectWithTag("ChunkEntitySynchronizer").GetComponent<ChunkEntitiesSynchronizer>();

            _spawnDirector = new StaticChunkEntitySpawnDirector();

            _staticEntityPicker = new StaticEntityPicker(_repositoryProvider, _spawnDirector);
            _dynamicEntityPicker = new DynamicEntityPicker(_repositoryProvider, _spawnDirector);
        }

        /// <summary>
        /// Loads entities by defining them and instantiating them.
        /// </summary>
        public void LoadEntities(Biomes biome, Levels level)
        {
            var chunkInstance = chunk.concreteInstance;

            if (Photon.Pun.PhotonNetwork.IsMasterClient)
            {
                // The flag is set before picking, so static entities are chosen only on the first
                // load, while empty dynamic slots are refilled on every call.
                if (!staticEntitiesDefined)
                {
                    staticEntitiesDefined = true;
                    _staticEntityPicker.DefineEntities(chunkInstance, biome, level, entities);
                }
               
                _dynamicEntityPicker.DefineEntities(chunkInstance, biome, level, entities);

                InstantiateEntities(chunkInstance);

                // This runs as soon as the spawn coroutine has started; its first yield comes
                // before any entity is instantiated.
                _entitySynchronizer.SyncEntities(chunk.quadrantId, chunk.indexOnQuadrant);

            } else
            {
                _syncRequester.AskMasterForUpdates(chunk.quadrantId, chunk.indexOnQuadrant);
            }

        }

        /// <summary>
        /// Unloads all entities saving their states if they have one.
        /// </summary>
        public void UnloadEntities()
        {
            var collection = entities
                .Values
                .ToList();

            for(int i = 0; i < collection.Count; i++)
            {
                // Entities without a state holder are skipped, and no instance is destroyed here.
                if(collection[i].state != null)
                {
                    collection[i].state.Save(collection[i].concreteInstance);
                }
            }

            entitiesLoaded = false;
        }

        /// <summary>
        /// Instantiates every entity via Entity Instantiator.
        /// </summary>
        /// <param name="chunkInstance">The instance of a chunk.</param>
        public void InstantiateEntities(GameObject chunkInstance)
        {
            // With an empty dictionary no coroutine starts. The coroutine runs on the
            // EntityInstantiator object, so it stops if that object is disabled.
            if (entities.Count < 1) return;
            _entityInstantiator.StartCoroutine(InstantiateEntitiesRoutine(chunkInstance));
        }

        /// <summary>
        /// Instantiation routine of entities to slow down spawn.
        /// </summary>
        /// <param name="chunkInstance"></param>
        /// <returns></returns>
        public IEnumerator InstantiateEntitiesRoutine(GameObject chunkInstance)
        {
            // entitiesLoaded blocks a second overlapping spawn; UnloadEntities clears it so the
            // next load can spawn again.
            if (entities.Count >= 1 && entitiesLoaded == false)
            {
                entitiesLoaded = true;
            } else
            {
                yield break;
            }

            Transform parent = chunkInstance.transform;

            for (int i = 0; i < parent.childCount; i++)
            {
                // The routine yields before each child, so a chunk with 20 children takes 20
                // frames and the first spawn comes one frame after the start.
                yield return null;

                if (entities.ContainsKey(i))
                {
                    _entityInstantiator.InstantiateStaticEntity(chunkInstance, entities[i], i, chunk);
                }
            }

        }
    }
}
