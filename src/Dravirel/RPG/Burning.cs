/*
 * Tracks burning damage on a networked object, and the server is the only place where stacks live.
 * Each AddBurning call creates an independent BurningStack with its own lifetime timer and damage
 * interval, so several casters or repeated hits burn in parallel. The server's Update advances
 * every stack, drops finished ones and publishes the count and isBurning through SyncVars. Every
 * copy, client or server, then starts or stops the pooled burn particle from isBurning. Each
 * damage tick hurts the local IHealth and tells clients through RpcBurning, which raises
 * OnBurnDamage with the caster ID.
 */
using Mirror;
using Dravirel.Helpers;
using Dravirel.RPG.Misc;
using System.Collections.Generic;
using UnityEngine;
using Lean.Pool;

namespace Dravirel.RPG
{
    using Time = UnityEngine.Time;
    public class Burning : NetworkBehaviour
    {
        [SyncVar] public bool isBurning;
        [SyncVar] public int stacks;

        private List<BurningStack> _burningStacks = new List<BurningStack>();
        private IHealth _health;
        private SpriteRenderer _sprite;
        private ParticleSystem burnParticle;
        
        public event BurningEventHandler OnBurnDamage;

        void Start()
        {
            _sprite = GetComponent<SpriteRenderer>();
            burnParticle = LeanPool.Spawn(StatusConfigs.Instance.burningParticle).GetComponent<StatusFollower>().Init(transform, _sprite.sprite);
            // Only the server resolves health and subscribes to death, so AddBurning and damage
            // ticks need to run on the server, where _health is set.
            if(isServer == false) return;
            
            _health = GetComponent<IHealth>();
            _health.OnDeath += ClearStacks;
        }

        void Update()
        {
            if(isBurning)
            {
                if(burnParticle.isPlaying == false) burnParticle.Play();
            }else{
                burnParticle.Stop();
            }

            if(isServer == false) return;
            EvaluateStacks();
            // The stack count is refreshed after evaluation, so a stack flagged during this frame
            // still counts until the next frame's RemoveAll.
            stacks = _burningStacks.Count;
            isBurning = stacks > 0;
        }

        private void EvaluateStacks()
        {
            // Finished stacks are only flagged, because RemoveStack runs inside the foreach below
            // and removing from the list there would invalidate the enumerator. They are dropped
            // here on the next pass instead.
            _burningStacks.RemoveAll(s => s.toRemove);

            foreach (var item in _burningStacks)
            {
                item.Evaluate();
            }
        }

        /// <summary>
        /// The signature matches the OnDeath handler, and its four values are unused here.
        /// </summary>
        private void ClearStacks(float a, float b, float c, float d)
        {
            foreach (var item in _burningStacks)
            {
                item.Stop();
            }
            _burningStacks.Clear();
        }

        public void AddBurning(float damage, int casterID, int timing)
        {
            _burningStacks.Add(new BurningStack(ApplyStackDamage, RemoveStack, timing, casterID, damage, Time.time));
        }

        private void ApplyStackDamage(BurningStack stack)
        {
            _health.RemoveHP(stack.damage, DamageType.Magic, false);
            RpcBurning(stack.casterID, stack.damage);
        }

        [ClientRpc]
        public void RpcBurning(int casterID, float damage)
        {
            // Damage is rounded to an int for listeners, so fractional tick damage shows as whole
            // numbers.
            OnBurnDamage?.Invoke(casterID, Mathf.RoundToInt(damage));
        }

        private void RemoveStack(BurningStack stack)
        {
            stack.toRemove = true;
            stack.Stop();
        }

        public void StopBurning()
        {
            foreach (var item in _burningStacks)
            {
                item.Stop();
            }
            _burningStacks.Clear();
        }
    }

    public class BurningStack
    {
        public bool toRemove;
        private PXTimer _timer;
        private PXInterval _interval;
        private BurningStackHandler damageHandler;
        private BurningStackHandler removalHandler;

        public int timing;
        public int casterID;
        public float damage;
        public float index;

        public BurningStack(BurningStackHandler damageHandler, BurningStackHandler removalHandler, int timing, int casterID, float damage, float index)
        {
            this.damageHandler = damageHandler;
            this.removalHandler = removalHandler;
            this.timing = timing;
            this.casterID = casterID;
            this.damage = damage;
            this.index = index;
            _timer = new PXTimer();
            _timer.OnTimerEnd += this.OnTimerEnd;
            _timer.StartTimer(timing, false);
            _interval = new PXInterval(StatusConfigs.Instance.burningTickTime);
            _interval.OnInterval += this.ApplyDamage;
            _interval.StartInterval();
        }
        
        private void OnTimerEnd()
        {
            removalHandler.Invoke(this);
        }

        private void ApplyDamage()
        {
            damageHandler.Invoke(this);
        }

        public void Evaluate()
        {
            _timer.Evaluate();
            _interval.Evaluate();
        }

        public void Stop()
        {
            _timer.ClearTimer();
            _interval.StopInterval();
        }
    }
}
