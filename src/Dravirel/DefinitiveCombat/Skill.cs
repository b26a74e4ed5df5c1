/*
 * Handles one castable skill on a networked unit. Each frame, the owning client reads the shortcut
 * button. If the cast checks pass, it spends mana, stuns the unit and calls Cast. Cast raises
 * OnCastStart, starts the cooldown and animation, and schedules LaunchSkill after castTime.
 * LaunchSkill lifts the stun and immunity, raises OnCastEnd, and spawns the projectile, the area
 * or both, unless instaSkill already spawned them when Cast began. Both events also reach the
 * other clients through a Command and ClientRpc pair, which pass false instead of true.
 */
using TordeVel;
using Mirror;
using Rewired;
using UnityEngine;
using Dravirel.Singletons;

namespace Dravirel.DefinitiveCombat
{
    public class Skill : NetworkBehaviour
    {
        public Sprite icon;

        public string shortcut;

        public float castTime;
        public bool casting = false;

        public float manaConsume = 0;

        /// <summary>
        /// Reset to baseCooldown in Start and used as the base for each cast's cooldown.
        /// </summary>
        public float currentCooldown = 2.0f;
        public float baseCooldown = 2.0f;
        /// <summary>
        /// Refreshed from the chronometer every frame; a value below 1 allows a new cast.
        /// </summary>
        public float cooldownCountDown;
        public bool callable;

        [SerializeField]
        private Unit _unit;
        private Player _input;
        private Chronometer _chronometer;

        public bool groundCast = true;

        #region PreCasting

        public bool immuneDuringCasting = false;
        public float instanceDelay;

        public bool instaSkill;

        #endregion

        #region While Casting

        [Header("Animator Parameter")]
        public string skillParam;

        #endregion

        #region After Casting

        private Animator _animator;

        #region Projectile

        [Header("If skill is Projectile")]
        public bool isProjectile;

        public Launcher launcher;

        #endregion

        #region Area

        [Header("If skill is Area")]
        public bool isAreaSkill;

        public Dravirel.Combat.AreaInstantiator areaInstantiator;

        #endregion

        #endregion

        [Header("Events")]
        public SkillFXEvent OnCastStart;
        public SkillFXEvent OnCastEnd;

        private void Start()
        {
            currentCooldown = baseCooldown;
            _unit = GetComponent<Unit>();
            // Input always comes from Rewired player 0, the local player.
            _input = ReInput.players.GetPlayer(0);
            _animator = GetComponent<Animator>();
            _chronometer = new Chronometer(currentCooldown);
        }

        private void Update()
        {
            // Only the authority client counts down and reads input, so other clients never start
            // casts from this component.
            if (this.hasAuthority)
            {
                cooldownCountDown = _chronometer.UpdateCountdown();
                Casting();
            }
        }

        private void Casting()
        {
            // While callable is true, no input is polled and no cast starts.
            if(callable == true)
            {
                return;
            }

            if(_unit.paralized || _unit.localStun)
            {
                return;
            }

            if(groundCast)
            {
                if(!_unit.grounded || _unit.leaddering || _unit.hanging)
                {
                    return;
                }
            }

            // Every condition must hold in the same frame: radial menu closed, button pressed this
            // frame, enough mana, countdown below 1 and no cast already running. Because localStun
            // is set next, the earlier stun check also blocks repeats until LaunchSkill clears it.
            if (!AccessUtility.radialController.isActive && _input.GetButtonDown(shortcut) && _unit.currentMana >= manaConsume && cooldownCountDown < 1 && _unit.casting == false)
            {
                _unit.CmdManaChange(manaConsume);
                _unit.RequestStun();
                _unit.localStun = true;
                Cast();
            }
        }

        public void Cast()
        {
            // Instant skills spawn their payload at the start of the cast, and LaunchSkill then
            // returns before spawning again.
            if (instaSkill)
            {
                if (isProjectile)
                {
                    // Delays below 0.005 s spawn in the same call; longer ones are scheduled with
                    // Invoke by method name.
                    if (instanceDelay < 0.005f)
                    {
                        ProjectileLogic();
                    }
                    else
                    {
                        Invoke(nameof(ProjectileLogic), instanceDelay);
                    }
                }
                if (isAreaSkill)
                {
                    if (instanceDelay < 0.005f)
                    {
                        AreaLogic();
                    }
                    else
                    {
                        Invoke(nameof(AreaLogic), instanceDelay);
                    }
                }
            }

            OnCastStart?.Invoke(true);
            // The local listener already received true, and the relay gives the other clients
            // false.
            CmdOnCastStart();

            if (immuneDuringCasting)
            {
                _unit.CmdRequestImmunity();
            }

            // A higher cooldownRate shortens the cooldown. With currentCooldown 2 and cooldownRate
            // 100, the result is 2 / (1 + 1) = 1; with a rate of 0, the full cooldown applies.
            float actualCooldown = currentCooldown / ((_unit.cooldownRate/100) + 1);
            cooldownCountDown = _chronometer.StartCountdown(actualCooldown, actualCooldown);

            // Marks the unit as casting, which blocks any other skill's cast check until
            // LaunchSkill clears it.
            _unit.casting = true;

            _animator.SetBool(skillParam, true);

            // LaunchSkill runs castTime seconds later and undoes the stun, immunity, casting flag
            // and animator bool set here.
            Invoke(nameof(LaunchSkill), castTime);
        }

        /// <summary>
        /// Checks mana only. Cooldown and stun are not considered; SkillSlot uses this to grey out
        /// the slot.
        /// </summary>
        public bool CanCast()
        {
            return (_unit.currentMana >= manaConsume);
        }

        private void LaunchSkill()
        {
            // The stun and immunity are lifted before any payload spawns, so the unit can act
            // again as soon as the cast time ends.
            _unit.localStun = false;
            _unit.CmdRequestNonStun();

            OnCastEnd?.Invoke(true);
            CmdOnCastEnd();

            if (immuneDuringCasting)
            {
                _unit.CmdRequestNonImmunity();
            }

            _unit.casting = false;

            _animator.SetBool(skillParam, false);

            if (instaSkill)
            {
                return;
            }

            // A skill with both flags set spawns a projectile and an area.
            if (isProjectile)
            {
                if (instanceDelay < 0.005f)
                {
                    ProjectileLogic();
                }
                else
                {
                    Invoke(nameof(ProjectileLogic), instanceDelay);
                }
            }
            if (isAreaSkill)
            {
                if (instanceDelay < 0.005f)
                {
                    AreaLogic();
                }
                else
                {
                    Invoke(nameof(AreaLogic), instanceDelay);
                }
            }
        }

        [Command]
        public void CmdOnCastStart()
        {
            RpcOnCastStart();
        }

        [ClientRpc]
        public void RpcOnCastStart()
        {
            // Skips the authority client, which already raised the event locally with true.
            if (this.hasAuthority) return;

            OnCastStart?.Invoke(false);
        }


        [Command]
        public void CmdOnCastEnd()
        {
            RpcOnCastEnd();
        }

        [ClientRpc]
        public void RpcOnCastEnd()
        {
            if (this.hasAuthority) return;

            OnCastEnd?.Invoke(false);
        }

        private void ProjectileLogic()
        {
            // Passes the opposite of facingRight, the same convention NinnProjectile uses.
            launcher.LaunchOnNetwork(!_unit.facingRight);
        }

        private void AreaLogic()
        {
            areaInstantiator.InstantiateOnNetwork();
        }

    }
}
