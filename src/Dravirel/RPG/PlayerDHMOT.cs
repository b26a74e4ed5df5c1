/*
 * Holds the local player's timed effects: burning and poison damage, health and mana restoration,
 * splendor healing, splendor protection and a death penalty. Every copy of the player spawns the
 * status particles and shows them from isBurning and isPoisoned. Only the copy with authority runs
 * the ActionOverTime effects in ComputeStatus, and once a second it sends its flags through
 * CmdSyncStatus so the server relays them to other clients with RpcSyncStatus. The Add methods
 * replace an existing effect of the same kind instead of stacking, and each tick goes to the
 * Hurtbox, Health or Mana singleton.
 */
using com.ootii.Messages;
using Lean.Pool;
using Mirror;
using Dravirel.Helpers;
using Dravirel.RPG.Misc;
using UnityEngine;

namespace Dravirel.RPG
{
    public class PlayerDHMOT : NetworkBehaviour
    {
        public static PlayerDHMOT Instance;

        /// <summary>
        /// Seconds until RemoveDeathPenalty runs, since this value is passed to Invoke.
        /// </summary>
        public float deathPenaltyTime = 200;
        public bool hasSplendorProtection;
        public bool hasDeathPenalty;
        public bool isBurning, isPoisoned, isRestoring, isRestoringMana;

        PXTimer _splendorTimer = new PXTimer();

        public bool hasSplendor
        {
            get
            {
                return _splendorTimer.Waiting;
            }
        }

        //DOT
        ActionOverTime _burning, _poison;

        //HOT
        ActionOverTime _restoration;

        //MOT
        ActionOverTime _mana;

        [SerializeField] private SpriteRenderer _sprite;
        private ParticleSystem _burningFx, _poisonFx;

        PXInterval _syncInterval;

        private GameObject splendorInstance;

        /// <summary>
        /// Only the damage effects are stopped and dropped, while restoration and mana keep
        /// running. With the fields null, ComputeStatus reports both flags false on the next frame.
        /// </summary>
        public void RemoveAllStatuses()
        {
            _burning?.Stop();
            _poison?.Stop();
            _burning = null;
            _poison = null;
        }

        void Start()
        {
            splendorInstance = LeanPool.Spawn(StatusConfigs.Instance.splendorParticle, new Vector3(transform.position.x, transform.position.y + 3f, transform.position.z), Quaternion.identity, transform);
            _burningFx = LeanPool.Spawn(StatusConfigs.Instance.burningParticle).GetComponent<StatusFollower>().Init(transform, _sprite.sprite);
            _poisonFx = LeanPool.Spawn(StatusConfigs.Instance.poisonParticle).GetComponent<StatusFollower>().Init(transform, _sprite.sprite);

            // Particles exist on every copy, but the static Instance and the sync interval are
            // only set up on the authority copy, so remote copies never run ComputeStatus or send
            // syncs.
            if(!hasAuthority) return;
            Instance = this;
            _syncInterval = new PXInterval(1f);
            _syncInterval.OnInterval += this.OnSync;
            _syncInterval.StartInterval();

        }

        private void OnSync()
        {
            CmdSyncStatus(isBurning, isPoisoned);
        }

        [ClientRpc]
        public void RpcSyncStatus(bool isBurning, bool isPoisoned)
        {
            if(hasAuthority) return;
            this.isBurning = isBurning;
            this.isPoisoned = isPoisoned;
        }

        [Command]
        public void CmdSyncStatus(bool isBurning, bool isPoisoned)
        {
            // A server without authority over this player stores the reported flags, while a host
            // that owns it has already computed them locally.
            if(!hasAuthority)
            {
                this.isBurning = isBurning;
                this.isPoisoned = isPoisoned;
            }
            RpcSyncStatus(isBurning, this.isPoisoned);
        }

        /// <summary>
        /// Any client may call this, and the RPC then applies protection only on the owning copy.
        /// </summary>
        [Command(requiresAuthority = false)]
        public void CmdAddSplendorProtection(float time)
        {
            RpcAddSplendorProtection(time);
        }

        [ClientRpc]
        public void RpcAddSplendorProtection(float time)
        {
            if(!hasAuthority) return;
            hasSplendorProtection = true;
            // Cancelling first restarts the countdown, so a second grant extends protection to the
            // new time instead of ending at the old one.
            CancelInvoke("RemoveSplendorProtection");
            Invoke("RemoveSplendorProtection", time);
        }

        public void RemoveSplendorProtection()
        {
            hasSplendorProtection = false;
        }

        public void AddSplendor(float time)
        {
            _splendorTimer.ClearTimer();
            _splendorTimer.StartTimer(time, false);
            // Unsubscribing and then subscribing keeps exactly one ClearSplendor handler and one
            // message listener, however often AddSplendor is called.
            _splendorTimer.OnTimerEnd -= this.ClearSplendor;
            _splendorTimer.OnTimerEnd += this.ClearSplendor;
            MessageDispatcher.RemoveListener("OnSplendorHeal", this.OnSplendorHeal);
            MessageDispatcher.AddListener("OnSplendorHeal", this.OnSplendorHeal);
        }

