/*
 * Brings Photon clients' clocks in line with the master client. A client calls
 * AskMasterForSycnTime, and the master sends its TimeCounter's current hour and minute to every
 * other player. Each receiver writes that time into TimeInFloat, currentHour and startHour.
 * SyncTimeOverHour pushes a given time the same way, from the master only.
 */
using Mirror;
using Photon.Pun;
using UnityEngine;

namespace Dravirel.Time
{
    public class TimeSync : MonoBehaviourPunCallbacks
    {
        TimeCounter timeCounter;
        PhotonView photonView;
        
        public void Start()
        {
            // photonView is set here, so the sending methods need Start to have run first.
            photonView = PhotonView.Get(this);
        }
        public void AskMasterForSycnTime()
        {
            photonView.RPC("AskMasterForSycnTimeRPC", RpcTarget.MasterClient);
        }
        [PunRPC]
        void AskMasterForSycnTimeRPC()
        {
            if (PhotonNetwork.IsMasterClient)
            {
                timeCounter = GetComponent<TimeCounter>();
                // Sent to Others, so players already in the room are reset as well, not just the
                // newcomer.
                photonView.RPC("SyncTimeRPC", RpcTarget.Others, timeCounter.currentHour.Hours, timeCounter.currentHour.Minutes);
                Debug.Log("UM PLAYER ENTROU NA SALA!");
                
            }
        }
        [PunRPC]
        public void SyncTimeRPC(int hour, int minutes)
        {
                timeCounter = GetComponent<TimeCounter>();
                // The clock runs on TimeInFloat, from which currentHour is recomputed every frame.
                timeCounter.TimeInFloat = hour + minutes / 60f;
                timeCounter.currentHour.Hours = hour;
                timeCounter.currentHour.Minutes = minutes;
                timeCounter.startHour.Hours = hour;
                timeCounter.startHour.Minutes = minutes;

            Debug.Log("TIME SYNCED: " + hour + ":" + minutes);
        }

        public void SyncTimeOverHour(int hour, int minutes)
        {
            if (PhotonNetwork.IsMasterClient)
                photonView.RPC("SyncTimeOverHourRPC", RpcTarget.Others, hour, minutes);
        }
        [PunRPC]
        void SyncTimeOverHourRPC(int hour, int minutes)
        {
            timeCounter = GetComponent<TimeCounter>();
            // Same conversion as SyncTimeRPC: 14:30 becomes 14 + 30/60 = 14.5, and seconds are
            // dropped.
            timeCounter.TimeInFloat = hour + minutes / 60f;
            timeCounter.currentHour.Hours = hour;
            timeCounter.currentHour.Minutes = minutes;
            timeCounter.startHour.Hours = hour;
            timeCounter.startHour.Minutes = minutes;
        }
    }
}
