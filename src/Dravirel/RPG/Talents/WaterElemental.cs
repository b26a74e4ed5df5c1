/*
 * Summons and maintains a water elemental that follows the player and taunts at intervals. Update
 * advances the cast, cooldown and taunt timers and polls input through Evaluate; when no summon is
 * held, it adopts one owned by this player from summonDetector. A successful press spends mana,
 * starts the cooldown and calls Cast, which animates the caster and asks talentManager to spawn
 * the summon. SpawnSummon either creates and configures a new elemental or refreshes the existing
 * one, and both paths schedule Taunt. The current* summon references are shared by Update,
 * SpawnSummon and Taunt.
 */
using System;
using System.Collections;
using System.Linq;
using com.ootii.Messages;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Dravirel.GameInput;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using Dravirel.TALSAREL.Brains;
using Dravirel.RPG.Enemies;
using SensorToolkit;
using UnityEngine;

namespace Dravirel.RPG.Talents {
    using Character = MoreMountains.CorgiEngine.Character;
    public class WaterElemental : Talent, ISkill {

        public static WaterElemental Instance;

        public string actionName;
        public string animation;
        public float castingTime = 0.5f;

        public Transform target;
        public Transform followingPoint;

        public MMFeedbacks CastFX;

        /// <summary>
        /// These defaults rise from 100 at level 1 to 200 at level 5, while Cooldown stays at 20
        /// across that range. Each property below reads its curve at currentLevel.
        /// </summary>
        public AnimationCurve TauntInterval = new AnimationCurve(new Keyframe[]{new Keyframe(1,100),new Keyframe(5,200)});
        public AnimationCurve BaseDamage = new AnimationCurve(new Keyframe[]{new Keyframe(1,100),new Keyframe(5,200)});
        public AnimationCurve PowerScalingPercentage = new AnimationCurve(new Keyframe[]{new Keyframe(1,100),new Keyframe(5,200)});
        public AnimationCurve ManaCost = new AnimationCurve(new Keyframe[]{new Keyframe(1,100),new Keyframe(5,200)});
        public AnimationCurve Cooldown = new AnimationCurve(new Keyframe[]{new Keyframe(1,20f),new Keyframe(5,20f)});

        public GameObject currentSummon;
        public AISummon currentAi;

        public StatsModifier currentModifier;
        public EnemyStats currentStats;
        public Animator currentAnimator;
        
        [Header("Maximized")]
        public float attackPercentageIncreasePerCast = 20;

        PXTimer talentTimer;
        PXTimer castTimer;
        PXTimer tauntTimer;
        Animator animator;

        /// <summary>
        /// Counts re-summons while Maximized, from 0 up to 5; a freshly spawned summon resets it to
        /// 0.
        /// </summary>
        int summonCount;


        public int RemainTime => talentTimer.RemainTime;
        public float NormalizedCooldown => talentTimer.NormalizedTime;

        public float tauntInterval => TauntInterval.Evaluate(currentLevel);
        public float baseDamage => BaseDamage.Evaluate(currentLevel);
        public float powerScalingPercentage => PowerScalingPercentage.Evaluate(currentLevel);
        public float manaCost => ManaCost.Evaluate(currentLevel);
        public float nextManaCost => ManaCost.Evaluate(currentLevel + 1);
        public float cooldown => Cooldown.Evaluate(currentLevel);

        public float summonHpMultiplier = 3;

        public RangeSensor2D summonDetector;

        void Awake()
        {
            castTimer = new PXTimer();
            talentTimer = new PXTimer();
            tauntTimer = new PXTimer();
            
            castTimer.OnTimerEnd+= OnCastEnd;
            // Taunt restarts tauntTimer itself, so once started, this keeps taunting every
            // tauntInterval for as long as a summon exists.
            tauntTimer.OnTimerEnd += Taunt;
        }

        public override void Init(NoyahID noyahID) {
            base.Init(noyahID);
            Instance = this;
        }

