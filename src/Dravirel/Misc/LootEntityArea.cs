/*
 * Wraps a trigger Collider2D that can be switched on and off. It raises OnPlayerTouchLoot with the
 * player object when a "Player"-tagged collider enters and its NoyahID id equals the local
 * NoyahID.Instance id, so only the local player's touch fires the event.
 */
using Dravirel.Network;
using Dravirel.NPC;
using Dravirel.World.Entities;
using UnityEngine;

namespace Dravirel.Misc {
    public class LootEntityArea : MonoBehaviour {
        public delegate void LootEntityAreaEventHandler(GameObject player);
        public event LootEntityAreaEventHandler OnPlayerTouchLoot;

        Collider2D _area;

        private void Start() {
            GetArea();
        }

        /// <summary>
        /// The collider is fetched lazily, so ActivateArea and DeactivateArea work even if they are
        /// called before Start.
        /// </summary>
        public void GetArea() {
            if (_area == null) {
                _area = GetComponent<Collider2D>();
            }
        }

        public void ActivateArea() {
            GetArea();
            _area.enabled = true;
        }

        public void DeactivateArea() {
            GetArea();
            _area.enabled = false;
        }

        private void OnTriggerEnter2D(Collider2D other) {
            if (other.CompareTag("Player")) {
                var no = other.gameObject.GetComponent<Dravirel.MONNetwork.Core.NoyahID>();
                // Entering objects tagged Player need a NoyahID component for this comparison.
                if (Dravirel.MONNetwork.Core.NoyahID.Instance.id == no.id) {
                    OnPlayerTouchLoot?.Invoke(other.gameObject);
                }
            }
        }
    }
}
