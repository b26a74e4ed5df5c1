/*
 * Passes a building token to the BuildingContainer on the same GameObject, which it finds in
 * Start.
 */
using Dravirel.Buildings;
using Dravirel.Utils;
using UnityEngine;

namespace Dravirel.Buildings
{
    public class BuildingInspector : MonoBehaviour
    {
        private BuildingContainer _container;
        private void Start()
        {
            _container = GetComponent<BuildingContainer>();
        }

        void Build(string token)
        {
            _container.Build(token);
        }
    }
}