        public override void Update() {
            base.Update();
            // Nothing below runs for a locked or uninitialised talent, including the summon
            // lookup.
            if(init == false || isUnlocked == false)
                return;
            
            castTimer.Evaluate();
            
            talentTimer.Evaluate();
            
            tauntTimer.Evaluate();
            
            Evaluate();

            // This lets the component recover references to an owned summon that it did not store
            // itself. Only the first detected object carrying a SummonManager is checked, and it
            // is adopted only if its owner matches the local NoyahID.
            if (currentSummon == null && summonDetector != null)
            {
                var trueDetected = summonDetector.DetectedObjects.FirstOrDefault(o => o != null && o.GetComponent<SummonManager>() != null);

                if (trueDetected != null && trueDetected.GetComponent<SummonManager>().owner == NoyahID.Instance.GetID())
                {
                    currentSummon = trueDetected;
                    currentAi = trueDetected.GetComponent<AISummon>();
                    currentStats = trueDetected.GetComponent<EnemyStats>();
                    currentModifier = trueDetected.GetComponent<StatsModifier>();
                    currentAnimator = trueDetected.GetComponent<Animator>();
                }
            }
        }

        public void Evaluate() {
			
            if (ButtonHolder.player.GetButtonDown(actionName))
            {

                if (Character.Instance.casting || Swift.Instance.Paralyzed || CorgiController.Instance.State.IsGrounded == false)
                    return;
				
                if (Mana.Instance.Current >= manaCost && !talentTimer.Waiting)
                {
                    Mana.Instance.Remove(manaCost);
                    // The reduction stat is divided by 1000: with the default cooldown 20 and a
                    // reduction of 150, the timer starts at 20 - 3000/1000 = 17.
                    talentTimer.StartTimer(cooldown - ((cooldown*Stats.Instance.cooldownReduction.Current)/1000));
                    AquaticObsession.Instance.Increase();
                    WellSpring.Instance.Increase();
                    Cast();
                }
            }
        }

        public void Cast()
        {
            
            if(init == false)
                return;
            
            animator = Character.Instance._animator;
            

            StartCast();
            
            // Spawning is requested through talentManager rather than done here. The level, talent
            // level, owner ID, magic attack and attack passed here match SpawnSummon's parameters
            // in order.
            talentManager.CmdSpawnNinnSummon(Level.Instance.current, currentLevel,
                NoyahID.Instance.GetID(), Stats.Instance.magicAttack.Current, Stats.Instance.attack.Current);

            // The facing flag is always true for this skill.
            TalentManager.Instance.ShowTalentFXOnNetwork(this.name, Maximized, true);
        }
        
        /// <summary>
        /// Unlike TwinDragons, this does not freeze the character. With castingTime 0.5 plus the
        /// 0.5 second delay in OnCastEnd, the cast lasts about a second.
        /// </summary>
        public void StartCast()
        {
            Immunity.Instance.BecomeImmune();
			
            Character.Instance.StartCast();
            animator.SetFloat("Speed",0);
            animator.SetBool(animation,true);
            castTimer.ClearTimer();
            castTimer.StartTimer(castingTime);
        }
		
        void OnCastEnd()
        {
            animator.SetBool(animation,false);
            Invoke(nameof(ExitCast), 0.5f);
        }

        void ExitCast()
        {
            Character.Instance.EndCast();
            Immunity.Instance.EndImmunity(0.5f);
        }

