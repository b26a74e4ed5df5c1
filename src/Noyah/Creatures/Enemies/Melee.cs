/*
 * Melee enemy component that copies its stats from an enemyData asset in Start and serves them to
 * WalkBehaviour through the IWalk getters and setters. Hit starts a knockback: it sets the
 * knockback flag and the Damage animation, sets the body's scale sign to match the hit direction,
 * picks a force and a duration from the intensity, and starts a sprite flash. FixedUpdate then
 * pushes the body with that force for the knockback time and clears the flag afterwards, which
 * lets WalkBehaviour resume moving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Noyah.AI;

namespace Noyah.Creatures.Enemies
{
    public class Melee : Creature, IWalk
    {

        public MeleeEnemy enemyData;
        [HideInInspector]
        public int walkLeftPriority;
        [HideInInspector]
        public int walkRightPriority;
        [HideInInspector]
        public int movementUpdateRate;
        [HideInInspector]
        public bool varSpeed;

        private AIStateMachine stateMachine;
        private HitBehaviour hitState;

        private int hitDirection;
        public Vector2 impulseForce;
        public Vector2 impulseForce1X = new Vector2(0.12f, 1);
        public Vector2 impulseForce2X = new Vector2(0.8f, 1);
        public Vector2 impulseForce3X = new Vector2(0.5f, 1);
        public float knockbackTime = 0.2f;
        Animator animator;
        Rigidbody2D rb2d;
        bool knockbacking = false;

        private float HitTime { get { return Time.time - HitStartTime; } }
        private float HitStartTime;

        [Header("Flash")]
        SpriteRenderer spriteRenderer;
        Material defaultMaterial;
        Material flashMaterial;
        float flashTimes = 5.0f;
        float timeToFlash = 0.1f;
        float timeToDefaultMaterial = 0.1f;
        // Start is called before the first frame update
        void Start()
        {
            name = enemyData.name;
            this.stamina = enemyData.stamina;
            this.strength = enemyData.strength;
            this.intellect = enemyData.intellect;
            this.agility = enemyData.agility;
            this.HP = enemyData.HP;
            this.HPRegeneration = enemyData.HPRegeneration;
            this.mana = enemyData.mana;
            this.manaRegeneration = enemyData.manaRegeneration;
            this.moveSpeed = enemyData.moveSpeed;
            this.attackDamage = enemyData.attackDamage;
            this.magicDamage = enemyData.magicDamage;
            this.critical = enemyData.critical;
            this.armor = enemyData.armor;
            this.block = enemyData.block;
            this.walkLeftPriority = enemyData.walkLeftPriority;
            this.walkRightPriority = enemyData.walkRightPriority;
            this.movementUpdateRate = enemyData.movementUpdateRate;
            this.varSpeed = enemyData.varSpeed;
            this.imobile = enemyData.imobile;
            this.hitTime = enemyData.hitTime;
            // enemyData needs at least three knockback forces and, for Hit, three knockback times.
            this.impulseForce1X = enemyData.attackKnockbackForces[0];
            this.impulseForce2X = enemyData.attackKnockbackForces[1];
            this.impulseForce3X = enemyData.attackKnockbackForces[2];

            // Relies on EnemyAIEntity.Awake having created the state machine, since Unity runs
            // Awake before Start.
            stateMachine = gameObject.GetComponent<EnemyAIEntity>().stateMachine;
            hitState = new HitBehaviour(stateMachine, hitTime);
            animator = GetComponent<Animator>();
            rb2d = GetComponent<Rigidbody2D>();
            spriteRenderer = GetComponent<SpriteRenderer>();
            // Stored so Flasher can restore the sprite's own material after each flash.
            defaultMaterial = spriteRenderer.material;
            flashMaterial = enemyData.flashMaterial;
            flashTimes = enemyData.flashTimes;
            timeToFlash = enemyData.timeToFlash;
            timeToDefaultMaterial = enemyData.timeToDefaultMaterial;
        }

        public int GetMovementUpdateRate()
        {
            return movementUpdateRate;
        }

        public int GetWalkLeftPriority()
        {
            return walkLeftPriority;
        }

        public int GetWalkRightPriority()
        {
            return walkRightPriority;
        }

        public float GetSpeed()
        {
            return moveSpeed;
        }

        public void SetSpeed(float speed)
        {
            moveSpeed = speed;
        }

        public bool isVarSpeed()
        {
            return varSpeed;
        }

        public void setVarSpeed(bool varSpeed)
        {
            this.varSpeed = varSpeed;
        }

        public bool isImobile()
        {
            return imobile;
        }

        public void setImobile(bool imobile)
        {
            this.imobile = imobile;
        }

        /// <summary>
        /// WalkBehaviour polls this to stop its own movement and facing logic during a knockback.
        /// </summary>
        public bool isKnockBacking()
        {
            return knockbacking;
        }

        public void setKnockBacking(bool knock)
        {
            knockbacking = knock;
        }

        private void FixedUpdate()
        {
            // The velocity is overwritten on every physics step of the window, not added once. For
            // example, intensity 2 with a force of (0.8, 1) and a right hit gives (0.8, 1) on each
            // step until knockbackTime passes; hitDirection 0 gives only the vertical part.
            if (isKnockBacking() && HitTime < knockbackTime && !imobile)
            {
                rb2d.velocity = new Vector2(impulseForce.x * hitDirection, impulseForce.y);
            }
            // Runs on every step after the window, so outside a knockback the flag and Damage stay
            // false. Before any hit, HitStartTime is 0 and HitTime is just Time.time.
            if (HitTime > knockbackTime)
            {
                setKnockBacking(false);
                animator.SetBool("Damage", false);
            }
        }

        private void Flip()
        {
            Vector3 vscale = gameObject.transform.localScale;
            vscale.x *= -1;
            gameObject.transform.localScale = vscale;
        }

        /// <summary>
        /// itensity selects the force and the duration; values other than 2 or 3 use the first
        /// pair.
        /// </summary>
        public override void Hit(Noyah.AI.BehaviourUtils.Direction direction, int itensity)
        {
            setKnockBacking(true);
            animator.SetBool("Damage", true);
            StartCoroutine("Flasher");

            // Knockback timing in FixedUpdate is measured from this moment.
            HitStartTime = Time.time;

            switch (direction)
            {
                case BehaviourUtils.Direction.Left:
                    // A left hit pushes toward negative x and leaves the scale's x at -1, which
                    // WalkBehaviour reads as facing right.
                    hitDirection = -1;
                    // The scale is compared to exactly 1 or -1, so a body scaled to any other size
                    // is never flipped here.
                    if(transform.localScale.x == 1)
                    {
                        Flip();
                    }
                    Debug.Log("ESQUERDA 2");
                    break;
                case BehaviourUtils.Direction.Right:
                    hitDirection = 1;
                    if(transform.localScale.x == -1)
                    {
                        Flip();
                    }
                    Debug.Log("DIREITA 2");
                    break;
                case BehaviourUtils.Direction.None:
                    hitDirection = 0;
                    break;
                default:
                    hitDirection = 0;
                    break;
            }

            switch (itensity)
            {
                case 1:
                    impulseForce = impulseForce1X;
                    this.knockbackTime = enemyData.knockbackTime[0];
                    break;
                case 2:
                    impulseForce = impulseForce2X;
                    this.knockbackTime = enemyData.knockbackTime[1];
                    break;
                case 3:
                    impulseForce = impulseForce3X;
                    this.knockbackTime = enemyData.knockbackTime[2];
                    break;
                default:
                    impulseForce = impulseForce1X;
                    this.knockbackTime = enemyData.knockbackTime[0];
                    break;
            }
        }

        /// <summary>
        /// Each pass shows flashMaterial for timeToDefaultMaterial seconds, then the default
        /// material for timeToFlash seconds. With 5 passes of 0.1 and 0.1 the flash lasts 1 second.
        /// </summary>
        IEnumerator Flasher()
        {
            // flashTimes is a float, so the pass count rounds up: 2.5 gives 3 passes.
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
