/*
 * Ties a parallax group to one room. On each PlayerEndTravel message it compares the destination
 * with roomid, and either attaches the group to the main camera and shows it, or returns it to its
 * room parent at its starting position and hides it. Both paths broadcast ResetParallaxPosition so
 * the layers re-center.
 */
using System;
using UnityEngine;
using com.ootii.Messages;
using Dravirel.Rooms;

namespace Dravirel.Plugins.Parallax {
    using Camera = UnityEngine.Camera;
    public class DravirelParallaxManager : MonoBehaviour{

        public string roomid;
        public GameObject roomRoot;

        private Transform _cameraTranform;
        private Vector3 _startPosition;

        void Awake() {
            _startPosition = transform.position;
            // Awake records the parent as the room root, so the object must start as a child of
            // its room.
            roomRoot = transform.parent.gameObject;
            _cameraTranform = Camera.main.transform;

            MessageDispatcher.AddListener("PlayerEndTravel", OnPlayerTravel);
        }

        void OnDestroy() {
            MessageDispatcher.RemoveListener("PlayerEndTravel", OnPlayerTravel);
        }

        public void OnPlayerTravel(IMessage message) {
            if(((TravelData)message.Data).where.Equals(roomid)) {
                Init();
            }
            else {
                Reset();
            }
        }

        private void Reset() {
            transform.parent = roomRoot.transform;
            transform.position = _startPosition;
            MessageDispatcher.SendMessage(gameObject, "ResetParallaxPosition", null, 0);
            gameObject.SetActive(false);
        }

        private void Init() {
            transform.parent = _cameraTranform;
            // Only X and Y are zeroed, so the layer sits centred on the camera while keeping its
            // depth offset.
            var oldPosition = transform.localPosition;
            oldPosition.x = 0;
            oldPosition.y = 0;
            transform.localPosition = oldPosition;

            MessageDispatcher.SendMessage(gameObject, "ResetParallaxPosition", null, 0);
            gameObject.SetActive(true);
        }
    }
}
