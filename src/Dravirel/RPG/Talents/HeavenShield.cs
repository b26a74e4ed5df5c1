/*
 * Implements a grounded shield talent. A button press spends mana, starts a reduced cooldown, then
 * immediately starts the cast, spawns a pooled shield area at the talent's position and asks the
 * network to mirror it. The area is set up through its HeavenShieldArea for duration seconds, and
 * its hitbox carries heal and spellPowerPercentage as its damage values. Only a maximized caster
 * initializes the area's AOE. The cast timer runs for startCastTime, and endCastTime later the
 * animation, casting state and immunity are released.
 */
using TordeVel.Internationalization;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Dravirel.GameInput;
using Dravirel.Helpers;
using Lean.Pool;
using TMPro;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class HeavenShield : Talent, ISkill
    {
        public string inputAction;
        public GameObject area;

        [Header("FX")] 
        public MMFeedbacks CastFX;

        public Transform spawnPoint;

        private Animator _animator;
        
        /// <summary>
        /// duration is passed to HeavenShieldArea.Init for each spawned area; animation names the
        /// animator bool held during the cast.
        /// </summary>
        [Header("Skill")] 
        public int duration = 10;
        public string animation = "Skill7";
        /// <summary>
        /// The cast lasts startCastTime plus endCastTime, so with the defaults the character is
        /// released 1 s after Cast.
        /// </summary>
        public float startCastTime = 0.5f;
        public float endCastTime = 0.5f;
        
        private PXTimer _castTimer;
        public int RemainTime => _cooldown.RemainTime;
        public float NormalizedCooldown => _cooldown.NormalizedTime;
        [Header("Curves")]
        public AnimationCurve manaConsumed;
        public AnimationCurve cooldownCurve;
        
        /// <summary>
        /// Flat values, not curves: written into the area hitbox's damage and status percentage
        /// fields and shown in the maximized description.
        /// </summary>
        public float heal;
        public float spellPowerPercentage;
        
        /// <summary>
        /// Cooldown timer started in Evaluate and read by RemainTime and NormalizedCooldown.
        /// </summary>
        private PXTimer _cooldown;

        public float cooldown => cooldownCurve.Evaluate(currentLevel);
        public float manaCost
        {
            get => manaConsumed.Evaluate(currentLevel);
        }
        public float nextManaCost
        {
            get => manaConsumed.Evaluate(currentLevel + 1);
        }

        void Awake()
        {
            _castTimer = new PXTimer();
            _castTimer.OnTimerEnd += OnCastEnd;
            _cooldown = new PXTimer();
        }

        public override float GetCooldown()
        {
            // Dividing by the float cooldown keeps the result fractional instead of dropping to 0.
            return RemainTime / cooldown;
        }

        public override void Update()
        {
            base.Update();

            // Remote copies and locked talents stop here, so their timers never advance.
            if (!init)
                return;
            
            if (!isUnlocked)
                return;
            
            _castTimer.Evaluate();
            _cooldown.Evaluate();
            Evaluate();
        }
        
        public void Cast()
        {
            // Unlike the timer-driven talents, the area appears at cast start, before the cast
            // timer ends, and the network replay is requested right after it.
            if (!init)
                return;
            _animator = Character.Instance._animator;
            
            StartCast();
            SpawnArea(true);
            TalentManager.Instance.ShowTalentFXOnNetwork(name, Maximized);
        }
        
        void StartCast()
        {
            Immunity.Instance.BecomeImmune();
            Character.Instance.StartCast();

            _animator.SetFloat("Speed", 0);
            _animator.SetBool(animation, true);
            
            _castTimer.ClearTimer();
            _castTimer.StartTimer(startCastTime, false);
        }

        /// <summary>
        /// Each call takes a fresh area from the pool and places it at this talent's position.
        /// </summary>
        void SpawnArea(bool isCaster)
        {
            GameObject obj = LeanPool.Spawn(area);
            obj.transform.position = transform.position;

            AOE aoe = obj.GetComponent<AOE>();
            HeavenShieldArea heaven = obj.GetComponent<HeavenShieldArea>();
            // Init receives duration before the hitbox values are set and before aoe.Cast.
            heaven.Init(duration);

            Hitbox hitbox = obj.GetComponent<Hitbox>();
            // The heal amount goes in the hitbox's damage field, with spellPowerPercentage as its
            // scaling.
            hitbox.damage.damage = heal;
            hitbox.damage.statusPercentage = spellPowerPercentage;

            // Only a maximized caster calls aoe.Init; remote copies and non-maximized casts go
            // straight to aoe.Cast.
            if (isCaster)
            {
                if(Maximized)
                    aoe.Init();
            }
            
            aoe.Cast();
            // CastFX receives init, so the caster passes true and remote replays pass false.
            CastFX?.PlayFeedbacks(init);
        }
        
        /// <summary>
        /// Reached startCastTime after StartCast; waits endCastTime more before releasing the
        /// character.
        /// </summary>
        void OnCastEnd()
        {
            Invoke(nameof(ExitCast), endCastTime);
        }

        void ExitCast()
        {
            _animator.SetBool(animation, false);
            Character.Instance.EndCast();
            Immunity.Instance.EndImmunity(0.5f);
        }
        
        public void Evaluate()
        {
            if (GameInput.ButtonHolder.player.GetButtonDown(inputAction) && !Character.Instance.casting)
            {
                if (Swift.Instance.Paralyzed ||
                    !CorgiController.Instance.State.IsGrounded)
                    return;
                
                // For example, a 30 s cooldown with a reduction stat of 100 starts at 30 - 30 *
                // 100 / 1000 = 27 s.
                if (Mana.Instance.Current >= manaCost && !_cooldown.Waiting)
                {
                    Mana.Instance.Remove(manaCost);
                    _cooldown.StartTimer(cooldown - cooldown * Stats.Instance.cooldownReduction.Current / 1000);
                    Cast();
                }
            }
        }
        
        public void Proc() {}
        
        /// <summary>
        /// Only remote copies rebuild the area from the network call; the caster already spawned it
        /// in Cast.
        /// </summary>
        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);
            
            if (init) return;
            
            SpawnArea(false);
        }
        
        public override string ToString()
        {
            return "" + 
                ParameterToString("mana-cost","Mana Cost", manaConsumed, ParamType.Normal, "", "",true) +
                ParameterToString("cooldown","Cooldown", cooldownCurve, ParamType.Time)
                + "\n" +
                "\n" +
                "\n" +
                "Level 15\n" +
                MaximizedDescription();
        }
        
        public override string NormalDescription()
        {
            return InternationalizationManager.GetString(name, 1, "Summons the power of light to protect allies in the area for 10s. Allies inside the shield can't take damage.");
        }
        
        public override string MaximizedDescription()
        {
            string color = "#A25646";
            
            if (currentLevel > 14)
                color = "#DCCAB8";
            else if (currentLevel == 14)
                color = "#00B532";

            // heal and spellPowerPercentage fill the placeholders with at most one decimal.
            return ("<color="+color+">" + InternationalizationManager.GetString(name + "-max", 1, "Heals {{Heal}} + ({{SpellPower}}) health in a area when summoning the shield.") + "</color>")
                .Replace("{{Heal}}", "<color=#C3A186>" + heal.ToString("0.#") + "</color>")
                .Replace("{{SpellPower}}", "<color=#8649E9>" + spellPowerPercentage.ToString("0.#") + "% " + InternationalizationManager.GetString("spell-power", 0, "") + "</color>");
        }
    }
}
