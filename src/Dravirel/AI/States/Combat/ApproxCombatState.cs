/*
 * Steers a flying enemy straight at its target during combat, stopping within 2 units and flipping
 * its sprite to face the target. Enter and each Execute recompute the direction, and FixedExecute
 * applies it as velocity. Execute asks the FlyGhostApprox to leave combat once the target is
 * _distanceToQuit or more away. Exit zeroes the velocity so the next state starts at rest.
 */
using UnityEngine;

namespace Dravirel.AI.States.Combat
{
    using Time = UnityEngine.Time;
    public class ApproxCombatState : IState
    {
        private StateMachine _stateMachine;
        private Rigidbody2D _rigidbody2D;
        private Vector2 _direction;
        private float yPosition;
        private float _speed;
        private Animator _animator;
        private Transform _target;
        private Transform _transform;
        private FlyGhostApprox _flyGhost;
        private float _distanceToQuit;
        

        public ApproxCombatState(StateMachine stateMachine, Rigidbody2D rigidbody2D, float speed, Transform transform, Transform target, FlyGhostApprox flyGhostApprox, float distance)
        {
            _stateMachine = stateMachine;
            _rigidbody2D = rigidbody2D;
            _speed = speed;
            _transform = transform;
            _target = target;
            _flyGhost = flyGhostApprox;
            _distanceToQuit = distance;
        }
            
        public void Enter()
        {
            DefineDirection();
        }

        public void Execute()
        {
            DefineDirection();
            if (_target != null)
            {
                TargetIsFar();
            }
        }
        
        public void FixedExecute()
        {
            // During a physics step, Time.deltaTime returns the fixed step. So speed 100 with a
            // 0.02 step gives 2 units per second. The velocity is replaced, not added to.
            Vector2 velocity = _speed * Time.deltaTime * _direction;
            _rigidbody2D.velocity = velocity;
        }

        public void Exit()
        {
            _rigidbody2D.velocity = Vector2.zero;
        }

        public void DefineDirection()
        {
            if (_target != null)
            {
                // Within 2 units the direction becomes zero, so FixedExecute holds the enemy still
                // while its facing stays as it was.
                if(Vector2.Distance(_transform.position, _target.position) <= 2)
                {
                    _direction = Vector2.zero;
                    return;
                }
                _direction = new Vector2(_target.position.x-_transform.position.x, _target.position.y-_transform.position.y).normalized;
                
                // Scale x becomes 1 when the target is to the left and -1 when it is to the right.
                // An equal x keeps the current facing.
                if (_transform.position.x > _target.position.x)
                {
                    Vector3 localScale = _rigidbody2D.transform.localScale;
                    localScale.x = 1;
                    _rigidbody2D.transform.localScale = localScale;
                }
                else if (_transform.position.x < _target.position.x)
                {
                    Vector3 localScale = _rigidbody2D.transform.localScale;
                    localScale.x = -1;
                    _rigidbody2D.transform.localScale = localScale;
                }
            }
        }

        private void TargetIsFar()
        {
            if(Vector2.Distance(_target.position, _transform.position) >= _distanceToQuit)
            {
                _flyGhost.GetOutCombat();
            }
        }
    }
}
