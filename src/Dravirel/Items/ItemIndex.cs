/*
 * Builds one global item list at startup from every repository on the object tagged
 * ItemRepositoryProvider. Each item gets an id equal to its position in that list. Repositories
 * are walked in order and null entries are skipped.
 */
using System.Collections.Generic;
using Project.Framework.Items;
using Dravirel.Scriptable;
using UnityEngine;

namespace Dravirel.Items
{
    public class ItemIndex : MonoBehaviour
    {
        public List<Dravirel.Scriptable.Item> items = new List<Dravirel.Scriptable.Item>();

        private ItemRepositoryProvider _repositoryProvider;
        private void Start()
        {
            _repositoryProvider = GameObject.FindGameObjectWithTag("ItemRepositoryProvider").GetComponent<ItemRepositoryProvider>();

            ProcessRepositoriesFromProvider();
        }

        void ProcessRepositoriesFromProvider()
        {
            if (_repositoryProvider != null)
            {
                for (int i = 0; i < _repositoryProvider.repositories.Count; i++)
                {
                    ProcessRepository(_repositoryProvider.repositories[i]);
                }
            }
        }
        
        void ProcessRepository(ItemRepository itemRepository)
        {
            for (int i = 0; i < itemRepository.items.Count; i++)
            {
                ProcessItem(itemRepository.items[i]);
            }
        }

        void ProcessItem(Dravirel.Scriptable.Item item)
        {
            if (item != null)
            {
                // The id is set before Add, so it equals the item's index. For example,
                // repositories [sword, null, shield] then [potion] give ids 0, 1 and 2, and
                // LootSynchronizer indexes with these ids.
                item.id = items.Count;
                items.Add(item);
            }
        }
    }
}
