/*
 * Lets the local player cast a shield by button, but only while grounded and not paralysed, with
 * enough mana and the cooldown over. The spell gives a shell to every detected object that has
 * Health and registers a follow-up cure with it. Awake creates the timers before Init runs. Each
 * frame Update advances them and calls Evaluate. A valid press spends mana, starts the cooldown,
 * raises the AquaticObsession and WellSpring counters, and calls Cast, which starts the animation
 * and immunity, applies the shells at once through SpawnArea and broadcasts the effect. The cast
 * timer only closes the animation and schedules ExitCast.
 */
using Lean.Pool;
using TordeVel.Internationalization;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Photon.Pun;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using SensorToolkit;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class WaterShield : Talent, ISkill
    {
        /// <summary>
        /// Set by Init to the most recently initialised copy.
        /// </summary>
        public static WaterShield Instance;
        public string actionName;
        /// <summary>
        /// Name of the Animator bool that is switched on for the cast and off when it ends.
        /// </summary>
        public string animation;
        
        public float castingTime = 0.5f;

        /// <summary>
        /// Reaches the sensor only through ChangeSensor.
        /// </summary>
        public float range = 10f;
        public Sprite Icon => icon;
        
        public SensorToolkit.RangeSensor2D proximitySensor;
        public MMFeedbacks CastFX;

        private PXTimer talentTimer;
        private PXTimer castTimer;
        private Animator animator;
        public int RemainTime => talentTimer.RemainTime;
        public float NormalizedCooldown => talentTimer.NormalizedTime;
        
        #region Parameters

        public float shellDuration => ShellDuration.Evaluate(currentLevel);
        /// <summary>
        /// Both keys are 20, so the shell lasts the same time at levels 1 to 5.
        /// </summary>
        public AnimationCurve ShellDuration = new AnimationCurve(new Keyframe(1, 20f), new Keyframe(5, 20f));
        
        public float spellPowerShellPercentageScaling => spellPowerShellPercentageScalingCurve.Evaluate(currentLevel);
        /// <summary>
        /// Percentage of the caster's magicAttack added to the flat shell.
        /// </summary>
        public AnimationCurve spellPowerShellPercentageScalingCurve = new AnimationCurve(new Keyframe(1, 80f), new Keyframe(5, 160f));
        
        public float shell => Shell.Evaluate(currentLevel);
        public AnimationCurve Shell = new AnimationCurve(new Keyframe(1, 400f), new Keyframe(5, 1200f));
        
        public float manaCost => ManaCost.Evaluate(currentLevel);
        public float nextManaCost => ManaCost.Evaluate(currentLevel + 1);
        public AnimationCurve ManaCost = new AnimationCurve(new Keyframe(1, 100f), new Keyframe(5, 200f));
        
        public float cooldown => Cooldown.Evaluate(currentLevel);
        public AnimationCurve Cooldown = new AnimationCurve(new Keyframe(1, 20f), new Keyframe(5, 20f));

        [Header("Maximized")]
        public float spellPowerCurePercentageScaling => spellPowerCurePercentageScalingCurve.Evaluate(currentLevel);
        public AnimationCurve spellPowerCurePercentageScalingCurve = new AnimationCurve(new Keyframe(1, 80f), new Keyframe(5, 160f));
        
        public float cure => Cure.Evaluate(currentLevel);
        /// <summary>
        /// Flat part of the cure sent with each shell; the matching scaling curve adds a share of
        /// magicAttack.
        /// </summary>
        public AnimationCurve Cure = new AnimationCurve(new Keyframe(1, 150f), new Keyframe(5, 400f));
        
        #endregion

        private void Awake()
        {
            // The timers are built in Awake rather than Init, so OnCastEnd is subscribed only once
            // however often Init runs.
            castTimer = new PXTimer();
            talentTimer = new PXTimer();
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
            
            // A locked or uninitialised talent freezes both timers.
            if (!init || !isUnlocked)
                return;

            castTimer.Evaluate();
            talentTimer.Evaluate();
            
            Evaluate();
        }
        
        public void Evaluate()
        {
            if (GameInput.ButtonHolder.player.GetButtonDown(actionName) && !Character.Instance.casting)
            {
                if (Swift.Instance.Paralyzed)
                    return;
                
                // Casting while airborne is silently ignored and spends nothing.
                if (!CorgiController.Instance.State.IsGrounded)
                    return;
                
                // Unlike Hemorrhage, there is no health cost.
                if (Mana.Instance.Current >= manaCost && !talentTimer.Waiting)
                {
                    Mana.Instance.Remove(manaCost);
                    
                    talentTimer.StartTimer(cooldown-(cooldown*Stats.Instance.cooldownReduction.Current/1000), false);
                    
                    // Both counters are raised on every successful cast, before Cast runs;
                    // WellSpring.Increase itself does nothing unless WellSpring is initialised and
                    // unlocked.
                    AquaticObsession.Instance.Increase();
                    
                    WellSpring.Instance.Increase();
                    
                    Cast();
                }
            }
        }
        
        public void Cast()
        {
            if (!init)
                return;
            
            animator = Character.Instance._animator;
            
            StartCast();
            // The shells are applied at the start of the cast, not when castTimer ends.
            SpawnArea(true);
            TalentManager.Instance.ShowTalentFXOnNetwork(base.name, Maximized, true);
        }
        
        public void StartCast()
        {
            Immunity.Instance.BecomeImmune();
            
            Character.Instance.StartCast();
            animator.SetFloat("Speed", 0);
            animator.SetBool(animation, true);
            castTimer.ClearTimer();
            castTimer.StartTimer(castingTime, false);
        }
        
        private void OnCastEnd()
        {
            animator.SetBool(animation, false);
            
            // The cast lock ends 0.5 s after the animation is turned off, so castingTime 0.5 gives
            // a 1 s lock.
            Invoke("ExitCast", 0.5f);
        }
        
        private void ExitCast()
        {
            Character.Instance.EndCast();
            
            Immunity.Instance.EndImmunity(0.5f);
        }
        
        private void SpawnArea(bool isCaster)
        {   
            if (isCaster)
            {
                // Takes a snapshot of whatever the sensor detects at this moment.
                var detectedCollisions = proximitySensor.DetectedObjects;

                foreach (var i in detectedCollisions)
                {
                    Health health = i.GetComponent<Health>();
                    // Detected objects without Health are skipped.
                    if (health != null)
                    {
                        // Example: a level-1 shell of 400 at 80% scaling with magicAttack 200
                        // gives 400 + 0.8 * 200 = 560.
                        float addedShell = shell + ((spellPowerShellPercentageScaling / 100) * Stats.Instance.magicAttack.Current);
                        
                        health.CmdAddShell(addedShell, shellDuration);
                        // Assumes any object with Health also has a TalentManager. The cure uses
                        // the same formula with its own curves, for example 150 + 0.8 * 200 = 310,
                        // and is sent with the shell duration and the Maximized flag.
                        i.GetComponent<TalentManager>().CmdSetWaterShield(cure + ((spellPowerCurePercentageScaling / 100) * Stats.Instance.magicAttack.Current), shellDuration, Maximized);
                    }
                }
            }
            
            // Runs for both the caster and remote copies; only the caster applies shells.
            CastFX?.PlayFeedbacks(init);
        }
        
        public override float GetCooldown()
        {
            return RemainTime / cooldown;
        }

        public void Proc()
        {
            
        }
        
        [ExecuteInEditMode]
        public void ChangeSensor()
        {
            // Copies range into the sensor; editing range has no effect until this is called.
            proximitySensor.SensorRange = range;
        }

        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);
            
            // Remote copies call SpawnArea with isCaster false, so they only play the effect.
            if (init)
                return;
            
            SpawnArea(false);
        }
        
        public override string ToString()
        {
            return ParameterToString("shell", "Shell", Shell, ParamType.Normal) +
                   ParameterToString("spell-power", "Spell Power", spellPowerShellPercentageScalingCurve, ParamType.Percentage) +
                   ParameterToString("duration", "Duration", ShellDuration, ParamType.Time) +
                   ParameterToString("mana-cost", "Mana Cost", ManaCost, ParamType.Normal, addLevelUp: true) +
                   ParameterToString("cooldown", "Cooldown", Cooldown, ParamType.Time) +
                   "\n\n\nLevel 15\n" +
                   MaximizedDescription();
        }
        
        public override string NormalDescription()
        {
            // The fallback text is used when no localised string is found for this name.
            return InternationalizationManager.GetString(name, 1, "Creates a shield for 10s that absorbs {{Shell}} + ({{SpellPower}}) from all nearby allies.").
                Replace("{{Shell}}", $"<color=#C3A186>{shell:0.#}</color>").
                Replace("{{SpellPower}}", $"<color=#8649E9>{spellPowerShellPercentageScaling:0.#}% {InternationalizationManager.GetString("spell-power")}</color>");
        }
        
        public override string MaximizedDescription()
        {
            // Uses the same three-way level colour choice as the other talents.
            string color = "#A25646";

            if (currentLevel > 14)
            {
                color = "#DCCAB8";
            }
            else if (currentLevel == 14)
            {
                color = "#00B532";
            }
            
            return $"<color={color}>" + InternationalizationManager.GetString(name + "-max", 1, "Upon its expiry, the shield heals {{Heal}} + ({{SpellPower}}) from all nearby allies.").
                Replace("{{Heal}}", $"<color=#C3A186>{cure:0.#}</color>").
                Replace("{{SpellPower}}", $"<color=#8649E9>{spellPowerCurePercentageScaling:0.#}% {InternationalizationManager.GetString("spell-power")}</color>") +
                "</color>"; 
        }
    }
}
