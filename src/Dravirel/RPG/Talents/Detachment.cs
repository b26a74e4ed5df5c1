/*
 * Runs a hold-to-charge spell for the local player. While the bound button is held on the ground,
 * Evaluate drains mana once per full second of holding and, when maximized, stuns nearby enemies
 * after timeHoldingToStun seconds. Releasing the button starts the cast timer and the cooldown.
 * When the cast timer ends, OnCastEnd spawns a pooled bullet carrying a damage calculator built
 * from the mana drained during that charge, and ExitCast ends the cast half a second later. The
 * charge state (timeCharging, lastSecond, manaDrained, stun) is shared by Evaluate, StunOnHold and
 * SpawnBullet, and the Sync methods replay the bullet and charge effects on copies where init is
 * false.
 */
using System.Collections.Generic;
using com.ootii.Messages;
using DG.Tweening;
using Lean.Pool;
using TordeVel.Internationalization;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Dravirel.GameInput;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG.Calculators;
using Dravirel.RPG.Enemies;
using Rewired;
using SensorToolkit;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Pool;

namespace Dravirel.RPG.Talents
{
    using Character = MoreMountains.CorgiEngine.Character;
    using Time = UnityEngine.Time;
    public class Detachment : Talent, ISkill
    {
        /// <summary>
        /// Set by Init, so it points at the most recently initialized Detachment.
        /// </summary>
        public static Detachment Instance;
        /// <summary>
        /// Rewired action name polled each frame through ButtonHolder.player to detect the hold.
        /// </summary>
        public string actionName;
        
        public float castingTime = 0.5f;
        [Header("Maximized")]
        public float stunRange;

        public MMFeedbacks CastFX;
        public Transform castPoint;
        public GameObject bullet;
        [Header("Maximized")]
        public RangeSensor2D stunSensor;
        public MMFeedbacks StunFX;
        public MMFeedbacks ChargeFx;
        
        /// <summary>
        /// The default keys span levels 1 to 5, and a value set in the inspector replaces them;
        /// every derived property below reads its curve at currentLevel.
        /// </summary>
        public AnimationCurve baseDamageCurve = new AnimationCurve(new Keyframe(1, 200), new Keyframe(5, 400));
        public AnimationCurve damagePercentageScalingPerManaAbsorvedCurve = new AnimationCurve(new Keyframe(1, 50), new Keyframe(5, 100));
        public AnimationCurve SpellPowerPercentageScaling = new AnimationCurve(new Keyframe(1, 50), new Keyframe(5, 100));
        public AnimationCurve manaDrainedPerSecondCurve = new AnimationCurve(new Keyframe(1, 100), new Keyframe(5, 200));
        public AnimationCurve cooldownCurve = new AnimationCurve(new Keyframe(1, 10), new Keyframe(5, 10));

        private DetachmentDamageCalculator detachmentDamageCalculator;
        /// <summary>
        /// Seconds the button has been held in the current charge; zero means no charge is running,
        /// which is how Evaluate tells a new press from a release.
        /// </summary>
        private float timeCharging;
        /// <summary>
        /// Whole seconds already billed for mana; the next drain happens when timeCharging reaches
        /// lastSecond + 1.
        /// </summary>
        private int lastSecond;
        public float timeHoldingToStun = 3;
        /// <summary>
        /// Mana removed during the current charge; it is fed to the damage calculator and cleared
        /// once the caster's bullet is built.
        /// </summary>
        private float manaDrained;
        /// <summary>
        /// Limits the maximized stun to one trigger per charge and is cleared on release.
        /// </summary>
        private bool stun = false;
        public int RemainTime => talentTimer.RemainTime;
        public float NormalizedCooldown => talentTimer.NormalizedTime;
        public float stunTime = 2;
        
        private PXTimer talentTimer;
        private PXTimer _castTimer;
        private Animator animator;
        
        /// <summary>
        /// Zero because this skill pays through the per-second drain in Evaluate rather than an
        /// upfront cost.
        /// </summary>
        public float manaCost => 0;
        public float nextManaCost => 0;
        public float baseDamage => baseDamageCurve.Evaluate(currentLevel);
        public float damagePercentageScalingPerManaAbsorved => damagePercentageScalingPerManaAbsorvedCurve.Evaluate(currentLevel);
        public float spellPowerPercentageScaling => SpellPowerPercentageScaling.Evaluate(currentLevel);
        public float manaDrainedPerSecond => manaDrainedPerSecondCurve.Evaluate(currentLevel);
        public float cooldown => cooldownCurve.Evaluate(currentLevel);

        private void Awake()
        {
            _castTimer = new PXTimer();
            talentTimer = new PXTimer();
            // OnCastEnd fires when the cast timer started on release runs out, and that is what
            // spawns the bullet.
            _castTimer.OnTimerEnd += OnCastEnd;
        }

        public override void Init(NoyahID noyahID)
        {
            base.Init(noyahID);
            Instance = this;
        }

