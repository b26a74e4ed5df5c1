/*
 * Deals damage from a trigger collider whose source is an EnemyStats: trigger enter, or trigger
 * stay on tick boxes, runs HandleCollision, which filters out ground, a dead source, a suspended
 * body box, immune targets and excluded types or tags, then raises OnHurt and calls HandleDamage.
 * HandleDamage works out the hit (base plus scaled attack, critical roll, armor, element
 * resistance, optional absorption by a water summon), removes HP and then applies statuses,
 * knockback and retaliation. On the server, body boxes subscribe to the parent's DamageState or
 * PXKnockback events and use _stats.disableBodyBox to pause themselves, with a delayed
 * ReEnableHitbox to resume.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using Dravirel.TALSAREL.States;
using Dravirel.RPG.Enemies;
using Dravirel.RPG.Talents;
using Dravirel.UI.RPG;
using UnityEngine;

namespace Dravirel.RPG
{
    public delegate void HurtDamagerHandler();
    
    public class HurtDamager : MonoBehaviour
    {
        public bool tickBox;
        public bool isBodybox;
        public EnemyStats _stats;
        private Archetypes _archetypes;
        public float damage;
        public bool isMagicDamage;
        public bool active;
        public bool hurtsOnlyMobs;
        
        [Header("Knockback")]
        public bool applyKnockback;
        public List<StatusData> statuses = new List<StatusData>();
        public bool hurtsOnlyAllies = true;
        public float knockbackForce = 4f;
        
        private PXTimer _tickTimer = new PXTimer();
        
        public event HurtDamagerHandler OnHurt;
        public event HurtDelegate OnHurtPlayer;        
        
        [Header("Percentage")]
        public float percentage = 1f;
        public float scale = 1f;
        
        /// <summary>
        /// Flat damage plus attack or magic attack times scale, all times percentage; e.g. damage
        /// 10, Attack 20, scale 1, percentage 0.5 gives (10 + 20) * 0.5 = 15.
        /// </summary>
        public virtual float Damage => (isMagicDamage ? damage + _stats.MagicAttack * scale  : damage + _stats.Attack * scale) * percentage;

        public void Start()
        {
            _archetypes = _stats.GetComponent<Archetypes>();
            // Body-box event subscriptions are made only on the server instance of the source.
            if (_stats != null && _stats.isServer)
            {
                SearchDamageState();
            }
        }

        private void SearchDamageState()
        {
            // Only body boxes pause themselves; a parent DamageState takes precedence, and
            // PXKnockback is used only when there is no DamageState.
            if (isBodybox)
            {
                DamageState dmgState = transform.parent.GetComponent<DamageState>();
                if (dmgState != null)
                {
                    dmgState.OnEnterDamage += DamageStateOnOnEnterDamage;
                    dmgState.OnExitDamage += DamageStateOnOnExitDamage;
                }
                else
                {
                    PXKnockback knockback = transform.parent.GetComponent<PXKnockback>();
                    if (knockback != null)
                    {
                        knockback.OnKnockbackStart += Knockback;
                    }
                }
            }
        }

        private void Knockback()
        {
            if (_stats != null)
            {
                // Cancelling first leaves one pending re-enable, so repeated knockbacks push the
                // 1.55 s resume back instead of stacking.
                CancelInvoke("ReEnableHitbox");
                _stats.disableBodyBox = true;
                Invoke("ReEnableHitbox", 1.55f);
            }
        }

        private void DamageStateOnOnEnterDamage()
        {
            if (_stats != null)
            {
                // Entering the damage state pauses the body box with no timeout; the resume is
                // scheduled only by the exit handler.
                CancelInvoke("ReEnableHitbox");
                _stats.disableBodyBox = true;
            }
        }

        private void DamageStateOnOnExitDamage()
        {
            CancelInvoke("ReEnableHitbox");
            // Resumes the body box 1.2 s after the damage state ends, replacing any earlier
            // pending resume.
            Invoke("ReEnableHitbox", 1.2f);
        }

        private void ReEnableHitbox()
        {
            if (_stats != null)
            {
                _stats.disableBodyBox = false;
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Colliders on the spawner's ground layers never take part in damage.
            if (IsInLayerMask(other, GodSpawner.Instance.groundLayerMask))
            {
                return;
            }
            HandleCollision(other);
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            if (IsInLayerMask(other, GodSpawner.Instance.groundLayerMask))
            {
                return;
            }
            
            // Stay contacts deal damage only for tick boxes; _tickTimer is one per damager, not
            // per target, so a hit on any target restarts the 0.25 s wait that gates all of them.
            if (!_tickTimer.Waiting && tickBox)
            {
                HandleCollision(other, true);
            }
        }

        public bool IsInLayerMask(Collider2D obj, LayerMask layerMask)
        {
            // Tests the object's layer bit; e.g. layer 8 gives 1 << 8 = 256, and the result is
            // nonzero only if bit 8 is set in the mask.
            return (layerMask.value & (1 << obj.gameObject.layer)) > 0;
        }
        
        private void HandleCollision(Collider2D other, bool handleTick = false)
        {
            if (_stats != null)
            {
                if (_stats.IsDead)
                {
                    return;
                }
                // A body box paused by knockback or the damage state deals no damage until
                // ReEnableHitbox clears the flag.
                if (_stats.disableBodyBox && isBodybox)
                {
                    return;
                }
            }
            
            IHurtBox hurtBox = other.gameObject.GetComponent<IHurtBox>();
            if (hurtBox != null)
            {
                // The owning client reads the hurt box's own immunity; other clients read the
                // networked nImmune copy on the target's Immunity component.
                if (hurtBox.IsOwner)
                {
                    if (hurtBox.IsImmune)
                    {
                        return;
                    }
                }
                else
                {
                    if(hurtBox.GameObject != null)
                    {
                        Immunity immunity = hurtBox.GameObject.GetComponent<Immunity>();
                        if (immunity != null && immunity.nImmune)
                        {
                            return;
                        }
                    }
                }
                // With hurtsOnlyMobs set, only Player-type hurt boxes pass; with hurtsOnlyAllies
                // set (the default), Player-type hurt boxes are rejected.
                if (hurtsOnlyMobs && hurtBox.Type != HurtBoxType.Player)
                {
                    return;
                }
                if (hurtsOnlyAllies && hurtBox.Type == HurtBoxType.Player)
                {
                    return;
                }
                
                // Body boxes skip objects tagged NinnSummon or Lot.
                if (isBodybox && hurtBox.GameObject.CompareTag("NinnSummon"))
                {
                    return;
                }
                
                if (isBodybox && hurtBox.GameObject.CompareTag("Lot"))
                {
                    return;
                }
                
                // Only stay-triggered hits restart the tick wait; enter hits leave it alone.
                if (handleTick)
                {
                    _tickTimer.ClearTimer();
                    _tickTimer.StartTimer(0.25f);
                }
                // OnHurt fires on every instance that gets this far, even though HandleDamage then
                // returns early where the target is not owned.
                OnHurt?.Invoke();
                HandleDamage(hurtBox);
            }
        }
        
        /// <summary>
        /// Runs on the instance that owns the target, so damage is computed and applied once, by
        /// the client controlling the hurt box.
        /// </summary>
        public virtual void HandleDamage(IHurtBox targetHurtBox)
        {
            if (!targetHurtBox.IsOwner)
            {
                return;
            }
            
            if (targetHurtBox.IsImmune)
            {
                return;
            }
            
            // Exceptions from OnHurtPlayer listeners are swallowed so a failing listener cannot
            // stop the damage below.
            try
            {
                OnHurtPlayer?.Invoke(targetHurtBox.GameObject);
            }
            catch (Exception e)
            {
            }

            if (_stats != null)
            {
                if (isBodybox)
                {
                    // A body-box hit also reports the attack through the source's CmdAttackPlayer.
                    _stats.CmdAttackPlayer();
                }
            }

            bool isCritical = PXDice.GiveMe(_stats._critical);

            float finalDamage = Damage;
            if (isCritical)
            {
                // A critical hit multiplies by 2.25; e.g. 15 becomes 33.75 before armor.
                finalDamage *= 2.25f;
            }

            // Magic hits are reduced by magic armor and physical hits by armor, using the source's
            // level and the target's level.
            finalDamage = ArmorManager.Instance.ReduceDamage(finalDamage,
                isMagicDamage ? targetHurtBox.MagicArmor : targetHurtBox.Armor, _stats.currentLevel,
                targetHurtBox.Level);
            
            // The shell is checked before HP is removed, so a hit that breaks the shield still
            // skips knockback.
            bool isShielded = targetHurtBox.Health.GetShell() > 0;
            // Element resistance applies only to magic damage whose source archetype is not
            // Physic.
            if (isMagicDamage && _archetypes.element != Elements.Physic)
            {
                finalDamage = Stats.Instance.ApplyResistanceOnDamage(finalDamage, _archetypes.element);
            }
            
            // AfterHurt carries the damage after armor and resistance, before any Ocean Pact
            // absorption.
            MessageDispatcher.SendMessage(gameObject, "AfterHurt", new HurtInfo(finalDamage, _stats), 0);
            
            if (Hero.Instance.heroes == Heroes.Ninn && !_stats.immuneToRetalliation)
            {
                if(OceanPact.Instance != null && OceanPact.Instance.currentLevel > 0)
                {
                    if (WaterElemental.Instance != null)
                    {
                        if (WaterElemental.Instance.currentSummon != null)
                        {
                            // With absorption 30 and finalDamage 33.75, the summon takes 10.125
                            // and the player 23.625; the reduction stands even if the summon has
                            // no EnemyHealth.
                            float finalDmg = finalDamage * (OceanPact.Instance.damagePercentageAbsortion / 100f);
                            finalDamage -= finalDmg;
                            EnemyHealth enemyHealth = WaterElemental.Instance.currentSummon.GetComponent<EnemyHealth>();
                            if (enemyHealth != null)
                            {
                                try
                                {
                                    enemyHealth.CmdRemoveHp(finalDmg);
                                }
                                catch (Exception e)
                                {
                                    Debug.Log(e);
                                }
                            }
                        }
                    }
                }
            }
            
            targetHurtBox.Health.RemoveHP(finalDamage,
                isMagicDamage ? DamageType.Magic : DamageType.Physic, isCritical);
            
            ApplyStatuses(targetHurtBox);
            
            if (!isShielded)
            {
                ApplyKnockback(targetHurtBox);
            }
            
            // Runs after HP, statuses and knockback, and starts the target's tolerance window
            // before its damage event is relayed.
            targetHurtBox.InternalDamageHandle();
            // Retaliation applies only when the target is a player Hurtbox this client controls.
            if (targetHurtBox is Hurtbox && (targetHurtBox as Hurtbox).hasAuthority)
            {
                ApplyRetaliation();
            }
        }

        /// <summary>
        /// Sends the current retaliation stat back to the source, by its NoyahID, as a non-critical
        /// magic hit with no knockback, and shows the popup locally.
        /// </summary>
        private void ApplyRetaliation()
        {
            if (Stats.Instance.retaliation.Current > 0)
            {
                if (!_stats.immuneToRetalliation)
                {
                    
                    float retaliation = Stats.Instance.retaliation.Current;
                    HitboxManager.Instance.CmdSendHit(retaliation, _stats.GetComponent<NoyahID>().GetID(), DamageType.Magic,isCritical: false, applyKnockback: false, 0f, 1, Elements.Physic);
                    _stats.GetComponent<DamagePopupManager>().ShowPopup(retaliation, DamageType.Magic);
                }
            }
        }

        public virtual void ApplyStatuses(IHurtBox targetHurtBox)
        {
            // Repeats the ownership check so direct callers also apply statuses only once, on the
            // owning client.
            if (!targetHurtBox.IsOwner)
            {
                return;
            }
            
            foreach (var item in statuses)
            {
                switch (item.type)
                {

                    case StatusType.Stun:
                        targetHurtBox.AddStun(item.time);
                        break;

                    case StatusType.Poison:
                        // Poison deals item.value percent of the source's magic attack, reduced by
                        // the higher of the target's two armors; e.g. value 50 and magic attack 40
                        // give 20 before reduction.
                        float[] values = new float[]{targetHurtBox.Armor, targetHurtBox.MagicArmor};
                        float poisonDamage = ArmorManager.Instance.ReduceDamage((item.value / 100f) * _stats._magicAttack, values.Max(a => a), _stats.currentLevel, targetHurtBox.Level);
                        targetHurtBox.AddPoison(poisonDamage, item.time);
                        break;
                    
                    case StatusType.Burning:
                        targetHurtBox.AddBurning(item.value, item.time);
                        break;
                    
                    case StatusType.Slow:
                        targetHurtBox.AddSlow(item.value, item.time);
                        break;
                    
                    case StatusType.Cold:
                        // Cold is accepted but has no effect.
                        break;
                    
                    default:
                        // An unknown status type throws, so any statuses after it in the list are
                        // not applied.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        
        public void ApplyKnockback(IHurtBox targetHurtBox)
        {
            if (applyKnockback && targetHurtBox.Knockback != null)
            {
                // Pushes the target away from the damager: +1 when the target is to the right, -1
                // when it is level with or left of it.
                int knockbackDir = 1;
                if (targetHurtBox.GameObject.transform.position.x >  transform.position.x)
                {
                    knockbackDir = 1;
                }
                else
                {
                    knockbackDir = -1;
                }
                targetHurtBox.Knockback.ApplyKnockback(knockbackDir, knockbackForce);
            }
        }

        /// <summary>
        /// Payload of the AfterHurt message: the damage dealt and the EnemyStats that dealt it.
        /// </summary>
        public class HurtInfo
        {
            public float finalDamage;
            public EnemyStats source;

            public HurtInfo(float finalDamage, EnemyStats source)
            {
                this.finalDamage = finalDamage;
                this.source = source;
            }
        }
    }
}
