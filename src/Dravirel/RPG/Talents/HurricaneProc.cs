/*
 * Implements a proc talent that fires a pooled bullet after a cast animation. Pressing K when the
 * 2 s cooldown is over and procLoad is at least 25 plays Skill3 with immunity and spends 25
 * procLoad. After launchBulletDelay it launches the normal bullet, or the maximized one if
 * procLoad was 100 or more at cast time. The animation ends at 1 s, and immunity and casting end
 * 0.08 s later.
 */
using Lean.Pool;
using MEC;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Dravirel.GameInput;
using Dravirel.Helpers;
using Dravirel.RPG.Enemies;
using Dravirel.MONNetwork.Core;
using Dravirel.UI.RPG;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class HurricaneProc : ProcTalent
    {
        [Header("Skill")] 
        public float launchBulletDelay = 0.9f;
        public GameObject bullet;
        public GameObject bulletMaximized;
        public Transform castPoint;
        
        [Header("FX")] 
        public MMFeedbacks CastFX;

        private Animator _animator;
        private PXTimer _cooldown;
        
        public override void Start()
        {
            base.Start();
            
            // The timer only advances while Evaluate runs, since Evaluate ticks it.
            _cooldown = new PXTimer();
        }
        
        void ShootBullet()
        {
            // Facing is read when the delayed shot fires, not when the cast began.
            bool isFacingRight = Character.Instance.IsFacingRight;
            SpawnBullet(true, isFacingRight);
        }
        
        void ShootBulletMaximized()
        {
            bool isFacingRight = Character.Instance.IsFacingRight;
            SpawnBulletMaximized(true, isFacingRight);
        }

        public override void Cast()
        {
            base.Cast();
            _animator = Character.Instance._animator;
            
            Immunity.Instance.BecomeImmune();
            Character.Instance.StartCast();
            
            _animator.SetFloat("Speed", 0);
            _animator.SetBool("Skill3", true);
            
            // The bullet type is chosen before procLoad is spent. At 100 the maximized bullet
            // fires and procLoad drops to 75; at 30 the normal one fires and it drops to 5, which
            // blocks casting until procLoad reaches 25 again.
            if (procLoad >= 100)
                Invoke(nameof(ShootBulletMaximized), launchBulletDelay);
            else
                Invoke(nameof(ShootBullet), launchBulletDelay);
            
            procLoad -= 25;
            // Clamping keeps procLoad within 0 to 100 after the cost.
            procLoad = Mathf.Clamp(procLoad, 0, 100);
            
            CastFX?.PlayFeedbacks();
            
            // EndCast runs at 1 s, 0.1 s after the shot at the default 0.9 s delay.
            Invoke(nameof(EndCast), 1);
            _cooldown.StartTimer(2.0f);
        }

        public void EndCast()
        {
            _animator.SetFloat("Speed", 0);
            _animator.SetBool("Skill3", false);
            
            // Immunity and casting state outlast the animation flag by 0.08 s.
            Invoke(nameof(RemoveImmunity), 0.08f);
        }

        public void RemoveImmunity()
        {
            Immunity.Instance.EndImmunity();
            Character.Instance.EndCast();
        }

        public override void Evaluate()
        {
            _cooldown.Evaluate();

            // Reads the K key directly rather than a named input action.
            if (Input.GetKeyDown(KeyCode.K) && !_cooldown.Waiting && procLoad >= 25)
                Cast();
        }
        
        
        void SpawnBullet(bool isCaster, bool isFacingRight)
        {
            GameObject obj = LeanPool.Spawn(bullet);
            obj.transform.position = castPoint.position;
            
            // Launch direction is +1 when facing right and -1 when facing left; castPoint's
            // position is taken at spawn time.
            obj.GetComponent<Bullet>().Launch(isFacingRight ? 1 : -1, isCaster);
        }

        void SpawnBulletMaximized(bool isCaster, bool isFacingRight)
        {
            GameObject obj = LeanPool.Spawn(bulletMaximized);
            obj.transform.position = castPoint.position;
            
            obj.GetComponent<Bullet>().Launch(isFacingRight ? 1 : -1, isCaster);
        }
    }
}
