/*
 * Owns a player's hitboxes and relays their hits over the network. With authority, Start
 * initializes the listed hitboxes, and AddHitbox and RemoveHitbox manage hitboxes at runtime. Each
 * hitbox's OnHit is wired to local messages keyed by the owner's ID, and to a Command whose
 * ClientRpc repeats the hitbox name on other clients. SendHit and the status helpers wrap Mirror
 * Commands that hand the work to CombatExchange on the server, so they are called from the owning
 * client.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using Mirror;
using Dravirel.MONNetwork.Core;
using Dravirel.UI.RPG;
using UnityEngine;

namespace Dravirel.RPG
{
    public class HitboxManager : NetworkBehaviour
    {
        /// <summary>
        /// Assigned only on the instance with authority, after its hitboxes are initialized.
        /// </summary>
        public static HitboxManager Instance;
        public List<HitboxData> hitboxes = new List<HitboxData>();
        private NoyahID _noyahID;
        [Header("IF is rhys - Runtime only")]
        public bool hasSplendor;
        public float splendorPercentage;
        void Start()
        {
            // Fetched before the authority check because RpcSendEventToOthers uses it on
            // non-owning clients.
            _noyahID = GetComponent<NoyahID>();
            if(!hasAuthority)
                return;
            // register all hitboxes for messages
            InitializeHitboxes();
            Instance = this;
        }

        void InitializeHitboxes()
        {
            foreach(HitboxData h in hitboxes)
            {
                h.hitbox.init = true;
                h.hitbox.name = h.name;
                h.hitbox.OnHit += new Hitbox.OnHitHandler(OnHitboxHits);
                h.hitbox.manager = this;
                h.hitbox.internalName = h.internalName;
                // Fires only after manager, names and init are set, so ready handlers see a usable
                // hitbox.
                h.hitbox.OnHitboxReady?.Invoke();
            }
        }

        /// <summary>
        /// The one name serves as both name and internalName; calls without authority do nothing.
        /// </summary>
        public void AddHitbox(Hitbox ht, string name)
        {
            if(!hasAuthority)
                return;
            HitboxData hd = new HitboxData 
            {
                hitbox = ht,
                name = name,
                internalName = name
            };
            hd.hitbox.init = true;
            hd.hitbox.name = hd.name;
            hd.hitbox.OnHit += new Hitbox.OnHitHandler(OnHitboxHits);
            hd.hitbox.manager = this;
            hd.hitbox.internalName = hd.internalName;
            hd.hitbox.OnHitboxReady?.Invoke();
            hitboxes.Add(hd);
        }

        public void RemoveHitbox(string name)
        {
            if(!hasAuthority)
                return;
            HitboxData data = hitboxes.FirstOrDefault(h => h.name.Equals(name));
            if(data != null)
            {
                data.hitbox.OnHit -= OnHitboxHits;
                data.hitbox.Disable();
                // If names repeat, every matching entry leaves the list, but only the first is
                // unsubscribed and disabled.
                hitboxes.RemoveAll(h => h.name.Equals(name));
            }
        }

        void OnHitboxHits(Hitbox hitbox, float damage)
        {
            string defaultName = hitbox.name;
            // The owner's listeners get the internalName with the damage, then the hitbox name
            // with true.
            MessageDispatcher.SendMessage(hitbox.gameObject, _noyahID.GetID(), hitbox.internalName, damage, 0f);
            MessageDispatcher.SendMessage(hitbox.gameObject, _noyahID.GetID(), defaultName, true, 0f);
            // Other clients receive the same name with false, which lets listeners tell local hits
            // from relayed ones.
            CmdSendEventToOthers(defaultName);
        }

        [Command]
        public void CmdSendEventToOthers(string eventName)
        {
            RpcSendEventToOthers(eventName);
        }

        [ClientRpc]
        public void RpcSendEventToOthers(string eventName)
        {
            try {
            // The owner already dispatched this event locally, so it skips the relayed copy.
            if(hasAuthority)
            return;
            
            MessageDispatcher.SendMessage(this.gameObject, _noyahID.GetID(), eventName, false, 0f);
            } catch(Exception e)
            {
                Debug.Log("O Hitbox " + eventName + " ta bugado!");
            }
        }

        public void SendHit(Hitbox hitbox, float damage, string id, bool isCritical, bool applyKnockback, float knockbackForce, int knockbackDirection, Elements element = Elements.Physic)
        {
            if(hitbox.damage.intent == HitType.Damage)
            {
                CmdSendHit(damage, id, hitbox.damage.type, isCritical, applyKnockback, knockbackForce, knockbackDirection, element);
                // E.g. splendorPercentage 20 on 50 damage asks for a 10 heal, and 0 when the
                // percentage is unset.
                MessageDispatcher.SendMessage(this.gameObject, "OnSplendorHeal", damage * (splendorPercentage / 100), 0f);
            }
            else
                CmdSendHeal(damage, id);
        }

        public void StartSendHitDelayedRoutine(float value, ITarget tgt, Hitbox hitbox)
        {
            StartCoroutine(SendHitDelayed(value, tgt, hitbox));
        }
        IEnumerator SendHitDelayed(float value, ITarget tgt, Hitbox hitbox)
        {
            // The bonus popup and hit follow the main hit by 0.18 seconds, with no knockback and
            // direction 1.
            yield return new WaitForSeconds(0.18f);
            tgt.Target.GetComponent<DamagePopupManager>().ShowPopup(value, DamageType.Magic);
            SendHit(hitbox, value, tgt.GetID(), false, false, 0f, 1, Stats.Instance.weaponElement);
        }

        /// <summary>
        /// Runs on the server, where CombatExchange applies the damage to the target with that ID.
        /// </summary>
        [Command]
        public void CmdSendHit(float damage, string id, DamageType type, bool isCritical, bool applyKnockback, float knockbackForce, int knockbackDirection, Elements element)
        {
            CombatExchange.Instance.ApplyDamage(id, damage, type, isCritical,  applyKnockback, knockbackForce, knockbackDirection, element);
        }

        [Command]
        public void CmdSendHeal(float amount, string id)
        {
            
            CombatExchange.Instance.ApplyCure(id, amount);
        }

        /// <summary>
        /// The status helpers only forward to server Commands; duration is passed as an integer
        /// timing.
        /// </summary>
        public void AddBurningOn(string id, string casterId, float damage, int timing)
        {
            CmdSendBurning(damage, id, casterId, timing);
        }

        [Command]
        public void CmdSendBurning(float damage, string id, string casterId, int timing)
        {
            CombatExchange.Instance.AddBurning(id, casterId, damage, timing);
        }

        public void AddStunOn(string id, int timing)
        {
            CmdSendParalyze(id, ParalyzeType.Stun, timing);
        }

        public void AddSleepOn(string id, int timing)
        {
            CmdSendParalyze(id, ParalyzeType.Sleep, timing);
        }

        [Command]
        public void CmdSendParalyze(string id, ParalyzeType paralyzeType, int timing)
        {
            CombatExchange.Instance.AddParalyze(id, paralyzeType, timing);
        }

        public void AddSlowOn(string id, float percentage, int timing)
        {
            CmdSendSlow(id, percentage, timing);
        }

        [Command]
        public void CmdSendSlow(string id, float percentage, int timing)
        {
            CombatExchange.Instance.AddSlow(id, percentage, timing);
        }
    }
}
