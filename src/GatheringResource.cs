/*
 * Models a resource that takes hits until its resistance runs out, then breaks and scatters loot.
 * Start prepares everything ahead of time: one reusable hit particle, inactive death and destroy
 * objects, and the loot rolled by SetLoot. Each Hit subtracts resistance and starts a camera
 * shake, a chop particle and a sprite flash. At zero resistance DestroyResource runs the death
 * sequence and ThrowLootRoutine, which activates the pre-rolled loot. FixedUpdate pushes that loot
 * for its flight time, until ClearLootListRoutine empties the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GatheringResource : MonoBehaviour
{
    [Header("Resource attributes")]
    public float resistance = 100.0f;
    public GameObject hitParticle;
    /// <summary>
    /// The sign of x is rewritten on every hit to match the hitter's facing, so the value set here
    /// only gives the magnitude.
    /// </summary>
    public Vector2 hitParticleOffset = new Vector2(1.0f, 0.0f);
    public float hitParticleDelay = 0.2f;

    public GameObject destroyParticle;
    public float destroyDestoryParticleTime = 3.0f;
    public GameObject deathPrefab;
    public float destroyDeathPrefabTime = 5.0f;
    public float deathDelay = 0.2f;

    /// <summary>
    /// Caps the total pieces across all loot entries, not per entry.
    /// </summary>
    public int maximumLoot = 10;
    [System.Serializable]
    public struct LootData
    {
        public GameObject lootObject;
        /// <summary>
        /// Percent from 0 to 100; see the roll in SetLoot.
        /// </summary>
        public float dropChance;
        public int minimum;
        public int maximum;
    }
    [Header("Loot attributes")]
    public LootData[] loots = new LootData[3];

    private struct ThrowedLoot
    {
        public Rigidbody2D rb;
        /// <summary>
        /// Meaningful only after ThrowLootRoutine sets startTime.
        /// </summary>
        public float timeInFly
        {
            get { return Time.time - startTime; }
        }
        public float timeFlying;
        public float startTime;
        public float impulseForce;
        public float xForceDirection;
    }
    /// <summary>
    /// Loot that is currently being pushed by FixedUpdate.
    /// </summary>
    private List<ThrowedLoot> lootObjects = new List<ThrowedLoot>();
    /// <summary>
    /// Loot rolled in Start, kept inactive until thrown.
    /// </summary>
    private List<ThrowedLoot> tempLootObjects = new List<ThrowedLoot>();
    private ThrowedLoot tempLoot;
    private Vector2 forceTempVector;
    [System.Serializable]
    public struct ForceTimeRange
    {
        public float minimum;
        public float maximum;
    }
    public ForceTimeRange forceTimeRange;

    [System.Serializable]
    public struct ImpulseForceRange
    {
        public float minimum;
        public float maximum;
    }
    public ImpulseForceRange impulseForceRange;

    [System.Serializable]
    public struct ImpulseForceAngleVariation
    {
        public float minimum;
        public float maximum;
    }
    public ImpulseForceAngleVariation impulseForceAngleVariation;

    public float xForceSpread = 400.0f;
    public float timeToClearLootList = 2.0f;
    public float throwLootDelay = 0.025f;
    public float flashTimes = 5.0f;
    public float timeToFlash = 0.1f;
    public float timeToDefaultMaterial = 0.1f;
    public float flashDelay = 0.08f;
    [Header("Flash")]
    public Material flashMaterial;
    private Material defaultMaterial;
    private SpriteRenderer spriteRenderer;

    /// <summary>
    /// Hit only uses the third entry; x, y and z go to Shake, and z is also how long the shake
    /// lasts before Stop.
    /// </summary>
    public Vector3[] cameraShakeValues = { new Vector3(0.2f, 1.0f, 0.2f), new Vector3(0.5f, 1.2f, 0.2f), new Vector3(1.2f, 2.0f, 0.2f) };
    public float shakeDelay = 0.025f;
    [Header("Camera Shake")]
    public CameraShake myCameraShakeComponent;

    //temporary vars and referenecs
    private GameObject tempDeathPrefab;
    private GameObject tempDestroyParticle;
    private GameObject chopParticle;
    private ParticleSystem chopParticleSystem;
    private float defaultParticleZDepth;
    private Vector3 tempParticlePosition;

    [Header("Status")]
    public bool isDestoryed = false;

    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        defaultMaterial = spriteRenderer.material;
        // Created once and moved on every hit instead of being spawned per hit.
        chopParticle = Instantiate(hitParticle, transform.position, transform.rotation);
        chopParticleSystem = chopParticle.GetComponent<ParticleSystem>();
        defaultParticleZDepth = hitParticle.transform.position.z;

        // Death prefab and destroy particle are built up front and kept inactive, so the death
        // sequence only switches them on.
        if (deathPrefab != null)
        {
            tempDeathPrefab = Instantiate(deathPrefab, transform.position, transform.rotation);
            tempDeathPrefab.SetActive(false);
        }
        if (destroyParticle != null)
        {
            tempDestroyParticle = Instantiate(destroyParticle, transform.position, transform.rotation);
            tempDestroyParticle.SetActive(false);
        }

        // Loot is decided when the resource spawns, not when it breaks.
        SetLoot();
    }

    private void FixedUpdate()
    {
        if (lootObjects.Count > 0)
        {
            lootObjects.ForEach(loot =>
            {
                // In FixedUpdate Time.deltaTime is the fixed step. With impulseForce 500,
                // direction cos(0)=1 and xForceSpread 400, a 0.02 s step adds (8, 10) each step
                // while flight time lasts.
                if (loot.timeInFly < loot.timeFlying)
                {
                    forceTempVector.y = loot.impulseForce;
                    forceTempVector.x = loot.xForceDirection * xForceSpread;
                    loot.rb.AddForce(forceTempVector * Time.deltaTime);
                }
            });
        }
    }

    public void Hit(float hitValue, Transform playerTransform)
    {
        // Once destroyed, further hits are ignored, so DestroyResource runs only once.
        if (!isDestoryed)
        {
            resistance -= hitValue;
            StartCoroutine(CameraShakeOnHit(cameraShakeValues[2]));
            StartCoroutine(playChopParticle(playerTransform.position, playerTransform.localScale.x));
            StartCoroutine("Flasher");

            if (resistance <= 0)
            {
                DestroyResource();
            }
        }
    }

    IEnumerator playChopParticle(Vector3 position, float direction)
    {
        if (hitParticleDelay > 0)
        {
            yield return new WaitForSeconds(hitParticleDelay);
        }
        // Direction is the hitter's localScale.x, so the offset is pushed to the side the hitter
        // faces.
        if (direction > 0)
        {
            if (hitParticleOffset.x < 0)
            {
                hitParticleOffset.x *= -1;
            }
            tempParticlePosition = position + (Vector3)hitParticleOffset;
            // Keeps the particle at the prefab's z, not the hitter's.
            tempParticlePosition.z = defaultParticleZDepth;
            chopParticle.transform.position = tempParticlePosition;

        }
        else
        {
            if (hitParticleOffset.x > 0)
            {
                hitParticleOffset.x *= -1;
            }
            tempParticlePosition = position + (Vector3)hitParticleOffset;
            tempParticlePosition.z = defaultParticleZDepth;
            chopParticle.transform.position = tempParticlePosition;
        }
        // Mirrors the particle to face the hit. GetComponentsInChildren also returns the root, so
        // every part gets the same scale.
        if (direction < 0)
        {
            if (chopParticle.transform.localScale.x > 0.0f)
            {
                Vector3 tempDirection = chopParticle.transform.localScale;
                tempDirection.x *= -1;
                chopParticle.transform.localScale = tempDirection;
                chopParticle.transform.localScale = tempDirection;

                Transform[] tempTransforms = chopParticle.GetComponentsInChildren<Transform>();
                foreach (Transform transform in tempTransforms)
                {
                    transform.localScale = tempDirection;
                }
            }
        }
        else
        {
            if (chopParticle.transform.localScale.x < 0.0f)
            {
                Vector3 tempDirection = chopParticle.transform.localScale;
                tempDirection.x *= -1;
                chopParticle.transform.localScale = tempDirection;

                Transform[] tempTransforms = chopParticle.GetComponentsInChildren<Transform>();
                foreach (Transform transform in tempTransforms)
                {
                    transform.localScale = tempDirection;
                }
            }
        }
        chopParticleSystem.Play();
        StopCoroutine("playChopParticle");
    }

    private void DestroyResource()
    {
        // Set before the coroutines start, so a hit in the same frame cannot start a second death.
        isDestoryed = true;
        StartCoroutine("DeathCoroutine");
        ThrowLoot();
    }

    private void ThrowLoot()
    {
        StartCoroutine("ThrowLootRoutine");
    }

    IEnumerator DeathCoroutine()
    {
        // Flashing the death prefab also activates it after flashDelay.
        if (tempDeathPrefab != null)
        {
            StartCoroutine("FlasherOnDeathPrefab");
        }
        yield return new WaitForSeconds(deathDelay);
        if (tempDeathPrefab != null)
        {
            Destroy(tempDeathPrefab, destroyDeathPrefabTime);
        }
        if (tempDestroyParticle != null)
        {
            tempDestroyParticle.SetActive(true);
            Destroy(tempDestroyParticle, destroyDestoryParticleTime);
        }
        // The sprite is hidden, not removed. Destroy(this) removes this component after
        // destroyDeathPrefabTime.
        spriteRenderer.enabled = false;
        Destroy(this, destroyDeathPrefabTime);
        StopCoroutine("DeathCoroutine");
    }

    IEnumerator ThrowLootRoutine()
    {
        if (throwLootDelay > 0)
        {
            yield return new WaitForSeconds(throwLootDelay);
        }
        for (int i = 0; i < tempLootObjects.Count; i++)
        {
            ThrowedLoot loot = tempLootObjects[i];
            // Flight time counts from this moment. The struct copy carries the stamp into
            // lootObjects.
            loot.startTime = Time.time;
            loot.rb.gameObject.SetActive(true);
            lootObjects.Add(loot);
        }

        // Waits one frame so the newly active loot is in the list before the clear timer starts.
        yield return null;

        StartCoroutine("ClearLootListRoutine");
        StopCoroutine("ThrowLootRoutine");
    }

    IEnumerator ClearLootListRoutine()
    {
        yield return new WaitForSeconds(timeToClearLootList);
        // Ends all pushing, even for loot whose timeFlying exceeds timeToClearLootList.
        lootObjects.Clear();
        StopCoroutine("ClearLootListRoutine");
    }

    private void SetLoot()
    {
        // Entries are taken in array order, so earlier entries fill maximumLoot first.
        for (int i = 0; i < loots.Length; i++)
        {
            if (loots[i].lootObject != null)
            {
                if (tempLootObjects.Count < maximumLoot)
                {
                    float randomChance = Random.Range(0.0f, 100.0f);
                    // Roll succeeds with about dropChance percent odds: with dropChance 30, the
                    // roll must be at least 70.
                    if (randomChance >= (100 - loots[i].dropChance))
                    {
                        // Integer Random.Range excludes its upper bound, so amount runs from
                        // minimum to maximum minus one.
                        int amount = Random.Range(loots[i].minimum, loots[i].maximum);
                        for (int j = 0; j < amount; j++)
                        {
                            if (tempLootObjects.Count < maximumLoot)
                            {
                                GameObject tempLootObject = Instantiate(loots[i].lootObject, transform.position, transform.localRotation);
                                tempLootObject.SetActive(false);
                                // tempLoot is reused as scratch. Each Add stores a copy, so
                                // entries stay independent.
                                tempLoot.rb = tempLootObject.GetComponent<Rigidbody2D>();
                                tempLoot.timeFlying = Random.Range(forceTimeRange.minimum, forceTimeRange.maximum);
                                tempLoot.impulseForce = Random.Range(impulseForceRange.minimum, impulseForceRange.maximum);
                                // The cosine of a random angle in radians gives a horizontal
                                // factor between -1 and 1.
                                tempLoot.xForceDirection = Mathf.Cos(Random.Range(impulseForceAngleVariation.minimum, impulseForceAngleVariation.maximum));
                                tempLootObjects.Add(tempLoot);
                            }
                        }
                    }
                }
            }
        }
    }

    IEnumerator Flasher()
    {
        yield return new WaitForSeconds(flashDelay);
        // With flashTimes 5, each cycle lasts timeToDefaultMaterial plus timeToFlash, 0.2 s at
        // defaults, so flashing ends about 1.08 s after the hit.
        for (int i = 0; i < flashTimes; i++)
        {
            spriteRenderer.material = flashMaterial;
            yield return new WaitForSeconds(timeToDefaultMaterial);
            spriteRenderer.material = defaultMaterial;
            yield return new WaitForSeconds(timeToFlash);
        }
    }
    IEnumerator FlasherOnDeathPrefab()
    {
        yield return new WaitForSeconds(flashDelay);
        tempDeathPrefab.SetActive(true);
        // Uses the death prefab's own renderer and material, not this object's.
        SpriteRenderer spriteRenderer = tempDeathPrefab.GetComponent<SpriteRenderer>();
        Material defaultMaterial = spriteRenderer.material;
        for (int i = 0; i < flashTimes; i++)
        {
            spriteRenderer.material = flashMaterial;
            yield return new WaitForSeconds(timeToDefaultMaterial);
            spriteRenderer.material = defaultMaterial;
            yield return new WaitForSeconds(timeToFlash);
        }
        StopCoroutine("FlasherOnDeathPrefab");
    }

    IEnumerator CameraShakeOnHit(Vector3 values)
    {
        if (shakeDelay > 0)
        {
            yield return new WaitForSeconds(shakeDelay);
        }
        myCameraShakeComponent.Shake(values.x, values.y, values.z);
        // Values.z doubles as the shake duration before Stop is called.
        yield return new WaitForSeconds(values.z);
        myCameraShakeComponent.Stop();
        StopCoroutine("CameraShakeOnHit");
    }
}
