/*
 * Drives ladder climbing for a networked character. Only the client with authority runs the
 * trigger callbacks and Update. The trigger callbacks record whether a "Ladder", "ClimbIn" or
 * "LadderEnd" trigger is touched. Update reads the Vertical axis of Rewired player 0 to grab, move
 * on, leave, climb into or climb out of a ladder. While climbing, gravity is zeroed and Climb or
 * Down store a target velocity in _globalSpeed, which FixedUpdate applies each physics step;
 * StopClimbing restores the gravity scale saved in Start. The climbing flag goes through the
 * server to the other clients, and tweens plus delayed Invoke calls end the climb-in and climb-out
 * phases.
 */
using DG.Tweening;
using Mirror;
using Dravirel.Framework;
using Rewired;
using UnityEngine;

namespace Dravirel.Character.Movement
{
    using Time = UnityEngine.Time;
    public class LadderController : NetworkBehaviour
    {
        /// <summary>
        /// Set true on entering or staying in a "Ladder" trigger and false on leaving one; climbing
        /// input is read only while it is true.
        /// </summary>
        public bool canClimb;

        /// <summary>
        /// True while inside a "ClimbIn" trigger; pushing down there starts a climb into the ladder
        /// from above.
        /// </summary>
        [SerializeField]
        public bool canClimbIn;
        /// <summary>
        /// First child of the last "ClimbIn" trigger entered, used as the target of the climb-in
        /// tween.
        /// </summary>
        private Transform climbInPoint;
        /// <summary>
        /// True from the start of the climb-in tween until Climbing runs 0.5 s later.
        /// </summary>
        private bool climbingIn;
        public GameObject ladder;
        /// <summary>
        /// Applied as speed times the step length, so with a 0.02 s physics step the upward 100
        /// gives a velocity of 2 units per second.
        /// </summary>
        public Vector2 ladderSpeed = new Vector2(0f, 100f);
        public Vector2 downSpeed = new Vector2(0f, 200f);
        private Animator _animator;
        private Rigidbody2D _rigidbody2D;
        /// <summary>
        /// Gravity scale read in Start, put back by StopClimbing after climbing zeroes it.
        /// </summary>
        private float _defaultGravity;
        public bool isClimbing;
        public bool canCrouch = true;
        private HeroControllerManager _heroController;
        /// <summary>
        /// True during the climb-out tween until ClimbingOutStop; it blocks climbing input and the
        /// velocity set in FixedUpdate.
        /// </summary>
        private bool climbingOut;
        public bool isRhys;
        /// <summary>
        /// Unscaled climbing velocity set by Climb and Down, reapplied every physics step by
        /// FixedUpdate.
        /// </summary>
        [SerializeField]
        private Vector2 _globalSpeed;
        /// <summary>
        /// Animator speed restored each frame while climbing: 1 while moving, 0 to hold the pose.
        /// </summary>
        [SerializeField]
        private float _globalAnimationValue;
        /// <summary>
        /// x is the climb-out height above the LadderEnd trigger, y is the tween duration and z is
        /// the delay before climbingOut clears; with (4,1,4) the character rises 4 units over 1 s
        /// and input stays blocked for 4 s.
        /// </summary>
        [SerializeField]
        private Vector3 climbing = new Vector3(4f, 1f, 4f);
        private Player _player;

        private void Start()
        {
            _animator = GetComponent<Animator>();
            _rigidbody2D = GetComponent<Rigidbody2D>();
            _heroController = GetComponent<HeroControllerManager>();
            _defaultGravity = _rigidbody2D.gravityScale;
            _player = ReInput.players.GetPlayer(0);
        }

