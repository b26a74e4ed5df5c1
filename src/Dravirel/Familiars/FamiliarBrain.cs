/*
 * Drives a spawned familiar. On the server it repeats an attack every attackCooldown seconds and a
 * skill every skillCooldown seconds, and otherwise turns to face its owner. Both are sent to
 * clients by ClientRpc: every client spawns the bullet, but only the owner's client marks it as
 * the caster's, and only the client whose NoyahID matches the owner applies the skill effect.
 * isAttacking keeps the familiar facing its target for one second after each shot.
 */
using Dravirel.TALSAREL;
using Dravirel.RPG;
using Dravirel.Helpers;
using Mirror;
using SensorToolkit;
using UnityEngine;
using Lean.Pool;
using Dravirel.MONNetwork.Core;

namespace Dravirel.Familiars
{
    
public class FamiliarBrain : NetworkBehaviour
{
    private Familiar _familiar;
    /// <summary>
    /// Scaling by this vector mirrors the model on x and leaves y and z as they are.
    /// </summary>
    private Vector3 modelFlipValue = new Vector3(-1, 1, 1);
    private Transform _transform;
    public bool IsFacingRight;
    public float attackCooldown = 3f;
    private FamiliarFollower _follower;
    private RangeSensor2D _rangeSensor2D;
    public bool isAttacking;
    [Header("Bullet")]
    public float yTrahshold = 0.15f;
    private Animator _animator;
    public GameObject bullet;
    public Transform castPoint;
    [Header("Skill")]
    public float skillCooldown;
    public AnimationCurve skillScalling;
    public AnimationCurve secondaryEffect;
    private IFamiliarEffect _skill;
    /// <summary>
    /// Both skill values are sampled from curves at the familiar's current level.
    /// </summary>
    public float SkillPower => skillScalling.Evaluate(_familiar.currentLevel);
    public float SkillSecondaryPower => secondaryEffect.Evaluate(_familiar.currentLevel);

    private void Awake()
    {
        _familiar = GetComponent<Familiar>();
        // The skill is whichever IFamiliarEffect subclass sits on the same object.
        _skill = GetComponent<IFamiliarEffect>();
    }
    
    private void Start()
    {
        _transform = gameObject.transform;
        _follower = GetComponent<FamiliarFollower>();
        _animator = GetComponent<Animator>();
        _rangeSensor2D = GetComponent<RangeSensor2D>();
        // The timers run only on the server, and each first fires one cooldown after Start, not at
        // once.
        if (isServer)
        {
            InvokeRepeating(nameof(Attack), attackCooldown, attackCooldown);
            InvokeRepeating(nameof(Skill), skillCooldown, skillCooldown);
        }
    }

    private void Skill()
    {
        // During an attack the skill animation is skipped, but the effect is still sent.
        if (!isAttacking)
        {
            _animator.SetBool("Skill", true);
            // Clears the "Skill" animator flag again after 0.35 seconds.
            Invoke(nameof(EndAttackAnimation), 0.35f);
        }
        RpcSkill(_follower.owner.GetNoyahID(), SkillPower, SkillSecondaryPower);
    }

    [ClientRpc]
    private void RpcSkill(string ownerId, float power, float secondaryPower)
    {
        if (NoyahID.Instance != null)
        {
            // Only the owner's client applies the effect, since the effects change the local Stats
            // and Health singletons.
            if (ownerId == NoyahID.Instance.GetID())
            {
                _skill.ApplyEffect(power, secondaryPower);
            }
        }
    }

    private void Attack()
    {
        // The target is the first object the sensor has detected.
        if (_rangeSensor2D.DetectedObjects.Count > 0)
        {
            Transform entity = _rangeSensor2D.DetectedObjects[0].transform;
            Face(entity.position.x >= transform.position.x ? FacingDirections.Right : FacingDirections.Left);
            isAttacking = true;
            _animator.SetBool("Skill", true);
            // Sends the target's 2D position, the owner's id, the facing side and the bonus damage
            // read from the bag curve at the current level.
            RpcSpawnBullet(PXVector3.To2D(entity.position), _follower.owner.GetNoyahID(), entity.position.x >= transform.position.x, FamiliarBag.Instance.bonusDamage.Evaluate(_familiar.currentLevel));
            Invoke(nameof(EndAttackAnimation), 0.35f);
            // isAttacking clears after one second, and until then Update doesn't turn the familiar
            // back toward its owner.
            Invoke(nameof(EndAttack), 1f);
        }
    }

    private void EndAttack()
    {
        isAttacking = false;
    }

    private void EndAttackAnimation()
    {
        _animator.SetBool("Skill", false);
    }

    private void Update()
    {
        if (isServer)
        {
            if (isAttacking)
            {
                return;
            }
            // When idle, the familiar faces the side its owner is on.
            Face(_follower.owner.transform.position.x >= transform.position.x ? FacingDirections.Right : FacingDirections.Left);
        }
    }

    /// <summary>
    /// Flips only when the requested direction differs from the current one, so repeated calls with
    /// the same direction do nothing.
    /// </summary>
    public virtual void Face(FacingDirections facingDirection)
    {
        if (facingDirection == FacingDirections.Right)
        {
            if (!IsFacingRight)
            {
                Flip();
            }
        }
        else
        {
            if (IsFacingRight)
            {
                this.Flip();
            }
        }
    }

    [ClientRpc]
    private void RpcSpawnBullet(Vector2 target, string ownerId, bool isFacingRight, float bonusDamage)
    {
        if (NoyahID.Instance != null)
        {
            Vector2 casterPoint = PXVector3.To2D(transform.position);
            // The direction runs from where the familiar stands on this client to the target,
            // normalised to length 1.
            Vector2 targetPoint = target - casterPoint;
            var direction = targetPoint.normalized;
            // isCaster is true only on the owner's client.
            SpawnBullet(direction, NoyahID.Instance.GetID() == ownerId, isFacingRight, bonusDamage);
        }
    }

    private void SpawnBullet(Vector2 direction, bool isCaster, bool isFacingRight, float bonusDamage)
    {
        // The pooled bullet starts at castPoint, and its hitbox gets the bonus damage as
        // statusPercentage before launch.
        GameObject bullet = LeanPool.Spawn(this.bullet);
        bullet.transform.position = castPoint.position;
        Bullet _bullet = bullet.GetComponent<Bullet>();
        Hitbox hitbox = bullet.GetComponent<Hitbox>();
        hitbox.damage.statusPercentage = bonusDamage;
        _bullet.Launch(direction, isCaster);
    }

    public virtual void Flip()
    {
        _transform.localScale = Vector3.Scale(_transform.localScale, modelFlipValue);
        IsFacingRight = !IsFacingRight;
    }
}
}
