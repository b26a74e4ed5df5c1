/*
 * Drives a grounded, mana-costed area skill. Update advances the cast and cooldown timers each
 * frame, then polls input. A valid press commits mana and cooldown, bumps two counters and starts
 * an immune cast. It spawns a damaging, slowing area at spawnPoint, plus a second area when
 * maximized. castTimer's end callback stops the animation and schedules release from the cast.
 * Remote copies replay the same areas through network sync without Init or hit handlers, so only
 * the caster's area slows.
 */
using UnityEngine;
using Lean.Pool;
using TordeVel.Internationalization;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Dravirel.GameInput;
using Dravirel.Helpers;

namespace Dravirel.RPG.Talents
{
    using Character = MoreMountains.CorgiEngine.Character;
	public class Tsunami : Talent, ISkill
	{
		public int RemainTime { get => talentTimer.RemainTime; }
		public float NormalizedCooldown { get => talentTimer.NormalizedTime; }

		public string actionName;
		public string animation;
		public float castingTime = 0.5f;
		/// <summary>
		/// Evaluated at currentLevel. At whole levels 1 to 5 this gives the key value, e.g. level 3
		/// gives 150 damage.
		/// </summary>
		public AnimationCurve BaseDamage = new AnimationCurve(
			new Keyframe(1f, 100f),
			new Keyframe(2f, 125f),
			new Keyframe(3f, 150f),
			new Keyframe(4f, 175f),
			new Keyframe(5f, 200f)
		);
		public AnimationCurve SpellPowerPercentageScaling = new AnimationCurve(
			new Keyframe(1f, 20f),
			new Keyframe(2f, 25f),
			new Keyframe(3f, 30f),
			new Keyframe(4f, 35f),
			new Keyframe(5f, 40f)
		);
		/// <summary>
		/// Constant 20 at every level. It sets how long both the normal and the maximized area keep
		/// their hitbox active.
		/// </summary>
		public AnimationCurve Duration = new AnimationCurve(
			new Keyframe(1f, 20f),
			new Keyframe(2f, 20f),
			new Keyframe(3f, 20f),
			new Keyframe(4f, 20f),
			new Keyframe(5f, 20f)
		);
		/// <summary>
		/// Stored as a positive number and negated in OnHitTarget, so 50 becomes a -50 move speed
		/// modifier.
		/// </summary>
		public AnimationCurve SlowPercentage = new AnimationCurve(
			new Keyframe(1f, 50f),
			new Keyframe(2f, 50f),
			new Keyframe(3f, 50f),
			new Keyframe(4f, 50f),
			new Keyframe(5f, 50f)
		);
		/// <summary>
		/// Only two keys, so levels 2 to 4 come from the curve between 100 and 200 rather than from
		/// listed steps.
		/// </summary>
		public AnimationCurve ManaCost = new AnimationCurve(
			new Keyframe(1f, 100f),
			new Keyframe(5f, 200f)
		);
		public AnimationCurve Cooldown = new AnimationCurve(
			new Keyframe(1f, 20f),
			new Keyframe(5f, 20f)
		);
		public float baseDamage { get => BaseDamage.Evaluate(currentLevel); }
		public float spellPowerPercentageScaling { get => SpellPowerPercentageScaling.Evaluate(currentLevel); }
		public float duration { get => Duration.Evaluate(currentLevel); }
		public float slowPercentage { get => SlowPercentage.Evaluate(currentLevel); }
		public float manaCost { get => ManaCost.Evaluate(currentLevel); }
		/// <summary>
		/// Reads the curve one level ahead, so at level 5 it evaluates level 6, past the last key.
		/// </summary>
		public float nextManaCost { get => ManaCost.Evaluate(currentLevel + 1); }
		public float cooldown { get => Cooldown.Evaluate(currentLevel); }

		public GameObject area;
		public Transform spawnPoint;

		[Header("Maximized")]
		public GameObject areaMax;
		[Header("Maximized")]
		public float baseHeal = 100f;
		/// <summary>
		/// Written into the maximized hitbox's statusPercentage, next to baseHeal, in SpawnMaxArea.
		/// </summary>
		public float spellPowerHealPercentageScaling = 20f;

		public MMFeedbacks CastFX;

		private PXTimer talentTimer;
		private PXTimer castTimer;
		/// <summary>
		/// Assigned in Cast before StartCast uses it. OnCastEnd can only fire after a cast has
		/// started, so it is never read unset on the casting client.
		/// </summary>
		private Animator animator;