        private void Update()
        {
            if (!hasAuthority)
                return;

            if (climbingIn || climbingOut || isClimbing)
            {
                _animator.SetBool("Hanging", false);
                _animator.SetFloat("VSpeed", 0f);
            }
            if (!isClimbing)
            {
                _animator.SetBool("ClimbUp", false);
                _animator.SetBool("ClimbDown", false);
            }
            // Crouching blocks only grabbing the ladder, not moving on it; if EnterInClimb grabs
            // it, Climb can already move up in the same frame.
            if (canClimb && !climbingOut)
            {
                if (!_heroController.isCrouched)
                {
                    EnterInClimb();
                }
                ExitClimb();
                Climb();
                Down();
            }
            // Leaving the ladder trigger mid-climb drops the character with its normal gravity.
            if (!canClimb && isClimbing)
            {
                StopClimbing();
            }
            if (isClimbing)
            {
                _animator.SetBool("Hanging", false);
                _heroController.canLanding = false;
                // Refreshed every climbing frame, so once climbing stops it holds the time of the
                // last climbing frame.
                _heroController.fallingStartTime = Time.time;
                canCrouch = false;
                if (!climbingOut)
                {
                    _animator.speed = _globalAnimationValue;
                }
                else
                {
                    _animator.speed = 1f;
                }
            }
            // The climbingIn guard keeps the 0.5 s tween from restarting every frame, and Climbing
            // is invoked when the tween ends.
            if (canClimbIn && !isClimbing && !climbingIn && _player.GetAxisRaw("Vertical") < -JoystickDeadzone.deadZone)
            {
                transform.DOMove(climbInPoint.position, 0.5f);
                climbingIn = true;
                climbingOut = false;
                _animator.Play("climbing_in");
                Invoke("Climbing", 0.5f);
            }
            if (climbingIn)
            {
                _rigidbody2D.gravityScale = 0f;
                _globalSpeed = Vector2.zero;
                _globalAnimationValue = 1f;
                _animator.speed = 1f;
                climbingOut = false;
            }
            if (isClimbing)
            {
                _rigidbody2D.gravityScale = 0f;
                _animator.SetBool("Grounded", true);
            }
            // Only an axis of exactly zero freezes the pose; a nonzero value inside the dead zone
            // leaves the animator speed unchanged.
            if (!climbingIn && isClimbing && _player.GetAxisRaw("Vertical").Equals(0f))
            {
                _animator.speed = 0f;
                _globalAnimationValue = 0f;
            }
            if (!isClimbing)
            {
                _animator.SetBool("ClimbUp", false);
                _animator.SetBool("ClimbDown", false);
            }
        }

        private void FixedUpdate()
        {
            if (isClimbing && !climbingOut)
            {
                // The velocity is reassigned every step, so gravity and collisions cannot build up
                // any speed while on the ladder.
                _rigidbody2D.velocity = _globalSpeed * Time.deltaTime;
            }
        }

        /// <summary>
        /// Up input past the dead zone moves up; an axis of exactly zero stops and freezes. Down
        /// input is left to Down.
        /// </summary>
        private void Climb()
        {
            if (isClimbing)
            {
                if (_player.GetAxisRaw("Vertical") > JoystickDeadzone.deadZone)
                {
                    Vector2 value = ladderSpeed * Time.deltaTime;
                    _globalSpeed = ladderSpeed;
                    _animator.SetBool("ClimbUp", true);
                    _animator.SetBool("ClimbDown", false);
                    _rigidbody2D.velocity = value;
                    _animator.speed = 1f;
                    _globalAnimationValue = 1f;
                }
                else if (_player.GetAxisRaw("Vertical").Equals(0f))
                {
                    if (_rigidbody2D.gravityScale > 0f)
                    {
                        _rigidbody2D.gravityScale = 0f;
                    }
                    _rigidbody2D.velocity = Vector2.zero;
                    _globalSpeed = Vector2.zero;
                    _animator.speed = 0f;
                    _globalAnimationValue = 0f;
                }
            }
        }

        /// <summary>
        /// Runs after Climb, so with zero input off the ground its ClimbDown=true is the value that
        /// stays. On the ground, down input goes to ExitClimb instead.
        /// </summary>
        private void Down()
        {
            if (isClimbing && !_heroController.grounded)
            {
                if (_player.GetAxisRaw("Vertical") < -JoystickDeadzone.deadZone)
                {
                    Vector2 value = downSpeed * Time.deltaTime;
                    _globalSpeed = -downSpeed;
                    _animator.SetBool("ClimbDown", true);
                    _animator.SetBool("ClimbUp", false);
                    _rigidbody2D.velocity = -value;
                    _animator.speed = 1f;
                    _globalAnimationValue = 1f;
                }
                else if (_player.GetAxisRaw("Vertical").Equals(0f))
                {
                    _rigidbody2D.velocity = Vector2.zero;
                    _animator.SetBool("ClimbUp", false);
                    _animator.SetBool("ClimbDown", true);
                    _animator.speed = 0f;
                    _globalSpeed = Vector2.zero;
                    _globalAnimationValue = 0f;
                }
            }
        }

        private void EnterInClimb()
        {
            if (!isClimbing)
            {
                _animator.SetBool("ClimbUp", false);
                if (_player.GetAxisRaw("Vertical") > JoystickDeadzone.deadZone)
                {
                    Climbing();
                }
            }
        }

