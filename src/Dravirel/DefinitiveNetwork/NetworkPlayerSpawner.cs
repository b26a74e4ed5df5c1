/*
 * Network behaviour that holds a character choice and two hero prefab references. Its Start is
 * empty, so it does no spawning of its own.
 */
using Mirror;
using Dravirel.DefinitiveNetwork;
using Dravirel.Framework;
using Dravirel.Network;
using UnityEngine;
using static Dravirel.Framework.SelectedCharacter;

namespace Dravirel.DefinitiveNetwork
{
    public class NetworkPlayerSpawner : NetworkBehaviour
    {
        public Characters toon;

        public GameObject Allure;
        public GameObject Ninn;

        public void Start()
        {
        }
    }
}
