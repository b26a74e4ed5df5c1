/*
 * Lets the local player fire a blood explosion by button, provided they are not paralysed, the
 * cooldown has ended, they have enough mana and their health is above the share the spell costs.
 * Init creates both timers and wires their events, so it must run before Update. Each frame Update
 * advances both timers and then calls Evaluate. A valid press spends mana, starts the cooldown and
 * calls Cast, which grants immunity, starts the cast animation and timer, and broadcasts the
 * effect. When the cast timer ends, OnCastEnd takes the health cost and turns on the hitbox for
 * half a second; its hits come back through OnHitboxOnHitTarget.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Photon.Pun;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using UnityEngine;
using TordeVel.Internationalization;
using Dravirel.RPG.Calculators;

namespace Dravirel.RPG.Talents
{
    using Character = MoreMountains.CorgiEngine.Character;
    /// <summary>
    /// A blood explosion that spends a share of the caster's health to damage everything the hitbox
    /// touches and apply Blood Plague, plus slow and an armor cut when Maximized.
    /// </summary>
    public class Hemorrhage : Talent, ISkill
    {
        /// <summary>
        /// Static handle that Init points at the most recently initialised copy, so other code can
        /// reach the talent.
        /// </summary>
        public static Hemorrhage Instance;
        public string actionName;
        public Hitbox hitbox;
        public MMFeedbacks fx;
        
        /// <summary>
        /// Circle collider on the hitbox, fetched once in Init; SpawnArea rewrites its radius on
        /// each cast.
        /// </summary>
        private CircleCollider2D collider;
        
        /// <summary>
        /// Cooldown timer; Evaluate refuses to cast while it is waiting.
        /// </summary>
        private PXTimer talentTimer;
        /// <summary>
        /// Wind-up timer whose end fires OnCastEnd, which is when the explosion actually happens.
        /// </summary>
        private PXTimer castTimer;
        
        private Animator animator;
        public float castingTime = 0.7f;
        
        public int RemainTime => talentTimer.RemainTime;
        public float NormalizedCooldown => talentTimer.NormalizedTime;

        #region Parameters

        public float range = 18f;
        
        /// <summary>
        /// The level is evaluated against the curve keys: level 1 gives 150, level 5 gives 300, and
        /// levels in between come from the curve's interpolation.
        /// </summary>
        public float baseDamage => BaseDamage.Evaluate(currentLevel);
        public AnimationCurve BaseDamage = new AnimationCurve(new Keyframe(1, 150), new Keyframe(5, 300));
        
        public float spellPowerPercentageScaling => SpellPowerPercentageScaling.Evaluate(currentLevel);
        public AnimationCurve SpellPowerPercentageScaling = new AnimationCurve(new Keyframe(1, 70), new Keyframe(5, 160));
        
        public float hpPercentageConsumed => HPPercentageConsumed.Evaluate(currentLevel);
        /// <summary>
        /// Both keys are 5, so the health cost is 5% of maximum health at every level from 1 to 5.
        /// </summary>
        public AnimationCurve HPPercentageConsumed = new AnimationCurve(new Keyframe(1, 5), new Keyframe(5, 5));
        
        public float manaCost => ManaCost.Evaluate(currentLevel);
        public float nextManaCost => ManaCost.Evaluate(currentLevel + 1);
        public AnimationCurve ManaCost = new AnimationCurve(new Keyframe(1, 100f), new Keyframe(5, 200f));
        
        public float cooldown => Cooldown.Evaluate(currentLevel);
        public AnimationCurve Cooldown = new AnimationCurve(new Keyframe(1, 20f), new Keyframe(5, 20f));

        [Header("Maximized")]
        public float hpPercentageDamageExtra = 7;

        /// <summary>
        /// Shared duration for the Maximized armor cut and slow.
        /// </summary>
        public int debuffDuration = 7;
        
        public float slowPercentage = 50;
        /// <summary>
        /// Passed negated, so 30 becomes a -30 armor modifier.
        /// </summary>
        public float armorReductionPercentage = 30;

        #endregion
        
        private void Awake()
        {

        }
        
        public override void Init(NoyahID noyahID)
        {
            // base.Init runs first; the timers and subscriptions come after it.
            base.Init(noyahID);
            castTimer = new PXTimer();
            talentTimer = new PXTimer();
            
            castTimer.OnTimerEnd += OnCastEnd;
            // Requires the hitbox object to carry a CircleCollider2D.
            collider = hitbox.GetComponent<CircleCollider2D>();
            hitbox.OnHitTarget += OnHitboxOnHitTarget;

            Instance = this;
        }

        /// <summary>
        /// Every target the hitbox hits gets Blood Plague, and the armor cut and the slow when
        /// Maximized; targets need StatsModifier and NoyahID.
        /// </summary>
        private void OnHitboxOnHitTarget(GameObject target)
        {
            
            StatsModifier statsModifier = target.GetComponent<StatsModifier>();
            statsModifier.AddBloodPlague();
            if (!Maximized)
                return;
            // The modifier is keyed "HemorrageMax" and is applied directly to the target's
            // component.
            statsModifier.AddArmorModifier("HemorrageMax", -armorReductionPercentage, debuffDuration);
            // Unlike the armor cut, the slow goes out as a network command addressed by the
            // target's NoyahID.
            HitboxManager.Instance.CmdSendSlow(target.GetComponent<NoyahID>().GetID(), slowPercentage, debuffDuration);
        }

        public override void Update()
        {
            base.Update();

            // Timers only advance while the talent is initialised and unlocked, so the cooldown is
            // frozen while either is false.
            if (!init || !isUnlocked)
                return;

            castTimer.Evaluate();
            talentTimer.Evaluate();
            
            Evaluate();
        }
        
        public void Evaluate()
        {
            // Only the frame the button goes down counts, and never while another cast is running.
            if (GameInput.ButtonHolder.player.GetButtonDown(actionName) && !Character.Instance.casting)
            {
                if (Swift.Instance.Paralyzed)
                    return;
                
                // The health check is strict: with Max 1000 at 5% the cost is 50, so a Current of
                // 50 blocks the cast and 51 allows it. The mana check accepts an exact match.
                if (Mana.Instance.Current >= manaCost && !talentTimer.Waiting && Health.Instance.Current > (Health.Instance.Max * (hpPercentageConsumed / 100)))
                {
                    Mana.Instance.Remove(manaCost);
                    
                    // Cooldown reduction is read as per-mille: a cooldown of 20 with a reduction
                    // of 150 gives 20 - 20*150/1000 = 17 seconds.
                    talentTimer.StartTimer(cooldown-(cooldown*Stats.Instance.cooldownReduction.Current/1000), false);
                    
                    Cast();
                }
            }
        }
        
        public void Cast()
        {
            if (!init)
                return;
            
            // The animator is fetched fresh on each cast rather than cached in Init.
            animator = Character.Instance._animator;
            
            StartCast();
        }
        
        public void StartCast()
        {
            // Immunity covers the whole wind-up; ExitCast releases it.
            Immunity.Instance.BecomeImmune();
            
            Character.Instance.StartCast();
            animator.SetFloat("Speed", 0);
            animator.SetBool("Skill1", true);
            // Clearing first discards any leftover state before the timer restarts.
            castTimer.ClearTimer();
            castTimer.StartTimer(castingTime, false);
            
            fx.PlayFeedbacks(init);

            // Remote copies react to this broadcast in SyncFXOnNetwork.
            TalentManager.Instance.ShowTalentFXOnNetwork(base.name, Maximized, true);
        }

        private void OnCastEnd()
        {
            // ExitCast runs 0.5 s after the wind-up ends, so by default the character is locked
            // for 0.7 + 0.5 = 1.2 s.
            Invoke("ExitCast", 0.5f);
            animator.SetBool("Skill1", false);
            
            // The health cost is checked on the press but only taken here, castingTime later.
            SpawnArea(true);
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
                try
                {
                    // Any exception from the message dispatch is swallowed, so the explosion still
                    // goes off.
                    com.ootii.Messages.MessageDispatcher.SendMessage("VoiceHitDisabler", 0f);
                }
                catch
                {
                    
                }
                

                // Takes the cost as Magic damage: with Max 1000 at 5%, 1000 * 5/100 = 50.
                Health.Instance.Remove(Health.Instance.Max * (hpPercentageConsumed / 100), DamageType.Magic);

                hitbox.gameObject.SetActive(true);
                // A new calculator on each cast freezes the level-based values and the Maximized
                // flag at this moment.
                hitbox.InjectCalculator(new HemorrahageDamageCalculator(baseDamage, spellPowerPercentageScaling, hpPercentageConsumed, hpPercentageDamageExtra, Maximized));
                
                // The radius is reapplied on every cast, so a change to range takes effect on the
                // next cast.
                collider.radius = range;
                // The hitbox stays active for 0.5 s and can register hits during that window.
                Invoke("DisableHitbox", 0.5f);
            }
        }

        private void DisableHitbox()
        {
            hitbox.gameObject.SetActive(false);
        }
        
        public override float GetCooldown()
        {
            // Divides by the unreduced cooldown, so with reduction the value starts below 1: 17 s
            // remaining out of 20 gives 0.85.
            return RemainTime / cooldown;
        }

        public void Proc()
        {
            
        }

        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);
            
            // The caster already played the effect in StartCast, so only copies that are not
            // initialised play it here.
            if (init)
                return;
            
            fx.PlayFeedbacks(init);
        }
        
        public override string ToString()
        {
            // Builds the tooltip stat lines and then appends the Maximized text under the level-15
            // heading.
            return ParameterToString("damage", "Damage", BaseDamage, ParamType.Normal) +
                   ParameterToString("spell-power", "Spell Power", SpellPowerPercentageScaling, ParamType.Percentage) +
                   ParameterToString("health", "Health", HPPercentageConsumed, ParamType.Percentage, "-") +
                   ParameterToString("mana-cost", "Mana Cost", ManaCost, ParamType.Normal, addLevelUp: true) +
                   ParameterToString("cooldown", "Cooldown", Cooldown, ParamType.Time) +
                   "\n\n\nLevel 15\n" +
                   MaximizedDescription();
        }
        
        public override string NormalDescription()
        {
            // Fetches localised text by name, with an inline fallback. {{Percentage}} and
            // {{Health}} are both filled from hpPercentageConsumed.
            return InternationalizationManager.GetString(name, 1, "Vylat creates a blood explosion, taking {{Percentage}} of his health and dealing {{BaseDamage}} + ({{SpellPower}}) + ({{Health}}) damage, applying Blood Plague to all enemies hit.").
                Replace("{{Percentage}}", $"<color=#C3A186>{hpPercentageConsumed:0.#}%</color>").
                Replace("{{BaseDamage}}", $"<color=#E6811F>{baseDamage:0.#}</color>").
                Replace("{{SpellPower}}", $"<color=#8649E9>{spellPowerPercentageScaling:0.#}% {InternationalizationManager.GetString("spell-power")}</color>").
                Replace("{{Health}}", $"<color=#C3A186>{hpPercentageConsumed.ToString("0.#")}% {InternationalizationManager.GetString("health")}</color>");
        }
        
        public override string MaximizedDescription()
        {
            // Picks one of three colours by level: one below 14, another at exactly 14, and a
            // third above 14.
            string color = "#A25646";

            if (currentLevel > 14)
            {
                color = "#DCCAB8";
            }
            else if (currentLevel == 14)
            {
                color = "#00B532";
            }
            
            return $"<color={color}>" + InternationalizationManager.GetString(name + "-max", 1, "Deals {{Percentage}} damage, based on the maximum health of enemies, slowing by {{SlowPercentage}} and reducing {{DefensePercentage}} the enemy's armor.").
                Replace("{{Percentage}}", $"<color=#C3A186>{hpPercentageDamageExtra:0.#}%</color>").
                Replace("{{SlowPercentage}}", $"<color=#C3A186>{slowPercentage:0.#}%</color>").
                Replace("{{DefensePercentage}}", $"<color=#C3A186>{armorReductionPercentage:0.#}%</color>") +"</color>"; 
        }
    }
}
