/*
 * Photon RPC bridge that keeps EventManager.currentEvent the same across clients. It sits on the
 * same object as the EventManager.
 */
using Photon.Pun;
using UnityEngine;
using EventTypes = Dravirel.Events.EventType;

namespace Dravirel.Events
{
    public class EventSync : MonoBehaviour
    {
        private PhotonView photonView;
        private EventManager eventManager;
        public void Start()
        {
            photonView = PhotonView.Get(this);
            eventManager = GetComponent<EventManager>();
        }

        /// <summary>
        /// A client asks the master for the state, and the master answers by broadcasting to every
        /// other client, so every non-master client receives the value, not just the one that
        /// asked.
        /// </summary>
        public void RequestToMasterEventState()
        {
            photonView.RPC("SendEventStateRPC", RpcTarget.MasterClient);
        }
        
        [PunRPC]
        private void SendEventStateRPC()
        {
            if (PhotonNetwork.IsMasterClient)
            {
                CallSycnEventStateRPC(eventManager.currentEvent);
            }
        }

        public void CallSycnEventStateRPC(EventTypes currentEvent)
        {
            photonView.RPC("SyncEventStateRPC", RpcTarget.Others, currentEvent);
        }
        
        [PunRPC]
        private void SyncEventStateRPC(EventTypes currentEvent)
        {
           // Overwrites the local value without comparing, so the last RPC received wins.
           eventManager.currentEvent = currentEvent;
        }
    }
}
