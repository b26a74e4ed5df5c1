/*
 * Performs a forward dash. Update refreshes the hitbox damage from the level curves, advances the
 * cooldown, polls input through Evaluate and checks for walls while dashing. A cast freezes the
 * character in an immune animation; after delay seconds, StartTween moves the character transform
 * distance units over timing seconds. The direction is the facing captured at cast start. The dash
 * ends through ExitCast when the tween completes, when the wall flag on the facing side is set, or
 * when a PlayerStartTravel message arrives, and UnlockMove frees movement 0.2 s later.
 */
using com.ootii.Messages;
using DG.Tweening;
using TordeVel.Internationalization;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using Rewired;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class BurningRush : Talent, ISkill
    {
        public static BurningRush Instance;
        public string inputAction;
        
        [Header("Tween")]
        public bool dashing;
        /// <summary>
        /// Changed only through the OnCollide and OnExitCollide methods; CheckFrontalCollisions
        /// reads the flag on the side the character currently faces.
        /// </summary>
        public bool collidingRight;
        public bool collidingLeft;

        [Header("FX")]
        public MMFeedbacks CastFX;

        public Transform character;
        public AnimationCurve cooldownCurve = new AnimationCurve(new Keyframe(1, 10), new Keyframe(5, 10));
        /// <summary>
        /// The short cooldown that ClearCooldown puts in place of whatever time remains.
        /// </summary>
        public float resetCooldown = .5f;
        public AnimationCurve manaCostCurve = new AnimationCurve(new Keyframe(1, 100), new Keyframe(5, 200));
        public float delay = .5f;
        public float distance = 4f;
        public float timing = .5f;

        [Header("Damages")]
        public Hitbox hitbox;
        public AnimationCurve baseDamageCurve;
        public AnimationCurve spellPowerPercentageCurve;

        private Animator _animator;

        private Player _player;
        private PXTimer _cooldown;

        private Tween tween;
        /// <summary>
        /// Captured at cast start, so the dash direction and the network effect stay the same if
        /// the character turns during the delay.
        /// </summary>
        private bool facingRight;

        public int RemainTime => _cooldown.RemainTime;

        public float NormalizedCooldown => _cooldown.NormalizedTime;

        public float cooldown => cooldownCurve.Evaluate(currentLevel);

        public float manaCost => manaCostCurve.Evaluate(currentLevel);

        public float nextManaCost => manaCostCurve.Evaluate(currentLevel + 1);

        void Awake()
        {
            _player = ReInput.players.GetPlayer(0);
            _cooldown = new PXTimer();
        }

        public override float GetCooldown()
        {
            // RemainTime 4 against a cooldown of 10 gives 0.4.
            return (float) RemainTime / cooldown;
        }

        /// <summary>
        /// Replaces whatever cooldown is left with resetCooldown, so at the default the skill is
        /// ready again after half a second.
        /// </summary>
        public void ClearCooldown()
        {
            _cooldown.ClearTimer();
            _cooldown.StartTimer(resetCooldown);
        }

        public override void Init(NoyahID noyahID)
        {
            base.Init(noyahID);

            Instance = this;

            // OnDestroy removes this listener again; Stop ignores messages until the talent is
            // initialized and unless a dash is in progress.
            MessageDispatcher.AddListener("PlayerStartTravel", Stop);
        }

        void OnDestroy()
        {
            MessageDispatcher.RemoveListener("PlayerStartTravel", Stop);
        }

        void Stop(IMessage message)
        {
            if (!init) return;

            if (dashing)
            {
                // The tween may not exist yet if the message arrives during the delay before
                // StartTween; ExitCast then cancels that pending invoke.
                if (tween != null)
                    tween.Kill();
                ExitCast();
            }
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

        public override void Update()
        {
            base.Update();

            if (!init) return;
            if (!isUnlocked) return;

            // Rewritten every frame, keeping the hitbox's damage values in step with the current
            // level.
            hitbox.damage.damage = baseDamageCurve.Evaluate(currentLevel);
            hitbox.damage.statusPercentage = spellPowerPercentageCurve.Evaluate(currentLevel);

            _cooldown.Evaluate();
            Evaluate();

            if (dashing)
                CheckFrontalCollisions();
        }

        /// <summary>
        /// Returns true and ends the dash when the flag on the current facing side is set.
        /// StartTween also calls it once, so a dash begun against a wall never starts its tween.
        /// </summary>
        public bool CheckFrontalCollisions()
        {
            if (Character.Instance.IsFacingRight)
            {
                if (collidingRight)
                {
                    if (tween != null)
                        tween.Kill();
                    ExitCast();
                    return true;
                }
            }
            else if (collidingLeft)
            {
                if (tween != null)
                    tween.Kill();
                ExitCast();
                return true;
            }
            return false;
        }

        public void Cast()
        {
            if (!init) return;
            _animator = Character.Instance._animator;
            StartCast();
            // The network effect is announced here, and again with the facing direction when the
            // dash actually starts in StartTween.
            TalentManager.Instance.ShowTalentFXOnNetwork(name, Maximized);
        }

        void StartCast()
        {
            Immunity.Instance.BecomeImmune();
            Character.Instance.Freeze();
            Character.Instance.StartCast();
            _animator.SetFloat("Speed", 0f);
            _animator.SetTrigger("Proc");
            facingRight = Character.Instance.IsFacingRight;
            dashing = true;
            // Invoke resolves StartTween by name after delay seconds, so renaming the method
            // breaks this call without a compile error.
            Invoke("StartTween", delay);
        }

        public void StartTween()
        {
            CastFX?.PlayFeedbacks(true);
            TalentManager.Instance.ShowTalentFXOnNetwork(name, Maximized, facingRight);
            if (CheckFrontalCollisions()) return;
            // Moves only the x position, relative to where the character is when the tween starts:
            // facing left with distance 4 from x = 10 targets x = 6.
            tween = character.DOMoveX(character.transform.position.x + distance * (facingRight ? 1 : -1), timing);
            tween.OnComplete(ExitCast);
        }

        void ExitCast()
        {
            dashing = false;
            // Cancels a StartTween still waiting on its delay, so an early stop does not start the
            // dash afterwards.
            CancelInvoke("StartTween");
            // Immunity ends at once, while unfreezing and ending the cast wait 0.2 s in
            // UnlockMove.
            Invoke("UnlockMove", .2f);
            Immunity.Instance.EndImmunity();
        }

        void UnlockMove()
        {
            Character.Instance.UnFreeze();
            Character.Instance.EndCast();
        }

        public void Evaluate()
        {
            // Unlike AstralShot, this has no grounded check, so the dash can start in the air.
            if (!GameInput.ButtonHolder.player.GetButtonDown(inputAction)) return;
            if (Character.Instance.casting) return;
            if (Swift.Instance.Paralyzed) return;
            if (Mana.Instance.Current < manaCost) return;
            if (_cooldown.Waiting) return;
            Mana.Instance.Remove(manaCost);
            // Uses the same cooldown reduction scale as AstralShot: a cooldown of 10 with a
            // reduction value of 250 gives 10 - 2.5 = 7.5.
            _cooldown.StartTimer(cooldown - cooldown * Stats.Instance.cooldownReduction.Current / 1000f);
            Cast();
        }

        public void Proc() { }

        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);

            // Only copies that were not initialized locally play the effect here; the local caster
            // played it in StartTween.
            if (init) return;

            CastFX?.PlayFeedbacks(false);
        }

        public override string ToString()
        {
            return
               string.Empty +
               ParameterToString("damage", "Damage", baseDamageCurve, ParamType.Normal, "", "", false) +
               ParameterToString("spell-power", "Spell Power", spellPowerPercentageCurve, ParamType.Percentage, "", "", false) +
               ParameterToString("mana-cost", "Mana Cost", manaCostCurve, ParamType.Normal, "", "", true) +
               ParameterToString("cooldown", "Cooldown", cooldownCurve, ParamType.Time, "", "", false) +
               "\n\n\n" +
               "Level 15\n" +
               MaximizedDescription();
        }

        public override string NormalDescription()
        {
            return InternationalizationManager.GetString(name, 1, "Rushes forward, dealing {{BaseDamage}} + ({{SpellPower}}) damage to all enemies in its path.").Replace("{{BaseDamage}}", "<color=#E6811F>" + baseDamageCurve.Evaluate(currentLevel).ToString("0.#") + "</color>").Replace("{{SpellPower}}", "<color=#8649E9>" + spellPowerPercentageCurve.Evaluate(currentLevel).ToString("0.#") + "% " + InternationalizationManager.GetString("spell-power", 0, "") + "</color>");
        }

        public override string MaximizedDescription()
        {
            // Same colour choice as the other talents: above 14, exactly 14, or lower.
            var color = "#A25646";
            if (currentLevel > 14)
            {
                color = "#DCCAB8";
            }
            else if (currentLevel == 14)
            {
                color = "#00B532";
            }
            return "<color=" + color + ">" + InternationalizationManager.GetString(name + "-max", 1, "If the target has the Burning effect, it is stunned for 7s.") + "</color>";
        }
    }
}
