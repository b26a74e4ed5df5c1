/*
 * Announces a spawn point and its lot prefab by sending an AddLot message with itself as data, one
 * second after Start.
 */
using com.ootii.Messages;
using UnityEngine;

namespace Dravirel.City
{
    public class LotSpawner : MonoBehaviour
    {
        public string id;
        public GameObject lot;

        void Start()
        {
            Invoke("SendEvent", 1f);
        }

        private void SendEvent()
        {
            MessageDispatcher.SendMessage(gameObject, "AddLot", this);
        }
    }
}
