/*
 * Spawns networked item objects over several frames. For each unit of a collection's amount, it
 * instantiates the ItemEntity prefab through Photon at one position, yielding a frame between
 * spawns.
 */
using System.Collections;
using System.Collections.Generic;
using Dravirel.Framework.UI;
using Dravirel.Items;
using UnityEngine;
using Photon.Pun;
using UnityEngine.Serialization;

namespace Dravirel.Loot
{
    public class LootDispatcher : MonoBehaviour
    {
        private ItemIndex _itemIndex;

        private void Start()
        {
            _itemIndex = GameObject.FindGameObjectWithTag("ItemIndex").GetComponent<ItemIndex>();
        }

        public void InstantiateLoot(ItemCollection item, Vector3 position)
        {
            StartCoroutine(InstantiateItems(item, position));
        }
        public IEnumerator InstantiateItems(ItemCollection item, Vector3 position)
        {
            // For example, amount 3 gives three objects over three frames, and an amount of 0 or
            // less spawns nothing.
            for (int i = 0; i < item.amount; i++)
            {
                PhotonNetwork.Instantiate("ItemEntity", position, Quaternion.identity);
                yield return null;
            }
        }
       
    }
}
