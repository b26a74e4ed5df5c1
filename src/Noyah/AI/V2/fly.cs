/*
 * Drives a flying creature that wanders, patrols or chases a player, shoots projectiles and takes
 * knockback; its AI runs only on the Photon master client. Update rolls random horizontal and
 * vertical directions, turns the sprite and handles death, while FixedUpdate applies knockback,
 * looks for a player and calls Move. Move runs obstacle sensing first, which may start a timed
 * trajectory change that overrides direction choices. It then either chases the target or follows
 * the chosen strategy. Hits, cooldowns, flashing, aggro memory and trajectory changes are timed by
 * coroutines that set and clear shared flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Dravirel.Experimental;

namespace Noyah.AI.V2
{
    public class Fly : Creature
    {
        // ------------- Physics References ------------
        private Rigidbody2D rb2d;
        private Animator animator;
        /// <summary>
        /// Start fills entries 0 and 1 as the lower-left and upper-right corners of the patrol box;
        /// PatrolMovement reads only those two.
        /// </summary>
        public Vector2[] patrolLimits = new Vector2[] { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
        public Vector2 patrolRadius = new Vector2(5f, 2f);



        // ---------------- Physics Attributes -------------------
        [Header("Movement Attributes")]
        public float xSpeed = 150f;
        public float ySpeed = 75f;
        public float xVariationTime = 5f; //0.2 - 10
        public float yVartiationTime = 20f; //0.2 - 10
        [Header("Obstacle Sensors")]
        public Vector2 frontSensor = new Vector2(1f, 0f);
        public Vector2 frontUpSensor = new Vector2(1f, 1.5f);
        public Vector2 frontDownSensor = new Vector2(1f, -1.5f);
        public float frontSensorLength = 4f;
        public float frontUpSensorLength = 3f;
        public float frontDownSensorLength = 3f;
        /// <summary>
        /// Seconds a trajectory change holds its chosen directions and altered speeds before normal
        /// choices resume.
        /// </summary>
        public float timeChangingTrajectory = 2f;
        public bool isChangingTrajectory = false;
        private bool[] sensorResults = new bool[3]; // 0 - Front; 1 - FrontUp; 2 - FrontDown;
        /// <summary>
        /// visionRadius is multiplied by this during a trajectory change and set back to
        /// defaultVisionRadius afterwards.
        /// </summary>
        public float visionRadiusMultiplierWhenChangingTrajectory = 2f;
        [Header("Gizmos")]
        public bool seeVisionGizmo = true;
        public bool seeDownSensorGizmo = true;
        public bool seeTopSensorGizmo = true;



        // ------------- Movement Strategies ------------
        [Header("Movement Strategy")]
        public MovementStrategy movementStrategy;
        public enum MovementStrategy
        {
            Patrol,
            Random
        }

        // ------------- Vision ------------
        public float attackPositionRadius = 2f;
        public float visionRadius;
        public float defaultVisionRadius;
        public float memory = 8f;
        public float sensorLenght;
        public LayerMask obstaclesLayer;
        /// <summary>
        /// Vertical movement sign (-1, 0 or 1), written by random rolls, sensors, patrol limits and
        /// the chase logic.
        /// </summary>
        public int vDirection;
        private AIMovementHelper movementHelper;


        // ------------- Agro ------------
        [Header("Agro")]
        public GameObject agredTarget;
        private Collider2D[] playersDetected;
        public LayerMask targetLayer;
        public float distanceToTarget = 4f;

        // ------------- Hit ------------
        private int hitDirection;
        public Vector2 impulseForce1X = new Vector2(0.12f, 1f);
        public Vector2 impulseForce2X = new Vector2(0.8f, 1f);
        public Vector2 impulseForce3X = new Vector2(0.5f, 1f);
        public float[] knockbackTimes =  new float[] { 0.2f, 0.2f, 0.2f };
        private float knockbackTime = 0.2f;
        [Header("Hit")]
        public Vector2 impulseForce = new Vector2();
        private float HitStartTime;
        public float timeResetingCooldown = 0.45f;
        private bool cooldownReseted;
        // Flash
        private SpriteRenderer spriteRenderer;
        private Material defaultMaterial;
        public float flashTimes = 5f;
        [Header("Flash")]
        public Material flashMaterial;
        public float timeToFlash = .1f;
        public float timeToDefaultMaterial = .1f;

        // Mob Attributes
        public float currentHP;
        [Header("Mob Attributes")]
        public float startHP = 100f;
        public float attackCooldown = 2f;
        public float attackDamage = 30f;

        // Attack
        [Header("Main Attack")]
        public GameObject attackProjectile;
        public float projectileSpeed = 300f;
        public float timeToDestroyProjectile = 5f;
        public float distanceToShoot = 6f;
        public string rangedAttackAnimationName = "Bee01F_ranged";
        GameObject tempProjectile;
        Vector2 projectilDirection;

        private PhotonView _photonView;
        private bool isDestroyQueued;

        /// <summary>
        /// Seconds since the last hit. Before any hit, HitStartTime is 0, so this equals Time.time.
        /// </summary>
        private float HitTime { get { return Time.time - HitStartTime; } }


        // Start is called before the first frame update
        void Start()
        {
            rb2d = GetComponent<Rigidbody2D>();
            animator = GetComponent<Animator>();

            spriteRenderer = GetComponent<SpriteRenderer>();

            tempProjectile = null;

            currentHP = startHP;

            defaultMaterial = spriteRenderer.material;

            // Gravity is switched off so the creature moves only by the velocity set each physics
            // step.
            rb2d.gravityScale = 0;

            movementHelper = new AIMovementHelper();

            patrolLimits[0] = new Vector2(transform.position.x - patrolRadius.x, transform.position.y - patrolRadius.y);
            patrolLimits[1] = new Vector2(transform.position.x + patrolRadius.x, transform.position.y + patrolRadius.y);

            direction = 1;

            defaultVisionRadius = visionRadius;

            // Only the horizontal timer is reset here. The vertical start time stays at 0, so the
            // first vertical roll comes once Time.time reaches yVartiationTime.
            movementHelper.resetSetDirectionTime();


            // AcidAttack uses this view to send the shot RPC.
            _photonView = PhotonView.Get(this);
        }

        // Update is called once per frame
        void Update()
        {
            // On other clients, this object runs none of the AI below.
            if (!PhotonNetwork.IsMasterClient)
                return;

            // Random choices are skipped during a trajectory change, so the directions it picked
            // hold for its whole duration.
            if (!isKnockingBack && !isDying && !isChangingTrajectory)
            {
                int tempDir = movementHelper.DefineDirection(xVariationTime, 40, 50);
                // With 20 and 80, rolls 0–79 give -1 (down) and 80–99 give 1 (up). This happens
                // every yVartiationTime seconds unless a sensor or the chase resets the timer.
                int tempVDir = movementHelper.DefineVDirection(yVartiationTime, 20, 80);

                if (tempDir != 2)
                    direction = tempDir;

                if (tempVDir != 2)
                    vDirection = tempVDir;

                movementHelper.TurnEntity(gameObject, ref facingRight, rb2d);
            }

            // This is checked every frame, so HP brought to zero by Hit starts the death here.
            // Zeroing the velocity and disabling the collider stop motion and collisions, and
            // FixedUpdate then skips Move.
            if (currentHP <= 0)
            {
                isDying = true;
                rb2d.velocity = Vector2.zero;
                GetComponent<Collider2D>().enabled = false;
            }

            if (isDying)
            {
                animator.SetBool("Death", true);
                // The networked destroy is queued once; the object goes about 2 seconds after
                // death starts, on every client.
                if (!isDestroyQueued)
                {
                    isDestroyQueued = true;
                    StartCoroutine(NetworkDestroyAfter(2f));
                }
            }
        }

        /// <summary>
        /// Started once from Update on the master. It waits the given seconds, while the Death
        /// animation flag stays set, then calls PhotonNetwork.Destroy.
        /// </summary>
        private IEnumerator NetworkDestroyAfter(float delay)
        {
            yield return new WaitForSeconds(delay);
            PhotonNetwork.Destroy(gameObject);
        }


        void FixedUpdate()
        {
            if (!PhotonNetwork.IsMasterClient)
                return;

            // During the knockback window, velocity is forced each step to the chosen impulse,
            // with x signed by hitDirection; for example, intensity 2 from the right gives (0.8,
            // 1).
            if (isKnockingBack && HitTime < knockbackTime)
            {
                rb2d.velocity = new Vector2(impulseForce.x * hitDirection, impulseForce.y);
            }
            // This runs every step, not only after a hit, so once the window has passed the
            // knockback flag and Damage animation stay cleared.
            if (HitTime > knockbackTime)
            {
                isKnockingBack = false;
                animator.SetBool("Damage", false);
            }
            // DetectPlayer runs before Move, so a target found in this step is chased in the same
            // step.
            if (!isKnockingBack && !isDying)
            {
                DetectPlayer();
                Move();
            }

        }



        /// <summary>
        /// Draws the vision circle in the editor; during a trajectory change, it shows the enlarged
        /// radius.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (seeVisionGizmo)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(transform.position, visionRadius);
            }
        }
        public override void Move()
        {
            // Sensing runs first so that its vDirection changes and any trajectory change apply to
            // this step's velocity.
            AvoidObstacle();

            // While aggroed, the chase replaces both strategies for the whole memory period.
            if (isAgroing)
            {
                Agro(agredTarget);
                return;
            }

            if (movementStrategy == MovementStrategy.Patrol)
            {
                PatrolMovement();
            }
            else if (movementStrategy == MovementStrategy.Random)
            {
                RandomMovement();
            }
        }
        public void DetectPlayer()
        {
            if (!isAgroing)
            {
                // Only the first collider returned is taken as the target. The search uses the
                // enlarged radius while a trajectory change is active.
                playersDetected = Physics2D.OverlapCircleAll(transform.position, visionRadius, targetLayer);

                if (playersDetected.Length != 0 && playersDetected[0] != null)
                {
                    // The coroutine sets isAgroing before its first wait, so scanning stops until
                    // memory seconds have passed.
                    StartCoroutine("AgroRoutine");
                    agredTarget = playersDetected[0].gameObject;
                }
            }
        }
        /// <summary>
        /// Holds the aggro flag for memory seconds (8 by default), after which DetectPlayer scans
        /// again and may pick a different player.
        /// </summary>
        IEnumerator AgroRoutine()
        {
            isAgroing = true;
            yield return new WaitForSeconds(memory);
            isAgroing = false;
            StopCoroutine("AgroRoutine");

        }
        private void AvoidObstacle()
        {
            // Three parallel forward rays, at the centre and 0.1 above and below, widen the front
            // sensor. The sensor vector's x is negated when facing left, so every ray points the
            // way the creature faces.
            RaycastHit2D frontRay = Physics2D.Raycast(transform.position, (facingRight) ? frontSensor : new Vector2(frontSensor.x * -1, frontSensor.y), frontSensorLength, obstaclesLayer);
            RaycastHit2D frontTopRay = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y + 0.1f), (facingRight) ? frontSensor : new Vector2(frontSensor.x * -1, frontSensor.y), frontSensorLength, obstaclesLayer);
            RaycastHit2D frontDownRay = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y - 0.1f), (facingRight) ? frontSensor : new Vector2(frontSensor.x * -1, frontSensor.y), frontSensorLength, obstaclesLayer);

            // Diagonal sensors look ahead and up or down; ChangeTrajectory uses them to decide
            // which way to dodge a frontal obstacle.
            RaycastHit2D frontTopDiagonalRay = Physics2D.Raycast(transform.position, (facingRight) ? frontUpSensor : new Vector2(frontUpSensor.x * -1, frontUpSensor.y), frontUpSensorLength, obstaclesLayer);
            RaycastHit2D frontDownDiagonalRay = Physics2D.Raycast(transform.position, (facingRight) ? frontDownSensor : new Vector2(frontDownSensor.x * -1, frontDownSensor.y), frontDownSensorLength, obstaclesLayer);


            // Scene-view debug lines run from each sensor's far end back to its start point.
            Debug.DrawLine(transform.position + ((Vector3)((facingRight) ? frontSensor : new Vector2(frontSensor.x * -1, frontSensor.y)) * frontSensorLength), transform.position);
            Debug.DrawLine(transform.position + ((Vector3)((facingRight) ? frontSensor : new Vector2(frontSensor.x * -1, frontSensor.y)) * frontSensorLength), new Vector2(transform.position.x, transform.position.y + 0.1f));
            Debug.DrawLine(transform.position + ((Vector3)((facingRight) ? frontSensor : new Vector2(frontSensor.x * -1, frontSensor.y)) * frontSensorLength), new Vector2(transform.position.x, transform.position.y - 0.1f));
            Debug.DrawLine(transform.position + ((Vector3)((facingRight) ? frontUpSensor : new Vector2(frontUpSensor.x * -1, frontUpSensor.y)) * frontUpSensorLength), transform.position);
            Debug.DrawLine(transform.position + ((Vector3)((facingRight) ? frontDownSensor : new Vector2(frontDownSensor.x * -1, frontDownSensor.y)) * frontDownSensorLength), transform.position);


            // The front counts as blocked if any of the three forward rays hits.
            if (frontRay.collider != null)
            {
                sensorResults[0] = true;
            }
            else if (frontTopRay.collider != null)
            {
                sensorResults[0] = true;
            }
            else if (frontDownRay.collider != null)
            {
                sensorResults[0] = true;
            }
            else
            {
                sensorResults[0] = false;
            }

            if(frontTopDiagonalRay.collider != null)
            {
                sensorResults[1] = true;
            }
            else
            {
                sensorResults[1] = false;
            }

            if (frontDownDiagonalRay.collider != null)
            {
                sensorResults[2] = true;
            }
            else
            {
                sensorResults[2] = false;
            }


            // A new trajectory change starts only if none is running. Its code before the first
            // wait runs inside StartCoroutine, so isChangingTrajectory is already true for the
            // check below.
            if (sensorResults[0] && !isChangingTrajectory)
            {
                StartCoroutine(ChangeTrajectory(sensorResults[0], sensorResults[1], sensorResults[2]));
            }

            // Floor and ceiling avoidance is skipped while a trajectory change controls
            // vDirection.
            if (!isChangingTrajectory)
            {
                RaycastHit2D downRay = Physics2D.Raycast(transform.position, Vector2.down, sensorLenght, obstaclesLayer);
                // This half-length front-down ray catches ground rising ahead, as well as ground
                // directly below.
                RaycastHit2D downFrontRay = Physics2D.Raycast(transform.position, (facingRight) ? frontDownSensor : new Vector2(frontDownSensor.x * -1, frontDownSensor.y), frontDownSensorLength/2, obstaclesLayer);

                // Near the floor the creature climbs, and the vertical timer is reset so the next
                // random roll is a full yVartiationTime away.
                if (downRay.collider != null || downFrontRay.collider != null)
                {
                    vDirection = 1;
                    movementHelper.resetSetVDirectionTime();

                    if (seeDownSensorGizmo)
                        Debug.DrawLine(transform.position, downRay.point, Color.red);
                }

                // The ceiling is tested after the floor, so when both are close the creature ends
                // up moving down.
                RaycastHit2D topRay = Physics2D.Raycast(transform.position, Vector2.up, sensorLenght, obstaclesLayer);
                if (topRay.collider != null)
                {
                    vDirection = -1;
                    movementHelper.resetSetVDirectionTime();

                    if (seeTopSensorGizmo)
                        Debug.DrawLine(transform.position, topRay.point, Color.red);
                }
            }
        } // Fim AvoidObstacle

        /// <summary>
        /// Chooses a way around a frontal obstacle from the three sensor results. It holds that
        /// choice for timeChangingTrajectory seconds with an enlarged vision radius, then restores
        /// normal behaviour.
        /// </summary>
        IEnumerator ChangeTrajectory(bool isFrontBlocked, bool isUpDiagonalBlocked, bool isDownDiagonalBlocked)
        {
            isChangingTrajectory = true;

            visionRadius = visionRadius * visionRadiusMultiplierWhenChangingTrajectory;
            // When the front and both diagonals are blocked, aggro is dropped and horizontal
            // direction is reversed. A direction of 0 matches no case and is left as it is.
            if (isFrontBlocked && isUpDiagonalBlocked && isDownDiagonalBlocked)
            {
                isAgroing = false;
                switch (direction)
                {
                    //----- Muda de direção
                    case (-1):
                        direction = 1;
                        movementHelper.resetSetDirectionTime();

                        break;
                    case (1):
                        direction = -1;
                        movementHelper.resetSetDirectionTime();

                        break;
                }

            }
            else if (isFrontBlocked)
            {
                // When only the front is blocked, the creature heads toward the target's height if
                // aggroed. Otherwise it picks up or down with equal chance, since rolls 0–49 are
                // exactly half of 0–99.
                if (!isUpDiagonalBlocked && !isDownDiagonalBlocked)
                {
                    if (isAgroing)
                    {
                        if (agredTarget.transform.position.y < this.transform.position.y)
                        {
                            vDirection = -1;
                            movementHelper.resetSetVDirectionTime();
                        }
                        else
                        {
                            vDirection = 1;
                            movementHelper.resetSetVDirectionTime();
                        }
                    }
                    else
                    {
                        if (UnityEngine.Random.Range(0, 100) <= 49)
                        {
                            vDirection = -1;
                            movementHelper.resetSetVDirectionTime();
                        }
                        else
                        {
                            vDirection = 1;
                            movementHelper.resetSetVDirectionTime();
                        }
                    }
                }
                else
                {
                    // When a diagonal is also blocked, the creature moves away from it: down if
                    // the upper one is blocked, otherwise up.
                    if (isUpDiagonalBlocked)
                    {
                        vDirection = -1;
                        movementHelper.resetSetVDirectionTime();
                    }
                    else
                    {
                        vDirection = 1;
                        movementHelper.resetSetVDirectionTime();
                    }
                }


            }


            yield return new WaitForSeconds(timeChangingTrajectory);
            isChangingTrajectory = false;
            // The radius returns to the value cached in Start, rather than being divided by the
            // multiplier.
            visionRadius = defaultVisionRadius;
            StopCoroutine("ChangeTrajectory");
        }
        private void RandomMovement()
        {
            // While changing trajectory, horizontal speed drops to xSpeed/1.7 and vertical speed
            // doubles. With the defaults at a 0.02 s step, that is about 1.76 and 3 units per
            // second instead of 3 and 1.5.
            rb2d.velocity = new Vector2(direction * ((isChangingTrajectory) ? (xSpeed/1.7f) : xSpeed), (vDirection * ((isChangingTrajectory) ? (ySpeed * 2) : ySpeed))) * Time.deltaTime;
            isMoving = true;
            
        }
        private void PatrolMovement()
        {
            // Bounds are ignored during a trajectory change, so the avoidance directions are not
            // overridden.
            if (!isChangingTrajectory)
            {
                // The else-if chain corrects at most one bound per step, checking left, bottom,
                // right, then top. For example, spawned at (10, 3) with radius (5, 2), the box
                // runs from (5, 1) to (15, 5).
                if (transform.position.x < patrolLimits[0].x)
                {
                    direction = 1;
                    movementHelper.resetSetDirectionTime();
                }
                else if (transform.position.y < patrolLimits[0].y)
                {
                    vDirection = 1;
                    movementHelper.resetSetVDirectionTime();
                }
                else if (transform.position.x > patrolLimits[1].x)
                {
                    direction = -1;
                    movementHelper.resetSetDirectionTime();
                }
                else if (transform.position.y > patrolLimits[1].y)
                {
                    vDirection = -1;
                    movementHelper.resetSetVDirectionTime();
                }
            }


            // Inside the box, direction comes from Update's random rolls, so patrol wanders within
            // the limits rather than sweeping between them.
            rb2d.velocity = new Vector2(direction * ((isChangingTrajectory) ? (xSpeed/1.7f) : xSpeed), (vDirection * ((isChangingTrajectory) ? (ySpeed*2) : ySpeed))) * Time.deltaTime;
            isMoving = true;

        }
        public override void Attack()
        {
            // No shot is scheduled while dying or during the post-hit cooldown window started by
            // Hit.
            if (isDying || cooldownReseted)
                return;

            // Agro calls this on every physics step while the target is within distanceToShoot.
            // Each call that passes the guard schedules its own shot attackCooldown seconds later.
            StartCoroutine("AcidAttack");
        }
        IEnumerator AcidAttack()
        {
            yield return new WaitForSeconds(attackCooldown);

            // The conditions are checked again after the wait, so a hit or death during the delay
            // cancels this shot.
            if (!isDying && !cooldownReseted)
            {
                animator.Play(rangedAttackAnimationName);
                var projectileDir = agredTarget.transform.position - transform.position;
                var projectileDirMagnitude = projectileDir.magnitude;
                // Dividing by the magnitude gives a unit vector toward the target; for example, an
                // offset of (3, 4) becomes (0.6, 0.8).
                var projectileDirNorm = projectileDir / projectileDirMagnitude;
                projectilDirection = projectileDirNorm;
                // RpcTarget.All makes every client, the master included, run AcidShootRPC.
                _photonView.RPC("AcidShootRPC", RpcTarget.All, new object[] { projectileDirNorm });
            }

            StopCoroutine("AcidAttack");
        }


        [PunRPC]
        public void AcidShootRPC(Vector3 direction)
        {

            // Instantiate creates a local copy on each client rather than a networked object, and
            // each copy is destroyed after timeToDestroyProjectile seconds.
            GameObject tempBullet = Instantiate(attackProjectile, transform.position, transform.rotation);
            tempBullet.GetComponent<AcidProjectile>().projectilDirection = direction;
            Destroy(tempBullet, timeToDestroyProjectile);
        }
        /// <summary>
        /// Blocks Attack and pending shots for timeResetingCooldown seconds after each hit.
        /// </summary>
        IEnumerator ResetAttackCooldown()
        {
            cooldownReseted = true;
            yield return new WaitForSeconds(timeResetingCooldown);
            cooldownReseted = false;
            StopCoroutine("ResetAttackCooldown");
        }

        public override void Block()
        {
        }

        public override void Dodge()
        {
        }

        public override void Flee()
        {
        }
        /// <summary>
        /// Only mirrors the sprite; callers set facingRight themselves.
        /// </summary>
        private void Flip()
        {
            Vector3 scale = this.gameObject.transform.localScale;
            scale.x *= -1;
            this.gameObject.transform.localScale = scale;
        }
        /// <summary>
        /// Starts knockback, flashing and the attack cooldown, turns the creature to face the side
        /// given by direction, and applies damage by intensity. The knockback velocity itself is
        /// applied in FixedUpdate for knockbackTime seconds from HitStartTime.
        /// </summary>
        public override void Hit(BehaviourUtils.Direction direction, int itensity)
        {
            isKnockingBack = true;
            animator.SetBool("Damage", true);

            StartCoroutine("Flasher");
            StartCoroutine("ResetAttackCooldown");
            HitStartTime = Time.time;

            switch (direction)
            {
                case BehaviourUtils.Direction.Left:
                    hitDirection = -1;
                    // The flip happens only when scale x is exactly 1, or exactly -1 in the Right
                    // case.
                    if (this.transform.localScale.x == 1)
                    {
                        this.Flip();
                        facingRight = false;
                    }
                    Debug.Log("ESQUERDA 2");
                    break;
                case BehaviourUtils.Direction.Right:
                    hitDirection = 1;
                    if (this.transform.localScale.x == -1)
                    {
                        this.Flip();
                        facingRight = true;
                    }
                    Debug.Log("DIREITA 2");
                    break;
                case BehaviourUtils.Direction.None:
                    hitDirection = 0;
                    break;
                default:
                    hitDirection = 0;
                    break;
            }

            // Intensities 1 and 2 take 33 HP and intensity 3 takes 34, so a 1-2-3 combo goes 100
            // to 67 to 34 to 0, which Update then treats as death. Other intensities knock back
            // like intensity 1 but deal no damage.
            switch(itensity)
            {
                case 1:
                    impulseForce = impulseForce1X;
                    knockbackTime = knockbackTimes[0];
                    currentHP -= 33;
                    break;

                case 2:
                    impulseForce = impulseForce2X;
                    knockbackTime = knockbackTimes[1];
                    currentHP -= 33;
                    break;
                
                case 3:
                    impulseForce = impulseForce3X;
                    knockbackTime = knockbackTimes[2];
                    currentHP -= 34;
                    break;
                default:
                    impulseForce = impulseForce1X;
                    knockbackTime = knockbackTimes[0];
                    break;
            }
            
        }
        /// <summary>
        /// The loop compares against a float, so 5 gives five cycles. Each cycle shows
        /// flashMaterial for timeToDefaultMaterial and the default for timeToFlash, about 1 second
        /// in total with the defaults.
        /// </summary>
        IEnumerator Flasher()
        {
            for (int i = 0; i < flashTimes; i++)
            {
                spriteRenderer.material = flashMaterial;

                yield return new WaitForSeconds(timeToDefaultMaterial);

                spriteRenderer.material = defaultMaterial;

                yield return new WaitForSeconds(timeToFlash);

            }
        }

        /// <summary>
        /// Shoots when within distanceToShoot, and closes in horizontally until within
        /// distanceToTarget, where it stops. With the defaults of 6 and 4, it holds at about 4
        /// units and keeps firing.
        /// </summary>
        public override void Agro(GameObject character)
        {
            // ------- ATTACK -------
            if (Mathf.Abs(Vector2.Distance(character.transform.position, transform.position)) < distanceToShoot)
            {
                // Faces left unless the target is at least 1 unit to the right. That 1-unit margin
                // stops it turning back and forth when the target is nearly overhead.
                if (character.transform.position.x - 1 < transform.position.x)
                {
                    if (facingRight)
                    {
                        this.Flip();
                        facingRight = false;
                    }
                }
                else if (character.transform.position.x + 1 > transform.position.x && !facingRight)
                {
                    this.Flip();
                    facingRight = true;
                }

                Attack();
            }

            // ------- MOVEMENT -------
            if (Mathf.Abs(Vector2.Distance(character.transform.position, transform.position)) < distanceToTarget)
            {
                // Resetting both timers every step keeps Update's random rolls from firing while
                // it holds position.
                direction = 0;
                movementHelper.resetSetDirectionTime();

                vDirection = 0;
                movementHelper.resetSetVDirectionTime();

                rb2d.velocity = Vector2.zero;

                return;
            }
            // During a trajectory change, the avoidance directions are kept and only the speeds
            // below change.
            if (!isChangingTrajectory)
            {
                if (character.transform.position.x > transform.position.x)
                {
                    direction = 1;
                    movementHelper.resetSetDirectionTime();
                }
                else if (character.transform.position.x < transform.position.x)
                {
                    direction = -1;
                    movementHelper.resetSetDirectionTime();
                }

                // The vertical chase only descends, when more than 1 unit above the target;
                // otherwise vDirection keeps its last value from rolls or sensors.
                if (transform.position.y > character.transform.position.y + 1)
                {
                    vDirection = -1;
                    movementHelper.resetSetVDirectionTime();
                }
            }

            
            rb2d.velocity = new Vector2(direction * ((isChangingTrajectory) ? (xSpeed / 1.7f) : xSpeed), (vDirection * ((isChangingTrajectory) ? (ySpeed * 2) : ySpeed))) * Time.deltaTime;

        } // Fim metodo Agro

        

    } // Fim Classe
} // Fim namespace
