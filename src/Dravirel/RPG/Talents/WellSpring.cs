/*
 * Counts charges that other talents add through Increase, up to counterLimit. When HydroBlast is
 * cast with at least four charges, it fires four pooled projectiles one after another and then
 * resets the count. Update shows or hides the counter display, and the first time it sees a
 * HydroBlast instance it subscribes to HydroBlast's OnCast. The caster's copy attaches damage
 * calculators and broadcasts the volley. Remote copies replay it through SyncFXOnNetwork, without
 * calculators.
 */
using System.Collections.Generic;
using Lean.Pool;
using MEC;
using MoreMountains.CorgiEngine;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG.Calculators;
using Dravirel.RPG.Talents;
using UnityEngine;
using TordeVel.Internationalization;

namespace Dravirel.RPG.Talents
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class WellSpring : Talent
    {
        public static WellSpring Instance;
        /// <summary>
        /// Current charge count, from 0 to counterLimit; WellSpringCounter reads it every frame to
        /// draw the charges.
        /// </summary>
        public int counter;

        #region Parameters

        public float baseDamage => BaseDamage.Evaluate(currentLevel);
        public AnimationCurve BaseDamage = new AnimationCurve(new Keyframe(1, 150), new Keyframe(5, 150));

        public float spellPowerPercentageScaling => SpellPowerPercentageScaling.Evaluate(currentLevel);
        public AnimationCurve SpellPowerPercentageScaling = new AnimationCurve(new Keyframe(1, 250), new Keyframe(5, 500));
        
        /// <summary>
        /// Caps Increase and sizes the display, but the volley threshold and the bullet count are a
        /// literal 4.
        /// </summary>
        public int counterLimit = 4;
        #endregion

        /// <summary>
        /// Needs at least four entries, one spawn point per projectile.
        /// </summary>
        public Transform[] castPoint;
        public GameObject bullet;
        public float projectileDelay = 0.1f;
        /// <summary>
        /// Ensures the HydroBlast subscription is made only once.
        /// </summary>
        private bool started;
        public GameObject wellSpringCounter;

        public override void Init(NoyahID noyahID)
        {
            base.Init(noyahID);
            Instance = this;
        }
        
        public override void Update()
        {
            base.Update();

            // The counter display is shown only on the initialised copy.
            if (init)
            {
                wellSpringCounter.SetActive(true);
            }
            else
            {
                wellSpringCounter.SetActive(false);
            }
            
            if (!init || !isUnlocked)
                return;

            // Keeps polling each frame until HydroBlast.Instance exists, then subscribes.
            if (HydroBlast.Instance != null && !started)
            {
                started = true;
                HydroBlast.Instance.OnCast += _ => { ShootBullets(); };
            }
        }

        public void Increase()
        {
            if (!init || !isUnlocked)
                return;
            
            // Once full, extra increases are dropped: a counter of 4 stays 4.
            if(counter < counterLimit)
                counter++;
        }
        
        public void Consume()
        {
            counter = 0;
        }
        
        private void ShootBullets()
        {
            // With fewer than 4 charges the HydroBlast cast fires nothing and keeps the charges.
            if (counter >= 4)
            {
                // Facing is captured once, so the whole volley flies the same way even if the
                // character turns mid-volley.
                bool isFacingRight = Character.Instance.IsFacingRight;

                Timing.RunCoroutine(SpawnBullet(true, isFacingRight));

                TalentManager.Instance.ShowTalentFXOnNetwork(base.name, Maximized, isFacingRight);
            }
        }

        private void ShootBulletsOnClients(bool facingRight)
        {
            Timing.RunCoroutine(SpawnBullet(false, facingRight));
        }

        private IEnumerator<float> SpawnBullet(bool isCaster, bool isFacingRight)
        {
            // Spawns a bullet at each of castPoint[0] to castPoint[3], waiting projectileDelay
            // after each one, so with 0.1 the coroutine runs for 0.4 s.
            for(int i = 0; i < 4; i++)
            {
                GameObject projectile = LeanPool.Spawn(bullet);
                projectile.transform.position = castPoint[i].position;

                Bullet projectileScript = projectile.GetComponent<Bullet>();
                // Direction is passed as 1 when facing right and -1 otherwise.
                projectileScript.Launch(isFacingRight ? 1 : -1, isCaster);

                if (isCaster)
                {
                    // Only the caster's bullets carry a damage calculator.
                    projectileScript.InjectCalculatorOnHitbox(new WellSpringDamageCalculator(Maximized, baseDamage, spellPowerPercentageScaling, hpPercentageScaling));
                }
                
                yield return Timing.WaitForSeconds(projectileDelay);
            }
            
            // The reset happens after the last wait, so charges gained while the volley is firing
            // are also cleared.
            if (isCaster)
                Consume();
        }
        
        [Space(5)]
        [Header("Maximized")]
        public float hpPercentageScaling = 5f;
        
        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);

            // Only copies that are not initialised replay the volley here; the caster fired it in
            // ShootBullets.
            if (init)
                return;
            
            ShootBulletsOnClients(facingRight);
        }
        
        public override string ToString()
        {
            return ParameterToString("damage", "Damage", BaseDamage, ParamType.Normal) +
                   ParameterToString("spell-power", "Spell Power", SpellPowerPercentageScaling, ParamType.Percentage) +
                   "\n\n\nLevel 15\n" +
                   MaximizedDescription();
        }
        
        public override string NormalDescription()
        {
            return InternationalizationManager.GetString(name, 1, "When using an ability, Ninn concentrates springs around her body. After concentrating 4 springs, Hydro Blast shoots them forward, dealing {{BaseDamage}} + ({{SpellPower}}) damage each.").
                Replace("{{BaseDamage}}", $"<color=#E6811F>{baseDamage:0.#}</color>").
                Replace("{{SpellPower}}", $"<color=#8649E9>{spellPowerPercentageScaling:0.#}% {InternationalizationManager.GetString("spell-power")}</color>");
        }
        
        public override string MaximizedDescription()
        {
            // Uses the same three-way level colour choice as the other talents.
            string color = "#A25646";

            if (currentLevel > 14)
            {
                color = "#DCCAB8";
            }
            else if (currentLevel == 14)
            {
                color = "#00B532";
            }
            
            return $"<color={color}>" + InternationalizationManager.GetString(name + "-max", 1, "Springs now deal {{Percentage}} damage based on the target's maximum health.").
                Replace("{{Percentage}}", $"<color=#C3A186>{hpPercentageScaling:0.#}%</color>") +
                   "</color>"; 
        }
    }
}
