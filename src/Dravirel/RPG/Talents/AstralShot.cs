/*
 * Runs a grounded area-stun spell. Update advances the cast and cooldown timers, then Evaluate
 * polls the input action. If the character is free, grounded, not paralyzed, off cooldown and has
 * the mana, Evaluate pays the cost, starts the cooldown and casts. StartCast puts the character in
 * an immune casting animation and starts castTimer. When that timer ends, OnCastEnd enables the
 * area hitbox for half a second, and ExitCast releases the character half a second later. Hits
 * reported by the hitbox stun the target and, on enemies, apply a seal and, when maximized, an
 * arcane stun.
 */
using com.ootii.Messages;
using TordeVel.Internationalization;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG.Enemies;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class AstralShot : Talent, ISkill
    {
        /// <summary>
        /// Assigned in Init, so the most recently initialized instance is the one reachable here.
        /// </summary>
        public static AstralShot Instance;
        public string actionName;
        public MMFeedbacks CastFX;
        public Hitbox area;
        public float castingTime = .5f;
        /// <summary>
        /// The lowercase properties below read per-level values by evaluating these curves at
        /// currentLevel. These keys give 200 at level 1 and 400 at level 5. Values between or
        /// beyond those depend on the curve's tangents and wrap mode.
        /// </summary>
        public AnimationCurve BaseDamage = new AnimationCurve(
            new Keyframe(1, 200f),
            new Keyframe(5, 400f)
        );
        public AnimationCurve SpellPowerPercentageScaling = new AnimationCurve(
            new Keyframe(1, 50f),
            new Keyframe(5, 100f)
        );
        public AnimationCurve StunTime = new AnimationCurve(
            new Keyframe(1, 5f),
            new Keyframe(5, 10f)
        );
        public AnimationCurve Cooldown = new AnimationCurve(
            new Keyframe(1, 10f),
            new Keyframe(5, 10f)
        );
        public AnimationCurve ManaCost = new AnimationCurve(
            new Keyframe(1, 100f),
            new Keyframe(5, 200f)
        );
        
        [Header("Maximized")]
        public float stunDamagePercentageScaling = 200f;
        public float damageIncreaseDuration = 7f;
        
        /// <summary>
        /// talentTimer tracks the cooldown and castTimer the cast delay; both are created in Awake
        /// and advanced only from Update.
        /// </summary>
        private PXTimer talentTimer;
        private PXTimer castTimer;
        private Animator animator;

        public int RemainTime => talentTimer.RemainTime;

        public float NormalizedCooldown => talentTimer.NormalizedTime;

        public float baseDamage => BaseDamage.Evaluate(currentLevel);

        public float spellPowerPercentageScaling => SpellPowerPercentageScaling.Evaluate(currentLevel);

        public float stunTime => StunTime.Evaluate(currentLevel);

        public float cooldown => Cooldown.Evaluate(currentLevel);

        public float manaCost => ManaCost.Evaluate(currentLevel);

        /// <summary>
        /// Shows the cost of the next level; at the last keyed level this evaluates past the final
        /// key.
        /// </summary>
        public float nextManaCost => ManaCost.Evaluate(currentLevel + 1);

        void Awake()
        {
            castTimer = new PXTimer();
            talentTimer = new PXTimer();
        }

        /// <summary>
        /// Subscribes to castTimer, so it relies on Awake having created the timers first; each
        /// call adds another subscription for OnCastEnd and OnHit.
        /// </summary>
        public override void Init(NoyahID noyahID)
        {
            base.Init(noyahID);
            Instance = this;
            castTimer.OnTimerEnd += OnCastEnd;
            area.OnHitTarget += OnHit;
        }

        public override void Update()
        {
            base.Update();
            // Timers do not advance until the talent is initialized and unlocked, so a locked
            // talent keeps whatever cooldown it had.
            if (!init) return;
            if (!isUnlocked) return;

            castTimer.Evaluate();
            talentTimer.Evaluate();
            Evaluate();
        }

        public void Evaluate()
        {
            if (!GameInput.ButtonHolder.player.GetButtonDown(actionName)) return;
            if (Character.Instance.casting) return;
            if (Swift.Instance.Paralyzed) return;
            if (!CorgiController.Instance.State.IsGrounded) return;
            if (Mana.Instance.Current < manaCost) return;
            if (talentTimer.Waiting) return;
            Mana.Instance.Remove(manaCost);
            // Cooldown reduction is read in thousandths: a 10 s cooldown with a reduction value of
            // 100 starts a timer of 10 - 10 * 100 / 1000 = 9 s.
            talentTimer.StartTimer(cooldown - cooldown * Stats.Instance.cooldownReduction.Current / 1000f);
            MessageDispatcher.SendMessage("StopLanceAttack", 0f);
            Cast();
        }

        public void Cast()
        {
            if (!init) return;
            // The animator is fetched on each cast, and StartCast and OnCastEnd both use this
            // cached reference.
            animator = Character.Instance._animator;
            StartCast();
        }

        public void StartCast()
        {
            Immunity.Instance.BecomeImmune();
            Character.Instance.StartCast();
            animator.SetFloat("Speed", 0f);
            animator.SetBool("Skill4", true);
            // Clearing first makes the cast timer run the full castingTime even if a previous run
            // was still pending.
            castTimer.ClearTimer();
            castTimer.StartTimer(castingTime);
            CastFX?.PlayFeedbacks(init);
            // The local caster plays the effect above and then asks TalentManager to replay it on
            // the network under this talent's name.
            TalentManager.Instance.ShowTalentFXOnNetwork(name, Maximized);
        }

        void OnCastEnd()
        {
            animator.SetBool("Skill4", false);
            SpawnBullet(true);
            // Invoke looks the method up by name, so renaming ExitCast or DisableHitbox breaks
            // these delayed calls without a compile error.
            Invoke("ExitCast", .5f);
        }

        void ExitCast()
        {
            Character.Instance.EndCast();
            Immunity.Instance.EndImmunity();
        }

        void SpawnBullet(bool isCaster)
        {
            if (!isCaster) return;

            // Damage values are written from the current level just before the hitbox is enabled,
            // so a level change since the last cast takes effect.
            area.damage.damage = baseDamage;
            area.damage.statusPercentage = spellPowerPercentageScaling;
            area.gameObject.SetActive(true);
            Invoke("DisableHitbox", .5f);
        }

        void DisableHitbox()
        {
            area.gameObject.SetActive(false);
        }

        void OnHit(GameObject target)
        {
            // The int cast truncates the stun length, so 7.8 becomes 7. The target needs a NoyahID
            // component for this call, while the seal and the arcane stun below also need
            // EnemyStats.
            HitboxManager.Instance.CmdSendParalyze(target.GetComponent<NoyahID>().GetID(), ParalyzeType.Stun, (int)stunTime);

            var stats = target.GetComponent<EnemyStats>();
            if (stats != null)
            {
                stats.ApplyStaticSeal(StaticSeal.Instance.duration);
                if (Maximized)
                {
                    stats.CmdApplyArcaneStun(stunTime);
                }
            }
        }

        public override float GetCooldown()
        {
            // Gives the remaining fraction of the base cooldown: RemainTime 3 against a cooldown
            // of 10 gives 0.3.
            return RemainTime / cooldown;
        }

        public void Proc() { }

        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);

            // Only copies that were not initialized locally play the effect here, because the
            // local caster already played it in StartCast.
            if (init) return;

            CastFX?.PlayFeedbacks(init);
        }

        public override string ToString()
        {
            // Builds the tooltip from one row per level curve, followed by the maximized
            // description.
            return
               string.Empty +
               ParameterToString("damage", "Damage", BaseDamage, ParamType.Normal, "", "", false) +
               ParameterToString("spell-power", "Spell Power", SpellPowerPercentageScaling, ParamType.Percentage, "", "", false) +
               ParameterToString("stun-duration", "Stun Duration", StunTime, ParamType.Time, "", "", false) +
               ParameterToString("mana-cost", "Mana Cost", ManaCost, ParamType.Normal, "", "", true) +
               ParameterToString("cooldown", "Cooldown", Cooldown, ParamType.Time, "", "", false) +
               "\n\n\n" +
               "Level 15\n" +
               MaximizedDescription();
        }

        public override string NormalDescription()
        {
            return InternationalizationManager.GetString(name, 1, "Deals {{BaseDamage}} + ({{SpellPower}}) damage and stuns all enemies in the area for 2s.").Replace("{{BaseDamage}}", "<color=#E6811F>" + baseDamage.ToString("0.#") + "</color>").Replace("{{SpellPower}}", "<color=#8649E9>" + spellPowerPercentageScaling.ToString("0.#") + "% " + InternationalizationManager.GetString("spell-power", 0, "") + "</color>");
        }

        public override string MaximizedDescription()
        {
            var color = "#A25646";
            // Picks the colour of the maximized text: level 15 and up gets the second colour,
            // exactly 14 the third, and anything lower the first.
            if (currentLevel > 14)
            {
                color = "#DCCAB8";
            }
            else if (currentLevel == 14)
            {
                color = "#00B532";
            }
            return "<color=" + color + ">" + InternationalizationManager.GetString(name + "-max", 1, "Enemies stunned by this ability take + {{Percentage}} damage for 7s.").Replace("{{Percentage}}", "<color=#C3A186>" + stunDamagePercentageScaling.ToString("0.#") + "%</color>") + "</color>";
        }
    }
}
