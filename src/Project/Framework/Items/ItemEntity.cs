/*
 * Drives a pooled loot pickup in the world. LoadItem binds an ItemInstance, pushes the body in a
 * random direction, starts a lifetime timer and turns on the pickup area after half a second. When
 * that area reports a player, Update pulls the entity toward them and, once close, adds the item
 * to the player's inventory. If the inventory is full, the entity goes back to the pool and a
 * fresh one is spawned at the player with the same instance. An expired timer also returns the
 * entity to the pool.
 */
using System;
using Mirror;
using Dravirel.Inventory;
using Dravirel.Items;
using Dravirel.Misc;
using Dravirel.RPG;
using Dravirel.UI.RPG;
using UnityEngine;
using Lean.Pool;
using Dravirel.Helpers;
using Dravirel.Loot;
using Dravirel.Singletons;
using DG.Tweening;
using SensorToolkit;

namespace Project.Framework.Items {
    using Range = Dravirel.Scriptable.MinMaxRange;
    public class ItemEntity : MonoBehaviour {

        public string id;
        public int power;

        public ItemInstance entity;
        [SerializeField] private SpriteRenderer _spriteRenderer;
        [SerializeField] private Collider2D _collider;
        [SerializeField] private Rigidbody2D _rb2d;
        [SerializeField] private LootMagnet _lootMagnet;
        /// <summary>
        /// Created only in LoadItem, so Update relies on LoadItem having run.
        /// </summary>
        private PXTimer _timer;

        public bool isSpawned = false;
        private LootEntityArea _area;

        private RangeSensor2D _groundSensor;
        /// <summary>
        /// Makes the ground-contact tween start only once per load.
        /// </summary>
        private bool groundMoving = false;

        [Header("Loot impulse")]
        public Range X;
        public Range Y;
        public bool getting;
        public Transform target;

        /// <summary>
        /// Lerp factor per second used by Follow.
        /// </summary>
        private float speed = 40;
        
        private Dravirel.Item.Rarity rarity;
        private Tween tween;

        private void ListenToLootArea() {
            // Subscribing only while _area is null stops a pooled entity that is loaded many times
            // from adding Magnet more than once; the first child must carry a LootEntityArea.
            if (_area == null) {
                _area = transform.GetChild(0).GetComponent<LootEntityArea>();
                _area.OnPlayerTouchLoot += Magnet;
            }
        }

        private void Start() {
            _groundSensor = GetComponent<RangeSensor2D>();
            _rb2d.isKinematic = false;
            _rb2d.gravityScale = 1.8f;
        }

        public void Update() {
            // On the first ground detection, the entity tweens to Stats.Instance's position over
            // one second; Follow kills this tween once a player has attracted it.
            if (!groundMoving && _groundSensor.DetectedObjects.Count > 0) {
                groundMoving = true;
                tween = transform.DOMove(Stats.Instance.transform.position, 1);
            }


            if(isSpawned) {
                Follow();
            }


            // Once the timer started in LoadItem stops waiting, the entity resets its flags and
            // goes back to the pool.
            if (!_timer.Waiting && isSpawned) {
                Despawn();
                LeanPool.Despawn(gameObject, 0);
            }
        }

        public ItemEntity LoadItem(ItemInstance instance) {
            getting = false;
            ListenToLootArea();
            // The area stays off until the delayed ActivateArea call, so the pickup cannot be
            // collected while it is still flying out.
            _area.DeactivateArea();
            _timer = new PXTimer();
            
            id = instance.item.ID;
            entity = instance;
            isSpawned = true;
            
            LoadStyle();
            ApplyForce();
            _timer.ClearTimer();
            _timer.StartTimer(120);
            Invoke("ActivateArea", 0.5f);
            // Cleared so that a reused entity can start its ground tween again.
            groundMoving = false;
            return this;
        }

        public void EnableRigdbody() {
        }

        public void DisableRigdbody() {
        }

        public void ActivateArea() {
            _area.ActivateArea();
        }

        public void LoadStyle() {
            _spriteRenderer.sprite = entity.item.sprite;
        }

        public void ApplyForce() {
            // Random impulse inside the X and Y ranges, applied as force on the body that Start
            // made dynamic with gravity scale 1.8.
            _rb2d.AddForce(
                new Vector2(
                    UnityEngine.Random.Range(X.min, X.max),
                    UnityEngine.Random.Range(Y.min, Y.max)
                )
            );
        }

        public void Despawn() {
            groundMoving = false;
            getting = false;
            isSpawned = false;
        }

        private void Magnet(GameObject player) {
            getting = true;
            target = player.transform;
        }

        private void Follow() {
            if(getting && target != null) {
                if (tween != null && tween.IsActive())
                    tween.Kill(false);

                // With speed 40 at 60 frames per second, the factor is about 0.67, so each frame
                // closes two thirds of the gap; at low frame rates the factor passes 1 and Lerp
                // snaps onto the target.
                transform.position = Vector3.Lerp(transform.position, target.position, speed * Time.deltaTime);

                // The item is handed over once it is within 0.3 units.
                if(Vector3.Distance(target.position, transform.position) <= 0.3f) {
                    DestroyLoot();
                }
            }
        }

        private void DestroyLoot() {
            // A full inventory does not lose the item: RespawnLoot spawns the same instance again
            // at Health.Instance's position.
            if(!PlayerInventory.Instance.IsFull(entity.item)) {
                PlayerInventory.Instance.AddItemByItemInstance(entity);
                LeanPool.Despawn(gameObject, 0);
                Despawn();
            } else {
                LeanPool.Despawn(gameObject, 0);
                Despawn();
                RespawnLoot();
            }

        }

        private void RespawnLoot() {
            LeanPool.Spawn(CombatUIConfig.Instance.ItemEntity, Health.Instance.transform.position, Quaternion.identity).GetComponent<ItemEntity>().LoadItem(entity);
        }
    }
}