		#region Timer

		/// <summary>
		/// The timers are created and OnCastEnd is subscribed here. Update depends on both
		/// existing, and subscribing once avoids firing OnCastEnd twice.
		/// </summary>
		private void Awake()
		{
			castTimer = new PXTimer();
			talentTimer = new PXTimer();
			castTimer.OnTimerEnd += OnCastEnd;
		}

		public override void Update()
		{
			base.Update();

			// Remote copies have init false, so only the owning client reads input and advances
			// the timers.
			if (!init || !isUnlocked)
				return;

			castTimer.Evaluate();
			talentTimer.Evaluate();

			Evaluate();
		}

		#endregion

		#region Talent

		public void Evaluate()
		{
			// GetButtonDown is true only on the frame of the press, and an ongoing cast of any
			// skill blocks a new one.
			if (ButtonHolder.player.GetButtonDown(actionName)
			&& !Character.Instance.casting)
			{
				if (Swift.Instance.Paralyzed)
					return;
				if (!CorgiController.Instance.State.IsGrounded)
					return;

				if (Mana.Instance.Current < manaCost)
					return;

				// Waiting stays true for the whole reduced cooldown started by a previous cast.
				if (talentTimer.Waiting)
					return;

				Mana.Instance.Remove(manaCost);
				// Same scaling as Transfusion: cooldownReduction is divided by 1000, so 100 cuts a
				// 20 s cooldown to 18 s.
				talentTimer.StartTimer(cooldown - (cooldown * Stats.Instance.cooldownReduction.Current / 1000), false);

				// These counters advance only after mana and cooldown are committed, so blocked
				// presses never count.
				AquaticObsession.Instance.Increase();
				WellSpring.Instance.Increase();

				Cast();
			}
		}

		/// <summary>
		/// Because Evaluate spends mana and starts the cooldown first, a false init here still
		/// leaves both consumed.
		/// </summary>
		public void Cast()
		{
			if (!init)
				return;

			animator = Character.Instance._animator;

			StartCast();
			// Unlike Transfusion the area spawns immediately with the cast, not after castingTime.
			SpawnArea(true);
			
			if (Maximized)
				SpawnMaxArea(true);

			TalentManager.Instance.ShowTalentFXOnNetwork(name, Maximized, true);
		}

		public void StartCast()
		{
			Immunity.Instance.BecomeImmune();
			Character.Instance.StartCast();

			animator.SetFloat("Speed", 0f);
			animator.SetBool(animation, true);

			// Clearing first restarts a cast timer that may still be running, so OnCastEnd fires
			// once, castingTime after this call.
			castTimer.ClearTimer();
			castTimer.StartTimer(castingTime, false);
		}

		private void OnCastEnd()
		{
			animator.SetBool(animation, false);

			// The caster is released 0.5 s after the cast animation ends, then stays immune
			// another 0.5 s.
			Invoke("ExitCast", 0.5f);
		}

		private void ExitCast()
		{
			Character.Instance.EndCast();
			Immunity.Instance.EndImmunity(0.5f);
		}

		private void SpawnArea(bool isCaster)
		{
			// Spawned without a parent and positioned once, so the area stays where it was cast
			// while the player moves.
			GameObject arGo = LeanPool.Spawn(area);
			arGo.transform.position = spawnPoint.position;

			Hitbox ar = arGo.GetComponent<Hitbox>();
				ar.damage.damage = baseDamage;
				ar.damage.statusPercentage = spellPowerPercentageScaling;
				
				if (isCaster)
				{
					// Removed before adding so a reused pooled hitbox holds the slow handler only
					// once.
					ar.OnHitTarget -= OnHitTarget;
					ar.OnHitTarget += OnHitTarget;
				}
				
			AOE aoe = arGo.GetComponent<AOE>();
				aoe.hitboxTimeActive = duration;

			// Remote copies skip Init and only play the area, matching the caster-only hit handler
			// above.
			if (isCaster)
				aoe.Init();

			aoe.Cast();

			// Feedbacks play for both caster and remote copies, since SpawnArea runs on both.
			CastFX?.PlayFeedbacks(init);
		}

		/// <summary>
		/// Expects a StatsModifier on every hit target. The slow lasts 4 s regardless of the area
		/// duration.
		/// </summary>
		private void OnHitTarget(GameObject target)
		{
			// Removing the previous slow first refreshes its 4 s duration instead of stacking a
			// second -50%.
			target.GetComponent<StatsModifier>().RemoveMoveSpeedModifier(name);
			target.GetComponent<StatsModifier>().AddMoveSpeedModifier(name, -slowPercentage, 4f, false);
		}

