using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.World.Entities
{
    /// <summary>
    /// Mappers are created in Awake, so Add must not be called before then. DynamicEntityRepository
    /// calls it from Start.
    /// </summary>
    public class ChunkEntityIndex : MonoBehaviour
    {
        /// <summary>
        /// Holds all chunk entities instances.
        /// </summary>
        public List<ChunkEntity> entities = new List<ChunkEntity>();

        /// <summary>
        /// Used to map a IS chunk entity into a concrete chunk entity for static entities.
        /// </summary>
        private IScriptableChunkEntityMapper _staticEntityMapper;

        /// <summary>
        /// Used to map a IS chunk entity into a concrete chunk entity for dynamic entities.
        /// </summary>
        private IScriptableChunkEntityMapper _dynamicEntityMapper;

        public void Awake()
        {
            _staticEntityMapper = new StaticChunkEntityMapper();
            _dynamicEntityMapper = new DynamicChunkEntityMapper();
        }

        /// <summary>
        /// Adds a concrete chunk entity on the entities list based on the type of the IS chunk entity.
        /// </summary>
        /// <param name="scriptable">The IS chunk entity which will be converted.</param>
        public void Add(Scriptable.ChunkEntity scriptable, int variation)
        {
            // The id is set before adding, so it equals the list position the mapped entity is
            // about to take. For example, with 3 entries the next id is 2 before adding.
            scriptable.idOnEntitiesIndex = entities.Count;

            // The choice between dynamic and static mapping depends only on the scriptable's
            // runtime type.
            if(scriptable is Scriptable.DynamicChunkEntity)
            {
                entities.Add(_dynamicEntityMapper.Map(scriptable, variation));

            } else
            {
                entities.Add(_staticEntityMapper.Map(scriptable, variation));
            }
        }

    }
}
