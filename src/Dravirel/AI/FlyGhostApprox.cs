/*
 * Runs a flying enemy's behaviour through a StateMachine, with coroutines choosing the state.
 * Outside combat it loops between wandering and idle. Each ApplyHit shows the hit state for
 * hitTime. Death disables physics and destroys the object. Combat uses an ApproxCombatState built
 * fresh on entry. Update and FixedUpdate only forward to the state machine. The attacking flag and
 * _target decide whether a hit ends in combat or back in the wander loop.
 */
using System.Collections;
using System.Collections.Generic;
using Dravirel.AI.States;
using Dravirel.AI.States.Combat;
using UnityEngine;

namespace Dravirel.AI
{
    using Time = UnityEngine.Time;
    public class FlyGhostApprox : MonoBehaviour
    {
        #region  Variables
        [Header("How behaviour")]
        public float walkSpeed = 450f;
        public float timeToIdle = 5f;

        [Header("Hit")]
        public Transform attacker;
        public float hitTime = 0.7f;

        [Header("Death")]
        public float timeToDeath = 0.7f;

        [Header("Attack")]
        public bool attacking = false;
        [SerializeField] private float _distanceToGiveUpAggro;

        // States values
        private StateMachine _stateMachine;
        private Rigidbody2D _rigidbody2D;
        private Animator _animator;
        private IState _wandering; 
        private IState _idle;
        private IState _hit;
        private IState _death;

        // Chased target
        Transform _target;
        #endregion

        #region State Machine / Timer
        // Start is called before the first frame update
        void Start()
        {
            // Init rigibody and working states
            _rigidbody2D = this.GetComponent<Rigidbody2D>();
            _animator = this.GetComponent<Animator>();

            _stateMachine = new StateMachine();

            // Init states passing rigidbody for physycs
            _wandering = new FlyGhostWanderingState(_stateMachine, _rigidbody2D, walkSpeed, _animator);
            _idle = new IdleState(_stateMachine, _rigidbody2D);
            _hit = new HitState(_stateMachine, _rigidbody2D, _animator);
            _death = new DieState(_stateMachine, _rigidbody2D, _animator);

            // Started by name because StopCoroutine(string) only stops coroutines started through
            // the string overload, and every method here stops this loop that way.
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

            // WaitForSecondsRealtime uses unscaled time, so with timeToIdle = 5 the mob wanders 5
            // real seconds and idles 5 even when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(timeToIdle);

            _stateMachine.ChangeState(_idle);

            yield return new WaitForSecondsRealtime(timeToIdle);

            // Each pass starts a fresh copy and then ends, so callers must stop it by name before
            // starting another or two loops would interleave.
            StartCoroutine("NonCombatTransistor");
        }
        #endregion

        public void ApplyHit(float damage, GameObject attacker)
        {
            this.attacker = attacker.transform;
            this.Flip(attacker.transform.position);
            // Stopping first resets the timer: a second hit 0.5 s into a 0.7 s hitTime holds the
            // hit state a full 0.7 s from the second hit.
            StopCoroutine("HitTransistor");
            StartCoroutine("HitTransistor");
        }

        public void Death()
        {
            StartCoroutine("DeathRoutine");
        }

        public IEnumerator HitTransistor()
        {
            StopCoroutine("NonCombatTransistor");
            // Hit
            _stateMachine.ChangeState(_hit);
            yield return new WaitForSecondsRealtime(hitTime);

            // After a hit the mob returns to combat if it still has a target, otherwise to wandering.
            if (attacking && _target != null)
            {
                // A new combat state is built each time, aimed at the _target saved by
                // TransitToAttack.
                _stateMachine.ChangeState(new ApproxCombatState(_stateMachine, _rigidbody2D, walkSpeed, this.transform, _target, this, _distanceToGiveUpAggro));
            }
            else
            {
                attacking = false;
                StartCoroutine("NonCombatTransistor");
            }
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

            // The death state is set one frame later, after the coroutine stops above.
            yield return null;

            _stateMachine.ChangeState(_death);
            Destroy(this.gameObject, timeToDeath);
        }

        private void Flip(Vector2 position)
        {
            // Ghost at x = 3 and attacker at x = 1 gives scale.x = 1, attacker at x = 5 gives -1,
            // and equal x leaves the scale as it was.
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

        public void TransitToAttack(Collider2D target)
        {
            // While attacking, further calls are ignored and the first target is kept until
            // GetOutCombat, or a hit that finds no target, clears the flag.
            if (!attacking)
            {
                StopCoroutine("NonCombatTransistor");
                _target = target.transform;
                _stateMachine.ChangeState(new ApproxCombatState(_stateMachine, _rigidbody2D, walkSpeed, this.transform, target.transform, this, _distanceToGiveUpAggro));
                attacking = true;
            }
        }

        public void GetOutCombat()
        {
            // Both are stopped first so neither a pending HitTransistor nor an old loop runs
            // beside the new one.
            StopCoroutine("HitTransistor");
            StopCoroutine("NonCombatTransistor");
            StartCoroutine("NonCombatTransistor");
            attacking = false;
        }
    }
}
