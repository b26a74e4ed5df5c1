/*
 * Spawns one networked instance of prefab at this object's position and sets its AppearDisappear
 * InitialOffset, using initialOffset for both x and y. Despawn destroys that instance across the
 * network.
 */
using MoreMountains.CorgiEngine;
using Mirror;
using UnityEngine;

namespace Dravirel.Rooms
{
    public class NetworkAppearingBlock : ISpawnnable
    {
        public GameObject prefab;

        private GameObject platformInstance;

        public float initialOffset;

        public override void Spawn()
        {
            platformInstance = Instantiate(
                prefab,
                transform.position,
                Quaternion.identity
            );

            NetworkServer.Spawn(platformInstance);
            
            // The prefab must carry AppearDisappear, because the result is used without a null
            // check.
            AppearDisappear platform = platformInstance.GetComponent<AppearDisappear>();
            platform.InitialOffset = new Vector2(initialOffset, initialOffset);
        }

        public override void Despawn()
        {
            NetworkServer.Destroy(platformInstance);
        }
    }
}
