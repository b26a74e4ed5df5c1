/*
 * A castable skill that, on its input action, spends mana, starts a level-scaled cooldown and
 * freezes the character through a two-second cast with immunity. Update drives it: it refreshes
 * _hitbox damage from the level curves, then advances the cast and cooldown timers and polls input
 * through Evaluate. Cast reads the animator, injects a kill-counting calculator when Maximized,
 * starts the cast and asks TalentManager to replay the effect. The cast timer's end leads to
 * OnCastEnd and then ExitCast. ToString and the description methods build tooltip text from the
 * same curves.
 */
using System;
using System.Linq;
using com.ootii.Messages;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Dravirel.FX;
using Dravirel.GameInput;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using UnityEngine;

namespace Dravirel.RPG.Talents {
    using Character = MoreMountains.CorgiEngine.Character;
    public class TwinDragons : Talent, ISkill {

        public string inputAction;

        public Hitbox hitbox;

        [Header("Damages")]
        public Hitbox _hitbox;
        public AnimationCurve baseDamageCurve;
        public AnimationCurve spellPowerPercentageCurve;

        /// <summary>
        /// Both keys are 10, so the cooldown is 10 at every level from 1 to 5. The mana cost curve
        /// rises from 100 at level 1 to 200 at level 5, and with these keys' flat tangents level 3
        /// gives 150.
        /// </summary>
        public AnimationCurve cooldownCurve = new AnimationCurve(new Keyframe[]{new Keyframe(1,10),new Keyframe(5,10)});
        public AnimationCurve manaCostCurve = new AnimationCurve(new Keyframe[]{new Keyframe(1,100),new Keyframe(5,200)});

        [Header("FX")]
        public MMFeedbacks CastFX;

        Animator _animator;
        PXTimer _castTimer;

        Rewired.Player _player;
        
        public int RemainTime => _cooldown.RemainTime;
        
        public float NormalizedCooldown => _cooldown.NormalizedTime;

        PXTimer _cooldown;

        IDamageCalculator _simpleDamageCalculator;

        public int numberOfKillsToResetCooldown = 3;

        public float cooldown => cooldownCurve.Evaluate(currentLevel);

        public float manaCost => manaCostCurve.Evaluate(currentLevel);
        public float nextManaCost => manaCostCurve.Evaluate(currentLevel + 1);

        public static TwinDragons Instance;

        /// <summary>
        /// Hooking OnCastEnd to the cast timer here is what ends every cast; the timer only fires
        /// while Update keeps calling Evaluate on it.
        /// </summary>
        private void Awake()
        {
            _castTimer = new PXTimer();
            
            _castTimer.OnTimerEnd += OnCastEnd;
            
            _player = Rewired.ReInput.players.GetPlayer(0);
            
            _cooldown = new PXTimer();
            _simpleDamageCalculator = new PlayerDamageCalculator();
        }

        

        public override float GetCooldown()
        {
            // RemainTime is an int, but cooldown is a float, so the ratio does not truncate to zero.
            return RemainTime / cooldown;
        }
        
        public override void Init(NoyahID noyahID) {
            base.Init(noyahID);
            Instance = this;
        }

        public override void Update() {
            base.Update();
            
            if(init == false)        
                return;
            
            // These run before the unlock check, so _hitbox damage follows currentLevel even while
            // the skill is locked.
            _hitbox.damage.damage = baseDamageCurve.Evaluate(currentLevel);
            _hitbox.damage.statusPercentage = spellPowerPercentageCurve.Evaluate(currentLevel);
            
            
            if(isUnlocked == false)        
                return;

            _castTimer.Evaluate();
            _cooldown.Evaluate();
            Evaluate();
        }

        public void Cast()
        {
            
            if(init == false)
                return;
                
            // The animator is read here on every cast. StartCast and OnCastEnd rely on it having
            // been set, so they must not run before the first Cast.
            _animator = Character.Instance._animator;

            // The calculator goes on hitbox, not on _hitbox whose damage Update sets, and it
            // receives numberOfKillsToResetCooldown, 3 by default.
            if(hitbox != null && Maximized)
                hitbox.InjectCalculator(new TwinDragonsDamageCalculator(numberOfKillsToResetCooldown));

            
            StartCast();

            if(CastFX != null)
                CastFX.PlayFeedbacks();

            TalentManager.Instance.ShowTalentFXOnNetwork(this.name,Maximized, Character.Instance.IsFacingRight);
        }

