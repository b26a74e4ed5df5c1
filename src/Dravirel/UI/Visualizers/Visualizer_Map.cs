/*
 * Holds the event and player container objects for one map along with its id string, with no
 * behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Dravirel.UI.Visualizers{
    public class Visualizer_Map : MonoBehaviour {
        public GameObject eventContainer;
        public GameObject playerContainer;

        public string mapId;
    }
}
