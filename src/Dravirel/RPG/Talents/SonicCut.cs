/*
 * A charged-shot talent driven by a PXHold built in Awake, which reports hold start, charge steps
 * and release. The release handler chooses between a normal shot and, when the talent is
 * maximized, a second bullet prefab; either one first takes mana and starts the reduced cooldown.
 * Both cast paths play the animation and make the character immune, then use named Invokes to
 * spawn the pooled bullet after delayToCast and end the cast at 0.5 seconds. Immunity drops 0.08
 * seconds after the cast ends. Evaluate and Proc are empty, so within this class a shot starts
 * only from HoldEnd; ResetCooldown lets other code force a 2-second cooldown.
 */
using System.Collections.Generic;
using Dravirel.GameInput;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Lean.Pool;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TordeVel.Internationalization;

namespace Dravirel.RPG.Talents
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class SonicCut : Talent, ISkill
    {
        public static SonicCut Instance;

        public string inputAction;
        public GameObject bullet;
        public GameObject bullet2;
        public Transform castPoint;


        [Header("FX")]
        public ParticleSystem hold1Particle;
        public ParticleSystem hold2Particle;
        public AudioSource holdStartAudio;
        public AudioSource holdLoopAudio;
        public MMFeedbacks holdLoadFeedback;
        public MMFeedbacks CastFX;

        private Animator _animator;
        private Player _player;
        private PXTimer _cooldown;
        private PXHold _hold;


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

        public float cooldown { get { return cooldownCurve.Evaluate(currentLevel); } }

        public AnimationCurve cooldownCurve = new AnimationCurve(
            new Keyframe(1, 10),
            new Keyframe(5, 10)
        );

        public float manaCost
        {
            get
            {
                return manaCostCurve.Evaluate(currentLevel);
            }
        }

        public AnimationCurve manaCostCurve = new AnimationCurve(
            new Keyframe(1, 100),
            new Keyframe(5, 200)
        );
        public float delayToCast = 0.2f;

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
            // The handlers are subscribed here, before any Update runs; the int passed to HoldEnd
            // decides which shot, if any, is fired.
            _hold = new PXHold(2f, 5);
            _hold.OnStartHold += HoldStart;
            _hold.OnReleaseHold += HoldEnd;
            _hold.OnHold += HoldLoaded;
            _hold.OnStartNextHold += HoldMaximizedStart;
        }

        public override float GetCooldown()
        {
            return RemainTime / cooldown;
        }

        public override void Init(NoyahID noyahID)
        {
            base.Init(noyahID);
            Instance = this;
        }

        public override void Update()
        {
            base.Update();
            if (!init) return;
            if (!isUnlocked) return;
            _cooldown.Evaluate();

            Evaluate();
        }

        public void Cast()
        {
            if (!init) return;
            _animator = Character.Instance._animator;
            _animator.SetFloat("Speed", 0);
            _animator.SetBool("Skill4", true);
            Immunity.Instance.BecomeImmune();
            Character.Instance.StartCast();
            // Both delays count from the same moment: by default the bullet spawns at 0.2 seconds
            // and the cast ends at 0.5, so delayToCast above 0.5 would end the cast before the
            // shot.
            Invoke("ShootBullet", delayToCast);
            Invoke("EndCast", 0.5f);

            CastFX?.PlayFeedbacks(true);
        }

        /// <summary>
        /// Identical to Cast except that the delayed call spawns bullet2.
        /// </summary>
        public void CastMaximized()
        {
            if (!init) return;
            _animator = Character.Instance._animator;
            _animator.SetFloat("Speed", 0);
            _animator.SetBool("Skill4", true);
            Immunity.Instance.BecomeImmune();
            Character.Instance.StartCast();
            Invoke("ShootMaximizedBullet", delayToCast);
            Invoke("EndCast", 0.5f);

            CastFX?.PlayFeedbacks(true);
        }

        public void ShootBullet()
        {
            SpawnBullet(true, Character.Instance.IsFacingRight);
        }

        public void ShootMaximizedBullet()
        {
            SpawnMaximizedBullet(true, Character.Instance.IsFacingRight);
        }
        

        /// <summary>
        /// Immunity and casting continue for another 0.08 seconds through RemoveImmunity, about
        /// 0.58 seconds from the start of the cast.
        /// </summary>
        public void EndCast()
        {
            _animator.SetFloat("Speed", 0);
            _animator.SetBool("Skill4", false);
            Invoke("RemoveImmunity", 0.08f);
            
        }

        public void RemoveImmunity()
        {
            Immunity.Instance.EndImmunity(0);
            Character.Instance.EndCast();
        }

        #region Hold
        /// <summary>
        /// The loop sound starts 0.1 seconds after the start sound.
        /// </summary>
        public void HoldStart(int i)
        {
            hold1Particle.Play();
            holdStartAudio.Play();
            holdLoopAudio.loop = true;
            holdLoopAudio.PlayDelayed(0.1f);
        }

        /// <summary>
        /// Only a maximized talent swaps to the second particle system; otherwise the first keeps
        /// playing.
        /// </summary>
        public void HoldMaximizedStart(int i)
        {
            if (Maximized)
            {
                hold1Particle.Stop();
                hold2Particle.Play();
            }
        }

        public void HoldLoaded(int i)
        {
            holdLoadFeedback?.PlayFeedbacks(true);
        }

        /// <summary>
        /// Effects stop before any check, so every release silences the charge even when no shot is
        /// allowed.
        /// </summary>
        public void HoldEnd(int i)
        {
            hold1Particle.Stop();
            hold2Particle.Stop();
            holdStartAudio.Stop();
            holdLoopAudio.Stop();
            if (Swift.Instance.Paralyzed) return;
            if (!CorgiController.Instance.State.IsGrounded) return;
            // Mana and cooldown are checked before the switch; a release reporting 2 on an
            // unmaximized talent passes these checks but casts and spends nothing, as does any
            // value other than 1 or 2.
            if (Mana.Instance.Current >= manaCost && !_cooldown.Waiting) 
            {
                switch (i)
                {
                    case 1:
                        Mana.Instance.Remove(manaCost);
                        // Same per-thousand reduction as RisingSun: cooldown 10 with reduction 200
                        // starts an 8-second timer.
                        _cooldown.StartTimer(cooldown - (cooldown * Stats.Instance.cooldownReduction.Current / 1000f));
                        Cast();
                        break;
                    case 2:

                        if (Maximized)
                        {
                            Mana.Instance.Remove(manaCost);
                            _cooldown.StartTimer(cooldown - (cooldown * Stats.Instance.cooldownReduction.Current / 1000f));
                            CastMaximized();
                        }

                        break;
                }
            }
        }
        #endregion

        #region ISkill

        public void Evaluate()
        {
        }

        /// <summary>
        /// Direction goes to Launch as +1 when facing right and -1 when facing left; the bool marks
        /// the spawn as the caster's.
        /// </summary>
        void SpawnBullet(bool isCaster, bool isFacingRight)
        {
            var bullet = LeanPool.Spawn(this.bullet);
            bullet.transform.position = castPoint.position;
            var spell = bullet.GetComponent<Bullet>();
            spell.Launch(isFacingRight ? 1 : -1, isCaster);
        }

        void SpawnMaximizedBullet(bool isCaster, bool isFacingRight)
        {
            var bullet = LeanPool.Spawn(this.bullet2);
            bullet.transform.position = castPoint.position;
            var spell = bullet.GetComponent<Bullet>();

            spell.Launch(isFacingRight ? 1 : -1, isCaster);
        }

        

        public void Proc()
        {
        }

        /// <summary>
        /// Returns only when the talent is neither unlocked nor maximized. Otherwise any remaining
        /// time is replaced by 2 seconds: 7 seconds left becomes 2, and an idle timer starts a new
        /// 2-second cooldown.
        /// </summary>
        public void ResetCooldown()
        {
            if (!isUnlocked && !Maximized) return;
            _cooldown.ClearTimer();
            _cooldown.StartTimer(2);
        }

        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);
            // As in RisingSun, only instances without init replay the cast effect from the
            // network.
            if (init) return;
            CastFX?.PlayFeedbacks(false);
        }
        #endregion
    }
}
