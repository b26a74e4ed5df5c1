/*
 * Exposes, through a static Instance set in Start, the CinemachineConfiner component found on the
 * same GameObject so other code can reach it.
 */
using Cinemachine;
using com.ootii.Messages;
using Dravirel.Rooms;
using UnityEngine;

namespace Dravirel.Managers
{
    public class ConfinerManager : MonoBehaviour
    {
        public static ConfinerManager Instance;
        public CinemachineConfiner _confiner;
        
        public void Start()
        {
            _confiner = GetComponent<CinemachineConfiner>();
            Instance = this;
        }

       

        

        public void OnPlayerTravel(IMessage message)
        {
        }
    }
}
