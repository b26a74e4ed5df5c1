/*
 * Marks a trigger area as a door to another room, holding the destination and origin ids and the
 * rules Passport reads while the player stays inside it. On entry it can grant immunity with 5 to
 * the locally owned player, and CanTravel reports whether the shared character is not casting.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using Dravirel.RPG;

namespace Dravirel.Rooms
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class Portal : MonoBehaviour
    {
        public string whereItGoes;
        public string from = "none";
        public bool locked;
        public bool needToPressE;
        public bool isCityPortal;
        
        public AudioClip sfx;

        /// <summary>
        /// When set, entering grants immunity only to a collider whose Stats belongs to the local
        /// client.
        /// </summary>
        public bool immunePortal;

        private void OnTriggerEnter2D(Collider2D col)
        {
            if (immunePortal)
            {
                var stats = col.GetComponent<Stats>();

                if (stats != null)
                {
                    if (stats.hasAuthority)
                    {
                        Immunity.Instance.SetImmune(5);    
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when no Character instance exists.
        /// </summary>
        public bool CanTravel()
        {
            bool result = true;

            if (Character.Instance != null)
            {
                result = !Character.Instance.casting;
            }
            
            return result;
        }
    }
}
