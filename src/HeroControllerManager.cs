/*
 * Drives a networked 2D hero's movement on the client that has authority: it reads Rewired input
 * each frame, probes ground, wall and water with overlap circles, and runs state handlers for
 * turning, running, crouching, jumping, falling, hanging, swimming and dashing. Those handlers
 * share a set of public state flags (isJumping, isFalling, isHanging, isDashing and others), which
 * FixedUpdate then turns into Rigidbody2D velocity and forces. Timed phases such as dash,
 * wall-jump impulse, hang cooldown and stop animation run as coroutines that set and clear the
 * same flags. Each Update ends by copying facing, ground, hang and ladder state to the Unit
 * component, and wing visuals are mirrored to other clients through Mirror commands and client
 * RPCs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dravirel.Character.Movement;
using Rewired;
using Dravirel.Framework;
using UnityEngine.Events;
using Project.Framework.Fishing;
using Dravirel.Singletons;
using Dravirel.Combat.Hero;
using Dravirel.Buff.Scriptable;
using Dravirel.Physics;
using Mirror;
using Photon.Pun;


// Main script that controls the character movement, collisions and states
public class HeroControllerManager : NetworkBehaviour
{
    [Header("Input")]
    public float joystickAnalogStickDeadZone = 0.25f; // avoid weird movements when joystick is released
    /// <summary>
    /// Unfiltered horizontal and vertical axis values; InputPostProcessing turns rawMove into move,
    /// and rawVMove is only read while hanging.
    /// </summary>
    float rawMove, rawVMove;
    /// <summary>
    /// Digital horizontal intent, always -1, 0 or 1 after InputPostProcessing, and multiplied by
    /// movementSpeed in FixedUpdate.
    /// </summary>
    public float move;
    bool jumpJustPressed, jumpHeld, jumpUp;
    bool crouchButton, dashButton, dashButtonUp;
    bool upWaterHeld;

    [Header("Movement")]
    public float movementSpeed = 100f; // Horizontal speed
    public bool facingRight = true; // So we know when we need to spin the character
    public float stopTime = .42f; // As the player leaves the control, a delay before trigger stop animation, so it has time to do the full run cycle
    public Vector2 dashSpeed = new Vector2(50f, 0f); // Special movement
    public float dashTime = 0.25f; // Max dash duration
    bool canDash = true;
    public float dashCooldown = .6f;
    public float dashCatapultVelocity = 25f;
    public float catapultAirDashRatio = .6f;
    public float catapultFlipSpeedModifier = 1f;
    float jumpForce = 700f; // Jump force not weighted by mass
    // Jump force weighted by mass so our character will have the same speed cross-seen
    public float jumpHeight = 5f; // Desired jump height in Unity units, gravity and mass will impact
    public float doubleJumpModifier = .8f; // Double jump ratio regarding single jump magnitude
    public float timeFallingToLanding = .6f; // A delay before triger landing animation, so it has time to fall more than a certain value
    public float gravityScaleWhileHanging = .1f;
    public float fallSpeed = -20f; // Hang velocity
    public float timeCantHangAfterJump = .2f; // Delay to trigger Hang again, to the character climb the wall if the player keeps pressing the stick while jumping
    public bool canHang = true; // Bool control
    /// <summary>
    /// Minimum seconds between OnJump invocations triggered from Update while the jump button is
    /// held.
    /// </summary>
    float jumpEventRate = .1f;
    Player _player;

    [Header("Hang")]
    public float timeJumpWallImpulse = .2f;
    public float timeLockMovementInputImpulse = .05f; // A bit of delay so the input it's not overwritten by FixedUpdate Movement() function after Hang jump
    public float timeLockMovementInputImpulseHang = .08f;
    public Vector2 wallImpulseForce = new Vector2(500f, 25f);
    [Header("Hang Bugfix")]
    public float tolerance = 0.08f;
    public float hangWalk = 0.08f;

    [Header("Water")]
    public float underwaterGravity = .08f;
    public float waterUpSpeed = 800f;
    public float outWaterSpeed = 200f;
    public float outWaterForceTime = .2f;
    public float timeToCheckIfisWaterDown = .5f;

    [Header("Offline")]
    public bool offlineMode;
    private HeroControllerNetworkManager heroNetworkManager;
    PhotonView heroPhotonView;

    LadderController _ladderController;
    FishingController _fishingController;
    HeroCombat _combatController;

    public Rigidbody2D rb2d;

    // getInfosAbout*** variables : auxiliars to get values in a case and insert them on another case. Same logic used to "ladderBool"
    // timeIn*** : time that has passed since one action, in order to control game input inducation to performe an action and the actual action

    // Run vars
    float timeInRunState{
        get{
            return Time.time - runStateStartTime;
        }
    }
    /// <summary>
    /// Time.time when the current run began, set on the first running frame in IsRunning and
    /// cleared via getInfosAboutStop.
    /// </summary>
    float runStateStartTime;
    bool getInfosAboutStop = false;
    bool canStop = false;
    /// <summary>
    /// Horizontal velocity recorded when the run began; canStopRoutine compares it exactly with
    /// canStopDirectionModifier divided by scale x.
    /// </summary>
    float canStopDirection;
    /// <summary>
    /// Set once in Start to movementSpeed * 0.02, so it matches the x velocity FixedUpdate produces
    /// with a 0.02 fixed step, e.g. 100 * 0.02 = 2.
    /// </summary>
    float canStopDirectionModifier;

    // Jump vars
    bool isGroundDash;
    public bool keepDashSpeed = false; // Catapult buff

    Vector2 originalColliderScale;
    Vector2 originalColliderPosition;

    // Jump vars
    [Header("Jump")]
    public bool grounded;
    public LayerMask whatIsGround;
    public Transform groundCheck;
    public float groundCheckRadius;
    public bool canDoubleJump = false;
    public int numberOfJumps = 0;
    public GameObject wings;
    bool getInfosAboutLanding = false;
    /// <summary>
    /// Time.time when the current fall began; timeFalling measures from it to decide whether a high
    /// landing plays.
    /// </summary>
    public float fallingStartTime;
    float timeFalling{
        get{
            return Time.time - fallingStartTime;
        }
    }
    
    /// <summary>
    /// Vertical offset from groundCheck to the ground hit below, so it is negative when ground lies
    /// below, e.g. ground 3 units down gives -3.
    /// </summary>
    float fallingHeight;
    public bool canLanding = false;

    // Animation var
    [Header("Animation variables")]
    public Animator animator;

    // Hero skills and combat controller
    [Header("Hero combat manager")]
    HeroInteractionController heroInteractionController;

    float defaultGravityScale;

    // Hang vars
    [Header("Hang")]
    public bool walled;
    public Transform wallCheck;
    public Transform inverseWallCheck;
    public LayerMask whatIsWall;
    public float wallCheckRadius;
    bool applyWallImpulse;
    bool lockInput;

    // Water vars
    [Header("Water")]
    public Transform waterCheck;
    public Transform waterDownCheck;
    public LayerMask whatIsWater;
    public float waterCheckRadius;
    public bool isWaterDown;
    public bool canCheckIfIsWaterDown;
    
    // State vars
    [Header("State variables")]
    public bool isJumping;
    public bool isFalling;
    public bool isRunning;
    public bool isCrouched;
    public bool isLanding;
    public bool isDashing;
    public bool isHanging;
    public bool isUnderWater;
    Vector2 tempHangVelocity;
    /// <summary>
    /// Together with isOutwaterValuesRestored, makes the water entry and exit setup in
    /// UnderwaterSetup run once per transition instead of every frame.
    /// </summary>
    bool isUnderwaterSetuped = false; // checks if function are done, and prevents function reaching large amount of calls
    bool isOutwaterValuesRestored = true; //Prevent function reachead over calls bug
    Vector2 tempUnderwaterEntryYVelocity;
    Vector2 tempWaterUpVelocity;
    Vector2 tempOutWaterVector;
    float outWaterStartTime;
    float timeOutWater
    {
        get{
            return Time.time - outWaterStartTime;
        }
    }
    public bool applyOutWaterForce = false;
    public ParticleSystemRenderer tempWingsPSR;

    Unit _unit;
    Dravirel.Physics.Knockback _knockback;

    [Header("Events")]
    public UnityEvent OnJump;
    public UnityEvent OnDoubleJump;
    public UnityEvent OnHangJump;
    public UnityEvent OnHang;
    public UnityEvent OnDashStart;
    public UnityEvent OnDashEnd;
    public NetworkIdentity networkIdentity;

    float lastJumpEvent;

    public float jumpTime;
    public Transform hangOutPoint;

    /// <summary>
    /// Caches components, builds the jump impulse from global gravity and jumpHeight, and stores
    /// the rigidbody's gravity scale as the value that later restores return to.
    /// </summary>
    void Start()
    {
        proc = GetComponent<Proc>();
        networkIdentity = GetComponent<NetworkIdentity>();
        _unit = GetComponent<Unit>();
        _player = ReInput.players.GetPlayer(0);
        _knockback = GetComponent<Knockback>();
        rb2d = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        // With gravity magnitude 9.81 and jumpHeight 5 this gives sqrt(2 * 9.81 * 5) ≈ 9.9, used
        // as a velocity change by multiplying by mass in Jump.
        jumpForce = CalculateJumpForce(Physics2D.gravity.magnitude, jumpHeight);
        // Computed from the inspector value only once, while FixedUpdate later replaces
        // movementSpeed with the Unit's moveSpeed every step.
        canStopDirectionModifier = movementSpeed * .02f;
        originalColliderPosition = GetComponent<CapsuleCollider2D>().offset;
        originalColliderScale = GetComponent<CapsuleCollider2D>().size;
        heroInteractionController = GetComponent<HeroInteractionController>();
        _ladderController = GetComponent<LadderController>();
        _fishingController = GetComponent<FishingController>();
        _combatController = GetComponent<HeroCombat>();
        defaultGravityScale = rb2d.gravityScale;
        if (wings != null)
        {
            tempWingsPSR = wings.GetComponent<ParticleSystemRenderer>();
        }
    }

    /// <summary>
    /// After timeToCheckIfisWaterDown seconds, enables the water-down probe only if the hero is
    /// still under water, so a brief dip does not trigger OutWater.
    /// </summary>
    IEnumerator checkWaterDownRoutine()
    {
        yield return new WaitForSeconds(timeToCheckIfisWaterDown);

        if (isUnderWater)
        {
            canCheckIfIsWaterDown = true;
        }
        StopCoroutine("checkWaterDownRoutine");
    }

    // Input and flow control
    public Proc proc;
    /// <summary>
    /// Per-frame flow on the authority client: input, water probe, wall probe and hang, ground
    /// probe, landing lock, turning, run and crouch state, then jump or swim, dash, animation,
    /// post-wall-jump cleanup, hang walk and Unit sync.
    /// </summary>
    void Update()
    {
        // Fires OnJump at most once per jumpEventRate while the lowercase "jump" action is held on
        // the ground and canDoubleJump is set, away from walls and outside a wall impulse.
        if (!isHanging && grounded && _player.GetButton("jump") && Time.time > lastJumpEvent + jumpEventRate && !walled && canDoubleJump && !applyWallImpulse)
        {
            lastJumpEvent = Time.time;
            OnJump.Invoke();
        }

        // Copies that are not the authority only derive facingRight from the sign of scale x and
        // skip all input and physics.
        if(!networkIdentity.hasAuthority)
        {
            if(transform.localScale.x < 0.0f)
            {
                facingRight = false;
            }
            else
            {
                facingRight = true;
            }

            return;
        }

        GetInput();
        InputPostProcessing();
        
        isUnderWater = Physics2D.OverlapCircle(waterCheck.position, waterCheckRadius, whatIsWater);
        // Reads false until checkWaterDownRoutine enables canCheckIfIsWaterDown, so OutWater
        // cannot fire right after entering water.
        isWaterDown = canCheckIfIsWaterDown? Physics2D.OverlapCircle(waterDownCheck.position, waterCheckRadius, whatIsWater) : false;
        UnderwaterSetup(isUnderWater);

        if (!isUnderWater)
        {
            // For tolerance seconds after a hang jump, wall contact is ignored so the hero does
            // not grab the wall just left.
            if(jumpTime + tolerance > Time.time)
            {
                walled = false;
                canHang = false;
                isHanging = false;
            }
            else if (isHanging)
            {
                // Hang flips the hero to face away from the wall, so while hanging the inverse
                // check is the one that points at the wall.
                walled = Physics2D.OverlapCircle(inverseWallCheck.position, wallCheckRadius, whatIsWall);
            }
            else
            {
                walled = Physics2D.OverlapCircle(wallCheck.position, wallCheckRadius, whatIsWall);
            }
        }
        else
        {
            walled = false;
        }

        if (walled)
        {
            if (!grounded)
            {
                Hang();
                if (isHanging)
                {
                    // This condition fix the "Hang" and "Jump" animation blend bug
                    isJumping = false;
                    isFalling = false;
                    // For me also prevents infinite jump
                }
                canDoubleJump = false;
                // Touching a wall in the air resets the jump count, so after leaving the wall a
                // full set of jumps is available again.
                numberOfJumps = 0;
            }   
        }
        else
        {
            HangExit();
        }

        if (!isUnderWater)
        {
            grounded = Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, whatIsGround); //checks for overlap between groundcheck and ground layer
        }
        else
        {
            grounded = false;
        }

        if (grounded)
        {
            WhenGrounded();
        }

        // Polled from animator layer 0 each frame; while landing_high plays the body is held still
        // here and FixedUpdate skips horizontal movement.
        isLanding = animator.GetCurrentAnimatorStateInfo(0).IsName("landing_high");

        if (isLanding)
        {
            rb2d.velocity = Vector2.zero;
        }

        // Facing is frozen while hanging and during the wall-jump impulse, so stick input cannot
        // undo the flips done by Hang and the hang jump.
        if (!isHanging && !applyWallImpulse)
        {
            TurnCharacter();
        }

        IsRunning();
        Crouch();

        // When the water-down probe sees water while the main probe does not, the hero gets the
        // exit boost instead of normal jump and fall handling.
        if (!isUnderWater)
        {
            if (isWaterDown)
            {
                OutWater();
            }
            else
            {
                Jump();
                Fall();
            }
        }
        else
        {
            UpWater();
        }
        
        Dash();
        AnimationManager();


        // Repeats the post-hang-jump clearing after Jump ran this frame, because Jump sets
        // jumpTime and AnimationManager may have set Hanging again.
        if (jumpTime + tolerance > Time.time)
        {
            walled = false;
            canHang = false;
            isHanging = false;
            animator.SetBool("Hanging", false);
        }

        // Landing on ground while still flagged as hanging ends the hang and starts a short
        // hang-walk window.
        if (!isFalling && !isJumping && grounded && isHanging)
        {
            HangExit();
            lastHangWalk = Time.time;
        }

        if (hangWalk + lastHangWalk > Time.time)
        {
            // For hangWalk seconds the velocity is forced along the facing direction; at 60 fps
            // deltaTime ≈ 0.0167 gives about ±16.7 units per second, and FixedUpdate leaves x
            // alone meanwhile.
            rb2d.velocity = new Vector2((facingRight ? 1000 : -1000) * Time.deltaTime, 0);
        }

        _unit.facingRight = facingRight;
        _unit.grounded = grounded;
        _unit.hanging = isHanging;
        _unit.leaddering = _ladderController.isClimbing;
    }

    public float lastHangWalk;
    
    /// <summary>
    /// Physics step on the authority client; the crouch zeroing runs last, so it overrides walking,
    /// hanging, impulse and exit-boost velocities in the same step.
    /// </summary>
    void FixedUpdate()
    {
        if (!networkIdentity.hasAuthority) return;
        movementSpeed = _unit.moveSpeed;

        if (!isCrouched && !isLanding && !isDashing && !keepDashSpeed && !_ladderController.isClimbing && !(hangWalk + lastHangWalk > Time.time))
        {
            
            // With move ±1, movementSpeed 100 and a 0.02 fixed step the x velocity is ±2; y is
            // kept so gravity and jumps keep working.
            rb2d.velocity = new Vector2(move * movementSpeed * Time.fixedDeltaTime, rb2d.velocity.y);
        }

        if (isHanging)
        {
            tempHangVelocity.x = rb2d.velocity.x;
            // Inside FixedUpdate Time.deltaTime returns the fixed step, so fallSpeed -20 gives a
            // slide of -0.4 units per second while hanging.
            tempHangVelocity.y = fallSpeed * Time.deltaTime;
            rb2d.velocity = tempHangVelocity;
        }

        // Adds the wall repel force every physics step for as long as ApplyWallJumpForceRoutine
        // keeps applyWallImpulse set, pushing opposite to the facing direction.
        if (applyWallImpulse && isJumping)
        {
            if (facingRight)
            {
                // Repel force
                rb2d.AddForce(new Vector2(-wallImpulseForce.x, wallImpulseForce.y));
            }
            else
            {
                rb2d.AddForce(wallImpulseForce);
            }

            animator.SetBool("Hanging", false);
        }

        //Cut off jump height
        if (!jumpHeld && isJumping && Vector2.Dot(rb2d.velocity, Vector2.up) > 0)
        {
            // Releasing jump while still rising adds a downward force of 150 per unit mass each
            // step, giving a shorter jump for a short press.
            rb2d.AddForce(new Vector2(0, -150f * rb2d.mass));
        }

        if(applyOutWaterForce)
        {
            // For outWaterForceTime seconds after OutWater the y velocity is held at outWaterSpeed
            // times the step, e.g. 200 * 0.02 = 4.
            if(timeOutWater < outWaterForceTime)
            {
                tempOutWaterVector = rb2d.velocity;
                tempOutWaterVector.y = outWaterSpeed * Time.deltaTime;
                rb2d.velocity = tempOutWaterVector;
            }
            else
            {
                applyOutWaterForce = false;
            }
        }

        if (isCrouched) rb2d.velocity = Vector2.zero;
    }

    void LateUpdate()
    {
    }

    public void OnJumpSFX()
    {
        OnJump.Invoke();
    }

    /// <summary>
    /// Fills the raw input fields, then zeroes parts of them for snare, paralysis, stun, attack and
    /// knockback; while fishing it returns before touching any field, so last frame's values stay
    /// in place.
    /// </summary>
    void GetInput()
    {
        if (_fishingController != null && _fishingController.fishing)
        {
            return;
        }

        // While climbing a ladder, horizontal, vertical, crouch and dash input are not read, but
        // the jump press and release still are.
        if (!_ladderController.isClimbing)
        {
            if(!lockInput)
            {
                rawMove = isDashing ? _player.GetAxisRaw("Horizontal") : _player.GetAxisRaw("Horizontal");
            }
            else
            {
                rawMove = 0f;
            }

            rawVMove = isHanging ? _player.GetAxisRaw("Vertical") : 0f;
            upWaterHeld = _player.GetButton("Jump");

            crouchButton = _player.GetAxisRaw("Vertical") < -Dravirel.Framework.JoystickDeadzone.deadZone;
            dashButton = _player.GetButtonDown("Dash");
            dashButtonUp = _player.GetButtonUp("Dash");
        }

        jumpJustPressed = _player.GetButtonDown("Jump");
        jumpUp = _player.GetButtonUp("Jump");

        // Snared or attacking heroes may still turn toward the stick direction, but the movement
        // and jump input is discarded afterwards.
        if (_unit.snared || _unit.localSnare)
        {
            if(rawMove > 0 && !facingRight)
            {
                Flip();
            }
            else if(rawMove < 0 && facingRight)
            {
                Flip();
            }


            rawMove = 0f;
            jumpJustPressed = false;
            jumpUp = false;
            crouchButton = false;
        }

        if (_unit.paralized || _unit.localStun)
        {
            rawMove = 0f;
            jumpJustPressed = false;
            jumpUp = false;
            crouchButton = false;
        }

        if(_unit.localAttacking)
        {
            if(rawMove > 0 && !facingRight)
            {
                Flip();
            }
            else if(rawMove < 0 && facingRight)
            {
                Flip();
            }

            rawMove = 0f;
            jumpJustPressed = false;
            jumpUp = false;
        }

        // Runs after the status zeroing, so a stunned or snared hero counts as idle input when
        // deciding the gravity scale.
        TurnOffGravityWhileOnStairs(rawMove);

        if(_knockback != null && _knockback.knockbacking)
        {
            rawMove = 0f;
            jumpJustPressed = false;
            jumpUp = false;
            crouchButton = false;
            dashButton = false;
        }

        if(_unit.localStun)
        {
            dashButton = false;
            dashButtonUp = false;
        }
    }

    /// <summary>
    /// Sets gravity to zero while grounded with no movement, jump, dash or hang input, so the body
    /// is not pulled down while standing; any input or knockback restores defaultGravityScale.
    /// </summary>
    void TurnOffGravityWhileOnStairs(float rawMove)
    {
        bool isKnockbacking = (_knockback != null ? _knockback.knockbacking : false);

        if (!isKnockbacking && grounded && rawMove == 0f && !jumpJustPressed && !jumpUp && !isHanging && !dashButton && !dashButtonUp && !isDashing)
        {
            rb2d.gravityScale = 0f;
        }
        else
        {
            rb2d.gravityScale = defaultGravityScale;
        }

        if(isKnockbacking)
        {
            rb2d.gravityScale = defaultGravityScale;
        }
    }

    /// <summary>
    /// Dead-zone filter and digitizer: with the default 0.25, a raw value of 0.3 becomes 1, -0.6
    /// becomes -1 and -0.2 becomes 0.
    /// </summary>
    void InputPostProcessing()
    {
        // Taking out axis negative drift and binary input
        if (Mathf.Abs(rawMove) >= joystickAnalogStickDeadZone)
        {
            if (rawMove > 0)
            {
                move = 1;
            }
            else
            {
                move = -1;
            }
        }
        else
        {
            move = 0; // Poor analog stick, poor old lady, so poor
        }
    }

    /// <summary>
    /// Resets the jump counters and air flags each grounded frame and plays landing_high only when
    /// Fall had flagged a long enough fall.
    /// </summary>
    void WhenGrounded()
    {
        isJumping = false;
        isFalling = false;
        canDoubleJump = false;
        numberOfJumps = 0;
        keepDashSpeed = false;

        if (canLanding)
        {
            animator.Play("landing_high");
        }
        canLanding = false;
        getInfosAboutLanding = false;
    }

    /// <summary>
    /// Flips toward the stick; when there is no turn and the body has stopped horizontally without
    /// crouching, it starts canStopRoutine, and each call runs as its own coroutine instance.
    /// </summary>
    void TurnCharacter()
    {
        // Avoid flip while jumping
        if (isJumping || isFalling)
        {
            // Only an air dash in progress blocks turning; jumping or falling alone still allows a
            // flip.
            if (isDashing)
            {
                return;
            }
        }

        if (move > 0 && !facingRight)
        {
            Flip();
        }
        else if (move < 0 && facingRight)
        {
            Flip();
        }
        else
        {
            // Prioritize Crouch input when coexisting with run opposite input
            if (rb2d.velocity.x == 0  && !isCrouched)
            {
                StartCoroutine("canStopRoutine");
            }
        }
    }

    /// <summary>
    /// Tracks whether the body moves horizontally outside a dash; canStop becomes true once a run
    /// has lasted longer than stopTime, e.g. 0.42 s.
    /// </summary>
    void IsRunning()
    {
        if (rb2d.velocity.x != 0 && !isDashing)
        {
            isRunning = true;

            if (!getInfosAboutStop)
            {
                runStateStartTime = Time.time;
                canStopDirection = Vector2.Dot(Vector2.right, rb2d.velocity);
                getInfosAboutStop = true;
            }

            if (getInfosAboutStop)
            {
                if(timeInRunState > stopTime)
                {
                    canStop = true;
                }
                else
                {
                    canStop = false;
                }
            }
        }
        else
        {
            isRunning = false;
            getInfosAboutStop = false;
        }
    }

    /// <summary>
    /// Crouch needs the button, ground, no jump, landing or hang, and the ladder controller's
    /// permission; entering it clears velocity and the run and stop tracking once.
    /// </summary>
    void Crouch()
    {
        if (crouchButton && grounded && !isJumping && !isLanding && !isHanging && _ladderController.canCrouch)
        {

            if (!isCrouched)
            {
                // Setting dashButtonUp counts as dash input in TurnOffGravityWhileOnStairs, so
                // gravity stays on during the crouch entry frame.
                dashButtonUp = true; // This way a dash input still occur because there is no blocking conditional to get in the other conditional
                rb2d.velocity = Vector2.zero;
                isRunning = false;
                isJumping = false;
                canStop = false;
                getInfosAboutStop = false;
            }
            
            isCrouched = true;
        }
        else
        {
            isCrouched = false;
        }
    }

    /// <summary>
    /// Handles the jump press in three ways, hang jump, air jump or ground jump, then updates the
    /// jump state from vertical velocity and the jump release.
    /// </summary>
    void Jump()
    {
        // Avoid counting jump amount while jumping
        if(isJumping || isFalling)
        {
            // During an air dash the whole jump handler is skipped, while a ground dash still lets
            // jumps through.
            if (isDashing && !isGroundDash)
            {
                return;
            }
        }

        // numberOfJumps < 2 caps jumping at two per airtime, since both the hang jump and the air
        // jump set the count to 2.
        if (jumpJustPressed && !isCrouched && numberOfJumps < 2 && !isLanding) // Crouch jump inhibitor
        {
            // Hang jump: flips again, restores gravity, clears the vertical velocity and applies
            // the reduced jump impulse, then blocks regrabbing and starts the wall repel force and
            // the short input lock.
            if (isHanging)
            {
                jumpTime = Time.time;
                OnHangJump.Invoke();
                isHanging = false;
                animator.Play("hanging_Jump");
                animator.SetBool("Hanging", false);
                Flip(); //Needs to go back after all, should be completely wall independent
                rb2d.gravityScale = defaultGravityScale;
                _ladderController.StopClimbing();
                rb2d.velocity = new Vector2(rb2d.velocity.x, 0f);
                // Impulse mode with mass scaling makes the velocity change independent of mass,
                // e.g. 9.9 * 0.8 ≈ 7.9 units per second upward.
                rb2d.AddForce(Vector2.up * jumpForce * doubleJumpModifier * rb2d.mass, ForceMode2D.Impulse);
                numberOfJumps = 2; //Deactivate double jump, we assume that it was activated on Hang
                walled = false;
                canHang = false;
                isHanging = false;
                animator.SetBool("Hanging", false);
                StartCoroutine("CantGrabRoutine");
                StartCoroutine("ApplyWallJumpForceRoutine");
            }
            else if((canDoubleJump && !_ladderController.isClimbing) || (!grounded && !_ladderController.isClimbing))
            {
                OnDoubleJump.Invoke();
                _ladderController.StopClimbing();
                rb2d.velocity = new Vector2(rb2d.velocity.x, 0f);
                rb2d.AddForce(Vector2.up * jumpForce * doubleJumpModifier * rb2d.mass, ForceMode2D.Impulse);
                numberOfJumps = 2;
                StartCoroutine("wingsRoutine");
            }
            else if(grounded || walled || _ladderController.isClimbing)
            {
                _ladderController.StopClimbing();
                rb2d.AddForce(Vector2.up * jumpForce * rb2d.mass, ForceMode2D.Impulse);
                numberOfJumps = 1;
            }
            
            // Common with every jump type
            isJumping = true;
            jumpHeld = true;
            if (numberOfJumps < 2)
            {
                canDoubleJump = true;
            }
            canLanding = false;
            getInfosAboutLanding = false;
        }

        // Avoid jump state when stepping from higher ground
        if (rb2d.velocity.y >= .2f && !_ladderController.isClimbing)
        {
            isJumping = true;

            if(numberOfJumps < 2)
            {
                canDoubleJump = true;
            }

            if (numberOfJumps == 2)
            {
                canDoubleJump = false;
            }
            // Negates any kind of walking check that should triggger Stop animation
            canStop = false;
            getInfosAboutStop = false;
        }

        // Avoid walking animation to trigger while character falling
        if (jumpUp)
        {
            jumpHeld = false;
            if(numberOfJumps == 2)
            {
                canDoubleJump = false;
            }
            canStop = false;
            getInfosAboutStop = false;
        }
    }

    /// <summary>
    /// While the swim button is held, y velocity is set each frame from waterUpSpeed times the
    /// frame time, e.g. 800 * 0.0167 ≈ 13.3 at 60 fps.
    /// </summary>
    public void UpWater()
    {
        if(upWaterHeld)
        {
            tempWaterUpVelocity = rb2d.velocity;
            tempWaterUpVelocity.y = waterUpSpeed * Time.deltaTime;
            rb2d.velocity = tempWaterUpVelocity;
        }
    }

    /// <summary>
    /// Starts the timed upward exit boost used by FixedUpdate and disables the water-down probe
    /// until the next water entry reenables it.
    /// </summary>
    public void OutWater()
    {
        outWaterStartTime = Time.time;
        
        outWaterStartTime = Time.time;
        applyOutWaterForce = true;
        canCheckIfIsWaterDown = false;
        rb2d.gravityScale = defaultGravityScale;
    }

    /// <summary>
    /// Marks falling below -0.2 y velocity; on the first falling frame it records the start time
    /// and casts a ray from 0.2 below groundCheck to measure the drop to the ground.
    /// </summary>
    public void Fall()
    {
        // Same as Jump, avoid walk animation while character not in ground
        if (rb2d.velocity.y < -0.2)
        {
            if (!getInfosAboutLanding)
            {
                fallingStartTime = Time.time;
                getInfosAboutLanding = true;
                
                Vector3 temporaryGroundCheckPosition = groundCheck.transform.position;
                temporaryGroundCheckPosition.y -= .2f;

                RaycastHit2D groundHit = Physics2D.Raycast(temporaryGroundCheckPosition, Vector2.down, Mathf.Infinity, whatIsGround);

                if(groundHit.collider != null)
                {
                    Debug.DrawRay(temporaryGroundCheckPosition, transform.TransformDirection(Vector2.down) * 1000, Color.green);
                    fallingHeight = groundHit.point.y - groundCheck.transform.position.y;
                }
                else
                {
                    Debug.DrawRay(groundCheck.transform.position, transform.TransformDirection(Vector2.down) * 1000, Color.red);
                    fallingHeight = 0f;
                }

            }
            if (getInfosAboutLanding)
            {
                // With timeFallingToLanding 0.6, a fall longer than 0.6 s sets canLanding, which
                // WhenGrounded turns into landing_high.
                if (timeFalling > timeFallingToLanding)
                {
                    canLanding = true;
                }
                else
                {
                    canLanding = false;
                }
            }

            isFalling = true;
            canStop = false;
            getInfosAboutStop = false;
        }
    }

    /// <summary>
    /// Returns the launch speed needed to reach a height under a given gravity, v = sqrt(2gh); the
    /// height actually reached also depends on the rigidbody's gravityScale, which this formula
    /// does not include.
    /// </summary>
    public float CalculateJumpForce(float gravityStrength, float jumpHeight)
    {
        return Mathf.Sqrt(2 * gravityStrength * jumpHeight);
    }

    /// <summary>
    /// Mirrors the hero by negating scale x, which is also how non-authority copies derive
    /// facingRight in Update, and resets run-stop tracking.
    /// </summary>
    void Flip()
    {
        // Rotates the character on Y axis, and skip "run stopping" activation
        facingRight = !facingRight;
        Vector3 tempFlip = transform.localScale;
        tempFlip.x *= -1;
        transform.localScale = tempFlip;
        canStop = false;
        getInfosAboutStop = false;

        // Marking dash input for this frame keeps gravity on in TurnOffGravityWhileOnStairs right
        // after a turn.
        dashButtonUp = true;

        // The wings particle renderer is mirrored through its flip vector rather than by scale,
        // locally and through the server command.
        if(facingRight)
        {
            // Start only sets it when wings exist, so it is checked before use.
            if (tempWingsPSR != null) tempWingsPSR.flip = new Vector3(0f, 0f, 0f);
            RPCFlipHeroWings(new Vector3(0f, 0f, 0f));
        }
        else
        {
            if (tempWingsPSR != null) tempWingsPSR.flip = new Vector3(1f, 0f, 0f);
            RPCFlipHeroWings(new Vector3(1f, 0f, 0f));
        }
    }

    /// <summary>
    /// Starts a dash on a fresh dash press unless any of the four skill animator bools is set, a
    /// dash or its cooldown is running, the hero is crouched or catapulting, or the tab controller
    /// is active.
    /// </summary>
    public void Dash()
    {

        if(animator.GetBool("Skill1") || animator.GetBool("Skill2") || animator.GetBool("Skill3") || animator.GetBool("Skill4"))
        {
            return;
        }

        if (dashButton && canDash && !isDashing && !isCrouched && !keepDashSpeed && !AccessUtility.tabController.IsActive())
        {

            if (isJumping || isFalling)
            {
                StartCoroutine(DashCoroutine(dashTime));                
            }
            else
            {
                StartCoroutine(DashCoroutine(dashTime));
            }
        }
    }

    /// <summary>
    /// On the first frame in water it starts the water-down delay, lowers gravity to
    /// underwaterGravity and divides y velocity by 12 (e.g. -12 becomes -1); on the first frame out
    /// it restores defaultGravityScale.
    /// </summary>
    void UnderwaterSetup(bool inWater)
    {
        if (inWater)
        {
            if (!isUnderwaterSetuped)
            {
                StartCoroutine("checkWaterDownRoutine");

                applyOutWaterForce = false;
                // Flagging isJumping in water keeps the Hanging animator bool off and counts as
                // airborne for the turning and jump logic.
                isJumping = true;
                rb2d.gravityScale = 0f;
                rb2d.gravityScale = underwaterGravity;
                
                tempUnderwaterEntryYVelocity = rb2d.velocity;
                tempUnderwaterEntryYVelocity.y = rb2d.velocity.y / 12f;
                rb2d.velocity = tempUnderwaterEntryYVelocity;

                isUnderwaterSetuped = true;
                isOutwaterValuesRestored = false;
            }
        }
        else
        {
            if (!isOutwaterValuesRestored)
            {
                rb2d.gravityScale = defaultGravityScale;

                isUnderwaterSetuped = false;
                isOutwaterValuesRestored = true;
            }
        }
    }

    /// <summary>
    /// Pushes state to the animator unless climbing a ladder, where these parameters are left as
    /// they were; Speed is 0 or 1 because move is digital.
    /// </summary>
    public void AnimationManager()
    {
        // Almost all these Animator SetBool call could be avoid with trigger but, this controller don't anyway cost speed performance
        if(_ladderController.isClimbing)
        {
            return;
        }

        animator.SetBool("Grounded",grounded);
        // VSpeed is half the vertical velocity, e.g. a fall at -10 sends -5.
        animator.SetFloat("VSpeed", rb2d.velocity.y / 2);
        animator.SetBool("Underwater", isUnderWater);

        if(isCrouched || isDashing || isHanging)
        {
            animator.SetFloat("Speed", 0);
        }
        else
        {
            animator.SetFloat("Speed", Mathf.Abs(move));
        }
        
        animator.SetBool("Crouch", isCrouched);

        if(!canHang)
        {
            animator.SetBool("Hanging", false);
        }
        else
        {
            if (!isJumping)
            {
                // Weird animation stick for why? ¬_¬
                animator.SetBool("Hanging", isHanging);
            }
            else
            {
                animator.SetBool("Hanging", false);
            }
        }
    }

    /// <summary>
    /// Photon RPC that sets a named animator bool on the client receiving it.
    /// </summary>
    [PunRPC]
    void SendBool (string NAME, bool value)
    {
        animator.SetBool(NAME, value);
    }

    // Dash mechanic

    public float dashCooldownEquation(float timeDashing, float dashMaxTime, float dashMaxCooldown)
    {
        // A new ratio for dashing total duration ???
        float myDashTimeRatio = dashMaxCooldown / dashMaxTime;

        return timeDashing * myDashTimeRatio;
    }

    // Again, a delay that triggger stop animation if the player keep pressing against the run direction
    IEnumerator canStopRoutine()
    {
        yield return new WaitForSeconds(.05f); //giving time for the animation to change if character is not running
        if(canStop)
        {
            if (rb2d.velocity.x == 0 && grounded && !isCrouched && !isFalling && !isCrouched && !crouchButton)
            {
                if (animator.GetCurrentAnimatorStateInfo(0).IsName("run_2"))
                {
                    if(!isJumping)
                    {
                        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("landing_low"))
                        {
                            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("landing_high"))
                            {
                                // Exact float equality: a rightward run recorded at 2 with
                                // modifier 2 and scale x 1 gives 2 / 1 = 2 and matches; facing
                                // left with scale x -1 needs a recorded -2.
                                if (canStopDirection == canStopDirectionModifier / this.transform.localScale.x)
                                {
                                    animator.Play("stop");
                                    canStop = false;
                                    getInfosAboutStop = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        StopCoroutine("canStopRoutine"); 
    }


    /// <summary>
    /// Shows the wings for half a second around an air jump, locally and on other clients through
    /// the server command.
    /// </summary>
    IEnumerator wingsRoutine()
    {
        if (wings == null) yield break;
        wings.SetActive(true);
        RPCInstantiateHeroWings(true);
        // Change hero wing for a jump one when in air
        yield return new WaitForSeconds(.5f);
        wings.SetActive(false);
        RPCInstantiateHeroWings(false);

        StopCoroutine("wingsRoutine");
    }


    /// <summary>
    /// Dash that sets the full dash velocity, y included, every frame; with keepDashSpeed it is
    /// scaled by catapultAirDashRatio, e.g. 50 * 0.6 = 30, and afterwards it keeps x with a -8 y
    /// instead of stopping.
    /// </summary>
    IEnumerator AirDashCoroutine(float dashDuration)
    {
        // Flag that enable dash speed to control being ground dash, or air dash
        isGroundDash = false;

        // A delay before be able to get a new dash input
        float time = 0;
        canDash = false; //cannot dash
        isDashing = true;
        canLanding = false;
        getInfosAboutLanding = false;

        animator.SetTrigger("Dash");
        canStop = false;
        getInfosAboutStop = false;

        Debug.Log("Vai!");
        while (dashDuration > time) //while dash duration not reached, y value is 0 to travel in a straight line
        {

            // Setting delay, or setting upper time limit to leave the loop
            time += Time.deltaTime;

            if(keepDashSpeed)
            {
                rb2d.velocity = (facingRight ? dashSpeed * catapultAirDashRatio : -dashSpeed * catapultAirDashRatio); //control the direction
            }
            else
            {
                rb2d.velocity = (facingRight ? dashSpeed : -dashSpeed); //control the direction
            }
            yield return 0;
        }

        canStop = false;
        getInfosAboutStop = false;
        canLanding = false;
        getInfosAboutLanding = false;

        if (!keepDashSpeed)
        {
            rb2d.velocity = Vector2.zero;
        }
        else
        {
            rb2d.velocity = new Vector2(rb2d.velocity.x, -8f);
        }

        yield return new WaitForSeconds(.005f);
        canStop = false;
        getInfosAboutStop = false;

        isDashing = false;

        canLanding = false;
        getInfosAboutLanding = false;

        // The next dash becomes possible only after the dash time, the 0.005 s pause and
        // dashCooldown have all elapsed.
        yield return new WaitForSeconds(dashCooldown);
        canDash = true;

        StopCoroutine("AirDashCoroutine");
    }

    /// <summary>
    /// Main dash: requests immunity and locks movement input for its whole duration, drives x at
    /// dashSpeed.x along the facing direction each frame, then releases both, fires OnDashEnd and
    /// waits dashCooldown before allowing another dash.
    /// </summary>
    IEnumerator DashCoroutine(float dashDuration)
    {
        OnDashStart.Invoke();

        _unit.RequestImmunity();

        // Flag that enable dash speed to control being ground dash, or air dash
        isGroundDash = true;

        // A delay before be able to get a new dash input
        float time = 0;
        canDash = false; //cannot dash
        isDashing = true;
        lockInput = true;
        
        canLanding = false;
        getInfosAboutLanding = false;

        animator.SetTrigger("Dash");
        canStop = false;
        getInfosAboutStop = false;
        while (dashDuration > time) //while dash duration not reached, y value is 0 to travel in a straight line
        {

            // Setting delay, or setting upper time limit to leave the loop
            time += Time.deltaTime;
            // While jump is held or just pressed, the current y velocity is kept so a jump can
            // carry through the dash; otherwise y is held at 0 for a flat dash.
            if(jumpHeld || jumpJustPressed)
            {
                if(numberOfJumps < 3)
                {
                    rb2d.velocity = (facingRight ? new Vector2(dashSpeed.x, rb2d.velocity.y) : new Vector2(-dashSpeed.x, rb2d.velocity.y));
                }
                else
                {
                    rb2d.velocity = (facingRight ? new Vector2(dashSpeed.x, 0) : new Vector2(-dashSpeed.x , 0));
                }
            }
            else
            {
                rb2d.velocity = (facingRight ? new Vector2(dashSpeed.x, 0) : new Vector2(-dashSpeed.x , 0));
            }
            
            yield return 0;
        }

        canStop = false;
        getInfosAboutStop = false;

        canLanding = false;
        getInfosAboutLanding = false;

        yield return new WaitForSeconds(.005f);
        canStop = false;
        getInfosAboutStop = false;

        isDashing = false;
        isGroundDash = false;
        canLanding = false;
        getInfosAboutLanding = false;
        lockInput = false;
        OnDashEnd.Invoke();
        _unit.RequestNonImmunity();
        // With defaults, a new dash is possible about 0.25 + 0.005 + 0.6 ≈ 0.855 s after this one
        // started.
        yield return new WaitForSeconds(dashCooldown);
        canDash = true;

        StopCoroutine("DashCoroutine");
    }


    /// <summary>
    /// Grabs the wall only while falling, allowed to hang, not hanging yet and with no ladder
    /// reachable or in use; the flip makes the hero face away from the wall, and the hang jump
    /// flips back.
    /// </summary>
    public void Hang()
    {
        // Prevent it from triggger while jumping, where we only have to brush against the wall while keep ascending
        // and transition wall-climb animation
        // Also make it work just if falling or is already hanging
        if (!isHanging && canHang && !_ladderController.canClimb && isFalling && !_ladderController.isClimbing)
        {
            OnHang.Invoke();

            isHanging = true;
            animator.SetBool("Hanging", true);
            Flip(); //switch it back when jumping

            // 2 states : 1. colliding while falling, 2 ( and 1), dash against the wall.
            
            // Take care of dash cancelling result in hang.velocity = 0
            if (isDashing)
            {
                rb2d.velocity = new Vector2(0f, 0f);
                isDashing = false;
                canDash = true;
            }
            else
            {
                rb2d.velocity = new Vector2(rb2d.velocity.x, 0f);
            }
        }
    }

    /// <summary>
    /// Blocks input through the Unit's local stun for 0.2 s, cleared by the delayed UnlockHangInput
    /// call.
    /// </summary>
    public void LockHangInput()
    {
        _unit.localStun = true;
        Invoke("UnlockHangInput", 0.2f);
    }

    public void UnlockHangInput()
    {
        _unit.localStun = false;
    }

    /// <summary>
    /// Does nothing unless hanging, so calling it every non-walled frame from Update is harmless.
    /// </summary>
    public void HangExit()
    {
        if (isHanging)
        {
            animator.SetBool("Hanging", false);
            isHanging = false;
            rb2d.gravityScale = defaultGravityScale;
        }
    }

    /// <summary>
    /// Keeps Hang from grabbing again for timeCantHangAfterJump seconds after a hang jump.
    /// </summary>
    IEnumerator CantGrabRoutine()
    {
        canHang = false;
        yield return new WaitForSeconds(timeCantHangAfterJump);
        canHang = true;

        StopCoroutine("CantGrabRoutine");
    }

    /// <summary>
    /// Opens the window in which FixedUpdate adds wallImpulseForce and starts the shorter movement
    /// input lock alongside it.
    /// </summary>
    IEnumerator ApplyWallJumpForceRoutine()
    {
        applyWallImpulse = true;
        StartCoroutine("LockMovementInputRoutine");
        yield return new WaitForSeconds(timeJumpWallImpulse);
        applyWallImpulse = false;
        StopCoroutine("ApplyWallJumpForceRoutine");
    }

    /// <summary>
    /// GetInput reports zero horizontal input while lockInput is set, so FixedUpdate does not
    /// overwrite the repel velocity with stick movement.
    /// </summary>
    IEnumerator LockMovementInputRoutine()
    {
        lockInput = true;
        yield return new WaitForSeconds(timeLockMovementInputImpulse);
        lockInput = false;
        StopCoroutine("LockMovementInputRoutine");
    }

    /// <summary>
    /// Same stun-based lock as LockHangInput, with timeLockMovementInputImpulseHang as its
    /// duration.
    /// </summary>
    IEnumerator LockHangInputRoutine()
    {
        _unit.localStun = true;
        yield return new WaitForSeconds(timeLockMovementInputImpulseHang);
        _unit.localStun = false;
    }

    /// <summary>
    /// Wings toggle path: the owning client sends a command, the server relays it to every client,
    /// and only clients without authority apply it because the owner already did so locally.
    /// </summary>
    public void RPCInstantiateHeroWings(bool isActive)
    {
        CmdInstantiateWings(isActive);
    }

    [Command]
    void CmdInstantiateWings(bool isActive)
    {
        RpcInstantiateHeroWings(isActive);
    }

    public void RPCFlipHeroWings(Vector3 scale)
    {
        CmdFlipHeroWings(scale);
    }

    [Command]
    void CmdFlipHeroWings(Vector3 scale)
    {
        RpcFlipHeroWings(scale);
    }

    [ClientRpc]
    void RpcInstantiateHeroWings(bool isActive)
    {
        if(!hasAuthority)
        {
            wings.SetActive(isActive);
        }
    }

    [ClientRpc]
    void RpcFlipHeroWings(Vector3 scale)
    {
        if(hasAuthority)
        {
            return;
        }
    }

    /// <summary>
    /// Entering water replaces defaultGravityScale itself, so every later restore in this class
    /// uses the underwater value until ExitWater.
    /// </summary>
    public void EnterWater(Buff buff)
    {
        if(!hasAuthority)
        {
            return;
        }
        
        defaultGravityScale = underwaterGravity;
        rb2d.gravityScale = defaultGravityScale;
        _unit.ApplyItemBuff(buff.ID);
    }

    public void ExitWater(Buff buff)
    {
        if(!hasAuthority)
        {
            return;
        }
        
        // Exit sets the default to a fixed 1.8 rather than the value read from the rigidbody in
        // Start.
        defaultGravityScale = 1.8f;
        rb2d.gravityScale = defaultGravityScale;
        _unit.RemoveBuff(buff.ID);
    }
}
