/*
 * Keeps named balloon objects floating above the local player and switches them in response to the
 * "ShowBallon" and "HideBallon" messages. Showing one balloon first hides all of them, so one is
 * active afterwards at most. Hiding accepts an id, "None", or no data. LateUpdate eases the
 * manager toward a point offset from Health.Instance and re-enables every balloon whose isActive
 * flag is set, so that flag, not the GameObject state, is what keeps a balloon visible. Messages
 * are ignored unless Health.Instance has authority.
 */
using com.ootii.Messages;
using Dravirel.RPG;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dravirel.Misc
{
    [System.Serializable]
    public class Ballon {
        public string name;
        public GameObject ballon;
        public bool isActive;
    }

    public class GatheringBallonsManager : MonoBehaviour
    {
        public static GatheringBallonsManager Instance;

        public List<Ballon> ballons = new List<Ballon>();

        private void Start()
        {
            // Static reference that the most recent Start overwrites.
            Instance = this;

            DeactivateAll();

            MessageDispatcher.AddListener("ShowBallon", OnShowBallon);
            MessageDispatcher.AddListener("HideBallon", OnHideBallon);
        }

        private void OnDestroy()
        {
            MessageDispatcher.RemoveListener("ShowBallon", OnShowBallon);
            MessageDispatcher.RemoveListener("HideBallon", OnHideBallon);
        }

        private void LateUpdate() {
            if(Health.Instance != null)
            {
                // A lerp factor of 0.9 closes 90% of the remaining gap each frame: a 1-unit gap
                // becomes 0.1 after one frame. The target sits 0.25 left of and 0.7 above the
                // player.
                transform.position = Vector3.Lerp(transform.position, new Vector3(Health.Instance.transform.position.x - 0.25f, Health.Instance.transform.position.y + 0.7f, Health.Instance.transform.position.z), 0.9f);
            }

            for(int i = 0; i < ballons.Count; i++)
            {
                var ballon = ballons[i];
                // Flagged balloons are forced on. Unflagged ones are not forced off here.
                if(ballon != null && ballon.isActive)
                {
                    ballon.ballon.SetActive(true);
                }
            }

        }

        void OnShowBallon(IMessage message) {
            // Only the instance whose Health has authority reacts, so other players' messages do
            // not change this display.
            if (!Health.Instance.hasAuthority) {
                return;
            }
            // The message data must be a string, and it is matched exactly against Ballon.name.
            string message_id = (string)message.Data;

            DeactivateAll();

            // If no name matches, every balloon stays hidden after the DeactivateAll above.
            Ballon currentBallon = ballons.FirstOrDefault(d => {
                return d.name.Equals(message_id);
            });
            if (currentBallon != null){
                currentBallon.isActive = true;
                currentBallon.ballon.SetActive(true);
            }
        }
        
        void OnHideBallon(IMessage message) {
            if (!Health.Instance.hasAuthority) {
                return;
            }
            string message_id = null;

            // Missing data, like the id "None", hides every balloon.
            if(message.Data != null) { 
                message_id = (string)message.Data;
            }

            if (message_id != null) {
                if (message_id == "None") {
                    DeactivateAll();
                    return;
                }
                DeactivateById(message_id);
            } else {
                DeactivateAll();
            }
        }

        void DeactivateAll() {
            foreach(Ballon b in ballons) {
                b.isActive = false;
                b.ballon.SetActive(false);
            }
        }

        /// <summary>
        /// Hides only the balloons named Wood, Mine and Herb and leaves the others as they are.
        /// </summary>
        public void DisableGatherBallons() {
            DeactivateById("Wood");
            DeactivateById("Mine");
            DeactivateById("Herb");
        }

        void DeactivateById(string id) {
            var ballon = ballons.FirstOrDefault(b => b.name.Equals(id));
            if(ballon != null) {
                ballon.isActive = false;
                ballon.ballon.SetActive(false);
            }
        }
    }
}
