/*
 * Makes a sprite blink after it takes damage by swapping in a flash material several times. Start
 * picks the damage source: a player listens to its Hurtbox, and anything else listens to its
 * IHealth, which a building replaces with the assigned BuildingHealth. Start also stores the
 * sprite's starting material so the coroutine can restore it after each blink.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Combat
{
    public class Flash : MonoBehaviour
    {
        public bool isBuilding;
        public BuildingHealth buildingHealth;
        public float flashTimes = 5f;
        public float timeToFlash = 0.1f;
        public float timeToDefaultMaterial = 0.1f;
        public float flashDelay = 0.08f;

        private Dravirel.RPG.IHealth _health;

        [Header("Flash")]
        public Material flashMaterial;

        private Material defaultMaterial;

        [SerializeField] private SpriteRenderer spriteRenderer;

        public bool isPlayer;

        private Dravirel.RPG.Hurtbox _hurtbox;

        public void Start()
        {
            _health = GetComponent<Dravirel.RPG.IHealth>();
            _hurtbox = GetComponent<Dravirel.RPG.Hurtbox>();

            if (isBuilding)
            {
                _health = buildingHealth;
                spriteRenderer = GetComponent<SpriteRenderer>();
            }

            if (isPlayer)
            {
                if (_hurtbox != null)
                {
                    _hurtbox.OnTakeDamage += StartFlasher;
                }
            }
            else
            {
                if (_health != null)
                    _health.OnDamage += StartFlasher;
            }

            GetDefaultMaterial();
        }

        public void GetDefaultMaterial()
        {
            if (spriteRenderer == null)
                spriteRenderer = GetComponent<SpriteRenderer>();

            defaultMaterial = spriteRenderer.material;
        }

        public void StartFlasher()
        {
            if (spriteRenderer == null)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
                defaultMaterial = spriteRenderer.material;
            }

            // Each call starts a separate coroutine, so hits that come close together run blinks
            // that overlap.
            StartCoroutine(FlasherCoroutine());
        }

        /// <summary>
        /// With the defaults the run lasts 0.08 + 5 * (0.1 + 0.1) = 1.08 seconds; each pass shows
        /// the flash material for timeToDefaultMaterial and the default one for timeToFlash.
        /// </summary>
        private IEnumerator FlasherCoroutine()
        {
            yield return new WaitForSeconds(flashDelay);

            for (int i = 0; i < flashTimes; i++)
            {
                spriteRenderer.material = flashMaterial;
                yield return new WaitForSeconds(timeToDefaultMaterial);
                spriteRenderer.material = defaultMaterial;
                yield return new WaitForSeconds(timeToFlash);
            }
        }
    }
}
