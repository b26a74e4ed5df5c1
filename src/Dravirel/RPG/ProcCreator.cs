/*
 * Turns a talent into a castable skill. After initialization, each Update checks the combo input
 * and asks ProcManager whether this proc may fire; if so, it clears the combo, consumes a charge
 * and starts a cast. Cast plays the animation and feedback, makes the player immune and schedules
 * OnCastEnd after castingTime. OnCastEnd then dispatches on the ProcType to bullets, a shield, an
 * area or a heal. Bullet patterns run as MEC coroutines that spawn pooled bullets, and only the
 * caster's copy writes damage, shield or heal amounts, computed by GetStatusValue. When this
 * instance is not initialized, SyncFXOnNetwork replays the same pattern with isCaster false.
 */
using com.ootii.Messages;
using DebuggingEssentials;
using MEC;
using System;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Feedbacks;
using Dravirel.Helpers;
using Dravirel.Item;
using Dravirel.Inventory;
using Dravirel.RPG.Talents;
using Dravirel.Save;
using Dravirel.Time;
using Dravirel.MONNetwork.Core;
using UnityEngine.Events;
using UnityEngine.UI;
using Mirror;
using MoreMountains.Tools;
using Dravirel.Network;
using Dravirel.MONNetwork;
using MoreMountains.CorgiEngine;
using static Dravirel.ProcSystem.ProcUniversals;
using static Dravirel.RPG.Stats;
using Dravirel.ProcSystem;
using Lean.Pool;

namespace Dravirel.RPG
{

    public class ProcCreator : Talent, ISkill, IProcDependency
    {
        /// <summary>
        /// castPoint indexes this map with point, so the map must contain that key or the
        /// Dictionary indexer throws.
        /// </summary>
        public Dictionary<ProcUniversals, Transform> Points { get; set; }
        public ProcUniversals point;

        [Space(10)]
        public BasedStatus status;

        public AnimationType AnimationType;
        public float castingTime;
        public float baseValue;
        public float statusPercentage;
        public AnimationCurve lvlBonus;
        /// <summary>
        /// Percent bonuses per trinket rarity, indexed by the rarity cast to int. The array covers
        /// indexes 0 to 5; for example, rarity index 3 gives 15, which becomes a 1.15 multiplier in
        /// bonus.
        /// </summary>
        [Space(10)] public int[] rarityBonus = new int[] { 0, 5, 10, 15, 20, 25 };

        /// <summary>
        /// Maps an AnimationType to the animator bool parameter name that Cast raises and OnCastEnd
        /// lowers.
        /// </summary>
        public Dictionary<AnimationType, string> Animations { get; set; }

        public MMFeedbacks castFX;

        [Space(20)] public ProcType type;
        [Space(5)] public GameObject bulletPrefab;
        public float bulletDuration;
        public float bulletSpeed;
        public int bulletAmount;
        public float bulletDelay;
        public Vector2 bulletOffset;
        /// <summary>
        /// Order of slots for RainBehaviour. When empty, slots are used in order 0, 1, 2 and so on;
        /// when filled, it needs at least bulletAmount entries, since RainBehaviour reads
        /// sequence[i] for each bullet.
        /// </summary>
        public int[] sequence;
        /// <summary>
        /// Scales the x and y velocity parts in SpawnBulletInAngles; (1, 1) keeps circle patterns
        /// round.
        /// </summary>
        public Vector2 elipseFactor = new Vector2(1, 1);
        public BulletType bulletType;
        public float degree;
        /// <summary>
        /// Starting step index for CircleBehaviour, which advances it during the pattern and
        /// restores it afterwards.
        /// </summary>
        public int initialPosition;
        public float bulletDistance;
        public int angle;
        public RainDirection rainDirection;
        [Space(5)] public int shellDuration;


        [Space(5)] public GameObject areaPrefab;

        /// <summary>
        /// When true, AOEBehaviour writes areaDuration into both active times of the spawned area;
        /// otherwise the prefab's own values stand.
        /// </summary>
        public bool forceAreaDuration = false;
        public int areaDuration = 0; // Forcing prefab duration if its necessary

        private Animator animator;

        /// <summary>
        /// These ISkill members all return a fixed 0. Casting is gated in Evaluate through
        /// ProcManager.CanCast and Consume.
        /// </summary>
        public float manaCost
        {
            get
            {
                return 0;
            }
        }

        public float cooldown
        {
            get
            {
                return 0;
            }
        }

        public float nextManaCost
        {
            get
            {
                return 0;
            }
        }

        public int RemainTime
        {
            get
            {
                return 0;
            }
        }

        public float NormalizedCooldown
        {
            get
            {
                return 0;
            }
        }

