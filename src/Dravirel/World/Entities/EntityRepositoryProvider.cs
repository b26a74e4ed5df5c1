/*
 * At Start, indexes the inspector-assigned entity repositories by tag into a static and a dynamic
 * dictionary, then answers lookups by tag. A tag with no repository returns null. Lookups made
 * before Start find empty dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.World.Entities
{
    public class EntityRepositoryProvider : MonoBehaviour
    {
        [SerializeField] private List<EntityRepository> staticEntitiesRepositories = new List<EntityRepository>();
        [SerializeField] private List<EntityRepository> dynamicEntitiesRepositories = new List<EntityRepository>();
        /// <summary>
        /// Filled once in Start and keyed by each repository's tag.
        /// </summary>
        private Dictionary<string, EntityRepository> _staticEntitiesDictionary = new Dictionary<string, EntityRepository>();
        private Dictionary<string, EntityRepository> _dynamicEntitiesDictionary = new Dictionary<string, EntityRepository>();

        private void Start()
        {
            OrganizeRepositoriesOnADictionaryByTag();
        }

        public EntityRepository GetStaticEntityRepositoryByTag(string tag)
        {
            // A missing tag gives null rather than throwing; StaticEntityPicker skips children
            // whose tag maps to nothing.
            if (_staticEntitiesDictionary.ContainsKey(tag)) return _staticEntitiesDictionary[tag];
            return null;
        }

        public EntityRepository GetDynamicEntityRepositoryByTag(string tag)
        {
            if (_dynamicEntitiesDictionary.ContainsKey(tag)) return _dynamicEntitiesDictionary[tag];
            return null;
        }

        private void OrganizeRepositoriesOnADictionaryByTag()
        {
            RepositoriesByTagOnDictionary(staticEntitiesRepositories, _staticEntitiesDictionary);
            RepositoriesByTagOnDictionary(dynamicEntitiesRepositories, _dynamicEntitiesDictionary);
        }

        /// <summary>
        /// When two repositories share a tag, the first in the list wins and later ones are
        /// skipped; for example, A and B both tagged "Tree" map "Tree" to A.
        /// </summary>
        private void RepositoriesByTagOnDictionary(List<EntityRepository> repositories, Dictionary<string, EntityRepository> dictionary)
        {
            for (var i = 0; i < repositories.Count; i++)
            {
                if (!dictionary.ContainsKey(repositories[i].tag))
                {
                    dictionary.Add(repositories[i].tag, repositories[i]);
                }
            }
        }
    }
}