        void StartCast()
        {
            Immunity.Instance.BecomeImmune();
            
            Character.Instance.Freeze();
            Character.Instance.StartCast();
            _animator.SetFloat("Speed",0);
            _animator.SetBool("SkillUlt",true);
            _castTimer.ClearTimer();
            // Together with the 0.7 second delay in OnCastEnd, this keeps the character frozen for
            // about 2.7 seconds per cast.
            _castTimer.StartTimer(2.0f);
        }

        void OnCastEnd()
        {

            _animator.SetBool("SkillUlt",false);
            
            Invoke(nameof(ExitCast), 0.7f);
        }

        void ExitCast()
        {
            Character.Instance.UnFreeze();
            Character.Instance.EndCast();
            
            Immunity.Instance.EndImmunity(0.5f);
        }

        public void Evaluate()
        {
            if (ButtonHolder.player.GetButtonDown(inputAction))
            {
                // Pressing while already casting, paralyzed or airborne does nothing and costs
                // nothing.
                if (Character.Instance.casting || Swift.Instance.Paralyzed || CorgiController.Instance.State.IsGrounded == false)
                    return;
                if (Mana.Instance.Current >= manaCost && !_cooldown.Waiting)
                {
                    Mana.Instance.Remove(manaCost);
                    // The reduction stat is divided by 1000: with cooldown 10 and a reduction of
                    // 200, the timer starts at 10 - 2000/1000 = 8.
                    _cooldown.StartTimer(cooldown - ((cooldown*Stats.Instance.cooldownReduction.Current)/1000));
                    Cast();
                }
            }
        }

        public void Proc()
        {
        }

        public void ResetCooldown() {
            

            // This returns only when the skill is neither unlocked nor Maximized. Otherwise the
            // cooldown restarts at 2 instead of being cleared, which leaves a short wait before
            // the next cast.
            if(isUnlocked == false && Maximized == false)
                return;
            
            _cooldown.ClearTimer();
            _cooldown.StartTimer(2);
        }

        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);
		
            // The copy with init set already played CastFX in Cast, so only copies with init false
            // play it here.
            if(init)
                return;
            
            if(CastFX != null)
                CastFX.PlayFeedbacks(false);
        }

        public override string ToString() {
            return "" +
                   ParameterToString("damage","Damage",baseDamageCurve, ParamType.Normal)+
                   ParameterToString("spell-power","Spell Power",spellPowerPercentageCurve, ParamType.Percentage)+
                   ParameterToString("mana-cost","Mana Cost",manaCostCurve, ParamType.Normal, lastLine: true)+
                   ParameterToString("cooldown","Cooldown",cooldownCurve, ParamType.Time)+
                   "\n" + "\n" + "\n" +
                   "Level 15\n"+ 
                   MaximizedDescription();
        }

        public override string NormalDescription() { 
            return TordeVel.Internationalization.InternationalizationManager.GetString(this.name,1, "Burns your corrupted arm summoning 2 fire dragons that dives into the ground dealing {{BaseDamage}} + ({{SpellPower}}) damage to enemies in the area.")
                .Replace("{{BaseDamage}}", "<color=#E6811F>" + baseDamageCurve.Evaluate(currentLevel).ToString("0.#") + "</color>")
                .Replace("{{SpellPower}}","<color=#8649E9>" +   spellPowerPercentageCurve.Evaluate(currentLevel).ToString("0.#")+"% "+TordeVel.Internationalization.InternationalizationManager.GetString("spell-power",0,"")+"</color>" );
        }

        public override string MaximizedDescription() {

            string color = "#A25646";

            // Levels above 14 get one color, exactly 14 gets another, and any lower level keeps
            // the default.
            if (currentLevel > 14) {
                color = "#DCCAB8";
            }
            else if(currentLevel == 14) {
                color = "#00B532";
            }

            return "<color=" + color + ">" + TordeVel.Internationalization.InternationalizationManager
                       .GetString(this.name + "-max", 1, "If at least 3 enemies die from the impact of dragons, the skill's cooldown is reset.")+ "</color>";
        }
    }
}
