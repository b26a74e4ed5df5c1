/*
 * Runs stun and sleep states. The server starts a timer per paralyze, and the synced stunned and
 * sleeped flags drive the particle effects on every peer. A paralyze is applied after a 0.1-second
 * delay. It clears when the timer ends, or early when a sleeping entity takes damage.
 */
using Lean.Pool;
using Mirror;
using Dravirel.Helpers;
using Dravirel.RPG.Misc;
using System.Collections;
using UnityEngine;

namespace Dravirel.RPG
{
    public class Stun : NetworkBehaviour
    {
        private IHealth _health;
        [SyncVar]
        public bool stunned = false;
        [SyncVar]
        public bool sleeped = false;
        /// <summary>
        /// Reads the local timer, which only the server advances through Evaluate.
        /// </summary>
        public bool Paralyzed
        {
            get
            {
                return paralizeTimer.Waiting;
            }
        }
        PXTimer paralizeTimer;
        public float time;
        private Coroutine _paralyzeRoutine;

        ParticleSystem _stunFx;
        ParticleSystem _sleepFx;
        SpriteRenderer _sprite;
        private void Awake()
        {
            paralizeTimer = new PXTimer();
        }
        

        private void Start()
        {
            _sprite = GetComponent<SpriteRenderer>();
            // Both effects are spawned on every peer from the entity's current sprite; the timer
            // and damage hooks below are added only on the server.
            _stunFx = LeanPool.Spawn(StatusConfigs.Instance.stunParticle).GetComponent<StatusFollower>().Init(transform, _sprite.sprite);
            _sleepFx = LeanPool.Spawn(StatusConfigs.Instance.sleepParticle).GetComponent<StatusFollower>().Init(transform, _sprite.sprite);

            if (!isServer)
                return;
            paralizeTimer.OnTimerEnd += ClearParalyze;
            _health = GetComponent<IHealth>();
            _health.OnDamage += RemoveSleepOnDamage;
        }

        void RemoveSleepOnDamage()
        {
            if (!isServer)
                return;
            // Damage ends sleep only; a stun runs its full time.
            if(Paralyzed && sleeped)
            {
                paralizeTimer.ClearTimer();
                ClearParalyze();
            }
        }
        private void Update()
        {
            if (sleeped || stunned)
            {
                // Sleep is checked first, so its effect wins if both flags are set, and the other
                // effect is stopped so only one plays.
                if (sleeped)
                {
                    if (!_sleepFx.isPlaying)
                        _sleepFx.Play();
                    _stunFx.Stop();
                }
                else
                {
                    if (!_stunFx.isPlaying)
                        _stunFx.Play();
                    _sleepFx.Stop();
                }
            }
            else
            {
                _sleepFx.Stop();
                _stunFx.Stop();
            }

            if (!isServer)
                return;

            paralizeTimer.Evaluate();
        }

        public void AddParalyze(ParalyzeType type, float time)
        {
            // Only the latest call applies: a Stun followed by a Sleep 0.05 seconds later leaves
            // only the Sleep, because the first routine is stopped before its delay ends.
            if (_paralyzeRoutine != null) StopCoroutine(_paralyzeRoutine);
            _paralyzeRoutine = StartCoroutine(ParalyzeRoutine(type, time));
        }

        IEnumerator ParalyzeRoutine(ParalyzeType type, float time)
        {
            yield return new WaitForSeconds(.1f);
            // A new paralyze replaces any running one and restarts the timer with the new time
            // instead of adding to it.
            if (paralizeTimer.Waiting)
                paralizeTimer.ClearTimer();
            sleeped = type == ParalyzeType.Sleep;
            stunned = type == ParalyzeType.Stun;
            this.time = time;
            paralizeTimer.StartTimer(time);
        }

        void ClearParalyze()
        {
            sleeped = stunned = false;
        }
    }
}
