/*
 * Runs a levelled, channelled talent. When its button is pressed while grounded, not paralysed,
 * not already casting, off cooldown and with enough mana, it spends mana, starts the cooldown and
 * begins a cast. When the cast timer ends, a pooled area spawns on the caster. The area damages
 * nearby targets, heals by a share of the damage dealt, and stuns and stacks each new target once.
 * At maximized level the stacks become a timed attack and magic attack buff. Other clients only
 * replay the visuals.
 */
using System.Collections;
using System.Collections.Generic;
using MEC;
using UnityEngine;
using Lean.Pool;
using TordeVel.Internationalization;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Dravirel.GameInput;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG.Misc;
using Dravirel.Helpers;

namespace Dravirel.RPG.Talents
{
    using Character = MoreMountains.CorgiEngine.Character;
	public class Transfusion : Talent, ISkill
	{
		public int RemainTime { get => talentTimer.RemainTime; }
		public float NormalizedCooldown { get => talentTimer.NormalizedTime; }

		public string actionName;
		public float range = 18f;
		public float castingTime = 0.5f;
		/// <summary>
		/// Keyframes built from a time and value alone have flat tangents, so levels between 1 and
		/// 5 ease between the end values; level 3 gives the midpoint, 225 damage.
		/// </summary>
		public AnimationCurve BaseDamage = new AnimationCurve(
			new Keyframe(1f, 150f),
			new Keyframe(5f, 300f)
		);
		public AnimationCurve SpellPowerPercentageScaling = new AnimationCurve(
			new Keyframe(1f, 80f),
			new Keyframe(5f, 160f)
		);
		public AnimationCurve DrainPercentage = new AnimationCurve(
			new Keyframe(1f, 100f),
			new Keyframe(5f, 100f)
		);
		public AnimationCurve AreaDuration = new AnimationCurve(
			new Keyframe(1f, 5f),
			new Keyframe(5f, 5f)
		);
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
		public float drainPercentage { get => DrainPercentage.Evaluate(currentLevel); }
		public float areaDuration { get => AreaDuration.Evaluate(currentLevel); }
		public float manaCost { get => ManaCost.Evaluate(currentLevel); }
		/// <summary>
		/// Evaluated one level ahead to give the cost after levelling up.
		/// </summary>
		public float nextManaCost { get => ManaCost.Evaluate(currentLevel + 1); }
		public float cooldown { get => Cooldown.Evaluate(currentLevel); }

		public GameObject area;

		[Header("Maximized")]
		public float stacksBuffDuration = 20f;
		public float stacksBuffPercentage = 8f;

		public MMFeedbacks CastFx;
		public FollowParticle drainParticle;
		public Transform drainPosition;

		private PXTimer talentTimer;
		private PXTimer castTimer;
		private Animator animator;
		public string animation = "Skill3";
		/// <summary>
		/// Counts the distinct targets hit by the caster's current area and is reset on each caster
		/// spawn.
		/// </summary>
		private int stacks;
		/// <summary>
		/// NoyahID ids already counted in the current area, so each target is stacked and stunned
		/// only once.
		/// </summary>
		private List<int> ids = new List<int>();

		#region Timer

		/// <summary>
		/// The cast timer's end drives OnCastEnd; this subscription is made once, here.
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

			// Timers stay frozen and input is ignored until the talent is initialised and
			// unlocked.
			if (!init || !isUnlocked)
				return;

			castTimer.Evaluate();
			talentTimer.Evaluate();

			Evaluate();
		}

		#endregion

		#region Talent

		/// <summary>
		/// The checks run first and mana is removed only after all of them pass, so a rejected
		/// press costs nothing.
		/// </summary>
		public void Evaluate()
		{
			if (ButtonHolder.player.GetButtonDown(actionName)
			&& !Character.Instance.casting)
			{
				if (Swift.Instance.Paralyzed)
					return;
				if (!CorgiController.Instance.State.IsGrounded)
					return;

				if (Mana.Instance.Current < manaCost)
					return;

				if (talentTimer.Waiting)
					return;

				Mana.Instance.Remove(manaCost);
				// cooldownReduction is read per mille: a 20 second cooldown with reduction 100
				// gives 20 - 20*100/1000 = 18 seconds.
				talentTimer.StartTimer(cooldown - (cooldown * Stats.Instance.cooldownReduction.Current / 1000), false);

				Cast();
			}
		}

