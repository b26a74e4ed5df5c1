/*
 * Event behaviour whose Begin only writes a debug log line and whose End does nothing.
 */
using UnityEngine;

namespace Dravirel.Events {
    public class ChangePhase : MonoBehaviour, IEventBehaviour {
        public void Begin() {
            Debug.Log("INICIOU EVENTO CHANGE PHASE");
        }

        public void End() {
        }
    }
}