        public override void Update()
        {
            base.Update();
            if (!init)
                return;
            
            if (!isUnlocked)
                return;
            
            // Timers advance before Evaluate, so a cast timer started on release is first checked
            // on the following frame.
            _castTimer.Evaluate();
            talentTimer.Evaluate();
            Evaluate();
        }

        public void Evaluate()
        {
            // Both early returns skip the release branch too, so letting go while paralyzed or
            // airborne is handled only once the character is free and grounded again; the charge
            // time does not grow meanwhile.
            if (Swift.Instance.Paralyzed)
                return;

            if (!CorgiController.Instance.State.IsGrounded)
            {
                return;
            }
            
            // Holding continues only while the cooldown is idle and current mana covers one more
            // second of drain; a frame where mana falls short takes the release path instead.
            if (ButtonHolder.player.GetButton(actionName) && !talentTimer.Waiting && Mana.Instance.Current >= manaDrainedPerSecond)
            {
                // The first frame of a hold starts the cast animation, and later frames only add
                // time.
                if (timeCharging <= 0)
                {
                    Cast();
                }

                if (!ChargeFx.IsPlaying)
                {
                    ChargeFx?.PlayFeedbacks(true);
                    TalentManager.Instance.ShowTalentSecondaryFXOnNetwork(name, Maximized, true);
                }

                timeCharging += Time.deltaTime;
                
                // Example with manaDrainedPerSecond 100: at 1.0s lastSecond goes from 0 to 1 and
                // 100 mana is drained, and at 2.0s it goes to 2 and another 100 is drained. A 2.5s
                // hold drains 200, and letting go before 1s drains nothing.
                if (timeCharging >= lastSecond + 1)
                {
                    lastSecond = (int) timeCharging;
                    float manaToDrain = manaDrainedPerSecond; 
                    manaDrained += manaToDrain;
                    Mana.Instance.Remove(manaToDrain);
                }

                // With the default timeHoldingToStun of 3, a maximized hold fires the stun on the
                // first frame at or past 3s, and the flag stops it from repeating.
                if (Maximized && timeCharging >= timeHoldingToStun && !stun)
                {
                    StunOnHold(true);
                    stun = true;
                }
                
                return;
            }

            // Release resets the charge state, restarts the cast timer so the bullet spawns
            // castingTime later, and starts the cooldown at once.
            if (timeCharging > 0)
            {
                timeCharging = 0;
                lastSecond = 0;
                stun = false;
                _castTimer.ClearTimer();
                _castTimer.StartTimer(castingTime);
                ChargeFx?.StopFeedbacks();
                TalentManager.Instance.ShowTalentThirdyFXOnNetwork(name, Maximized, true);
                

                // cooldownReduction is read per thousand: cooldown 10 with reduction 100 gives 10
                // - 10 * 100 / 1000 = 9 seconds.
                talentTimer.StartTimer(cooldown - (cooldown * Stats.Instance.cooldownReduction.Current / 1000));
            }
        }

        public void StunOnHold(bool isCaster)
        {
            // Only the caster stuns each object its sensor currently detects, and each detected
            // object needs a Stun component; every call still reaches CmdShowDetachmentStun.
            if (isCaster)
            {
                stun = true;
                foreach (GameObject closeEnemies in stunSensor.DetectedObjects)
                {
                    closeEnemies.GetComponent<Stun>().AddParalyze(ParalyzeType.Stun, stunTime);
                }
            }

            TalentManager.Instance.CmdShowDetachmentStun();
            
        }

        public void ShowStunFx()
        {
            StunFX?.PlayFeedbacks(init);
        }

        /// <summary>
        /// Sends StopLanceAttack before taking over the animator. The animator is cached here for
        /// StartCast and OnCastEnd, so OnCastEnd depends on Cast having run first.
        /// </summary>
        public void Cast()
        {
            if (!init)
                return;

            MessageDispatcher.SendMessage("StopLanceAttack", 0f);
            
            animator = Character.Instance._animator;
            
            StartCast();
        }

        public void StartCast()
        {
            Character.Instance.StartCast();
            animator.SetFloat("Speed", 0);
            animator.SetBool("Skill3", true);
        }

        /// <summary>
        /// Turns Skill3 off, mirrors the shot to the network with the current facing, spawns the
        /// caster's bullet, then schedules ExitCast.
        /// </summary>
        private void OnCastEnd()
        {
            animator.SetBool("Skill3", false);

            TalentManager.Instance.ShowTalentFXOnNetwork(name, Maximized, Character.Instance.IsFacingRight);
            
            SpawnBullet(true,  Character.Instance.IsFacingRight);

            // Invoke looks up the method by name, so ExitCast must keep that name for the cast to
            // end.
            Invoke("ExitCast", 0.5f);
        }

        void ExitCast()
        {
            Character.Instance.EndCast();
            Immunity.Instance.EndImmunity(0.5f);
        }

