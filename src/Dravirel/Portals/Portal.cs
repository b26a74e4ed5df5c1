/*
 * Trigger on a portal: when a "Player"-tagged collider carrying a Passport enters and this peer
 * has authority over that Passport, it asks the Passport to travel to destinationId with "none" as
 * the second argument.
 */
using Dravirel.Rooms;
using UnityEngine;

namespace Dravirel.Portals
{
    public class Portal : MonoBehaviour
    {
        public string destinationId;

        private void OnTriggerEnter2D(Collider2D other) 
        {
            if(other.CompareTag("Player"))
            {
                Passport passport = other.GetComponent<Passport>();
                if(passport != null)
                {
                    if(passport.hasAuthority)
                        passport.RequestTravel(destinationId, "none");
                }
            }
        }
    }
}