        private string animation
        {
            get
            {
                // An AnimationType with no entry yields an empty parameter name rather than a
                // dictionary exception.
                if (!Animations.ContainsKey(AnimationType))
                {
                    return "";
                }

                return Animations[AnimationType];
            }
        }

        /// <summary>
        /// Fills 0 to bulletAmount - 1 and shuffles with bulletAmount * 2 random swaps. With
        /// bulletAmount 4, [0,1,2,3] gets 8 swaps and may become [2,0,3,1]; the result is always a
        /// permutation of the same values.
        /// </summary>
        public void GenerateSequence()
        {
            int[] tempSequence = new int[bulletAmount];
            for (int i = 0; i < tempSequence.Length; i++)
            {
                tempSequence[i] = i;
            }

            sequence = Randomize(tempSequence, bulletAmount*2);
        }

        private Transform castPoint
        {
            get { return Points[point]; }
        }

        /// <summary>
        /// Returns 1 with no trinket. Otherwise it returns 1 plus the rarity's percent: a rarity
        /// index of 2 reads 10 and yields 1.1.
        /// </summary>
        private float bonus
        {
            get
            {
                if (PlayerInventory.Instance.trinket.IsEmpty)
                {
                    return 1;
                }
                return 1+(float) rarityBonus[(int) PlayerInventory.Instance.trinket.instance.rarity] / 100f;
            }
        }

        public override void Init(NoyahID noyahID)
        {
            base.Init(noyahID);
        }
        
        /// <summary>
        /// Runs the base update first, then checks for a cast every frame once the talent is
        /// initialized.
        /// </summary>
        public override void Update()
        {
            base.Update();
            if (!init)
            {
                return;
            }

            Evaluate();
        }
        
        
        public void Evaluate()
        {
            // Checks run in order: combo pressed and not already casting, then not paralyzed, then
            // ProcManager.CanCast, keyed by this object's name.
            if (ProcCombo.Instance.Pressed && !MoreMountains.CorgiEngine.Character.Instance.casting)
            {
                if(Swift.Instance.Paralyzed)
                {
                    return;
                }
                if (ProcManager.Instance.CanCast(name))
                {
                    // Once CanCast passes, the combo is cleared and a charge is consumed before
                    // Cast runs.
                    ProcCombo.Instance.ClearCombo();
                    ProcManager.Instance.Consume();
                    Cast();
                }
            }
        }

        /// <summary>
        /// Swaps pairs in place and returns the same array. When both random indexes match, that
        /// swap changes nothing. An empty array is only reached with factor 0, as
        /// GenerateSequence's bulletAmount * 2 ensures; otherwise s[0] would be read on an empty
        /// array.
        /// </summary>
        public int[] Randomize(int[] s, int factor)
        {
            for (int i = 0; i < factor; i++)
            {
                var index = UnityEngine.Random.Range(0,s.Length);
                var index2 = UnityEngine.Random.Range(0,s.Length);
                var tempValue = s[index];
                var tempValue2 = s[index2];
                s[index] = tempValue2;
                s[index2] = tempValue;
            }
            return s;
        }

        public void Cast()
        {
            if (!init)
            {
                return;
            }
    
            // The network effect is sent with the facing at cast start, while OnCastEnd reads the
            // facing again when the cast finishes.
            TalentManager.Instance.ShowTalentFXOnNetwork(this.name, this.Maximized, MoreMountains.CorgiEngine.Character.Instance.IsFacingRight); // Talent

            // The animator is cached here because OnCastEnd uses it, so OnCastEnd depends on Cast
            // having run first.
            animator = MoreMountains.CorgiEngine.Character.Instance._animator;
            
            castFX?.PlayFeedbacks(init);
            Immunity.Instance.BecomeImmune();
            MoreMountains.CorgiEngine.Character.Instance.StartCast();
            // Zeroes the animator's Speed parameter before raising the cast animation's bool.
            animator.SetFloat("Speed", 0); // Animation
            animator.SetBool(animation, true); // Animation
            // Invoke calls OnCastEnd by name after castingTime seconds; the player stays immune
            // and casting until then.
            Invoke("OnCastEnd", castingTime); // Proc
        }

        public void OnCastEnd()
        {

            animator.SetBool(animation, false);
            // EndCasting
            TypeEvaluation(true, MoreMountains.CorgiEngine.Character.Instance.IsFacingRight);
            MoreMountains.CorgiEngine.Character.Instance.EndCast();
            // Immunity is ended with a 0.5 value rather than cleared at once.
            Immunity.Instance.EndImmunity(0.5f);
        }

