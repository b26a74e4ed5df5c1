using UnityEngine;

namespace Dravirel.UI.Controllers
{
    /// <summary>
    /// One entry of the inventory's list of players to drop an item to. The inventory fills id
    /// and nick from the players in the scene; a drop goes to the visible entry that is Selected.
    /// </summary>
    public class DropPlayer : MonoBehaviour
    {
        public string id;
        public string nick;

        public bool Selected { get; set; }
    }
}
