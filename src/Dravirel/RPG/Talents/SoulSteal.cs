/*
 * Implements a dash skill: a button press spends mana, starts a cooldown, makes the character
 * immune, plays cast effects and tweens the character controller sideways. Update advances the
 * cast and cooldown timers and then calls Evaluate, which refreshes hitbox values and reads input.
 * A cast runs CastOwn, StartCast and the Move coroutine. When the 0.5-second cast timer ends,
 * OnCastEnd and then ExitCast end the cast and the immunity. A ray sensor added after Init cuts
 * the dash short on ground contact. At the maximized level a normal dash opens a short window for
 * a free second dash.
 */
using System.Collections;
using TordeVel.Internationalization;
using Lean.Pool;
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Dravirel.Helpers;
using DG.Tweening;
using Dravirel.GameInput;
using Dravirel.Rooms;
using SensorToolkit;
using System;
using Dravirel.MONNetwork.Core;

namespace Dravirel.RPG.Talents
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class SoulSteal : Talent, ISkill
    {
        [Header("Skill")]
        public float distance = 6f;
        public float speed = 20f;
        [Header("Proc")]
        public float distanceProc = 8f;
        public float speedProc = 20f;
        
        [Header("Other")]
        public int duration = 10;

        public string inputAction;
        public AnimationCurve damage = new AnimationCurve();
        /// <summary>
        /// Spell power percentage by level, copied into hitbox1 every frame; with the default keys,
        /// level 0 reads 300 and level 15 reads 400.
        /// </summary>
        public AnimationCurve SpellPowerCurve = new AnimationCurve(new Keyframe(0f, 300f), new Keyframe(15, 400f));
        /// <summary>
        /// Fixed damage and spell power for hitbox2, not scaled by level.
        /// </summary>
        public float maximizedDamage = 1000f;
        public float maximizedSpellPowerPercentage = 80f;
        public GameObject area;
        public Transform spawnPoint;

        [Header("FX")]
        public MMFeedbacks CastFX;
        public MMFeedbacks ProcCastFX;

        private Animator _animator;
        /// <summary>
        /// _castTimer measures the 0.5-second cast lock and runs OnCastEnd when it expires;
        /// _cooldown gates normal casts in Evaluate.
        /// </summary>
        private PXTimer _castTimer;
        private PXTimer _cooldown;

        [Header("Curves")]
        public Hitbox hitbox1;
        public Hitbox hitbox2;

        public AnimationCurve manaConsumed;
        public AnimationCurve cooldownCurve;

        public int RemainTime => _cooldown.RemainTime;
        public float NormalizedCooldown => _cooldown.NormalizedTime;

        private string currentAnim;
        public GameObject vylatObject;
        public LayerMask groundLayer;
        public RaySensor2D ray;
        /// <summary>
        /// The running dash tween, kept so that a new dash or a ground hit can kill it.
        /// </summary>
        private Tween tween;
        /// <summary>
        /// True while the free second dash can be cast; Proc sets it, and LockProc or a proc cast
        /// clears it.
        /// </summary>
        public bool canProc;

        /// <summary>
        /// Base cooldown for the current level, before the reduction applied in Evaluate.
        /// </summary>
        public float cooldown => cooldownCurve.Evaluate(currentLevel);

        public float manaCost => manaConsumed.Evaluate(currentLevel);
        public float nextManaCost => manaConsumed.Evaluate(currentLevel + 1);
        public float spellPowerPercentage => SpellPowerCurve.Evaluate(currentLevel);

        private void Awake()
        {
            _castTimer = new PXTimer();
            // Subscribed once here, so every expiry of the cast timer runs OnCastEnd.
            _castTimer.OnTimerEnd += OnCastEnd;
            _cooldown = new PXTimer();
            canProc = false;
        }

        public override void Init(NoyahID noyahID)
        {
            base.Init(noyahID);
            // The ray sensor is added one second after Init; until then FixedUpdate skips the
            // ground check while ray is null.
            Invoke("AddSensor", 1);
        }

        public override float GetCooldown()
        {
            // Fraction of the base cooldown still left; for example, RemainTime 4 with a cooldown
            // value of 8 gives 0.5.
            return RemainTime / cooldown;
        }

        public override void Update()
        {
            base.Update();
            // Nothing runs before Init or while the talent is locked; the timers are advanced
            // before Evaluate reads input.
            if(!init) return;
            
            
            if (isUnlocked == false) return;
            _castTimer.Evaluate();
            _cooldown.Evaluate();
            Evaluate();
        }

        public void CastOwn(bool isProc)
        {
            if(!init) return;
            // The animator is fetched from the character singleton on every cast, because
            // StartCast and Move both drive it.
            _animator = Character.Instance._animator;
            StartCast(isProc);

            // Closing the window here means a proc dash cannot be repeated.
            if(isProc)
                canProc = false;
            
            TalentManager.Instance.ShowTalentFXOnNetwork(name, Maximized, true);
        }

        public void Cast()
        {
            
        }

        void StartCast(bool isProc)
        {
            // Immunity starts here and ends only through OnCastEnd and ExitCast, after the cast
            // timer expires.
            Immunity.Instance.BecomeImmune();
            Character.Instance.StartCast();
            
            // A proc cast plays the secondary effect and its network message; a normal cast plays
            // the primary ones.
            if (isProc)
            {
                try
                {
                    TalentManager.Instance.ShowTalentSecondaryFXOnNetwork(name, Maximized, true);
                }
                catch (Exception e)
                {
                }
                
                ProcCastFX?.PlayFeedbacks(init);
            }
            else
            {
                try
                {
                    TalentManager.Instance.ShowTalentFXOnNetwork(name, Maximized, true);
                }
                catch (Exception e)
                {
                }
                CastFX?.PlayFeedbacks(init);
            }
            
            StopCoroutine("Move");
            StartCoroutine(Move(isProc));
            _animator.SetFloat("Speed", 0);
            if (isProc)
            {
                _animator.SetBool("Skill9", true);
            }
            else
            {
                _animator.SetBool("Skill8", true);
            }
            // The timer is cleared and restarted, so a cast that starts while a lock is running
            // still gets the full 0.5 seconds before OnCastEnd.
            _castTimer.ClearTimer();
            _castTimer.StartTimer(0.5f);
        }

        void AddSensor()
        {
            // The sensor sits on vylatObject, reaches 4 units and sees only groundLayer;
            // FixedUpdate turns it to match the facing.
            ray = vylatObject.AddComponent<RaySensor2D>();
            ray.Direction = Vector2.right;
            ray.Length = 4;
            ray.DetectsOnLayers = groundLayer;
        }

        private void FixedUpdate()
        {
            if(init)
            {
                
                if (ray != null)
                {
                    // Points the ray along the current facing. If it sees ground while the tween
                    // is active, the dash stops and the controller's horizontal force is set to
                    // zero.
                    ray.Direction = new Vector2(Character.Instance.IsFacingRight ? 1 : -1, 0);
                    if (ray.DetectedObjects.Count > 0 && tween != null && tween.IsActive())
                    {
                        tween.Kill();
                        CorgiController.Instance.SetHorizontalForce(0);
                       
                    }
                }
                    
            }
        }

        IEnumerator Move(bool isProc)
        {
            CorgiController.Instance.SetHorizontalForce(0);
            _animator.SetFloat("Speed", 0);
            if (isProc)
            {
                _animator.SetBool("Skill9", true);
            }
            else
            {
                _animator.SetBool("Skill8", true);
            }

            // The direction defaults to the facing, but held horizontal input overrides it and
            // turns the character.
            int direction = Character.Instance.IsFacingRight ? 1 : -1;
            
            if (ButtonHolder.player.GetAxis("Horizontal") > 0)
            {
                Character.Instance.Face(Character.FacingDirections.Right);
                direction = 1;
            }
            else if (ButtonHolder.player.GetAxis("Horizontal") < 0)
            {
                direction = -1;
                Character.Instance.Face(Character.FacingDirections.Left);
            }
            
            yield return new WaitForSeconds(0.1f);
            
            CorgiController.Instance.SetHorizontalForce(0);
            // Any earlier dash tween is killed, so two tweens never drive x at the same time.
            if (tween != null)
            {
                tween.Kill();
            }

            // The target x is this object's x plus the offset times the direction; for example, x
            // = 10 with distance 6 facing left gives 4.
            tween = CorgiController.Instance.transform.DOMoveX(transform.position.x + (isProc ? distanceProc : distance) * direction, speed);

            // The ray is checked once right after the tween starts, so a dash that begins against
            // ground is cancelled at once.
            if (ray.DetectedObjects.Count > 0 && tween != null)
            {
                tween.Kill();
                CorgiController.Instance.SetHorizontalForce(0);
            }
            // Waits one frame per unit of offset before the proc check; distance 6 gives 6 frames.
            for (int i = 0; i < (isProc ? distanceProc : distance); i++)
            {
                yield return null;
            }
            
            // Only a normal dash at the maximized level opens the proc window, so the second dash
            // never chains into a third.
            if (Maximized && !isProc)
            {
                yield return new WaitForSeconds(0.05f);
                Proc();
            }
        }

        void OnCastEnd()
        {
            // Both bools are cleared, since either kind of dash may have set one.
            _animator.SetBool("Skill8", false);
            _animator.SetBool("Skill9", false);
            // ExitCast runs 0.05 seconds after the animation flags drop.
            Invoke("ExitCast", 0.05f);
        }

        void ExitCast()
        {
            Character.Instance.EndCast();
            Immunity.Instance.EndImmunity(0.5f);
        }

        public void Evaluate()
        {
            if (init)
            {
                // Values are rewritten every frame, so a level change reaches hitbox1 at once;
                // hitbox2 always gets the fixed maximized values.
                hitbox1.damage.damage = damage.Evaluate(currentLevel);
                hitbox1.damage.statusPercentage = spellPowerPercentage;
                hitbox1.damage.type = DamageType.Magic;
                hitbox2.damage.damage = maximizedDamage;
                hitbox2.damage.statusPercentage = maximizedSpellPowerPercentage;
                hitbox2.damage.type = DamageType.Magic;
            }

            // No cast starts while Passport reports traveling.
            if (ButtonHolder.player.GetButtonDown(inputAction) && Passport.Instance.traveling == false)
            {
                // A pending proc skips the paralysis, mana and cooldown checks.
                if (canProc)
                {
                    canProc = false;
                    CastOwn(true);
                }
                else
                {
                    if (Swift.Instance.Paralyzed) return;
                    if (Mana.Instance.Current >= manaCost && !_cooldown.Waiting)
                    {
                        Mana.Instance.Remove(manaCost);
                        // Cooldown reduction is read in thousandths; a cooldown of 10 with
                        // reduction 200 gives 10 - 10 * 200 / 1000 = 8.
                        _cooldown.StartTimer(cooldown - cooldown * Stats.Instance.cooldownReduction.Current / 1000f);
                        CastOwn(false);
                    }
                }
                
            }
        }

        /// <summary>
        /// Opens the second-dash window; LockProc closes it 2.5 seconds later unless a proc cast
        /// closes it first.
        /// </summary>
        public void Proc()
        {
            canProc = true;
            
            Invoke("LockProc", 2.5f);
        }

        public void LockProc()
        {
            canProc = false;
        }

        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);
            // An instance that went through Init returns here, so only copies that were never
            // initialized play the effect when it is synced.
            if(init) return;
            CastFX?.PlayFeedbacks(init);
        }
        
        public override void SyncSecondaryFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncSecondaryFXOnNetwork(isMaximized, facingRight);
            if(init) return;
            ProcCastFX?.PlayFeedbacks(init);
        }

        public override string ToString()
        {
            // Builds the stat sheet: one line for each curve whose values differ between levels 1
            // and 5, then the maximized text under a Level 15 heading.
            string text = string.Empty;
            text += ParameterToString("damage", "Damage", damage, ParamType.Normal, "", "", false);
            text += ParameterToString("mana-cost", "Mana Cost", manaConsumed, ParamType.Normal, "", "", true);
            text += ParameterToString("cooldown", "Cooldown", cooldownCurve, ParamType.Time);
            text += ParameterToString("spell-power", "Spell Power", SpellPowerCurve, ParamType.Percentage);
            text += "\n\n\n";
            text += "Level 15\n";
            text += MaximizedDescription();

            return text;
        }

        public override string NormalDescription()
        {
            // Placeholders in the localized template are replaced with colored values for
            // currentLevel.
            string text = InternationalizationManager.GetString(name, 1, "Rushes forward, dealing {{BaseDamage}} + ({{SpellPower}}) area damage, applying Blood Plague.");
            text = text.Replace("{{BaseDamage}}", "<color=#E6811F>" + damage.Evaluate(currentLevel).ToString("0.#") + "</color>");
            text = text.Replace("{{SpellPower}}", "<color=#8649E9>" + spellPowerPercentage.ToString("0.#") + "% " + InternationalizationManager.GetString("spell-power", 0, "") + "</color>");

            return text;
        }
        public override string MaximizedDescription()
        {
            // The color shows progress toward the maximized rank: one color at 15, a highlight at
            // 14 and the base color below that.
            string color = "#A25646";
            if (currentLevel > 14)
                color = "#DCCAB8";
            else if (currentLevel == 14)
                color = "#00B532";

            string text = InternationalizationManager.GetString(name + "-max", 1, "Using the ability again, makes Vylat step forward and deal {{BaseDamage}} + ({{SpellPower}}) area damage again. Enemies below 25% health take triple damage.");
            text = text.Replace("{{BaseDamage}}", "<color=#E6811F>" + maximizedDamage.ToString("0.#") + "</color>");
            text = text.Replace("{{SpellPower}}", "<color=#8649E9>" + maximizedSpellPowerPercentage.ToString("0.#") + "% " + InternationalizationManager.GetString("spell-power", 0, "") + "</color>");

            return "<color=" + color + ">" + text + "</color>";
        }
    }
}