		public void Cast()
		{
			if (!init)
				return;

			animator = Character.Instance._animator;

			StartCast();
		}

		/// <summary>
		/// Makes the caster immune and sets the casting flag, which also blocks new presses in
		/// Evaluate until ExitCast clears it.
		/// </summary>
		public void StartCast()
		{
			Immunity.Instance.BecomeImmune();
			Character.Instance.StartCast();

			animator.SetFloat("Speed", 0f);
			animator.SetBool(animation, true);

			// Clearing first restarts the cast timer from the full castingTime.
			castTimer.ClearTimer();
			castTimer.StartTimer(castingTime, false);

			CastFx?.PlayFeedbacks(init);

			// Lets other clients play the cast feedback through SyncSecondaryFXOnNetwork.
			TalentManager.Instance.ShowTalentSecondaryFXOnNetwork(name, Maximized, true);
		}

		private void OnCastEnd()
		{
			// ExitCast is scheduled by name for areaDuration seconds, so the pose, casting flag
			// and immunity last as long as the area does, and immunity ends 0.5 seconds after
			// that.
			Invoke("ExitCast", areaDuration);
			SpawnArea(true);
			
			TalentManager.Instance.ShowTalentFXOnNetwork(name, Maximized, true);
		}

		private void ExitCast()
		{
			animator.SetBool(animation, false);
			Character.Instance.EndCast();
			Immunity.Instance.EndImmunity(0.5f);
		}

