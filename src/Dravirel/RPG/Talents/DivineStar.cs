/*
 * Runs a press-to-cast projectile spell. On a single button press when not already casting,
 * Evaluate checks paralysis, mana and cooldown, pays the mana, starts the reduced cooldown and
 * calls Cast. Cast caches the animator, StartCast grants immunity and starts the animation and
 * cast timer, and a separate launch timer calls LaunchBullet, which spawns the caster's star at
 * castPoint and mirrors it to the network. When the cast timer ends, the animation flag is cleared
 * and ExitCast runs after lockTime to release the character and immunity, and only caster-side
 * stars receive damage and heal values through DivineStarProjectile.Init.
 */
using DG.Tweening;
using Lean.Pool;
using TordeVel.Internationalization;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Dravirel.GameInput;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using Rewired;
using UnityEngine;
using UnityEngine.Pool;

namespace Dravirel.RPG.Talents
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class DivineStar : Talent, ISkill
    {
        public static DivineStar Instance;
        
        /// <summary>
        /// The default keys span levels 1 to 5, while spellPowerCurve spans 0 to 15; inspector
        /// values replace all of them.
        /// </summary>
        public AnimationCurve cooldownCurve = new AnimationCurve(new Keyframe(1, 10), new Keyframe(5, 10));
        public AnimationCurve manaCostCurve = new AnimationCurve(new Keyframe(1, 100), new Keyframe(5, 200));
        public AnimationCurve spellPowerCurve = new AnimationCurve(new Keyframe(0, 400), new Keyframe(15, 600));
        /// <summary>
        /// Passed to the projectile as the heal hitbox's scaling percentage.
        /// </summary>
        public float healScalling = 50;
        public float shellTime = 7;
        /// <summary>
        /// Percent of maximum health granted as a shield per qualifying hit when maximized;
        /// DivineStarProjectile reads it.
        /// </summary>
        public float shellPercentage = 2;
        public string inputAction;
        public GameObject bullet;
        public GameObject replicaBullet;
        /// <summary>
        /// Animator bool raised during the cast and cleared when the cast timer ends.
        /// </summary>
        public string animation = "Skill5";
        [Header("Timers")]
        public float startCastTime = 0.25f;
        [Header("Skill")]
        public float launchBulletDelay = 0f;
        /// <summary>
        /// Delay after the animation ends before control and immunity are released.
        /// </summary>
        public float lockTime = 0.1f;
        [Header("FX")]
        public MMFeedbacks CastFX;
        
        private Animator _animator;
        private PXTimer _castTimer;
        private Player _player;
        public Transform castPoint;
        private PXTimer _cooldown;
        private PXTimer _launchTimer;
        [Header("Curves")]
        public AnimationCurve damageCurve;
        public AnimationCurve healCurve;
        private IDamageCalculator _infernoCalculator;
        
        public Sprite Icon => icon;
        public int RemainTime => _cooldown.RemainTime;
        public float NormalizedCooldown => _cooldown.NormalizedTime;
        public string InputAction => inputAction;
        public float cooldown => cooldownCurve.Evaluate(currentLevel);
        public float manaCost => manaCostCurve.Evaluate(currentLevel);
        /// <summary>
        /// Cost at the next level, used for level-up previews.
        /// </summary>
        public float nextManaCost => manaCostCurve.Evaluate(currentLevel + 1f);
        public float spellPowerPercentage => spellPowerCurve.Evaluate(currentLevel);

        private void Awake()
        {
            _castTimer = new PXTimer();
            _castTimer.OnTimerEnd += OnCastEnd;
            // Rewired player 0; input itself is polled through ButtonHolder.player in Evaluate.
            _player = ReInput.players.GetPlayer(0);

            _cooldown = new PXTimer();
            _launchTimer = new PXTimer();
            _launchTimer.OnTimerEnd += LaunchBullet;
        }

        /// <summary>
        /// Divides the remaining whole seconds by the curve cooldown; for example, 3 left of 10
        /// gives 0.3.
        /// </summary>
        public override float GetCooldown()
        {
            return (float) RemainTime / cooldown;
        }

        public override void Init(NoyahID noyahID)
        {
            base.Init(noyahID);
            Instance = this;
        }

        void LaunchBullet()
        {
            // Facing is read at launch rather than at the press, so turning during
            // launchBulletDelay changes the direction.
            bool faceRight = Character.Instance.IsFacingRight;
            SpawnBullet(true, faceRight);
            TalentManager.Instance.ShowTalentFXOnNetwork(name, Maximized, faceRight);
        }

        public override void Update()
        {
            base.Update();
            if (!init)
                return;

            if (!isUnlocked)
                return;
            
            // All three timers advance before Evaluate, so timers started by a press are first
            // checked on a later frame.
            _castTimer.Evaluate();
            _cooldown.Evaluate();
            _launchTimer.Evaluate();


            Evaluate();
        }

        public void Cast()
        {
            if (!init)
                return;

            _animator = Character.Instance._animator;
            
            StartCast();
            
            // Cleared before restarting so each cast begins a fresh launch countdown.
            _launchTimer.ClearTimer();
            _launchTimer.StartTimer(launchBulletDelay);
        }

        private void StartCast()
        {
            // Immunity starts with the cast and ends in ExitCast, with a 0.3s tail once lockTime
            // has passed.
            Immunity.Instance.BecomeImmune();
            
            Character.Instance.StartCast();
            _animator.SetFloat("Speed", 0);
            _animator.SetBool(animation, true);

            _castTimer.ClearTimer();
            _castTimer.StartTimer(startCastTime);

            CastFX?.PlayFeedbacks(init);
        }

        /// <summary>
        /// Spawns a split star from the replicaBullet prefab at the given position instead of
        /// castPoint; otherwise it matches SpawnBullet.
        /// </summary>
        public void SpawnDivineStarBullet(bool isCaster, bool right, Vector3 position)
        {
            var spawnBullet = LeanPool.Spawn(replicaBullet);
            spawnBullet.transform.position = position;
            Bullet bullet = spawnBullet.GetComponent<Bullet>();
            bullet.Launch((right) ? 1 : -1, isCaster);
            // Only caster-side stars get damage and heal values; replays skip Init.
            if (isCaster)
            {
                DivineStarProjectile proj = spawnBullet.GetComponent<DivineStarProjectile>();

                if (proj != null)
                {
                    // Damage and heal are read from their curves at the current level on each
                    // spawn, so a level change applies to the next star.
                    proj.Init(damageCurve.Evaluate(currentLevel), healCurve.Evaluate(currentLevel), spellPowerPercentage, healScalling );
                }
            }
        }

        private void SpawnBullet(bool isCaster, bool right)
        {
            var spawnBullet = LeanPool.Spawn(bullet);
            spawnBullet.transform.position = castPoint.position;
            Bullet spawnedBullet = spawnBullet.GetComponent<Bullet>();
            spawnedBullet.Launch((right) ? 1 : -1, isCaster);
            if (isCaster)
            {
                DivineStarProjectile proj = spawnBullet.GetComponent<DivineStarProjectile>();

                if (proj != null)
                {
                    proj.Init(damageCurve.Evaluate(currentLevel), healCurve.Evaluate(currentLevel), spellPowerPercentage, healScalling );
                }
            }
        }

        private void OnCastEnd()
        {
            _animator.SetBool(animation, false);
            // Invoke finds ExitCast by name, so the method must keep that name for the cast to
            // end.
            Invoke("ExitCast", lockTime);
        }

        void ExitCast()
        {
            Character.Instance.EndCast();
            Immunity.Instance.EndImmunity(.3f);
        }
        
        public void Evaluate()
        {
            // GetButtonDown is true only on the press frame, and a press while already casting is
            // ignored.
            if (ButtonHolder.player.GetButtonDown(inputAction) && !Character.Instance.casting)
            {
                if (Swift.Instance.Paralyzed)
                    return;

                // Mana is taken and the cooldown started at the press, before any animation.
                // Reduction is per thousand, so cooldown 10 with reduction 200 gives 10 - 10 * 200
                // / 1000 = 8 seconds.
                if (Mana.Instance.Current >= manaCost && !_cooldown.Waiting)
                {
                    Mana.Instance.Remove(manaCost);
                    _cooldown.StartTimer(cooldown - (cooldown * Stats.Instance.cooldownReduction.Current / 1000));
                    
                    Cast();
                }
            }
        }



        public void Proc()
        {
        }

        /// <summary>
        /// Copies without init replay the throw as a star with no damage values.
        /// </summary>
        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);
            if (init)
                return;

            SpawnBullet(false, facingRight);
        }

        /// <summary>
        /// Builds the tooltip from one row per curve, with heal and spell power shown as
        /// percentages and mana cost flagged with hasAfter, then the level-15 text.
        /// </summary>
        public override string ToString()
        {
            return "" +
                   ParameterToString("damage", "Damage", damageCurve) +
                   ParameterToString("heal", "Heal", healCurve, ParamType.Percentage) +
                   ParameterToString("spell-power", "Spell Power", spellPowerCurve, ParamType.Percentage) +
                   ParameterToString("mana-cost", "Mana Cost", manaCostCurve, hasAfter:true) +
                   ParameterToString("cooldown", "Cooldown", cooldownCurve, ParamType.Time) +
                   "\n\n\n" +
                   "Level 15\n" +
                   MaximizedDescription()
                ;
        }

        public override string NormalDescription()
        {
            // {{SpellPower2}} is filled only if the localized text contains it, and the default
            // text does not.
            return InternationalizationManager.GetString(name, 1, "Throws a star that deals {{BaseDamage}} + ({{SpellPower}}) damage and splits on first impact. In the split, two stars are created, they heal {{Heal}} all allies along the way and do double damage to enemies.")
                        .Replace("{{BaseDamage}}", $"<color=#E6811F>{damageCurve.Evaluate(currentLevel):0.#}</color>")
                        .Replace("{{Heal}}", $"<color=#E6811F>{healCurve.Evaluate(currentLevel):0.#}</color>")
                        .Replace("{{SpellPower}}", $"<color=#8649E9>{spellPowerPercentage:0.#}% {InternationalizationManager.GetString("spell-power", text:"")}</color>")
                        .Replace("{{SpellPower2}}", $"<color=#8649E9>{healScalling:0.#}% {InternationalizationManager.GetString("spell-power", text:"")}</color>")
                ;
        }

        public override string MaximizedDescription()
        {
            // Uses three color tiers: below level 14, exactly 14, and above 14.
            string color = "#A25646";

            if (currentLevel > 14)
                color = "#DCCAB8";
            else if (currentLevel == 14)
                color = "#00B532";
            
            // The shield percentage is shown with a percent sign.
            return ($"<color={color}>" + InternationalizationManager.GetString(name + "-max", 1, "Max\tFor each target hit after splitting impact, Rhys gains a shield equal to {{Percentage}} of his maximum health per target hit.") + $"</color>")
                .Replace("{{Percentage}}", $"<color=#E6811F>{shellPercentage:0.#}%</color>")
                ;
        }
    }
}