        public void TypeEvaluation(bool isCaster, bool facingRight)
        {
            // ProcType values without a case here do nothing.
            switch (type)
            {
                case ProcType.Bullet:
                    ProjectileBehaviour(isCaster, facingRight);
                    break;

                case ProcType.Shield:
                    ShieldBehaviour(isCaster);
                    break;

                case ProcType.AOE:
                    AOEBehaviour(isCaster);
                    break;
                
                case ProcType.Heal:
                    HealBehaviour(isCaster);
                    break;
                
            }
        }

        public void ProjectileBehaviour(bool isCaster, bool facingRight)
        {
            // Each pattern runs as an MEC coroutine, so bullets can be spread over time by
            // bulletDelay; BulletType values without a case spawn nothing.
            switch (bulletType)
            {
                case BulletType.Normal:
                    Timing.RunCoroutine(NormalBehaviour(isCaster, facingRight));
                    break;
                
                case BulletType.Circle:
                    Timing.RunCoroutine(CircleBehaviour(isCaster, facingRight));
                    break;
                
                case BulletType.Rain:
                    Timing.RunCoroutine(RainBehaviour(isCaster, facingRight));
                    break;
            }
            
        }

        public IEnumerator<float> NormalBehaviour(bool isCaster, bool facingRight)
        {
            // The x offset is mirrored by facing. Facing left at (0, 0) with offset (1.5, 0.5),
            // bullets start at (-1.5, 0.5); the position is computed once and shared by every
            // bullet.
            var pos = (Vector2) castPoint.position +
                      new Vector2((facingRight ? 1 : -1) * bulletOffset.x, bulletOffset.y);
            for (var i = 0; i < bulletAmount; i++)
            {
                var shot = LeanPool.Spawn(bulletPrefab, pos, Quaternion.identity)
                    .GetComponent<Bullet>();
                // speed and lifetime are assigned after Launch, and damage only on the caster's
                // copy.
                shot.Launch((facingRight ? 1 : -1), isCaster);
                shot.speed = bulletSpeed;
                shot.maxTimeToDestruction = bulletDuration;
                if (isCaster)
                {
                    shot._hitbox.damage.damage = GetStatusValue();
                }
                // With no delay, all bullets spawn in the same frame.
                if (bulletDelay > 0)
                {
                    yield return Timing.WaitForSeconds(bulletDelay);
                }
            }
        }

        public IEnumerator<float> CircleBehaviour(bool isCaster, bool facingRight)
        {
            var pos = (Vector2) castPoint.position +
                      new Vector2((facingRight ? 1 : -1) * bulletOffset.x, bulletOffset.y);
            // initialPosition is used as the running step index and then reset from bufferPos.
            // Each pass fires one bullet one step further around the arc; with initialPosition 0
            // and bulletAmount 4, steps 0 to 3 are used.
            var bufferPos = initialPosition;
            for (var i = 0; i < bulletAmount; i++)
            {
                SpawnBulletInAngles(pos, initialPosition, bulletAmount, degree,isCaster, facingRight);
                if (bulletDelay > 0)
                {
                    yield return Timing.WaitForSeconds(bulletDelay);
                }

                initialPosition++;
            }

            initialPosition = bufferPos;
        }

        public IEnumerator<float> RainBehaviour(bool isCaster, bool facingRight)
        {
            var pos = (Vector2) castPoint.position +
                      new Vector2((facingRight ? 1 : -1) * bulletOffset.x, bulletOffset.y);
            // Shifts the start back by half the total span. Facing right with bulletDistance 2 and
            // bulletAmount 5, x moves by -5 and the slots land at -5, -3, -1, 1 and 3 relative to
            // the offset point.
            if (rainDirection == RainDirection.Horizontal)
            {
                pos.x -= (facingRight ? 1 : -1)*(bulletDistance*bulletAmount/2f);
            }
            // The vertical rain is not mirrored by facing, unlike the horizontal one.
            if(rainDirection == RainDirection.Vertical) 
            {
                pos.y -= bulletDistance*bulletAmount/2f;
            }
            for (var i = 0; i < bulletAmount; i++)
            {
                var projectilepos = pos;
                
                if (rainDirection == RainDirection.Horizontal)
                {
                    projectilepos.x += (facingRight ? 1 : -1)*(sequence.Length == 0 ? i * bulletDistance : sequence[i]*bulletDistance);
                }
                if (rainDirection == RainDirection.Vertical)
                {
                    projectilepos.y += (sequence.Length == 0 ? i * bulletDistance : sequence[i]*bulletDistance);
                }
                
                
                // With amount and d both 360, SpawnBulletInAngles advances one degree per step, so
                // the launch angle works out to angle + 269 degrees.
                SpawnBulletInAngles(projectilepos, angle + 275, 360, 360,isCaster, facingRight);
                if (bulletDelay > 0)
                {
                    yield return Timing.WaitForSeconds(bulletDelay);
                }
            }
        }

