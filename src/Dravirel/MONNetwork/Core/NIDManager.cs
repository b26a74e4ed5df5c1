using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.MONNetwork.Core
{
    /// <summary>
    /// Registry of live NoyahIDs: hands out ids and finds an entity's object by its id.
    /// </summary>
    public class NIDManager
    {
        public static readonly NIDManager Main = new NIDManager();

        private readonly Dictionary<int, NoyahID> _entities = new Dictionary<int, NoyahID>();
        private int _nextId = 1;

        /// <summary>
        /// Gives the entity the next free id and registers it under that id.
        /// </summary>
        public int Register(NoyahID entity)
        {
            entity.id = _nextId++;
            _entities[entity.id] = entity;
            return entity.id;
        }

        public void Unregister(NoyahID entity)
        {
            if (_entities.TryGetValue(entity.id, out NoyahID registered) && registered == entity)
                _entities.Remove(entity.id);
        }

        /// <summary>
        /// The object of the entity with that id, or null when none is registered.
        /// </summary>
        public GameObject GetEntity(int id)
        {
            if (_entities.TryGetValue(id, out NoyahID entity) && entity != null)
                return entity.gameObject;
            return null;
        }
    }
}
