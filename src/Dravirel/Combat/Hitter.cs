/*
 * Detects objects on the layers in whatIsEnemy and reports each one through onHit, with itself as
 * the attacker. A plain hitter reports on trigger contact: once on entering, or repeatedly while
 * staying when continuos is set. A smart hitter instead scans a circle or box around itself in
 * Update and reports the colliders it finds over several frames. turnOff blocks every path, and a
 * hitter tied to a parent Damageable shuts down once that parent's health is gone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.Combat
{
    using Time = UnityEngine.Time;
    public class Hitter : MonoBehaviour
    {
        [System.Serializable]
        public class HitEvent : UnityEvent<GameObject>
        { }

        public delegate void Hit(GameObject target, GameObject attacker);

        public event Hit onHit;

        public bool continuos;
        public LayerMask whatIsEnemy;
        public bool turnOff;
        public bool searchForDamageableOnParent;
        /// <summary>
        /// Time of the last accepted tick, shared by the trigger path and the smart path.
        /// </summary>
        private float lastDot;

        [Header("DOT")]
        public bool isDot = true;

        public float dotRate = 0.1f;
        public float size = 10f;

        private Collider2D[] targetArray = new Collider2D[20];

        [Header("Smart")]
        public bool smartHitter;
        public bool isBox;

        private Damageable parentDamageable;
        private Collider2D col;
        private float spawnTime;

        private void Start()
        {
            if (searchForDamageableOnParent)
            {
                GameObject go = transform.parent.gameObject;
                parentDamageable = go.GetComponent<Damageable>();
            }

            col = GetComponent<Collider2D>();
            spawnTime = Time.time;
        }

        /// <summary>
        /// For the first two seconds after spawn the parent's health is not checked; after that, a
        /// parent at zero health or less disables this script and its collider.
        /// </summary>
        private void LateUpdate()
        {
            if (Time.time > spawnTime + 2f)
            {
                if (searchForDamageableOnParent && parentDamageable != null)
                {
                    if (parentDamageable.currentHealthPoints <= 0)
                    {
                        this.enabled = false;
                        col.enabled = false;
                    }
                }
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (smartHitter)
                return;

            if (turnOff)
                return;

            if (continuos == true)
                return;

            // The layer becomes a one-bit mask tested against whatIsEnemy: layer 8 gives 1 << 8 =
            // 256, which passes only if bit 8 is set in the mask.
            if ((1 << other.gameObject.layer & whatIsEnemy) != 0)
            {
                onHit(other.gameObject, this.gameObject);
            }
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            if (smartHitter)
                return;

            if (turnOff)
                return;

            if (continuos == false)
                return;

            if ((1 << other.gameObject.layer & whatIsEnemy) != 0)
            {
                // Ticks are spaced by dotRate; with isDot off, lastDot never moves, so once
                // dotRate has passed every stay callback reports a hit.
                if (Time.time > lastDot + dotRate)
                {
                    if (isDot)
                        lastDot = Time.time;

                    onHit(other.gameObject, this.gameObject);
                }
            }
        }

        private void Update()
        {
            if (turnOff)
                return;

            //Smart hitter.
            if (smartHitter)
            {
                if (Time.time > lastDot + dotRate)
                {
                    if (isDot)
                        lastDot = Time.time;

                    if (isBox)
                    {
                        // Each scan replaces the array with a new one that holds every collider
                        // found.
                        targetArray = Physics2D.OverlapBoxAll
                            (this.transform.position, new Vector2(size, size), 0, whatIsEnemy);
                    }
                    else
                        targetArray = Physics2D.OverlapCircleAll(this.transform.position, size, whatIsEnemy);

                    if (targetArray.Length > 0)
                    {
                        // Each tick starts a new coroutine, so with a short dotRate several can
                        // run at once.
                        StartCoroutine(DotRoutine(targetArray));
                    }
                }
            }
        }

        private IEnumerator DotRoutine(Collider2D[] targets)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                onHit(targets[i].gameObject, this.gameObject);
                //Wait one frame.
                yield return null;
            }
        }
    }
}
