/*
 * Holds global volume settings, each limited to 0–1 in the Inspector, and exposes them through the
 * static Main set in Awake. It also listens for PlayerTraveling messages, casting their data to
 * TravelData and looking up the destination room by id.
 */
using DG.Tweening;
using MoreMountains.CorgiEngine;
using com.ootii.Messages;
using Dravirel.MONGeneral;
using Dravirel.Rooms;
using UnityEngine;

namespace Dravirel.Managers
{
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager Main;

        [Range(0,1)]
        public float footstepVolume = 0.3f;
        [Range(0, 1)]
        public float musicVolume = 0.8f;
        [Range(0, 1)]
        public float backgroundAudioVolume = 0.8f;
        [Range(0, 1)]
        public float sfxVolume = 0.5f;
        
        public void Awake()
        {
            Main = this;
            
            // The listener is added here and removed in OnDestroy, so the dispatcher keeps no
            // handler for a destroyed manager.
            MessageDispatcher.AddListener("PlayerTraveling",OnPlayerTravel);
        }

        private void OnDestroy()
        {
            MessageDispatcher.RemoveListener("PlayerTraveling", OnPlayerTravel);
        }
        
        public void OnPlayerTravel(IMessage message)
        {
            TravelData travelData = (TravelData)message.Data;
            var roomFound = MON.roomManager.FindRoomById(travelData.where);
            
            if (roomFound != null)
            {
                
            }
        }
    }
}
