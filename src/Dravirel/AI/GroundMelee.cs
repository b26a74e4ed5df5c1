/*
 * Runs a ground enemy through a StateMachine using coroutines. It loops between wandering and
 * idle. Each ApplyHit holds the hit state for hitTime and then restarts that loop. Death stops
 * both coroutines and destroys the object. Update and FixedUpdate only forward to the state
 * machine, so all movement comes from the current state.
 */
using System.Collections;
using System.Collections.Generic;
using Dravirel.AI.States;
using UnityEngine;

namespace Dravirel.AI
{
    using Time = UnityEngine.Time;
    public class GroundMelee : MonoBehaviour
    {
        #region  Variables
        public float walkSpeed = 450f;
        public float timeToIdle = 5f;

        public Transform attacker;
        public float hitTime = 0.7f;

        public float timeToDeath = 0.7f;

        // States values
        private StateMachine _stateMachine;
        private Rigidbody2D _rigidbody2D;
        private  Animator _animator;
        private IState _wandering; 
        private IState _idle;
        private IState _hit;
        private IState _death;
        #endregion

        #region State Machine / Timer
        // Start is called before the first frame update
        void Start()
        {
            // Init rigibody
            _rigidbody2D = this.GetComponent<Rigidbody2D>();
            _animator = this.GetComponent<Animator>();

            _stateMachine = new StateMachine();

            // Init states passing rigidbody for physycs
            _wandering = new WanderingState(_stateMachine, _rigidbody2D, walkSpeed, _animator);
            _idle = new IdleState(_stateMachine, _rigidbody2D);
            _hit = new HitState(_stateMachine, _rigidbody2D, _animator);
            _death = new DieState(_stateMachine, _rigidbody2D, _animator);

            // Started by name so that HitTransistor and DeathRoutine can stop it with
            // StopCoroutine(string).
            StartCoroutine("NonCombatTransistor");
        }

        // Update is called once per frame
        void Update()
        {
            _stateMachine.Update();
        }

        private void FixedUpdate()
        {
            _stateMachine.FixedUpdate();
        }

        // Using this timer creates an infinite bucle of idle->walking->idle...
        private IEnumerator NonCombatTransistor()
        {
            // Initial default state
            _stateMachine.ChangeState(_wandering);

            // Unscaled waits: with timeToIdle = 5 each phase lasts 5 real seconds regardless of
            // Time.timeScale.
            yield return new WaitForSecondsRealtime(timeToIdle);

            _stateMachine.ChangeState(_idle);

            yield return new WaitForSecondsRealtime(timeToIdle);

            StartCoroutine("NonCombatTransistor");
        }
        #endregion

        public void ApplyHit(float damage, GameObject attacker)
        {
            this.attacker = attacker.transform;
            this.Flip(attacker.transform.position);
            // Restarting resets the hit timer, so repeated hits extend the hit state to hitTime
            // after the latest hit.
            StopCoroutine("HitTransistor");
            StartCoroutine("HitTransistor");
        }

        public void Death()
        {
            StartCoroutine("DeathRoutine");
        }

        public IEnumerator HitTransistor()
        {
            // Without this stop, the wander loop would switch states out from under the hit state.
            StopCoroutine("NonCombatTransistor");
            // Hit
            _stateMachine.ChangeState(_hit);
            yield return new WaitForSecondsRealtime(hitTime);

            // The loop always restarts from wandering after a hit.
            StartCoroutine("NonCombatTransistor");
        }

        public IEnumerator DeathRoutine()
        {
            _rigidbody2D.gravityScale = 0f;

            // Disable all colliders
            foreach(Collider2D c in this.GetComponents<Collider2D>())
            {
                c.enabled = false;
            }


            // Prevent charging new states
            StopCoroutine("HitTransistor");
            StopCoroutine("NonCombatTransistor");

            // The death state is applied one frame after the stops above.
            yield return null;

            _stateMachine.ChangeState(_death);
            Destroy(this.gameObject, timeToDeath);
        }

        private void Flip(Vector2 position)
        {
            // Mob at x = 3 and attacker at x = 1 gives scale.x = 1, attacker at x = 5 gives -1,
            // and equal x changes nothing.
            if(this.transform.position.x > position.x)
            {
                Vector3 scale = this.transform.localScale;
                scale.x = 1;

                this.transform.localScale = scale;
            }
            else if (this.transform.position.x < position.x)
            {
                Vector3 scale = this.transform.localScale;
                scale.x = -1;

                this.transform.localScale = scale;
            }
        }
    }
}
