/*
 * Tracks a player's hit points and a temporary shield ("shell") for the owning client, and mirrors
 * them to every other client. Max HP comes from a level-based growth curve plus stacked modifiers.
 * Damage and healing are applied locally by the owning client. A 0.1 s sync tick then sends
 * Current, Normalized, shell and Max through a Command to a ClientRpc, which stores them in the n*
 * fields that non-owners read. A separate 0.25 s interval broadcasts the same figures as a local
 * "HealthData" message. Start must run on the owner before Update or LateUpdate, because both
 * evaluate the timers that Start creates.
 */
using Cinemachine;
using Mirror;
using com.ootii.Messages;
using Dravirel.Events;
using Dravirel.Economy;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Dravirel.RPG
{
	public class Health : NetworkBehaviour, IHealth
	{

		public static Health Instance;
		private NoyahID _noyah;
		private PXInterval hpBroadcastInterval;

		/// <summary>
		/// Max as it was last computed; Max uses it to rescale _current whenever the maximum
		/// changes.
		/// </summary>
		float _lastMax;
		private PXTimer _shellTimer;
		private float _current;
		public float shell;
		public event IHealthEventHandler OnAddHP, OnRemoveHP, OnHPChange, OnDeath;
		public event IHealthSimpleEventHandler OnDamage;
		public event HealthEventHandler OnTakeDamage, OnTakeHeal; 

		public float Base
		{
			get
			{
				// Base HP is the growth curve sampled at the current level and rounded; with the
				// default curve, level 1 gives 240.
				return UnityEngine.Mathf.RoundToInt(growthCurve.Evaluate(Level.Instance.current));
			}
		}
		
		public float Max
		{
			get
			{
				// Each modifier group works on the running total in a fixed order: BasePercentage,
				// then Flat, then FlatPercentage, then Percentage. So percentages compound, e.g.
				// Base 1000, +10% BasePercentage gives 1100, +50 Flat gives 1150, and -20%
				// Percentage gives 920.
				float final = Base;
				foreach (AttributeModifier mod in modifiers)
				{
					if(mod.type == AttributeType.BasePercentage)
					{
						float porcent = 0;
						porcent = UnityEngine.Mathf.Abs(mod.value / 100.0F * final);
						if (mod.value >= 0)
						{
							final += porcent;
						}
						else
						{
							final -= porcent;
						}
					}
				}
				foreach (AttributeModifier mod in modifiers)
				{
					if (mod.type == AttributeType.Flat)
					{
						final += mod.value;
					}
				}
				foreach (AttributeModifier mod in modifiers)
				{
					if (mod.type == AttributeType.FlatPercentage)
					{
						float porcent = 0;
						porcent = UnityEngine.Mathf.Abs(mod.value / 100.0F * final);
						if (mod.value >= 0)
						{
							final += porcent;
						}
						else
						{
							final -= porcent;
						}
					}
				}
				foreach (AttributeModifier mod in modifiers)
				{
					if (mod.type == AttributeType.Percentage)
					{
						float porcent = 0;
						porcent = UnityEngine.Mathf.Abs(mod.value / 100.0F * final);
						if (mod.value >= 0)
						{
							final += porcent;
						}
						else
						{
							final -= porcent;
						}
					}
				}
				// Reading Max rescales _current by the ratio of the new clamped max to the last
				// one, so the HP percentage is kept. For example, with last max 1000, current 500
				// and new max 1200, _current becomes 600.
				float clampedMax = UnityEngine.Mathf.Clamp(final, 0.0f, 99999.0F);
				if (_lastMax != 0)
				{
					float normalized = clampedMax / _lastMax;
					_lastMax = clampedMax;
					_current *= normalized;
				}


				return UnityEngine.Mathf.RoundToInt(clampedMax);
			}
		}

		public float Flat
		{
			get
			{
				// Unlike Max, each BasePercentage here is taken from Base and not from the running
				// total, so the percentages add up. Two +10% on 1000 give 1200 here, where Max
				// gives 1210. FlatPercentage and Percentage are left out.
				float final = Base;
				foreach (AttributeModifier mod in modifiers)
				{
					if (mod.type == AttributeType.BasePercentage)
					{
						float porcent = 0;
						porcent = UnityEngine.Mathf.Abs(mod.value / 100.0F * Base);
						if (mod.value >= 0)
						{
							final += porcent;
						}
						else
						{
							final -= porcent;
						}
					}
				}
				foreach (AttributeModifier mod in modifiers)
				{
					if (mod.type == AttributeType.Flat)
					{
						final += mod.value;
					}
				}


				return UnityEngine.Mathf.Clamp(final, 0.0f,100000000);
			}
		}

		public float Normalized
		{
			get{ return 100.0F * (_current / Max); }
		}

		public float Current
		{
			get{
				// Max times Normalized over 100 comes back to _current, rounded; each call still
				// reads Max and so may rescale _current.
				return UnityEngine.Mathf.RoundToInt((Max * Normalized) / 100);
			}
		}

		public float NormalizedShell
		{
			get { return 100.0f * (shell / Max); }
		}


		private List<AttributeModifier> modifiers = new List<AttributeModifier>();

		public float delayToRespawn = 1f;

		/// <summary>
		/// The curve maps level to base HP, from 240 at level 1 to 5000 at level 50.
		/// </summary>
		public AnimationCurve growthCurve = new AnimationCurve(new Keyframe(1, 240), new Keyframe(50, 5000));

		[Header("Feedback")] 
		public MoreMountains.Feedbacks.MMFeedbacks DamageFeedback;
		
		private PXInterval syncClock;


		#region MONA
		[Header ("Network Variables")] 
		public float nCurrent;
		public float nNormalized;
		public float nShell;
		public float nMax;
		public float nNormalizedShell;
		#endregion

		public bool FeelInvencible
		{
			// The player is invulnerable whenever the range sensor detects at least one object.
			get { return invencibilitySensor.DetectedObjects.Count > 0; }
		}

		private void Start ()
		{
			_noyah = GetComponent<NoyahID> ();

			// Only the owning client becomes the static Instance and runs the timers; on other
			// copies only _noyah is set.
			if(!hasAuthority)
				return;
			
			Instance = this;
			// Setting _lastMax here turns on the rescaling inside Max from this point on.
			_current = _lastMax = Max;
			
			hpBroadcastInterval = new PXInterval(.25f);
			hpBroadcastInterval.OnInterval += BroadcastHealthData;
			hpBroadcastInterval.StartInterval();
			BroadcastHealthData();

			syncClock = new PXInterval(0.1f);
			syncClock.OnInterval += OnSyncTick;
			syncClock.StartInterval();

			_shellTimer = new PXTimer();
			_shellTimer.OnTimerEnd += RemoveAllShell;

		}




        private void Update()
		{
			if (!hasAuthority)
				return;

			syncClock.Evaluate();
			_shellTimer.Evaluate();
		}



        private void LateUpdate()
		{
			if(!hasAuthority)
				return;

            hpBroadcastInterval.Evaluate();

            // The isDead flag makes death trigger once per zero-HP event. Immunity lasts 8 s, and
            // isDead clears after delayToRespawn plus 0.5 s.
            if (_current <= 0 && !isDead)
			{
				isDead = true;
				Immunity.Instance.immune = true;
				Invoke(nameof(RemoveImmune), 8);
				Invoke(nameof(UnsetIsDead), delayToRespawn + .5f);

				MessageDispatcher.SendMessage("PlayerDeath", this.delayToRespawn);
				OnDeath?.Invoke(Normalized, _current, Max, NormalizedShell);
				deathFeedback?.PlayFeedbacks(true);

				animator.SetBool("Death", true);
			}
            
			// While dead, the controller's force is zeroed every frame to hold the character in
			// place.
			if (isDead)
			{
                MoreMountains.CorgiEngine.CorgiController.Instance.SetForce(Vector3.zero);
			} 
		}



		/// <summary>
		/// Runs 8 s after death; it applies the XP and money loss, ends immunity, and logs a failed
		/// save instead of letting it interrupt the method.
		/// </summary>
		void RemoveImmune()
		{
			Level.Instance.RemoveXPOnDeath();
			Wallet.Instance.RemoveMoneyOnDeath();
			Immunity.Instance.immune = false;

			try
			{
				MessageDispatcher.SendMessage("SaveNoyah", 0);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.Log(e);
			}
			MessageDispatcher.SendMessage("ExitFishing", 0);
		}



        [Header("Death")] 
        public Animator animator;
        public MoreMountains.Feedbacks.MMFeedbacks deathFeedback; 
        public bool isDead;
        
        void UnsetIsDead()
        {
            isDead = false;
            animator.SetBool("Death", false);

			try
			{
				MessageDispatcher.SendMessage("ExitFishing", 0);
			}
			catch (Exception e) { }
        }


		public void Restore()
		{
			_current = Max;
			return;
		}

		public void Remove(float value, DamageType type, bool isCritical = false)
		{
			// Damage is ignored while an invincibility object is in range. Splendor protection
			// then cuts it by damageReduction percent, e.g. 25 turns 100 into 75.
			if (FeelInvencible) return;

            if (PlayerDHMOT.Instance.hasSplendorProtection)
				value -= value * Talents.Splendor.damageReduction / 100f;
            
			OnTakeDamage?.Invoke(value, type, isCritical);

			if (shell > 0f)
			{
				try
				{
					MessageDispatcher.SendMessage("VoiceHitDisabler", 0);
				}
				catch (Exception e) { }
			}

			// Shell absorbs damage first and only the overflow reaches HP. For example, shell 30
			// against 50 damage leaves shell 0 and takes 20 from _current.
			float shellRemoved = RemoveShell(value);

			_current -= shellRemoved;
			_current = UnityEngine.Mathf.RoundToInt(UnityEngine.Mathf.Clamp(_current, 0f, Max));

			if (DamageFeedback != null)
			{
				DamageFeedback?.PlayFeedbacks(hasAuthority);
            }

		}

        public void Add(float value)
		{
			// Healing is scaled by spirit as a percentage, so spirit 120 turns a heal of 100 into
			// 120.
			value *= Stats.Instance.spirit.Current / 100f;
            OnTakeHeal?.Invoke(value, DamageType.None, false);
			try { NumberPerSecond.Instance.Track("heal", value); } catch (Exception e) { Debug.Log(e); }

            _current += value;
			_current = UnityEngine.Mathf.RoundToInt(UnityEngine.Mathf.Clamp(_current, 0f, Max));
		}

		public void AddModifier (AttributeModifier mod)
		{
			modifiers.Add(mod);
		}

		public void AddShell(float value, float time)
		{
			// Shell is capped at Max, and restarting the timer means the newest duration decides
			// when all shell is cleared.
			shell += value;
			shell = UnityEngine.Mathf.Clamp(shell, 0.0f, Max);
			_shellTimer.ClearTimer();
			_shellTimer.StartTimer(time, false);
		}

		public float RemoveShell(float value)
		{
			// Returns the part of value that the shell could not cover. Shell 30 hit for 10
			// returns 0 and leaves 20; hit for 50 it returns 20.
			float backup = shell - value;
			shell -= value;
			shell = UnityEngine.Mathf.Clamp(shell, 0.0f, Max);
			if(backup < 0f)
			{
				return UnityEngine.Mathf.Abs(backup);
			}
			else
			{
				return 0f;
			}
			
		}

        public void RemoveAllShell()
		{
			shell = 0;
		}

		public void RemoveModifier (string source)
		{
			// Removes every modifier whose source matches, so one call undoes all modifiers from
			// the same source.
			modifiers.RemoveAll (x => x.source.Equals (source));
		}

		public void BroadcastHealthData()
		{
			// Array order is Current, Max, rounded Normalized, Base, shell, NormalizedShell;
			// receivers depend on these positions.
			MessageDispatcher.SendMessage(this.gameObject, "HealthData", new float[6] { Current, Max, UnityEngine.Mathf.RoundToInt(Normalized), Base, shell, NormalizedShell}, 0);
		}

		public override string ToString ()
		{
			return string.Format (
				" Name: {0}\n " +
				"Base: {1}\n " +
				"Current: {2}\n " +
				"================== \n",
				this.name,
				Base,
				Current
			);
		}


		public void AddHP(float value)
		{
			// Goes through the ClientRpc, so the heal is applied only where this object has
			// authority.
			RpcAddHp(value);
        }
        

		public void RemoveHP(float value, DamageType type, bool isCritical)
		{
			if (!hasAuthority) return;

			if (Stats.Instance.protectedByHeavenShield) return;

			if (FeelInvencible) return;

			// The original amount is kept so the "TriggerDesilusion" message carries the full hit
			// even when Desilusion zeroes the damage.
			float backup = value;
			if (Talents.Desilusion.Instance != null && Talents.Desilusion.Instance.ShouldTriggerDesilusion(backup))
			{
				value = 0;
            }

			MessageDispatcher.SendMessage(this.gameObject, "TriggerDesilusion", backup, 0);

			// The owner applies damage locally first; the Command then only relays feedback and
			// OnDamage to the other clients.
			Remove(value, type, isCritical);
			CmdRemoveHp(value, type, isCritical);
        }

		[ClientRpc]
		public void RpcDamage(float value, DamageType type, bool isCritical = false)
		{
			if (!hasAuthority) return;

			// Physic damage is reduced by physical armor and every other type by magic armor
			// before RemoveHP runs its own checks.
			float reduction = ArmorManager.Instance.ReduceDamage(value,
				               type == DamageType.Physic ? Stats.Instance.armor.Current : Stats.Instance.magicArmor.Current,
				               80f, 80f);
			RemoveHP(reduction, type, isCritical);
        }

		[ClientRpc]
		public void RpcAddHp(float value)
		{
			if (!hasAuthority)
				return;
			Add(value);
		}

		[Command]
        public void CmdRemoveHp(float value, DamageType type, bool isCritical)
        {
            RpcRemoveHp(value, type, isCritical);
        }

		[ClientRpc]
		public void RpcRemoveHp(float value, DamageType type, bool isCritical)
		{
			// Non-owners play the damage feedback here, because the owner already played it in
			// Remove.
			if (!hasAuthority && DamageFeedback != null)
			{
				DamageFeedback?.PlayFeedbacks(hasAuthority);
			}
			OnDamage?.Invoke();
		}

        /// <summary>
        /// Any client may request a heal or shell on this object; the Rpc then applies it on the
        /// owner.
        /// </summary>
        [Command(requiresAuthority = false)]
        public void CmdAddHp(float value)
        {
           RpcAddHp(value);
        }

		[Command(requiresAuthority = false)]
		public void CmdAddShell(float value, float duration)
		{
			RpcAddShell(value, duration);
		}

		[ClientRpc]
		public void RpcAddShell(float value, float duration)
		{
			if (!hasAuthority)
				return; 
			AddShell(value, duration);
        }

		[ClientRpc]
		public void RpcRemoveShell()
		{
			if (!hasAuthority)
				return;
			RemoveAllShell();
		}

        public void AddSH(float value)
		{
			RpcAddShell(value, StatusConfigs.Instance.shellGenericTime);
		}

		public void RemoveAllSH()
		{
			RpcRemoveShell();
        }

		public float GetShell()
		{
			return shell;
		}

		



        #region MONA
        public SensorToolkit.RangeSensor2D invencibilitySensor;

        private void OnSyncTick()
		{
			// Runs every 0.1 s on the owner and pushes its values through the server to all
			// clients.
			CmdSyncValues(Current, Normalized, shell, Max, NormalizedShell);
		}

        [Command]
        public void CmdSyncValues (float current, float normalized, float shell, float max, float normalizedShell)
        {
	        RpcSyncValues (current, normalized, shell, max, normalizedShell);
        }

        [ClientRpc]
        public void RpcSyncValues (float current, float normalized, float shell, float max, float normalizedShell)
        {
            // OnHPChange fires only when current, max or shell differ from the stored values;
            // normalized changes alone do not fire it.
            bool changed = nCurrent != current || nMax != max || nShell != shell;
            nCurrent = current;
            nNormalized = normalized;
            nShell = shell;
            nMax = max;
            nNormalizedShell = normalizedShell;

            if(changed) OnHPChange?.Invoke(nNormalized, nCurrent, nMax, nNormalizedShell);
        }
        #endregion

    }
}
