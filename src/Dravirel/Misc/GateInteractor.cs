/*
 * Records whether this object overlaps a trigger tagged "Gate" or "Gate2". On every frame that the
 * first Rewired player holds Vertical upward while inside, it calls the unit's InteractWithGate,
 * passing false for Gate and true for Gate2.
 */
using Dravirel.RPG;
using UnityEngine;
using Rewired;

namespace Dravirel.Misc {
    public class GateInteractor : MonoBehaviour {
        public bool inGate;
        public bool inGate2;

        public Unit unit;
        Rewired.Player _player;

        public void Start() {
            _player = ReInput.players.GetPlayer(0);
        }

        private void OnTriggerEnter2D(Collider2D other) {
            if (other.CompareTag("Gate")) {
                inGate = true;
            }

            if (other.CompareTag("Gate2")) {
                inGate2 = true;
            }
        }

        private void OnTriggerExit2D(Collider2D other) {
            if (other.CompareTag("Gate")) {
                inGate = false;
            }

            if (other.CompareTag("Gate2")) {
                inGate2 = false;
            }
        }

        private void Update() {

            // This check runs every frame the axis is held, not once per press, and both calls can
            // fire in the same frame if both triggers overlap.
            if (inGate && _player.GetAxisRaw("Vertical") > 0) {
                unit.InteractWithGate(false);
            }

            if (inGate2 && _player.GetAxisRaw("Vertical") > 0) {
                unit.InteractWithGate(true);
            }
        }
    }
}