        private void ClearSplendor()
        {
            // Called when the splendor timer ends, so heal messages stop being handled until
            // AddSplendor runs again.
            MessageDispatcher.RemoveListener("OnSplendorHeal", this.OnSplendorHeal);
        }

        private void OnSplendorHeal(IMessage message)
        {
            // The message data must be a float heal amount. The heal is sent for this player's
            // network ID only while splendor is still active.
            if(hasSplendor)
            {
                Stats.Instance.CmdShowHolyHeal(transform.position);
                var data = (float)message.Data;
                HitboxManager.Instance.CmdSendHeal(data, GetComponent<MONNetwork.Core.NoyahID>().GetID());
            }
        }

        void Update()
        {
            // The splendor timer runs on every copy, but it only starts where AddSplendor was
            // called.
            _splendorTimer.Evaluate();
            if(hasSplendor)
            {
                splendorInstance.SetActive(true);
            }else{
                splendorInstance.SetActive(false);
            }
            ShowParticles();
            
            if(!hasAuthority) return;
            ComputeStatus();
            _syncInterval.Evaluate();
        }


        private void ShowParticles()
        {
            if(isBurning)
            {
                if(_burningFx.isPlaying == false) _burningFx.Play();
            }else{
                _burningFx.Stop();
            }

            if(isPoisoned)
            {
                if(_poisonFx.isPlaying == false)
                {
                    _poisonFx.Play();
                }
            }else{
                _poisonFx.Stop();
            }
        }

        private void ComputeStatus()
        {
            if (_burning != null)
            {
                // Evaluate drives the timer and the tick interval. An expired effect stays
                // assigned, and its flag follows Valid rather than the field being null.
                _burning.Evaluate();
                isBurning = _burning.Valid;
            }
            else
            {
                isBurning = false;
            }

            if (_poison != null)
            {
                _poison.Evaluate();
                isPoisoned = _poison.Valid;
            }
            else
            {
                isPoisoned = false;
            }

            if (_restoration != null)
            {
                _restoration.Evaluate();
                isRestoring = _restoration.Valid;
            }
            else
            {
                isRestoring = false;
            }

            if (_mana != null)
            {
                _mana.Evaluate();
                isRestoringMana = _mana.Valid;
            }
            else
            {
                isRestoringMana = false;
            }
        }

        public void AddBurning(float damage, float timing)
        {
            if(_burning != null)
            {
                // Stopping the old effect ends its interval, and the new one starts with the full
                // timing, so reapplying refreshes duration and value instead of adding a second
                // burn.
                _burning.Stop();
            }

            _burning = new ActionOverTime(timing, damage, this.DOT);
        }

        public void AddPoison(float damage, float timing)
        {
            if (_poison != null)
            {
                _poison.Stop();
            }

            _poison = new ActionOverTime(timing, damage, this.DOT);
        }

        public void AddRestoration(float value, float timing)
        {
            if (_restoration != null)
            {
                _restoration.Stop();
            }

            _restoration = new ActionOverTime(timing, value, this.HOT);
        }

        public void AddMana(float value, float timing)
        {
            if (_mana != null)
            {
                _mana.Stop();
            }

            _mana = new ActionOverTime(timing, value, this.MOT);
        }

        public void DOT(ActionOverTime action)
        {
            // Shared by burning and poison, so both deal magical damage equal to the effect's
            // value on each tick.
            Hurtbox.Instance.ApplyMagicalDamage(action.value);
        }

        public void HOT(ActionOverTime action)
        {
            Health.Instance.Add(action.value);
        }

        public void MOT(ActionOverTime action)
        {
            Mana.Instance.Add(action.value);
        }

        public void ApplyDeathPenalty()
        {
            // Both attack stats get a -50 percentage modifier under one name, which
            // RemoveDeathPenalty later removes by that name.
            Stats.Instance.attack.AddModifier(new AttributeModifier(-50, "DeathPenalty", AttributeType.Percentage));
            Stats.Instance.magicAttack.AddModifier(new AttributeModifier(-50, "DeathPenalty", AttributeType.Percentage));
            hasDeathPenalty = true;
            // Cancelling any pending removal restarts the deathPenaltyTime countdown when the
            // penalty is applied again.
            CancelInvoke("RemoveDeathPenalty");
            Invoke("RemoveDeathPenalty", deathPenaltyTime);
        }

        public void RemoveDeathPenalty()
        {
            hasDeathPenalty = false;
            Stats.Instance.attack.RemoveModifier("DeathPenalty");
            Stats.Instance.magicAttack.RemoveModifier("DeathPenalty");
        }
    }

}
