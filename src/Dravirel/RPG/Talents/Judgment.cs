/*
 * A grounded skill that damages an area around the talent's own position and marks what it hits. A
 * press spends mana, starts a reduced cooldown, enters an immune cast and spawns the area at once,
 * asking the talent manager to replay it for others. When the cast timer ends, ExitCast runs after
 * endCastTime, clearing the animation and immunity. The heal and duration carried by the marks are
 * read from this class's derived properties when the area reports a hit.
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
 * JUDGMENT
 * ----------------------
 * Script
*/

namespace Dravirel.RPG.Talents
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class Judgment : Talent, ISkill
    {
        /// <summary>
        /// Assigned in Update on every frame the talent is initialised and unlocked, not in Init.
        /// </summary>
        public static Judgment Instance = null;

        [SerializeField]
        public AnimationCurve cooldownCurve = new AnimationCurve(new Keyframe(1, 10),       //cooldown
                                                       new Keyframe(5, 10));

        // Mana
        [SerializeField]
        public AnimationCurve manaCostCurve = new AnimationCurve(new Keyframe(1, 100),      // Mana curve
                                                       new Keyframe(5, 200));

        [SerializeField]
        public string inputAction;

        [SerializeField]
        public GameObject area;

        /// <summary>
        /// Animator bool raised in StartCast and cleared in ExitCast.
        /// </summary>
        [SerializeField]
        public string animation = "Skill3";

        /// <summary>
        /// These curves have no default keys, so they must be set in the inspector.
        /// </summary>
        [Header("Curves")]
        public AnimationCurve Damage;
        public AnimationCurve SpellPowerDamagePercentage;
        public AnimationCurve Duration;
        public AnimationCurve Heal;
        public AnimationCurve SpellPowerHealPercentage;


        [Header("FX")]
        [SerializeField]
        public MMFeedbacks CastFX;

        /// <summary>
        /// startCastTime feeds the cast timer; endCastTime is the extra delay before ExitCast.
        /// </summary>
        public float startCastTime = 0.5f;
        public float endCastTime = 0.5f;

        private Animator _animator;
        private PXTimer _castTimer;
        private Player _player;
        private PXTimer _cooldown;

        public int RemainTime { get { return _cooldown.RemainTime; } }
        public float NormalizedCooldown { get { return _cooldown.NormalizedTime; } }
        public float cooldown { get { return cooldownCurve.Evaluate(currentLevel); } }
        public float manaCost { get { return manaCostCurve.Evaluate(currentLevel); } }
        public float nextManaCost { get { return manaCostCurve.Evaluate(currentLevel + 1); } }

        public float damage { get { return Damage.Evaluate(currentLevel); } }
        public float spellPowerDamagePercentage { get { return SpellPowerDamagePercentage.Evaluate(currentLevel); } }
        public float duration { get { return Duration.Evaluate(currentLevel); } }
        public float heal { get { return Heal.Evaluate(currentLevel); } }
        public float spellPowerHealPercentage { get { return SpellPowerHealPercentage.Evaluate(currentLevel); } }

        /// <summary>
        /// Heal plus a share of magic attack: heal 50, magic attack 200 and 40% give 50 + 200*0.4 =
        /// 130.
        /// </summary>
        public float FinalHeal { get { return heal + MagicAttack; } }
        public float MagicAttack { get { return Stats.Instance.magicAttack.Current * (SpellPowerHealPercentage.Evaluate(currentLevel) / 100f); } }
        /// <summary>
        /// Same value as duration, under the name the area hit handler reads.
        /// </summary>
        public float BuffTime { get { return Duration.Evaluate(currentLevel); } }



        /// <summary>
        /// Creates the cast and cooldown timers and links the cast timer's end to OnCastEnd.
        /// </summary>
        private void Awake()
        {
            _castTimer = new PXTimer();
            _castTimer.OnTimerEnd += OnCastEnd;
            _player = ReInput.players.GetPlayer(0);
            _cooldown = new PXTimer();
        }

        /// <summary>
        /// Remaining time over the unreduced cooldown.
        /// </summary>
        public override float GetCooldown()
        {
            return RemainTime / cooldown;
        }

        /// <summary>
        /// Ticks the timers and checks input once initialised and unlocked, refreshing Instance
        /// first.
        /// </summary>
        public override void Update()
        {
            base.Update();

            if (!init) return;
            if (!isUnlocked) return;

            Instance = this;
            
            _castTimer.Evaluate();
            _cooldown.Evaluate();
            Evaluate();
        }

        /// <summary>
        /// Unlike the projectile skills, the area is spawned at cast start rather than when the
        /// cast timer ends.
        /// </summary>
        public void Cast()
        {
            if (!init) return;
            _animator = Character.Instance._animator;
            StartCast();
            SpawnArea(true);
            TalentManager.Instance.ShowTalentFXOnNetwork(name, Maximized, true);
        }

        void StartCast()
        {
            Immunity.Instance.BecomeImmune();
            Character.Instance.StartCast();
            _animator.SetFloat("Speed", 0);
            _animator.SetBool(animation, true);
            _castTimer.ClearTimer();
            _castTimer.StartTimer(startCastTime);
        }



        /// <summary>
        /// Places a pooled area at this object's position. Only the caster's copy gets damage
        /// values and aOE.Init, while every copy runs Cast and the cast feedback.
        /// </summary>
        private void SpawnArea(bool isCaster)
        {
            GameObject clone = LeanPool.Spawn(area, null);
            clone.transform.position = (transform.position + new Vector3(0, 0, 0));
            AOE aOE = clone.GetComponent<AOE>();

            if (isCaster)
            {
                Hitbox cloneHitbox = clone.GetComponent<Hitbox>();
                cloneHitbox.damage.damage = damage;
                cloneHitbox.damage.statusPercentage = spellPowerDamagePercentage;
                aOE.Init();
            }
            aOE.Cast();
            CastFX?.PlayFeedbacks(init);
        }

        /// <summary>
        /// The animation stays up until ExitCast, endCastTime after the cast timer ends.
        /// </summary>
        private void OnCastEnd()
        {
            Invoke("ExitCast", endCastTime);
        }


        /// <summary>
        /// Immunity release uses a fixed 0.5, whatever endCastTime is.
        /// </summary>
        private void ExitCast()
        {
            _animator.SetBool(animation, false);
            Character.Instance.EndCast();
            Immunity.Instance.EndImmunity(0.5f);
        }

        /// <summary>
        /// The press is ignored while casting, paralyzed or airborne, and needs enough mana and no
        /// running cooldown.
        /// </summary>
        public void Evaluate()
        {
            if (ButtonHolder.player.GetButtonDown(inputAction) && !Character.Instance.casting)
            {
                if (Swift.Instance.Paralyzed || !CorgiController.Instance.State.IsGrounded) return;
                if (Mana.Instance.Current >= manaCost && !_cooldown.Waiting)
                {
                    Mana.Instance.Remove(manaCost);
                    // Per-mille reduction: 10 with a reduction of 100 gives 9.
                    _cooldown.StartTimer(cooldown - (cooldown * Stats.Instance.cooldownReduction.Current / 1000f), false);

                    Cast();
                }
            }
        }

        public void Proc()
        {

        }

        /// <summary>
        /// Replays the area only on an uninitialised instance, without damage values.
        /// </summary>
        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);

            if (init)
                return;

            SpawnArea(false);
        }

        /// <summary>
        /// Tooltip lists damage and heal with their scalings, then mana, cooldown and the maximized
        /// text.
        /// </summary>
        public override string ToString()
        {
            return string.Empty + ParameterToString("damage", "Damage", Damage, ParamType.Normal) +
            ParameterToString("spell-power", "Spell Power", SpellPowerDamagePercentage, ParamType.Percentage) +
            ParameterToString("heal", "Heal", Heal, ParamType.Normal) +
            ParameterToString("spell-power", "Spell Power", SpellPowerHealPercentage, ParamType.Percentage) +
            ParameterToString("mana-cost", "Mana Cost", manaCostCurve, ParamType.Normal, "", "", true) +
            ParameterToString("cooldown", "Cooldown", cooldownCurve, ParamType.Time) + "\n\n\n" +
            "Level 15\n" + MaximizedDescription();
        }

        /// <summary>
        /// Replaces five placeholders; the heal scaling is shown as a bare percent without the
        /// spell-power label.
        /// </summary>
        public override string NormalDescription()
        {
            return InternationalizationManager.GetString(name, 1, "Deals {{BaseDamage}} + ({{SpellPower1}}) area damage, marking enemies for {{Time}}. Hitting marked enemies heals {{Heal}} + ({{SpellPower2}}) health per hit.")
            .Replace("{{BaseDamage}}", "<color=#E6811F>" + damage.ToString("0.#") + "</color>")
            .Replace("{{SpellPower1}}", "<color=#8649E9>" + spellPowerDamagePercentage.ToString("0.#") + "% " + InternationalizationManager.GetString("spell-power", 0, "") + "</color>")
            .Replace("{{Time}}", "<color=#C3A186>" + duration.ToString("0.#") + "</color>")
            .Replace("{{Heal}}", "<color=#C3A186>" + heal.ToString("0.#") + "</color>")
            .Replace("{{SpellPower2}}", "<color=#C3A186>" + spellPowerHealPercentage.ToString("0.#") + "%</color>");
        }
        /// <summary>
        /// The maximized text has no placeholders and only takes the level-based colour.
        /// </summary>
        public override string MaximizedDescription()
        {
            string color = "#A25646";
            if (currentLevel > 14)
                color = "#DCCAB8";
            else if (currentLevel == 14)
                color = "#00B532";

            return "<color=" + color + ">"
            + InternationalizationManager.GetString(name + "-max", 1, "Allies also receive mana regeneration for the same amount.")
            + "</color>";
        }
    }
}
