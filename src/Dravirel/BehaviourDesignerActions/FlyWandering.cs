/*
 * Flying wander action that sends the owner in a random diagonal direction for timeWandering
 * seconds, then stops it and succeeds. OnStart picks the horizontal and vertical signs and records
 * the start time. OnUpdate watches the clock and the unit's paralized and snared flags.
 * OnFixedUpdate applies the speed and turns the sprite, using the random offset drawn once in
 * OnAwake.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

using Dravirel;

namespace Dravirel.BehaviourDesignerActions
{
    using Action = BehaviorDesigner.Runtime.Tasks.Action;
    using Time = UnityEngine.Time;
    class FlyWandering : Action
    {
        private int dir = 1;
        private int vDir = 1;
        public float timeWandering = 5f;
        private float variation = 15f;

        public SharedBool facingLeft;
        public SharedGameObject owner;

        private Rigidbody2D rb2d;
        private Vector2 speed;
        private Unit unit;
        private Animator _animator;

        private float entryTime;
        private float choosenVariation;

        public override void OnAwake()
        {
            rb2d = owner.Value.GetComponent<Rigidbody2D>();
            unit = GetComponent<Unit>();
            _animator = GetComponent<Animator>();
            // Offset between -15 and 15, added to moveSpeed and kept for the life of this task
            // instance.
            choosenVariation = UnityEngine.Random.Range(-variation, variation);
        }

        public override void OnStart()
        {
            // The integer Range(0, 101) yields 0 to 100, so 51 values (50 to 100) pick 1 and 50
            // values (0 to 49) pick -1. Each axis is drawn independently, so the move is always
            // diagonal.
            if (UnityEngine.Random.Range(0, 101) >= 50)
            {
                dir = 1;
            }
            else
            {
                dir = -1;
            }

            if (UnityEngine.Random.Range(0, 101) >= 50)
            {
                vDir = 1;
            }
            else
            {
                vDir = -1;
            }

            entryTime = Time.time;
        }

        public override TaskStatus OnUpdate()
        {
            if (rb2d == null)
            {
                return TaskStatus.Failure;
            }

            // Succeeds once timeWandering seconds have passed since OnStart. With the default 5
            // and a start at 2.0, that is the first tick after 7.0.
            if((timeWandering + entryTime) < Time.time)
            {
                rb2d.velocity = Vector2.zero;
                return TaskStatus.Success;
            }

            // The directions stay zero for the rest of this run; only the next OnStart picks new
            // ones.
            if (unit.paralized || unit.snared)
            {
                dir = 0;
                vDir = 0;
                rb2d.velocity = Vector2.zero;
            }

            return TaskStatus.Running;
        }

        public override void OnFixedUpdate()
        {
            // No 1.5 factor here, so wandering is slower than chasing at the same moveSpeed and
            // offset.
            rb2d.velocity = new Vector2((unit.moveSpeed + choosenVariation) * dir * Time.fixedDeltaTime, (unit.moveSpeed + choosenVariation) * vDir * Time.fixedDeltaTime);
            FlipTo(new Vector2(owner.Value.transform.position.x + dir, owner.Value.transform.position.y));
        }

        public void FlipTo(Vector2 pos)
        {
            Vector3 newScale = owner.Value.transform.localScale;

            if (owner.Value.transform.position.x > pos.x)
            {
                if (!facingLeft.Value)
                {
                    newScale.x = 1;
                    facingLeft.Value = true;
                }
            }
            else if (facingLeft.Value)
            {
                newScale.x = -1;
                facingLeft.Value = false;
            }

            owner.Value.transform.localScale = newScale;
        }
    }
}
