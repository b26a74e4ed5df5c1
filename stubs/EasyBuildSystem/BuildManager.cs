// Stand-in for Easy Build System: the namespace the game imports; a manager keeping the placed pieces of a building area.
using System.Collections.Generic;
using UnityEngine;

namespace EasyBuildSystem.Scripts.Runtime
{
    public class BuildManager : MonoBehaviour
    {
        public List<GameObject> PlacedParts = new List<GameObject>();

        public GameObject Place(GameObject part, Vector3 position, Quaternion rotation)
        {
            var placed = Instantiate(part, position, rotation);
            PlacedParts.Add(placed);
            return placed;
        }
    }
}
