/*
 * A castable talent that tweens the character forward, then upward. When maximized, it opens a
 * short window in which a second press drops the character back to its starting height and spawns
 * a damaging area. Update refreshes the hitbox damage from the level curves; once the talent is
 * unlocked it also ticks the cooldown, reads input through Evaluate and checks the collision
 * flags. The normal path is Cast, StartCast, FrontTween, RiseTween, EndRise and ExitCast; a wall
 * flag from the On*Collide callbacks ends the forward move early, and a ceiling flag ends the rise
 * early. The proc path is Proc, CastProc, StartProcTween, OnEndProc and UnlockMove, while the Sync
 * overrides replay effects only on instances where init is false.
 */
using System.Collections.Generic;
using Dravirel.GameInput;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using com.ootii.Messages;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Lean.Pool;
using Dravirel.RPG.Talents;
using TMPro;
using TordeVel.Internationalization;
using DG.Tweening;

namespace Dravirel.RPG.Talents
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class RisingSun : Talent, ISkill
    {
        /// <summary>
        /// The transform moved by all three tweens; its y at cast start is saved in yTarget.
        /// </summary>
        public Transform character;

        [Header("Skill")]
        public Transform areaCastPoint;


        public string inputAction;
        public GameObject area;


        [Header("FX")]
        
        public MMFeedbacks FallenSunCastFX;
        public MMFeedbacks CastFX;
        public MMFeedbacks CastAreaFX;

        private Animator _animator;
        private Player _player;
        /// <summary>
        /// Started in Evaluate with the reduced duration and ticked in Update only while the talent
        /// is unlocked.
        /// </summary>
        private PXTimer _cooldown;
        /// <summary>
        /// While set, CheckCollisions tests the ceiling flag each frame; _fronting does the same
        /// for the wall flags, and _procing makes Evaluate ignore input during the descent.
        /// </summary>
        private bool _rising;
        private bool _fronting;
        private bool _procing;
        private Tweener rising;
        private Tweener fronting;
        private Tweener procing;


        [Header("Tween")]
        public bool collidingRight;
        public bool collidingLeft;
        public bool collidingTop;

        public float procTweenTiming;

        /// <summary>
        /// Height at the moment of casting; the proc descent tweens back to this y.
        /// </summary>
        public float yTarget;
        /// <summary>
        /// Set by Proc and cleared by LockProc, CastProc and OnEndProc. While it is true, a press
        /// triggers CastProc instead of a normal cast.
        /// </summary>
        public bool canProc;

        public Hitbox hitbox;

        [Header("Damages")]
        public AnimationCurve baseDamageCurve;
        public AnimationCurve spellPowerPercentageCurve;

        public AnimationCurve cooldownCurve = new AnimationCurve(
            new Keyframe(1, 10),
            new Keyframe(5, 10)
        );

        /// <summary>
        /// With flat default tangents the curve eases from 100 at level 1 to 200 at level 5; level
        /// 3 is 150, and level 6 or above clamps to 200, which is what nextManaCost returns at
        /// level 5.
        /// </summary>
        public AnimationCurve manaCostCurve = new AnimationCurve(
            new Keyframe(1, 100),
            new Keyframe(5, 200)
        );

        /// <summary>
        /// Damage values for the proc area; SpawnArea writes them into the spawned hitbox in place
        /// of the level curves.
        /// </summary>
        public float maxBaseDamage;
        public float maxSpellPower;

        /// <summary>
        /// Seconds the character hangs in the air after CastProc before StartProcTween begins the
        /// descent.
        /// </summary>
        public float airborneTime = 0.6f;
        public float frontDistance = 1.0f;
        public float frontTiming = 0.2f;
        /// <summary>
        /// The rise covers 8 units in 0.8 seconds by default; the forward step covers 1 unit in 0.2
        /// seconds.
        /// </summary>
        public float riseDistance = 8.0f;
        public float riseTiming = 0.8f;



        public Sprite Icon
        {
            get
            {
                return icon;
            }
        }

        public int RemainTime
        {
            get
            {
                return _cooldown.RemainTime;
            }
        }

        public float NormalizedCooldown
        {
            get
            {
                return _cooldown.NormalizedTime;
            }
        }

        public string InputAction
        {
            get
            {
                return inputAction;
            }
        }
        public float cooldown
        {
            get
            {
                return cooldownCurve.Evaluate(currentLevel);
            }
        }
        public float manaCost
        {
            get
            {
                return manaCostCurve.Evaluate(currentLevel);
            }
        }

        public float nextManaCost
        {
            get
            {
                return manaCostCurve.Evaluate(currentLevel + 1);
            }
        }

        private void Awake()
        {
            _player = ReInput.players.GetPlayer(0);
            _cooldown = new PXTimer();
        }

        /// <summary>
        /// Divides the integer remaining time by the unreduced cooldown: 5 seconds left of a
        /// 10-second cooldown gives 0.5.
        /// </summary>
        public override float GetCooldown()
        {
            return RemainTime / cooldown;
        }

        public void OnCollideRight()
        {
            collidingRight = true;
        }
        public void OnExitCollideRight()
        {
            collidingRight = false;
        }
        public void OnCollideLeft()
        {
            collidingLeft = true;
        }

        public void OnExitCollideLeft()
        {
            collidingLeft = false;
        }

        public void OnCollideTop()
        {
            collidingTop = true;
        }
        public void OnExitCollideTop()
        {
            collidingTop = false;
        }

        public override void Update()
        {
            base.Update();
            if (!init) return;

            // Runs before the unlock check, so the hitbox damage follows the level even while the
            // talent is locked.
            hitbox.damage.damage = baseDamageCurve.Evaluate(currentLevel);
            hitbox.damage.statusPercentage = spellPowerPercentageCurve.Evaluate(currentLevel);

            if (!isUnlocked) return;
            _cooldown.Evaluate();

            Evaluate();

            CheckCollisions();
        }


        /// <summary>
        /// Only one test runs per phase: wall flags while moving forward and the ceiling flag while
        /// rising; the descent is never cut short.
        /// </summary>
        public void CheckCollisions()
        {
            if (_fronting)
            {
                CheckFrontalCollisions();
            }
            if (_rising)
            {
                if (collidingTop)
                {
                    EndTop();
                }
            }
        }

        /// <summary>
        /// Kills the forward tween and starts the rise at once, so hitting a wall skips the rest of
        /// the forward move rather than ending the cast.
        /// </summary>
        public void EndFronting()
        {
            _fronting = false;
            fronting.Kill();
            RiseTween();
        }

        public void Cast()
        {
            if (!init) return;

            // ExitCast, CastProc and OnEndProc all use _animator, so they depend on Cast having
            // stored it first.
            _animator = Character.Instance._animator;

            StartCast();

        }

        void StartCast()
        {
            // Immunity and freeze last for the whole tweened move; ExitCast or UnlockMove reverse
            // them.
            Immunity.Instance.BecomeImmune();
            Character.Instance.StartCast();
            Character.Instance.Freeze();
            _animator.SetFloat("Speed", 0);
            _animator.SetBool("Skill1", true);

            yTarget = character.position.y;

            CastFX?.PlayFeedbacks(true);
            // Tells other clients to play the cast effects, which they do in SyncFXOnNetwork.
            TalentManager.Instance.ShowTalentFXOnNetwork(name, Maximized, true);
            FrontTween();
        }

        /// <summary>
        /// Clears both phase flags and kills the rise if one exists; EndRise then closes the proc
        /// window and ends the cast as if the rise had finished.
        /// </summary>
        public void EndTop()
        {
            _fronting = false;
            _rising = false;
            if (rising != null)
                rising.Kill();
            EndRise();
        }

        /// <summary>
        /// Returns true only after a wall on the facing side has already switched the move to the
        /// rise, so FrontTween skips starting its own forward tween.
        /// </summary>
        public bool CheckFrontalCollisions()
        {
            if (Character.Instance.IsFacingRight)
            {
                if (collidingRight)
                {
                    EndFronting();
                    return true;
                }
            }
            else
            {
                if (collidingLeft)
                {
                    EndFronting();
                    return true;
                }
            }

            return false;
        }

        public void FrontTween()
        {
            if (CheckFrontalCollisions()) return;

            var facingRight = Character.Instance.IsFacingRight;
            _rising = false;
            _fronting = true;
            // The target is taken from this component's x, not the character's: with that x at 3,
            // facing left and frontDistance 1, the character tweens to x 2 over 0.2 seconds.
            fronting = character.DOMoveX(transform.position.x + ((facingRight ? 1 : -1) * frontDistance), frontTiming);
            fronting.OnComplete(RiseTween);
        }

        public void RiseTween()
        {
            _fronting = false;

            if (collidingTop)
            {
                EndTop();
                return;
            }

            _rising = true;
            // Opens the proc window 0.15 seconds into the rise; Invoke finds Proc by name.
            if (Maximized)
            {
                Invoke("Proc", 0.15f);
            }

            // Like the forward move, the target is offset from this component's y rather than the
            // character's.
            rising = character.DOMoveY(transform.position.y + riseDistance, riseTiming);
            rising.OnComplete(EndRise);
        }

        public void EndRise()
        {
            _rising = false;
            // The window stays open for 0.15 seconds after the rise ends, even though ExitCast
            // unfreezes the character straight away.
            Invoke("LockProc", 0.15f);
            ExitCast();
        }

        public void LockProc()
        {
            canProc = false;
        }

        public void ExitCast()
        {
            _animator.SetBool("Skill1", false);
            Character.Instance.EndCast();
            Character.Instance.UnFreeze();

            Immunity.Instance.EndImmunity(0.5f);
        }

        /// <summary>
        /// Freezes and makes the character immune again, stops both tweens so that neither
        /// completion callback runs, switches the animation, and closes the window so that it
        /// cannot be triggered twice.
        /// </summary>
        public void CastProc()
        {
            Immunity.Instance.BecomeImmune();
            Character.Instance.StartCast();
            Character.Instance.Freeze();
            canProc = false;
            rising.Kill();
            fronting.Kill();
            _rising = false;
            _fronting = false;
            _animator.SetBool("Skill1", false);
            _animator.SetBool("Skill5", true);


            _procing = true;
            FallenSunCastFX?.PlayFeedbacks(true);
            Invoke("StartProcTween", airborneTime);
        }

        public void StartProcTween()
        {
            // Returns to the height saved at cast start over procTweenTiming, then OnEndProc
            // spawns the area.
            procing = character.DOMoveY(yTarget, procTweenTiming);
            procing.OnComplete(OnEndProc);
        }

        public void OnEndProc()
        {
            // Movement stays locked for another 0.5 seconds through UnlockMove, and immunity ends
            // on the same delay.
            Invoke("UnlockMove", 0.5f);
            Immunity.Instance.EndImmunity(0.5f);
            _procing = false;
            canProc = false;
            _animator.SetBool("Skill5", false);
            SpawnArea(true);
            TalentManager.Instance.ShowTalentSecondaryFXOnNetwork(name, Maximized, true);
        }

        public void UnlockMove()
        {
            Character.Instance.EndCast();
            Character.Instance.UnFreeze();
        }

        /// <summary>
        /// Spawns a pooled area at areaCastPoint. Only the caster writes the maximized damage into
        /// its hitbox and calls Init; other instances just call Cast.
        /// </summary>
        void SpawnArea(bool isCaster)
        {
            var area = LeanPool.Spawn(this.area);
            area.transform.position = areaCastPoint.transform.position;
            var areaScript = area.GetComponent<AOE>(); ;
            if (isCaster)
            {
                var hitbox = areaScript.GetComponent<Hitbox>();
                hitbox.damage.damage = maxBaseDamage;
                hitbox.damage.statusPercentage = maxSpellPower;
                areaScript.Init();
            }
            areaScript.Cast();

            CastAreaFX?.PlayFeedbacks(init);
        }


        #region ISkill

        /// <summary>
        /// Check order matters: a descent in progress or paralysis blocks input; an open proc
        /// window then wins before the grounded, casting, mana and cooldown checks, so the second
        /// press is free and works in the air.
        /// </summary>
        public void Evaluate()
        {
            if (_procing) return;
            if (ButtonHolder.player.GetButtonDown(inputAction))
            {
                if (Swift.Instance.Paralyzed) return;
                if (canProc)
                {
                    CastProc();
                    return;
                }
                if (!CorgiController.Instance.State.IsGrounded) return;
                if (Character.Instance.casting) return;
                if (Mana.Instance.Current >= manaCost)
                {
                    if (!_cooldown.Waiting)
                    {
                        Mana.Instance.Remove(manaCost);
                        // Cooldown reduction is read as parts per thousand: a 10-second cooldown
                        // with reduction 200 gives 10 - 10*200/1000 = 8 seconds. Mana is taken
                        // before the cast starts.
                        _cooldown.StartTimer(cooldown - (cooldown * Stats.Instance.cooldownReduction.Current / 1000f));
                        Cast();
                    }
                }
            }

        }

        public void Proc()
        {
            canProc = true;
        }

        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);
            // The locally initialized instance has already played its own effects, so only
            // instances without init replay them from the network call.
            if (init) return;
            CastFX?.PlayFeedbacks(false);
        }

        public override void SyncSecondaryFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncSecondaryFXOnNetwork(isMaximized, facingRight);
            if (init) return;
            SpawnArea(false);
        }
        #endregion

        public override string ToString()
        {
            string parameters = string.Empty;
            // The mana cost line passes extra arguments to ParameterToString that the other lines
            // leave at their defaults.
            parameters += ParameterToString("damage", "Damage", baseDamageCurve, ParamType.Normal);
            parameters += ParameterToString("spell-power", "Spell Power", spellPowerPercentageCurve, ParamType.Percentage);
            parameters += ParameterToString("mana-cost", "Mana Cost", manaCostCurve, ParamType.Normal, "", "", true);
            parameters += ParameterToString("cooldown", "Cooldown", cooldownCurve, ParamType.Time);

            parameters += "\n\n\n";

            parameters += "Level 15" + "\n";

            parameters += MaximizedDescription();

            return parameters;
        }

        

        public override string NormalDescription()
        {
            string normal = InternationalizationManager.GetString(name, 1, 
                "Rising Sun\tBlasts into the sky, dealing {{BaseDamage}} + ({{SpellPower}}) damage to all enemies hit.");
            // Each placeholder is replaced with the curve value at the current level, formatted to
            // at most one decimal place and wrapped in a colour tag.
            normal = normal.Replace("{{BaseDamage}}", "<color=#E6811F>" + baseDamageCurve.Evaluate(currentLevel).ToString("0.#") + "</color>");
            normal = normal.Replace("{{SpellPower}}", "<color=#8649E9>" + spellPowerPercentageCurve.Evaluate(currentLevel).ToString("0.#") + "% " + InternationalizationManager.GetString("spell-power", 0, "") + "</color>");
            return normal;
        }

        public override string MaximizedDescription()
        {
            string color = "#A25646";
            if (currentLevel > 14)
            {
                color = "#DCCAB8";
            }
            else if (currentLevel == 14)
            {
                color = "#00B532";
            }
            string maximized = $"<color={color}>"
                + InternationalizationManager.GetString(name + "-max", 1, "Descends in a fire blaze, dealing {{BaseDamage}} + ({{SpellPower}}) damage.")
                + "</color>";
            // The maximized text shows the fixed proc values rather than the level curves,
            // matching what SpawnArea applies.
            maximized = maximized.Replace("{{BaseDamage}}", "<color=#E6811F>" + maxBaseDamage.ToString("0.#") + "</color>");
            maximized = maximized.Replace("{{SpellPower}}", "<color=#8649E9>" + maxSpellPower.ToString("0.#") + "% " + InternationalizationManager.GetString("spell-power", 0, "") + "</color>");
            return maximized;
        }
    }
}
