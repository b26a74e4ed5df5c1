/*
 * A networked pickup for a dropped item or for money. After a short real-time delay it becomes
 * collectable. On the server, the first overlapping Player claims it and receives the item or
 * money through a target RPC on its own client; the pickup is then pulled toward that player,
 * hidden and destroyed. Separately, every peer starts an expiry flash once the synced drop time
 * plus timeToExpire has passed, and the server destroys the object later.
 */
using System.Collections;
using Mirror;
using Dravirel.Economy;
using UnityEngine;
using Dravirel.Item.Scriptable;
using Dravirel.Singletons;

namespace Dravirel.Items
{
    using Time = UnityEngine.Time;
    public class LootMagnet : NetworkBehaviour
    {
        public bool collectable;
        [Header("Magnet")]
        public float timeToCollect = 2f;
        public float timeToDestroy = 1.5f;
        
        [Header("Status")]
        public bool getting;
        public Transform target;
        public Vector3 startPosition;
        private Rigidbody2D _rb2d;

        public float speed;

        [SerializeField] private Collider2D _trigger2D;

        public string targetId;

        [SerializeField] private Project.Framework.Items.ItemEntity _itemEntity;
        NetworkIdentity owner;

        [SerializeField] private SpriteRenderer _spriteRenderer;
    
        [Header("Drop")]
        public float timeToCollectAfterDrop = 5f;

        [SyncVar] private float timeDropped;

        [Header("Expire")] [SyncVar] 
        public float timeToExpire = 15f;

        public Dravirel.Combat.Flash expireFlash;

        public bool startExpire = false;
        
        private void Start()
        {
            _rb2d = GetComponent<Rigidbody2D>();
            StartCoroutine(StartMagnetRoutine());
            timeDropped = Time.time;
        }

        private void FixedUpdate()
        {
            if (isServer)
            {
                Magnet();
            }

            // This runs once per object. For example, an item dropped at 3 s with timeToExpire 15
            // starts expiring after 18 s, and DestroyItem follows 15 / 1.5 = 10 seconds later.
            if (timeDropped + timeToExpire < Time.time && !startExpire)
            {
                // Any exception from the flash is swallowed, so the expiry state and the scheduled
                // destruction still happen.
                try
                {
                    expireFlash.GetDefaultMaterial();
                    expireFlash.StartFlasher();
                }
                catch (System.Exception)
                {
                }
                
                startExpire = true;
                Invoke("DestroyItem", (timeToExpire/1.5f));
            }
        }

        void DestroyItem()
        {
            // Invoke fires on every peer, but only the server may destroy a networked object.
            if (isServer)
            {
                NetworkServer.Destroy(this.gameObject);
            }
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            // Only the server decides a claim, so its single getting flag is what stops a second
            // collector.
            if (!isServer)
            {
                return;
            }
            

            if (collectable && other.CompareTag("Player") && !getting)
            {
                owner = other.GetComponent<NetworkIdentity>();
                // Disabling the trigger stops further claims. Zeroing gravity lets Magnet's Lerp
                // pull the object without gravity fighting it.
                _trigger2D.enabled = false;
                getting = true;
                target = other.transform;
                startPosition = transform.position;
                _rb2d.gravityScale = 0;

                var monetaryLoot = GetComponent<MonetaryLoot>();
                if (monetaryLoot != null)
                {
                    // A MonetaryLoot component marks money; otherwise the item's id and power are
                    // sent. Either one goes only to the claiming player's connection.
                    TargetReceiveMoney(owner.connectionToClient, monetaryLoot.value);
                }
                else
                {
                    TargetReceiveItem(owner.connectionToClient, _itemEntity.id, _itemEntity.power);
                }
                
                // Clients hide the pickup through the RPC, while the server starts its own
                // hide-and-destroy timer here.
                RpcHideLoot();
                StartCoroutine(DestroyLoot());
            }
        }

        public void Init()
        {
            // Starts the collect-delay routine again, by name.
            StartCoroutine("StartMagnetRoutine");
        }

        [TargetRpc]
        public void TargetReceiveItem(NetworkConnection target, string itemId, int power)
        {
            // This runs on the claiming client. An id with no matching item data gives no item.
            var itemData = Item.GlobalItemManager.Get(itemId);
            if (itemData != null)
            {
                var itemEntity = new Item.ItemEntity(itemData);
                itemEntity.power = power;
                itemEntity.CalculatePower();
                PlayerManager.inventory.Add(itemEntity, 1);
            }
          
        }

        [TargetRpc]
        public void TargetReceiveMoney(NetworkConnection target, int amount)
        {
            PlayerManager.wallet.AddMoney(amount);
        }

        [ClientRpc]
        public void RpcHideLoot()
        {
            // A host already started DestroyLoot in OnTriggerStay2D, so it returns here to avoid a
            // second timer.
            if (isServer)
            {
                return;
            }

            StartCoroutine(DestroyLoot());
        }
        public void Magnet()
        {
            if (getting && target != null)
            {
                // Each step moves a fraction speed × deltaTime of the remaining gap, so the pull
                // eases in. For example, speed 5 with a 0.02 s step closes 10% of the gap per
                // step.
                transform.position = Vector3.Lerp(transform.position, target.position, speed * Time.deltaTime);
                var distance = Vector3.Distance(target.position, transform.position);
                // Within 0.12 units the sprite is hidden and destruction is scheduled 10 seconds
                // later.
                if (distance <= 0.12f)
                {
                    _spriteRenderer.enabled = false;
                    Invoke("DestroyAfter", 10f);
                }
            }
        }

        public IEnumerator StartMagnetRoutine()
        {
            yield return new WaitForSecondsRealtime(timeToCollect);
            collectable = true;
        }

        public IEnumerator DestroyLoot()
        {
            yield return new WaitForSecondsRealtime(timeToDestroy);
            _spriteRenderer.enabled = false;
            Invoke("DestroyAfter", 10f);
        }

        public void DestroyAfter()
        {
            NetworkServer.Destroy(this.gameObject);
        }
    }
}
