/*
 * Holds the local player's city state as observable values: the lot stood on, whether any lot is
 * occupied, and whether the building UI is open. The methods commit new values to these.
 */
using UnityEngine;
using Nyux;

namespace Dravirel.City
{
    public class CityStore : MonoBehaviour
    {
        public static CityStore Instance;
        public NyuxState<Lot> OnWhichLotIAM;
        public NyuxState<bool> AMIOnALot;
        public NyuxState<bool> IsBuildingUIOpen;
        
        private void Awake()
        {
            Instance = this;
            // Created in Awake, so subscribers must not read them before this object wakes.
            OnWhichLotIAM = new NyuxState<Lot>();
            AMIOnALot = new NyuxState<bool>();
            IsBuildingUIOpen = new NyuxState<bool>();
        }

        public void IAMOnThisLot(Lot lot)
        {
            // A null lot changes nothing; leaving a lot goes through IAMOnNoLot.
            if (lot != null)
            {
                // even if its the same, we should commit (due to case where a player out the door)
                OnWhichLotIAM.Commit(lot);
                AMIOnALot.Commit(true);
            }
        }

        public void IAMOnNoLot()
        {
            OnWhichLotIAM.Commit(null);
            AMIOnALot.Commit(false);
        }

        public void OpenBuildingUI()
        {
            IsBuildingUIOpen.Commit(true);
        }

        public void CloseBuildingUI()
        {
            IsBuildingUIOpen.Commit(false);
        }
    }
}