		/// <summary>
		/// Spawns the pooled area at the talent's origin and sets its damage, radius and active
		/// time. Only the caster's copy hooks drain and stacking, calls aoe.Init and starts the
		/// maximized timer; network copies only cast.
		/// </summary>
		private void SpawnArea(bool isCaster)
		{
			GameObject arGo = LeanPool.Spawn(area, transform);
			arGo.transform.localPosition = Vector3.zero;

			Hitbox ar = arGo.GetComponent<Hitbox>();
				ar.damage.damage = baseDamage;
				ar.damage.statusPercentage = spellPowerPercentageScaling;

			ids.Clear();

			if (isCaster)
			{
				stacks = 0;

				// Pooled hitboxes return with earlier handlers still attached, so removing before
				// adding keeps exactly one subscription and stops drain and stacks from doubling.
				ar.OnHit -= Drain;
				ar.OnHit += Drain;
				ar.OnHitTarget -= AddCount;
				ar.OnHitTarget += AddCount;
			}

			arGo.GetComponent<CircleCollider2D>().radius = range;
			AOE aoe = arGo.GetComponent<AOE>();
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
		/// Heals a share of each hit's damage: 200 damage at 100% restores 200 health.
		/// </summary>
		private void Drain(Hitbox hitbox, float damage)
		{
			Health.Instance.Add(damage * drainPercentage/100);
		}

		/// <summary>
		/// On the first hit per id in this area, it adds a stack, spawns a particle flying to
		/// drainPosition and sends a one-unit stun over the network. Later hits on that id are
		/// ignored.
		/// </summary>
		private void AddCount(GameObject target)
		{
			int id = target.GetComponent<NoyahID>().id;

			if (!ids.Contains(id))
			{
				stacks++;

				FollowParticle fp = LeanPool.Spawn(drainParticle, target.transform.position, Quaternion.identity);
				fp.end = drainPosition;

				HitboxManager.Instance.CmdSendParalyze(target.GetComponent<NoyahID>().GetID(), ParalyzeType.Stun, 1);

				ids.Add(id);
			}
		}

		/// <summary>
		/// Waits the full area duration, then turns the stacks into a buff: 3 targets × 8 gives
		/// +24% attack and magic attack for stacksBuffDuration seconds. Zero stacks grants nothing.
		/// </summary>
		IEnumerator<float> AreaEnd()
		{
			yield return Timing.WaitForSeconds(areaDuration);

			if (stacks == 0)
				yield break;

			BuffInfo b = new BuffInfo(name + "-max", icon, stacksBuffDuration, OnStacksBuffEnd);
				BuffManager.Instance.AddBuff(b);

			// Both modifiers are tagged name + "-max" so OnStacksBuffEnd can remove them by that
			// key.
			Stats.Instance.attack.AddModifier(new AttributeModifier(stacksBuffPercentage * stacks, name + "-max", AttributeType.Percentage));
			Stats.Instance.magicAttack.AddModifier(new AttributeModifier(stacksBuffPercentage * stacks, name + "-max", AttributeType.Percentage));
		}

		private void OnStacksBuffEnd()
		{
			Stats.Instance.attack.RemoveModifier(name + "-max");
			Stats.Instance.magicAttack.RemoveModifier(name + "-max");
		}

		#endregion

		#region Skill

		/// <summary>
		/// Divides the remaining seconds by the unreduced cooldown: 9 of 20 gives 0.45.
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
		/// When init is true, this instance is the caster and has already spawned its own area.
		/// Only other instances spawn the visual copy.
		/// </summary>
		public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
		{
			base.SyncFXOnNetwork(isMaximized, facingRight);

			if (init)
				return;

			SpawnArea(false);
		}

		public override void SyncSecondaryFXOnNetwork(bool isMaximized, bool facingRight)
		{
			base.SyncFXOnNetwork(isMaximized, facingRight);

			if (init)
				return;

			CastFx?.PlayFeedbacks(init);
		}

		#endregion

		#region Strings

		/// <summary>
		/// Builds the tooltip from each curve, then appends the maximized description under a level
		/// 15 heading.
		/// </summary>
		public override string ToString()
		{
			return string.Empty +
			ParameterToString("damage", "Damage", BaseDamage, ParamType.Normal) +
			ParameterToString("spell-power", "Spell Power", SpellPowerPercentageScaling, ParamType.Percentage) +
			ParameterToString("drain", "Drain", DrainPercentage, ParamType.Percentage) +
			ParameterToString("duration", "Duration", AreaDuration, ParamType.Percentage) +
			ParameterToString("mana-cost", "Mana Cost", ManaCost, ParamType.Normal, "", "", true) +
			ParameterToString("cooldown", "Cooldown", Cooldown, ParamType.Time) +
			"\n\n\n" + "Level 15\n" + MaximizedDescription();
		}

		public override string NormalDescription()
		{
			// Fetches the localised text with an English fallback and replaces the placeholders
			// with coloured current-level values.
			return InternationalizationManager.GetString(name, 1, "Flies into the sky with its bloodthirsty veins, stunning and dealing {{BaseDamage}} + ({{SpellPower}}) damage per second to all nearby enemies, draining 100% of the damage dealt.").Replace("{{BaseDamage}}", "<color=#E6811F>" + baseDamage.ToString("0.#") + "</color>").Replace("{{SpellPower}}", "<color=#8649E9>" + spellPowerPercentageScaling.ToString("0.#") + "% " + InternationalizationManager.GetString("spell-power", 0, "") + "</color>");
		}

		/// <summary>
		/// Level 15 and above uses one colour, level 14 another, and lower levels keep the default.
		/// </summary>
		public override string MaximizedDescription()
		{
			string hexColor2 = "#A25646";

			if (currentLevel > 14)
				hexColor2 = "#DCCAB8";
			else if (currentLevel == 14)
				hexColor2 = "#00B532";

			return ($"<color={hexColor2}>" + InternationalizationManager.GetString(name + "-max", 1, "For each enemy drained, Vylat gains {{StatusPercentage}} physical and magical damage for {{Time}}.") + "</color>").Replace("{{StatusPercentage}}", "<color=#C3A186>" + stacksBuffPercentage.ToString("0.#") + "%</color>").Replace("{{Time}}", "<color=#C3A186>" + stacksBuffDuration.ToString("0.#") + "s</color>");
		}

		#endregion
	}
}