        public Bullet SpawnBulletInAngles(Vector2 pos, int i, int amount, float d, bool isCaster, bool facingRight)
        {
            // The step index minus 6, times d degrees divided by amount, gives the angle in
            // radians.
            var angle = (i - 6) * (d / 180 * Mathf.PI) / amount;
            var normalModule = bulletSpeed;
            // bulletSpeed and elipseFactor are folded into the direction vector; the bullet's
            // speed field is then set to 1 below.
            var x = (facingRight ? 1 : -1) * Mathf.Cos(angle) * normalModule*elipseFactor.x;
            var y = Mathf.Sin(angle) * normalModule*elipseFactor.y;
            var module = Mathf.Sqrt(x * x + y * y);
            var degreeBetween = 90f;

            // The y check keeps the division from being by zero. With module squared equal to x
            // squared plus y squared, the fraction reduces to y / module, so acos gives the angle
            // from the +y axis.
            if (y != 0)
            {
                degreeBetween = Mathf.Acos((module * module + y * y - x * x) / (2 * module * y)) * 180 / Mathf.PI;
            }


            // The branches turn that into the counterclockwise angle from +x used for the sprite
            // rotation. Right gives 360, up gives 90, left gives 180 and down gives 270.
            if (x > 0)
            {
                degreeBetween = 360 - (degreeBetween - 90);
            }
            else
            {
                degreeBetween += 90;
            }
            
            var direction = new Vector2(x, y);
            GameObject bullet = LeanPool.Spawn(bulletPrefab, pos, Quaternion.identity);
            bullet.transform.rotation = Quaternion.Euler(0, 0, degreeBetween);
            Bullet shot = bullet.GetComponent<Bullet>();
            shot.Launch(direction, isCaster);
            shot.speed = 1;
            shot.maxTimeToDestruction = bulletDuration;
            if (isCaster)
            {
                shot._hitbox.damage.damage = GetStatusValue();
            }
            return shot;
        }

        public float GetStatusValue()
        {
            float statusMod = 0;

            switch (status)
            {
                case BasedStatus.Hp:
                    statusMod = Health.Instance.Max;
                    break;

                case BasedStatus.Mana:
                    statusMod = Mana.Instance.Max;
                    break;

                case BasedStatus.Attack:
                    statusMod = Stats.Instance.attack.Current;
                    break;

                case BasedStatus.MagicAttack:
                    statusMod = Stats.Instance.magicAttack.Current;
                    break;

                case BasedStatus.Armor:
                    statusMod = Stats.Instance.armor.Current;
                    break;

                case BasedStatus.MagicArmor:
                    statusMod = Stats.Instance.magicArmor.Current;
                    break;
                default:
                    statusMod = 0;
                    break;
            }

            // bonus scales only the stat part, while the level curve scales the whole sum. With
            // baseValue 10, stat 200, statusPercentage 50, bonus 1.1 and curve 20, the result is
            // (10 + 100 × 1.1) × 1.2 = 144. A status with no case contributes 0.
            return (baseValue + (statusMod * (statusPercentage / 100)) * bonus) *
                   (1 + lvlBonus.Evaluate(Level.Instance.current) / 100);
        }

        public void ShieldBehaviour(bool isCaster)
        {
            // Only the caster's copy adds the shell, using shellDuration as its length.
            if (isCaster)
            {
                Health.Instance.CmdAddShell(GetStatusValue(), shellDuration);
            }
        }

        public void AOEBehaviour(bool isCaster)
        {
            // The area prefab needs both Hitbox and AOE components. Every copy spawns and casts
            // it, but only the caster initializes it and sets its damage.
            GameObject prefab = LeanPool.Spawn(areaPrefab, castPoint.position, Quaternion.identity);
            Hitbox hitbox = prefab.GetComponent<Hitbox>();
            AOE aoe = prefab.GetComponent<AOE>();
            if (forceAreaDuration)
            {
                aoe.hitboxTimeActive = areaDuration;
                aoe.timeActive = areaDuration;
            }
            if (isCaster)
            {
                aoe.Init();
                hitbox.damage.damage = GetStatusValue();
            }
            aoe.Cast();
        }

        public void HealBehaviour(bool isCaster)
        {
            // Only the caster heals, by the same amount GetStatusValue computes for damage.
            if (isCaster)
            {
                Health.Instance.Add(GetStatusValue());
            }
        }

        public void Proc()
        {
        }
        
        
        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);
            // Runs only on an instance that is not initialized and replays the pattern with
            // isCaster false, so bullets and areas appear without damage being set. castFX
            // receives init, which is false here.
            if (!init)
            {
                TypeEvaluation(false, facingRight);
                castFX?.PlayFeedbacks(init);
            }
        }

        public override void SyncSecondaryFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);
        }

        public override void SyncThirdyFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);
        }
        
    }
}
