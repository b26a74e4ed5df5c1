/*
 * Drives a ground creature that walks left or right at random. Start caches components and starts
 * the helper's direction timer. Update rolls a new direction every xVariationTime seconds, turns
 * the sprite and sets the walk animation, while FixedUpdate applies the velocity. Both skip
 * movement while the inherited knockback or dying flags are set. Only the Random strategy moves
 * the creature; with Patrol, Move sets no velocity.
 */
using UnityEngine;
using Photon.Pun;

namespace Noyah.AI.V2
{
    public class GroundMelee : Creature
    {
        // ------------- Physics References ------------
        private Rigidbody2D rb2d;
        private Animator animator;
        /// <summary>
        /// Start fills only the first two entries, as the lower-left and upper-right corners of the
        /// area around the spawn point.
        /// </summary>
        public Vector2[] patrolLimits = new Vector2[] { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
        public Vector2 patrolRadius = new Vector2(5f, 0f);



        // ---------------- Physics Attributes -------------------
        [Header("Movement Attributes")]
        public float xSpeed = 150f;
        public float xVariationTime = 5f; //0.2 - 10
        Vector2 tempVelocity = new Vector2(0f, 0f);
        [Header("Obstacle Sensors")]
        public Vector2 frontSensor = new Vector2(1f, 0f);
        public float frontSensorLength = 4f;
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
        private AIMovementHelper movementHelper;
        bool sensorResult;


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
        public float[] knockbackTimes = new float[] { 0.2f, 0.2f, 0.2f };
        private float knockbackTime = 0.2f;
        [Header("Hit")]
        public Vector2 impulseForce = new Vector2();
        private bool knockbacking;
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

        private float HitTime { get { return Time.time - HitStartTime; } }



        // Start is called before the first frame update
        void Start()
        {
            rb2d = GetComponent<Rigidbody2D>();
            animator = GetComponent<Animator>();

            spriteRenderer = GetComponent<SpriteRenderer>();

            currentHP = startHP;

            defaultMaterial = spriteRenderer.material;

            movementHelper = new AIMovementHelper();

            // With a spawn x of 10 and the default patrolRadius (5, 0), the limits become x 5 and
            // 15 at the spawn height.
            patrolLimits[0] = new Vector2(transform.position.x - patrolRadius.x, transform.position.y - patrolRadius.y);
            patrolLimits[1] = new Vector2(transform.position.x + patrolRadius.x, transform.position.y + patrolRadius.y);

            // The creature walks right until the first roll, which comes xVariationTime seconds
            // after the reset below.
            direction = 1;

            defaultVisionRadius = visionRadius;

            movementHelper.resetSetDirectionTime();
        }

        // Update is called once per frame
        void Update()
        {



            if (!isKnockingBack && !isDying)
            {
                // Priorities 40 and 50 give Left for 40% of rolls, Right for 49% and standing
                // still for 11%. A result of 2 means the interval has not passed, so the current
                // direction is kept.
                int tempDir = movementHelper.DefineDirection(xVariationTime, 40, 50);

                if (tempDir != 2)
                    direction = tempDir;


                // Turning uses the velocity set in the last physics step, so the sprite follows
                // the actual motion rather than the freshly rolled direction.
                movementHelper.TurnEntity(gameObject, ref facingRight, rb2d);
            }
            AnimationManager();
        }


        void FixedUpdate()
        {
            if (!isKnockingBack && !isDying)
            {
                Move();
            }

        }

        public override void Move()
        {
            if (movementStrategy == MovementStrategy.Random)
            {
                RandomMovement();
            }
        }
        private void RandomMovement()
        {
            // Speed is multiplied by the frame time. Inside FixedUpdate, Unity returns the fixed
            // step, so xSpeed 150 at a 0.02 s step gives 3 units per second.
            tempVelocity.x = direction * xSpeed;
            // Vertical velocity is reset to zero on every physics step rather than carried over
            // from the previous one.
            tempVelocity.y = 0f;

            rb2d.velocity = tempVelocity * Time.deltaTime;
            isMoving = true;
        }

        private void AnimationManager()
        {
            // The animator only ever receives 0 or 1, so any horizontal motion plays at the same
            // walk speed.
            if (rb2d.velocity.x == 0)
            {
                animator.SetFloat("Speed", 0);
            }
            else
            {
                animator.SetFloat("Speed", 1f);
            }
        }



        public override void Attack()
        {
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

        public override void Hit(BehaviourUtils.Direction direction, int itensity)
        {
        }

        public override void Agro(GameObject character)
        {
        }

    }
}
