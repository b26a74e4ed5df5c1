/*
 * Spawns a networked moving platform at this object's position and builds its path from the path
 * transforms before initializing it. Path points are stored as offsets from this object, and a
 * zero offset comes first, so the start point is the first path element. IsSpawned lets Despawn
 * skip destroying when nothing is spawned.
 */
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using Mirror;
using UnityEngine;

namespace Dravirel.Rooms
{
    public class NetworkMovingPlatform : ISpawnnable
    {
        public GameObject prefab;
        public List<Transform> path = new List<Transform>();

        private GameObject platformInstance;
        
        public override void Spawn()
        {
            
            platformInstance = Instantiate(
                 prefab,
                 transform.position,
                 Quaternion.identity
             );
            
            NetworkServer.Spawn(
            platformInstance
             );
            
            MovingPlatform platform = platformInstance.GetComponent<MovingPlatform>();
            

            platform.PathElements.Add(new MMPathMovementElement { PathElementPosition = new Vector3(0f, 0f, 0f) });

            foreach (Transform t in path)
            {
                platform.PathElements.Add(new MMPathMovementElement { PathElementPosition = GetPathPosition(t.position) });
            }

            platform.Initialization();
            IsSpawned = true;
        }

        public override void Despawn()
        {
            if(IsSpawned)
            {
                NetworkServer.Destroy(platformInstance);
                IsSpawned = false;
            }
        }

        private Vector3 GetPathPosition(Vector3 position)
        {
            // Example: with this object at (10, 5, 0), a path point at (14, 5, 2) gives (4, 0, 0).
            // z is dropped so the path stays in the plane.
            Vector3 vector3 = position - transform.position;
            vector3.z = 0f;
            return vector3;
        }
    }
}
