/*
 * Turns 2D trigger contacts with objects on the target layers into damage or healing hits.
 * OnTriggerEnter2D takes one of two paths. Where the manager never set init, it only fires
 * OnHitTarget for effects. Otherwise, while the cooldown timer isn't waiting, it runs the
 * calculator and applies elemental and stun modifiers. It then sends the result through
 * HitboxManager.SendHit and fires messages, drain, procs and target-side effects. Each landed hit
 * starts the cooldown through LockHitbox, and Update advances it only while init is true.
 */
using System;
using com.ootii.Messages;
using Dravirel.Helpers;
using Dravirel.RPG.Talents;
using UnityEngine;

namespace Dravirel.RPG
{
    public class Hitbox : MonoBehaviour
    {
        public bool dontUseElementalBonus = false;
        public Elements element = Elements.Physic;
        public bool computeHitOnOtherClientsForFX = false;
        public bool applyShortageTime = true;
        /// <summary>
        /// Set by HitboxManager at registration; until then only the effects path runs and the
        /// cooldown does not advance.
        /// </summary>
        [HideInInspector] public bool init = false;
        /// <summary>
        /// Assigned from the registration name; ComputeDamage checks it for "Combo" to choose
        /// elemental handling and the element sent with the hit.
        /// </summary>
        [HideInInspector] public string name;
        [HideInInspector] public string internalName;
        public DamageSource damage;
        public LayerMask targets;
        [Header("Data")]
        public bool sendCriticalEvent = true;        
        private IDamageCalculator damageCalculator;
        private IDamageCalculator healingCalculator;
        public delegate void HitCallback(Hitbox hitbox, float damage, string id);
        public delegate void OnHitHandler(Hitbox hitbox, float damage);
        public event OnHitHandler OnHit;
        public HitboxManager manager;

        public float knockBackForce = 3f;
        [Header("Proc")]
        [NonSerialized] public bool triggerProc = true;
        [Header("Knockback")]
        public bool applyKnockback = false;
        /// <summary>
        /// Created in Awake and shared by LockHitbox, Disable, OnTriggerEnter2D and Update as the
        /// per-hitbox cooldown.
        /// </summary>
        private PXTimer _hitboxTimer = null;
        public HitboxHitHandler OnHitTarget;
        public HitboxReadyHandler OnHitboxReady;
        [Header("Is Vylat")]
        public bool applyBloodPlague = false;
        public bool canApplyBloodBat = false;
        public bool hasCustomShortageTime = false;
        /// <summary>
        /// Used in place of CombatExchange.hitboxShortageTime only when hasCustomShortageTime is
        /// set.
        /// </summary>
        public float customShortageTime;
        private void Awake()
        {
            _hitboxTimer = new PXTimer();
            damageCalculator = new PlayerDamageCalculator();
            healingCalculator = new HealingCalculator();
        }

        /// <summary>
        /// Clearing the timer keeps a hitbox that is later registered again from starting with a
        /// leftover cooldown.
        /// </summary>
        public void Disable()
        {
            init = false;
            _hitboxTimer.ClearTimer();
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            GameObject target = collision.gameObject;
            // The effects path runs only on uninitialized instances, which then return before any
            // damage is computed.
            if (computeHitOnOtherClientsForFX && !init){
                ClientComputation(target);
            }
            if (!init){
                return;
            }
            // Contacts during the cooldown are dropped, not queued.
            if (_hitboxTimer.Waiting){
                return;
            }
            CasterDamageComputation(target);
        }

        private void CasterDamageComputation(GameObject target)
        {
            // check if the obj is in the target layer
            if((targets | (1 << target.layer)) == targets)
            {
                // Any intent other than Damage takes the healing path.
                if(damage.intent == HitType.Damage)
                {
                    ComputeDamage(target);
                }
                else
                {
                    ComputeHealing(target);
                }
            }
        }

        private void ClientComputation(GameObject target)
        {
            // check if the obj is in the target layer
            if((targets | (1 << target.layer)) == targets)
            {
                if(OnHitTarget != null)
                {
                    OnHitTarget(target);
                }
            }
        }

