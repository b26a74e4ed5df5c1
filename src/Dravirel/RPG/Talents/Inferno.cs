/*
 * A grounded skill that sends fire waves both ways along the ground. A press spends mana, starts a
 * reduced cooldown and plays a fixed half-second cast with immunity. Separately, after
 * launchBulletDelay, a second timer fires one wave to the right from castPoint and one to the left
 * from castPoint2. The caster's waves carry damage and a shared damage calculator, while network
 * replays spawn plain waves. Cast feedback is replayed remotely through the secondary FX path.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Lean.Pool;
using TordeVel.Internationalization;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Dravirel.GameInput;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using QFSW.QC;
using Rewired;
using UniRx;
using UnityEngine;

/* ----------------------
 * INFERNO
 * ----------------------
 * Script
*/

namespace Dravirel.RPG.Talents
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class Inferno : Talent, ISkill
    {
        /// <summary>
        /// Assigned in Init; null until an Inferno has been initialised.
        /// </summary>
        public static Inferno Instance = null;

        /// <summary>
        /// Base cooldown, flat at 10 by default, before per-mille reduction in Evaluate.
        /// </summary>
        [SerializeField]
        public AnimationCurve cooldownCurve = new AnimationCurve(new Keyframe(1, 10),       //cooldown
                                                       new Keyframe(5, 10));

        // Mana
        [SerializeField]
        public AnimationCurve manaCostCurve = new AnimationCurve(new Keyframe(1, 100),      // Mana curve
                                                       new Keyframe(5, 200));

        /// <summary>
        /// Shown as a percent in MaximizedDescription, so 30 prints as "30%".
        /// </summary>
        [Header("Effects")]
        [SerializeField]
        public float moveSpeedReduction = 30;

        [SerializeField]
        public int moveSpeedReductionTiming = 5;

        /// <summary>
        /// Time handed to the launch timer in Cast; the waves spawn when it ends, independent of
        /// the 0.5 cast timer.
        /// </summary>
        [Header("Skill")]
        [SerializeField]
        public float launchBulletDelay = 0f;

        [SerializeField]
        public string inputAction;

        /// <summary>
        /// Pooled prefab that needs a Bullet component; the caster path writes damage through that
        /// bullet's _hitbox.
        /// </summary>
        [SerializeField]
        public GameObject bullet;

        [Header("FX")]
        [SerializeField]
        public MMFeedbacks CastFX;

        private Animator _animator;
        private PXTimer _castTimer;
        private Player _player;
        private PXTimer _cooldown;
        private PXTimer _launchTimer;

        /// <summary>
        /// Right-hand spawn point; castPoint2 is the left-hand one.
        /// </summary>
        public Transform castPoint;
        public Transform castPoint2;

        public Sprite Icon { get { return icon; } }
        public int RemainTime { get { return _cooldown.RemainTime; } }
        public float NormalizedCooldown { get { return _cooldown.NormalizedTime; } }
        public string InputAction { get { return inputAction; } }
        public float cooldown { get { return cooldownCurve.Evaluate(currentLevel); } }
        public float manaCost { get { return manaCostCurve.Evaluate(currentLevel); } }
        public float nextManaCost { get { return manaCostCurve.Evaluate(currentLevel + 1); } }

        /// <summary>
        /// Created on the first caster wave and then shared by every later caster wave.
        /// </summary>
        IDamageCalculator _infernoCalculator;

        /// <summary>
        /// No default keys, so both damage curves must be set in the inspector before the first
        /// cast.
        /// </summary>
        [Header("Damages")]
        [SerializeField]
        public AnimationCurve baseDamageCurve;

        [SerializeField]
        public AnimationCurve spellPowerPercentageCurve;

        /// <summary>
        /// Creates the three timers, linking cast end to OnCastEnd and launch end to LaunchBullet.
        /// </summary>
        private void Awake()
        {
            _castTimer = new PXTimer();
            _castTimer.OnTimerEnd += OnCastEnd;

            _player = ReInput.players.GetPlayer(0);

            _cooldown = new PXTimer();

            _launchTimer = new PXTimer();
            _launchTimer.OnTimerEnd += LaunchBullet;
        }

        /// <summary>
        /// Remaining time over the unreduced cooldown, e.g. 4 of 10 gives 0.4.
        /// </summary>
        public override float GetCooldown()
        {
            return RemainTime / cooldown;
        }

        public override void Init(NoyahID noyahID)
        {
            base.Init(noyahID);
            Instance = this;
        }

        /// <summary>
        /// Fires both directions no matter which way the character faces; the facing is only
        /// forwarded to the network replay.
        /// </summary>
        private void LaunchBullet()
        {
            bool right = Character.Instance.IsFacingRight;
            SpawnBullet(true, true);
            SpawnBullet(true, false);
            TalentManager.Instance.ShowTalentFXOnNetwork(name, Maximized, right);
        }

        /// <summary>
        /// Ticks the cast, cooldown and launch timers, then checks input, once initialised and
        /// unlocked.
        /// </summary>
        public override void Update()
        {
            base.Update();

            if (!init) return;
            if (!isUnlocked) return;

            _castTimer.Evaluate();
            _cooldown.Evaluate();
            _launchTimer.Evaluate();
            Evaluate();
        }

        /// <summary>
        /// Starts the cast, then clears and restarts the launch timer so its own end triggers the
        /// waves.
        /// </summary>
        public void Cast()
        {
            if (!init) return;
            _animator = Character.Instance._animator;
            StartCast();
            _launchTimer.ClearTimer();
            _launchTimer.StartTimer(launchBulletDelay);
        }

        /// <summary>
        /// Enters the immune cast with the Skill2 animation for a fixed 0.5 and also asks the
        /// talent manager to replay the cast feedback remotely.
        /// </summary>
        void StartCast()
        {
            Immunity.Instance.BecomeImmune();
            Character.Instance.StartCast();
            _animator.SetFloat("Speed", 0);
            _animator.SetBool("Skill2", true);
            _castTimer.ClearTimer();
            _castTimer.StartTimer(0.5f);
            CastFX?.PlayFeedbacks(init);
            TalentManager.Instance.ShowTalentSecondaryFXOnNetwork(name, Maximized, true);
        }

        
        /// <summary>
        /// Direction and spawn point both follow right, +1 from castPoint and -1 from castPoint2.
        /// Only caster waves get damage values and the calculator.
        /// </summary>
        private void SpawnBullet(bool isCaster, bool right)
        {
            Vector3 position = right ? castPoint.position : castPoint2.position;

            GameObject clone = LeanPool.Spawn(bullet, null);
            clone.transform.position = position;
            Bullet cloneBullet = clone.GetComponent<Bullet>();
            cloneBullet.Launch(right ? 1 : -1, isCaster);
            if (isCaster)
            {
                Hitbox cloneHitbox = cloneBullet._hitbox;
                cloneHitbox.damage.damage = baseDamageCurve.Evaluate(currentLevel);
                cloneHitbox.damage.statusPercentage = spellPowerPercentageCurve.Evaluate(currentLevel);

                if (_infernoCalculator == null)
                {
                    _infernoCalculator = new InfernoCalculator();
                }

                cloneBullet.InjectCalculatorOnHitbox(_infernoCalculator);
            }
        }
        
        /// <summary>
        /// Drops the Skill2 flag and schedules ExitCast by name 0.3 later.
        /// </summary>
        private void OnCastEnd()
        {
            _animator.SetBool("Skill2", false);
            Invoke("ExitCast", 0.3f);
        }
        private void ExitCast()
        {
            Character.Instance.EndCast();
            Immunity.Instance.EndImmunity(0.3f);
        }



        /// <summary>
        /// Like other skills, but the press is also ignored while airborne.
        /// </summary>
        public void Evaluate()
        {
            if (ButtonHolder.player.GetButtonDown(inputAction) && !Character.Instance.casting)
            {
                if (Swift.Instance.Paralyzed || !CorgiController.Instance.State.IsGrounded) return;
                if (Mana.Instance.Current >= manaCost && !_cooldown.Waiting)
                {
                    Mana.Instance.Remove(manaCost);
                    // Per-mille reduction: 10 with a reduction of 200 gives 8.
                    _cooldown.StartTimer(cooldown - (cooldown * Stats.Instance.cooldownReduction.Current / 1000f), false);

                    Cast();
                }
            }
        }

        public void Proc()
        {

        }

        /// <summary>
        /// On an uninitialised instance, replays both waves as non-caster bullets.
        /// </summary>
        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);

            if (init)
                return;

            SpawnBullet(false, true);
            SpawnBullet(false, false);
        }

        /// <summary>
        /// Plays the cast feedback only where the talent is not initialised, matching the
        /// ShowTalentSecondaryFXOnNetwork call in StartCast.
        /// </summary>
        public override void SyncSecondaryFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncSecondaryFXOnNetwork(isMaximized, facingRight);
            if (init)
                return;

            CastFX?.PlayFeedbacks(init);
        }

        /// <summary>
        /// Tooltip with damage, scaling, mana and cooldown lines, then the maximized text.
        /// </summary>
        public override string ToString()
        {
            return string.Empty + ParameterToString("damage", "Damage", baseDamageCurve, ParamType.Normal) +
            ParameterToString("spell-power", "Spell Power", spellPowerPercentageCurve, ParamType.Percentage) +
            ParameterToString("mana-cost", "Mana Cost", manaCostCurve, ParamType.Normal, "", "", true) +
            ParameterToString("cooldown", "Cooldown", cooldownCurve, ParamType.Time) + "\n\n\n" +
            "Level 15\n" + MaximizedDescription();
        }

        public override string NormalDescription()
        {
            return InternationalizationManager.GetString(name, 1, "Unleashes a wave of fire in both directions, they travel across the ground dealing {{BaseDamage}} + ({{SpellPower}}) damage to enemies.")
            .Replace("{{BaseDamage}}", "<color=#E6811F>" + baseDamageCurve.Evaluate(currentLevel).ToString("0.#") + "</color>")
            .Replace("{{SpellPower}}", "<color=#8649E9>" + spellPowerPercentageCurve.Evaluate(currentLevel).ToString("0.#") + "% " + InternationalizationManager.GetString("spell-power", 0, "") + "</color>");
        }
        /// <summary>
        /// Uses the same level-based colour choice as the other talents, and fills {{Slow}} from
        /// moveSpeedReduction.
        /// </summary>
        public override string MaximizedDescription()
        {
            string color = "#A25646";
            if (currentLevel > 14)
                color = "#DCCAB8";
            else if (currentLevel == 14)
                color = "#00B532";

            return ("<color=" + color + ">" + InternationalizationManager.GetString(name + "-max", 1, "Reduces the movement speed of enemies by {{Slow}} and applies 2 stacks of Burning to enemies hit.") + "</color>")
            .Replace("{{Slow}}", moveSpeedReduction.ToString("0.#") + "%");
        }

        
    }
}
