/*
 * Decides and spawns the entities of one chunk from the spots its ChunkEntityMapper recorded.
 * Trees and ores go through StaticEntityChooser once and keep that result for the director's
 * lifetime. Chests, herbs and power-ups go through DynamicEntityChooser on the first load, and on
 * later loads only their empty spots are rolled again. Load and Unload pass both lists to the
 * shared EntityInstancer, which spawns or destroys instances but keeps the chosen prefabs.
 */
using System.Collections.Generic;
using Mirror;
using Dravirel.Scriptable;
using Dravirel.Singletons;
using UnityEngine;

namespace Dravirel.Entity
{
    [System.Serializable]
    public class EntityDirector
    {
        private ChunkEntityMapper _mapper;

        /// <summary>
        /// Set after the first static pass so that later loads skip it.
        /// </summary>
        public bool staticChoosed;
        public bool dynamicCached;
        public List<Entity> entities = new List<Entity>();
        public List<Entity> dynamicEntities = new List<Entity>();

        public EntityDirector(){}
        
        /// <summary>
        /// Load reads its spots from this mapper. A director made with the parameterless
        /// constructor has no mapper for Load to read.
        /// </summary>
        public EntityDirector(ChunkEntityMapper mapper)
        {
            _mapper = mapper;
        }

        private void ChooseStaticEntities()
        {
            ChooseStaticEntitiesByType(_mapper.trees);
            ChooseStaticEntitiesByType(_mapper.ores);

            staticChoosed = true;
        }

        private void ChooseDynamicEntities()
        {
            CheckForDynamicEntities(_mapper.chests);
            CheckForDynamicEntities(_mapper.herb);
            CheckForDynamicEntities(_mapper.powerUp);

            dynamicCached = true;
        }

        /// <summary>
        /// Adds one Entity per spot even when the roll fails. The dynamic list therefore keeps an
        /// entry for every chest, herb and power-up spot, and RefreshDynamicEntities can roll the
        /// empty ones again.
        /// </summary>
        private void CheckForDynamicEntities(List<ChunkEntityMap> maps)
        {
            foreach (var map in maps)
            {
                var choosedEntity = DynamicEntityChooser.GetRandomEntityFromBiome(map.position, map.type);
                var entity = new Entity();
                entity.position = map.position;
                entity.type = map.type;

                if (choosedEntity == null)
                {
                    entity.prefabName = null;
                    entity.prefab = null;
                }
            
                else
                {
                    entity.prefabName = choosedEntity.prefabName;
                    entity.prefab = choosedEntity.prefab;
                }
                dynamicEntities.Add(entity);
            }
        }

        private void RefreshDynamicEntities()
        {
            foreach (var entity in dynamicEntities)
            {
                // Filled spots keep their prefab and only empty ones are rolled again, so only
                // they count toward the global spawn caps.
                if (entity.prefabName == null)
                {
                    var choosedEntity = DynamicEntityChooser.GetRandomEntityFromBiome(entity.position, entity.type);

                    if (choosedEntity == null)
                    {
                        entity.prefabName = null;
                        entity.prefab = null;
                    }
            
                    else
                    {
                        entity.prefabName = choosedEntity.prefabName;
                        entity.prefab = choosedEntity.prefab;
                    } 
                }
            }
        }

        /// <summary>
        /// Follows the same one-entity-per-spot rule as the dynamic pass. A null result here stays
        /// empty, because the static pass runs only once.
        /// </summary>
        private void ChooseStaticEntitiesByType(List<ChunkEntityMap> maps)
        {
            foreach (var map in maps)
            {
                var choosedEntity = StaticEntityChooser.GetRandomEntityFromBiome(map.position, map.type);
                var entity = new Entity();
                entity.position = map.position;
                entity.type = map.type;
                
                if (choosedEntity == null)
                {
                    entity.prefabName = null;
                    entity.prefab = null;
                }
            
                else
                {
                    entity.prefabName = choosedEntity.prefabName;
                    entity.prefab = choosedEntity.prefab;
                }
                entities.Add(entity);
            }
        }
        
        /// <summary>
        /// Runs in this order: choose the statics if needed, choose or refresh the dynamics, then
        /// start spawning. The instancer skips entries already marked loaded.
        /// </summary>
        public void Load()
        {
            if(!staticChoosed)
                ChooseStaticEntities();
            
            if (!dynamicCached)
                ChooseDynamicEntities();
            else 
                RefreshDynamicEntities();

            AccessUtility.EntityInstancer.Instantiate(entities);
            AccessUtility.EntityInstancer.Instantiate(dynamicEntities);
        }

        /// <summary>
        /// Destroys only the instances. The prefab choices and both flags stay, so the next Load
        /// spawns the same static choices again.
        /// </summary>
        public void Unload()
        {
            AccessUtility.EntityInstancer.Destroy(entities);
            AccessUtility.EntityInstancer.Destroy(dynamicEntities);
        }
    }
}