        /// <summary>
        /// Only the caster's copy acts; when isCaster is false the call does nothing.
        /// </summary>
        public void SpawnSummon(bool isCaster, int level, int talentLevel, string ownerId, float ownerSpellPower, float ownerAttackPower) {
            
            if (isCaster)
            {
                if (currentSummon == null)
                {
                    // A new summon's level is level + talentLevel*2, so level 10 with talent level
                    // 3 gives 16.
                    var summon = GodSpawner.Instance.Spawn("waterSummon",1, level + talentLevel*2);
                    summon.transform.position = followingPoint.position;
                    currentSummon = summon;

                    var manager = summon.GetComponent<SummonManager>();

                    if (manager != null)
                    {
                        manager.Networkowner = ownerId;

                        try
                        {
                            // Damage is baseDamage plus the owner's combined spell and attack
                            // power, scaled by powerScalingPercentage/100. Base 100, spell 50,
                            // attack 30 and 100 percent give 100 + 80 = 180. Any exception here is
                            // swallowed, so the rest of the setup still runs.
                            manager.mainHitbox.damage = baseDamage + (ownerSpellPower + ownerAttackPower) * (powerScalingPercentage / 100);

                        }catch (Exception) {
                            
                        }
                    }
                    
                    var ai = summon.GetComponent<AISummon>();
                    ai.caster = target;
                    ai.followingTarget = followingPoint;
                    currentAi = ai;
                    
                    var stats = summon.GetComponent<EnemyStats>();
                    currentStats = stats;
                    currentStats.CmdSetLevel(level + talentLevel*2);
                    currentAnimator = summon.GetComponent<Animator>();

                    StopCoroutine(nameof(SetHP));
                    // HP is written half a second later through SetHP as ownerSpellPower times
                    // summonHpMultiplier, so 50 spell power with the default 3 gives 150.
                    StartCoroutine(SetHP(currentStats.GetComponent<EnemyHealth>(), ownerSpellPower*summonHpMultiplier));
                    
                    var modifier = summon.GetComponent<StatsModifier>();
                    currentModifier = modifier;

                    summonCount = 0;

                }
                else
                {
                    // Re-summoning while the elemental still exists heals and re-levels it instead
                    // of spawning another.
                    var manager = currentSummon.GetComponent<SummonManager>();
                    
                    if (manager != null)
                    {
                        manager.Heal(1000000000);

                        var stats = manager.GetComponent<EnemyStats>();
                        
                        currentStats = stats;
                        // Here the level is level + talentLevel, so 10 and 3 give 13; the
                        // Maximized branch below sets it back to level + talentLevel*2.
                        currentStats.CmdSetLevel(level + talentLevel);
                        
                        StopCoroutine(nameof(SetHP));
                        StartCoroutine(SetHP(currentStats.GetComponent<EnemyHealth>(), ownerSpellPower*summonHpMultiplier));
                    }

                    if (Maximized)
                    {
                        summonCount++;
                        // With the default 20 per cast, the value passed under the key
                        // WaterElementalMax goes 20, 40, 60, 80 and stops at 100 on the fifth
                        // re-summon. At that point the max feedback plays, and it plays again on
                        // each later re-summon.
                        summonCount = Mathf.Clamp(summonCount, 0, 5);
                        currentModifier.AddAttackModifier("WaterElementalMax", summonCount * attackPercentageIncreasePerCast, 0, true);
                        currentStats.CmdSetLevel(level + talentLevel*2);

                        if (summonCount >= 5)
                            currentAi.RpcPlayMaxFeedback();
                    }
                }

                // Both paths taunt one second after the summon is spawned or refreshed, which also
                // starts the repeating taunt timer.
                Invoke(nameof(Taunt), 1.0f);
            }
        }

        public IEnumerator SetHP(EnemyHealth health, float value)
        {
            yield return new WaitForSeconds(0.5f);
            
            health.SetCurrentHP(1, value);
        }

        public void Taunt()
        {
            // Once the summon object is destroyed, this check fails and the timer is not
            // restarted, which ends the taunt loop.
            if (currentSummon != null) {
                currentAi.Taunt();
                tauntTimer.ClearTimer();
                tauntTimer.StartTimer(tauntInterval);
            }
        }

        public override float GetCooldown()
        {
            return RemainTime / cooldown;
        }

        public void Proc() {
            
        }

        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);
		
            // Returning when init is set means init is false below, so PlayFeedbacks receives
            // false.
            if(init)
                return;
            
            if(CastFX != null)
                CastFX.PlayFeedbacks(init);
        }

        public override string ToString() {
            return "" +
                   ParameterToString("taunt","Taunt",TauntInterval, ParamType.Time)+
                   ParameterToString("mana-cost","Mana Cost",ManaCost, ParamType.Normal, lastLine: true)+
                   ParameterToString("cooldown","Cooldown",Cooldown, ParamType.Time)+
                    "\n" + "\n" + "\n" +
                    "Level 15\n"+ 
                    MaximizedDescription();
        }

        public override string NormalDescription() { 
            return TordeVel.Internationalization.InternationalizationManager
                .GetString(this.name,1, "Summons a water elemental creature to fight by your side, the elemental's basic attacks slow enemies.");
        }

        public override string MaximizedDescription() {

            string color = "#A25646";

            // Levels above 14, exactly 14, and lower levels each get their own color around the
            // localized text.
            if (currentLevel > 14) {
                color = "#DCCAB8";
            }
            else if(currentLevel == 14) {
                color = "#00B532";
            }

            return "<color="+color+">" + TordeVel.Internationalization.InternationalizationManager
                       .GetString(this.name + "-max", 1, "Re-summoning the elemental before its death increases its damage by {{Percentage}}, up to a maximum of 100%.")
                       .Replace("{{Percentage}}","<color=#C3A186>" +   attackPercentageIncreasePerCast.ToString("0.#")+ "%</color>")+ "</color>";
        }
    }
}
