/*
 * Tracks timed percentage modifiers for attack, move speed and armor on one networked entity, and
 * runs three status effects: Blood Plague (stacking damage over time that can spread by sensor),
 * Judgment (a timed, synced flag carrying spell power) and Blood Bat (armor reduction plus
 * repeating magic damage). Start spawns the effect objects and hooks the sensor. Every frame, each
 * peer shows or hides the effects from the flags. Only the server recomputes the synced totals and
 * derives hasJudgment and hasBloodBat from their timers. Adding a modifier under a source that is
 * already present replaces the old one instead of stacking.
 */
using DDebug;
using Lean.Pool;
using Mirror;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG.Talents;
using Dravirel.UI.RPG;
using SensorToolkit;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.RPG
{
    public class StatsModifier : NetworkBehaviour
    {
        /// <summary>
        /// Set in Start; used to tell this entity apart from others and to target its own damage
        /// and paralyze calls.
        /// </summary>
        NoyahID noyahID;
        
        /// <summary>
        /// Synced sum of live attack modifier percentages, rebuilt from scratch every server frame
        /// by EvaluateAttack.
        /// </summary>
        [SyncVar]
        public float attackTotalModifier = 0;
        [SyncVar]
        public float moveSpeedTotalModifier = 0;
        [SyncVar]
        public float armorTotalModifier = 0;
        /// <summary>
        /// Server-side lists, one entry per source string; they are not synced, only their totals
        /// are.
        /// </summary>
        List<StatModifier> attackModifiers = new List<StatModifier>();
        List<StatModifier> moveSpeedModifiers = new List<StatModifier>();
        List<StatModifier> armorModifiers = new List<StatModifier>();

        [Header("Blood Plague")]
        public RangeSensor2D bloodPlagueSensor;
        public GameObject bloodPlagueFx;
        /// <summary>
        /// Not a SyncVar, so each peer shows Blood Plague effects from its own copy of this flag.
        /// </summary>
        public bool hasBloodPlague = false;
        /// <summary>
        /// Stack count, kept between 0 and 3, or 5 while Blood Plague is maximized; it scales each
        /// damage tick.
        /// </summary>
        public int bloodPlagueCount = 0;
        PXTimer bloodPlagueTimer;
        /// <summary>
        /// Seconds the plague timer is restarted with on every new stack.
        /// </summary>
        float timePerBloodPlagueStack = 10;

        [Header("Judgment")]
        [SyncVar]
        public bool hasJudgment = false;
        [SyncVar]
        public float judgmentSpellPower = 0;
        [SyncVar]
        public bool judgmentMaximized = false;
        PXTimer judgmentTimer = new PXTimer();
        public GameObject judgmentFx;

        [Header("Blood Bat")]
        [SyncVar]
        public bool hasBloodBat = false;
        public float bloodBatBaseDamage;
        public float bloodBatSpellPower;
        public float bloodBatDuration;
        public bool bloodBatMaximized;
        PXTimer bloodBatTimer = new PXTimer();
        ParticleSystem bloodBatFX;

        FixedOrientationObject revert;

        private void Start()
        {
            noyahID = GetComponent<NoyahID>();
            if (bloodPlagueSensor == null)
            {
                // Fallback when no sensor was assigned in the inspector: a copy of the shared
                // sensor prefab is parented at the entity's origin.
                GameObject go = Instantiate(CombatExchange.Instance.BloodPlagueSensor, transform);
                go.transform.localPosition = Vector3.zero;
                bloodPlagueSensor = go.GetComponent<RangeSensor2D>();
            }
            judgmentFx = Instantiate(CombatExchange.Instance.JudgmentFx, transform);
            judgmentFx.transform.localPosition = new Vector3(0, 4, 0);
            bloodPlagueFx = LeanPool.Spawn(CombatExchange.Instance.bloodPlagueFx, transform);
            bloodPlagueFx.transform.localPosition = Vector3.zero;
            bloodPlagueTimer = new PXTimer();
            bloodPlagueFx.SetActive(false);
            // When the Blood Bat timer ends, the particle system is stopped three seconds later,
            // which gives the emitted particles time to finish.
            bloodBatTimer.OnTimerEnd += () => 
            {
                Invoke("StopBloodBatFx", 3);
            };
            bloodBatFX = LeanPool.Spawn(GodSpawner.Instance.bloodBatFx, gameObject.transform).GetComponent<ParticleSystem>();
            bloodBatFX.transform.localPosition = Vector3.zero;
            bloodBatFX.GetComponent<ParticleSystem>().Stop();
            // The effect's scale and parent are recorded here so that Update can call Revert each
            // frame while Blood Bat is active.
            revert = bloodBatFX.GetComponent<FixedOrientationObject>();
            revert.scale = bloodBatFX.transform.localScale.x;
            revert.parent = gameObject;
            if (bloodPlagueSensor != null)
                bloodPlagueSensor.OnDetected.AddListener(OnHitMob);
        }

        public void Update()
        {
            if(bloodPlagueFx != null)
                bloodPlagueFx.SetActive(hasBloodPlague);
            if (isServer)
            {
                EvaluateAttack();
                EvaluateMoveSpeed();
                EvaluateArmor();
                // The flags are synced, so clients follow the server's timers without running
                // them.
                hasJudgment = judgmentTimer.Waiting;
                hasBloodBat = bloodBatTimer.Waiting;
            }
            // Runs on every peer; this stops the repeating ApplyBloodBat started by
            // ProcessBloodBat once the synced flag drops.
            if (!hasBloodBat)
                CancelInvoke("ApplyBloodBat");
            if(bloodBatFX != null && bloodBatFX.gameObject != null)
                bloodBatFX.gameObject.SetActive(hasBloodBat);
            if (hasBloodBat)
                revert.Revert();
            if (judgmentFx != null)
                judgmentFx.SetActive(hasJudgment);
        }

        void EvaluateAttack()
        {
            // Expired modifiers are dropped before summing, and Evaluate runs after a modifier is
            // counted. A modifier that stops running during this frame's Evaluate still counts
            // this frame and is removed on the next one. Percentages add up, so +0.2 and -0.1 give
            // a total of 0.1.
            attackModifiers.RemoveAll(m => !m.Running);

            float total = 0;

            foreach(StatModifier m in attackModifiers)
            {
                total += m.percentage;
                m.Evaluate();
            }
            attackTotalModifier = total;
        }

        void EvaluateMoveSpeed()
        {
            moveSpeedModifiers.RemoveAll(m => !m.Running);

            float total = 0;

            foreach (StatModifier m in moveSpeedModifiers)
            {
                total += m.percentage;
                m.Evaluate();
            }
            moveSpeedTotalModifier = total;
        }

        void EvaluateArmor()
        {
            armorModifiers.RemoveAll(m => !m.Running);

            float total = 0;

            foreach (StatModifier m in armorModifiers)
            {
                total += m.percentage;
                m.Evaluate();
            }
            armorTotalModifier = total;
        }

        /// <summary>
        /// A duplicate source replaces the old entry, restarting its duration with the new
        /// percentage; endless is passed through to StatModifier.
        /// </summary>
        public void AddAttackModifier(string source, float percentage, float duration, bool endless = false)
        {
            RemoveAttackModifier(source);
            attackModifiers.Add(new StatModifier(source, percentage, duration, endless));
        }

        public void AddMoveSpeedModifier(string source, float percentage, float duration, bool endless = false)
        {
            RemoveMoveSpeedModifier(source);
            moveSpeedModifiers.Add(new StatModifier(source, percentage, duration, endless));
        }

        public void AddArmorModifier(string source, float percentage, float duration, bool endless = false)
        {
            RemoveArmorModifier(source);
            armorModifiers.Add(new StatModifier(source, percentage, duration, endless));
        }

        public void RemoveAttackModifier(string source)
        {
            // Only the first match is removed; the Add methods keep at most one entry per source.
            StatModifier statMod = attackModifiers.FirstOrDefault(m => m.source.Equals(source));
            if(statMod != null)
                attackModifiers.Remove(statMod);
        }

        public void RemoveMoveSpeedModifier(string source)
        {
            StatModifier statMod = moveSpeedModifiers.FirstOrDefault(m => m.source.Equals(source));
            if(statMod != null)
                moveSpeedModifiers.Remove(statMod);
        }

        public void RemoveArmorModifier(string source)
        {
            StatModifier statMod = armorModifiers.FirstOrDefault(m => m.source.Equals(source));
            if(statMod != null)
                armorModifiers.Remove(statMod);
        }

        /// <summary>
        /// Spreads only while Blood Plague is maximized, only from an infected carrier, and only to
        /// a different entity that has a StatsModifier and is not already infected. The new host
        /// starts at one stack.
        /// </summary>
        public void OnHitMob(GameObject go, Sensor sensor)
        {
            if (BloodPlague.Instance != null && BloodPlague.Instance.Maximized)
            {
                NoyahID id = go.GetComponent<NoyahID>();
                if(id != null && id.id != noyahID.id)
                {
                    StatsModifier s = go.GetComponent<StatsModifier>();
                    if(s != null && !s.hasBloodPlague && hasBloodPlague)
                    {
                        s.AddBloodPlague();
                    }
                }
            }
        }

        public void AddBloodPlague()
        {
            // Does nothing until the Blood Plague talent exists and has at least level 1.
            if (BloodPlague.Instance == null)
                return;
            if (BloodPlague.Instance.currentLevel < 1)
                return;
            hasBloodPlague = true;
            // Each application refreshes the full 10-second duration and adds a stack. A fourth
            // application while not maximized stays at 3.
            bloodPlagueTimer.ClearTimer();
            bloodPlagueTimer.StartTimer(timePerBloodPlagueStack);
            bloodPlagueCount++;
            bloodPlagueCount = Mathf.Clamp(bloodPlagueCount, 0, BloodPlague.Instance.Maximized ? 5 : 3);
            // Restarting the repeat keeps a single damage schedule: the first tick 1 second after
            // the latest stack, then one every 2.5 seconds.
            CancelInvoke("BloodPlagueDamage");
            InvokeRepeating("BloodPlagueDamage", 1, 2.5f);
        }
        /// <summary>
        /// Clears the plague and returns the stack count it had, so a caller can consume the
        /// stacks.
        /// </summary>
        public int RemoveBloodPlague()
        {
            int tempCount = bloodPlagueCount;
            bloodPlagueCount = 0;
            hasBloodPlague = false;
            bloodPlagueTimer.ClearTimer();
            CancelInvoke("BloodPlagueDamage");
            return tempCount;
        }

        public void BloodPlagueDamage()
        {
            // The first tick after the timer stops waiting ends the effect without dealing damage.
            if (!bloodPlagueTimer.Waiting)
            {
                hasBloodPlague = false;
                bloodPlagueCount = 0;
                CancelInvoke("BloodPlagueDamage");
                return;
            }
            BloodPlague.Instance.ApplyBloodPlagueDamage(noyahID.GetID(), bloodPlagueCount);
        }

        /// <summary>
        /// requiresAuthority is false, so any client can start Judgment on this entity. The call
        /// restarts the timer and overwrites the spell power and maximized values; the flag itself
        /// is set by Update.
        /// </summary>
        [Command(requiresAuthority = false)]
        public void CmdAddJudgment(float spellPower, bool maximized, float time)
        {
            judgmentTimer.ClearTimer();
            judgmentTimer.StartTimer(time);
            judgmentSpellPower = spellPower;
            judgmentMaximized = maximized;
        }

        /// <summary>
        /// The fixed source "bloodBat" means a reapplication replaces the armor reduction instead
        /// of stacking it. The reduction is passed in negated, so 30 becomes -30.
        /// </summary>
        [Command(requiresAuthority = false)]
        public void CmdAddBloodBat(float armorPercentageReduction, float time)
        {
            bloodBatTimer.ClearTimer();
            bloodBatTimer.StartTimer(time);
            AddArmorModifier("bloodBat", -armorPercentageReduction, time);
        }

        /// <summary>
        /// The existing repeat is cancelled first so that reapplying does not run two damage
        /// schedules.
        /// </summary>
        public void ProcessBloodBat(float baseDamage, float spellDamage, float time)
        {
            CancelInvoke("ApplyBloodBat");
            bloodBatBaseDamage = baseDamage;
            bloodBatSpellPower = spellDamage;
            bloodBatDuration = time;
            if (BloodBat.Instance.Maximized)
            {
                // The stun duration is truncated to whole seconds, so 2.7 becomes 2.
                HitboxManager.Instance.CmdSendParalyze(noyahID.GetID(), ParalyzeType.Stun, (int)bloodBatDuration);
            }
            // First hit after 0.5 seconds, then one per second until Update cancels it when
            // hasBloodBat is false.
            InvokeRepeating("ApplyBloodBat", .5f, 1);
        }

        public void ApplyBloodBat()
        {
            // Damage is reduced by this entity's magic armor, weighing the current level held by
            // Level.Instance against the target's own level, and is then sent as a Blood-element
            // magic hit against this entity's own ID.
            float damage = bloodBatBaseDamage + bloodBatSpellPower;
            ITarget target = GetComponent<ITarget>();
            damage = ArmorManager.Instance.ReduceDamage(damage, target.GetMagicArmor(), Level.Instance.current, target.GetLevel());
            HitboxManager.Instance.CmdSendHit(damage, noyahID.GetID(), DamageType.Magic, false, false, 0, 1, Elements.Blood);
            GetComponent<DamagePopupManager>().ShowPopup(damage, DamageType.Magic);
        }

        public void StopBloodBatFx()
        {
            if (bloodBatFX != null)
                bloodBatFX.Stop();
        }
    }
}
