/*
 * Makes a flying enemy drift along one diagonal, chosen at random on entry as left or right and up
 * or down, with its sprite flipped to match. FixedExecute applies that direction as velocity on
 * every physics step, and there is no turning while the state lasts. Exit stops the body.
 */
using UnityEngine;

namespace Dravirel.AI.States
{
    using Time = UnityEngine.Time;
    public class FlyGhostWanderingState : IState
    {
        private StateMachine _stateMachine;
        private Rigidbody2D _rigidbody2D;
        private Vector2 _direction;
        private Vector2 _yDirection;
        private Vector2 _normalizedDirection;
        private float _speed;
        private Animator _animator;
        private LayerMask _obstacleLayer;
        private bool _facingRight;
        private float _lastSensorCheck;
        private float _sensorTime = 1f;

        public FlyGhostWanderingState(StateMachine stateMachine, Rigidbody2D rigidbody2D, float speed, Animator animator)
        {
            _stateMachine = stateMachine;
            _rigidbody2D = rigidbody2D;
            _speed = speed;
            _animator = animator;
        }
            
        public void Enter()
        {
            // Random.Range with floats includes both ends, so rolls from 50 to 101 pick right: a
            // little over half the range, 51 of 101.
            if (Random.Range(0f, 101f) >= 50f)
            {
                _direction = Vector2.right;
                Vector3 localScale = _rigidbody2D.transform.localScale;
                localScale.x = -1;
                _rigidbody2D.transform.localScale = localScale;
                _facingRight = true;
            }
            else
            {
                _direction = Vector2.left;
                Vector3 localScale = _rigidbody2D.transform.localScale;
                localScale.x = 1;
                _rigidbody2D.transform.localScale = localScale;
                _facingRight = false;
            }

            if (Random.Range(0f, 101f) >= 50f)
            {
                _yDirection = Vector2.up;
            }
            else
            {
                _yDirection = Vector2.down;
            }

            // Normalizing keeps diagonal speed equal to straight speed: (1, 1) becomes about
            // (0.707, 0.707).
            _normalizedDirection = (_direction + _yDirection).normalized;
            _lastSensorCheck = Time.time;
        }

        public void Execute()
        {
        }
        

        public void FixedExecute()
        {
            // Both axes are overwritten on each step, so any vertical velocity from physics is
            // replaced by the chosen diagonal.
            Vector2 velocity = _speed * Time.deltaTime * _normalizedDirection;
            _rigidbody2D.velocity = velocity;
        }

        public void Exit()
        {
            _rigidbody2D.velocity = Vector2.zero;
        }
    }
}
