/*
 * Refreshes five rank labels every frame, each showing "Rank " followed by one dungeon key value
 * from the RoomClusterManager singleton, which must exist before the first Update.
 */
using Dravirel.Rooms.Dungeons;
using TMPro;
using UnityEngine;

namespace Dravirel.UI.Controllers
{
    public class UIController_Bosses : MonoBehaviour
    {
        #region Properties

        public TextMeshProUGUI forestRank;
        public TextMeshProUGUI iceRank;
        public TextMeshProUGUI oceanRank;
        public TextMeshProUGUI hellRank;
        public TextMeshProUGUI veromusRank;
        #endregion
        #region Loops

        private void Update()
        {
            // Concatenation turns the key into text through ToString, rewriting every label each
            // frame.
            forestRank.text = "Rank " + RoomClusterManager.Instance.jungleDungeonKey;
            iceRank.text = "Rank " + RoomClusterManager.Instance.iceDungeonKey;
            oceanRank.text = "Rank " + RoomClusterManager.Instance.oceanDungeonKey;
            hellRank.text = "Rank " + RoomClusterManager.Instance.hellDungeonKey;
            veromusRank.text = "Rank " + RoomClusterManager.Instance.veromusDungeonKey;
        }
        #endregion
    }
}
