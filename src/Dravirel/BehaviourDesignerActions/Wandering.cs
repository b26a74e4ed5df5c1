using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using TordeVel.Movement;

namespace Dravirel.BehaviourDesignerActions
{
    using Time = UnityEngine.Time;
    /// <summary>
    /// Walks in a random direction for timeWandering seconds, facing the way it walks, then stops
    /// and succeeds.
    /// </summary>
    class Wandering : Action
    {
        [Tooltip("Time wandering")]
        public float timeWandering = 5f;
        private float entryTime;

        [Tooltip("If mob is looking left")]
        public SharedBool facingLeft;
        [Tooltip("The GameObject this Task is invoked to")]
        public SharedGameObject owner;

        // Cache
        Rigidbody2D rb2d;

        // Sides
        private int dir = 1;
        private Vector2 speed;

        private Unit unit;
        private Animator _animator;

        private bool turnOffScapegoat;
        Scapegoat scapegoat;

        private float variation = 15f;
        private float choosenVariation;

        public override void OnAwake()
        {
            rb2d = owner.Value.GetComponent<Rigidbody2D>();
            scapegoat = GetComponent<Scapegoat>();
            unit = GetComponent<Unit>();
            _animator = GetComponent<Animator>();
            
            // The speed offset is rolled once for each task instance, so one mob keeps the same
            // pace across runs while mobs differ by up to 15.
            choosenVariation = Random.Range(-variation, variation);

        }

        // Called when this Task is enabled and is about to run for the first time.
        public override void OnStart()
        {
            // Range(0, 101) gives 0 to 100; 51 of 101 values are at least 50, so right is slightly
            // favoured.
            if (Random.Range(0, 101) >= 50)
                dir = 1;
            else
                dir = -1;
            
            entryTime = Time.time;
        }

        // Called when this Task is evaluated to determine the return value. 
        // OnUpdate is called when the task is no longer dormant, until its tree is disabled (completing, aborting, ending)
        // OnUpdate returns Success or Failure if this task had to perform an action - the task is disabled once an action completes - OR if it is conditional
        public override TaskStatus OnUpdate()
        {
            if(rb2d == null)
            {
                return TaskStatus.Failure;
            }
            
            // With timeWandering 5, a run that started at t=10 succeeds on the first update after
            // t=15.
            if (timeWandering + entryTime < Time.time)           // Ends wandering times in this state
            {
                _animator.SetFloat("Speed", 0);
                rb2d.velocity = Vector2.zero;
                return TaskStatus.Success;
            }
            _animator.SetFloat("Speed", 1);
            // dir stays 0 until the next OnStart, so a mob that was paralysed or snared stays put
            // for the rest of this run even after it recovers.
            if (unit.paralized || unit.snared)
            {
                dir = 0;
                _animator.SetFloat("Speed", 0);
                rb2d.velocity = Vector2.zero;
            }
            return TaskStatus.Running;
        }
        // Called every physics step
        public override void OnFixedUpdate()
        {
            // This runs even after Success or paralysis; with dir 0 it writes zero horizontal
            // speed.
            rb2d.velocity = new Vector2((unit.moveSpeed + choosenVariation) * dir * Time.fixedDeltaTime, rb2d.velocity.y);
            // With dir 0 the target point equals the mob's x, which takes the else branch and
            // turns the mob right.
            FlipTo(new Vector2(owner.Value.transform.position.x + dir, owner.Value.transform.position.y));
        }

        public void FlipTo(Vector2 pos)
        {
            var scale = owner.Value.transform.localScale;

            if (owner.Value.transform.position.x > pos.x)
            {
                // If not is looking left
                if (!facingLeft.Value)
                {
                    scale.x = 1;
                    facingLeft.Value = true;
                }
            }
            else
            {
                if (facingLeft.Value)
                {
                    scale.x = -1;
                    facingLeft.Value = false;
                }
            }

            owner.Value.transform.localScale = scale;
        }
    }
}