		/// <summary>
		/// No hit handlers are attached here, so this area's effect is whatever its hitbox does
		/// with the heal values set below.
		/// </summary>
		private void SpawnMaxArea(bool isCaster)
		{
			GameObject arMaxGo = LeanPool.Spawn(areaMax);
			arMaxGo.transform.position = spawnPoint.position;

			Hitbox arMax = arMaxGo.GetComponent<Hitbox>();
				// The maximized area reuses the damage fields as the heal amount and its spell
				// power scaling.
				arMax.damage.damage = baseHeal;
				arMax.damage.statusPercentage = spellPowerHealPercentageScaling;

			AOE aoeMax = arMaxGo.GetComponent<AOE>();
				aoeMax.hitboxTimeActive = duration;

			if (isCaster)
				aoeMax.Init();

			aoeMax.Cast();
		}

		#endregion

		#region Skill

		/// <summary>
		/// RemainTime is an int divided by a float, so 12 s left of a 20 s cooldown gives 0.6, in
		/// whole-second steps.
		/// </summary>
		public override float GetCooldown()
		{
			return RemainTime / cooldown;
		}

		public void Proc()
		{

		}

		#endregion

		#region Network

		/// <summary>
		/// isMaximized comes from the caster's ShowTalentFXOnNetwork call in Cast.
		/// </summary>
		public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
		{
			base.SyncFXOnNetwork(isMaximized, facingRight);

			// Remote copies mirror the maximized state sent by the caster, not this client's own
			// flag.
			if (init)
				return;

			SpawnArea(false);

			if (isMaximized)
				SpawnMaxArea(false);
		}

		#endregion

		#region Strings

		/// <summary>
		/// Lists each curve through ParameterToString, then appends the maximized text under a
		/// fixed level 15 heading.
		/// </summary>
		public override string ToString()
		{
			return string.Empty +
			ParameterToString("damage", "Damage", BaseDamage, ParamType.Normal) +
			ParameterToString("spell-power", "Spell Power", SpellPowerPercentageScaling, ParamType.Percentage) +
			ParameterToString("slow-percentage", "Slow Percentage", SlowPercentage, ParamType.Percentage) +
			ParameterToString("duration", "Duration", Duration, ParamType.Time) +
			ParameterToString("mana-cost", "Mana Cost", ManaCost, ParamType.Normal, "", "", true) +
			ParameterToString("cooldown", "Cooldown", Cooldown, ParamType.Time) +
			"\n\n\n" + "Level 15\n" + MaximizedDescription();
		}

		public override string NormalDescription()
		{
			// Placeholders are replaced after localisation, so translated strings must keep the
			// exact {{...}} tokens for values to appear.
			return InternationalizationManager.GetString(name, 1, "Deals {{BaseDamage}} + ({{SpellPower}}) damage per second in area, slowing enemies by {{Percentage}}.").Replace("{{BaseDamage}}", "<color=#E6811F>" + baseDamage.ToString("0.#") + "</color>").Replace("{{SpellPower}}", "<color=#8649E9>" + spellPowerPercentageScaling.ToString("0.#") + "% " + InternationalizationManager.GetString("spell-power", 0, "") + "</color>").Replace("{{Percentage}}", "<color=#C3A186>" + slowPercentage.ToString("0.#") + "%</color>");
		}

		public override string MaximizedDescription()
		{
			// Level 15 or higher is shown in the unlocked colour, level 14 in the next-level
			// colour, and lower levels in the locked one.
			string hexColor2 = "#A25646";

			if (currentLevel > 14)
				hexColor2 = "#DCCAB8";
			else if (currentLevel == 14)
				hexColor2 = "#00B532";

			return ($"<color={hexColor2}>" + InternationalizationManager.GetString(name + "-max", 1, "Heals {{Heal}} + ({{SpellPower}}) health per second from all allies in the area.") + "</color>").Replace("{{Heal}}", "<color=#C3A186>" + baseHeal.ToString("0.#") + "</color>").Replace("{{SpellPower}}", "<color=#8649E9>" + spellPowerHealPercentageScaling.ToString("0.#") + "% " + InternationalizationManager.GetString("spell-power", 0, "") + "</color>");
		}

		#endregion
	}
}
