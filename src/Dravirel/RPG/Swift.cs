/*
 * Holds the player's status effects (swift, slow, stun, cold, smart stun, UI use, fishing,
 * knockback) and derives Paralyzed and deep cold from them. Only the authority instance creates
 * timers, registers message listeners and sets Instance. Its Update ticks the timers, copies each
 * timer's Waiting state into the flags and, on a one-second interval, sends stun and cold to the
 * server, which relays them to other clients. Every instance plays or stops the stun, cold and
 * deep-cold particles from those flags. Swift, slow and cold adjust move speed through modifiers
 * keyed by a fixed source string, and cold stacks up to three, with the third becoming a stun.
 */
using Lean.Pool;
using Mirror;
using MoreMountains.CorgiEngine;
using Dravirel.Helpers;
using UnityEngine;
using com.ootii.Messages;

namespace Dravirel.RPG
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class Swift : NetworkBehaviour
    {
        public SpriteRenderer sprite;

        public static Swift Instance;

        private PXTimer _swiftTimer;
        private PXTimer _slowTimer;
        private PXTimer _stunTimer;
        private PXTimer _coldTimer;

        /// <summary>
        /// One modifier per source key, so re-applying an effect replaces its previous modifier
        /// instead of stacking.
        /// </summary>
        private string coldSource = "Cold";
        private string swiftSource = "SwiftStatus";
        private string slowSource = "SlowStatus";
        public bool isSmartStun;

        public bool isUsingUI;

        public bool IsDeepCold => isCold && isStunned;
        
        public bool isCold;
        public bool isSwift;
        public bool isSlow;
        public bool isStunned;
        public bool isFishing;
        private int coldStacks;
        
        /// <summary>
        /// Any one of these blocks the player, e.g. BurningSouls refuses to cast while this is
        /// true.
        /// </summary>
        public bool Paralyzed => isStunned || isUsingUI || Knockbacking || isFishing || isSmartStun;
        public bool MoveSpeedChangedByStatus => isSwift || isSlow;

        public delegate void StunEventHandler();
        public event StunEventHandler OnEnterStun;
        public event StunEventHandler OnExitStun;

        private ParticleSystem _stunFx;
        private ParticleSystem _coldFx;
        private ParticleSystem _deepColdFx;

        private PXInterval _syncInterval;

        private PXKnockback _knockback;

        /// <summary>
        /// False when no PXKnockback was found, including on non-authority instances, which never
        /// look it up.
        /// </summary>
        public bool Knockbacking => _knockback != null && _knockback.knockbacking;

        public GameObject smartStunFx;
        private GameObject smartStunFxInstance;

        private void Start()
        {
            // The smart-stun effect is created as a child on every instance so remote copies can
            // show it too.
            if (smartStunFx != null)
            {
                smartStunFxInstance = Instantiate(smartStunFx, transform);

                if (smartStunFxInstance != null)
                {
                    smartStunFxInstance.transform.localPosition = Vector3.zero;
                }
                
                smartStunFxInstance?.SetActive(false);
            }
            
            // Particles load before the authority check so status visuals appear on all copies.
            LoadParticles();

            // The timers stay null on other instances, so the Add and Remove effect methods only
            // work on the authority instance.
            if (!hasAuthority) return;
            
            MessageDispatcher.AddListener("AddStun", AddSmoothStun);
            MessageDispatcher.AddListener("RemoveStun", RemoveSmoothStun);
            
            Instance = this;

            _swiftTimer = new PXTimer();
            _slowTimer = new PXTimer();
            _stunTimer = new PXTimer();
            _coldTimer = new PXTimer();

            _swiftTimer.OnTimerEnd += RemoveSwift;
            _slowTimer.OnTimerEnd += RemoveSlow;
            _stunTimer.OnTimerEnd += RemoveStun;
            _coldTimer.OnTimerEnd += RemoveCold;

            _syncInterval = new PXInterval(1f);
            _syncInterval.StartInterval();

            _syncInterval.OnInterval += OnInterval;

            _knockback = GetComponent<PXKnockback>();
            
            MessageDispatcher.AddListener("UsingUI", HandleUIUsage);
        }

        private void OnDestroy()
        {
            MessageDispatcher.RemoveListener("AddStun", AddSmoothStun);
            MessageDispatcher.RemoveListener("RemoveStun", RemoveSmoothStun);
            MessageDispatcher.RemoveListener("UsingUI", HandleUIUsage);
        }

        /// <summary>
        /// These messages reuse isUsingUI, which feeds Paralyzed.
        /// </summary>
        void AddSmoothStun(IMessage msg)
        {
            if (!hasAuthority)
            {
                return;
            }

            isUsingUI = true;
        }

        void RemoveSmoothStun( IMessage msg)
        {
            if (!hasAuthority)
            {
                return;
            }

            isUsingUI = false;
        }

        void HandleUIUsage(IMessage message)
        {
            // The message data must be a bool or this cast throws.
            var onUse = (bool) message.Data;
            isUsingUI = onUse;
        }
        
        void OnInterval()
        {
            CmdSyncSwift(isStunned, isCold);
        }

        /// <summary>
        /// Runs on the server: a server copy without authority takes the values, then every client
        /// is told.
        /// </summary>
        [Command]
        void CmdSyncSwift(bool isStunned, bool isCold)
        {
            if (!hasAuthority)
            {
                this.isStunned = isStunned;
                this.isCold = isCold;
            }
            
            RpcSyncSwift(isStunned, isCold);
        }

        [ClientRpc]
        void RpcSyncSwift(bool isStunned, bool isCold)
        {
            // The authority client keeps its own timer-driven flags and ignores the echo.
            if (!hasAuthority)
            {
                this.isStunned = isStunned;
                this.isCold = isCold;
            }
        }
        
        void LoadParticles()
        {
            // Each StatusFollower is tied to this transform and sprite; StatusConfigs.Instance and
            // sprite must be set by Start.
            _stunFx = LeanPool.Spawn(StatusConfigs.Instance.stunParticle).GetComponent<Misc.StatusFollower>().Init(transform, sprite.sprite);
            _coldFx = LeanPool.Spawn(StatusConfigs.Instance.coldParticle).GetComponent<Misc.StatusFollower>().Init(transform, sprite.sprite);
            _deepColdFx = LeanPool.Spawn(StatusConfigs.Instance.deepColdParticle).GetComponent<Misc.StatusFollower>().Init(transform, sprite.sprite);
        }

        void ProcessParticles()
        {
            if (isStunned)
            {
                if (!_stunFx.isPlaying)
                {
                    _stunFx.Play();
                }
            }
            else
            {
                _stunFx.Stop();
            }

            // Plain cold and deep cold are exclusive, while the stun effect also plays during deep
            // cold because deep cold needs isStunned.
            if (isCold && !IsDeepCold)
            {
                if (!_coldFx.isPlaying)
                {
                    _coldFx.Play();
                }
            }
            else
            {
                _coldFx.Stop();
            }

            if (IsDeepCold)
            {
                if (!_deepColdFx.isPlaying)
                {
                    _deepColdFx.Play();
                }
            }
            else
            {
                _deepColdFx.Stop();
            }
        }

        private void Update()
        {
            ProcessParticles();
            
            if (!hasAuthority) return;
            
            _swiftTimer.Evaluate();
            _slowTimer.Evaluate();
            _stunTimer.Evaluate();
            _coldTimer.Evaluate();

            // The flags are overwritten from the timers each frame, so setting them by hand on the
            // authority lasts only one frame.
            isSwift = _swiftTimer.Waiting;
            isSlow = _slowTimer.Waiting;
            isStunned = _stunTimer.Waiting;
            isCold = _coldTimer.Waiting;

            _syncInterval.Evaluate();
        }

        #region Slow
        /// <summary>
        /// The old slow is removed first, so a new slow replaces rather than adds, and its timer
        /// restarts with the new duration.
        /// </summary>
        public void AddSlow(float value, float timing, AttributeType type)
        {
            Stats.Instance.moveSpeed.RemoveModifier(slowSource);
            Stats.Instance.moveSpeed.AddModifier(new AttributeModifier(-value, slowSource, type));
            
            _slowTimer.ClearTimer();
            _slowTimer.StartTimer(timing);
        }

        public void RemoveSlow()
        {
            Stats.Instance.moveSpeed.RemoveModifier(slowSource);
        }
        #endregion

        #region Swift

        public void AddSwift(float value, float timing, AttributeType type)
        {
            Stats.Instance.moveSpeed.RemoveModifier(swiftSource);
            Stats.Instance.moveSpeed.AddModifier(new AttributeModifier(value, swiftSource, type));

            _swiftTimer.ClearTimer();
            _swiftTimer.StartTimer(timing);
        }

        void RemoveSwift()
        {
            Stats.Instance.moveSpeed.RemoveModifier(swiftSource);
        }
        #endregion

        #region SmartStun

        /// <summary>
        /// Runs on every client; cancelling the pending end first means a new smart stun restarts
        /// the full duration.
        /// </summary>
        [ClientRpc]
        public void RpcAddSmartStun(float timing)
        {
            CancelInvoke("EndSmartStun");
            
            smartStunFxInstance?.SetActive(true);
            smartStunFxInstance?.GetComponent<ParticleSystem>().Play();
            smartStunFxInstance?.GetComponent<AudioSource>().Play();
            
            Invoke("EndSmartStun", timing);

            if (!hasAuthority) return;
            
            // Only the authority sets the flag and enters cast state; EndSmartStun undoes both.
            isSmartStun = true;
            Character.Instance.StartCast();
        }

        public void EndSmartStun()
        {
            smartStunFxInstance?.SetActive(false);
            smartStunFxInstance?.GetComponent<ParticleSystem>().Stop();

            if (!hasAuthority) return;
            
            isSmartStun = false;
            Character.Instance.EndCast();
        }

        #endregion
       

        #region Stun

        /// <summary>
        /// OnEnterStun fires on every call, even during a stun; the timer restarts from the new
        /// duration rather than adding to it.
        /// </summary>
        public void AddStun(float timing)
        {
            OnEnterStun?.Invoke();
            
            _stunTimer.ClearTimer();
            _stunTimer.StartTimer(timing);
        }

        public void RemoveStun()
        {
            // OnExitStun fires only if a stun timer is actually running.
            if (!_stunTimer.Waiting) return;
            OnExitStun?.Invoke();
            
            _stunTimer.ClearTimer();
        }

        #endregion

        #region Cold

        public void AddCold(float timing)
        {
            // Once three stacks are reached, further cold is ignored until RemoveCold resets the
            // count.
            if (coldStacks > 2)
            {
                return;
            }
            
            coldStacks++;
            
            bool isDeepCold = false;
            
            // The first stack applies cold1Slow, the second replaces it with cold2Slow, and the
            // third drops the slow and stuns for cold3StunDuration.
            switch (coldStacks)
            {
                case 1:
                    AddColdSlow(StatusConfigs.Instance.cold1Slow);
                    break;
                case 2:
                    AddColdSlow(StatusConfigs.Instance.cold2Slow);
                    break;
                default:
                    Stats.Instance.moveSpeed.RemoveModifier(coldSource);
                    AddStun(StatusConfigs.Instance.cold3StunDuration);
                    isDeepCold = true;
                    break;
            }
            
            _coldTimer.ClearTimer();
            // The third stack matches the cold timer to the stun so both end together, keeping
            // IsDeepCold true for the whole stun.
            _coldTimer.StartTimer(isDeepCold ? StatusConfigs.Instance.cold3StunDuration : timing);
        }

        public void AddColdSlow(float value)
        {
            Stats.Instance.moveSpeed.RemoveModifier(coldSource);
            // Applied as a negative percentage under the cold key, replacing any earlier cold
            // slow.
            Stats.Instance.moveSpeed.AddModifier(new AttributeModifier(-value, coldSource, AttributeType.Percentage));
        }

        /// <summary>
        /// Called when the cold timer ends; at three stacks it also ends the stun, then the count
        /// returns to zero.
        /// </summary>
        public void RemoveCold()
        {
            Stats.Instance.moveSpeed.RemoveModifier(coldSource);

            if (coldStacks > 2)
            {
                RemoveStun();
            }

            coldStacks = 0;
        }

        #endregion
    }
}
