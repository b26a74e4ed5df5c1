/*
 * When a "PlayerDeath" message arrives, it heals the player, clears statuses, cold, slow, stun and
 * relics, and then requests travel to "city", or to "tutorial" when MONPlayerLoad reports the
 * tutorial as not completed. One second later, Restore repeats the heal and the status clearing
 * after the travel request.
 */
using com.ootii.Messages;
using Dravirel.MONNetwork;
using Dravirel.Relics;
using Dravirel.RPG;
using Dravirel.Rooms;
using UnityEngine;

namespace Dravirel.Misc
{
    public class HeroRespawner : MonoBehaviour
    {

        private void Start()
        {
            MessageDispatcher.AddListener("PlayerDeath", Respawn);
        }

        private void OnDestroy()
        {
            MessageDispatcher.RemoveListener("PlayerDeath", Respawn);
        }

        public void Respawn(IMessage message)
        {
            Health.Instance.Add(10000000000000000f); // Replenish fully
            PlayerDHMOT.Instance.RemoveAllStatuses(); // Remove all status
            Swift.Instance.RemoveCold();
            Swift.Instance.RemoveSlow();
            Swift.Instance.RemoveStun();

            Relics.Relics.Instance.RemoveRelics();

            // When MONPlayerLoad has no instance, the destination defaults to the city.
            if(MONPlayerLoad.Instance != null)
            {
                if(MONPlayerLoad.Instance.tutorialCompleted)
                    Passport.Instance.RequestTravel("city", "none");
                else
                    Passport.Instance.RequestTravel("tutorial", "none");
            }else
            {
                Passport.Instance.RequestTravel("city", "none");
            }

            // Runs the same cleanup again 1 s after the travel request, through Invoke on this
            // component.
            Invoke("Restore", 1f);
        }

        public void Restore()
        {
            Health.Instance.Add(10000000000000000f); // Replenish fully
            PlayerDHMOT.Instance.RemoveAllStatuses(); // Remove all status
            Swift.Instance.RemoveCold();
            Swift.Instance.RemoveSlow();
            Swift.Instance.RemoveStun();
        }

        void Update()
        {
        }
    }
}