        private void ComputeDamage(GameObject target)
        {
            // get the stats on that object
            ITarget itarget = target.GetComponent<ITarget>();
            if(itarget != null)
            {
                // The blood bat roll happens before the calculation, whether or not the hit is
                // applied.
                if(canApplyBloodBat)
                {
                    BloodBat.Instance.CalcChance(target);
                }
                // calculate the damage
                DamageResult result = damageCalculator.Damage(damage, itarget);
                // apply results
                if(result.canApplyDamage)
                {
                    Enemies.EnemyStats stats = itarget.Target.GetComponent<Enemies.EnemyStats>();
                    // Multiplier applied after the elemental step; e.g.
                    // stunDamagePercentageScaling 25 gives 1.25, turning 100 damage into 125.
                    float extraDmg = 1f;
                    if(stats != null && stats.astralStun && AstralShot.Instance != null)
                    {
                        extraDmg = 1f + (AstralShot.Instance.stunDamagePercentageScaling / 100f);
                    }

                    // Combo hitboxes follow the weapon element. With a physical weapon, a physical
                    // hit from a non-physical hitbox element is rescaled by the target's
                    // resistances. Otherwise the weapon's elemental bonus is either added to a
                    // physical hit or sent as a separate hit.
                    if (name.Contains("Combo") && !dontUseElementalBonus)
                    {
                        if (stats != null)
                        {
                            if(Stats.Instance.weaponElement == Elements.Physic)
                            {
                                if(damage.type == DamageType.Physic && element != Elements.Physic)
                                {
                                    result.damage = Stats.Instance.GetElementalDamageMod(result.damage, element, stats.resistances);
                                }
                            }
                            else
                            {
                                var mod = Stats.Instance.GetElementalDamageBonuses(stats.resistances);
                                if(damage.type == DamageType.Physic)
                                    result.damage += mod;
                                else if (Stats.Instance.weaponElement != Elements.Physic)
                                {
                                    // The bonus goes out as its own delayed hit from the manager's
                                    // coroutine, outside the stun multiplier applied below.
                                    HitboxManager.Instance.StartSendHitDelayedRoutine(mod, itarget, this);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Non-combo hitboxes use their own element, and only physical-type damage
                        // against targets with EnemyStats is rescaled.
                        if (damage.type == DamageType.Physic && element != Elements.Physic && stats != null)
                        {
                            result.damage = Stats.Instance.GetElementalDamageMod(result.damage, element, stats.resistances);
                        }
                    }
                    
                    
                    if(result.isCritical && sendCriticalEvent)
                    {
                        try
                        {
                            MessageDispatcher.SendMessage(this.gameObject, "CriticalDamage", true, 0f);
                        }
                        catch (System.Exception e)
                        {
                                
                        }
                    }

                    int direction = 1;
                    // Knockback pushes away from the manager: +1 when the target is right of it,
                    // -1 otherwise, including equal x.
                    if(itarget.Target.transform.position.x > manager.transform.position.x)
                        direction = 1;
                    else
                        direction = -1;

                    // Applied before any event, drain or message reads result.damage, so all of
                    // them see the final amount.
                    result.damage *= extraDmg;
                    itarget.ThrowOnDamageApplied(result, this);
                    manager.SendHit(this, result.damage, itarget.GetID(), result.isCritical, applyKnockback, knockBackForce, direction, name.Contains("Combo") ? Stats.Instance.weaponElement : element);
                    if(Stats.Instance.drain.Current > 0f)
                    {
                        // Drain is a percentage of final damage; e.g. drain 10 on 200 damage heals
                        // 20.
                        Health.Instance.Add(result.damage * (Stats.Instance.drain.Current / 100));
                    }
                    MessageDispatcher.SendMessage(this.gameObject, "BeforeHit", new HitData(itarget, result.damage, result.isCritical, damage.type, name), 0.75f);
                    if(OnHit != null)
                    {
                        OnHit.Invoke(this, result.damage);
                    }
                    if(OnHitTarget != null)
                    {
                        OnHitTarget(target);
                    }
                    // The cooldown starts 0.05 seconds later through Unity's Invoke, so contacts
                    // inside that window still register.
                    Invoke("LockHitbox", 0.05f);
                    
                    // A failing proc is only logged, so the judgment and static seal steps below
                    // still run.
                    try
                    {
                        Proc();
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }

                    StatsModifier tmod = itarget.Target.GetComponent<StatsModifier>();
                    if(tmod != null)
                    {
                        if(tmod.hasJudgment)
                        {
                            Stats.Instance.CmdShowHolyHeal(Stats.Instance.transform.position);
                            // E.g. judgmentSpellPower 30 heals 80 health, plus 80 mana when
                            // judgment is maximized.
                            float healAmount = tmod.judgmentSpellPower + 50f;
                            Health.Instance.Add(healAmount);
                            if(tmod.judgmentMaximized)
                            {
                                Mana.Instance.Add(healAmount);
                            }
                        }
                    }
                    if(stats != null)
                    {
                        stats.ConsumeStaticSeal();
                    }
                }
                
                // Runs for any target with ITarget, even when the calculator refused the damage.
                if(applyBloodPlague)
                {
                    if(target != null)
                    {
                        StatsModifier mod = target.GetComponent<StatsModifier>();
                        if(mod != null)
                        {
                            mod.AddBloodPlague();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rolls the proc chance from ProcManager and broadcasts ProcTrigger on success;
        /// triggerProc turns this off at runtime.
        /// </summary>
        private void Proc()
        {
            if(triggerProc && PXDice.GiveMe(ProcManager.Instance.chanceToGenerateProc))
            {
                MessageDispatcher.SendMessage("ProcTrigger", 0f);
            }
        }

        /// <summary>
        /// Mirrors the damage path without elemental changes, critical event, drain or procs;
        /// OnHitTarget fires before the heal is sent.
        /// </summary>
        private void ComputeHealing(GameObject target)
        {
            // get the stats on that object
            ITarget itarget = target.GetComponent<ITarget>();
            if(itarget != null)
            {
                // calculate the damage
                DamageResult result = healingCalculator.Damage(damage, itarget);
                // apply results
                if(result.canApplyDamage)
                {
                    if(OnHitTarget != null)
                    {
                        OnHitTarget(target);
                    }
                    itarget.ThrowOnDamageApplied(result, this);
                    // The sent amount is scaled by spirit as a percentage, e.g. spirit 150 turns
                    // 40 into 60, while OnHit and BeforeHeal receive the unscaled value.
                    manager.SendHit(this, result.damage * (Stats.Instance.spirit.Current / 100), itarget.GetID(), result.isCritical, false, 0f, 0);
                    if(OnHit != null)
                    {
                        OnHit.Invoke(this, result.damage);
                    }
                    Invoke("LockHitbox", 0.05f);
                    MessageDispatcher.SendMessage(this.gameObject, "BeforeHeal", new HitData(itarget, result.damage, result.isCritical, damage.type, name), 0.75f);
                }
            }
        }

        /// <summary>
        /// Replaces only the damage calculator; healing keeps the one created in Awake.
        /// </summary>
        public void InjectCalculator(IDamageCalculator calc)
        {
            damageCalculator = calc;
        }

        /// <summary>
        /// With applyShortageTime off, no cooldown starts and the hitbox can hit on every contact.
        /// </summary>
        private void LockHitbox()
        {
            if(!applyShortageTime)
                return;
            _hitboxTimer.StartTimer(!hasCustomShortageTime ? CombatExchange.hitboxShortageTime : customShortageTime);
        }

        private void Update()
        {
            if(!init)
                return;
            _hitboxTimer.Evaluate();
        }
    }
    
    /// <summary>
    /// Pairs a hitbox with its names: name becomes the hit event and the Combo check, internalName
    /// the key of the damage message.
    /// </summary>
    [Serializable]
    public class HitboxData
    {
        public string name;
        public string internalName;
        public Hitbox hitbox;
    }
}
