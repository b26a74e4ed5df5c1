/*
 * Drives both the thrown star and its split copies through two hitboxes: the main one deals
 * damage, and the heal one starts disabled. On its first caster-side hit, the thrown star asks the
 * network for two split stars placed on either side of the target. Each split star switches to
 * backing mode on setup, which doubles its damage and enables the heal hitbox. Caster-side hits in
 * backing mode trigger heal effects, Splendor buffs and, when Divine Star is maximized, a
 * rate-limited shield. Init resets this state each time the caster spawns a star, and Start
 * repeats the hitbox wiring for copies that never get Init.
 */
using MoreMountains.CorgiEngine;
using Dravirel.Helpers;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    public class DivineStarProjectile : MonoBehaviour
    {
        public bool replicaBullet;
        public Hitbox mainHitbox, healHitbox;
        public float replicaDistance = 5f;
        private Bullet _bullet;
        /// <summary>
        /// Gates the maximized shield; Start replaces it with a new cache.
        /// </summary>
        private PXCache<bool> hitHistory = new PXCache<bool>();
        /// <summary>
        /// Set on the first split so a star spawns at most one pair of split stars per Init.
        /// </summary>
        public bool hitted;
        /// <summary>
        /// True once the star is a split copy; only then do hits heal, buff and shield.
        /// </summary>
        public bool backing;

        private void Start()
        {
            hitHistory = new PXCache<bool>();
            _bullet = GetComponent<Bullet>();
            if (replicaBullet)
            {
                // Init may already have flipped a caster's copy before Start runs, and this guard
                // keeps the damage from doubling twice.
                if (!backing)
                    BulletOnOnBoomerangFlip();
                mainHitbox.OnHitTarget -= OnHitTarget;
                mainHitbox.OnHitTarget += OnHitTarget;
                healHitbox.OnHitTarget -= OnHitTarget;
                healHitbox.OnHitTarget += OnHitTarget;
            }
            else
            {
                hitted = false;
                mainHitbox.OnHitTarget -= OnHitMob;
                mainHitbox.OnHitTarget += OnHitMob;
                healHitbox.OnHitTarget -= OnHitTarget;
                healHitbox.OnHitTarget += OnHitTarget;
            }
        }

        public void Init(float damage, float heal, 
            float spellPowerPercentage, float healScalling)
        {
            // Damage is written fresh before any doubling, so a reused pooled star does not
            // compound: 300 becomes 600 on a split copy, not 1200.
            mainHitbox.damage.damage = damage;
            healHitbox.damage.damage = heal;
            mainHitbox.damage.statusPercentage = spellPowerPercentage;
            healHitbox.damage.statusPercentage = healScalling;
            healHitbox.GetComponent<Collider2D>().enabled = false;
            backing = false;
            if (replicaBullet)
            {
                BulletOnOnBoomerangFlip();
                mainHitbox.OnHitTarget -= OnHitTarget;
                mainHitbox.OnHitTarget += OnHitTarget;
                healHitbox.OnHitTarget -= OnHitTarget;
                healHitbox.OnHitTarget += OnHitTarget;
            }
            else
            {
                hitted =false;
                mainHitbox.OnHitTarget -= OnHitMob;
                mainHitbox.OnHitTarget += OnHitMob;
                healHitbox.OnHitTarget -= OnHitTarget;
                healHitbox.OnHitTarget += OnHitTarget;
            }
        }

        void OnHitMob(GameObject target)
        {
            if (_bullet.isCaster)
            {
                if (hitted) return;

                hitted = true;
                // With replicaDistance 5 and a target at x = 12, the pair is requested at x = 17
                // and x = 7, both at the star's own height.
                Vector3 posRight = new Vector3(target.transform.position.x + replicaDistance, transform.position.y, 0f);
                Vector3 posLeft = new Vector3(target.transform.position.x - replicaDistance, transform.position.y, 0f);

                TalentManager.Instance.CmdSpawnDivineStarReplicaBullets(true, posRight);
                TalentManager.Instance.CmdSpawnDivineStarReplicaBullets(false, posLeft);
                OnHitTarget(target);
            }
        }

        void OnHitTarget(GameObject target)
        {
            if (backing && _bullet.isCaster)
            {
                var playerDHMOT = target.GetComponent<PlayerDHMOT>();
                if (playerDHMOT != null)
                {
                    Stats.Instance.CmdShowHolyHeal(playerDHMOT.transform.position);
                }
                if (Splendor.Instance.currentLevel > 0)
                {
                    var player = target.GetComponent<PlayerDHMOT>();
                    if (player != null)
                    {
                        if(Splendor.Instance.Maximized)
                            player.CmdAddSplendorProtection(Splendor.Instance.splendorTime);
                        player.AddSplendor(Splendor.Instance.splendorTime);
                    }
                }

                if (DivineStar.Instance != null)
                {
                    if (DivineStar.Instance.Maximized)
                    {
                        // Example: max health 1000 and shellPercentage 2 give a 20-point shell
                        // lasting shellTime. Further hits add nothing until hitHistory reports
                        // expired again.
                        if (hitHistory.Expired)
                        {
                            hitHistory.Set("hitted", true, 5);

                            float shell = Health.Instance.Max * (DivineStar.Instance.shellPercentage / 100f);
                            Health.Instance.AddShell(shell, DivineStar.Instance.shellTime);
                        }
                    }
                }
            }
        }

        private void BulletOnOnBoomerangFlip()
        {
            // Doubles whatever damage is currently set, so it must run only once per setup.
            mainHitbox.damage.damage *=2;
            healHitbox.GetComponent<Collider2D>().enabled = true;
            backing = true;
        }

        void Update()
        {
            
        }
    }
}
