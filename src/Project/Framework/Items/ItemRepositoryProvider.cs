/*
 * Scene component that exposes a serialized list of ItemRepository assets.
 */
using System.Collections.Generic;
using Dravirel.Items;
using UnityEngine;

namespace Project.Framework.Items {
    public class ItemRepositoryProvider : MonoBehaviour {

        public List<ItemRepository> repositories = new List<ItemRepository>();

    }
}
