/*
 * Each frame, moves the player marker under the playerContainer of the map whose mapId matches
 * Passport's current location.
 */
using System.Collections.Generic;
using System.Linq;
using Dravirel.Rooms;
using Dravirel.UI.Visualizers;
using UnityEngine;
using Visualizer_Map = Dravirel.UI.Visualizers.Visualizer_Map;

namespace Dravirel.UI.Controllers
{
    public class UIController_Map : MonoBehaviour
    {
        #region Properties
        public List<Visualizer_Map> maps = new List<Visualizer_Map>();

        public GameObject player;
        #endregion
        #region Loops
        private void Update()
        {
            if (Passport.Instance == null) return;
            // With no matching map the parent becomes null, so the marker moves to the scene root
            // until a match returns.
            player.transform.SetParent(maps.FirstOrDefault(m => m.mapId.Equals(Passport.Instance.whereIam))?.playerContainer.transform);
        }
        #endregion
    }
}
