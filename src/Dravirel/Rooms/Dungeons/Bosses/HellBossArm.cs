/*
 * Drives one networked arm of a hell boss: the server watches the arm's health, runs its attack
 * loop, and sends RPCs so clients spawn projectiles and play the death event. The boss passes
 * itself to Init, which stores the reference that Update and Behaviour read, links arm damage to
 * the boss's health and starts the loop. Behaviour calls Attack when the sensor sees something and
 * the boss is not raging, and Attack schedules StopAttack and Bullets by delayed Invoke. Clients
 * run only the RPC bodies.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Lean.Pool;
using MEC;
using SensorToolkit;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.Helpers;
using Dravirel.Misc;
using UnityEngine.Events;

namespace Dravirel.Rooms.Dungeons.Bosses
{
    public class HellBossArm : Mirror.NetworkBehaviour
    {
        //meu-codigo
        [Header("References")]
        public string attackFeedback;
        public RangeSensor2D attackSensor;
        public GameObject bullet;

        [Header("Preferences")]
        public float timeToRecover = 30f;
        public float bulletDuration;
        public int bulletAngle;
        public Vector2 bulletOffset;
        public float bulletSpeed;
        public float delayToStartAttack = 0.1f;
        public float delayToAttackAgain = 3f;
        public float delayOnStart = 2f;

        [Header("Info")]
        public bool dead = false;

        //meus-privates
        private HellBossScript boss;
        private Animator animator;
        private EnemyHealth health;
        private EnemyStats stats;
        private Collider2D collider;
        private PXFeedbackPlayer feedback;
        private CoroutineHandle routine;

        //meus-string
        public string deathFeedback;

        //meus-funcoes

        private void Awake()
        {
            //-----------------------------------
            animator = GetComponent<Animator>();
            //-----------------------------------
            health = GetComponent<EnemyHealth>();
            //-----------------------------------
            stats = GetComponent<EnemyStats>();
            //-----------------------------------
            collider = GetComponent<Collider2D>();
            //-----------------------------------
            feedback = GetComponent<PXFeedbackPlayer>();
            //-----------------------------------
        }

        private void Update()
        {
            if (!isServer)
                return;

            // Health below 1 counts as death, and the dead flag makes this block run once. Death
            // follows two seconds later.
            if(health._current < 1f && !dead)
            {
                feedback.PlayFeedback(deathFeedback);
                dead = true;
                RpcCastBossArmDeathEvent();
                animator.SetBool("Death", true);
                Invoke("Death", 2f);
            }

            // Checked every server frame, so the loop is stopped as soon as the boss reports both
            // arms dead.
            if (boss.bothDead)
                Timing.KillCoroutines(routine);

            // The collider stays off while the arm is dead.
            collider.enabled = (!dead) ? true : false;
        }

        [Mirror.ClientRpc]
        public void RpcCastBossArmDeathEvent()
        {
            health.CastBossArmDeathEvent();
        }

        public void Init(HellBossScript boss)
        {
            this.boss = boss;
            stats.NetworkcurrentLevel = boss.stats.currentLevel;
            health.hpInitHandledOutside = true;
            // Every hit on the arm is also removed from the boss's health as magic damage.
            health.OnEnemyTakeHit += ShareDamage;

            // The arm gets 40% of the boss's max HP, so a boss with 1000 max gives the arm 400.
            float value = boss.health.Max * 0.4f;
            health.SetHP(value);

            // The handle is kept so Update can kill this loop, and CancelWith also ends it when
            // the game object goes away.
            routine = Timing.RunCoroutine(Behaviour().CancelWith(gameObject));

            health.isRespawnable = true;
        }

        public IEnumerator<float> Behaviour()
        {
            yield return Timing.WaitForSeconds(delayOnStart);

            while (true)
            {
                // While the boss rages, the loop only yields once per frame, so attacks resume
                // when raging ends.
                if(!boss.raging)
                {
                    if(attackSensor.DetectedObjects.Count > 0)
                    {
                        yield return Timing.WaitForSeconds(delayToStartAttack);

                        // Dying during the wind-up ends the loop for good. Recover does not
                        // restart it.
                        if (dead)
                            yield break;

                        Attack();

                        yield return Timing.WaitForSeconds(delayToAttackAgain);
                    }
                }

                // Waits one frame between checks so the loop never spins without yielding.
                yield return 0f;
            }
        }

        public void Attack()
        {
            animator.SetBool("Attack", true);
            feedback.PlayFeedback(attackFeedback);
            Invoke("StopAttack", 0.2f);
            Invoke("Bullets", 0.4f);
        }

        public void Bullets()
        {
            SpawnBulletInAngles(new Vector3(transform.position.x + bulletOffset.x, transform.position.y + bulletOffset.y, 0f),
                bulletAngle, 360, 360f);

            // Mirrors the first shot across the arm: the x offset is negated and the angle is
            // turned by 180.
            SpawnBulletInAngles(new Vector3(transform.position.x - bulletOffset.x, transform.position.y + bulletOffset.y, 0f),
                bulletAngle - 180, 360, 360f);
        }

        public void StopAttack()
        {
            animator.SetBool("Attack", false);
        }

        /// <summary>
        /// Clears the death pose and adds back the same 40% of the boss's max HP that Init gave.
        /// </summary>
        public void Recover()
        {
            animator.SetBool("Death", false);
            health.AddHP(boss.health.Max * 0.4f);
        }

        private void Death()
        {
            health.AutoDestruction();
        }

        public void Kill()
        {
            health.AutoDestruction();
        }

        private void ShareDamage(float damage)
        {
            boss.health.RemoveHP(damage, DamageType.Magic, true);
        }

        public void SpawnBulletInAngles(Vector2 pos, int i, int amount, float d)
        {
            // With d=360 and amount=360 this is (i-6) degrees in radians. For i=96 the angle is
            // 90°, so the velocity is (0, bulletSpeed), and the mirrored call with -84 gives -90°,
            // straight down.
            var angle    = (i - 6f) * (d / 180f * Mathf.PI) / amount;
            var _bSeed   = bulletSpeed;
            var xSpeed   = Mathf.Cos(angle) * _bSeed;
            var ySpeed   = Mathf.Sin(angle) * _bSeed;
            var velocity = new Vector2(xSpeed, ySpeed);

            RpcInvokeProjectile(pos, velocity);
        }

        [Mirror.ClientRpc]
        public void RpcInvokeProjectile(Vector3 point, Vector3 velocity)
        {
            try
            {
                // Each client takes the bullet from the pool, and any exception is logged rather
                // than thrown.
                var p = LeanPool.Spawn(bullet, point, Quaternion.identity).GetComponent<ProjectileController>();
                p.Shoot(velocity);
                p.timeAlive = bulletDuration;
                // Hits from the bullet use the arm's stats.
                p.GetComponent<HurtDamager>()._stats = stats;
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex);
            }
        }
    }
}
