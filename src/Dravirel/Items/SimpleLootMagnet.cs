/*
 * Drives a dropped pickup. Init starts a timer, and when it ends the pickup becomes collectable.
 * The first player whose trigger then overlaps it is credited at once. If a MonetaryLoot component
 * is present, the player gets money through Wallet and the inventory; otherwise the item goes into
 * the inventory. The pickup then moves toward that player each physics step. It is destroyed on
 * reaching within 0.12 units or after timeToDestroy seconds, whichever comes first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dravirel.Network;
using Dravirel.Inventory;
using Mirror;
using Dravirel.Economy;

namespace Dravirel.Items
{
    using Time = UnityEngine.Time;
    public class SimpleLootMagnet : MonoBehaviour
    {
        [Header("Magnet")]
        public float timeToCollect = 2f;
        public float timeToDestroy = 1.5f;
        public bool collectable;
        public ItemCollection item;

        [Header("Status")]
        public bool getting;
        public Transform target;
        public Vector3 startPosition;
        private Rigidbody2D _rb2d;
        public float speed;
        [SerializeField] Collider2D _trigger2D;
        public string targetId;

        InventoryManipulator inventoryManipulator;

        void Awake() {
            // Needs an object tagged Inventory with an InventoryManipulator in the scene when the
            // pickup wakes.
            inventoryManipulator = GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryManipulator>();
        }

        void Start() {
            _rb2d = GetComponent<Rigidbody2D>();
        }

        void FixedUpdate() {
            Magnet();
        }

        public void OnTriggerStay2D(Collider2D other) {
            // The colliding object must carry PlayerIdentity, and also Wallet for money drops.
            if (other.CompareTag("Player") && collectable && !getting) {
                targetId = other.GetComponent<PlayerIdentity>().id;
                // Disabling the trigger and setting getting keep the pickup from crediting twice.
                // Setting gravity to zero stops the body falling while Magnet moves it.
                _trigger2D.enabled = false;
                getting = true;
                target = other.transform;
                startPosition = transform.position;
                _rb2d.gravityScale = 0f;

                MonetaryLoot loot = GetComponent<MonetaryLoot>();

                if (loot != null) {
                    other.GetComponent<Wallet>().AddMoney(loot.value);
                    inventoryManipulator.AddMoney(item);
                }
                else {
                    inventoryManipulator.AddItem(item.item, 1);
                }

                StartCoroutine(DestroyLoot());
            }
        }

        /// <summary>
        /// Until this runs, collectable stays false unless it is set directly, and the pickup
        /// cannot be taken.
        /// </summary>
        public void Init() {
            StartCoroutine("StartMagnetRoutine");
        }

        public void Magnet() {
            if (getting && target != null) {
                // Each step moves a fixed fraction of the remaining distance. In FixedUpdate,
                // deltaTime is the fixed step, so speed 10 with a 0.02 step covers 20% per step.
                transform.position = Vector3.Lerp(transform.position, target.position, speed * Time.deltaTime);
                if (Vector3.Distance(target.position, transform.position) <= 0.12f) {
                    Destroy(gameObject);
                } 
            }
        }

        public IEnumerator StartMagnetRoutine() {
            // A real-time wait ignores Time.timeScale, so the delay elapses even while the game is
            // paused.
            yield return new WaitForSecondsRealtime(timeToCollect);
            collectable = true;
        }

        public IEnumerator DestroyLoot() {
            yield return new WaitForSecondsRealtime(timeToDestroy);
            Destroy(gameObject);
        }
    }
}
