/*
 * Implements a grounded area drain. A button press spends mana, starts a reduced cooldown and
 * plays the Skill7 cast. When the cast timer ends, a hitbox opens for 0.75 s, and when it closes
 * the caster is healed by a percentage of all damage that hitbox reported. Level-dependent numbers
 * come from animation curves evaluated at currentLevel. The hitbox's OnHit event feeds the shared
 * totalDamage and lastHit fields. When maximized, each target hit also loses its Blood Plague
 * stacks and takes a delayed bonus hit sent through HitboxManager. Copies where init is false only
 * replay the cast effect when the network asks.
 */
using System.Collections.Generic;
using Lean.Pool;
using TordeVel.Internationalization;
using MEC;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Dravirel.Helpers;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.MONNetwork.Core;
using Dravirel.UI.RPG;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class DrainHope : Talent, ISkill
    {
        public string actionName;
        public float castingTime = 0.5f;
        
        public FollowParticle drainParticle;
        public MMFeedback impact;

        /// <summary>
        /// Keyframes are (level, value), so level 1 gives 200 base damage and level 5 gives 400.
        /// Both keys have flat tangents, so level 3 evaluates to the midpoint, 300.
        /// </summary>
        public AnimationCurve BaseDamage = new AnimationCurve(new Keyframe(1, 200), new Keyframe(5, 400));
        public AnimationCurve SpellPowerPercentageScaling = new AnimationCurve(new Keyframe(1, 50), new Keyframe(5, 100));
        /// <summary>
        /// Percent of the hitbox's summed damage that is given back as health when the hitbox
        /// closes; see DisableHitbox.
        /// </summary>
        public AnimationCurve DrainPercentage = new AnimationCurve(new Keyframe(1, 2), new Keyframe(5, 4));
        public AnimationCurve Cooldown = new AnimationCurve(new Keyframe(1, 10), new Keyframe(5, 10));
        public AnimationCurve ManaCost = new AnimationCurve(new Keyframe(1, 100), new Keyframe(5, 200));

        public Hitbox hitbox;
        
        public MMFeedbacks CastFX;

        private PXTimer talentTimer;
        private PXTimer castTimer;

        private Animator animator;

        [Header("Maximized")] public float damageIncreaseForPlague = 25;
        
        public int RemainTime => talentTimer.RemainTime;
        public float NormalizedCooldown => talentTimer.NormalizedTime;

        /// <summary>
        /// Each of these properties evaluates its curve on every read, so a level change shows up
        /// on the next cast and in the descriptions.
        /// </summary>
        public float baseDamage { get => BaseDamage.Evaluate(currentLevel); }
        public float spellPowerPercentageScaling { get => SpellPowerPercentageScaling.Evaluate(currentLevel); }
        public float drainPercentage { get => DrainPercentage.Evaluate(currentLevel); }
        public float cooldown => Cooldown.Evaluate(currentLevel);
        public float manaCost
        {
            get => ManaCost.Evaluate(currentLevel);
        }
        /// <summary>
        /// Reads the mana curve one level above currentLevel, so at level 5 it evaluates the curve
        /// at 6.
        /// </summary>
        public float nextManaCost
        {
            get => ManaCost.Evaluate(currentLevel + 1);
        }

        /// <summary>
        /// Sum of the damage reported by hitbox OnHit since SpawnArea last reset it; DisableHitbox
        /// turns it into healing.
        /// </summary>
        private float totalDamage;
        /// <summary>
        /// Damage of the most recent OnHit, used as the base for the maximized Blood Plague bonus.
        /// </summary>
        private float lastHit;

        /// <summary>
        /// The cast timer's end is the only trigger for OnCastEnd, and therefore for the area.
        /// </summary>
        void Awake()
        {
            castTimer = new PXTimer();
            talentTimer = new PXTimer();
            castTimer.OnTimerEnd += OnCastEnd;

            // Every hit the hitbox reports adds to the running total, so each enemy in the area
            // counts toward the heal.
            hitbox.OnHit += (hitbox, damage) =>
            {
                totalDamage += damage;
                Debug.Log("Hitou");
                lastHit = damage;
            };
            
            hitbox.OnHitTarget += ConsumeBloodPlague;
        }

        public override void Update()
        {
            base.Update();
            
            // Timers advance and input is read only on the local, unlocked copy; remote copies
            // (init false) stop after the base update.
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
                if (Swift.Instance.Paralyzed ||
                    !CorgiController.Instance.State.IsGrounded)
                    return;
                
                // Mana and cooldown are checked before anything is spent, so a refused cast costs
                // nothing. The reduction stat is divided by 1000: a 10 s cooldown with a stat of
                // 100 starts at 10 - 10 * 100 / 1000 = 9 s.
                if (Mana.Instance.Current >= manaCost && !talentTimer.Waiting)
                {
                    Mana.Instance.Remove(manaCost);
                    talentTimer.StartTimer(cooldown - cooldown * Stats.Instance.cooldownReduction.Current / 1000);
                    Cast();
                }
            }
        }
        
        public void Cast()
        {
            // Remote copies never cast. The animator is fetched from the current character on each
            // cast.
            if (!init)
                return;

            animator = Character.Instance._animator;
            
            StartCast();
        }
        
        /// <summary>
        /// With default timings, Skill7 is cleared at 0.3 s and the cast timer ends at 0.5 s, which
        /// spawns the area. The cast is exited at 1.0 s, and the hitbox closes and heals at 1.25 s.
        /// </summary>
        public void StartCast()
        {
            Immunity.Instance.BecomeImmune();
            Character.Instance.StartCast();
            CastFX?.PlayFeedbacks(init);
            TalentManager.Instance.ShowTalentFXOnNetwork(name, Maximized);
            
            animator.SetFloat("Speed", 0);
            animator.SetBool("Skill7", true);
            
            // Clearing first discards any earlier run, so OnCastEnd comes castingTime after this
            // call.
            castTimer.ClearTimer();
            castTimer.StartTimer(castingTime, false);
            
            // Only the animation flag is dropped early; casting state and immunity last until
            // ExitCast.
            Invoke(nameof(Remove),0.3f);
        }

        public void Remove()
        {
            animator.SetBool("Skill7", false);
        }

        void OnCastEnd()
        {
            Invoke(nameof(ExitCast), 0.5f);
            
            SpawnArea(true);
        }

        void ExitCast()
        {
            Character.Instance.EndCast();
            Immunity.Instance.EndImmunity(0.5f);
        }

        /// <summary>
        /// Only the caster configures and opens the hitbox; with isCaster false nothing happens.
        /// totalDamage is reset first so that the heal counts only this cast's hits.
        /// </summary>
        void SpawnArea(bool isCaster)
        {
            if (isCaster)
            {
                totalDamage = 0;
                
                // Damage values are written onto the shared hitbox on each cast, so level changes
                // apply from the next cast on.
                hitbox.damage.damage = baseDamage;
                hitbox.damage.statusPercentage = spellPowerPercentageScaling;

                hitbox.gameObject.SetActive(true);
                Invoke(nameof(DisableHitbox), 0.75f);
            }
        }

        void DisableHitbox()
        {
            hitbox.gameObject.SetActive(false);
            // Heal = totalDamage * drainPercentage / 100. For example, 1000 damage at 2% restores
            // 20 health, and no hits restore nothing.
            Health.Instance.Add(totalDamage * drainPercentage / 100);
        }

        void ConsumeBloodPlague(GameObject target)
        {
            // Every target hit gets a pooled drain particle at its position, with its end set to
            // this talent's transform, whether maximized or not.
            LeanPool.Spawn(drainParticle, target.transform.position, Quaternion.identity).end = transform;

            if (Maximized)
            {
                float amount = 0;
                // The value returned by RemoveBloodPlague scales the bonus: lastHit *
                // damageIncreaseForPlague / 100 * amount. For example, 400 * 25 / 100 * 3 = 300.
                amount += target.GetComponent<StatsModifier>().RemoveBloodPlague();

                Timing.RunCoroutine(GiveExtraDamage(lastHit * damageIncreaseForPlague / 100 * amount, target));

                // The impact feedback is parented to the target, centered on it, played, and
                // returned to the pool after 3 s.
                MMFeedbacks feedbacks = LeanPool.Spawn(impact.gameObject, target.transform).GetComponent<MMFeedbacks>();
                feedbacks.transform.localPosition = Vector3.zero;
                feedbacks.PlayFeedbacks();
                LeanPool.Despawn(feedbacks, 3);
            }
        }

        /// <summary>
        /// Waits 0.1 s, then sends the bonus as a magic, blood-element hit addressed by the
        /// target's network ID, and shows the number through the target's popup manager.
        /// </summary>
        IEnumerator<float> GiveExtraDamage(float damage, GameObject target)
        {
            yield return Timing.WaitForSeconds(0.1f);
            HitboxManager.Instance.CmdSendHit(damage, target.GetComponent<NoyahID>().GetID(), DamageType.Magic, false, false, 0, 1, Elements.Blood);
            target.GetComponent<DamagePopupManager>().ShowPopup(damage,DamageType.Magic,false);
        }
        
        /// <summary>
        /// Fraction of the base, unreduced cooldown that is left. For example, 5 s remaining of 10
        /// gives 0.5; after cooldown reduction the starting value is below 1.
        /// </summary>
        public override float GetCooldown()
        {
            return RemainTime / cooldown;
        }
        public void Proc() {}
        
        /// <summary>
        /// The init check limits the replay to remote copies, since the caster already played
        /// CastFX in StartCast.
        /// </summary>
        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);
            
            if (init) return;
            
            CastFX?.PlayFeedbacks(init);
        }

        /// <summary>
        /// Tooltip text: one line per curve parameter, three newlines, a level 15 heading, then the
        /// maximized text.
        /// </summary>
        public override string ToString()
        {
            return "" + 
                ParameterToString("damage", "Damage", BaseDamage, ParamType.Normal) +
                ParameterToString("spell-power",  "Spell Power", SpellPowerPercentageScaling, ParamType.Percentage) +
                ParameterToString("drain",  "Drain", DrainPercentage, ParamType.Percentage) +
                ParameterToString("mana-cost",  "Mana Cost", ManaCost, ParamType.Normal, "", "", true) +
                ParameterToString("cooldown",  "Cooldown", Cooldown, ParamType.Time)+ "\n" +
                "\n" +
                "\n" +
                "Level 15\n" +
                MaximizedDescription();
        }

        public override string NormalDescription()
        {
            // Placeholders are replaced after localization, so translated strings must keep the
            // {{...}} tokens. Values print with at most one decimal, for example 2.5 or 4.
            return InternationalizationManager.GetString(name, 1, "Drains health from all nearby enemies, dealing {{BaseDamage}} + ({{SpellPower}}) damage and draining {{DrainPercentage}} of the damage dealt.")
                .Replace("{{BaseDamage}}", "<color=#E6811F>" + baseDamage.ToString("0.#") + "</color>")
                .Replace("{{SpellPower}}", "<color=#8649E9>" + spellPowerPercentageScaling.ToString("0.#") + "% " + InternationalizationManager.GetString("spell-power", 0, "") + "</color>")
                .Replace("{{DrainPercentage}}", "<color=#C3A186>" + drainPercentage.ToString("0.#") + "%</color>");
        }
        
        public override string MaximizedDescription()
        {
            string color = "#A25646";
            
            // Picks one of three colors for the maximized line: above level 14, exactly 14, or
            // below.
            if (currentLevel > 14)
                color = "#DCCAB8";
            else if (currentLevel == 14)
                color = "#00B532";

            return ("<color="+color+">" + InternationalizationManager.GetString(name + "-max", 1, "Consumes all Blood Plague stacks, for each stack consumed, damage is increased by {{DamagePercentage}}.") + "</color>")
                .Replace("{{DamagePercentage}}", "<color=#C3A186>" + damageIncreaseForPlague.ToString("0.#") + "%</color>");
        }
    }
}
