/*
 * Active skill bound to an input action. Evaluate, called from Update, checks the button press,
 * grounding, paralysis, mana and cooldown, then pays the mana, starts the cooldown and calls Cast.
 * The cast makes the player immune and plays the cast animation and feedback. After castingTime,
 * OnCastEnd spawns a row of pooled projectiles centered on castPoint and tells the network to show
 * the same effect. Only locally spawned projectiles carry damage and report hits; hits apply
 * Static Seal and a slow, and are counted so that, when maximized, more than two hits refund mana.
 */
using Lean.Pool;
using TordeVel.Internationalization;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using Dravirel.MONNetwork.Core;
using DDebug;
using Dravirel.GameInput;
using Dravirel.Helpers;
using com.ootii.Messages;
using MoreMountains.CorgiEngine;
using Dravirel.RPG.Enemies;
using UnityEngine;
using System;

namespace Dravirel.RPG.Talents
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class ArcaneRain : Talent, ISkill
    {
        public static ArcaneRain Instance;

        public string actionName;

        /// <summary>
        /// Lifetime given to each projectile, and also the wait before CalcHits tallies hits.
        /// </summary>
        public float projectileDuration = 5f;

        public float castingTime = 0.5f;
        /// <summary>
        /// Pause between spawning the projectiles and ExitCast, which ends the cast state.
        /// </summary>
        public float delayToWalk = 0.1f;

        public MMFeedbacks CastFX;

        public Transform castPoint;

        public GameObject bullet;

        public AnimationCurve baseDamageCurve = new(
                       new Keyframe(1, 200f),
                       new Keyframe(5, 400f));

        public float baseDamage
        {
            get
            {
                return baseDamageCurve.Evaluate(currentLevel);
            }
        }

        public AnimationCurve spellPowerPercentageScalingCurve = new(
                      new Keyframe(1, 50f),
                      new Keyframe(5, 100f));

        public float spellPowerPercentageScaling
        {
            get
            {
                return spellPowerPercentageScalingCurve.Evaluate(currentLevel);
            }
        }


        public AnimationCurve slowPercentageCurve = new(
                      new Keyframe(1, 40f),
                      new Keyframe(5, 60f));

        public float slowPercentage
        {
            get
            {
                return slowPercentageCurve.Evaluate(currentLevel);
            }
        }

        public AnimationCurve slowDurationCurve = new(
                      new Keyframe(1, 40f),
                      new Keyframe(5, 60f));

        public float slowDuration
        {
            get
            {
                return slowDurationCurve.Evaluate(currentLevel);
            }
        }

        public AnimationCurve projectileAmountCurve = new(
                      new Keyframe(1, 8f),
                      new Keyframe(5, 12f));

        public float projectileAmount
        {
            get
            {
                return projectileAmountCurve.Evaluate(currentLevel);
            }
        }

        /// <summary>
        /// Horizontal gap between neighboring projectiles in the row; both keys are 4, so the gap
        /// does not change with level.
        /// </summary>
        public AnimationCurve densityCurve = new(
                    new Keyframe(1, 4f),
                    new Keyframe(5, 4f));

        public float density
        {
            get
            {
                return densityCurve.Evaluate(currentLevel);
            }
        }


        public AnimationCurve cooldownCurve = new(
                      new Keyframe(1, 10f),
                      new Keyframe(5, 10f));

        public float cooldown
        {
            get
            {
                return cooldownCurve.Evaluate(currentLevel);
            }
        }

        public AnimationCurve manaCostCurve = new(
                      new Keyframe(1, 100f),
                      new Keyframe(5, 200f));

        public float manaCost
        {
            get
            {
                return manaCostCurve.Evaluate(currentLevel);
            }
        }


        /// <summary>
        /// Cost one level up, read from the same curve.
        /// </summary>
        public float nextManaCost
        {
            get
            {
                return manaCostCurve.Evaluate(currentLevel+1);
            }
        }

        private PXTimer talentTimer;

        private PXTimer castTimer;

        private Animator animator;


        [Header("Maximized")]
        public float manaPercentageRegenerated = 30f;

        /// <summary>
        /// Counts every OnHit call from this cast's projectiles, with no check for repeated
        /// targets; CalcHits resets it.
        /// </summary>
        private int hitCount;

        /// <summary>
        /// Direction captured when the row spawns, so every projectile in it flies the same way.
        /// </summary>
        private bool spawnFacingRight;


        public int RemainTime
        {
            get
            {
                return talentTimer.RemainTime;
            }
        }

        public float NormalizedCooldown
        {
            get
            {
                return talentTimer.NormalizedTime;
            }
        }


        private void Awake()
        {
            castTimer = new();
            talentTimer = new();

            // Subscribed once in Awake rather than on each cast, so repeated casts add no extra
            // handlers.
            castTimer.OnTimerEnd += OnCastEnd;
        }

        public override void Init(NoyahID noyahID)
        {
            base.Init(noyahID);
            Instance = this;
        }

        public override void Update()
        {
            base.Update();

            // The base Update above runs even while locked; the timers and input here are skipped
            // until the talent is initialized and unlocked, so the cooldown pauses while locked.
            if (init == false || !isUnlocked)
            {
                return;
            }

            castTimer.Evaluate();
            talentTimer.Evaluate();

            Evaluate();
        }

        public void Evaluate()
        {
            if (ButtonHolder.player.GetButtonDown(actionName) && Character.Instance.casting == false)
            {
                // Presses while airborne or paralyzed are ignored, and no mana is spent.
                if (Swift.Instance.Paralyzed || !CorgiController.Instance.State.IsGrounded)
                {
                    return;
                }

                if (Mana.Instance.Current >= manaCost && !talentTimer.Waiting)
                {
                    Mana.Instance.Remove(manaCost);

                    // The cooldown is shortened by cooldownReduction / 1000 of itself: with a
                    // cooldown of 10 and a reduction of 250, the timer runs 10 - 2.5 = 7.5.
                    talentTimer.StartTimer(cooldown - (cooldown * Stats.Instance.cooldownReduction.Current / 1000f));

                    com.ootii.Messages.MessageDispatcher.SendMessage("StopLanceAttack", 0f);

                    Cast();
                }
            }
        }

        public void Cast()
        {
            if(!init)
            {
                return;
            }

            // The animator is fetched on each cast, and both StartCast and OnCastEnd rely on it
            // being set here.
            animator = Character.Instance._animator;

            StartCast();
        }

        public void StartCast()
        {
            // Immunity starts with the cast, and ExitCast ends it through EndImmunity(0.5f).
            Immunity.Instance.BecomeImmune();

            Character.Instance.StartCast();

            animator.SetFloat("Speed", 0f);
            animator.SetBool("Skill6", true);

            // Clearing first restarts castingTime even if an earlier cast timer was still running.
            castTimer.ClearTimer();
            castTimer.StartTimer(castingTime);

            CastFX?.PlayFeedbacks(init);

            TalentManager.Instance.ShowTalentSecondaryFXOnNetwork(name, Maximized, true);
        }

     

        private void OnCastEnd()
        {
            animator.SetBool("Skill6", false);

            // Facing is sampled at release, and the same value is sent to the network so remote
            // copies spawn their row in the same direction.
            spawnFacingRight = Character.Instance.IsFacingRight;
            TalentManager.Instance.ShowTalentFXOnNetwork(name, Maximized, spawnFacingRight);

            SpawnBullet(true);

            // ExitCast waits delayToWalk, so the character stays in the cast state briefly after
            // the projectiles appear.
            Invoke(nameof(ExitCast), delayToWalk);
        }

        private void ExitCast()
        {
            Character.Instance.EndCast();

            Immunity.Instance.EndImmunity(0.5f);
        }


        /// <summary>
        /// When isCaster is true, damage values and the OnHit handler are set on each projectile's
        /// Hitbox and CalcHits is scheduled; network copies spawn the same layout without that
        /// setup.
        /// </summary>
        private void SpawnBullet(bool isCaster)
        {
            // The amount is truncated to a whole number but kept as a float for the halving below.
            float count = (int)projectileAmount;

            bool isOdd = false;

            // An odd count puts one projectile at castPoint and leaves an even remainder to split
            // between the two sides.
            if (count % 2 != 0)
            {
                isOdd = true;
                count -= 1;

                GameObject clone = LeanPool.Spawn(bullet);

                clone.transform.position = castPoint.position;

                if(isCaster)
                {
                    Hitbox hitbox = clone.GetComponent<Hitbox>();

                    hitbox.damage.damage = baseDamage;
                    hitbox.damage.statusPercentage = spellPowerPercentageScaling;

                    // Removing before adding matters because a reused pooled projectile keeps its
                    // Hitbox handlers between spawns, so OnHit stays attached only once.
                    hitbox.OnHitTarget -= OnHit;
                    hitbox.OnHitTarget += OnHit;
        
                }
          

                Bullet projectile = clone.GetComponent<Bullet>();

                projectile.maxTimeToDestruction = projectileDuration;

                projectile.Launch(spawnFacingRight ? 1 : -1, isCaster);
            }

            Vector3 position = castPoint.position;
       


            // Right-hand half. Example with 8 projectiles and density 4: x offsets of +2, +6, +10
            // and +14 from castPoint; with 9, the center projectile plus +4, +8, +12 and +16.
            for (int i = 0; i < count/2; i++)
            {
                GameObject clone = LeanPool.Spawn(bullet);

                Vector3 newPosition = position;

                // With no center projectile, the first pair sits half a gap on either side of
                // castPoint, which keeps the whole row evenly spaced by density.
                if(i == 0 && !isOdd)
                {
                    newPosition.x += density / 2f;
                }
                else
                {
                    newPosition.x += density;
                }

                clone.transform.position = newPosition;

                if (isCaster)
                {
                    Hitbox hitbox = clone.GetComponent<Hitbox>();

                    hitbox.damage.damage = baseDamage;
                    hitbox.damage.statusPercentage = spellPowerPercentageScaling;

                    hitbox.OnHitTarget -= OnHit;
                    hitbox.OnHitTarget += OnHit;
                }


                Bullet projectile = clone.GetComponent<Bullet>();

                projectile.maxTimeToDestruction = projectileDuration;

                projectile.Launch(spawnFacingRight ? 1 : -1, isCaster);

                // Each step is measured from the previous projectile's position.
                position = newPosition;
            }


            // The left half restarts from castPoint and mirrors the right, for example -2, -6, -10
            // and -14 for 8 projectiles.
            position = castPoint.position;

            for (int i = 0; i < count/2; i++)
            {
                GameObject clone = LeanPool.Spawn(bullet);


                Vector3 newPosition = position;

                if (i == 0 && !isOdd)
                {
                    newPosition.x -= density / 2f;
                }
                else
                {
                    newPosition.x -= density;
                }

                clone.transform.position = newPosition;


                if (isCaster)
                {
                    Hitbox hitbox = clone.GetComponent<Hitbox>();

                    hitbox.damage.damage = baseDamage;
                    hitbox.damage.statusPercentage = spellPowerPercentageScaling;
                    hitbox.OnHitTarget -= OnHit;
                    hitbox.OnHitTarget += OnHit;
                }
       

                Bullet projectile = clone.GetComponent<Bullet>();

                projectile.maxTimeToDestruction = projectileDuration;

                projectile.Launch(spawnFacingRight ? 1 : -1, isCaster);

                position = newPosition;
            }



            // Hits are tallied once the projectiles' lifetime has passed.
            if (isCaster)
            {
                Invoke(nameof(CalcHits), projectileDuration);
            }
        }

        public void CalcHits()
        {
            // Needs more than two counted hits; for example, with manaPercentageRegenerated 30 and
            // a maximum of 500 mana, 150 is restored. The counter resets either way.
            if(hitCount > 2 && Maximized)
            {
                Mana.Instance.Add(Mana.Instance.Max * (manaPercentageRegenerated / 100f));
            }

            hitCount = 0;
        }

        /// <summary>
        /// Counts every non-null target, then seals and slows only targets that have EnemyStats.
        /// </summary>
        public void OnHit(GameObject target)
        {
            if(target == null)
            {
                return;
            }

            hitCount++;

            EnemyStats enemy = target.GetComponent<EnemyStats>();
            StatsModifier stats = target.GetComponent<StatsModifier>();

            if (enemy != null)
            {
                enemy.ApplyStaticSeal(StaticSeal.Instance.duration);
                // The slow is passed as a negative move speed percentage, for example -40 at level
                // 1, lasting slowDuration.
                stats.AddMoveSpeedModifier(name, -slowPercentage, slowDuration);
            }
        }

        /// <summary>
        /// Divides the integer remaining time by the current cooldown, for example 5 / 10 = 0.5.
        /// </summary>
        public override float GetCooldown()
        {
            return RemainTime / cooldown;
        }

        public void Proc()
        {

        }

        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);
            
            // The local caster already spawned its own row in OnCastEnd, so only remote copies
            // spawn here, with isCaster false.
            if (init)
            {
                return;
            }

            spawnFacingRight = facingRight;
            SpawnBullet(false);
        }

        public override void SyncSecondaryFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);

            // As above, only a remote copy plays CastFX here.
            if (init)
            {
                return;
            }

            CastFX?.PlayFeedbacks(init);
        }

        public override string ToString()
        {
            string text = "";
            text += ParameterToString("damage", "Damage", baseDamageCurve, ParamType.Normal);
            text += ParameterToString("slow-percentage", "Slow Percentage", slowPercentageCurve, ParamType.Normal);
            text += ParameterToString("mana-cost", "Mana Cost", manaCostCurve, ParamType.Normal, "","",true);
            text += ParameterToString("cooldown", "Cooldown", cooldownCurve, ParamType.Time);
            text += "\n\n\n";
            text += "Level 15\n";
            text += MaximizedDescription();
            return text;
        }

        public override string NormalDescription()
        {
            return (InternationalizationManager.GetString(name, 1, "Shoots 10 arrows into the sky, which will fall dealing {{BaseDamage}} + ({{SpellPower}}) damage and slowing by {{StatusPercentage}}.")).Replace("{{BaseDamage}}", "<color=#E6811F>" + baseDamage.ToString("0.#") + "</color>").Replace("{{SpellPower}}", "<color=#8649E9>" + spellPowerPercentageScaling.ToString("0.#") + "% " + InternationalizationManager.GetString("spell-power", 0, "") + "</color>").Replace("{{StatusPercentage}}", "<color=#C3A186>" + slowPercentage.ToString("0.#") + "%</color>");
        }

        public override string MaximizedDescription()
        {
            string color = "#A25646";

            // Picks one of three tooltip colors by level: above 14, exactly 14, or below.
            if (currentLevel > 14)
            {
                color = "#DCCAB8";
            }
            else if (currentLevel == 14)
            {
                color = "#00B532";
            }

            return ("<color=" + color + ">" + (InternationalizationManager.GetString(name + "-max", 1, "Whenever you deal damage to more than 2 targets, it regenerates {{ManaPercentage}} from your Max Mana.")).Replace("{{ManaPercentage}}", "<color=#C3A186>" + manaPercentageRegenerated.ToString("0.#") + "%</color>") + "</color>");
        }
    }
}
