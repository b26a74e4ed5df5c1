/*
 * A serializable Menu variant that also carries an inputAction string, empty by default.
 */
using UnityEngine;

namespace Dravirel.UI.Navigation
{
    [System.Serializable]
    public class GameMenu : Menu
    {
        public string inputAction = "";

        public GameMenu() {}
    }
}
