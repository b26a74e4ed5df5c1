using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Dravirel.AI;

namespace Dravirel.BehaviourDesignerActions
{
    using Time = UnityEngine.Time;
    /// <summary>
    /// Hit reaction: cancels the mob skill, holds the mob still with the Damage flag on for
    /// timeTakingDamage seconds, then succeeds.
    /// </summary>
    class TakingDamage : Action
    {
        Rigidbody2D rb2d;
        Animator _animator;

        public SharedObject mobSkill;
        public MobSkill skill;

        private bool turnOffScapegoat;

        [Tooltip("Time in state")]
        public SharedFloat timeTakingDamage;
        private float entryTime;

        [Tooltip("The GameObject this Task is invoked to")]
        public SharedGameObject owner;

        public override void OnAwake()
        {
            rb2d = owner.Value.GetComponent<Rigidbody2D>();
            _animator = GetComponent<Animator>();
            // mobSkill must hold a MobSkill, or this cast throws on awake.
            skill = (MobSkill)mobSkill.Value;
        }

        // Called when this Task is enabled and is about to run for the first time.
        public override void OnStart()
        {
            entryTime = Time.time;
            // Cancelled on entry so a skill in progress does not play out during the hit.
            skill.Cancel();
            _animator.SetBool("Damage", true);
        }

        // Called when this Task is evaluated to determine the return value. 
        // OnUpdate is called when the task is no longer dormant, until its tree is disabled (completing, aborting, ending)
        // OnUpdate returns Success or Failure if this task had to perform an action - the task is disabled once an action completes - OR if it is conditional
        public override TaskStatus OnUpdate()
        {
            if(rb2d == null)
            {
                _animator.SetBool("Damage", false);
                return TaskStatus.Failure;
            }

            // The Damage flag is cleared on every exit path so the animator leaves the hit pose.
            if(entryTime + timeTakingDamage.Value < Time.time)
            {
                _animator.SetBool("Damage", false);
                // Cancelled again on exit, in case a skill was started while the mob was hit.
                skill.Cancel();
                return TaskStatus.Success;
            }

            _animator.SetFloat("Speed", 0);
            // Reapplied each update so knockback or other input cannot slide the mob horizontally.
            rb2d.velocity = new Vector2(0, rb2d.velocity.y);

            return TaskStatus.Running;
        }
    }
}
