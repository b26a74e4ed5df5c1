/*
 * A talent that, on a key press, plays a short immune cast, starts a level-scaled cooldown and,
 * after launchBulletDelay, spawns a pooled Bullet at the front point facing the character's
 * direction. Update ticks the cast, cooldown and launch timers before polling input. The cast
 * timer ends the animation after 0.5 s, and ExitCast ends the cast and immunity 0.3 s after that.
 * The local launch spawns a caster bullet and asks TalentManager to show the effect on the
 * network. SyncFXOnNetwork spawns a non-caster copy only on instances where init is false.
 */
using System.Collections.Generic;
using Lean.Pool;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Dravirel.Helpers;
using Dravirel.ProcSystem;
using Dravirel.RPG.Talents;
using UnityEngine;
using Rewired;

namespace Dravirel.RPG
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class BurningSouls : Talent, ISkill, IProcDependency
    {
        [Header("Skill")]
        public float launchBulletDelay;
        
        public string inputAction;
        public GameObject bullet;

        [Header("FX")]
        public MMFeedbacks CastFX;

        /// <summary>
        /// Cooldown stays 10 s across levels 1 to 5; mana cost rises from 100 at level 1 to 200 at
        /// level 5, so level 3 evaluates to 150.
        /// </summary>
        public AnimationCurve cooldownCurve = new (new Keyframe(1f, 10f), new Keyframe(5f, 10f));
        public AnimationCurve manaCostCurve = new (new Keyframe(1f, 100f), new Keyframe(5f, 200f));

        public int RemainTime => _cooldown.RemainTime;
        public float NormalizedCooldown => _cooldown.NormalizedTime;

        private Animator _animator;

        private PXTimer _castTimer;

        private Player _player;

        private PXTimer _cooldown;

        private PXTimer _launchTimer;

        private IDamageCalculator _burningSoulsCalculator;

        public float cooldown
        {
            get { return cooldownCurve.Evaluate(currentLevel); }
        }

        public float manaCost
        {
            get { return manaCostCurve.Evaluate(currentLevel); }
        }

        public float nextManaCost
        {
            get { return manaCostCurve.Evaluate(currentLevel + 1); }
        }

        /// <summary>
        /// Points must hold a Front entry before a bullet spawns, or the dictionary lookup throws.
        /// </summary>
        public Transform castPoint => Points[ProcUniversals.Front];

        public Dictionary<ProcUniversals, Transform> Points { get; set; }
        public Dictionary<AnimationType, string> Animations { get; set; }

        private void Awake()
        {
            _castTimer = new PXTimer();
            _castTimer.OnTimerEnd += OnCastEnd;

            _player = ReInput.players.GetPlayer(0);
            
            _cooldown = new PXTimer();

            _launchTimer = new PXTimer();
            _launchTimer.OnTimerEnd += LaunchBullet;
        }

        /// <summary>
        /// RemainTime is whole seconds, so 4 remaining of a 10 s cooldown returns 0.4.
        /// </summary>
        public override float GetCooldown()
        {
            return RemainTime / cooldown;
        }

        void LaunchBullet()
        {
            // Facing is read when the delayed launch fires, not at cast time, so turning during
            // launchBulletDelay changes the shot's side.
            var facingRight = Character.Instance.IsFacingRight;
            
            SpawnBullet(true, facingRight);
            
            TalentManager.Instance.ShowTalentFXOnNetwork(name, Maximized, facingRight);
        }

        public override void Update()
        {
            base.Update();           
            
            // Timers are not ticked while uninitialised or locked, so a cooldown freezes rather
            // than running down.
            if (!init) return;
            if (!isUnlocked) return;
            
            _castTimer.Evaluate();
            _cooldown.Evaluate();
            _launchTimer.Evaluate();

            Evaluate();
        }
        
        public void Cast()
        {
            if (!init) return;
            
            // The animator is fetched on each cast because StartCast and OnCastEnd use it.
            _animator = Character.Instance._animator;
            
            StartCast();
            
            // The cooldown starts at the cast, not when the bullet actually leaves.
            _cooldown.ClearTimer();
            _cooldown.StartTimer(cooldown);
            
            _launchTimer.ClearTimer();
            _launchTimer.StartTimer(launchBulletDelay);
        }

        void StartCast()
        {
            // Immunity and the character's cast state begin here and are released in ExitCast.
            Immunity.Instance.BecomeImmune();
            Character.Instance.StartCast();
            
            _animator.SetFloat("Speed", 0f);
            _animator.SetBool("Skill4", true);
            
            _castTimer.ClearTimer();
            _castTimer.StartTimer(0.5f);
            
            CastFX?.PlayFeedbacks(init);
        }

        void SpawnBullet(bool isCaster, bool isFacingRight)
        {
            var b = LeanPool.Spawn(bullet);

            b.transform.position = castPoint.position;
            
            b.GetComponent<Bullet>().Launch(isFacingRight ? 1 : -1, isCaster);
        }

        void OnCastEnd()
        {
            _animator.SetBool("Skill4", false);
            // Leaves the cast 0.3 s after the animation flag drops; immunity itself then ends with
            // its own 0.3 s delay.
            Invoke("ExitCast", 0.3f);
        }

        void ExitCast()
        {
            Character.Instance.EndCast();
            Immunity.Instance.EndImmunity(delay: 0.3f);
        }

        public void Evaluate()
        {
            if (Input.GetKeyDown(KeyCode.K))
            {
                // Pressing K is ignored while the cooldown runs, during another cast, while
                // paralyzed or when airborne.
                if (RemainTime > 0 ||
                    Character.Instance.casting ||
                    Swift.Instance.Paralyzed ||
                    !CorgiController.Instance.State.IsGrounded) return;
                
                // The proc charge is consumed only when ProcManager allows this talent, and only
                // then does Cast run.
                if (ProcManager.Instance.CanCast(name))
                {
                    ProcManager.Instance.Consume();
                    Cast();
                }
            }
        }

        public void Proc()
        {
        }

        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);
            
            // Returns when init is set, so only instances that cannot Cast spawn the mirrored
            // bullet, launched without caster hitbox registration.
            if (init) return;
            
            SpawnBullet(false, facingRight);
        }
    }
}
