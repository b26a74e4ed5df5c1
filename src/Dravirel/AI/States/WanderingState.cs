/*
 * Walks a ground enemy left or right, chosen at random on entry, and turns it around when it stops
 * making progress. Execute feeds the direction to the animator's Speed float. FixedExecute sets
 * the horizontal velocity and, about once per second, runs Sensor. Sensor flips the direction and
 * facing if horizontal speed has dropped under 0.1. Exit stops the body and sets Speed to 0.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Dravirel.AI.States
{
    using Time = UnityEngine.Time;
    public class WanderingState : IState
    {
        private StateMachine _stateMachine;
        private Rigidbody2D _rigidbody2D;
        private Vector2 _direction;
        private float _speed;
        private Animator _animator;
        private LayerMask _obstacleLayer;
        private bool _facingRight;
        private float _lastSensorCheck;
        private float frontSensorLength = 5f;
        private float _sensorTime = 1f;

        public WanderingState(StateMachine stateMachine, Rigidbody2D rigidbody2D, float speed, Animator animator)
        {
            _stateMachine = stateMachine;
            _rigidbody2D = rigidbody2D;
            _speed = speed;
            _animator = animator;
        }
            
        public void Enter()
        {
            // Float Random.Range includes both ends, so right is picked for 51 of the 101 range.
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
            // Starting the sensor timer here gives the enemy a full second to build up speed.
            // Without it, the first stall check could see zero velocity and flip the enemy at
            // once.
            _lastSensorCheck = Time.time;
        }

        public void Execute()
        {
            // The direction is a unit vector along x, so Speed is 1 while walking.
            _animator.SetFloat("Speed", Mathf.Abs(_direction.x));
        }
        

        public void FixedExecute()
        {
            if(Time.time >= _lastSensorCheck + _sensorTime)
            {
                Sensor();
            }
            
            Vector2 velocity = _speed * Time.deltaTime * _direction;
            // The vertical velocity is copied back so gravity keeps acting; only x is driven here.
            velocity.y = _rigidbody2D.velocity.y;
            _rigidbody2D.velocity = velocity;
            
        }

        public void Exit()
        {
            _rigidbody2D.velocity = Vector2.zero;
            _animator.SetFloat("Speed", 0);
        }
        
        private void Sensor()
        {
            Debug.Log("<size='22' color='blue'>CHECOU!</size>");
            
            // A horizontal speed under 0.1 is read as being blocked, because FixedExecute
            // otherwise keeps it at speed times the step.
            if(Mathf.Abs(_rigidbody2D.velocity.x) < .1f)
            {
                if (_facingRight)
                {
                    _direction = Vector2.left;
                    Vector3 localScale = _rigidbody2D.transform.localScale;
                    localScale.x = 1;
                    _rigidbody2D.transform.localScale = localScale;
                    _facingRight = false;
                }
                else
                {
                    _direction = Vector2.right;
                    Vector3 localScale = _rigidbody2D.transform.localScale;
                    localScale.x = -1;
                    _rigidbody2D.transform.localScale = localScale;
                    _facingRight = true;
                }
            }

            _lastSensorCheck = Time.time;
        }
    }
}
