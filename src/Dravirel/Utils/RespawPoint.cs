/*
 * Registers its own transform as the shared respawn point in AccessUtility in both Awake and
 * Start; with several instances, the last one to run wins.
 */
using UnityEngine;
using Dravirel.Singletons;
namespace Dravirel.Utils
{
    public class RespawPoint : MonoBehaviour
    {
        //Class created to set the correct respawnPoint for the player.

        private void Awake()
        {
            AccessUtility.respawnPoint = transform;
        }

        void Start()
        {
            AccessUtility.respawnPoint = transform;
        }
    }
}
