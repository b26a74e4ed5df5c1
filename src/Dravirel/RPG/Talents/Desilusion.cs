/*
 * Gives a once-per-cooldown shield against fatal damage. Init registers RHandler for the
 * "TriggerDesilusion" message, whose data is the incoming damage as a float. When that damage
 * would reach current health and the cooldown is idle, the handler starts the cooldown, marks the
 * talent immune and adds a large shell. It then schedules a heal after 1 s and EndShell after the
 * level's duration. While immune, Update reapplies immunity, the shell and a buff every frame, and
 * a repeating call sends the immune flag to the network each second. When maximized, EndShell
 * stuns every object the sensor detects.
 */
using com.ootii.Messages;
using DG.Tweening;
using TordeVel.Internationalization;
using MoreMountains.CorgiEngine;
using Dravirel.Helpers;
using SensorToolkit;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    public class Desilusion : Talent
    {
        public static Desilusion Instance;
        
        /// <summary>
        /// Shield duration in seconds, 7 at every level from 1 to 5.
        /// </summary>
        public AnimationCurve Duration = new AnimationCurve (new Keyframe[]
        {
            new Keyframe(1, 7f),
            new Keyframe(2, 7f),
            new Keyframe(3, 7f),
            new Keyframe(4, 7f),
            new Keyframe(5, 7f)

            
        });

        /// <summary>
        /// Percent of maximum health restored by Heal: 5 at level 1 up to 9 at level 5.
        /// </summary>
        public AnimationCurve HPRestoredPercentage = new AnimationCurve (new Keyframe[]
        {
            new Keyframe(1, 5f),
            new Keyframe(2, 6f),
            new Keyframe(3, 7f),
            new Keyframe(4, 8f),
            new Keyframe(5, 9f)

            
        });

        /// <summary>
        /// Cooldown in seconds, falling by 15 per level, from 300 at level 1 to 240 at level 5.
        /// </summary>
        public AnimationCurve Cooldown = new AnimationCurve (new Keyframe[]
        {
            new Keyframe(1, 300f),
            new Keyframe(2, 285f),
            new Keyframe(3, 270f),
            new Keyframe(4, 255f),
            new Keyframe(5, 240f)

            
        });
        
        /// <summary>
        /// Starts only when the shield triggers; while it is waiting, fatal damage is not
        /// intercepted again.
        /// </summary>
        private PXTimer cooldownTimer = new PXTimer();

        [Header("Maximized")]
        
        public float stunRange;
        public int stunDuration;
        public ParticleSystem bloodShield;
        [Header("Maximized")]
            public RangeSensor2D stunSensor;

            
        /// <summary>
        /// Drives the per-frame shield refresh in Update and is sent to the network each second;
        /// EndShell clears it.
        /// </summary>
        public bool isImmune;

        public float duration => Duration.Evaluate(currentLevel);

        public float hpRestoredPercentage => HPRestoredPercentage.Evaluate(currentLevel);

        public float cooldown => Cooldown.Evaluate(currentLevel);

        public override void Init(MONNetwork.Core.NoyahID noyahID)
        {
            base.Init(noyahID);
            Instance = this;
            // The listener is removed in OnDestroy, so a destroyed talent stops receiving the
            // message.
            MessageDispatcher.AddListener("TriggerDesilusion", RHandler);
            // Sends the shield state every second, starting 1 s after Init.
            InvokeRepeating(nameof(UpdateBloodShellState), 1f, 1f);
        }

        void OnDestroy()
        {
            MessageDispatcher.RemoveListener("TriggerDesilusion", RHandler);
        }

        private void UpdateBloodShellState()
        {
            TalentManager.Instance.CmdSetBloodShield(isImmune);
        }
        
        /// <summary>
        /// Runs the same checks as RHandler but changes nothing, so callers can test whether the
        /// shield would trigger.
        /// </summary>
        public bool ShouldTriggerDesilusion(float damage)
        {
            // Level 0 means the talent is not learned, so it never triggers.
            if (currentLevel < 1) return false;
            if (damage >= Health.Instance.Current)
            {
                if (!cooldownTimer.Waiting)
                {
                    return true;
                }
            }

            return false;
        }

        private void RHandler(IMessage rmessage)
        {
            if (currentLevel < 1) return;
            // The unboxing cast only works if the message carries a boxed float, and any other
            // payload type throws here.
            float damage = (float)rmessage.Data;

            if (damage >= Health.Instance.Current)
            {
                if (!cooldownTimer.Waiting)
                {
                    // Cooldown, immunity and shell are set up at once, so damage later in the same
                    // frame is already covered.
                    cooldownTimer.ClearTimer();
                    cooldownTimer.StartTimer(cooldown);
                    isImmune = true;
                    // Adds a 99999-point shell for 2 s to cover the time before Update's per-frame
                    // refresh takes over.
                    Health.Instance.AddShell(99999f, 2f);
                    // After 1s, Heal restores hpRestoredPercentage percent of maximum health.
                    Invoke(nameof(Heal), 1f);
                    // Ends the shield after the level's duration, which is 7 s at every level.
                    Invoke(nameof(EndShell), duration);
                }
            }
        }

        public void Heal()
        {
            // Restores a share of maximum health: with 1000 max health at level 3 (7%), it heals
            // 70.
            Health.Instance.Add(Health.Instance.Max * hpRestoredPercentage / 100f);
        }


        void Update()
        {
            if (!init || !isUnlocked)
                return;
            // Each frame the 0.1 s shell and the 1 s buff are reapplied, so both last until
            // EndShell clears isImmune.
            if (isImmune)
            {
                if(!bloodShield.isPlaying)
                    bloodShield.Play();
                
                Immunity.Instance.BecomeImmune();
                Health.Instance.AddShell(99999f, 0.1f);
                BuffManager.Instance.AddBuff(new BuffInfo(name, icon, 1f, null, true));
            }
            else
            {
                bloodShield.Stop();
            }
        }

        public void EndShell()
        {
            isImmune = false;
            // Immunity is cleared directly here, and Update stops renewing it once isImmune is
            // false.
            Immunity.Instance.immune = false;
            BuffManager.Instance.BuffRemove(name);
            if (Maximized)
            {
                // Each detected object is stunned through its NoyahID for stunDuration, so every
                // object the sensor picks up is expected to carry one.
                foreach (GameObject obj in stunSensor.DetectedObjects)
                {
                    if (Maximized)
                    {
                        HitboxManager.Instance.CmdSendParalyze(obj.GetComponent<MONNetwork.Core.NoyahID>().GetID(), ParalyzeType.Stun, stunDuration);
                    }
                }

                TalentManager.Instance.CmdShowDesilusionStun();
            }
        }

        [ExecuteInEditMode]
        public void ChangeSensor()
        {
            // Copies the serialized stunRange into the sensor so the two match.
            stunSensor.SensorRange = stunRange;
        }

        public override string ToString()
        {
            string parameters = "";
            parameters += ParameterToString("health", "Health", HPRestoredPercentage, ParamType.Percentage);
            parameters += ParameterToString("cooldown", "Cooldown", Cooldown, ParamType.Time);
            parameters += "\n\n\n";
            parameters += "Level 15\n";
            parameters += MaximizedDescription();
            return parameters;
        }

        public override string NormalDescription()
        {
            string regen = InternationalizationManager.GetString("health-regeneration");
            string auxdesc = InternationalizationManager.GetString(name, 1);
            // If the localized string comes back empty, built-in English text is used; both
            // branches then add the regeneration label and the "{{HPRestored}}" placeholder.
            if (auxdesc.Equals(string.Empty))
            {
                auxdesc = $"Upon taking fatal damage, Vylat creates a shield of his own blood for 7s, that makes him invulnerable. This effect can only occur once every 5 minutes. {regen} {{{{HPRestored}}}}";
            }
            else
            {
                auxdesc = $"{auxdesc} {regen} {{{{HPRestored}}}}";    
            }
               

            // The placeholder is replaced with the level's restore percentage, so at level 2 it
            // shows "6%".
            auxdesc = auxdesc.Replace("{{HPRestored}}", $"<color=#C3A186>{hpRestoredPercentage.ToString("0.#")}%</color>");
            return auxdesc;
        }

        public override string MaximizedDescription()
        {
            string color = "#A25646";
            if (currentLevel > 14)
            {
                color = "#DCCAB8";
            }
            else if (currentLevel == 14)
            {
                color = "#00B532";
            }

            string auxdesc =
                $"<color={color}>{InternationalizationManager.GetString(name + "-max", 1, "When the shield runs out, nearby enemies are stunned for 7s.")}</color>";
            return auxdesc;
        }
    }
}