        /// <summary>
        /// Attaches to the ladder. It is called directly on up input or by Invoke after a climb-in,
        /// and ladder must already be set by a "Ladder" trigger. It snaps x to the ladder
        /// collider's centre and starts with the animation frozen.
        /// </summary>
        private void Climbing()
        {
            isClimbing = true;
            CmdChangeStatus(true);
            _rigidbody2D.gravityScale = 0f;
            _rigidbody2D.velocity = Vector2.zero;
            _animator.SetBool("ClimbDown", true);
            _heroController.isJumping = false;
            _heroController.isRunning = false;
            _heroController.isFalling = false;
            _heroController.move = 0f;
            _heroController.numberOfJumps = 0;
            Vector3 position = transform.position;
            position.x = ladder.GetComponent<Collider2D>().bounds.center.x;
            transform.position = position;
            climbingIn = false;
            _globalAnimationValue = 0f;
            _animator.speed = 0f;
        }

        /// <summary>
        /// Pushing down while grounded on a ladder lets go of it.
        /// </summary>
        private void ExitClimb()
        {
            if (isClimbing && _player.GetAxisRaw("Vertical") < -JoystickDeadzone.deadZone && _heroController.grounded)
            {
                StopClimbing();
            }
        }

        /// <summary>
        /// Runs on the server and relays the flag to every client.
        /// </summary>
        [Command]
        public void CmdChangeStatus(bool value)
        {
            RpcChangeStatus(value);
        }

        [ClientRpc]
        public void RpcChangeStatus(bool value)
        {
            // The owner already set isClimbing locally.
            if (hasAuthority)
                return;
            isClimbing = value;
        }

        public void StopClimbing()
        {
            isClimbing = false;
            CmdChangeStatus(false);
            _rigidbody2D.gravityScale = _defaultGravity;
            _animator.SetBool("ClimbUp", false);
            _animator.SetBool("ClimbDown", false);
            climbingOut = false;
            _animator.speed = 1f;
            // Crouching comes back 0.6 s after leaving, through CantCrouchAfterExitLadder.
            Invoke("CantCrouchAfterExitLadder", 0.6f);
        }

        public void ClimbingOutStop()
        {
            climbingOut = false;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (!hasAuthority)
                return;

            DetectLadder(other);
            if (other.gameObject.CompareTag("LadderEnd"))
            {
                ClimbPlatform(other.transform.position);
            }
            if (other.CompareTag("ClimbIn"))
            {
                canClimbIn = true;
                climbInPoint = other.gameObject.transform.GetChild(0);
            }
        }

        /// <summary>
        /// StopClimbing clears climbingOut, so it must run before climbingOut is set true here.
        /// </summary>
        private void ClimbPlatform(Vector2 climbOutPoint)
        {
            // Ignored when not climbing or while already climbing in or out, so the same trigger
            // cannot restart the climb-out.
            if (isClimbing && !climbingOut && !climbingIn)
            {
                StopClimbing();
                _animator.speed = 1f;
                _animator.Play("climbing_out");
                climbingOut = true;
                _globalAnimationValue = 1f;
                // With a LadderEnd at y=10 and climbing.x=4 the tween ends at y=14; if isRhys, it
                // ends at 13.
                transform.DOMoveY(isRhys ? climbOutPoint.y + 3f : climbOutPoint.y + climbing.x, climbing.y);
                Invoke("ClimbingOutStop", climbing.z);
            }
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            if (!hasAuthority)
                return;

            // Repeated every physics step, so canClimb turns true again if leaving one of two
            // overlapping ladders cleared it.
            DetectLadder(other);
            if (other.CompareTag("ClimbIn"))
            {
                canClimbIn = true;
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (!hasAuthority)
                return;

            DetectLadderOut(other);
            if (other.CompareTag("ClimbIn"))
            {
                canClimbIn = false;
            }
        }

        private void DetectLadder(Collider2D other)
        {
            if (other.CompareTag("Ladder"))
            {
                canClimb = true;
                ladder = other.gameObject;
            }
        }

        private void DetectLadderOut(Collider2D other)
        {
            if (other.CompareTag("Ladder"))
            {
                canClimb = false;
                // ladder still refers to the ladder that was just left.
                ladder = other.gameObject;
            }
        }

        private void CantCrouchAfterExitLadder()
        {
            canCrouch = true;
        }
    }
}
