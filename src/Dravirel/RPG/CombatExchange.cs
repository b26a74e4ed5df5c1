/*
 * A networked hub for combat side effects. The server listens for "ServerMobDeath" and broadcasts
 * it; each client spawns a pooled death effect and grants quest progress, XP and gold if its local
 * player is within 200 units. The remaining methods turn entity id strings into entities through
 * NIDManager.Main and apply damage, healing, burning, paralysis or slow to the matching component.
 * Missing entities or components are silently ignored.
 */
using System.Collections.Generic;
using Lean.Pool;
using Mirror;
using Dravirel.Economy;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG.Enemies;
using Dravirel.RPG.Misc;
using UnityEngine;
using com.ootii.Messages;

namespace Dravirel.RPG
{
    public class CombatExchange : NetworkBehaviour
    {
        /// <summary>
        /// Static, so these values are shared by every instance rather than stored per object.
        /// </summary>
        public static bool melting = false;
        public static bool meltingMagic = false;
        public static float hitboxShortageTime = .25f;
        
        public static CombatExchange Instance;
        //diminuidores
        public float MeltingReduction => meltingReduction / 100f;
        public float MeltingMagicReduction => meltingMagicReduction / 100f;
        public float meltingReduction = 10f;
        public float meltingMagicReduction = 10f;
        [Header("CombatFX")] public GameObject bloodPlagueFx;
        public GameObject holyHealFx;
        public GameObject JudgmentFx;
        public GameObject BloodPlagueSensor;
        [Header("DeathFX")] public List<GameObject> deathFx = new List<GameObject>();

        private void Start()
        {
            // Every peer sets Instance, but only the server subscribes to mob deaths.
            Instance = this;
            if (!isServer)
                return;
            MessageDispatcher.AddListener("ServerMobDeath", OnMobDeath);
        }

        private void OnDestroy()
        {
            MessageDispatcher.RemoveListener("ServerMobDeath", OnMobDeath);
        }

        private void OnMobDeath(IMessage message)
        {
            var data = (EnemyDeathData)message.Data;
            // Unpacks the death data into RPC arguments so that every client receives the same
            // values.
            RpcOnMobDeath(data.deathPosition, data.xp, data.gold, data.deathParticleType,data.mobLevel, data.name);
        }
        
        [ClientRpc]
        public void RpcOnMobDeath(Vector3 position, int xp, int gold,DeathParticleType deathParticleType, int mobLevel, string title)
        {
            GameObject fx = null;
            try
            {
                // deathParticleType is used as an index into deathFx. An index out of range or a
                // failed spawn is swallowed, so rewards still run with no effect shown.
                fx = LeanPool.Spawn(deathFx[(int)deathParticleType]);
            }
            catch (System.Exception)
            {
            }

            if (fx != null)
            {
                fx.GetComponent<EnemyDeathFX>().Initialize(position);
            }

            //Calculando distancia
            if (Stats.Instance != null)
            {
                // Vector2.Distance ignores z. Only a client whose own player is within 200 units
                // gets the rewards.
                if (Vector2.Distance(position, Stats.Instance.transform.position) <= 200f)
                {
                    // Removing "(Clone)" makes the quest message carry the prefab's name.
                    title = title.Replace("(Clone)","");
                    MessageDispatcher.SendMessage(gameObject, "QuestMobDeath", title,0);
                    LevelManager.Instance.SendXP(xp,mobLevel);
                    // Example: 10 gold at a rate of 0.5 adds floor(5) for a total of 15.
                    gold += (int)Mathf.Floor(gold * Wallet.Instance.Rate);
                    Wallet.Instance.AddMoney(gold);
                }
            }
        }

        [ClientRpc]
        public void RpcAddXp(Vector3 position, int xp)
        {
            if (Stats.Instance != null)
            {
                if (Vector2.Distance(position, Stats.Instance.transform.position) <= 200f)
                {
                    // The bonus is gatheringPower.Current divided by 10, truncated, so 35 adds 3.
                    // The level passed is a fixed 100.
                    LevelManager.Instance.SendXP(xp + (int)(Stats.Instance.gatheringPower.Current/10), 100);
                }
            }
        }

        public void AddXpToAll(Vector3 position,int xp)
        {
            RpcAddXp(position,xp);
        }
        
        [ClientRpc]
        public void RpcShowHolyHeal(Vector3 position)
        {
            // The pooled effect is returned to the pool after 2 seconds.
            LeanPool.Despawn(LeanPool.Spawn(holyHealFx, position, Quaternion.identity,null),2);
        }
        
        public void ShowHolyHeal(Vector3 position)
        {
            RpcShowHolyHeal(position);
        }

        public void ApplyDamage(string id, float damage, DamageType type, bool isCritical, bool applyKnockback,
            float knockbackForce, int knockbackDirection, Elements element)
        {
            // int.Parse throws FormatException on a non-numeric id before any lookup happens.
            var idParsed = int.Parse(id);
            
            var target = NIDManager.Main.GetEntity(idParsed);
            if (target != null)
            {
                var targetHealth = target.GetComponent<IHealth>();
                if (targetHealth != null)
                {
                    targetHealth.RemoveHP(damage, type,isCritical);
                    // Knockback needs both an ITarget and a non-null Knockback. Without them only
                    // the damage is applied.
                    if (applyKnockback)
                    {
                        var targetController = target.GetComponent<ITarget>();
                        if (targetController != null)
                        {
                            if (targetController.Knockback != null)
                            {
                                targetController.Knockback.ApplyKnockback(knockbackDirection, knockbackForce);

                            }
                        }
                    }
                    
                }
            }
        }

        public void ApplyCure(string id, float heal)
        {
            var idParsed = int.Parse(id);
            
            var target = NIDManager.Main.GetEntity(idParsed);
            if (target != null)
            {
                var targetHealth = target.GetComponent<IHealth>();
                if (targetHealth != null)
                {
                    targetHealth.AddHP(heal);
                }
            }
        }

        public void AddBurning(string targetId,string casterId, float damage,int timing)
        {
            var idParsed = int.Parse(targetId);
            
            var target = NIDManager.Main.GetEntity(idParsed);
            if (target != null)
            {
                var targetPortion = target.GetComponent<Burning>();
                if (targetPortion != null)
                {
                    // The caster id is parsed the same way, so a non-numeric caster also throws.
                    targetPortion.AddBurning(damage,int.Parse(casterId),timing);
                }
            }
        }

        public void AddParalyze(string targetId, ParalyzeType type, float timer)
        {
            var idParsed = int.Parse(targetId);
            
            var target = NIDManager.Main.GetEntity(idParsed);
            if (target != null)
            {
                var targetPortion = target.GetComponent<Stun>();
                if (targetPortion != null)
                {
                    targetPortion.AddParalyze(type, timer);
                }
            }
        }
        
        public void AddSlow(string targetId, float amount, float timer)
        {
            var idParsed = int.Parse(targetId);
            
            var target = NIDManager.Main.GetEntity(idParsed);
            if (target != null)
            {
                var targetPortion = target.GetComponent<StatsModifier>();
                if (targetPortion != null)
                {
                    // The slow is applied as a timed move speed modifier on the target's
                    // StatsModifier.
                    targetPortion.AddMoveSpeedModifier("targetId", amount, timer);
                }
            }
        }
    }
}
