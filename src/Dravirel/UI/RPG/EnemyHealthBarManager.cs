/*
 * Gives a non-boss enemy or ally a pooled floating health bar on the in-game canvas and wires it
 * to the entity's health and level. The bar follows pivot and takes HP and level changes from
 * events. It also copies the current level every frame. On death the bar receives the death values
 * once and is then dropped; bosses skip all of this.
 */
using UnityEngine;
using Dravirel.RPG;
using Lean.Pool;
using Dravirel.RPG.Enemies;

namespace Dravirel.UI.RPG
{
    public class EnemyHealthBarManager : MonoBehaviour
    {
        public bool isBoss;
        public bool isAlly = false;
        public Transform pivot;
        public IHealth _health;

        private FloatingHealthBar floatingBar;
        private Dravirel.RPG.Enemies.EnemyStats stats;

        // Start is called before the first frame update
        void Start()
        {
            // Bosses return before any wiring, so _health, floatingBar and stats stay unset, and
            // Update returns early for them too.
            if(isBoss)
            {
                return;
            }

            _health = GetComponent<IHealth>();

            // Allies use the hero bar prefab; everything else uses the mob bar.
            GameObject _prefab = (isAlly) ? CombatUIConfig.Instance.HeroHPBar : CombatUIConfig.Instance.MobHPBar;

            GameObject floatingHealthBar = LeanPool.Spawn(_prefab, CombatUIConfig.Instance.IngameCanvas);

            floatingBar = floatingHealthBar.GetComponent<FloatingHealthBar>();
            floatingBar.Initialized(pivot);

            // Boss-arm death is also sent to OnDeath. In that case only the first death call
            // reaches the bar.
            if (_health is EnemyHealth)
            {
                (_health as EnemyHealth).OnBossArmDeath += HealthOnOnDeath;
            }
            
            _health.OnHPChange += floatingBar.OnHPChange;
            _health.OnDeath += HealthOnOnDeath;

            stats = GetComponent<EnemyStats>();
            // The bar gets the current level before the level-change subscription is added.
            floatingBar.level = stats.currentLevel;
            stats.OnLevelChange += floatingBar.OnLevelChanged; 
        }

        private void HealthOnOnDeath(float normalized, float amount, float max, float normalizedshell)
        {
            // Clearing floatingBar also stops Update from writing the level into a bar that has
            // already been handed its death.
            if(floatingBar != null)
            {
                floatingBar.OnDeath(normalized, amount, max, normalizedshell);
                floatingBar = null;
            }
            
        }

        // Update is called once per frame
        void Update()
        {
            if(isBoss)
            {
                return;
            }

            // stats comes from GetComponent in Start, so an entity without EnemyStats never gets a
            // level update here.
            if(floatingBar != null && stats != null)
            {
                floatingBar.level = stats.currentLevel;
            }

        }
    }
}
