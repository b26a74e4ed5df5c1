/*
 * Holds a string id shared over Photon. GenerateId creates a new GUID only on the client that owns
 * the view. OnPhotonSerializeView sends the id while writing and replaces it with the received
 * value while reading, so remote copies follow the owner.
 */
using UnityEngine;
using Mirror;
using Photon.Pun;

namespace Dravirel.Network
{
    public class PlayerIdentity : MonoBehaviour, IPunObservable
    {

        public string id;
        PhotonView _photonView;


        void Awake() {
          // Fetched in Awake so that GenerateId calls made from other components' Start already
          // find the view.
          _photonView = PhotonView.Get(this);  
        }

        public void GenerateId()
        {
            if(_photonView.IsMine){
                id = System.Guid.NewGuid().ToString();
                Debug.LogWarning(id);
             }   
        }

        

        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.IsWriting) {
                stream.SendNext(id);
            } else {
                // Overwrites the local id with the owner's value, so an id generated here on a
                // non-owner would be replaced.
                id = (string)stream.ReceiveNext();
            }
        }
    }
}
