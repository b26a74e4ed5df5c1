/*
 * Implements a grounded area skill that damages, slows and seals enemies over time. A button press
 * spends mana, starts a reduced cooldown and begins the Skill5 cast. When the cast timer ends, the
 * hitbox is sized to range, the AOE is configured for areaDuration and cast, and the character
 * stays in cast for that same duration. The hitbox's OnHitTarget drives OnHit, which applies a
 * static seal and a short slow to each enemy hit. When maximized, the caster also stuns everything
 * the stun sensor detects once the area ends. The cast start and the area reach remote copies
 * through two separate network FX calls.
 */
using System;
using System.Collections.Generic;
using com.ootii.Messages;
using Lean.Pool;
using TordeVel.Internationalization;
using MEC;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Dravirel.Helpers;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.MONNetwork.Core;
using SensorToolkit;
using TMPro;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class EyeThunderstorm : Talent, ISkill
    {
        public string actionName;
        public float castingTime = 0.5f;
        /// <summary>
        /// Width given to the hitbox collider, and value copied onto the stun sensor's range by
        /// ChangeSensor.
        /// </summary>
        public float range = 25;
        
        public Hitbox hitbox;
        public AOE aoe;
        public BoxCollider2D collider;
        
        /// <summary>
        /// Curves map level (key time) to value. Damage goes from 150 at level 1 to 300 at level 5
        /// and slow from 40% to 60%, while duration stays 5 s and cooldown 20 s.
        /// </summary>
        public AnimationCurve baseDamageCurve = new AnimationCurve(new Keyframe(1, 150), new Keyframe(5, 300));
        public AnimationCurve spellPowerPercentageScalingCurve = new AnimationCurve(new Keyframe(1, 80), new Keyframe(5, 160));
        public AnimationCurve slowPercentageCurve = new AnimationCurve(new Keyframe(1, 40), new Keyframe(5, 60));
        public AnimationCurve areaDurationCurve = new AnimationCurve(new Keyframe(1, 5), new Keyframe(5, 5));
        public AnimationCurve manaCostCurve = new AnimationCurve(new Keyframe(1, 100), new Keyframe(5, 200));
        public AnimationCurve cooldownCurve = new AnimationCurve(new Keyframe(1, 20), new Keyframe(5, 20));

        public MMFeedbacks castFx;
        
        /// <summary>
        /// Stun length in seconds sent with CmdSendParalyze when the area ends.
        /// </summary>
        [Header("Maximized")]
        public int stunDuration = 3;
        [Header("Maximized")]
        public RangeSensor2D stunSensor;

        private PXTimer _talentTimer;
        private PXTimer _castTimer;
        
        private Animator _animator;
        
        public int RemainTime => _talentTimer.RemainTime;
        public float NormalizedCooldown => _talentTimer.NormalizedTime;

        public float baseDamage { get => baseDamageCurve.Evaluate(currentLevel); }
        public float spellPowerPercentageScaling { get => spellPowerPercentageScalingCurve.Evaluate(currentLevel); }
        public float slowPercentage { get => slowPercentageCurve.Evaluate(currentLevel); }
        public float areaDuration { get => areaDurationCurve.Evaluate(currentLevel); }
        public float manaCost { get => manaCostCurve.Evaluate(currentLevel);}
        public float nextManaCost { get => manaCostCurve.Evaluate(currentLevel+1);}
        public float cooldown { get => cooldownCurve.Evaluate(currentLevel);}
        
        void Awake()
        {
            _castTimer = new PXTimer();
            _talentTimer = new PXTimer();
            _castTimer.OnTimerEnd += OnCastEnd;

            hitbox.OnHitTarget += OnHit;
        }

        public override void Update()
        {
            base.Update();
            // Remote copies (init false) and locked talents only run the base update.
            if (!init || !isUnlocked)
                return;
            
            _castTimer.Evaluate();
            _talentTimer.Evaluate();
            Evaluate();
        }
        public void Evaluate()
        {
            if (GameInput.ButtonHolder.player.GetButtonDown(actionName) && !Character.Instance.casting)
            {
                if (Swift.Instance.Paralyzed ||
                    !CorgiController.Instance.State.IsGrounded)
                    return;
                
                // Same gate as the other talents. For example, a 20 s cooldown with a reduction
                // stat of 250 starts at 20 - 20 * 250 / 1000 = 15 s.
                if (Mana.Instance.Current >= manaCost && !_talentTimer.Waiting)
                {
                    Mana.Instance.Remove(manaCost);
                    _talentTimer.StartTimer(cooldown - cooldown * Stats.Instance.cooldownReduction.Current / 1000);
                    Cast();
                }
            }
        }
        
        public void Cast()
        {
            if (!init) // if we're not init, we are on a remote player
                return;

            // Broadcasts StopLanceAttack with zero delay through the message dispatcher before
            // taking over the animator.
            MessageDispatcher.SendMessage("StopLanceAttack", 0);
            _animator = Character.Instance._animator;
            
            StartCast();
        }
        
        /// <summary>
        /// On the caster, the secondary FX call makes remote copies play castFx; the area itself is
        /// mirrored later, from OnCastEnd.
        /// </summary>
        public void StartCast()
        {
            Immunity.Instance.BecomeImmune();
            Character.Instance.StartCast();
            _animator.SetFloat("Speed", 0);
            _animator.SetBool("Skill5", true);
            
            _castTimer.ClearTimer();
            _castTimer.StartTimer(castingTime, false);
            
            castFx?.PlayFeedbacks();
            TalentManager.Instance.ShowTalentSecondaryFXOnNetwork(name, Maximized);
        }
        
        void OnCastEnd()
        {
            // ExitCast is delayed by the full areaDuration, so the character stays casting, immune
            // and in Skill5 until the area is over. At level 1 that is 0.5 s of cast plus 5 s of
            // area.
            Invoke(nameof(ExitCast), areaDuration);
            
            SpawnArea(true);
            TalentManager.Instance.ShowTalentFXOnNetwork(name, Maximized);
        }

        void ExitCast()
        {
            _animator.SetBool("Skill5", false);
            Character.Instance.EndCast();
            Immunity.Instance.EndImmunity(0.5f);
        }

        /// <summary>
        /// Runs on the caster and on remote copies, and both set the same damage, collider width
        /// and active time. Only the caster calls aoe.Init and schedules the maximized stun.
        /// </summary>
        void SpawnArea(bool isCaster)
        {
            hitbox.gameObject.SetActive(true);
            
            hitbox.damage.damage = baseDamage;
            hitbox.damage.statusPercentage = spellPowerPercentageScaling;
            
            // Only the x size changes to range; the collider's height is kept.
            collider.size = new Vector2(range, collider.size.y);

            // The AOE's active time comes from the same curve as the ExitCast delay and the
            // AreaEnd wait, so all three line up.
            aoe.hitboxTimeActive = areaDuration;

            if (isCaster)
            {
                aoe.Init();
                if (Maximized)
                    Timing.RunCoroutine(AreaEnd()); 
            }

            aoe.Cast();
        }

        /// <summary>
        /// Called for each target the hitbox reports. Targets without EnemyStats are skipped, and
        /// statsModifier is used only inside that check.
        /// </summary>
        void OnHit(GameObject target)
        {
            EnemyStats stats = target.GetComponent<EnemyStats>();
            StatsModifier statsModifier = target.GetComponent<StatsModifier>();
            
            if (stats != null)
            {
                stats.ApplyStaticSeal(StaticSeal.Instance.duration);
                // The slow is keyed by the talent name and lasts one AOE tick plus 0.1 s, so it is
                // still active when the next tick lands. For example, a slowPercentage of 40
                // becomes a -40 move speed modifier.
                statsModifier.AddMoveSpeedModifier(name, -slowPercentage, aoe.tickRate + 0.1f);
            }
        }

        /// <summary>
        /// Started alongside the area. Waits areaDuration, then stuns every object the stun sensor
        /// detects at that moment, through a network paralyze command using each target's network
        /// ID.
        /// </summary>
        IEnumerator<float> AreaEnd()
        {
            yield return Timing.WaitForSeconds(areaDuration);

            foreach (GameObject target in stunSensor.DetectedObjects)
            {
                HitboxManager.Instance.CmdSendParalyze(target.GetComponent<NoyahID>().GetID(), ParalyzeType.Stun, stunDuration);
            }
        }
        
        /// <summary>
        /// RemainTime is an int divided by the float base cooldown. For example, 15 s left of 20
        /// gives 0.75.
        /// </summary>
        public override float GetCooldown()
        {
            return RemainTime / cooldown;
        }
        public void Proc() {}
        
        [ExecuteInEditMode]
        public void ChangeSensor()
        {
            stunSensor.SensorRange = range;
        }
        
        #region Synchronization
        /// <summary>
        /// Replays the area on remote copies only; SpawnArea(false) runs the hitbox and AOE cast
        /// there without Init or the stun.
        /// </summary>
        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);
            
            if (init) return;
            
            SpawnArea(false);
        }

        /// <summary>
        /// Remote copies play the cast effect when the caster calls ShowTalentSecondaryFXOnNetwork
        /// in StartCast.
        /// </summary>
        public override void SyncSecondaryFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncSecondaryFXOnNetwork(isMaximized, facingRight);
            
            if (init) return;
            
            castFx?.PlayFeedbacks();
        }
        #endregion
        
        /// <summary>
        /// Tooltip: one line per curve, then the level 15 heading and the maximized text.
        /// </summary>
        public override string ToString()
        {
            return "" + 
            ParameterToString("damage","Damage", baseDamageCurve, ParamType.Normal)
                + ParameterToString("spell-power","Spell Power", spellPowerPercentageScalingCurve, ParamType.Percentage)
                + ParameterToString("slow-percentage","Slow Percentage", slowPercentageCurve, ParamType.Percentage)
                + ParameterToString("duration","Duration", areaDurationCurve, ParamType.Time)
                + ParameterToString("mana-cost","Mana Cost", manaCostCurve, ParamType.Normal, "", "", true)
                + ParameterToString("cooldown","Cooldown", cooldownCurve, ParamType.Time)
                + "\n" +
                "\n" +
                "\n" +
                "Level 15\n" +
                MaximizedDescription();
        }
        public override string NormalDescription()
        {
            // The localized template's placeholders are filled after lookup, with colored values
            // printed to at most one decimal.
            return InternationalizationManager.GetString(name, 1, "Deals {{BaseDamage}} + ({{SpellPower}}) area damage per second, slowing {{SlowPercentage}} to all enemies.")
                .Replace("{{BaseDamage}}", "<color=#E6811F>" + baseDamage.ToString("0.#") + "</color>")
                .Replace("{{SpellPower}}", "<color=#8649E9>" + spellPowerPercentageScaling.ToString("0.#") + "% " + InternationalizationManager.GetString("spell-power", 0, "") + "</color>")
                .Replace("{{SlowPercentage}}", "<color=#C3A186>" + slowPercentage.ToString("0.#") + "%</color>");
        }

        public override string MaximizedDescription()
        {
            string color = "#A25646";
            
            // Above 14, exactly 14 and below 14 each pick a different color for the maximized
            // line.
            if (currentLevel > 14)
                color = "#DCCAB8";
            else if (currentLevel == 14)
                color = "#00B532";

            return "<color="+color+">" + InternationalizationManager.GetString(name + "-max", 1, "The last impact of the skill stuns all enemies for 3s.") + "</color>";
        }
    }
}
