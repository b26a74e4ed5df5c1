/*
 * Runs one enemy skill on a pair of timers. Use or the projectile coroutine starts the skill: it
 * sets the animator bool named by paramName and marks isUsing. Update ends the skill once animTime
 * has passed since it started. Area, summon and projectile skills fire their effect from a
 * coroutine after their own delay, while a plain Use only plays the animation. The cooldown counts
 * from the moment Update ends the use. Cancel stops any pending launch and clears both flags.
 */
using System.Collections;
using Dravirel.Combat;
using Dravirel.DefinitiveCombat;
using UnityEngine;

namespace Dravirel.AI
{
    using Time = UnityEngine.Time;
    public class MobSkill : MonoBehaviour
    {
        [Header("Is it projectile")]
        public bool isProjectile;
        public Launcher launcher;
        public float delay = 1f;

        [Header("Is it Area")]
        public bool isArea;
        public AreaInstantiator instantiator;
        public float areaDelay = 1f;

        [Header("Is it Summon")]
        public bool isSummon;
        public SummonController summonController;
        public float summonDelay = 1f;

        [Header("Time")]
        public bool isUsing;
        public bool canUse;

        public float cooldown = 3f;
        float lastUse;

        [Header("Animation")]
        public Animator _animator;
        public string paramName;

        public float animTime;
        float lastAnim;

        void Update()
        {
            // Cooldown
            if(!canUse && !isUsing && lastUse + cooldown < Time.time)
            {
                canUse = true;
            }
            
            // Stop
            if(isUsing && lastAnim + animTime < Time.time)
            {
                canUse = false;
                isUsing = false;
                
                if(_animator != null)
                {
                    _animator.SetBool(paramName, false);
                }

                // Resetting lastUse here makes the cooldown run from the end of the animation, not
                // from its start.
                lastUse = Time.time;
            }
        }

        public void Use()
        {
            if(canUse && !isUsing)
            {
                if(isArea)
                {
                    // The coroutine is started by name, so Cancel's StopAllCoroutines can drop it
                    // before its delay ends. The coroutine checks canUse and isUsing again itself.
                    StartCoroutine("LaunchAreaRoutine");
                    return;
                }

                if(isSummon)
                {
                    StartCoroutine("LaunchSummonRoutine");
                    return;
                }

                // This path runs when neither isArea nor isSummon is set. The animation runs
                // through Update's stop path, and nothing is launched here.
                isUsing = true;
                if(_animator != null)
                {
                    _animator.SetBool(paramName, true);
                }
                lastAnim = Time.time;
                canUse = false;
                lastUse = Time.time;
                
            }
        }

        public void UseProjectile(Vector2 targetPosition)
        {
            // The target position is carried into the coroutine, which checks canUse and isUsing
            // before doing anything.
            StartCoroutine(LaunchProjectileRoutine(targetPosition));
        }

        public IEnumerator LaunchProjectileRoutine(Vector2 targetPosition)
        {
            if(canUse && !isUsing)
            {
                isUsing = true;
                if(_animator != null)
                {
                    _animator.SetBool(paramName, true);
                }
                lastAnim = Time.time;
                canUse = false;
                // If Cancel runs during this wait, the launcher is never called.
                yield return new WaitForSeconds(delay);

                launcher.LaunchOnNetworkWithPosition(targetPosition);

                lastUse = Time.time;
            }
        }

        public IEnumerator LaunchAreaRoutine()
        {
            if(canUse && !isUsing)
            {
                isUsing = true;
                if(_animator != null)
                {
                    _animator.SetBool(paramName, true);
                }
                lastAnim = Time.time;
                canUse = false;
                yield return new WaitForSeconds(areaDelay);

                instantiator.MobInstantiateOnNetwork();

                lastUse = Time.time;
            }
        }

        public IEnumerator LaunchSummonRoutine()
        {
            if(canUse && !isUsing)
            {
                isUsing = true;
                if(_animator != null)
                {
                    _animator.SetBool(paramName, true);
                }
                lastAnim = Time.time;
                canUse = false;
                yield return new WaitForSeconds(summonDelay);

                summonController.SpawnMinion();

                lastUse = Time.time;
            }
        }

        public void Cancel()
        {
            // Coroutines are stopped first so no pending projectile, area or summon fires. canUse
            // stays false, so the cooldown counts from the last lastUse value.
            StopAllCoroutines();
            if(_animator != null)
            {
                _animator.SetBool(paramName, false);
            }
            isUsing = false;
            canUse = false;
        }
    }
}
