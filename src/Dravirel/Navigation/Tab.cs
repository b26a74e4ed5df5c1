using System;
using UnityEngine;

namespace Dravirel.Navigation
{
    /// <summary>
    /// One tab of the game menus: its root object, what gets selected when it opens, its place
    /// in the left/right cycle (-1 for none) and its name.
    /// </summary>
    [Serializable]
    public struct Tab
    {
        public GameObject obj;
        public GameObject firstSelected;
        public int tabID;
        public string type;
    }
}