        /// <summary>
        /// Used for both the local shot and network replays; isCaster decides whether the bullet
        /// carries damage and consumes manaDrained.
        /// </summary>
        void SpawnBullet(bool isCaster, bool facingRight)
        {
            GameObject B = LeanPool.Spawn(bullet);
            B.transform.position = castPoint.position;
            Bullet spawnedBullet = B.GetComponent<Bullet>();
            // Direction is passed as +1 for right and -1 for left.
            spawnedBullet.Launch((facingRight) ? 1 : -1, isCaster);
            
            
            Hitbox hitbox = B.GetComponent<Hitbox>();
            // Pooled bullets are reused, so the handler is removed before it is added to keep
            // exactly one subscription per hitbox.
            hitbox.OnHitTarget -= OnHitTarget;
            hitbox.OnHitTarget += OnHitTarget;

            if (isCaster)
            {
                // Built from the values at release time, including the mana drained during this
                // charge, so a longer hold yields a stronger shot.
                detachmentDamageCalculator = new DetachmentDamageCalculator(baseDamage,
                    damagePercentageScalingPerManaAbsorved,
                    Stats.Instance.magicAttack.Current, spellPowerPercentageScaling,
                    manaDrainedPerSecond,
                    manaDrained);
            
                spawnedBullet.InjectCalculatorOnHitbox(detachmentDamageCalculator);
                
                manaDrained = 0;
            }

            CastFX?.PlayFeedbacks(init);
        }

        /// <summary>
        /// Every hit on an object with EnemyStats applies a static seal lasting
        /// StaticSeal.Instance.duration, for caster and replayed bullets alike.
        /// </summary>
        void OnHitTarget(GameObject target)
        {
            EnemyStats enemy = target.GetComponent<EnemyStats>();
            if (enemy != null)
            {
                enemy.ApplyStaticSeal(StaticSeal.Instance.duration);
            }
        }

        /// <summary>
        /// Divides the remaining whole seconds by the curve cooldown; for example, 4 left of 10
        /// gives 0.4.
        /// </summary>
        public override float GetCooldown()
        {
            return (float)RemainTime / cooldown;
        }

        public void Proc()
        {
            
        }

        [ExecuteInEditMode]
        public void ChangeSensor()
        {
            // Copies stunRange into the sensor so the maximized stun reaches that distance.
            stunSensor.SensorRange = stunRange;
        }

        /// <summary>
        /// Skipped when init is set, so only copies without init replay the shot, as a bullet with
        /// no damage calculator.
        /// </summary>
        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);
            if (init)
                return;

            SpawnBullet(false, facingRight);
        }

        /// <summary>
        /// Replays the charge effect on copies without init when a charge starts elsewhere.
        /// </summary>
        public override void SyncSecondaryFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);
            if (init)
                return;
            
            ChargeFx?.PlayFeedbacks(init || true);
        }

        /// <summary>
        /// Stops the replayed charge effect when the remote charge is released.
        /// </summary>
        public override void SyncThirdyFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);
            if (init)
                return;
            
            ChargeFx?.StopFeedbacks();
        }

        /// <summary>
        /// Builds the tooltip from one ParameterToString row per curve, followed by the level-15
        /// maximized text.
        /// </summary>
        public override string ToString()
        {
            return "" +
                   ParameterToString("damage", "Damage", baseDamageCurve) +
                   ParameterToString("damage-increase-per-mana-absorved", "Damage Increase Per Mana Absorved", damagePercentageScalingPerManaAbsorvedCurve, ParamType.Percentage) +
                   ParameterToString("mana-drained", "Mana Drained", manaDrainedPerSecondCurve) +
                   ParameterToString("cooldown", "Cooldown", cooldownCurve, ParamType.Time) +
                   "\n\n\n" +
                   "Level 15\n" +
                   MaximizedDescription()
                   ;
        }

        public override string NormalDescription()
        {
            return InternationalizationManager.GetString(name, 1, "Hold to drain your mana and charge one shot that deals {{BaseDamage}} + {{DamagePercentage}} for each {{ManaPerSec}} mana drained.")
                .Replace("{{BaseDamage}}", $"<color=#E6811F>{baseDamage:0.#}</color>")
                .Replace("{{DamagePercentage}}", $"<color=#C3A186>{damagePercentageScalingPerManaAbsorved:0.#}% {InternationalizationManager.GetString("spell-power", text:"")}</color>")
                .Replace("{{ManaPerSec}}", $"<color=#C3A186>{manaDrainedPerSecond:0.#}</color>");
        }

        public override string MaximizedDescription()
        {
            // Uses three color tiers: below level 14, exactly 14, and above 14.
            string color = "#A25646";

            if (currentLevel > 14)
                color = "#DCCAB8";
            else if (currentLevel == 14)
                color = "#00B532";
            
            return $"<color={color}>" + InternationalizationManager.GetString(name + "-max", 1, "Charging the ability for 3s, triggers an arcane wave that stuns all nearby enemies for 2s.") + $"</color>";
        }
    }
}
