/*
 * A rift marker placed under a room object. Every 15 s it checks whether its parent room's id
 * matches CorruptionManager.currentRift and whether it is night; if both hold, it takes the
 * current corruption level and becomes visible. Each frame, visibility turns the trigger collider
 * and particles on or off. Corruption reads roomName from this trigger to pick the travel
 * destination.
 */
using Dravirel.Helpers;
using Dravirel.Rooms;
using Dravirel.Time;
using UnityEngine;

namespace Dravirel.Corruption
{
    public class Rift : MonoBehaviour
    {
        public string roomId;
        public int riftLevel;
        public bool isVisible;
        public ParticleSystem particles;
        public Collider2D area;

        /// <summary>
        /// Levels 1 to 5 map to "co1" through "co5"; any other level, 0 included, falls back to
        /// "co1".
        /// </summary>
        public string roomName
        {
            get
            {
                switch (this.riftLevel)
                {
                    case 1:
                        return "co1";
                    case 2:
                        return "co2";
                    case 3:
                        return "co3";
                    case 4:
                        return "co4";
                    case 5:
                        return "co5";
                    default:
                        return "co1";
                }
            }
        }

        /// <summary>
        /// The first check waits one second, then repeats every 15 s, so visibility can lag the
        /// manager by up to 15 s.
        /// </summary>
        private void Start()
        {
            InvokeRepeating("CheckIfIsVisible", 1f, 15f);
        }

        void CheckIfIsVisible()
        {
            // The parent must carry RoomData; the id is reread on every check.
            roomId = this.transform.parent.GetComponent<RoomData>().id;

            // Without a manager, the previous visibility is kept.
            if (CorruptionManager.Instance == null)
            {
                return;
            }

            if (CorruptionManager.Instance.currentRift == this.roomId)
            {
                riftLevel = CorruptionManager.Instance.CurrentLevel;
                isVisible = true;
            }
            else
            {
                isVisible = false;
            }

            // Daytime overrides the match, so rifts show only at night.
            if (TimeCounter.Instance.IsDay)
            {
                isVisible = false;
            }
        }

        void Update()
        {
            // A disabled collider raises no trigger events, so a hidden rift cannot be entered.
            area.enabled = isVisible;

            if (isVisible)
            {
                particles.Play();
            }
            else
            {
                particles.Stop();
            }
        }
    }
}
