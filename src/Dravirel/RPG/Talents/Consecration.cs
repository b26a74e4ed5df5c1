/*
 * Runs a grounded area skill that drops a damaging consecration zone under the character. It
 * follows the same per-frame flow as other cast skills: timers advance and input is polled only
 * while the talent is initialized and unlocked. A valid press spends mana, starts a reduced
 * cooldown, makes the character immune and plays the configured animation. The zone's hitbox gets
 * damage and spell-power values from the level curves. Only the caster's copy sets up its AOE, the
 * damage and the devotion heal, while remote copies come through SyncFXOnNetwork. ToString and the
 * two description methods build rich-text tooltips from the same curves.
 */
using System.Collections.Generic;
using DG.Tweening;
using TordeVel.Internationalization;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using Dravirel.GameInput;
using Dravirel.Helpers;
using SensorToolkit;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Dravirel.RPG.Talents
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class Consecration : Talent, ISkill
    {
        /// <summary>
        /// Cooldown in seconds by level. Both keys are 10, so it is 10 at every level from 1 to 5.
        /// </summary>
        public AnimationCurve Cooldown = new AnimationCurve(new[] {new Keyframe(1, 10), new Keyframe(5, 10)});
        /// <summary>
        /// Mana cost by level, running from 100 at level 1 to 200 at level 5.
        /// </summary>
        public AnimationCurve ManaCost = new AnimationCurve(new[] {new Keyframe(1, 100), new Keyframe(5, 200)});

        /// <summary>
        /// Name of the animator bool that StartCast sets and OnCastEnd clears, so both must refer
        /// to the same parameter.
        /// </summary>
        public string animation = "Skill5";

        public string inputAction;
        public GameObject area;

        [HeaderAttribute("FX")] public MMFeedbacks CastFX;

        private Animator _animator;
        private PXTimer _castTimer;
        private Rewired.Player _player;
        private PXTimer _cooldown;

        /// <summary>
        /// Flat damage per level. It is used for the hitbox, for Init and for the description text.
        /// </summary>
        [HeaderAttribute("Curves")] public AnimationCurve DamageCurve;
        /// <summary>
        /// Percentage of the character's attack stat added to the damage, also by level.
        /// </summary>
        public AnimationCurve SpellPowerPercentage;

        public int RemainTime => _cooldown.RemainTime;

        public float NormalizedCooldown => _cooldown.NormalizedTime;

        public float cooldown => Cooldown.Evaluate(currentLevel);

        public float manaCost => ManaCost.Evaluate(currentLevel);

        public float nextManaCost => ManaCost.Evaluate(currentLevel + 1);

        public float damageCurve => DamageCurve.Evaluate(currentLevel);

        public float spellPowerPercentage => SpellPowerPercentage.Evaluate(currentLevel);

        private void Awake()
        {
            _castTimer = new PXTimer();
            _castTimer.OnTimerEnd += OnCastEnd;
            _player = Rewired.ReInput.players.GetPlayer(0);
            _cooldown = new PXTimer();
        }

        public override float GetCooldown()
        {
            // Remaining seconds over the unreduced cooldown, for example 3 s left of 10 gives 0.3.
            return RemainTime / cooldown;
        }

        public override void Update()
        {
            base.Update();
            if (!init) return;
            if (!isUnlocked) return;

            _castTimer.Evaluate();
            _cooldown.Evaluate();
            Evaluate();
        }

        public void Cast()
        {
            if (!init) return;
            _animator = Character.Instance._animator;
            StartCast();
            SpawnArea(true);

            TalentManager.Instance.ShowTalentFXOnNetwork(name, Maximized, true);
        }

        private void StartCast()
        {
            Immunity.Instance.BecomeImmune();
            Character.Instance.StartCast();
            _animator.SetFloat("Speed", 0f);
            // Uses the serialized parameter name, "Skill5" unless it is changed in the inspector.
            _animator.SetBool(animation, true);
            _castTimer.ClearTimer();
            _castTimer.StartTimer(0.5f, false);
        }

        private void SpawnArea(bool isCaster)
        {
            // The zone is created with Instantiate rather than taken from a pool, and it is placed
            // one unit below the talent's position.
            var castArea = Instantiate(area);
            castArea.transform.position = transform.position + new Vector3(0f, -1f, 0f);
            var consecrationArea = castArea.GetComponent<ConsecrationArea>();
            // Every copy, caster or remote, reads the devotion level from this client's
            // talentManager.
            consecrationArea.devotionLevel = talentManager.rhysDevotionLevel;


            var damageHitbox = castArea.GetComponent<Hitbox>();
            // Both hitbox values come from this client's current level, so a remote copy uses the
            // local level of this talent.
            damageHitbox.damage.damage = damageCurve;
            damageHitbox.damage.statusPercentage = spellPowerPercentage;

            // Only the caster initializes the AOE, passes the damage and the maximized flag, and
            // sets the devotion heal from Devotion's base heal and spell-power percentage.
            if (isCaster)
            {
                consecrationArea.InitAOE();
                consecrationArea.Init(DamageCurve.Evaluate(currentLevel), Maximized);

                consecrationArea.SetDevotionHealHitbox(Devotion.Instance.baseHeal, Devotion.Instance.spellPowerPercentage);
            }

            // DevotionTimer and CastAOE run on every copy, so the zone behaves the same on the
            // caster and on remote clients.
            consecrationArea.DevotionTimer();

            consecrationArea.CastAOE();
            CastFX?.PlayFeedbacks(init);
        }

        private void OnCastEnd()
        {
            _animator.SetBool(animation, false);
            Invoke("ExitCast", 0.5f);
        }

        private void ExitCast()
        {
            Character.Instance.EndCast();
            Immunity.Instance.EndImmunity();
        }

        public void Evaluate()
        {
            if (ButtonHolder.player.GetButtonDown(inputAction))
                if (!Character.Instance.casting)
                {
                    if (Swift.Instance.Paralyzed) return;
                    if (!CorgiController.Instance.State.IsGrounded) return;

                    if (Mana.Instance.Current >= manaCost && !_cooldown.Waiting)
                    {
                        Mana.Instance.Remove(manaCost);
                        // Cooldown reduction is divided by 1000: a 10 s cooldown with reduction
                        // 250 starts a 7.5 s timer (10 - 10 * 250 / 1000).
                        _cooldown.StartTimer(cooldown - (cooldown * Stats.Instance.cooldownReduction.Current / 1000f));
                        Cast();
                    }
                }
        }

        public void Proc()
        {
        }

        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);
            // Only uninitialized copies spawn the zone here, because the caster already spawned it
            // in Cast.
            if (init) return;
            SpawnArea(false);
        }

        public override string ToString()
        {
            // Builds the tooltip body: one line per parameter curve, a gap, the "Level 15" heading
            // and then the maximized text.
            string parameters = "";
            parameters += ParameterToString("damage", "Damage", DamageCurve, ParamType.Normal);
            parameters += ParameterToString("spell-power", "Spell Power", SpellPowerPercentage, ParamType.Percentage);
            parameters += ParameterToString("mana-cost", "Mana Cost", ManaCost, ParamType.Normal, limitDecimalSpaces: true);
            parameters += ParameterToString("cooldown", "Cooldown", Cooldown);
            parameters += "\n\n\n";
            parameters += "Level 15\n";
            parameters += MaximizedDescription();

            return parameters;
        }

        public override string NormalDescription()
        {
            string damage = InternationalizationManager.GetString(name, 1, "Deals {{BaseDamage}} + ({{SpellPower}}) damage per second in area.");
            // The "0.#" format keeps at most one decimal: 12.34 shows as "12.3" and 10 shows as
            // "10".
            damage = damage.Replace("{{BaseDamage}}", $"<color=#E6811F>{damageCurve.ToString("0.#")}</color>");
            damage = damage.Replace("{{SpellPower}}", $"<color=#8649E9>{spellPowerPercentage.ToString("0.#")}% {InternationalizationManager.GetString("spell-power")}</color>");
            return damage;
        }

        public override string MaximizedDescription()
        {
            string color = "#A25646";
            // The maximized text gets one color above level 14, another exactly at 14, and the
            // default color below 14.
            if (currentLevel > 14)
            {
                color = "#DCCAB8";
            }
            else if (currentLevel == 14)
            {
                color = "#00B532";
            }

            string description = $"<color={color}>{InternationalizationManager.GetString(name + "-max", 1, "If 3 or more enemies are taking damage by Consecration, the damage is increased by 300%.")}</color>";
            return description;
        }
    }
}
