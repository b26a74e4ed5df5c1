/*
 * A player skill that fires a water projectile and can chain into an area blast and, when
 * maximized, summoned helpers. On its input action it spends mana, starts a cooldown and plays a
 * short cast during which the character is immune; when the cast timer ends it fires the
 * projectile in the facing direction and asks the talent manager to replay the shot for others.
 * Both timers are created in Awake and only advance in Update once the talent is initialised and
 * unlocked. A hit from the caster's own projectile asks the talent manager to spawn the area blast
 * at the target and, when maximized, two flying summons. Every stat is read from a level-indexed
 * curve at the current level.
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
using Dravirel.TALSAREL.Brains;
using Dravirel.RPG.Enemies;
using QFSW.QC;
using QFSW.QC.Actions;
using Rewired;
using UniRx;
using UnityEngine;

/* ----------------------
 * HYDRO BLAST
 * ----------------------
 * Script
*/

namespace Dravirel.RPG.Talents
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class HydroBlast : Talent, ISkill
    {
        /// <summary>
        /// Assigned in Init, so it stays null until a HydroBlast has been initialised; the last one
        /// initialised wins.
        /// </summary>
        public static HydroBlast Instance = null;

        /// <summary>
        /// Passed to the cast timer in StartCast; the projectile is spawned only when that timer
        /// ends.
        /// </summary>
        [SerializeField]
        public float castingTime = 0.5f;

        /// <summary>
        /// Rewired action polled with GetButtonDown in Evaluate, so one press triggers at most one
        /// cast attempt.
        /// </summary>
        [SerializeField]
        public string actionName;

        /// <summary>
        /// The default keys hold damage flat at 150 from level 1 to level 5; the value is written
        /// to each projectile's hitbox.
        /// </summary>
        [SerializeField]
        public AnimationCurve BaseDamage = new AnimationCurve(new Keyframe(1,  150),
                                                              new Keyframe(5,  150));

        /// <summary>
        /// Written to the projectile hitbox as statusPercentage. The default keys have zero
        /// tangents, so the curve eases rather than rising in a straight line, though level 3 still
        /// lands halfway at 375.
        /// </summary>
        [SerializeField]
        public AnimationCurve SpellPowerPercentageScaling = new AnimationCurve(new Keyframe(1, 250),
                                                                      new Keyframe(5, 500));

        /// <summary>
        /// Same role as the projectile scaling, but used by SpawnAOE for the explosion hitbox.
        /// </summary>
        [SerializeField]
        public AnimationCurve SpellPowerAOEPercentageScaling = new AnimationCurve(new Keyframe(1, 250),
                                                                      new Keyframe(5, 500));

        /// <summary>
        /// Deducted in Evaluate only when current mana is at least this much; nextManaCost reads
        /// the same curve one level ahead.
        /// </summary>
        [SerializeField]
        public AnimationCurve ManaCost = new AnimationCurve(new Keyframe(1, 100),
                                                       new Keyframe(5, 200));

        /// <summary>
        /// Base cooldown before reduction. With the default 20 and a cooldownReduction of 100,
        /// Evaluate starts a timer of 20 - 20*100/1000 = 18.
        /// </summary>
        [SerializeField]
        public AnimationCurve Cooldown = new AnimationCurve(new Keyframe(1, 20),
                                                       new Keyframe(5, 20));

        /// <summary>
        /// Copied onto each summoned bomber in SpawnMiniSummons.
        /// </summary>
        [Header("Maximized")]
    
        [SerializeField]
        public float summonDuration;

        /// <summary>
        /// Flat part of each summon's damage, to which the spell-power share is added.
        /// </summary>
        [SerializeField]
        public AnimationCurve BaseDamageMinion = new AnimationCurve(new Keyframe(1, 150),
                                                              new Keyframe(5, 150));

        /// <summary>
        /// Percent of the caster's spell power added to summon damage. At 250 with a spell power of
        /// 40, the damage is 150 + 250/100*40 = 250.
        /// </summary>
        [SerializeField]
        public AnimationCurve SpellPowerMinionPercentageScaling = new AnimationCurve(new Keyframe(1, 250),
                                                                      new Keyframe(5, 500));

        /// <summary>
        /// Played at the start of each local cast; it may be left unassigned.
        /// </summary>
        [SerializeField]
        public MMFeedbacks CastFX;

        /// <summary>
        /// World position where every projectile, local or replayed, is placed.
        /// </summary>
        [SerializeField]
        public Transform castPoint;

        /// <summary>
        /// Pooled prefab that needs Bullet and Hitbox components, both fetched with GetComponent.
        /// </summary>
        [SerializeField]
        public GameObject bullet;

        /// <summary>
        /// Pooled prefab that needs Hitbox and AOE components; it is spawned by SpawnAOE.
        /// </summary>
        [SerializeField]
        public GameObject aoeArea;

        /// <summary>
        /// Spawn points for the two maximized summons.
        /// </summary>
        [Header("Maximized")]
        [SerializeField]
        public Transform summon1Position;

        [SerializeField]
        public Transform summon2Position;

        /// <summary>
        /// Cooldown timer; the cast timer below drives the windup that ends in OnCastEnd.
        /// </summary>
        private PXTimer talentTimer;
        private PXTimer castTimer;
        /// <summary>
        /// Captured from the character in Cast, so StartCast and OnCastEnd must follow a Cast call.
        /// </summary>
        private Animator animator;

        public int RemainTime { get { return talentTimer.RemainTime; } }
        /// <summary>
        /// RemainTime and NormalizedCooldown come from the cooldown timer, not the cast timer.
        /// </summary>
        public float NormalizedCooldown { get { return talentTimer.NormalizedTime; } }


        /// <summary>
        /// These derived values re-evaluate their curve on every read, so a level change takes
        /// effect immediately.
        /// </summary>
        public float baseDamage { get { return BaseDamage.Evaluate(currentLevel); } }
        public float spellPowerPercentageScaling { get { return SpellPowerPercentageScaling.Evaluate(currentLevel); } }
        public float spellPowerAOEPercentageScaling { get { return SpellPowerAOEPercentageScaling.Evaluate(currentLevel); } }
        public float manaCost { get { return ManaCost.Evaluate(currentLevel); } }
        public float nextManaCost { get { return ManaCost.Evaluate(currentLevel + 1); } }
        public float cooldown { get { return Cooldown.Evaluate(currentLevel); } }
        public float baseDamageMinion { get { return BaseDamageMinion.Evaluate(currentLevel); } }
        public float spellPowerMinionPercentageScaling { get { return SpellPowerMinionPercentageScaling.Evaluate(currentLevel); } }

        /// <summary>
        /// Raised after every projectile spawn, with true for the local caster and false for a
        /// network replay.
        /// </summary>
        public event System.Action<bool> OnCast;
        /// <summary>
        /// Creates both timers and links the cast timer's end to OnCastEnd; Update depends on this
        /// having run.
        /// </summary>
        private void Awake()
        {
            castTimer = new PXTimer();
            talentTimer = new PXTimer();
            castTimer.OnTimerEnd += OnCastEnd;
        }

        public override void Init(NoyahID noyahID)
        {
            base.Init(noyahID);
            Instance = this;
        }

        /// <summary>
        /// Ticks the cast timer and the cooldown before reading input, and does nothing until the
        /// talent is initialised and unlocked.
        /// </summary>
        public override void Update()
        {
            base.Update();

            if (!init || !isUnlocked)
                return;

            castTimer.Evaluate();
            talentTimer.Evaluate();
            Evaluate();
        }

        /// <summary>
        /// The press is ignored while the character is already casting or paralyzed, and the cast
        /// proceeds only with enough mana and no running cooldown. Mana is removed and the cooldown
        /// started before Cast runs.
        /// </summary>
        public void Evaluate()
        {
            if (ButtonHolder.player.GetButtonDown(actionName) && !Character.Instance.casting)
            {
                if (Swift.Instance.Paralyzed) return;
                if (Mana.Instance.Current >= manaCost && !talentTimer.Waiting)
                {
                    Mana.Instance.Remove(manaCost);
                    // Reduction is per mille: a cooldown of 20 with a reduction of 250 gives 20 -
                    // 5 = 15.
                    talentTimer.StartTimer(cooldown - (cooldown * Stats.Instance.cooldownReduction.Current / 1000f), false);
                    Cast();

                    // Each successful cast also bumps two other talents through their static
                    // instances, which therefore must exist.
                    AquaticObsession.Instance.Increase();
                    WellSpring.Instance.Increase();
                    
                }

            }
        }

        /// <summary>
        /// Guarded by init so only an initialised instance plays the local cast.
        /// </summary>
        public void Cast()
        {
            if (!init) return;
            animator = Character.Instance._animator;
            StartCast();
        }

        /// <summary>
        /// Makes the character immune, enters the cast state, freezes the Speed parameter and
        /// raises Skill3. The cast timer is cleared before restarting so a leftover run cannot end
        /// the new cast early.
        /// </summary>
        public void StartCast()
        {
            Immunity.Instance.BecomeImmune();
            Character.Instance.StartCast();
            animator.SetFloat("Speed", 0);
            animator.SetBool("Skill3", true);
            CastFX?.PlayFeedbacks(init);
            castTimer.ClearTimer();
            castTimer.StartTimer(castingTime);
        }

        

        /// <summary>
        /// Fires the caster's projectile in the current facing direction, forwards that direction
        /// to the network replay and schedules ExitCast by name half a second later.
        /// </summary>
        private void OnCastEnd()
        {
            animator.SetBool("Skill3", false);
            SpawnBullet(true, Character.Instance.IsFacingRight);
            TalentManager.Instance.ShowTalentFXOnNetwork(this.name, Maximized, Character.Instance.IsFacingRight);
            Invoke("ExitCast", 0.5f);
        }

        /// <summary>
        /// Leaves the cast state and hands a 0.5 value to EndImmunity, releasing what StartCast
        /// set.
        /// </summary>
        private void ExitCast()
        {
            Character.Instance.EndCast();
            Immunity.Instance.EndImmunity(0.5f);
        }
        

        /// <summary>
        /// Spawns a pooled projectile at castPoint, launches it with direction +1 or -1 and writes
        /// damage and scaling to its hitbox.
        /// </summary>
        private void SpawnBullet(bool isCaster, bool isFacingRight)
        {
            GameObject clone = LeanPool.Spawn(bullet, null);
            clone.transform.position = castPoint.position;

            Bullet cloneBullet = clone.GetComponent<Bullet>();
            cloneBullet.Launch(isFacingRight ? 1 : -1, isCaster);
            Hitbox cloneHitbox = clone.GetComponent<Hitbox>();
            cloneHitbox.damage.damage = baseDamage;
            cloneHitbox.damage.statusPercentage = spellPowerPercentageScaling;
            // Unsubscribing first keeps a reused pooled projectile from carrying OnHit twice.
            // Replays (isCaster false) get no handler, so only the caster's hit triggers the
            // follow-ups.
            cloneHitbox.OnHitTarget -= OnHit;
            if (isCaster)
            {
                cloneHitbox.OnHitTarget += OnHit;
            }

            OnCast?.Invoke(isCaster);
        }

        
        
        /// <summary>
        /// Sends the target position to the talent manager for the area blast. When maximized and
        /// initialised, it also sends the caster's level and current magic attack so the summons
        /// scale from the caster's stats.
        /// </summary>
        private void OnHit(GameObject target)
        {
            TalentManager.Instance.CmdSpawnAOE(target.transform.position);

            if (Maximized && init)
                TalentManager.Instance.CmdSpawnMiniSummons(Level.Instance.current, Stats.Instance.magicAttack.Current);

        }

        /// <summary>
        /// Places a pooled area at the given position with the area scaling. Only an initialised
        /// instance calls aOE.Init, but Cast runs for every copy.
        /// </summary>
        public void SpawnAOE(Vector3 position)
        {
            GameObject clone = LeanPool.Spawn(aoeArea, null);
            clone.transform.position = position;
            Hitbox cloneHitbox = clone.GetComponent<Hitbox>();
            cloneHitbox.damage.damage = baseDamage;
            cloneHitbox.damage.statusPercentage = spellPowerAOEPercentageScaling;
            AOE aOE = clone.GetComponent<AOE>();
            if (init)
                aOE.Init();
            aOE.Cast();
        }

        /// <summary>
        /// Spawns two "waterBomber" instances at the two summon points. Damage comes from the
        /// passed spell power, not local stats, so every machine computes the same value from the
        /// caller's numbers.
        /// </summary>
        public void SpawnMiniSummons(int level, float currentSpellPower)
        {
            GameObject b = GodSpawner.Instance.Spawn("waterBomber", 1, level);
            b.transform.position = summon1Position.position;
            AIFlyBomber bomber = b.GetComponent<AIFlyBomber>();
            bomber.duration = summonDuration;
            bomber.hurtDamager.damage = baseDamageMinion + (spellPowerMinionPercentageScaling / 100 * currentSpellPower);
            b.GetComponent<EnemyStats>().CmdSetLevel(level);

            GameObject c = GodSpawner.Instance.Spawn("waterBomber", 1, level);
            c.transform.position = summon2Position.position;
            AIFlyBomber cBomber = c.GetComponent<AIFlyBomber>();
            cBomber.duration = summonDuration;
            cBomber.hurtDamager.damage = baseDamageMinion + (spellPowerMinionPercentageScaling / 100 * currentSpellPower);
            c.GetComponent<EnemyStats>().CmdSetLevel(level);
        }


        /// <summary>
        /// RemainTime is measured against the unreduced cooldown, so 9 remaining of 20 gives 0.45.
        /// </summary>
        public override float GetCooldown()
        {
            return RemainTime / cooldown;
        }

        public void Proc()
        {

        }

        /// <summary>
        /// Replays the shot only on an instance that is not initialised, as a non-caster projectile
        /// with no hit handler.
        /// </summary>
        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);

            if (init)
                return;

            this.SpawnBullet(false, facingRight);
        }
      
        /// <summary>
        /// Builds the tooltip from the parameter lines of each curve, then the maximized text under
        /// a "Level 15" heading.
        /// </summary>
        public override string ToString()
        {
            return string.Empty + ParameterToString("damage", "Damage", BaseDamage, ParamType.Normal) + 
            ParameterToString("spell-power", "Spell Power", SpellPowerPercentageScaling, ParamType.Percentage) +
            ParameterToString("spell-power", "Spell Power", SpellPowerAOEPercentageScaling, ParamType.Percentage, "AOE") +
            ParameterToString("mana-cost", "Mana Cost", ManaCost, ParamType.Normal, "", "", true) +
            ParameterToString("cooldown", "Cooldown", Cooldown, ParamType.Time) + "\n\n\n" +
            "Level 15\n" + MaximizedDescription();
        }

        /// <summary>
        /// Fills the localized template's placeholders with coloured values formatted "0.#", so
        /// 137.46 prints as 137.5.
        /// </summary>
        public override string NormalDescription()
        {
            return InternationalizationManager.GetString(name, 1, "Shoots a water orb forward for {{BaseDamage}} + ({{SpellPower1}}) damage. When dealing damage the orb explodes and deals {{BaseDamage}} + ({{SpellPower2}}) area damage.")
            .Replace("{{BaseDamage}}", "<color=#E6811F>" + baseDamage.ToString("0.#") + "</color>")
            .Replace("{{SpellPower1}}", "<color=#8649E9>" + spellPowerPercentageScaling.ToString("0.#") + "% " + InternationalizationManager.GetString("spell-power", 0, "") + "</color>")
            .Replace("{{SpellPower2}}", "<color=#8649E9>" + spellPowerAOEPercentageScaling.ToString("0.#") + "% " + InternationalizationManager.GetString("spell-power", 0, "") + "</color>");
        }
        /// <summary>
        /// The wrapping colour depends on level: 14 gets one colour, above 14 another, below 14 the
        /// default.
        /// </summary>
        public override string MaximizedDescription()
        {
            string color = "#A25646";
            if (currentLevel > 14)
                color = "#DCCAB8";
            else if (currentLevel == 14)
                color = "#00B532";

            return ("<color=" + color + ">" + InternationalizationManager.GetString(name + "-max", 1, "Hydro Blast summons 2 small elemental creatures that seek out nearby enemies, dealing {{BaseDamage}} + ({{SpellPower}}) area damage.") + "</color>")
            .Replace("{{BaseDamage}}", "<color=#E6811F>" + baseDamageMinion.ToString("0.#") + "</color>")
            .Replace("{{SpellPower}}", "<color=#8649E9>" + spellPowerMinionPercentageScaling.ToString("0.#") + "% " + InternationalizationManager.GetString("spell-power", 0, "") + "</color>");
        }

        
    }
}
