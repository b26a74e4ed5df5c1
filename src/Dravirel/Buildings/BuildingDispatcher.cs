/*
 * Spawns one networked lot per spawn point, numbering each by its list index so its save entry
 * stays keyed to that lot, and makes lot 0 the crystal. A null spawn point is skipped but still
 * uses up its index.
 */
using System.Collections.Generic;
using Dravirel.Utils;
using UnityEngine;
using Mirror;
using UnityEngine.Serialization;

namespace Dravirel.Buildings
{
    public class BuildingDispatcher : MonoBehaviour
    {
        public GameObject prefab;
        public List<Transform> buildingSpawnPoint;

        public void CreateLots()
        {
            for (int i = 0; i < buildingSpawnPoint.Count; i++)
            {
                var spawn = buildingSpawnPoint[i];

                if (spawn)
                {
                    var child = Instantiate(prefab, spawn.position, Quaternion.identity);
                    
                    NetworkServer.Spawn(child);

                    var container = child.GetComponent<BuildingContainer>();
                    // The id is set right after NetworkServer.Spawn, before the container's Start,
                    // which loads its state by id.
                    container.Networkid = i;

                    if (i == 0)
                    {
                        container.BuildCrystal();
                    }
                }
            }
        }
    }
}
