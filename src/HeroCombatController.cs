/*
 * Runs a networked 2D hero's melee combat and its reaction to enemy projectiles. Update reads
 * Fire1 on the owning client and, from the hero's jump, fall and crouch state, starts a named
 * coroutine for the next ground, air or crouch combo step. Those coroutines share
 * comboCounterManager, canAttack and the is* flags and hand them to each other. FixedUpdate turns
 * the current animator state and those flags into dash impulses, fall-braking forces and knockback
 * velocity. Projectile triggers start a damage, invulnerability and flash sequence, while OnMobHit
 * applies a hit to an enemy, shakes the camera, briefly freezes the animator and spawns a particle
 * on every client through an RPC.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using MoreMountains.Feedbacks;
using Photon.Pun;
using Photon.Pun.Demo.PunBasics;
using Rewired;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;


public class HeroCombatController : MonoBehaviourPun
{
    /// <summary>
    /// Prefab spawned at the struck enemy on each client by RPCInstantiateMeleeHitParticle, then
    /// destroyed after meleeHitParticleTimeToDie seconds.
    /// </summary>
    public GameObject meleeHitParticle;
    public float meleeHitParticleTimeToDie = 5f;
    /// <summary>
    /// Horizontal impulses that FixedUpdate applies while the matching atk_1 to atk_3 animator
    /// state is current, with the sign taken from hero.facingRight.
    /// </summary>
    public float attack1Force = 20f;
    public float attack2Force = 40f;
    public float attack3Force = 80f;
    [Header("General")]
    public float attackCooldown = 1.5f;
    public AttackType comboAttackType = AttackType.None;
    
    [Header("AirAttack")]
    public float attackAir1Force = 20f;
    public float attackAir2Force = 40f;
    public float attackAir3Force = 80f;
    /// <summary>
    /// Extra seconds AirAttack3 waits after its animation before it reopens canAttack and resets
    /// the combo counter.
    /// </summary>
    public float airComboDelay = 1f;
    
    [Header("Control Stuff")]
    public bool canAttack = true;
    public LayerMask mobLayerMask;
    /// <summary>
    /// One entry per hit strength: OnMobHit uses index 0 for counter 1, index 1 for counter 2, and
    /// index 2 for counters 3 and 0. The z value is also how long the shake runs before Stop.
    /// </summary>
    public Vector3[] cameraShakeValues = new Vector3[]
    {
        new Vector3(0.2f, 1f, 0.2f),
        new Vector3(0.5f, 1.2f, 0.2f),
        new Vector3(1.2f, 2f, 0.2f)
    };
    
    public HeroControllerManager hero;
    public HeroInteractionController heroInteraction;
    public Animator animator;

    [Header("Damage")]
    public float timeTakingDamage = 2f;
    public float timeInvulnerable = 5f;
    
    [Header("State variables")]
    public bool isAttacking = false;
    public bool isAirAttacking = false;
    public bool isCrouchAttacking = false;
    public bool isTakingDamage = false;
    public bool isKnockingBack = false;
    public bool isInvulnerable = false;

    /// <summary>
    /// Combo step shared by Update and the attack coroutines: 0, 1 and 2 select steps one to three,
    /// and 3 marks a finisher until its coroutine resets it. OnMobHit passes the value on to the
    /// enemy's Hit.
    /// </summary>
    public int comboCounterManager = 0;
    public AttackType currentAttackType;

    [Header("Hit")]
    public Vector2 impulseForce = new Vector2(2f, 0f);
    private float knockbackTime = 0.2f;
    private float attackStateStartTime = 0;
    private float timeInAttackState => Time.time - attackStateStartTime;

    /// <summary>
    /// Set only while AirAttack3 runs, so the atkAir_3 braking force applies only during that
    /// coroutine.
    /// </summary>
    private bool airAtk3 = false;

    public Transform hitReference;
    public CameraShake myCameraShakeComponent;
    
    /// <summary>
    /// hitDirection is +1 or -1 depending on which side the last projectile came from, and it keeps
    /// its old value when the x positions are equal.
    /// </summary>
    public bool hitMob = false;
    public int hitDirection = 0;

    /// <summary>
    /// Time of the last projectile hit; HitTime is the number of seconds since then and bounds the
    /// knockback window.
    /// </summary>
    private float HitStartTime;
    float HitTime => Time.time - HitStartTime;
    
    private SpriteRenderer spriteRenderer;
    /// <summary>
    /// The renderer's starting material, cached so the flash and invulnerability coroutines can
    /// restore it.
    /// </summary>
    private Material defaultMaterial;
    [Header("Flash")]
    public Material flashMaterial;
    /// <summary>
    /// InvFlasher loops flashTimes times, showing flashMaterial for timeToDefaultMaterial and then
    /// the default for timeToFlash. With the defaults that is 5 × (0.1 + 0.1) = 1 second of
    /// flashing.
    /// </summary>
    public float flashTimes = 5f;
    public float timeToFlash = 0.1f;
    public float timeToDefaultMaterial = 0.1f;

    /// <summary>
    /// A SpriteRenderer must be on the same GameObject, because its material is read here straight
    /// away.
    /// </summary>
    private void Start()
    {
        hero = GetComponent<HeroControllerManager>();
        heroInteraction = GetComponent<HeroInteractionController>();
        animator = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        defaultMaterial = spriteRenderer.material;
    }

    private void Update()
    {
        // The owner check runs when the network is online and the hero is not marked offlineMode.
        // In every other case, each client reads input for this hero.
        if (PhotonNetwork.OfflineMode == false && !hero.offlineMode) if (!photonView.IsMine) return;

        // A press while canAttack is false is dropped, not queued, so the combo only advances if
        // Fire1 comes inside the short window after a step reopens canAttack. Counter value 3
        // matches no case, so nothing starts during a finisher.
        if (Input.GetButtonDown("Fire1") && canAttack && !isTakingDamage)
        {
            //Air Attack
            if (hero.isJumping || hero.isFalling)
            {
                // Air attacks are chosen whenever the hero is jumping or falling, even if it is
                // also crouched.
                switch (comboCounterManager)
                {
                    case 0:
                        StartCoroutine("AirAttack1");
                        break;
                    case 1:
                        StartCoroutine("AirAttack2");
                        break;
                    case 2:
                        StartCoroutine("AirAttack3");
                        break;
                }
            }
            //Crouch Attack
            else if (hero.isCrouched)
            {
                StartCoroutine("CrouchAttack");
            }
            //Ground Attack
            else
            {
                switch (comboCounterManager)
                {
                    case 0:
                        StartCoroutine("Attack1");
                        break;
                    case 1:
                        StartCoroutine("Attack2");
                        break;
                    case 2:
                        StartCoroutine("Attack3");
                        break;
                }
            }
        }
    }
    
    private void FixedUpdate()
    {
        #region Hit
        // Velocity is overridden only during the first knockbackTime (0.2 s) after HitStartTime,
        // even though isKnockingBack stays true for timeTakingDamage.
        if(isKnockingBack)
        {
            if (HitTime < knockbackTime)
                hero.rb2d.velocity = new Vector2(impulseForce.x * hitDirection, impulseForce.y);
        }
        #endregion

        #region Atack Impulse
        // Crouching suppresses every attack impulse and air force, so the crouch attack stays in
        // place.
        if (!hero.isCrouched)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("atk_1"))
            {
                // The impulse repeats on every physics step that atk_1 stays current, so the push
                // builds up over the whole animation.
                hero.rb2d.AddForce(new Vector2(hero.facingRight? attack1Force : -attack1Force, 0f), ForceMode2D.Impulse);
            }
            else if (animator.GetCurrentAnimatorStateInfo(0).IsName("atk_2"))
            {
                hero.rb2d.AddForce(new Vector2(hero.facingRight? attack2Force : -attack2Force, 0f), ForceMode2D.Impulse);
            }
            else if (animator.GetCurrentAnimatorStateInfo(0).IsName("atk_3"))
            {
                hero.rb2d.AddForce(new Vector2(hero.facingRight? attack3Force : -attack3Force, 0f), ForceMode2D.Impulse);
            }

            // This check is separate from the ground chain. The velocity.y < 0 guard means these
            // forces only brake a fall and never add height on the way up.
            if(animator.GetCurrentAnimatorStateInfo(0).IsName("atkAir_1"))
            {
                if (hero.rb2d.velocity.y < 0)
                    hero.rb2d.AddForce(new Vector2(0f, attackAir1Force), ForceMode2D.Force);
            }
            else if (animator.GetCurrentAnimatorStateInfo(0).IsName("atkAir_2"))
            {
                if (hero.rb2d.velocity.y < 0)
                    hero.rb2d.AddForce(new Vector2(0f, attackAir2Force), ForceMode2D.Force);
            }
            else if (animator.GetCurrentAnimatorStateInfo(0).IsName("atkAir_3") && airAtk3)
            {
                if (hero.rb2d.velocity.y < 0)
                    hero.rb2d.AddForce(new Vector2(0f, attackAir3Force), ForceMode2D.Force);
            }
        }
        #endregion
    }

    #region Coroutines
    #region Ground Attack

    /// <summary>
    /// Worked case: the counter becomes 1, canAttack reopens after 0.25 s, and the flag clears 0.05
    /// s later. If Fire1 came in that window, Attack2 has already set the counter to 2, so the
    /// check fails and the combo state stays with Attack2. Otherwise the counter returns to 0 and
    /// the attacking flags clear.
    /// </summary>
    private IEnumerator Attack1()
    {
        isAttacking = true;
        canAttack = false;

        comboCounterManager = 1;
        animator.SetBool("Attack1", true);
        
        yield return new WaitForSeconds(0.25f);
        
        canAttack = true;
        yield return new WaitForSeconds(0.05f);
        animator.SetBool("Attack1", false);

        if (comboCounterManager == 1)
        {
            comboCounterManager = 0;
            isAttacking = false;
            isAirAttacking = false;
        }

        StopCoroutine("Attack1");
    }

    /// <summary>
    /// Same pattern as Attack1, with a 0.2 s lock and a 0.12 s window, handing over to Attack3 once
    /// the counter has become 3.
    /// </summary>
    private IEnumerator Attack2()
    {
        isAttacking = true;
        canAttack = false;
        
        comboCounterManager = 2;
        animator.SetBool("Attack2", true);
        
        yield return new WaitForSeconds(0.2f);
        
        canAttack = true;
        yield return new WaitForSeconds(0.12f);
        animator.SetBool("Attack2", false);
        
        if (comboCounterManager == 2)
        {
            comboCounterManager = 0;
            isAttacking = false;
            isAirAttacking = false;
        }

        StopCoroutine("Attack2");
    }

    /// <summary>
    /// The finisher keeps canAttack false for the full 0.44 s and resets the counter
    /// unconditionally, so the next press starts again at step one.
    /// </summary>
    private IEnumerator Attack3()
    {
        isAttacking = true;
        canAttack = false;
        comboCounterManager = 3;
        animator.SetBool("Attack3", true);
        
        yield return new WaitForSeconds(0.32f); // a animação só deve acontecer uma vez
        animator.SetBool("Attack3", false);
        
        yield return new WaitForSeconds(0.12f);
        canAttack = true;
        comboCounterManager = 0;
        isAttacking = false;
        isAirAttacking = false;
        
        StopCoroutine("Attack3");
    }
    #endregion

    #region Air Attack

    /// <summary>
    /// Same timings and animator flag as Attack1, but only isAirAttacking is tracked, so
    /// isAttacking is left as it was.
    /// </summary>
    private IEnumerator AirAttack1()
    {
        isAirAttacking = true;
        canAttack = false;

        comboCounterManager = 1;
        animator.SetBool("Attack1", true);
        
        yield return new WaitForSeconds(0.25f);
        
        canAttack = true;
        yield return new WaitForSeconds(0.05f);
        animator.SetBool("Attack1", false);

        if (comboCounterManager == 1)
        {
            comboCounterManager = 0;
            isAirAttacking = false;
        }
        
        StopCoroutine("AirAttack1");
    }

    private IEnumerator AirAttack2()
    {
        isAirAttacking = true;
        canAttack = false;

        comboCounterManager = 2;
        animator.SetBool("Attack2", true);
        
        yield return new WaitForSeconds(0.2f);
        
        canAttack = true;
        yield return new WaitForSeconds(0.12f);
        animator.SetBool("Attack2", false);

        if (comboCounterManager == 2)
        {
            comboCounterManager = 0;
            isAirAttacking = false;
        }
        StopCoroutine("AirAttack2");
    }

    /// <summary>
    /// The air finisher keeps canAttack false for 0.44 s plus airComboDelay (1 s by default), and
    /// airAtk3 enables the atkAir_3 braking force for that whole span.
    /// </summary>
    private IEnumerator AirAttack3()
    {
        airAtk3 = true;
        isAirAttacking = true;
        canAttack = false;
        
        comboCounterManager = 3;
        animator.SetBool("Attack3", true);

        yield return new WaitForSeconds(0.32f); // a animação só deve acontecer uma vez
        animator.SetBool("Attack3", false);
        
        yield return new WaitForSeconds(0.12f);

        isAirAttacking = false;
        
        yield return new WaitForSeconds(airComboDelay);

        canAttack = true;
        comboCounterManager = 0;
        airAtk3 = false;
        StopCoroutine("AirAttack3");
    }
    #endregion

    /// <summary>
    /// Resets the counter to 0 instead of advancing it, so a hit landed during this attack reaches
    /// OnMobHit with counter 0 and gets the strongest shake.
    /// </summary>
    private IEnumerator CrouchAttack()
    {
        comboCounterManager = 0;
        canAttack = false;

        animator.SetBool("Attack1", true);
        isCrouchAttacking = true;
        yield return new WaitForSeconds(0.25f);
        
        animator.SetBool("Attack1", false);
        isCrouchAttacking = false;
        canAttack = true;

        StopCoroutine("CrouchAttack");
    }
    
#endregion
    #region Damage / Hit

    /// <summary>
    /// Two raycast hits count as equal when their colliders' GameObjects share a name, so Distinct
    /// with this comparer keeps one hit per name, even across different objects.
    /// </summary>
    private class GameObjectEqualityComparer : IEqualityComparer<RaycastHit2D>
    {
        public bool Equals(RaycastHit2D x, RaycastHit2D y)
        {
            return x.collider.gameObject.name.Equals(y.collider.gameObject.name);
        }
        public int GetHashCode(RaycastHit2D obj)
        {
            return obj.collider.gameObject.name.GetHashCode();
        }
    }

    /// <summary>
    /// Projectile hits are ignored while the hero is taking damage or invulnerable. Both flags are
    /// set by the same routine, so one hit locks out others for timeInvulnerable.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("EnemyProjectile"))
        {
            if (!isTakingDamage && !isInvulnerable)
            {
                OnProjectileDamage(collision.gameObject);
            }
        }
    }
    
    public void OnProjectileDamage(GameObject projectile)
    {
        StartCoroutine(DamageRoutine(projectile));
    }
    
    /// <summary>
    /// Unity defers Destroy to the end of the frame, so the projectile's position is still readable
    /// below. Example: hero at x=4 and projectile at x=2 give hitDirection 1, so the knockback
    /// pushes toward +x, away from the projectile.
    /// </summary>
    private IEnumerator DamageRoutine(GameObject projectile)
    {
        Destroy(projectile);
        HitStartTime = Time.time;
        
        if (transform.position.x > projectile.transform.position.x)
        {
            hitDirection = 1;
        }
        else if (transform.position.x < projectile.transform.position.x)
        {
            hitDirection = -1;
        }

        // Both coroutines are started by name so that Invulnerability can stop InvFlasher by name
        // when it ends.
        StartCoroutine("Invulnerability");
        StartCoroutine("InvFlasher");
        
        isTakingDamage = true;
        isKnockingBack = true;
        animator.SetBool("Damage", true);
        
        yield return new WaitForSeconds(timeTakingDamage);
        
        animator.SetBool("Damage", false);
        isTakingDamage = false;
        isKnockingBack = false;
        
        StopCoroutine("DamageRoutine");
    }

    /// <summary>
    /// When this ends, it stops a flasher that is still running and restores the default material
    /// so the sprite never stays in its flash state.
    /// </summary>
    private IEnumerator Invulnerability()
    {
        isInvulnerable = true;
        yield return new WaitForSeconds(timeInvulnerable);
        StopCoroutine("InvFlasher");
        spriteRenderer.material = defaultMaterial;
        isInvulnerable = false;
        
        StopCoroutine("Invulnerability");
    }
    
    private IEnumerator InvFlasher()
    {
        for(int i = 0; i < flashTimes; i++)
        {
            spriteRenderer.material = flashMaterial;
            yield return new WaitForSeconds(timeToDefaultMaterial);
            
            spriteRenderer.material = defaultMaterial;
            yield return new WaitForSeconds(timeToFlash);
        }
        
        spriteRenderer.material = defaultMaterial;
        StopCoroutine("InvFlasher");
    }
    #endregion

    #region melee hit
    /// <summary>
    /// Tries EnemyAIEntity first, where only the Melee type resolves to a Creature and other types
    /// do nothing, then falls back to a V2 Creature. Direction comes from the difference in x: an
    /// enemy at x=3 with the hero at x=1 gives +2, so Right. Equal x falls back on the way the hero
    /// faces.
    /// </summary>
    public void OnMobHit(GameObject enemy)
    {
        var enemyClass = enemy.GetComponent<Noyah.AI.EnemyAIEntity>();
        Noyah.Creatures.Creature creature = null;

        if (enemyClass != null)
        {
            switch (enemyClass.enemyType)
            {
                case Noyah.AI.BehaviourUtils.EnemyType.Melee:
                    creature = enemy.GetComponent<Noyah.Creatures.Enemies.Melee>();
                    break;
            }
            
            if (creature != null)
            {
                Debug.Log(Vector3.Distance(transform.position, creature.transform.position));

                var directionVector = (creature.transform.position - transform.position);

                if (directionVector.x > 0)
                {
                    Debug.Log("DIREITA!");
                    creature.Hit(Noyah.AI.BehaviourUtils.Direction.Right, comboCounterManager);
                }
                else if (directionVector.x < 0)
                {
                    Debug.Log("ESQUERDA!");
                    creature.Hit(Noyah.AI.BehaviourUtils.Direction.Left, comboCounterManager);
                }
                else
                {
                    if (hero.facingRight)
                    { 
                        creature.Hit(Noyah.AI.BehaviourUtils.Direction.Right, comboCounterManager);
                    }
                    else 
                    { 
                        creature.Hit(Noyah.AI.BehaviourUtils.Direction.Left, comboCounterManager);
                    }
                }
                
                // Counter 0 is reached through the crouch attack or after a combo step has reset,
                // and it shares the strongest shake with the finisher.
                switch (comboCounterManager)
                {
                    case 1:
                        StartCoroutine(CameraShakeOnHit1(cameraShakeValues[0]));
                        break;
                    case 2:
                        StartCoroutine(CameraShakeOnHit2(cameraShakeValues[1]));
                        break;
                    case 3:
                        StartCoroutine(CameraShakeOnHit3(cameraShakeValues[2]));
                        break;
                    case 0:
                        StartCoroutine(CameraShakeOnHit3(cameraShakeValues[2]));
                        break;

                }
                StartCoroutine("HitFrameStop");
                InstantiateMeleeHitParticle(enemy.transform.position, enemy.transform.localRotation);
            }
        }
        else
        {
            var enemy2Class = enemy.GetComponent<Noyah.AI.V2.Creature>();
            if (enemy2Class != null)
            {
                var directionVector = (enemy2Class.transform.position - transform.position);

                if (directionVector.x > 0)
                {
                    Debug.Log("DIREITA!");
                    enemy2Class.Hit(Noyah.AI.V2.BehaviourUtils.Direction.Right, comboCounterManager);
                }
                else if (directionVector.x < 0)
                {
                    Debug.Log("ESQUERDA!");
                    enemy2Class.Hit(Noyah.AI.V2.BehaviourUtils.Direction.Left, comboCounterManager);
                }
                else
                {
                    if (hero.facingRight)
                    { 
                        enemy2Class.Hit(Noyah.AI.V2.BehaviourUtils.Direction.Right, comboCounterManager);
                    }
                    else 
                    { 
                        enemy2Class.Hit(Noyah.AI.V2.BehaviourUtils.Direction.Left, comboCounterManager);
                    }
                }
                
                switch (comboCounterManager)
                {
                    case 1:
                        StartCoroutine(CameraShakeOnHit1(cameraShakeValues[0]));
                        break;
                    case 2:
                        StartCoroutine(CameraShakeOnHit2(cameraShakeValues[1]));
                        break;
                    case 3:
                        StartCoroutine(CameraShakeOnHit3(cameraShakeValues[2]));
                        break;
                    case 0:
                        StartCoroutine(CameraShakeOnHit3(cameraShakeValues[2]));
                        break;
                }
                StartCoroutine("HitFrameStop");
                InstantiateMeleeHitParticle(enemy.transform.position, enemy.transform.localRotation);

                Debug.Log((enemy2Class).GetType());
            }
        }
    }

    /// <summary>
    /// Starts the shake with all three values, waits z seconds and then stops it; the three shake
    /// coroutines differ only in their names.
    /// </summary>
    private IEnumerator CameraShakeOnHit1(Vector3 values)
    {
        myCameraShakeComponent.Shake(values.x, values.y, values.z);

        yield return new WaitForSeconds(values.z);

        myCameraShakeComponent.Stop();
            
        StopCoroutine("CameraShakeOnHit1");
    }
    
    private IEnumerator CameraShakeOnHit2(Vector3 values)
    {
        myCameraShakeComponent.Shake(values.x, values.y, values.z);

        yield return new WaitForSeconds(values.z);

        myCameraShakeComponent.Stop();
            
        StopCoroutine("CameraShakeOnHit2");
    }
    
    private IEnumerator CameraShakeOnHit3(Vector3 values)
    {
        myCameraShakeComponent.Shake(values.x, values.y, values.z);

        yield return new WaitForSeconds(values.z);

        myCameraShakeComponent.Stop();
            
        StopCoroutine("CameraShakeOnHit3");
    }

    private void InstantiateMeleeHitParticle(Vector3 position, Quaternion rotation)
    {
        // RpcTarget.All makes every client in the room, including this one, run
        // RPCInstantiateMeleeHitParticle locally.
        photonView.RPC("RPCInstantiateMeleeHitParticle", RpcTarget.All, position, rotation);
    }

    [PunRPC]
    private void RPCInstantiateMeleeHitParticle(Vector3 position, Quaternion rotation)
    {
        var particle = Instantiate(meleeHitParticle, position, rotation);
        
        Destroy(particle, meleeHitParticleTimeToDie);
    }
    
    /// <summary>
    /// WaitForSeconds counts scaled game time, so setting animator.speed to 0 does not stretch the
    /// 0.12 s freeze.
    /// </summary>
    public IEnumerator HitFrameStop()
    {
        hitMob = true;
        animator.speed = 0;
        
        yield return new WaitForSeconds(0.12f);
        
        animator.speed = 1;

        hitMob = false;
        
        StopCoroutine("HitFrameStop");
    }
    #endregion

    public enum AttackType
    {
        Ground,
        Air,
        Crouch,
        None
    }
}
