/*
 * Spawns an item pickup at this object's position, either locally or through Photon, and sets its
 * ItemIdentity key to itemId. Photon instantiates by prefab name, so multiplayerPrefab must be
 * loadable by that name.
 */
using Photon.Pun;
using UnityEngine;

namespace Dravirel.Item.Test
{
    public class ItemThrowerTest : MonoBehaviour
    {
        public string itemId;
        public GameObject multiplayerPrefab;
        public GameObject singleplayerPrefab;

        public void SpawnOnSinglePlayer()
        {
            GameObject go = Instantiate(singleplayerPrefab, transform.position, Quaternion.identity);
            go.GetComponent<ItemIdentity>().key = itemId;
        }

        public void SpawnOnMultiplayer()
        {
            GameObject go = PhotonNetwork.Instantiate(multiplayerPrefab.name, transform.position, Quaternion.identity);
            go.GetComponent<ItemIdentity>().key = itemId;
        }
    }
}
